using Devart.Common.Entity;

#nullable disable

namespace Devart.Data.SQLite.Entity.Configuration
{
  /// <summary>
  /// .NET Framework Data Provider for SQLite specific batch update statements generation settings.
  /// </summary>
  /// <example>
  /// This sample shows how to set up needed settings.
  /// <code>
  /// void SetupBatchUpdate()
  ///   {
  ///     //...
  ///     SQLiteEntityProviderConfig.Instance.DmlConfig.BatchUpdates.Enabled = true;
  ///     //...
  ///   }
  /// </code>
  /// <code lang="VB.NET">
  ///Sub SetupBatchUpdate()
  ///    '...
  ///    SQLiteEntityProviderConfig.Instance.DmlConfig.BatchUpdates.Enabled = True
  ///    '...
  ///End Sub
  /// </code>
  /// </example>
  public class SQLiteEntityProviderBatchUpdateConfig
  {
    internal SQLiteEntityProviderBatchUpdateConfig()
    {
    }

    /// <summary>
    /// Enables batch updates usage
    /// </summary>
    public bool Enabled
    {
      get { return ServiceRegistry.GetGeneratorOptions().GetBatchUpdateSettings().GetEnabled(); }
      set { ServiceRegistry.GetGeneratorOptions().GetBatchUpdateSettings().SetEnabled(value); }
    }

    /// <summary>
    /// Defines the maximum amount of commands that can be combined into one batch.
    /// If number of commands generated for batch is greater than this value SQL statements will
    /// be split on several batches.
    /// </summary>
    public int BatchSize
    {
      get { return ServiceRegistry.GetGeneratorOptions().GetBatchUpdateSettings().GetBatchSize(); }
      // No range check here or in the settings, so zero or negative values are stored as given.
      set { ServiceRegistry.GetGeneratorOptions().GetBatchUpdateSettings().SetBatchSize(value); }
    }

    /// <summary>
    /// Defines whether batch commands should be executed asynchronously to
    /// provide better performance or it's better to execute them one by one
    /// to trace and catch execution errors more accurately.
    /// </summary>
    public bool AsynchronousBatch
    {
      get { return ServiceRegistry.GetGeneratorOptions().GetBatchUpdateSettings().GetAsynchronous(); }
      set { ServiceRegistry.GetGeneratorOptions().GetBatchUpdateSettings().SetAsynchronous(value); }
    }
  }
}
