/*
 * Holds the table type and full-text tokenizer for one table operation, as filled in by
 * FtsConfigurationFactory. Both fields keep their enum default values until set.
 */
using Devart.Common.Entity.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Devart.Data.SQLite.Entity.Migrations
{
	internal class FtsTableConfiguration : OperationConfiguration
	{
		private SQLiteTableType tableType;
		private SQLiteFtsTokenizer ftsTokenizer;

		public FtsTableConfiguration()
		{

		}

		public SQLiteTableType GetTableType()
		{
			return tableType;
		}

		public void SetTableType(SQLiteTableType value)
		{
			tableType = value;
		}

		public SQLiteFtsTokenizer GetFtsTokenizer()
		{
			return ftsTokenizer;
		}

		public void SetFtsTokenizer(SQLiteFtsTokenizer value)
		{
			ftsTokenizer = value;
		}
	}
}
