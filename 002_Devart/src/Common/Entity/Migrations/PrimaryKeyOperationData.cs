namespace Devart.Common.Entity.Migrations
{
  /// <summary>
  /// SetTable stores the table; the constraint name lives in the base name.
  /// </summary>
  internal class PrimaryKeyOperationData : MigrationOperationBase
  {
    private string table;

    public PrimaryKeyOperationData()
    {
    }

    public string GetTable()
    {
      return table;
    }

    public void SetTable(string value)
    {
      table = value;
    }
  }
}
