/*
 * Base relational options extension whose Info object is created once per extension instance. Info
 * ties the choice of internal service provider to the connection: its hash and equality use the
 * connection's string first, then the configured connection string, and only then the relational
 * base. Contexts with different connection strings therefore get separate service providers.
 */
namespace Devart.Common.Entity {
  using System.Collections.Generic;
  using System.Data.Common;
  using System.Diagnostics.CodeAnalysis;
  using Microsoft.EntityFrameworkCore.Infrastructure;

  public abstract class EntityOptionsExtension : RelationalOptionsExtension {
    private EntityExtensionInfo _info;

    protected EntityOptionsExtension() {
    }

    protected EntityOptionsExtension(EntityOptionsExtension copyFrom)
      : base(copyFrom) {
    }

    public override DbContextOptionsExtensionInfo Info {
      get {
        // Info is created on first read and reused afterwards; subclasses change its type through
        // CreateEntityExtensionInfo.
        if (this._info == null) {
          this._info = CreateEntityExtensionInfo();
        }

        return this._info;
      }
    }

    protected virtual EntityExtensionInfo CreateEntityExtensionInfo() {
      return new EntityExtensionInfo(this);
    }

    protected class EntityExtensionInfo : RelationalExtensionInfo {
      private int? _hashCode;

      protected DbConnection GetConnection() { return Extension.Connection; }

      protected string GetConnectionString() { return Extension.ConnectionString; }

      public EntityExtensionInfo(IDbContextOptionsExtension extension)
        : base(extension) {
      }

      /// <summary>
      /// The result is cached on first call, so a later change to the connection's ConnectionString
      /// does not change it.
      /// </summary>
      public override int GetServiceProviderHashCode() {
        if (this._hashCode == null) {
          int resultHashCode = 0;

          if (GetConnection() != null) {
            resultHashCode = GetConnection().ConnectionString.GetHashCode();
          } else if (!string.IsNullOrEmpty(GetConnectionString())) {
            resultHashCode = GetConnectionString().GetHashCode();
          }

          // Multiplication binds before XOR. For example, a base hash of 1 and a connection-string
          // hash of 5 give 397 ^ 5 = 392.
          this._hashCode = base.GetServiceProviderHashCode() * 397 ^ resultHashCode;
        }
        return (int)this._hashCode;
      }

      /// <summary>
      /// When this side has a connection, the other side needs one too. Equal connection strings
      /// match at once; otherwise AreConnectionsEquivalent decides. When only a connection string
      /// is set, the strings are compared with ==. With neither set, the base rule decides.
      /// </summary>
      public override bool ShouldUseSameServiceProvider(DbContextOptionsExtensionInfo other) {
        EntityExtensionInfo otherEntity = other as EntityExtensionInfo;
        if (otherEntity == null) {
          return false;
        }

        if (GetConnection() != null) {
          if (otherEntity.GetConnection() == null) {
            return false;
          }
          if (GetConnection().ConnectionString == otherEntity.GetConnection().ConnectionString) {
            return true;
          }

          return AreConnectionsEquivalent(GetConnection(), otherEntity.GetConnection());
        } else if (!string.IsNullOrEmpty(GetConnectionString())) {
          return GetConnectionString() == otherEntity.GetConnectionString();
        }
        return base.ShouldUseSameServiceProvider(other);
      }

      /// <summary>
      /// The default treats connections with differing strings as different; subclasses can
      /// override this to accept provider-specific equivalents.
      /// </summary>
      protected virtual bool AreConnectionsEquivalent(DbConnection left, DbConnection right) {
        return false;
      }

      /// <summary>
      /// Left empty, so this extension adds no entries to the debug information.
      /// </summary>
      public override void PopulateDebugInfo(IDictionary<string, string> debugInfo) {
      }
    }
  }
}
