namespace Devart.Common.Entity
{
  /// <summary>
  /// Hides the base Target with a separate string field, so the base value and this value are
  /// stored independently.
  /// </summary>
  internal abstract class SchemaObject : SqlActionBase
  {
    #region Fields
    private string _target;
    #endregion
    #region Constructors

    public SchemaObject(ActionTarget target)
      : base(target)
    {
    }

    #endregion
    #region Properties

    public new string Target
    {
      get { return _target; }
      set { _target = value; }
    }

    #endregion
  }
}
