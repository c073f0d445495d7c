namespace Devart.Common.Entity
{
  /// <summary>
  /// Script flags that all start false. Nothing in this generator reads the MimicOracle* flags; the
  /// others are the Workarounds settings and are read where identifiers and names are written.
  /// </summary>
  internal class ScriptOptions
  {
    #region Fields

    private bool _mimicOracleProcedures;
    private bool _mimicOracleFunctions;
    private bool _mimicOraclePackageBodies;
    private bool _mimicOracleTriggers;
    private bool _ignoreSchemaName;
    private bool _ignoreDboSchemaName;
    private bool _disableQuoting;
    private bool _useInvariantProviderManifestToken;
    private bool _useExplicitDefaultName;
    #endregion
    #region Constructors

    /// <summary>
    /// Redundant with field defaults, but makes the initial state explicit.
    /// </summary>
    public ScriptOptions()
    {
      MimicOracleProcedures = false;
      MimicOracleFunctions = false;
      MimicOraclePackageBodies = false;
      MimicOracleTriggers = false;
    }

    #endregion
    #region Properties

    public bool MimicOracleProcedures
    {
      get { return _mimicOracleProcedures; }
      set { _mimicOracleProcedures = value; }
    }

    public bool MimicOracleFunctions
    {
      get { return _mimicOracleFunctions; }
      set { _mimicOracleFunctions = value; }
    }

    public bool MimicOraclePackageBodies
    {
      get { return _mimicOraclePackageBodies; }
      set { _mimicOraclePackageBodies = value; }
    }

    public bool MimicOracleTriggers
    {
      get { return _mimicOracleTriggers; }
      set { _mimicOracleTriggers = value; }
    }

    public bool IgnoreSchemaName
    {
      get { return _ignoreSchemaName; }
      set { _ignoreSchemaName = value; }
    }

    /// <summary>
    /// Leaves out the schema when it equals MigrationsHistoryDefaults.DefaultSchema.
    /// </summary>
    public bool IgnoreDboSchemaName
    {
      get { return _ignoreDboSchemaName; }
      set { _ignoreDboSchemaName = value; }
    }

    public bool DisableQuoting
    {
      get { return _disableQuoting; }
      set { _disableQuoting = value; }
    }

    public bool UseInvariantProviderManifestToken
    {
      get { return _useInvariantProviderManifestToken; }
      set { _useInvariantProviderManifestToken = value; }
    }

    /// <summary>
    /// Scripts the migrations history table under MigrationsHistoryDefaults.HistoryTableBaseName
    /// and compares names in a fixed case. No public setting writes it.
    /// </summary>
    public bool UseExplicitDefaultName
    {
      get { return _useExplicitDefaultName; }
      set { _useExplicitDefaultName = value; }
    }

    #endregion
  }
}
