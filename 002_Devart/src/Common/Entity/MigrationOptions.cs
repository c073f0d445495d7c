namespace Devart.Common.Entity
{
  /// <summary>
  /// Both flags start true. The constructor sets them again to the same values as the field
  /// initializers.
  /// </summary>
  internal class MigrationOptions
  {
    private bool _isCreateDatabase = true;
    private bool _isCreateStructure = true;

    public MigrationOptions()
    {
      IsCreateDatabase = true;
      IsCreateStructure = true;
    }

    public bool IsCreateDatabase
    {
      get { return _isCreateDatabase; }
      set { _isCreateDatabase = value; }
    }

    public bool IsCreateStructure
    {
      get { return _isCreateStructure; }
      set { _isCreateStructure = value; }
    }
  }
}
