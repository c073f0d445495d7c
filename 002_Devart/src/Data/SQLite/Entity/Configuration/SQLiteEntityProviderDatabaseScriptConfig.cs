using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity.Configuration
{
    /// <summary>
    ///   Provides access to some aspects of table and column creation script generation.
    /// </summary>
    public class SQLiteEntityProviderDatabaseScriptConfig
    {
		private SQLiteEntityProviderSchemaConfig schemaConfig;
		private SQLiteEntityProviderColumnConfig columnConfig;
		private SQLiteEntityProviderForeignKeyConfig foreignKeyConfig;

		/// <summary>
		/// All three sub-configs are created here, and their setters are private. Callers can
		/// therefore change options but never replace or null these objects.
		/// </summary>
		internal SQLiteEntityProviderDatabaseScriptConfig()
		{
			Schema = new SQLiteEntityProviderSchemaConfig();
			Column = new SQLiteEntityProviderColumnConfig();
			ForeignKey = new SQLiteEntityProviderForeignKeyConfig();
		}

		/// <summary>
		///   Returns an object that provides access to schema script generation options.
		/// </summary>
		public SQLiteEntityProviderSchemaConfig Schema
		{
			get { return schemaConfig; }
			private set { schemaConfig = value; }
		}

		/// <summary>
		///   Returns an object that provides access to column creation script generation options: StringColumnCollation, StringColumnCustomCollationName.
		/// </summary>
		public SQLiteEntityProviderColumnConfig Column
		{
			get { return columnConfig; }
			private set { columnConfig = value; }
		}

		/// <summary>
		///   Returns an object that provides access to foreign keys script generation options.
		/// </summary>
		public SQLiteEntityProviderForeignKeyConfig ForeignKey
		{
			get { return foreignKeyConfig; }
			private set { foreignKeyConfig = value; }
		}
    }
}
