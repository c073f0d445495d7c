/*
 * Reads the server version string from a DbConnection and parses it into a Version. A closed
 * connection is opened for the read and closed again afterwards. Parsing is a virtual step, and a
 * result of null becomes an InvalidOperationException.
 */
namespace Devart.Common.Entity {
  using System;
  using System.Data;
  using System.Data.Common;

  internal abstract class ServerVersionReader {
    protected ServerVersionReader() {
    }

    protected Version GetServerVersion(DbConnection connection) {
      return ReadServerVersion(connection);
    }

    private Version ReadServerVersion(DbConnection connection) {
      bool wasClosed = connection.State == ConnectionState.Closed;
      // If opening fails and the provider's DeleteBehaviour setting is Database, the default
      // version is returned; any other setting rethrows the open error.
      if (wasClosed) {
        try {
          connection.Open();
        } catch {
          if (ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour == DeleteDatabaseBehaviour.Database) {
            return DefaultServerVersion();
          }
          throw;
        }
      }

      string serverVersion = null;
      try {
        serverVersion = connection.ServerVersion;
      } finally {
        // The connection is closed only if this method opened it, so a connection the caller
        // opened stays open even when ServerVersion throws.
        if (wasClosed) {
          connection.Close();
        }
      }

      Version version = ParseServerVersion(serverVersion);
      if (version == null) {
        throw UnexpectedServerVersionError(serverVersion);
      }
      return version;
    }

    /// <summary>
    /// For example, "3.45.1" parses to 3.45.1, while a single "3" fails TryParse, returns null and
    /// so raises the unexpected-version error. A null string yields the default.
    /// </summary>
    protected virtual Version ParseServerVersion(string serverVersion) {
      if (serverVersion == null) {
        return DefaultServerVersion();
      }
      Version version;
      if (Version.TryParse(serverVersion, out version)) {
        return version;
      }
      return null;
    }

    protected static Version DefaultServerVersion() {
      // Returns 999.0, both as the fallback for a failed open and for a null version string.
      return new Version(999, 0);
    }

    protected static Exception UnexpectedServerVersionError(string serverVersion) {
      return new InvalidOperationException(string.Format("Unexpected server version '{0}'. Could not determine storage version; a valid storage connection is required.", serverVersion));
    }

    protected static Exception UnexpectedManifestTokenError(string manifestToken) {
      return new InvalidOperationException(string.Format("Unexpected provider manifest token '{0}'. Could not determine storage version; a valid version hint is required.", manifestToken));
    }
  }
}
