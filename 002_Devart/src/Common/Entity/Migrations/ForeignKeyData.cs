namespace Devart.Common.Entity.Migrations
{
  /// <summary>
  /// The base name holds the constraint name; GetTable and GetColumns hold the dependent table and
  /// the column list.
  /// </summary>
  internal class ForeignKeyData : MigrationOperationBase
  {
    private string principalTable;
    private string table;
    private string[] columns;

    public ForeignKeyData()
    {
    }

    public string GetPrincipalTable()
    {
      return principalTable;
    }

    /// <summary>
    /// Stored schema-qualified, for example "main.Orders", or just the table name when there is no
    /// schema.
    /// </summary>
    public void SetPrincipalTable(string value)
    {
      principalTable = value;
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
