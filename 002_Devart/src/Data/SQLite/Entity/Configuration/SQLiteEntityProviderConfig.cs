/*
 * Holds the single process-wide set of SQLite provider option groups. The static constructor
 * builds the one instance, and its private constructor creates each group once. The setters are
 * private, so the group objects never change after that, though their contents may. On a
 * design-time host the static constructor also initializes migrations history defaults, so the
 * first touch of this type can have that side effect.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity.Configuration
{
    public class SQLiteEntityProviderConfig
    {
        /// <summary>
        /// Assigned only in the static constructor, which the runtime runs once before Instance is
        /// first read.
        /// </summary>
        private static SQLiteEntityProviderConfig instance;

        private SQLiteEntityProviderSqlFormattingConfig sqlFormattingOptions;
        private SQLiteEntityProviderQueryConfig queryOptions;
        private SQLiteEntityProviderDmlConfig dmlOptions;
        private SQLiteEntityProviderDatabaseScriptConfig databaseScriptOptions;
        private SQLiteEntityProviderWorkaroundConfig workarounds;
        private SQLiteEntityProviderCodeFirstConfig codeFirstOptions;

        /// <summary>
        /// Creates every option group.
        /// </summary>
        private SQLiteEntityProviderConfig()
        {
            SqlFormatting = new SQLiteEntityProviderSqlFormattingConfig();
            QueryOptions = new SQLiteEntityProviderQueryConfig();
            DmlOptions = new SQLiteEntityProviderDmlConfig();
            DatabaseScript = new SQLiteEntityProviderDatabaseScriptConfig();
            Workarounds = new SQLiteEntityProviderWorkaroundConfig();
            CodeFirstOptions = new SQLiteEntityProviderCodeFirstConfig();
        }

        static SQLiteEntityProviderConfig()
        {
            instance = new SQLiteEntityProviderConfig();

            // This runs after instance is assigned, so code reached from here on the same thread
            // that reads Instance gets the finished object.
            if (HostEnvironmentDetector.GetHostKind() == HostKind.DesignTime)
            {
                MigrationsHistoryDefaults.EnsureInitialized();
            }
        }

        public static SQLiteEntityProviderConfig Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Each group property returns the object created in the constructor, and only this class
        /// can replace it.
        /// </summary>
        public SQLiteEntityProviderSqlFormattingConfig SqlFormatting
        {
            get
            {
                return sqlFormattingOptions;
            }
            private set
            {
                sqlFormattingOptions = value;
            }
        }

        public SQLiteEntityProviderQueryConfig QueryOptions
        {
            get
            {
                return queryOptions;
            }
            private set
            {
                queryOptions = value;
            }
        }

        public SQLiteEntityProviderDmlConfig DmlOptions
        {
            get
            {
                return dmlOptions;
            }
            private set
            {
                dmlOptions = value;
            }
        }

        public SQLiteEntityProviderDatabaseScriptConfig DatabaseScript
        {
            get
            {
                return databaseScriptOptions;
            }
            private set
            {
                databaseScriptOptions = value;
            }
        }

        public SQLiteEntityProviderWorkaroundConfig Workarounds
        {
            get
            {
                return workarounds;
            }
            private set
            {
                workarounds = value;
            }
        }

        public SQLiteEntityProviderCodeFirstConfig CodeFirstOptions
        {
            get
            {
                return codeFirstOptions;
            }
            private set
            {
                codeFirstOptions = value;
            }
        }
    }
}
