namespace Devart.Common.Entity
{
  /// <summary>
  /// Adds the owning table's name and whether its schema is left out.
  /// </summary>
  internal abstract class TableScopedObject : NamedAction
  {
    #region Fields
    private string _tableName;
    private bool _omitSchema;
    #endregion
    #region Constructors

    protected TableScopedObject(ActionTarget target)
      : base(target)
    {
    }

    #endregion
    #region Properties

    public string TableName
    {
      get { return _tableName; }
      set { _tableName = value; }
    }

    public bool OmitSchema
    {
      get { return _omitSchema; }
      set { _omitSchema = value; }
    }

    #endregion
  }
}
