/*
 * Carries the collation and custom collation name chosen for one added column, as filled in by
 * ColumnConfigurationFactory. A newly constructed instance holds the default SQLiteCollation value
 * and a null name until the setters run.
 */
using Devart.Common.Entity.Migrations;
using Devart.Data.SQLite.Entity.Configuration;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Migrations.Operations;

namespace Devart.Data.SQLite.Entity.Migrations
{
	internal class AddColumnInfo : OperationConfiguration
	{
		private SQLiteCollation collation;
		private string customCollationName;

		public AddColumnInfo()
		{
		}

		private AddColumnInfo(SQLiteCollation collation)
		{
			SetCollation(collation);
		}

		public SQLiteCollation GetCollation()
		{
			return collation;
		}

		public void SetCollation(SQLiteCollation value)
		{
			collation = value;
		}

		public string GetCustomCollationName()
		{
			return customCollationName;
		}

		public void SetCustomCollationName(string value)
		{
			customCollationName = value;
		}
	}
}
