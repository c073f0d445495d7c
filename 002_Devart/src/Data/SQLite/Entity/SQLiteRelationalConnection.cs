/*
 * Supplies the SQLite relational connection for EF Core. ConfigureFromExtension reads the
 * UseSpatiaLite flag from the SQLite options extension, and CreateDbConnection wraps the
 * connection string in an adapter. When the flag is set, CreateDbConnection also opens the inner
 * SQLiteConnection and loads the mod_spatialite extension before returning it.
 */
using System.Data.Common;
using System.Linq;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

#nullable disable
namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteRelationalConnection : RelationalConnectionBase
  {
    private bool _useSpatiaLite;

    public SQLiteRelationalConnection(RelationalConnectionDependencies dependencies)
      : base(dependencies)
    {
    }
    
    protected override DbConnection CreateDbConnection()
    {
      SQLiteConnectionAdapter connection = new SQLiteConnectionAdapter(ConnectionString);
      // With SpatiaLite enabled, the returned adapter's connection is already open, since loading
      // the extension needs an open connection.
      LoadSpatiaLiteIfEnabled((SQLiteConnection)((IConnectionProvider)connection).GetInnerConnection());
      return connection;
    }
    protected override RelationalOptionsExtension GetOptionsExtension(IDbContextOptions options)
    {
      return options.Extensions.OfType<SQLiteOptionsExtension>().FirstOrDefault();
    }
    protected override void ConfigureFromExtension(RelationalOptionsExtension appServicesOptions)
    {
      base.ConfigureFromExtension(appServicesOptions);
      SQLiteOptionsExtension sqLiteOptions = (SQLiteOptionsExtension) appServicesOptions;
      IsSpatiaLiteEnabled = sqLiteOptions.UseSpatiaLite;
    }
    private void LoadSpatiaLiteIfEnabled(SQLiteConnection connection)
    {
      if (IsSpatiaLiteEnabled)
      {
        connection.Open();
        connection.LoadExtension("mod_spatialite");
      }
    }
    public bool IsSpatiaLiteEnabled { get => _useSpatiaLite; private set => _useSpatiaLite = value; }
  }
}
