using System;
using System.Data.Common;
using Devart.Data.SQLite;
using Devart.Data.SQLite.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Microsoft.EntityFrameworkCore
{
	/// <summary>
	/// Provides extension methods for the <see cref="DatabaseFacade" /> for Entity Framework Core.
	/// </summary>
	public static class SQLiteRelationalDatabaseFacadeExtensions
	{
		/// <summary>
		/// Gets the underlying ADO.NET <see cref="SQLiteConnection" /> for the connection from the facade.
		/// </summary>
		/// <param name="databaseFacade">The facade to get the underlying connection from.</param>
		/// <returns>The connection being used by Entity Framework Core.</returns>
		public static SQLiteConnection GetSQLiteConnection(this DatabaseFacade databaseFacade)
		{
			// The cast throws InvalidCastException when the facade's connection is not an
			// ISQLiteConnectionAdapter, as happens when another provider is configured.
			return ((ISQLiteConnectionAdapter)databaseFacade.GetDbConnection()).Connection;
		}

		/// <summary>
		/// Returns true if the database provider currently in use is the SQLite connector for Entity Framework Core.
		/// </summary>
		/// <param name="databaseFacade">The facade to test.</param>
		/// <returns>True if SQLite / SQLite.</returns>
		public static bool IsSQLite(this DatabaseFacade databaseFacade)
		{
			// Ordinal comparison, so the provider name must match exactly, including case.
			return string.Equals(databaseFacade.ProviderName, "Devart.Data.SQLite.Entity.EFCore", StringComparison.Ordinal);
		}
	}
}
