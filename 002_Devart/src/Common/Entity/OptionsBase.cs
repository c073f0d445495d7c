/*
 * Holds one SQL dialect's settings: boolean switches for how DDL is shaped and named, and integer
 * limits for name lengths and pool size. Every setting is a private field behind a plain Get/Set
 * pair with no validation, so any value is stored as given. The constructor fixes the starting
 * values, and subclasses adjust them afterwards through the public setters or the protected bulk
 * SetAllLimits.
 */
using Microsoft.EntityFrameworkCore.Metadata;

namespace Devart.Common.Entity
{
  internal abstract class OptionsBase
  {
    /// <summary>
    /// Boolean switches; their starting values come from the constructor, and they change only
    /// through the matching setters below.
    /// </summary>
    private bool useSchemaQualifiedNames;
    private bool triggersEnabled;
    private bool allowMultipleIdentityColumns;
    private bool supportsForeignKeys;
    private bool supportsSchemas;
    private bool canDropForeignKeys;
    private bool allowEmptyNames;
    private bool readOnly;
    private bool qualifyPrincipalTableName;
    private bool quoteIdentifiers;
    private bool qualifyIndexTableName;
    private bool indexNameTakesTableSchema;
    private bool droppedIndexNameTakesTableSchema;
    private bool dropIfExists;
    /// <summary>
    /// Integer limits; all eight, pool size included, start at -1 through SetAllLimits in the
    /// constructor.
    /// </summary>
    private int maxSchemaNameLength;
    private int maxTableNameLength;
    private int maxColumnNameLength;
    private int maxConstraintNameLength;
    private int maxIndexNameLength;
    private int maxSequenceNameLength;
    private int maxTriggerNameLength;
    private int maxPoolSize;

    /// <summary>
    /// Defaults enable foreign keys, dropping foreign keys, schema support, qualified principal and
    /// index table names, and identifier quoting; schema-qualified names, triggers, multiple
    /// identity columns, read-only mode, empty names, index names taking the table's schema and
    /// drop-if-exists start off.
    /// </summary>
    protected OptionsBase()
    {
      // Every setter called here is non-virtual, so a subclass cannot intercept these assignments
      // while the base constructor runs; its own constructor body runs afterwards and can override
      // any of them.
      this.SetUseSchemaQualifiedNames(false);
      this.SetTriggersEnabled(false);
      this.SetAllowMultipleIdentityColumns(false);
      this.SetSupportsForeignKeys(true);
      this.SetSupportsSchemas(true);
      this.SetCanDropForeignKeys(true);
      this.SetAllowEmptyNames(false);
      this.SetReadOnly(false);
      this.SetQualifyPrincipalTableName(true);
      this.SetQuoteIdentifiers(true);
      this.SetQualifyIndexTableName(true);
      this.SetIndexNameTakesTableSchema(false);
      this.SetDroppedIndexNameTakesTableSchema(false);
      this.SetDropIfExists(false);
      // One call gives all eight limits the value -1 instead of setting each field by hand.
      this.SetAllLimits(-1);
    }

    /// <summary>
    /// Each getter returns its field unchanged, so callers see exactly the last value passed to the
    /// matching setter.
    /// </summary>
    public bool GetUseSchemaQualifiedNames()
    {
      return this.useSchemaQualifiedNames;
    }
    /// <summary>
    /// No setter checks its argument, and a later call simply replaces the earlier value.
    /// </summary>
    public void SetUseSchemaQualifiedNames(bool value)
    {
      this.useSchemaQualifiedNames = value;
    }

    public bool GetTriggersEnabled()
    {
      return this.triggersEnabled;
    }
    public void SetTriggersEnabled(bool value)
    {
      this.triggersEnabled = value;
    }

    public bool GetAllowMultipleIdentityColumns()
    {
      return this.allowMultipleIdentityColumns;
    }
    public void SetAllowMultipleIdentityColumns(bool value)
    {
      this.allowMultipleIdentityColumns = value;
    }

    public bool GetSupportsForeignKeys()
    {
      return this.supportsForeignKeys;
    }
    public void SetSupportsForeignKeys(bool value)
    {
      this.supportsForeignKeys = value;
    }

    public bool GetSupportsSchemas()
    {
      return this.supportsSchemas;
    }
    public void SetSupportsSchemas(bool value)
    {
      this.supportsSchemas = value;
    }

    public bool GetCanDropForeignKeys()
    {
      return this.canDropForeignKeys;
    }
    public void SetCanDropForeignKeys(bool value)
    {
      this.canDropForeignKeys = value;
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

    public bool GetQualifyPrincipalTableName()
    {
      return this.qualifyPrincipalTableName;
    }
    public void SetQualifyPrincipalTableName(bool value)
    {
      this.qualifyPrincipalTableName = value;
    }

    public bool GetQuoteIdentifiers()
    {
      return this.quoteIdentifiers;
    }
    public void SetQuoteIdentifiers(bool value)
    {
      this.quoteIdentifiers = value;
    }

    public bool GetQualifyIndexTableName()
    {
      return this.qualifyIndexTableName;
    }
    public void SetQualifyIndexTableName(bool value)
    {
      this.qualifyIndexTableName = value;
    }

    public bool GetIndexNameTakesTableSchema()
    {
      return this.indexNameTakesTableSchema;
    }
    public void SetIndexNameTakesTableSchema(bool value)
    {
      this.indexNameTakesTableSchema = value;
    }

    public bool GetDroppedIndexNameTakesTableSchema()
    {
      return this.droppedIndexNameTakesTableSchema;
    }
    public void SetDroppedIndexNameTakesTableSchema(bool value)
    {
      this.droppedIndexNameTakesTableSchema = value;
    }

    public bool GetDropIfExists()
    {
      return this.dropIfExists;
    }
    public void SetDropIfExists(bool value)
    {
      this.dropIfExists = value;
    }

    /// <summary>
    /// Name-length getters return whatever was last stored, including -1 when no subclass has set a
    /// limit.
    /// </summary>
    public int GetMaxSchemaNameLength()
    {
      return this.maxSchemaNameLength;
    }
    /// <summary>
    /// Negative, zero and very large values are all stored as given.
    /// </summary>
    public void SetMaxSchemaNameLength(int value)
    {
      this.maxSchemaNameLength = value;
    }

    public int GetMaxTableNameLength()
    {
      return this.maxTableNameLength;
    }
    public void SetMaxTableNameLength(int value)
    {
      this.maxTableNameLength = value;
    }

    public int GetMaxColumnNameLength()
    {
      return this.maxColumnNameLength;
    }
    public void SetMaxColumnNameLength(int value)
    {
      this.maxColumnNameLength = value;
    }

    public int GetMaxConstraintNameLength()
    {
      return this.maxConstraintNameLength;
    }
    public void SetMaxConstraintNameLength(int value)
    {
      this.maxConstraintNameLength = value;
    }

    public int GetMaxIndexNameLength()
    {
      return this.maxIndexNameLength;
    }
    public void SetMaxIndexNameLength(int value)
    {
      this.maxIndexNameLength = value;
    }

    public int GetMaxSequenceNameLength()
    {
      return this.maxSequenceNameLength;
    }
    public void SetMaxSequenceNameLength(int value)
    {
      this.maxSequenceNameLength = value;
    }

    public int GetMaxTriggerNameLength()
    {
      return this.maxTriggerNameLength;
    }
    public void SetMaxTriggerNameLength(int value)
    {
      this.maxTriggerNameLength = value;
    }

    /// <summary>
    /// Pool size sits beside the name lengths, so bulk updates through SetAllLimits change it as
    /// well.
    /// </summary>
    public int GetMaxPoolSize()
    {
      return this.maxPoolSize;
    }
    public void SetMaxPoolSize(int value)
    {
      this.maxPoolSize = value;
    }

    /// <summary>
    /// Writes the same value into all eight integer limits through their setters, in field order.
    /// For example, SetAllLimits(30) leaves schema, table, column, constraint, index, sequence and
    /// trigger name lengths at 30 and also sets the pool size to 30, so a caller that wants a
    /// different pool size must call SetMaxPoolSize afterwards.
    /// </summary>
    protected void SetAllLimits(int value)
    {
      this.SetMaxSchemaNameLength(value);
      this.SetMaxTableNameLength(value);
      this.SetMaxColumnNameLength(value);
      this.SetMaxConstraintNameLength(value);
      this.SetMaxIndexNameLength(value);
      this.SetMaxSequenceNameLength(value);
      this.SetMaxTriggerNameLength(value);
      // Pool size is also written here, so a bulk limit change replaces any pool size set earlier.
      this.SetMaxPoolSize(value);
    }
  }
}
