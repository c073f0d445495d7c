namespace Devart.Common.Entity
{
  /// <summary>
  /// Adds the owning table's name. The bool Target hides the base member, so a cast to the base
  /// type reads a different value.
  /// </summary>
  internal abstract class TableScopedObject : NamedAction
  {
    #region Fields
    private string _tableName;
    private bool _target;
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

    public new bool Target
    {
      get { return _target; }
      set { _target = value; }
    }

    #endregion
  }
}
