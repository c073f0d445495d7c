namespace Devart.Common.Entity.Migrations
{
  /// <summary>
  /// GetTable and SetTable hold the table; the base name holds the index name.
  /// </summary>
  internal class IndexData : MigrationOperationBase
  {
    private string table;
    private string[] columns;

    public IndexData()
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

    public string[] GetColumns()
    {
      return columns;
    }

    public void SetColumns(string[] value)
    {
      columns = value;
    }
  }
}
