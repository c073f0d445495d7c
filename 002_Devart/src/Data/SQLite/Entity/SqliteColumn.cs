/*
 * Holds what SQLiteMigrationSqlGenerator reads when it writes a column: a collation enum and a
 * custom collation name that overrides it, a spatial flag with an SRID for AddGeometryColumn, and
 * a key written inline as REFERENCES.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  /// <summary>
  /// Column that adds collation, spatial and inline foreign-key data.
  /// </summary>
  internal class SqliteColumn : TableColumn
  {
    #region Fields
    private SQLiteCollation _collation;
    private string _collationName;
    private bool _isSpatial;
    private int _srid;
    private ForeignKeyDefinition _foreignKey;
    #endregion
    #region Constructors

    public SqliteColumn()
    {
      // Srid starts at -1 rather than 0. WriteAddGeometryColumn writes it unchanged, so a spatial
      // column whose Srid is never set is added with -1.
      Srid = -1;
    }

    #endregion
    #region Properties

    public SQLiteCollation Collation
    {
      get { return _collation; }
      set { _collation = value; }
    }

    public string CustomCollationName
    {
      get { return _collationName; }
      set { _collationName = value; }
    }

    public bool IsSpatial
    {
      get { return _isSpatial; }
      set { _isSpatial = value; }
    }

    public int Srid
    {
      get { return _srid; }
      set { _srid = value; }
    }

    public ForeignKeyDefinition ForeignKey
    {
      get { return _foreignKey; }
      set { _foreignKey = value; }
    }

    #endregion
  }
}
