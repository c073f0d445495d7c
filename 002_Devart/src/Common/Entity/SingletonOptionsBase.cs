/*
 * Holds one provider options object per instance. Initialize stores the options extension taken
 * from the context options. GetProviderOptions builds a ProviderVersionBase from it on first use,
 * and Validate checks a separate extension for connection details. Initialize must come before the
 * first GetProviderOptions call; otherwise CreateOptions receives a null extension.
 */
namespace Devart.Common.Entity {
  using System;
  using Microsoft.EntityFrameworkCore.Infrastructure;

  internal abstract class SingletonOptionsBase : IProviderOptionsSource, ISingletonOptions {
    private ProviderVersionBase _storage;
    private Lazy<ProviderVersionBase> _lazyStorage;
    private RelationalOptionsExtension _extension;
    protected abstract RelationalOptionsExtension CreateOptionsExtension(IDbContextOptions contextOptions);
    protected abstract ProviderVersionBase CreateOptions(RelationalOptionsExtension optionsExtension);

    public SingletonOptionsBase() {
      // The lambda reads _extension when the value is first requested, not at construction, so a
      // later Initialize call still takes effect.
      this._lazyStorage = new Lazy<ProviderVersionBase>(() => CreateOptions(_extension));
    }

    public void Initialize(IDbContextOptions contextOptions) {
      this._extension = CreateOptionsExtension(contextOptions);
    }

    public void Validate(IDbContextOptions contextOptions) {
      RelationalOptionsExtension extension = CreateOptionsExtension(contextOptions);

      // Only when both the connection string is empty and no connection object is set does
      // validation fail.
      if (string.IsNullOrEmpty(extension.ConnectionString) && extension.Connection == null) {
        throw new System.InvalidOperationException("No connection or connection string.");
      }
    }

    public ProviderVersionBase GetProviderOptions() {
      try {
        // A Lazy built from a factory caches a thrown exception, so the catch below drops it.
        // Later calls then retry through _storage until CreateOptions succeeds.
        if (this._lazyStorage != null) {
          return this._lazyStorage.Value;
        }
        if (this._storage == null) {
          this._storage = CreateOptions(_extension);
        }
        return this._storage;
      } catch {
        this._lazyStorage = null;
        throw;
      }
    }
  }
}
