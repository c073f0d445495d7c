namespace Devart.Common.Entity
{
  /// <summary>
  /// Holds the option groups read through ServiceRegistry: delete behaviour, provider info,
  /// foreign-key and schema settings. Each group is created once in the constructor and never
  /// replaced.
  /// </summary>
  internal class ProviderSettings
  {
    private DeleteDatabaseOptions _database;
    private ProviderInfo _providerInfo;
    private ForeignKeyOptions _foreignKeys;
    private SchemaOptions _schema;
    private bool _mergeOperations = true;
    private string _tableExtraSyntax;

    internal ProviderSettings()
    {
      SetDatabase(new DeleteDatabaseOptions());
      SetProviderInfo(new ProviderInfo());
      SetForeignKeys(new ForeignKeyOptions());
      SetSchema(new SchemaOptions());
    }

    public DeleteDatabaseOptions Database => _database;

    private void SetDatabase(DeleteDatabaseOptions options)
    {
      _database = options;
    }

    public ProviderInfo ProviderInfo => _providerInfo;

    private void SetProviderInfo(ProviderInfo info)
    {
      _providerInfo = info;
    }

    public ForeignKeyOptions ForeignKeys => _foreignKeys;

    private void SetForeignKeys(ForeignKeyOptions options)
    {
      _foreignKeys = options;
    }
    
    public SchemaOptions Schema => _schema;

    private void SetSchema(SchemaOptions options)
    {
      _schema = options;
    }

    /// <summary>
    /// Migrations merge foreign keys into CREATE TABLE and ADD COLUMN unless this is off. No
    /// public setting writes it.
    /// </summary>
    public bool MergeOperations => _mergeOperations;

    /// <summary>
    /// Text that every new table definition starts with as its Identifier; null unless set.
    /// </summary>
    public string TableExtraSyntax
    {
      get { return _tableExtraSyntax; }
      set { _tableExtraSyntax = value; }
    }
  }
}
