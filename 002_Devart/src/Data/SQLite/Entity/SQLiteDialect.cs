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
		/// Private so that Instance is the only way to obtain these settings; schemas, spatial and
		/// batching are turned off, while foreign keys, transactions and command logging are turned
		/// on.
		/// </summary>
		private SQLiteDialect()
		{
			SetForeignKeysEnabled(true);
			SetUseTransactions(true);
			SetSupportsSchemas(false);
			SetSupportsSpatial(false);
			SetAllowEmptyNames(true);
			SetReadOnly(false);
			SetSkipSystemTables(false);
			SetQuoteIdentifiers(false);
			SetSupportsBatching(false);
			SetLogCommands(true);
			SetShowSql(true);
		}
	}
}
