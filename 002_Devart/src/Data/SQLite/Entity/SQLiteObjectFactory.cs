/*
 * A single shared instance replaces table and column creation with the SQLite subtypes that
 * SQLiteMigrationSqlGenerator casts to. Keys, indexes, sequences and triggers keep the base
 * defaults.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  /// <summary>
  /// Creates SQLite-specific schema objects.
  /// </summary>
  internal class SQLiteObjectFactory : DbObjectFactory
  {
    private SQLiteObjectFactory()
    {
    }

    internal override TableDefinition CreateTable()
    {
      return new SQLiteTableEntity();
    }

    internal override TableColumn CreateColumn()
    {
      return new SqliteColumn();
    }

    public static SQLiteObjectFactory Instance = new SQLiteObjectFactory();
  }
}
