using Devart.Common.Entity;

#nullable disable

namespace Devart.Data.SQLite.Entity.Configuration
{
  /// <summary>
  /// .NET Framework Data Provider for SQLite specific foreign key settings.
  /// </summary>
  ///  <example>
  /// This sample shows how to set up needed settings.
  /// <code>
  /// void SetupForeignKey()
  ///   {
  ///     //...
  ///     SQLiteEntityProviderConfig.Instance.ForeignKeyConfig.Enabled = true;
  ///     //...
  ///   }
  /// </code>
  /// <code lang="VB.NET">
  ///Sub SetupForeignKey()
  ///    '...
  ///    SQLiteEntityProviderConfig.Instance.ForeignKeyConfig.Enabled = True
  ///    '...
  ///End Sub
  /// </code>
  /// </example>
  public class SQLiteEntityProviderForeignKeyConfig : DbEntityProviderConfig
  {
    internal SQLiteEntityProviderForeignKeyConfig()
    {
    }

    /// <summary>
    /// Gets or sets the value, indicating whether or not a FK constraint should be enforced.
    /// </summary>
    public bool Enabled
    {
      // Reads the shared registry, so the value can change when another instance sets it.
      get { return ServiceRegistry.GetProviderSettings().ForeignKeys.Enabled; }
      set { ServiceRegistry.GetProviderSettings().ForeignKeys.Enabled = value; }
    }

    /// <summary>
    /// Gets or sets the value, indicating whether to create an index corresponding to foreign key.
    /// </summary>
    public bool IndexCreation
    {
      get { return ServiceRegistry.GetProviderSettings().ForeignKeys.IndexCreation; }
      // Only controls whether an index is created for each foreign key; the constraint itself is
      // governed by Enabled.
      set { ServiceRegistry.GetProviderSettings().ForeignKeys.IndexCreation = value; }
    }
  }
}
