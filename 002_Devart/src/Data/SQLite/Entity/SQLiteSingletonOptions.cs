/*
 * Builds SQLite provider options from the SQLite options extension, or from a new empty one if
 * none is found. Storage is resolved from the configured connection, unwrapping an
 * ISQLiteConnectionAdapter when present. With no connection, it uses a temporary connection built
 * from the connection string and disposes it afterwards.
 */
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteSingletonOptions : SingletonOptionsBase
  {
    protected override RelationalOptionsExtension CreateOptionsExtension(IDbContextOptions options)
    {
      return options.FindExtension<SQLiteOptionsExtension>() ?? new SQLiteOptionsExtension();
    }

    protected override ProviderVersionBase CreateOptions(RelationalOptionsExtension extension)
    {
      if (extension.Connection != null)
      {
        ISQLiteConnectionAdapter adapter = extension.Connection as ISQLiteConnectionAdapter;
        // A connection that is neither an adapter nor a SQLiteConnection makes this cast throw
        // InvalidCastException.
        SQLiteConnection connection = adapter != null ? adapter.Connection : (SQLiteConnection)extension.Connection;
        return SQLiteStorageResolver.Instance.ResolveStorage(connection);
      }

      using (SQLiteConnection connection = new SQLiteConnection(extension.ConnectionString))
      {
        return SQLiteStorageResolver.Instance.ResolveStorage(connection);
      }
    }
  }
}
