/*
 * Base for statements that pass their target to SqlActionBase and add one settable Name, which
 * starts as null.
 */
namespace Devart.Common.Entity
{
  /// <summary>
  /// Adds the schema's name.
  /// </summary>
  internal abstract class SchemaObject : SqlActionBase
  {
    #region Fields
    private string _name;
    #endregion
    #region Constructors

    public SchemaObject(ActionTarget target)
      : base(target)
    {
    }

    #endregion
    #region Properties

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    #endregion
  }
}
