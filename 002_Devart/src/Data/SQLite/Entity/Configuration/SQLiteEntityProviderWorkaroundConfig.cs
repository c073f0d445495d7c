using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity.Configuration
{
    /// <summary>
    /// These flags are not stored here. Each one reads and writes the current translation context
    /// from ServiceRegistry, so a change shows up wherever that context is used.
    /// </summary>
    public class SQLiteEntityProviderWorkaroundConfig
    {
        private SQLiteProviderManifest explicitStorage;

        internal SQLiteEntityProviderWorkaroundConfig()
        {
        }

        public bool IgnoreSchemaName
        {
            get
            {
                return ServiceRegistry.GetTranslationContext().IgnoreSchemaName;
            }
            set
            {
                ServiceRegistry.GetTranslationContext().IgnoreSchemaName = value;
            }
        }

        public bool IgnoreDboSchemaName
        {
            get
            {
                return ServiceRegistry.GetTranslationContext().IgnoreDboSchemaName;
            }
            set
            {
                ServiceRegistry.GetTranslationContext().IgnoreDboSchemaName = value;
            }
        }

        public bool DisableQuoting
        {
            get
            {
                return ServiceRegistry.GetTranslationContext().DisableQuoting;
            }
            set
            {
                ServiceRegistry.GetTranslationContext().DisableQuoting = value;
            }
        }

        public bool UseInvariantProviderManifestToken
        {
            get
            {
                return ServiceRegistry.GetTranslationContext().UseInvariantProviderManifestToken;
            }
            set
            {
                ServiceRegistry.GetTranslationContext().UseInvariantProviderManifestToken = value;
            }
        }

        /// <summary>
        /// Returns an empty string when no explicit storage is set; otherwise returns the storage's
        /// name.
        /// </summary>
        public string ProviderManifestToken
        {
            get
            {
                if (ExplicitStorage == null)
                    return string.Empty;
                return ExplicitStorage.GetName();
            }
            set
            {
                // Null or empty clears the explicit storage.
                if (string.IsNullOrEmpty(value))
                {
                    ExplicitStorage = null;
                    return;
                }
                // The storage is rebuilt only when the token differs from the current name, so
                // setting the same token again keeps the existing object.
                if (ExplicitStorage == null || ExplicitStorage.GetName() != value)
                {
                    // Cleared first, so if the resolver call throws, no stale storage is left
                    // behind.
                    ExplicitStorage = null;
                    ExplicitStorage = SQLiteStorageResolver.Instance.UnexpectedManifestTokenError(value);
                }
            }
        }

        internal SQLiteProviderManifest ExplicitStorage
        {
            get
            {
                return explicitStorage;
            }
            set
            {
                explicitStorage = value;
            }
        }
    }
}
