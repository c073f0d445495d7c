/*
 * Overrides the product name and version with fixed SQLite values and passes the manifest
 * unchanged to the MigrationScriptBuilder base.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
	internal class SQLiteProviderInfo : MigrationScriptBuilder
	{
		internal SQLiteProviderInfo(SQLiteProviderManifest manifest) : base(manifest)
		{
		}

		protected override string ProductName
		{
			get
			{
				return "SQLite";
			}
		}

		protected override string ProductVersion
		{
			get
			{
				return "6.3.104";
			}
		}
	}
}
