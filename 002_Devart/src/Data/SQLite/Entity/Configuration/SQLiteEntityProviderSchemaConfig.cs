using Devart.Common.Entity;

#nullable disable

namespace Devart.Data.SQLite.Entity.Configuration
{
  /// <summary>
  /// .NET Framework Data Provider for SQLite specific schema settings.
  /// </summary>
  ///  <example>
  /// This sample shows how to set up needed settings.
  /// <code>
  /// void SetupSchema()
  ///   {
  ///     //...
  ///     SQLiteEntityProviderConfig.Instance.SchemaConfig.DeleteDatabaseBehaviour = Devart.Data.SQLite.Entity.Configuration.DeleteDatabaseBehaviour.Always;
  ///     //...
  ///   }
  /// </code>
  /// <code lang="VB.NET">
  ///Sub SetupSchema()
  ///    '...
  ///    SQLiteEntityProviderConfig.Instance.SchemaConfig.DeleteDatabaseBehaviour = Devart.Data.SQLite.Entity.Configuration.DeleteDatabaseBehaviour.Always
  ///    '...
  ///End Sub
  /// </code>
  /// </example>
  public class SQLiteEntityProviderSchemaConfig : DbEntityProviderConfig
  {
    internal SQLiteEntityProviderSchemaConfig()
    {
    }

    /// <summary>
    /// Specifies a database deletion behaviour after a successful execution of a query.
    /// </summary>
    public DeleteDatabaseBehaviour DeleteDatabaseBehaviour
    {
      get { return (DeleteDatabaseBehaviour)ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour; }
      // The public enum is cast to the internal one, so both enums must keep the same numeric
      // values.
      set { ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour = (Devart.Common.Entity.DeleteDatabaseBehaviour)value; }
    }
  }
}
