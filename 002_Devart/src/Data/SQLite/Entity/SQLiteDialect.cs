using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
	/// <summary>
	/// Single shared dialect whose options are set once when the static constructor runs.
	/// </summary>
	internal class SQLiteDialect : OptionsBase
	{
		/// <summary>
		/// Public mutable static field; assigning to it replaces the dialect for every later
		/// reader.
		/// </summary>
		public static SQLiteDialect Instance;

		static SQLiteDialect()
		{
			Instance = new SQLiteDialect();
		}

		/// <summary>
		/// Private so that Instance is the only way to obtain these settings; schemas, dropping
		/// foreign keys and qualified index table names are turned off, while schema-qualified
		/// names, foreign keys and command logging are turned on.
		/// </summary>
		private SQLiteDialect()
		{
			SetUseSchemaQualifiedNames(true);
			SetSupportsForeignKeys(true);
			SetSupportsSchemas(false);
			SetCanDropForeignKeys(false);
			SetAllowEmptyNames(true);
			SetReadOnly(false);
			SetQualifyPrincipalTableName(false);
			SetQuoteIdentifiers(false);
			SetQualifyIndexTableName(false);
			SetIndexNameTakesTableSchema(true);
			SetDroppedIndexNameTakesTableSchema(true);
		}
	}
}
