namespace Devart.Common.Entity
{
  /// <summary>
  /// Script flags that all start false. Nothing in this generator reads them.
  /// </summary>
  internal class ScriptOptions
  {
    #region Fields

    private bool _mimicOracleProcedures;
    private bool _mimicOracleFunctions;
    private bool _mimicOraclePackageBodies;
    private bool _mimicOracleTriggers;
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

    #endregion
  }
}
