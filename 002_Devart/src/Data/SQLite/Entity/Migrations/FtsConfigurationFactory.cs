/*
 * Builds an FtsTableConfiguration from a migration operation's "TableType" and "FtsTokenizer"
 * annotations. A setting whose annotation is missing keeps the default value of a freshly
 * constructed configuration, and an operation without any annotations gets that configuration
 * untouched.
 */
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Devart.Common.Entity.Migrations;

namespace Devart.Data.SQLite.Entity.Migrations
{
	internal static class FtsConfigurationFactory
	{
		internal static FtsTableConfiguration CreateConfiguration(MigrationOperation operation)
		{
			FtsTableConfiguration configuration = new FtsTableConfiguration();

			if (!operation.HasAnnotations())
				return configuration;

			configuration.SetTableType(GetTableType(operation, configuration.GetTableType()));
			configuration.SetFtsTokenizer(GetFtsTokenizer(operation, configuration.GetFtsTokenizer()));

			return configuration;
		}

		private static SQLiteTableType GetTableType(MigrationOperation operation, SQLiteTableType defaultValue)
		{
			if (!operation.HasAnnotation("TableType"))
				return defaultValue;

			// Reads Value from the annotation object returned by the operation's own
			// GetAnnotation. Presence is checked first, so a missing name never reaches this line.
			return (SQLiteTableType)operation.GetAnnotation("TableType").Value;
		}

		private static SQLiteFtsTokenizer GetFtsTokenizer(MigrationOperation operation, SQLiteFtsTokenizer defaultValue)
		{
			if (!operation.HasAnnotation("FtsTokenizer"))
				return defaultValue;

			return (SQLiteFtsTokenizer)operation.GetAnnotation("FtsTokenizer").Value;
		}
	}
}
