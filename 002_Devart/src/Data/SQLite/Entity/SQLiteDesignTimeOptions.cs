namespace Devart.Data.SQLite.Entity {
  using Devart.Common.Entity;
  using Microsoft.EntityFrameworkCore.Infrastructure;

  internal class SQLiteDesignTimeOptions : SQLiteSingletonOptions {
    public SQLiteDesignTimeOptions() {
    }

    protected override ProviderVersionBase CreateOptions(RelationalOptionsExtension optionsExtension) {
      // Without an options extension, the manifest is parsed from the bare "SQLite" token, which
      // gives the default server version (or the explicit storage, if one is configured).
      if (optionsExtension == null) {
        return SQLiteStorageResolver.Instance.ParseManifestToken("SQLite");
      }
      return base.CreateOptions(optionsExtension);
    }
  }
}
