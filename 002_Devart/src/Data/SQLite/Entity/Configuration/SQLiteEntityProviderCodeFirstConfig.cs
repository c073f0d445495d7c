/*
 * Exposes two Code-First naming switches as public properties that read and write the DDL options
 * taken from ServiceRegistry. The object keeps no state of its own, so every instance sees and
 * changes the same values.
 */
using Devart.Common.Entity;

#nullable disable

namespace Devart.Data.SQLite.Entity.Configuration
{
  /// <summary>
  /// .NET Framework Data Provider for SQLite specific Code-First settings.
  /// </summary>
  public class SQLiteEntityProviderCodeFirstConfig : DbEntityProviderConfig
  {
    internal SQLiteEntityProviderCodeFirstConfig()
    {
    }

    public bool RemoveSchemaFromDefaultConstraintName
    {
      get { return ServiceRegistry.GetDdlOptions().GetRemoveSchemaFromDefaultConstraintName(); }
      set { ServiceRegistry.GetDdlOptions().SetRemoveSchemaFromDefaultConstraintName(value); }
    }

    public bool AddTableNameInDefaultIndexName
    {
      get { return ServiceRegistry.GetDdlOptions().GetAddTableNameInDefaultIndexName(); }
      set { ServiceRegistry.GetDdlOptions().SetAddTableNameInDefaultIndexName(value); }
    }
  }
}
