/*
 * Registers the SQLite provider on a DbContextOptionsBuilder from either a connection string or an
 * existing connection. Each overload copies any SQLiteOptionsExtension already on the builder, or
 * starts a new one, and sets the connection on that copy. It writes the copy back through
 * AddOrUpdateExtension and only then runs the optional callback with a provider-specific builder.
 * The callback therefore works on options that already hold the connection.
 */
using System;
using Devart.Data.SQLite;
using Devart.Data.SQLite.Entity;

namespace Microsoft.EntityFrameworkCore
{
	public static class SQLiteDbContextOptionsBuilderExtensions
	{
		public static DbContextOptionsBuilder UseSQLite(this DbContextOptionsBuilder options, string connectionString, Action<SQLiteDbContextOptionsBuilder> optionAction = null)
		{
			Devart.Common.Entity.Guard.ThrowIfNull(options, nameof(options));
			Devart.Common.Entity.Guard.ThrowIfEmpty(connectionString, nameof(connectionString));

			var extension = GetOrCreateExtension(options);
			extension = (SQLiteOptionsExtension)extension.WithConnectionString(connectionString);
			var builder = WithOptionsExtension(options, extension);

			optionAction?.Invoke(builder);

			return options;
		}

		public static DbContextOptionsBuilder UseSQLite(this DbContextOptionsBuilder options, System.Data.Common.DbConnection connection, Action<SQLiteDbContextOptionsBuilder> optionAction = null)
		{
			Devart.Common.Entity.Guard.ThrowIfNull(options, nameof(options));
			Devart.Common.Entity.Guard.ThrowIfNull(connection, nameof(connection));

			var extension = GetOrCreateExtension(options);
			// A raw SQLiteConnection, or the inner connection of an adapter, is rewrapped in a
			// fresh adapter; any other DbConnection type throws InvalidOperationException.
			extension = (SQLiteOptionsExtension)extension.WithConnection(ValidateConnection(connection));
			var builder = WithOptionsExtension(options, extension);

			optionAction?.Invoke(builder);

			return options;
		}

		private static SQLiteOptionsExtension GetOrCreateExtension(DbContextOptionsBuilder options)
		{
			var extension = options.Options.FindExtension<SQLiteOptionsExtension>();
			// The found extension is copied rather than changed, and the copy constructor carries
			// over UseSpatiaLite and the base settings.
			if (extension != null)
				return new SQLiteOptionsExtension(extension);
			else
				return new SQLiteOptionsExtension();
		}

		private static System.Data.Common.DbConnection ValidateConnection(System.Data.Common.DbConnection connection)
		{
			System.Data.Common.DbConnection actualConnection;
			if (connection is SQLiteConnection)
				actualConnection = connection;
			else if (connection is SQLiteConnectionAdapter)
				actualConnection = ((SQLiteConnectionAdapter)connection).GetInnerConnection();
			else
				throw new InvalidOperationException("Unexpected connection type '" + connection.GetType().FullName + "'.");

			// Passing an adapter yields a new adapter around the same inner SQLiteConnection, so
			// both adapters share it, and disposing either one disposes it.
			return new SQLiteConnectionAdapter(actualConnection);
		}

		private static SQLiteDbContextOptionsBuilder WithOptionsExtension(DbContextOptionsBuilder builder, SQLiteOptionsExtension extension)
		{
			((Infrastructure.IDbContextOptionsBuilderInfrastructure)builder).AddOrUpdateExtension(extension);
			return new SQLiteDbContextOptionsBuilder(builder);
		}
	}
}
