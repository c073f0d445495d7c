namespace Devart.Common.Entity.Migrations
{
  /// <summary>
  /// The new GetName and SetName hide the base members and hold the table; the base name, reached
  /// by a cast, holds the index name.
  /// </summary>
  internal class IndexData : MigrationOperationBase
  {
    private string table;
    private string[] columns;

    public IndexData()
    {
    }

    public new string GetName()
    {
      return table;
    }

    public new void SetName(string value)
    {
      table = value;
    }

    /// <summary>
    /// Returns the column list despite its name, hiding the base bool accessor.
    /// </summary>
    public new string[] GetOmitSchema()
    {
      return columns;
    }

    public void SetColumns(string[] value)
    {
      columns = value;
    }
  }
}
