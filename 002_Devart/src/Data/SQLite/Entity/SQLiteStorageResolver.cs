/*
 * Determines the SQLite provider manifest, a server version plus a GUID storage flag, either from
 * a live connection or from a manifest token, and a configured explicit manifest takes precedence
 * on both paths. One shared resolver instance is used, so its fields persist across all calls. The
 * migrations history repository defined alongside builds its database creator and script builder
 * from that manifest.
 */
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;
using Devart.Data.SQLite.Entity.Configuration;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteStorageResolver : ServerVersionReader
  {
    /// <summary>
    /// Created by the static constructor; the fields below belong to this one instance and are
    /// therefore shared by every connection resolved through it.
    /// </summary>
    public static SQLiteStorageResolver Instance;
    private SQLiteProviderManifest m_storageVersion;
    private bool m_isConnectionOpenedAndClosed;

    private SQLiteStorageResolver()
    {
    }

    static SQLiteStorageResolver()
    {
      SQLiteStorageResolver.Instance = new SQLiteStorageResolver();
    }

    public SQLiteProviderManifest ResolveStorage(IRelationalConnection connection)
    {
      SQLiteConnection sqliteConnection = (SQLiteConnection) ((IConnectionProvider) connection.DbConnection).GetInnerConnection();
      return this.ResolveStorage(sqliteConnection);
    }

    public SQLiteProviderManifest ResolveStorage(SQLiteConnection connection)
    {
      SQLiteProviderManifest explicitStorage = SQLiteEntityProviderConfig.Instance.Workarounds.ExplicitStorage;
      if (explicitStorage != null)
      {
        // With an explicit manifest configured, the connection is opened and closed once for the
        // resolver's lifetime, and only if it is not already open; the flag is set before Open, so
        // a failing Open is not retried.
        if (!this.m_isConnectionOpenedAndClosed && connection.State != ConnectionState.Open)
        {
          this.m_isConnectionOpenedAndClosed = true;
          connection.Open();
          connection.Close();
        }
        return explicitStorage;
      }
      string connectionString = connection.ConnectionString;
      SQLiteConnectionStringBuilder connectionStringBuilder = new SQLiteConnectionStringBuilder(connectionString);
      // GUIDs count as non-binary exactly when the connection string's BinaryGUID option is false.
      bool nonBinaryGuid = !connectionStringBuilder.BinaryGUID;
      // An empty connection string yields version 999.0, which is also kept in m_storageVersion;
      // otherwise the version comes from the base GetServerVersion.
      if (string.IsNullOrEmpty(connectionString))
      {
        this.m_storageVersion = new SQLiteProviderManifest(new Version(999, 0), nonBinaryGuid);
        return this.m_storageVersion;
      }
      return new SQLiteProviderManifest(this.GetServerVersion(connection), nonBinaryGuid);
    }

    public SQLiteProviderManifest ParseManifestToken(string manifestToken)
    {
      SQLiteProviderManifest explicitStorage = SQLiteEntityProviderConfig.Instance.Workarounds.ExplicitStorage;
      if (explicitStorage != null)
        return explicitStorage;
      // The token is "SQLite", optionally followed by ",version" and by one ";" part. For
      // "SQLite,3.8;NonBinaryGuid" the parts are "SQLite,3.8" and "NonBinaryGuid", the version is
      // parsed from "3.8" and nonBinaryGuid is true; plain "SQLite" gets the default version and
      // false.
      if (string.IsNullOrEmpty(manifestToken))
        throw ServerVersionReader.UnexpectedManifestTokenError(manifestToken);
      string[] tokenParts = manifestToken.Split(new char[1]
      {
        ';'
      }, StringSplitOptions.RemoveEmptyEntries);
      // A third ";" part is rejected; empty parts were already dropped, so "SQLite;;NonBinaryGuid"
      // still passes.
      if (tokenParts.Length > 2)
        throw ServerVersionReader.UnexpectedManifestTokenError(manifestToken);
      string[] nameAndVersion = tokenParts[0].Split(new char[1]{ ',' }, StringSplitOptions.None);
      if (nameAndVersion.Length > 2)
        throw ServerVersionReader.UnexpectedManifestTokenError(manifestToken);
      Version serverVersion;
      // The name must be exactly "SQLite"; any other name or casing throws.
      if (nameAndVersion[0] == "SQLite")
      {
        serverVersion = null;
      }
      else
        throw ServerVersionReader.UnexpectedManifestTokenError(manifestToken);
      bool nonBinaryGuid;
      if (nameAndVersion.Length == 2)
      {
        if (serverVersion != null)
          throw ServerVersionReader.UnexpectedManifestTokenError(manifestToken);
        serverVersion = this.ParseServerVersion(nameAndVersion[1]);
        // A version string the base parser rejects makes the whole token invalid.
        if (serverVersion == null)
          throw ServerVersionReader.UnexpectedManifestTokenError(manifestToken);
      }
      if (serverVersion == null)
        serverVersion = ServerVersionReader.DefaultServerVersion();
      // Any part equal to "NonBinaryGuid" sets the flag; any other second part is accepted and
      // ignored.
      nonBinaryGuid = tokenParts.Contains("NonBinaryGuid");
      return new SQLiteProviderManifest(serverVersion, nonBinaryGuid);
    }

    protected override Version ParseServerVersion(string versionString)
    {
      return base.ParseServerVersion(versionString);
    }
  }

  internal class SQLiteHistoryRepository : IdempotentHistoryRepository
  {
    public SQLiteHistoryRepository(HistoryRepositoryDependencies dependencies, RelationalDatabaseCreatorDependencies creatorDependencies, IRelationalTypeMappingSource typeMappingSource)
      : base(dependencies, creatorDependencies, typeMappingSource)
    {
    }

    protected override bool SupportsIfNotExists => false;

    protected override EntityDatabaseCreator CreateDatabaseCreator()
    {
      // The creator gets the same dependencies, raw SQL command builder and type mapping source as
      // this repository.
      return new SQLiteDatabaseCreator(this.CreatorDependencies, this.RawSqlCommandBuilder, this.TypeMappingSource);
    }

    protected override MigrationScriptBuilder CreateScriptBuilder()
    {
      return new SQLiteProviderInfo(this.ProviderManifest);
    }

    /// <summary>
    /// ProviderOptions must be a SQLiteProviderManifest, or this cast throws InvalidCastException.
    /// </summary>
    protected SQLiteProviderManifest ProviderManifest => (SQLiteProviderManifest) this.ProviderOptions;
  }
}
