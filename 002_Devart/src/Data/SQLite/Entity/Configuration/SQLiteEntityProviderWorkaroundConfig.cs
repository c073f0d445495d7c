/*
 * Four boolean switches forward to ServiceRegistry's script options, while the manifest token is
 * kept per instance as a parsed provider manifest.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity.Configuration
{
    /// <summary>
    /// These flags are not stored here. Each one reads and writes the current script options
    /// from ServiceRegistry, so a change shows up wherever those options are used.
    /// </summary>
    public class SQLiteEntityProviderWorkaroundConfig
    {
        /// <summary>
        /// Unlike the flags, this manifest belongs to this object rather than to the shared script
        /// options.
        /// </summary>
        private SQLiteProviderManifest explicitStorage;

        internal SQLiteEntityProviderWorkaroundConfig()
        {
        }

        public bool IgnoreSchemaName
        {
            get
            {
                return ServiceRegistry.GetScriptOptions().IgnoreSchemaName;
            }
            set
            {
                ServiceRegistry.GetScriptOptions().IgnoreSchemaName = value;
            }
        }

        public bool IgnoreDboSchemaName
        {
            get
            {
                return ServiceRegistry.GetScriptOptions().IgnoreDboSchemaName;
            }
            set
            {
                ServiceRegistry.GetScriptOptions().IgnoreDboSchemaName = value;
            }
        }

        public bool DisableQuoting
        {
            get
            {
                return ServiceRegistry.GetScriptOptions().DisableQuoting;
            }
            set
            {
                ServiceRegistry.GetScriptOptions().DisableQuoting = value;
            }
        }

        public bool UseInvariantProviderManifestToken
        {
            get
            {
                return ServiceRegistry.GetScriptOptions().UseInvariantProviderManifestToken;
            }
            set
            {
                ServiceRegistry.GetScriptOptions().UseInvariantProviderManifestToken = value;
            }
        }

        public string ProviderManifestToken
        {
            get
            {
                // An empty string means no explicit manifest is set.
                if (ExplicitStorage == null)
                    return string.Empty;
                return ExplicitStorage.GetName();
            }
            set
            {
                // A null or empty value clears the explicit manifest.
                if (string.IsNullOrEmpty(value))
                {
                    ExplicitStorage = null;
                    return;
                }
                // Parsing happens only when the token differs from the current manifest's name, so
                // setting the same token again keeps the existing object. The field is cleared
                // first, so if parsing throws, no earlier manifest is left behind.
                if (ExplicitStorage == null || ExplicitStorage.GetName() != value)
                {
                    ExplicitStorage = null;
                    ExplicitStorage = SQLiteStorageResolver.Instance.ParseManifestToken(value);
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
