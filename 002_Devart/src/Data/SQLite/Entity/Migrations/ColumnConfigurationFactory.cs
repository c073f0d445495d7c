/*
 * Builds the AddColumnInfo for a migration operation in two layers. An AddColumnOperation whose
 * CLR type is string is first seeded from the global column settings. Then any "Collation" or
 * "CustomCollationName" annotation overrides those values, for any kind of operation.
 */
using System.Text;

using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Migrations;
using Devart.Common.Entity.Migrations;
using Devart.Data.SQLite.Entity.Configuration;

namespace Devart.Data.SQLite.Entity.Migrations
{
	internal static class ColumnConfigurationFactory
	{
		internal static AddColumnInfo CreateConfiguration(MigrationOperation operation)
		{
			AddColumnInfo sqliteColumnConfiguration = new AddColumnInfo();

			AddColumnOperation addColumnOperation = operation as AddColumnOperation;
			if (addColumnOperation != null)
			{
				if (addColumnOperation.ClrType == typeof(string))
				{
					sqliteColumnConfiguration.SetCollation(SQLiteEntityProviderConfig.Instance.DatabaseScript.Column.StringColumnCollation);
					sqliteColumnConfiguration.SetCustomCollationName(SQLiteEntityProviderConfig.Instance.DatabaseScript.Column.StringColumnCustomCollationName);
				}
			}
			// Without annotations the result is returned unchanged: the seeded values for a string
			// column, or the unset defaults for any other column or operation.
			if (!operation.HasAnnotations())
				return sqliteColumnConfiguration;

			sqliteColumnConfiguration.SetCollation(GetCollation(operation, sqliteColumnConfiguration.GetCollation()));
			sqliteColumnConfiguration.SetCustomCollationName(operation.GetString("CustomCollationName", sqliteColumnConfiguration.GetCustomCollationName()));

			return sqliteColumnConfiguration;
		}

		private static SQLiteCollation GetCollation(MigrationOperation operation, SQLiteCollation defaultValue)
		{
			if (!operation.HasAnnotation("Collation"))
				return defaultValue;
			// Method-call syntax binds to the operation's own GetAnnotation, which returns the
			// annotation object, so its Value is read here. The cast throws if that value is not a
			// SQLiteCollation.
			return (SQLiteCollation)operation.GetAnnotation("Collation").Value;
		}
	}
}
