/*
 * Extends EF Core's RelationalTransaction by passing every constructor argument unchanged to the
 * base. It also keeps the SQL generation helper in a protected property that subclasses can use.
 */
namespace Devart.Common.Entity
{
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Storage;

class SqlHelperTransaction : RelationalTransaction
{
  public SqlHelperTransaction(IRelationalConnection connection, System.Data.Common.DbTransaction transaction, Guid transactionId, IDiagnosticsLogger<DbLoggerCategory.Database.Transaction> logger, bool transactionOwned, ISqlGenerationHelper sqlGenerationHelper)
    : base(connection, transaction, transactionId, logger, transactionOwned, sqlGenerationHelper)
  {
    SqlGenerationHelper = sqlGenerationHelper;
  }

  protected ISqlGenerationHelper SqlGenerationHelper { get; private set; }
}
}
