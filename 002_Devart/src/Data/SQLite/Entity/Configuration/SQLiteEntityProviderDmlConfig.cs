using Devart.Common.Entity;

#nullable disable

namespace Devart.Data.SQLite.Entity.Configuration
{
  /// <summary>
  /// .NET Framework Data Provider for SQLite specific DML generation settings.
  /// </summary>
  /// <example>
  /// This sample shows how to set up needed settings.
  /// <code>
  /// void SetupDml()
  ///   {
  ///     //...
  ///     SQLiteEntityProviderConfig.Instance.DmlConfig.BatchUpdates.Enabled = true;
  ///     //...
  ///   }
  /// </code>
  /// <code lang="VB.NET">
  ///Sub SetupDml()
  ///    '...
  ///    SQLiteEntityProviderConfig.Instance.DmlConfig.BatchUpdates.Enabled = True
  ///    '...
  ///End Sub
  /// </code>
  /// </example>
  public class SQLiteEntityProviderDmlConfig
  {
    private SQLiteEntityProviderBatchUpdateConfig batchUpdates;

    internal SQLiteEntityProviderDmlConfig()
    {
      // Created once here; the private setter stops callers from replacing it.
      BatchUpdates = new SQLiteEntityProviderBatchUpdateConfig();
    }

    /// <summary>
    /// Specifies whether to use literals instead of parameters in the generated DML statements.
    /// </summary>
    public bool ParametersAsLiterals
    {
      // The cast reaches the ParametersAsLiteralsOptions flag, which GeneratorOptions hides with
      // a flag of its own of the same name.
      get { return ((ParametersAsLiteralsOptions)ServiceRegistry.GetGeneratorOptions()).GetParametersAsLiterals(); }
      set { ((ParametersAsLiteralsOptions)ServiceRegistry.GetGeneratorOptions()).SetParametersAsLiterals(value); }
    }

    /// <summary>
    /// Gets or sets the behaviour of inserting null values.
    /// </summary>
    public InsertNullBehaviour InsertNullBehaviour
    {
      get { return (InsertNullBehaviour)ServiceRegistry.GetGeneratorOptions().GetNullInsertBehavior(); }
      // The public and internal InsertNullBehaviour enums are converted by value, so their members
      // must line up.
      set { ServiceRegistry.GetGeneratorOptions().SetNullInsertBehavior((Devart.Common.Entity.InsertNullBehaviour)value); }
    }

    /// <summary>
    /// Gets or sets the value, indicating whether to reuse parameters while executing batching statements.
    /// </summary>
    public bool ReuseParameters
    {
      get { return ServiceRegistry.GetGeneratorOptions().GetReuseParameters(); }
      set { ServiceRegistry.GetGeneratorOptions().SetReuseParameters(value); }
    }

    /// <summary>
    /// Defines batch update settings.
    /// </summary>
    public SQLiteEntityProviderBatchUpdateConfig BatchUpdates
    {
      get { return batchUpdates; }
      private set { batchUpdates = value; }
    }
  }
}
