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
    private ProviderInfo _model;
    private MigrationOptions _foreignKeys;
    private SchemaOptions _server;

    internal ProviderSettings()
    {
      SetDatabase(new DeleteDatabaseOptions());
      SetModel(new ProviderInfo());
      SetForeignKeys(new MigrationOptions());
      SetServer(new SchemaOptions());
    }

    public DeleteDatabaseOptions Database => _database;

    private void SetDatabase(DeleteDatabaseOptions options)
    {
      _database = options;
    }

    public ProviderInfo Model => _model;

    private void SetModel(ProviderInfo info)
    {
      _model = info;
    }

    public MigrationOptions ForeignKeys => _foreignKeys;

    private void SetForeignKeys(MigrationOptions options)
    {
      _foreignKeys = options;
    }
    
    public SchemaOptions Server => _server;

    private void SetServer(SchemaOptions options)
    {
      _server = options;
    }
  }
}
