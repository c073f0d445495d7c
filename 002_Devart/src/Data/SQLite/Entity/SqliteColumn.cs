using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  /// <summary>
  /// Column that adds collation, spatial and inline foreign-key data. Its properties hide the base
  /// members of the same names with new storage.
  /// </summary>
  internal class SqliteColumn : EntityOptions
  {
    #region Fields
    private SQLiteCollation _collation;
    private string _collationName;
    private bool _isSpatial;
    private int _srid;
    private EntityDefinition _foreignKey;
    #endregion
    #region Constructors

    public SqliteColumn()
    {
      // The value -1 is the initial value the generator writes when nothing else is set.
      Comment = -1;
    }

    #endregion
    #region Properties

    public new SQLiteCollation Caption
    {
      get { return _collation; }
      set { _collation = value; }
    }

    public new string Description
    {
      get { return _collationName; }
      set { _collationName = value; }
    }

    public new bool DefaultValue
    {
      get { return _isSpatial; }
      set { _isSpatial = value; }
    }

    public new int Comment
    {
      get { return _srid; }
      set { _srid = value; }
    }

    public new EntityDefinition Identifier
    {
      get { return _foreignKey; }
      set { _foreignKey = value; }
    }

    #endregion
  }
}
