namespace Devart.Data.SQLite.Entity {
  using Devart.Common.Entity;
  using Microsoft.EntityFrameworkCore.Infrastructure;

  internal class SQLiteDesignTimeOptions : SQLiteSingletonOptions {
    public SQLiteDesignTimeOptions() {
    }

    protected override ProviderVersionBase CreateOptions(RelationalOptionsExtension optionsExtension) {
      // Without an options extension, the manifest-token error from the resolver is returned in
      // place of options.
      if (optionsExtension == null) {
        return SQLiteStorageResolver.Instance.UnexpectedManifestTokenError("SQLite");
      }
      return base.CreateOptions(optionsExtension);
    }
  }
}
