/*
 * Decides whether a SQLite database file exists, and creates, deletes or inspects it for Entity
 * Framework Core on top of the shared EntityDatabaseCreator. The database is the file named by the
 * connection string's DataSource. Create makes it by opening a connection and then sets up spatial
 * metadata when SpatiaLite is on. Table checks query sqlite_master, and dropping all objects only
 * queues drop-table statements in the inherited operations list. The remaining overrides supply
 * the SQLite quoting, dialect options, query builder and factories that the base class uses.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Transactions;
using System.Text;
using Devart.Common;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteDatabaseCreator : EntityDatabaseCreator
  {
    public SQLiteDatabaseCreator(RelationalDatabaseCreatorDependencies dependencies, IRawSqlCommandBuilder rawSqlCommandBuilder, IRelationalTypeMappingSource typeMappingSource) : base(dependencies, rawSqlCommandBuilder, typeMappingSource)
    {
    }

    /// <inheritdoc />
    public override bool Exists()
    {
      // Existence is decided only by the file at DataSource; File.Exists returns false for a null
      // or empty path.
      return File.Exists(new SQLiteConnectionStringBuilder(this.GetRelationalConnection().ConnectionString).DataSource);
    }

    /// <inheritdoc />
    public override bool HasTables()
    {
      return this.AnyModelTableExists();
    }

    /// <inheritdoc />
    public override void Create()
    {
      SQLiteConnectionStringBuilder connectionStringBuilder = new SQLiteConnectionStringBuilder(this.GetRelationalConnection().ConnectionString);

      // With FailIfMissing off, opening the context's own connection is enough to create the file.
      if (!connectionStringBuilder.FailIfMissing)
      {
        this.GetRelationalConnection().Open();
        this.GetRelationalConnection().Close();
      }
      else
      {
        // The builder is a separate copy, so switching FailIfMissing off here lets a standalone
        // connection create the file without changing the context's connection string.
        connectionStringBuilder.FailIfMissing = false;
        using (SQLiteConnection connection = new SQLiteConnection(connectionStringBuilder.ToString()))
        {
          connection.Open();
          connection.Close();
        }
      }

      // Runs after the file exists, because it opens a transaction on the context's connection.
      this.InitializeSpatialMetadata();
    }

    /// <inheritdoc />
    public override void Delete()
    {
      // Clearing every pool first makes pooled connections release the file before it is deleted.
      SQLiteConnection.ClearAllPools(true);

      var builder = new SQLiteConnectionStringBuilder(this.GetRelationalConnection().ConnectionString);

      // An empty DataSource or a missing file makes Delete do nothing.
      if (!string.IsNullOrEmpty(builder.DataSource) && File.Exists(builder.DataSource))
        File.Delete(builder.DataSource);
    }

    private void InitializeSpatialMetadata()
    {
      // The cast throws if the registered connection is not the SQLite one.
      var connection = (SQLiteRelationalConnection)this.Dependencies.Connection;
      if (connection.IsSpatiaLiteEnabled)
      {
        using (var transaction = connection.BeginTransaction())
        {
          // The reader is disposed straight away because only the call's side effect is needed,
          // and it runs inside a transaction that is then committed.
          this.ExecuteReader("SELECT InitSpatialMetaData()").Dispose();
          transaction.Commit();
        }
      }
    }

    private IRelationalConnection GetRelationalConnection()
    {
      return this.Dependencies.Connection;
    }

    internal override bool AnyModelTableExists()
    {
      List<IEntityType> entityTypes = this.GetEntityTypeList();
      // An empty entity list means nothing narrows the check.
      bool allObjects = entityTypes.Count == 0;
      // With no entity types and a delete behaviour other than AllSchemaObjects, this reports true
      // without running a query.
      if (allObjects && ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour != DeleteDatabaseBehaviour.AllSchemaObjects)
        return true;

      string sql = this.BuildTableCountQuery(entityTypes, allObjects);
      // For example, with two mapped tables of which one exists, the count is 1 and the result is
      // true.
      return Convert.ToInt32(this.ExecuteScalar(sql)) > 0;
    }

    protected override string BuildTableCountQuery(IEnumerable<IEntityType> entityTypes, bool allObjects)
    {
      KeyConditionBuilder conditionBuilder = this.CreateKeyConditionBuilder();
      if (allObjects)
        conditionBuilder.AddSchemaMarker();

      foreach (IEntityType entityType in entityTypes)
      {
        string schema = this.GetSchemaName(entityType);
        string tableName = this.GetTableName(entityType);

        if (string.IsNullOrEmpty(schema))
          schema = KeyConditionBuilder.CurrentSchemaMarker;

        conditionBuilder.AddKeyValue(schema, tableName);
      }

      var sql = new StringBuilder(200);
      sql.AppendLine("select count(*)");
      sql.AppendLine("  from sqlite_master");
      if (!allObjects)
      {
        sql.Append(" where ");
        // The key condition is applied to sqlite_master's name column, without filtering on object
        // type.
        sql.Append(conditionBuilder.BuildCondition(null, "name"));
      }

      return sql.ToString();
    }

    protected override List<string> GetIgnoredNames()
    {
      return new List<string>();
    }

    /// <inheritdoc />
    public override string DropAllObjectsHeader
    {
      get { return "Deleting all database objects"; }
    }

    protected override string CreateSchemasHeader
    {
      get { return "Creating schemas"; }
    }

    protected override string DropSchemasHeader
    {
      get { return "Deleting schemas"; }
    }

    protected override void DropAllObjects(List<string> objectNames)
    {
      if (this.GetRelationalConnection() == null)
        return;

      List<string> names = new List<string>();
      // All names are collected before any statement is built, so the reader is closed before
      // further work on the connection.
      using (DbDataReader reader = this.ExecuteReader("SELECT tbl_name FROM sqlite_master WHERE type = 'table'"))
      {
        while (reader.Read())
        {
          string tableName = reader.GetString(0);
          // sqlite_sequence is SQLite's internal AUTOINCREMENT table, which SQLite does not allow
          // to be dropped.
          if (tableName != "sqlite_sequence")
          {
            names.Add(tableName);
          }
        }
      }

      foreach (string name in names)
      {
        DropTableStatement dropTable = this.Factory.CreateDropTableStatement();
        dropTable.ObjectName = this.QuoteName(name);
        // Statements are only queued in the inherited operations list; nothing runs here.
        this.operations.Add(dropTable);
      }
    }

    /// <summary>
    /// Counts the sqlite_master rows of the table; a non-zero count means it exists.
    /// </summary>
    internal override string GetExistsSql(string tableName)
    {
      // Single quotes are doubled, so O'Hara becomes 'O''Hara' inside the literal.
      return "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = '" + tableName.Replace("'", "''") + "'";
    }

    protected override string QuoteName(string name)
    {
      return SqlNameHelper.QuoteIdentifier(name);
    }

    protected override string EscapeString(string value)
    {
      return value.Replace("'", "''");
    }

    protected override OptionsBase GetDialectOptions()
    {
      return SQLiteDialect.Instance;
    }

    protected override KeyConditionBuilder CreateKeyConditionBuilder()
    {
      return new SQLiteSchemaQueryBuilder();
    }

    protected override SqlMigrationWriter CreateDdlWriter()
    {
      // The DDL writer is built from the provider manifest returned by ProviderManifest below.
      return new SQLiteMigrationSqlGenerator(this.ProviderManifest());
    }

    protected override DbObjectFactory GetObjectFactory()
    {
      return SQLiteObjectFactory.Instance;
    }

    protected override DbActionFactory DdlFactory()
    {
      return SQLiteDbActionFactory.Instance;
    }

    protected override IdentifierLengthValidator GetValidator()
    {
      return null;
    }

    protected SQLiteProviderManifest ProviderManifest()
    {
      // The cast throws if the base provider is not the SQLite manifest.
      return (SQLiteProviderManifest)base.Provider;
    }
  }
}
