/*
 * Loads the columns, foreign keys and indexes of a scaffolded database model through per-table
 * queries whose SQL and row handling derived classes supply. LoadTableDetails works in a fixed
 * order: columns for the non-view tables, then primary-key normalization, then foreign keys, then
 * indexes. The foreign-key and index passes walk every entry in model.Tables, views included.
 * LoadViewColumns fills view columns separately, and only when SupportsViews is true. Each table
 * gets its own command and reader, and both are disposed before the next table's query runs.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;
using Microsoft.Extensions.Logging;

namespace Devart.Common.Entity.Design
{
  internal abstract class DatabaseModelReaderBase : DatabaseModelFactoryBase
  {
    /// <summary>
    /// Returns the SQL whose rows are handed one at a time to AddColumn; the same query is used for
    /// tables and for views.
    /// </summary>
    protected abstract string BuildTableInfoQuery(DbConnection connection, DatabaseTable table);

    protected abstract string BuildForeignKeyListQuery(DbConnection connection, DatabaseTable table);

    /// <summary>
    /// Called once per row of the foreign-key query; the tables dictionary is how an implementation
    /// finds the principal table by name.
    /// </summary>
    protected abstract void AddForeignKey(DatabaseTable table, DbDataReader dataReader, Dictionary<string, DatabaseTable> tables);

    protected abstract string BuildIndexListQuery(DbConnection connection, DatabaseTable table);

    /// <summary>
    /// Receives the open connection so an implementation can run further queries while the
    /// index-list reader is still open.
    /// </summary>
    protected abstract void AddIndex(DatabaseTable table, DbDataReader dataReader, DbConnection connection);

    public DatabaseModelReaderBase(ILoggerFactory loggerFactory)
      : base(loggerFactory)
    {
    }

    protected override void LoadTableDetails(DatabaseModel model, DbConnection connection, Dictionary<string, DatabaseTable> tables)
    {
      // Columns, keys and indexes are loaded here for tables only; view columns come through
      // LoadViewColumns.
      IEnumerable<DatabaseTable> nonViewTables = model.Tables.Where(t => !(t is DatabaseView));

      // When the model holds only views, this return also skips primary-key normalization and the
      // foreign-key and index passes.
      if (!nonViewTables.Any())
      {
        return;
      }

      LoadColumns(nonViewTables, connection, false);
      NormalizePrimaryKeys(model);
      // Foreign keys come after every table's columns are loaded, because a row can refer to
      // columns of both the dependent and the principal table.
      LoadAllForeignKeys(model, connection, tables);
      LoadAllIndexes(model, connection);
    }

    protected override void LoadViewColumns(DatabaseModel model, DbConnection connection, Dictionary<string, DatabaseTable> tables)
    {
      if (!SupportsViews)
      {
        return;
      }

      IEnumerable<DatabaseView> views = model.Tables.OfType<DatabaseView>();

      if (!views.Any())
      {
        return;
      }

      // Passing true lets AddColumn tell view columns from table columns.
      LoadColumns(views, connection, true);
    }

    private void LoadColumns(IEnumerable<DatabaseTable> tables, DbConnection connection, bool isView)
    {
      foreach (DatabaseTable table in tables)
      {
        using DbCommand command = connection.CreateCommand();
        command.CommandText = BuildTableInfoQuery(connection, table);

        using DbDataReader reader = command.ExecuteReader();

        while (reader.Read())
        {
          AddColumn(table, reader, isView);
        }
      }
    }

    private void LoadAllForeignKeys(DatabaseModel model, DbConnection connection, Dictionary<string, DatabaseTable> tables)
    {
      foreach (DatabaseTable table in model.Tables)
      {
        using DbCommand command = connection.CreateCommand();
        command.CommandText = BuildForeignKeyListQuery(connection, table);

        using DbDataReader reader = command.ExecuteReader();

        ReadForeignKeys(table, reader, tables);
      }
    }

    /// <summary>
    /// Virtual so a derived class can post-process a table's keys after all of its rows have been
    /// read.
    /// </summary>
    protected virtual void ReadForeignKeys(DatabaseTable table, DbDataReader dataReader, Dictionary<string, DatabaseTable> tables)
    {
      while (dataReader.Read())
      {
        AddForeignKey(table, dataReader, tables);
      }
    }

    private void LoadAllIndexes(DatabaseModel model, DbConnection connection)
    {
      foreach (DatabaseTable table in model.Tables)
      {
        using DbCommand command = connection.CreateCommand();
        command.CommandText = BuildIndexListQuery(connection, table);

        using DbDataReader reader = command.ExecuteReader();

        while (reader.Read())
        {
          AddIndex(table, reader, connection);
        }
      }
    }
  }
}
