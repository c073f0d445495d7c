namespace Devart.Common.Entity.Migrations
{
  /// <summary>
  /// The hiding SetName stores the table; the constraint name lives in the base name.
  /// </summary>
  internal class PrimaryKeyOperationData : MigrationOperationBase
  {
    private string table;

    public PrimaryKeyOperationData()
    {
    }

    /// <summary>
    /// Returns the table name, not a flag, when called through this type.
    /// </summary>
    public new string GetOmitSchema()
    {
      return table;
    }

    public new void SetName(string value)
    {
      table = value;
    }
  }
}
