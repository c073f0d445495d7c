/*
 * Reads a database's schema into an EF Core scaffolding DatabaseModel, while subclasses supply the
 * provider-specific queries, connections and column parsing. Both IDatabaseModelFactory.Create
 * entry points wrap the requested tables and schemas in a ModelFilter and reach the private
 * Create(connection, filter). That method prepares the connection, reads the database name, and
 * runs one shared row loop first for tables and then for views. Only when at least one object
 * passed the filter does it build a name index and hand it to the subclass loaders. The protected
 * helpers for columns, keys and indexes are meant to be called from those loaders, and the filter
 * entries record which requested names matched a row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;
using Microsoft.Extensions.Logging;
using System.Linq;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity.Design
{
  internal abstract class DatabaseModelFactoryBase : IDatabaseModelFactory
  {
    /// <summary>
    /// Created once in the constructor under the EF Core tools log category and exposed through the
    /// Logger property.
    /// </summary>
    private ILogger _logger;

    /// <summary>
    /// The default ReadTableRow expects each row of this query to hold a nullable schema in column
    /// 0 and the name in column 1.
    /// </summary>
    protected abstract string GetTablesQuery(DbConnection connection, ModelFilter options);
    /// <summary>
    /// The dictionary is keyed by "schema.name", or by the bare name when the schema is empty, as
    /// built by GetTableIndex; views are keyed the same way.
    /// </summary>
    protected abstract void LoadTableDetails(DatabaseModel databaseModel, DbConnection connection, Dictionary<string, DatabaseTable> tables);
    protected abstract string GetViewsQuery(DbConnection connection, ModelFilter options);
    protected abstract void LoadViewColumns(DatabaseModel databaseModel, DbConnection connection, Dictionary<string, DatabaseTable> tables);
    /// <summary>
    /// Called by AddColumn after column.Table is set and before the column is added to the table.
    /// </summary>
    protected abstract void ReadColumnDetails(DatabaseColumn column, DbDataReader reader, bool isView);
    /// <summary>
    /// Receives only non-null values, because AddIndexToTable skips the call when the flag is null.
    /// </summary>
    protected abstract bool ParseUniqueFlag(object item);
    /// <summary>
    /// Used only by the connection-string path, which sets the connection string, opens the
    /// connection and disposes it afterwards.
    /// </summary>
    protected abstract DbConnection CreateConnection();

    public DatabaseModelFactoryBase(ILoggerFactory loggerFactory)
    {
      Guard.ThrowIfNull(loggerFactory, "loggerFactory");

      this._logger = loggerFactory.CreateLogger("Microsoft.EntityFrameworkCore.Tools");
    }

    DatabaseModel IDatabaseModelFactory.Create(string connectionString, DatabaseModelFactoryOptions options)
    {
      Guard.ThrowIfNullOrWhiteSpace(connectionString, "connectionString");
      Guard.ThrowIfNull(options, "options");

      // A new filter is built on each call, so every IsMatched flag starts false for this run.
      ModelFilter optionsAdapter = new ModelFilter(options.Tables, options.Schemas);

      return Create(connectionString, optionsAdapter);
    }

    DatabaseModel IDatabaseModelFactory.Create(DbConnection connection, DatabaseModelFactoryOptions options)
    {
      Guard.ThrowIfNull(connection, "connection");
      Guard.ThrowIfNull(options, "options");

      ModelFilter optionsAdapter = new ModelFilter(options.Tables, options.Schemas);

      // Only a closed connection is opened here, and the finally block closes it again; a
      // connection that is already open is left as the caller had it.
      bool connectionOpened = connection.State == ConnectionState.Closed;

      if (connectionOpened)
        connection.Open();

      try
      {
        return Create(connection, optionsAdapter);
      }
      finally
      {
        if (connectionOpened)
          connection.Close();
      }
    }

    private DatabaseModel Create(string connectionString, ModelFilter options)
    {
      // The factory owns this connection, and the using block disposes it once the model is built
      // or an exception escapes.
      using (DbConnection connection = CreateConnection())
      {
        connection.ConnectionString = connectionString;

        connection.Open();

        return Create(connection, options);
      }
    }

    private DatabaseModel Create(DbConnection connection, ModelFilter options)
    {
      // PrepareConnection runs before any query is issued, so overrides can set session state that
      // later queries rely on.
      PrepareConnection(connection);

      DatabaseModel databaseModel = new DatabaseModel();

      databaseModel.DatabaseName = GetDatabaseName(connection);

      PopulateTables(databaseModel, connection, options);
      // Views go into the same Tables collection as tables, and the same filter applies to them.
      PopulateViews(databaseModel, connection, options);

      // When no table or view passed the filter, neither detail loader runs.
      if (databaseModel.Tables.Any())
      {
        Dictionary<string, DatabaseTable> tables = GetTableIndex(databaseModel);

        LoadTableDetails(databaseModel, connection, tables);
        LoadViewColumns(databaseModel, connection, tables);
      }

      // This hook runs whether or not any tables were loaded.
      OnModelLoaded(databaseModel, connection);

      return databaseModel;
    }

    protected virtual void PrepareConnection(DbConnection connection)
    {}

    protected virtual string GetDatabaseName(DbConnection connection)
    {
      return connection.Database;
    }

    protected virtual void OnModelLoaded(DatabaseModel databaseModel, DbConnection connection)
    {}

    private void EnumerateTables(DatabaseModel databaseModel, DbConnection connection, ModelFilter options, string query, Func<DatabaseTable> createTableMethod, Action<DatabaseTable, DbDataReader> populateTableMethod)
    {
      using (DbCommand command = connection.CreateCommand())
      {
        command.CommandText = query;

        using (DbDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            // The row is read into the object before filtering, because the filters compare its
            // schema and name.
            DatabaseTable table = createTableMethod();

            populateTableMethod(table, reader);

            bool include = true;

            // A null filter, or one with both lists empty such as Unfiltered, keeps every row.
            if (options != null)
            {
              if (options.Schemas.Any())
              {
                // Matching uses exact, case-sensitive string equality, and only the first matching
                // entry is marked, so a duplicate entry is never marked.
                var filter = options.Schemas.FirstOrDefault(schemaFilter => schemaFilter.Text == DatabaseTableExtensions.GetSchema(table));

                if (filter != null)
                {
                  filter.IsMatched = true;
                }
                else
                {
                  include = false;
                }
              }

              // The table filter is checked only after the schema filter passes, so both must
              // match when both lists are set. For example, with schemas {"main"} and tables
              // {"Orders"}, main.Orders is kept, while temp.Orders is dropped without marking the
              // Orders entry.
              if (include && options.Tables.Any())
              {
                var filter = options.Tables.FirstOrDefault(tableFilter => tableFilter.Text == table.Name);

                if (filter != null)
                {
                  filter.IsMatched = true;
                }
                else
                {
                  include = false;
                }
              }
            }

            if (include)
            {
              databaseModel.Tables.Add(table);
            }
          }
        }
      }
    }

    private Dictionary<string, DatabaseTable> GetTableIndex(DatabaseModel databaseModel)
    {
      // Dictionary.Add throws on a duplicate key, for example a table and a view that share both
      // schema and name.
      Dictionary<string, DatabaseTable> tables = new Dictionary<string, DatabaseTable>(databaseModel.Tables.Count);

      foreach (DatabaseTable table in databaseModel.Tables)
      {
        // Schema "main" with name "Users" gives "main.Users", and a table with no schema gives
        // "Users".
        string tableName = (string.IsNullOrEmpty(DatabaseTableExtensions.GetSchema(table)) ? "" : (DatabaseTableExtensions.GetSchema(table) + ".")) + table.Name;
        tables.Add(tableName, table);
      }

      return tables;
    }

    private void PopulateTables(DatabaseModel databaseModel, DbConnection connection, ModelFilter options)
    {
      string sql = GetTablesQuery(connection, options);

      EnumerateTables(databaseModel, connection, options, sql,
        () => new DatabaseTable(),
        ReadTableRow);
    }

    /// <summary>
    /// The schema is optional, but the name in column 1 is read without a null check.
    /// </summary>
    protected virtual void ReadTableRow(DatabaseTable table, DbDataReader reader)
    {
      if (!reader.IsDBNull(0))
        DatabaseTableExtensions.SetSchema(table, reader.GetString(0));

      table.Name = reader.GetString(1);
    }

    /// <summary>
    /// Providers without views override this to return false, and then GetViewsQuery is never
    /// called.
    /// </summary>
    protected virtual bool SupportsViews
    {
      get { return true; }
    }

    private void PopulateViews(DatabaseModel databaseModel, DbConnection connection, ModelFilter options)
    {
      if (!SupportsViews)
        return;

      string sql = GetViewsQuery(connection, options);

      EnumerateTables(databaseModel, connection, options, sql,
        () => new DatabaseView(),
        ReadViewRow);
    }

    /// <summary>
    /// By default a view row has the same column layout as a table row.
    /// </summary>
    protected virtual void ReadViewRow(DatabaseTable table, DbDataReader reader)
    {
      ReadTableRow(table, reader);
    }

    protected void AddColumn(DatabaseTable table, DbDataReader reader, bool isView)
    {
      DatabaseColumn column = new DatabaseColumn();
      // Table is set first so ReadColumnDetails can use it; GetPrimaryKeyOrdinal, for instance,
      // falls back on Table.PrimaryKey.
      column.Table = table;

      ReadColumnDetails(column, reader, isView);

      table.Columns.Add(column);
    }

    /// <summary>
    /// Puts each multi-column primary key into ordinal order and then strips the temporary ordinal
    /// annotations from every key column.
    /// </summary>
    protected void NormalizePrimaryKeys(DatabaseModel databaseModel)
    {
      foreach (DatabaseTable table in databaseModel.Tables)
      {
        if (table.PrimaryKey != null && table.PrimaryKey.Columns.Count > 0)
        {
          // If columns where loaded without the correct ordinals (e.g. from schema tables)
          // then order them correctly now
          if (table.PrimaryKey.Columns.Count > 1)
          {
            // The ordinal comes from the annotation, or otherwise from the column's 1-based
            // position in the key. OrderBy is stable, so tied columns keep their current order.
            // For example, a key of [B (ordinal 2), A (ordinal 1)] sorts to [A, B].
            List<DatabaseColumn> orderedColumns = table.PrimaryKey.Columns.OrderBy(c => c.GetPrimaryKeyOrdinal()).ToList();

            bool requiredFixup = false;

            for (int i = 0; i < orderedColumns.Count; i++)
            {
              // Columns are compared by reference, so the key is rebuilt only when the sorted
              // order actually differs.
              if (!ReferenceEquals(table.PrimaryKey.Columns[i], orderedColumns[i]))
              {
                requiredFixup = true;

                break;
              }
            }

            if (requiredFixup)
            {
              table.PrimaryKey.Columns.Clear();

              foreach (DatabaseColumn column in orderedColumns)
              {
                table.PrimaryKey.Columns.Add(column);
              }
            }
          }

          // Removal must come after sorting, because the sort reads these annotations;
          // single-column keys are cleaned up as well.
          foreach (DatabaseColumn column in table.PrimaryKey.Columns)
          {
            column.RemovePrimaryKeyOrdinal();
          }
        }
      }
    }

    protected DatabaseForeignKey AddForeignKeyToTable(
      DatabaseTable table,
      DatabaseTable principalTable,
      string name,
      object onDeleteAction)
    {
      DatabaseForeignKey foreignKey = new DatabaseForeignKey();

      foreignKey.Name = name;
      foreignKey.Table = table;
      foreignKey.PrincipalTable = principalTable;

      // OnDelete keeps its default when the action is null or unrecognised.
      if (onDeleteAction != null)
      {
        var referentialAction = ParseReferentialAction(onDeleteAction);

        if (referentialAction.HasValue)
        {
          foreignKey.OnDelete = referentialAction;
        }
      }

      table.ForeignKeys.Add(foreignKey);

      return foreignKey;
    }

    protected virtual ReferentialAction? ParseReferentialAction(object onDeleteAction)
    {
      // Only string values are parsed, and any other type yields null; overrides can handle
      // provider-specific types.
      String text = onDeleteAction as String;

      if (text == null)
        return null;

      // Comparison ignores case but needs the exact spelling, so "cascade" gives Cascade while
      // "SET  NULL" with two spaces gives null.
      switch (text.ToUpperInvariant())
      {
        case "NO ACTION":
          return ReferentialAction.NoAction;
        case "RESTRICT":
          return ReferentialAction.Restrict;
        case "CASCADE":
          return ReferentialAction.Cascade;
        case "SET NULL":
          return ReferentialAction.SetNull;
        case "SET DEFAULT":
          return ReferentialAction.SetDefault;
      }

      return null;
    }

    protected void AddForeignKeyColumn(DatabaseForeignKey foreignKey, DatabaseTable table, DatabaseTable principalTable, string columnName, string principalColumnName, int ordinal)
    {
      // Columns are found by exact name. Their position in the key follows the order of the calls,
      // so callers must add them in key order.
      DatabaseColumn column = table.Columns.FirstOrDefault(c => c.Name == columnName);
      DatabaseColumn principalColumn = principalTable.Columns.FirstOrDefault(c => c.Name == principalColumnName);

      foreignKey.Columns.Add(column);
      foreignKey.PrincipalColumns.Add(principalColumn);
    }

    protected DatabaseIndex AddIndexToTable(DatabaseTable table, string name, object unique)
    {
      DatabaseIndex index = new DatabaseIndex();

      index.Name = name;
      index.Table = table;

      // When the flag is null, IsUnique keeps its default value.
      if (unique != null)
        index.IsUnique = ParseUniqueFlag(unique);

      table.Indexes.Add(index);

      return index;
    }

    protected virtual bool TryAddIndexColumn(DatabaseIndex index, DatabaseTable table, string columnName, int columnOrdinal, DbDataReader reader)
    {
      DatabaseColumn column = table.Columns.FirstOrDefault(c => c.Name == columnName);

      // Returns false and leaves the index unchanged when the name matches no loaded column.
      if (column == null)
        return false;

      index.Columns.Add(column);

      return true;
    }

    #region ILogger

    /// <summary>
    /// A <see cref="ILogger"/> to write messages to.
    /// </summary>
    public ILogger Logger
    {
      get { return this._logger; }
      private set {
        this._logger = value; }
    }
    #endregion

    /// <summary>
    /// Wraps the requested schema and table names in entries that EnumerateTables marks as they
    /// match rows.
    /// </summary>
    internal class ModelFilter
    {
      private readonly IReadOnlyList<FilterEntry> _schemas;
      private readonly IReadOnlyList<FilterEntry> _tables;

      /// <summary>
      /// This shared instance has no entries, so no match state is ever written to it.
      /// </summary>
      public static readonly ModelFilter Unfiltered = new ModelFilter();

      private ModelFilter()
        : this(Enumerable.Empty<string>(), Enumerable.Empty<string>())
      {}

      public ModelFilter(IEnumerable<string> tables, IEnumerable<string> schemas)
      {
        Guard.ThrowIfNull(tables, "tables");
        Guard.ThrowIfNull(schemas, "schemas");

        // The projections are materialised once, so the IsMatched flags persist on these entries;
        // re-enumerating the Select would create fresh entries instead.
        this._schemas = schemas.Select(schema => new FilterEntry(schema)).ToList();
        this._tables = tables.Select(table => new FilterEntry(table)).ToList();
      }

      public IReadOnlyList<FilterEntry> Schemas
      {
        get { return this._schemas; }
      }

      public IReadOnlyList<FilterEntry> Tables
      {
        get { return this._tables; }
      }

      public class FilterEntry
      {
        private readonly string _text;
        private bool _isMatched;

        public FilterEntry(string text)
        {
          Guard.ThrowIfNullOrWhiteSpace(text, "text");

          this._text = text;
        }

        public string Text
        {
          get { return this._text; }
        }

        /// <summary>
        /// Set to true by EnumerateTables when a row matches, and never reset afterwards.
        /// </summary>
        public bool IsMatched
        {
          get { return this._isMatched; }
          set { this._isMatched = value; }
        }
      }
    }
  }
}
