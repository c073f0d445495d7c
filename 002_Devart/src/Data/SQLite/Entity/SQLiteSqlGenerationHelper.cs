/*
 * SQL generation helper for SQLite. It quotes identifiers through the shared
 * SQLiteIdentifierQuoter instance, formats literals with SqliteLiteralFormatter and starts
 * transactions with BEGIN TRANSACTION.
 */
namespace Devart.Data.SQLite.Entity {
  using Devart.Common.Entity;
  using Microsoft.EntityFrameworkCore.Storage;

  class SQLiteSqlGenerationHelper : SqlGenerationHelperBase {
    #region Constructors

    public SQLiteSqlGenerationHelper(RelationalSqlGenerationHelperDependencies dependencies)
      : base(dependencies) {
    }

    #endregion Constructors

    #region SqlGenerationHelperBase overrides

    protected override IdentifierQuoterBase GetIdentifierQuoter() {
      return SQLiteIdentifierQuoter.Instance;
    }

    protected override LiteralGenerator CreateLiteralGenerator() {
      // The literal formatter is bound to a fixed manifest built with version 2.0 and false, not
      // to the version read from a connection.
      return new SqliteLiteralFormatter(new SQLiteProviderManifest(new System.Version(2, 0), false));
    }

    /// <summary>
    /// The base StatementTerminator is appended, so the statement ends the same way as other
    /// generated SQL.
    /// </summary>
    public override string StartTransactionStatement => "BEGIN TRANSACTION" + StatementTerminator;

    #endregion SqlGenerationHelperBase overrides
  }
}
