/*
 * Creates each relational transaction as a SqlHelperTransaction. It forwards every argument Entity
 * Framework Core supplies and adds the SQL generation helper given to the constructor. That same
 * helper instance is shared by all transactions this factory creates.
 */
namespace Devart.Common.Entity {
  using System;
  using System.Data.Common;
  using Microsoft.EntityFrameworkCore;
  using Microsoft.EntityFrameworkCore.Diagnostics;
  using Microsoft.EntityFrameworkCore.Storage;

  internal class TransactionFactory : IRelationalTransactionFactory {
    private ISqlGenerationHelper _sqlGenerationHelper;

    public TransactionFactory(ISqlGenerationHelper sqlGenerationHelper) {
      SetSqlGenerationHelper(sqlGenerationHelper);
    }

    public virtual RelationalTransaction Create(IRelationalConnection connection, DbTransaction transaction, Guid transactionId, IDiagnosticsLogger<DbLoggerCategory.Database.Transaction> logger, bool transactionOwned) {
      // transactionOwned is passed through unchanged, so ownership of the DbTransaction stays as
      // Entity Framework Core decided it.
      return new SqlHelperTransaction(connection, transaction, transactionId, logger, transactionOwned, GetSqlGenerationHelper());
    }

    protected ISqlGenerationHelper GetSqlGenerationHelper() {
      return _sqlGenerationHelper;
    }

    private void SetSqlGenerationHelper(ISqlGenerationHelper sqlGenerationHelper) {
      _sqlGenerationHelper = sqlGenerationHelper;
    }
  }
}
