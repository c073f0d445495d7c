using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;
using Microsoft.Extensions.Logging;

using Devart.Common.Entity.Design;
using Devart.Data.SQLite;

namespace Devart.Data.SQLite.Entity.Design
{
  internal class SqliteDatabaseModelReader : DatabaseModelReaderBase
  {
    public SqliteDatabaseModelReader(ILoggerFactory loggerFactory)
      : base(loggerFactory)
    {
    }

    protected override string GetTablesQuery(DbConnection connection, ModelFilter filter)
    {
      string query = "SELECT null, name FROM sqlite_master WHERE type = 'table'";

      if (filter == null || !filter.Tables.Any())
      {
        // Without a filter, every table is returned except sqlite_sequence, SQLite's AUTOINCREMENT
        // bookkeeping table, and the migrations history table.
        return query + " AND name <> 'sqlite_sequence' AND name <> '__EFMigrationsHistory'";
      }

      // With a filter, only the listed names are returned and the exclusions above are not
      // applied; each name becomes a literal with single quotes doubled, so a'b becomes 'a''b'.
      return query + " AND name IN (" + string.Join(",", filter.Tables.Select(entry => "'" + entry.Text.Replace("'", "''") + "'")) + ")";
    }

    protected override string GetViewsQuery(DbConnection connection, ModelFilter filter)
    {
      string query = "SELECT null, name FROM sqlite_master WHERE type = 'view'";

      if (filter == null || !filter.Tables.Any())
      {
        return query + " AND name <> 'sqlite_sequence' AND name <> '__EFMigrationsHistory'";
      }

      return query + " AND name IN (" + string.Join(",", filter.Tables.Select(entry => "'" + entry.Text.Replace("'", "''") + "'")) + ")";
    }

    protected override string BuildTableInfoQuery(DbConnection connection, DatabaseTable table)
      => "PRAGMA table_info(\"" + EscapeIdentifier(table.Name) + "\")";

    protected override void ReadColumnDetails(DatabaseColumn column, DbDataReader dataReader, bool isView)
    {
      // The name-based getters used below belong to SQLiteDataReader, so the reader passed in has
      // to be one.
      var reader = (SQLiteDataReader)dataReader;

      column.Name = reader.GetString("name");

      int maxLength;
      ColumnExtensions.SetStoreType(column, ParseStoreType(reader.GetString("type"), out maxLength));

      if (maxLength > 0)
      {
        ColumnExtensions.SetMaxLength(column, maxLength);
      }

      // table_info reports pk as 0 for a non-key column and as the 1-based position in the key
      // otherwise.
      int primaryKeyOrdinal = 0;
      if (!reader.IsDBNull("pk"))
      {
        primaryKeyOrdinal = reader.GetInt32("pk");
      }

      if (primaryKeyOrdinal != 0)
      {
        ColumnExtensions.SetPrimaryKeyOrdinal(column, primaryKeyOrdinal);
        // Key columns return early, so their notnull flag and default value are never read.
        column.IsNullable = false;

        if (column.Table.PrimaryKey == null)
        {
          column.Table.PrimaryKey = new DatabasePrimaryKey { Table = column.Table };
        }

        // Columns are added in table_info row order; the key position is kept separately as the
        // primary-key ordinal.
        column.Table.PrimaryKey.Columns.Add(column);
        return;
      }

      if (!reader.IsDBNull("notnull"))
      {
        column.IsNullable = !reader.GetBoolean("notnull");
      }
      else
      {
        column.IsNullable = true;
      }

      if (!reader.IsDBNull("dflt_value"))
      {
        string defaultValue = reader.GetString("dflt_value");

        // An empty default, or NULL in any letter case, is not recorded, while "0" is stored as
        // is.
        if (defaultValue.Length > 0 && defaultValue.ToUpperInvariant() != "NULL")
        {
          ColumnExtensions.SetDefaultValueSql(column, defaultValue);
        }
      }
    }

    /// <summary>
    /// For example, "VARCHAR(50)" becomes "varchar(50)", matches "varchar", finds '(' at 7 and ')'
    /// at 10, parses "50" into maxLength and returns "varchar". The list is matched by prefix, so
    /// "character(10)" returns "char" with a length of 10.
    /// </summary>
    private string ParseStoreType(string type, out int maxLength)
    {
      maxLength = 0;
      string lowerType = type.ToLowerInvariant();

      if (type.Contains("("))
      {
        foreach (string sizedType in new[] { "varchar", "nvarchar", "char", "nchar", "text", "ntext", "string", "longtext", "longchar", "longvarchar", "memo", "note", "binary", "varbinary" })
        {
          if (lowerType.StartsWith(sizedType))
          {
            // Requires room for at least "(", one digit and ")" after the type name.
            if (lowerType.Length >= sizedType.Length + 3)
            {
              int open = lowerType.IndexOf('(', sizedType.Length);

              if (open > 0)
              {
                int close = lowerType.IndexOf(')', open);

                if (close > 0)
                {
                  // When parsing fails, maxLength stays 0, so "varchar(max)" gets no max length.
                  int.TryParse(lowerType.Substring(open + 1, close - open - 1), out maxLength);
                }
              }
            }

            return sizedType;
          }
        }
      }

      // Unsized types, and sized types not in the list such as "decimal(10,2)", go to the mapper;
      // when it returns null, the lowercased declared text is used.
      string mappedType = DbTypeMapper.MapToSqliteType(lowerType);

      if (mappedType != null)
      {
        return mappedType;
      }

      return lowerType;
    }

    protected override string BuildForeignKeyListQuery(DbConnection connection, DatabaseTable table)
      => "PRAGMA foreign_key_list(\"" + EscapeIdentifier(table.Name) + "\")";

    protected override void ReadForeignKeys(DatabaseTable table, DbDataReader dataReader, Dictionary<string, DatabaseTable> tables)
    {
      base.ReadForeignKeys(table, dataReader, tables);

      foreach (DatabaseForeignKey foreignKey in table.ForeignKeys)
      {
        foreignKey.Name = null;
      }
    }

    protected override void AddForeignKey(DatabaseTable table, DbDataReader dataReader, Dictionary<string, DatabaseTable> tables)
    {
      var reader = (SQLiteDataReader)dataReader;

      // Every column row of one composite key has the same id, and seq gives the column's position
      // within the key.
      string foreignKeyName = reader.GetString("id");
      string principalTableName = reader.GetString("table");

      if (!tables.TryGetValue(principalTableName, out DatabaseTable principalTable))
      {
        // A reference to a table outside the scaffolded set ignores the row.
        return;
      }

      DatabaseForeignKey foreignKey = table.ForeignKeys.FirstOrDefault(fk => fk.Name == foreignKeyName);

      if (foreignKey == null)
      {
        // on_delete is read only from the row that creates the key.
        object onDelete = reader.IsDBNull("on_delete") ? null : reader.GetValue("on_delete");
        foreignKey = AddForeignKeyToTable(table, principalTable, foreignKeyName, onDelete);
      }

      int sequence = reader.IsDBNull("seq") ? -1 : reader.GetInt32("seq");
      string fromColumnName = reader.GetString("from");

      DatabaseColumn fromColumn = table.Columns.FirstOrDefault(c => c.Name == fromColumnName);

      if (fromColumn == null)
      {
        table.ForeignKeys.Remove(foreignKey);
        return;
      }

      string toColumnName = reader.GetString("to");
      DatabaseColumn toColumn;

      // An empty "to" refers to the principal's primary key, matched by position: seq 0 picks the
      // column whose key ordinal is 1.
      if (string.IsNullOrEmpty(toColumnName))
      {
        toColumn = principalTable.Columns.FirstOrDefault(c =>
          ColumnExtensions.GetPrimaryKeyOrdinal(c) > 0 && ColumnExtensions.GetPrimaryKeyOrdinal(c) == sequence + 1);

        if (toColumn != null)
        {
          toColumnName = toColumn.Name;
        }
      }
      else
      {
        toColumn = principalTable.Columns.FirstOrDefault(c => c.Name == toColumnName);
      }

      if (toColumn == null)
      {
        table.ForeignKeys.Remove(foreignKey);
        return;
      }

      // A from column declared without a type, or an integer column that references an integer
      // key (such as the rowid alias), takes the type and length of the column it references.
      string fromType = ColumnExtensions.GetStoreType(fromColumn);
      string toType = ColumnExtensions.GetStoreType(toColumn);
      // For example, a from column of "integer" referencing "bigint" becomes "bigint".
      if (!string.IsNullOrEmpty(toType) && (string.IsNullOrEmpty(fromType) || fromType.Contains("int") && toType.Contains("int")))
      {
        ColumnExtensions.SetStoreType(fromColumn, toType);
        ColumnExtensions.SetMaxLength(fromColumn, ColumnExtensions.GetMaxLength(toColumn));
      }

      AddForeignKeyColumn(foreignKey, table, principalTable, fromColumnName, toColumnName, sequence);
    }

    protected override string BuildIndexListQuery(DbConnection connection, DatabaseTable table)
      => "PRAGMA index_list(\"" + EscapeIdentifier(table.Name) + "\")";

    protected override void AddIndex(DatabaseTable table, DbDataReader dataReader, DbConnection connection)
    {
      var reader = (SQLiteDataReader)dataReader;

      string indexName = reader.GetString("name");

      bool? unique = reader.IsDBNull("unique") ? null : reader.GetBoolean("unique");

      // A negative ordinal skips the row.
      int originColumn = reader.GetOrdinal("origin");

      if (originColumn < 0)
      {
        return;
      }

      // SQLite reports origin "pk" for the index behind a PRIMARY KEY constraint; the primary key
      // is already built from table_info.
      if (reader.GetString(originColumn) == "pk")
      {
        return;
      }

      // Added (by AddIndexToTable) before its columns are read, so it has to be removed again if a column fails.
      DatabaseIndex index = AddIndexToTable(table, indexName, unique);

      using DbCommand cmd = connection.CreateCommand();
      // This second command runs on the same connection while the index_list reader is still open.
      cmd.CommandText = "PRAGMA index_info(\"" + EscapeIdentifier(indexName) + "\")";

      using var indexInfoReader = (SQLiteDataReader)cmd.ExecuteReader();

      while (indexInfoReader.Read())
      {
        string columnName = indexInfoReader.GetString("name");
        int seqno = indexInfoReader.IsDBNull("seqno") ? -1 : indexInfoReader.GetInt32("seqno");

        if (!TryAddIndexColumn(index, table, columnName, seqno, indexInfoReader))
        {
          // we couldn't determine the columnName - skip this index
          table.Indexes.Remove(index);
          return;
        }
      }
    }

    protected override bool ParseUniqueFlag(object value)
      => (bool)value;

    protected override DbConnection CreateConnection()
      => new SQLiteConnection();

    private static string EscapeIdentifier(string name)
      => name.Replace("\"", "\"\"");
  }
}
