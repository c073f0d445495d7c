/*
 * Adapts a SQLite connection to the wrapped-connection base: it creates a SQLiteConnection when
 * only a connection string is given. Each command it wraps also carries a provider manifest
 * resolved from the live connection. The manifest is loaded lazily on the first Open or the first
 * command creation, whichever comes first, and is then cached in _providerManifest.
 */
using System.Data;
using System.Data.Common;
using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
	internal class SQLiteConnectionAdapter : WrappedDbConnection, ISQLiteConnectionAdapter
	{
		private SQLiteProviderManifest _providerManifest;

		public SQLiteConnectionAdapter(string connectionString)
			: base(connectionString)
		{
		}

		public SQLiteConnectionAdapter(DbConnection connection)
			: base(connection)
		{
		}

		protected override DbConnection CreateInnerConnection()
		{
			return new SQLiteConnection();
		}

		protected override CommandWrapperBase CreateWrappedCommand(DbCommandBase command)
		{
			if (_providerManifest == null)
				LoadProviderManifest();
			return new SqliteDbCommand(command, _providerManifest);
		}

		public override void Open()
		{
			base.Open();
			if (_providerManifest == null)
				LoadProviderManifest();
		}

		private void LoadProviderManifest()
		{
			// A closed connection is opened just long enough to resolve the manifest and is closed
			// again in finally, even if resolution throws; an already open connection is left
			// open.
			bool mustClose = (GetInnerConnection().State == ConnectionState.Closed);
			try
			{
				if (mustClose)
					GetInnerConnection().Open();
				this._providerManifest = SQLiteStorageResolver.Instance.ResolveStorage((SQLiteConnection)GetInnerConnection());
			}
			finally
			{
				if (mustClose)
					GetInnerConnection().Close();
			}
		}

		SQLiteConnection ISQLiteConnectionAdapter.Connection
		{
			get { return (SQLiteConnection)GetInnerConnection(); }
		}
	}
}
