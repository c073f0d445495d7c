using Microsoft.EntityFrameworkCore.Metadata;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Holds dialect option flags and numeric limits with plain get/set pairs; every setter stores
  /// its value as given, with no range or consistency check.
  /// </summary>
  internal abstract class OptionsBase
  {
    private bool foreignKeysEnabled;
    private bool triggersEnabled;
    private bool caseSensitive;
    private bool useTransactions;
    private bool supportsSchemas;
    private bool supportsSpatial;
    private bool allowEmptyNames;
    private bool readOnly;
    private bool skipSystemTables;
    private bool quoteIdentifiers;
    private bool supportsBatching;
    private bool logCommands;
    private bool showSql;
    private bool dropIfExists;
    private int maxIdentifierLength;
    private int maxParameters;
    private int batchSize;
    private int commandTimeout;
    private int retryCount;
    private int pageSize;
    private int minPoolSize;
    private int maxPoolSize;

    /// <summary>
    /// Defaults enable transactions, schema and spatial support, skipping system tables, identifier
    /// quoting and batching; foreign keys, triggers, case sensitivity, read-only mode, empty names,
    /// logging, SQL display and drop-if-exists start off.
    /// </summary>
    protected OptionsBase()
    {
      this.SetForeignKeysEnabled(false);
      this.SetTriggersEnabled(false);
      this.SetCaseSensitive(false);
      this.SetUseTransactions(true);
      this.SetSupportsSchemas(true);
      this.SetSupportsSpatial(true);
      this.SetAllowEmptyNames(false);
      this.SetReadOnly(false);
      this.SetSkipSystemTables(true);
      this.SetQuoteIdentifiers(true);
      this.SetSupportsBatching(true);
      this.SetLogCommands(false);
      this.SetShowSql(false);
      this.SetDropIfExists(false);
      // Every numeric limit starts at -1, so code reading a limit must treat a negative value as
      // unset rather than as a real bound.
      this.SetAllLimits(-1);
    }

    /// <summary>
    /// The getters and setters below only read and write their field, so a subclass changes a
    /// default by calling the matching setter after this constructor has run.
    /// </summary>
    public bool GetForeignKeysEnabled()
    {
      return this.foreignKeysEnabled;
    }
    public void SetForeignKeysEnabled(bool value)
    {
      this.foreignKeysEnabled = value;
    }

    public bool GetTriggersEnabled()
    {
      return this.triggersEnabled;
    }
    public void SetTriggersEnabled(bool value)
    {
      this.triggersEnabled = value;
    }

    public bool GetCaseSensitive()
    {
      return this.caseSensitive;
    }
    public void SetCaseSensitive(bool value)
    {
      this.caseSensitive = value;
    }

    public bool GetUseTransactions()
    {
      return this.useTransactions;
    }
    public void SetUseTransactions(bool value)
    {
      this.useTransactions = value;
    }

    public bool GetSupportsSchemas()
    {
      return this.supportsSchemas;
    }
    public void SetSupportsSchemas(bool value)
    {
      this.supportsSchemas = value;
    }

    public bool GetSupportsSpatial()
    {
      return this.supportsSpatial;
    }
    public void SetSupportsSpatial(bool value)
    {
      this.supportsSpatial = value;
    }

    public bool GetAllowEmptyNames()
    {
      return this.allowEmptyNames;
    }
    public void SetAllowEmptyNames(bool value)
    {
      this.allowEmptyNames = value;
    }

    public bool GetReadOnly()
    {
      return this.readOnly;
    }
    public void SetReadOnly(bool value)
    {
      this.readOnly = value;
    }

    public bool GetSkipSystemTables()
    {
      return this.skipSystemTables;
    }
    public void SetSkipSystemTables(bool value)
    {
      this.skipSystemTables = value;
    }

    public bool GetQuoteIdentifiers()
    {
      return this.quoteIdentifiers;
    }
    public void SetQuoteIdentifiers(bool value)
    {
      this.quoteIdentifiers = value;
    }

    public bool GetSupportsBatching()
    {
      return this.supportsBatching;
    }
    public void SetSupportsBatching(bool value)
    {
      this.supportsBatching = value;
    }

    public bool GetLogCommands()
    {
      return this.logCommands;
    }
    public void SetLogCommands(bool value)
    {
      this.logCommands = value;
    }

    public bool GetShowSql()
    {
      return this.showSql;
    }
    public void SetShowSql(bool value)
    {
      this.showSql = value;
    }

    public bool GetDropIfExists()
    {
      return this.dropIfExists;
    }
    public void SetDropIfExists(bool value)
    {
      this.dropIfExists = value;
    }

    public int GetMaxIdentifierLength()
    {
      return this.maxIdentifierLength;
    }
    /// <summary>
    /// Any int is accepted here, including zero and negative values.
    /// </summary>
    public void SetMaxIdentifierLength(int value)
    {
      this.maxIdentifierLength = value;
    }

    public int GetMaxParameters()
    {
      return this.maxParameters;
    }
    public void SetMaxParameters(int value)
    {
      this.maxParameters = value;
    }

    public int GetBatchSize()
    {
      return this.batchSize;
    }
    public void SetBatchSize(int value)
    {
      this.batchSize = value;
    }

    public int GetCommandTimeout()
    {
      return this.commandTimeout;
    }
    public void SetCommandTimeout(int value)
    {
      this.commandTimeout = value;
    }

    public int GetRetryCount()
    {
      return this.retryCount;
    }
    public void SetRetryCount(int value)
    {
      this.retryCount = value;
    }

    public int GetPageSize()
    {
      return this.pageSize;
    }
    public void SetPageSize(int value)
    {
      this.pageSize = value;
    }

    public int GetMinPoolSize()
    {
      return this.minPoolSize;
    }
    /// <summary>
    /// The minimum pool size is not checked against the maximum, so the two can be set in either
    /// order even when min exceeds max.
    /// </summary>
    public void SetMinPoolSize(int value)
    {
      this.minPoolSize = value;
    }

    public int GetMaxPoolSize()
    {
      return this.maxPoolSize;
    }
    public void SetMaxPoolSize(int value)
    {
      this.maxPoolSize = value;
    }

    /// <summary>
    /// Assigns one value to all eight numeric limits at once, for example -1 to mark them all
    /// unset; a new limit field must be added here too or it keeps its zero default.
    /// </summary>
    protected void SetAllLimits(int value)
    {
      this.SetMaxIdentifierLength(value);
      this.SetMaxParameters(value);
      this.SetBatchSize(value);
      this.SetCommandTimeout(value);
      this.SetRetryCount(value);
      this.SetPageSize(value);
      this.SetMinPoolSize(value);
      this.SetMaxPoolSize(value);
    }
  }
}
