/*
 * Walks DDL statements as a visitor and throws InvalidOperationException at the first identifier
 * that is longer than the limit Options gives for its kind. Each Visit method picks out the names
 * its statement carries and passes them to a kind-specific helper. That helper fetches the
 * matching maximum from Options and calls ValidateNameLength. Names that belong to a table get an
 * " in table X" context for the message. ValidateNameLength drops any dotted prefix and applies
 * the subclass's ToDatabaseName before its final check.
 */
using System;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Checks that the identifiers used in DDL statements do not exceed the length limits.
  /// </summary>
  internal abstract class IdentifierLengthValidator : DdlStatementVisitor
  {
    #region Constructors

    /// <summary>
    /// Every helper reads its limit from Options before it checks the name, so a null here fails on
    /// the first visited statement that carries a name.
    /// </summary>
    protected IdentifierLengthValidator(OptionsBase options)
    {
      Options = options;
    }

    #endregion
    #region Methods

    /// <summary>
    /// The length of this result is what is finally compared and reported. It must not return null
    /// for a non-null name, because its Length is read.
    /// </summary>
    protected abstract string ToDatabaseName(string name);

    public override void VisitCreateSchema(CreateSchemaStatement action)
    {
      ValidateSchemaName(action.Name);
    }

    public override void VisitDropSchema(DropSchemaStatement action)
    {
      ValidateSchemaName(action.ObjectName);
    }

    public override void VisitCreateTable(CreateTableStatement action)
    {
      ValidateTable(action.Table);
    }

    public override void VisitDropTable(DropTableStatement action)
    {
      ValidateTableName(action.ObjectName);
    }

    public override void VisitRenameTable(RenameTableStatement action)
    {
      ValidateTableName(action.OldName);
      ValidateTableName(action.NewName);
    }

    public override void VisitMoveTable(MoveTableStatement action)
    {
      // OldName and NewName are schema names here, not table names.
      ValidateSchemaName(action.OldName);
      ValidateSchemaName(action.NewName);
      ValidateTableName(action.TableName);
    }

    public override void VisitAddColumn(AddColumnStatement action)
    {
      ValidateTableName(action.TableName);
      // action.Options here is the statement's column definition, not the validator's Options
      // property.
      ValidateColumnName(action.Options.Identifier, InTable(action.TableName));
    }

    public override void VisitAlterColumn(AlterColumnStatement action)
    {
      ValidateTableName(action.TableName);
      ValidateColumnName(action.Options.Identifier, InTable(action.TableName));
    }

    public override void VisitDropColumn(DropColumnStatement action)
    {
      ValidateTableName(action.TableName);
      ValidateColumnName(action.ObjectName, InTable(action.TableName));
    }

    public override void VisitRenameColumn(RenameColumnStatement action)
    {
      ValidateTableName(action.TableName);
      // The context string is built once and shared by the old and new column names.
      string inTable = InTable(action.TableName);
      ValidateColumnName(action.OldName, inTable);
      ValidateColumnName(action.NewName, inTable);
    }

    public override void VisitAddPrimaryKey(AddPrimaryKeyStatement action)
    {
      ValidateTableName(action.PrimaryKey.TableName);
      ValidatePrimaryKeyName(action.PrimaryKey.Identifier, InTable(action.PrimaryKey.TableName));
    }

    public override void VisitDropPrimaryKey(DropPrimaryKeyStatement action)
    {
      ValidateTableName(action.TableName);
      ValidatePrimaryKeyName(action.ObjectName, InTable(action.TableName));
    }

    /// <summary>
    /// The foreign key is checked with its referenced table and both column lists.
    /// </summary>
    public override void VisitAddForeignKey(AddForeignKeyStatement action)
    {
      ValidateTableName(action.ForeignKey.TableName);
      // ValidateForeignKey also checks the referenced table and both column lists, not just the
      // key's name.
      ValidateForeignKey(action.ForeignKey, InTable(action.ForeignKey.TableName));
    }

    public override void VisitDropForeignKey(DropForeignKeyStatement action)
    {
      ValidateTableName(action.TableName);
      ValidateForeignKeyName(action.ObjectName, InTable(action.TableName));
    }

    public override void VisitAddIndex(AddIndexStatement action)
    {
      ValidateTableName(action.Index.TableName);
      ValidateIndexName(((NamedBase)action.Index).Identifier, InTable(action.Index.TableName));
    }

    public override void VisitDropIndex(DropIndexStatement action)
    {
      ValidateTableName(action.TableName);
      ValidateIndexName(action.ObjectName, InTable(action.TableName));
    }

    public override void VisitRenameIndex(RenameIndexStatement action)
    {
      ValidateTableName(action.TableName);
      string inTable = InTable(action.TableName);
      ValidateIndexName(action.OldName, inTable);
      ValidateIndexName(action.NewName, inTable);
    }

    public override void VisitCreateSequence(CreateSequenceStatement action)
    {
      ValidateSequence(action.Sequence);
    }

    public override void VisitAlterSequence(AlterSequenceStatement action)
    {
      ValidateSequence(action.Sequence);
    }

    public override void VisitRestartSequence(RestartSequenceStatement action)
    {
      ValidateSequence(action.Sequence);
    }

    public override void VisitDropSequence(DropSequenceStatement action)
    {
      // Only a name is available on drop, so it is checked without any table context.
      ValidateSequenceName(action.ObjectName);
    }

    public override void VisitCreateTrigger(CreateTriggerStatement action)
    {
      ValidateTableName(action.Trigger.TableName);
      // The owning table is checked first, then the trigger name. Trigger names get no table
      // context in the message.
      ValidateTrigger(action.Trigger);
    }

    public override void VisitDropTrigger(DropTriggerStatement action)
    {
      ValidateTriggerName(action.ObjectName);
    }

    /// <summary>
    /// Raw SQL and comment statements carry no names, so there is nothing to check.
    /// </summary>
    public override void VisitRawSql(RawSqlStatement action)
    {
    }

    public override void VisitComment(CommentStatement action)
    {
    }

    public override void VisitInsertData(InsertDataStatement action)
    {
      // Only the target table's name is checked. Data statements carry no other identifiers that
      // this class checks.
      ValidateTableName(action.ReferenceName);
    }

    public override void VisitUpdateData(UpdateDataStatement action)
    {
      ValidateTableName(action.ReferenceName);
    }

    public override void VisitDeleteData(DeleteDataStatement action)
    {
      ValidateTableName(action.ReferenceName);
    }

    /// <summary>
    /// Checks the table name, every column, the primary key if one is present, and each foreign
    /// key. A null key or a null ForeignKeys list is skipped.
    /// </summary>
    protected virtual void ValidateTable(TableDefinition table)
    {
      ValidateTableName(((NamedBase)table).Identifier);
      string inTable = InTable(((NamedBase)table).Identifier);
      // Columns is iterated without a null check, so it must be non-null, unlike Key and
      // ForeignKeys below.
      foreach (TableColumn column in table.Columns)
        ValidateColumnName(((NamedBase)column).Identifier, inTable);
      if (table.Key != null)
        ValidatePrimaryKeyName(table.Key.Identifier, inTable);
      if (table.ForeignKeys != null)
      {
        foreach (ForeignKeyDefinition foreignKey in table.ForeignKeys)
          ValidateForeignKey(foreignKey, inTable);
      }
    }

    private void ValidateForeignKey(ForeignKeyDefinition foreignKey, string inTable)
    {
      ValidateForeignKeyName(foreignKey.Identifier, inTable);
      // The key's own name forms the context, so a referenced name is reported as, for example,
      // "Referenced column 'X' in foreign key FK_Y".
      string inForeignKey = " in foreign key " + foreignKey.Identifier;
      ValidateNameLength(foreignKey.PrincipalTable, "Referenced table", inForeignKey, Options.GetMaxTableNameLength());
      // PrincipalColumns and Names are iterated directly and must not be null.
      foreach (string column in foreignKey.PrincipalColumns)
        ValidateNameLength(column, "Referenced column", inForeignKey, Options.GetMaxColumnNameLength());
      foreach (string column in foreignKey.Names)
        ValidateNameLength(column, "Column", inForeignKey, Options.GetMaxColumnNameLength());
    }

    protected void ValidateSequence(SequenceDefinition sequence)
    {
      ValidateSequenceName(sequence.Identifier);
    }

    protected void ValidateTrigger(TriggerDefinition trigger)
    {
      ValidateTriggerName(((NamedBase)trigger).Identifier);
    }

    private string InTable(string tableName)
    {
      // The leading space lets the result follow the quoted name directly in the error message.
      return " in table " + tableName;
    }

    private void ValidateTableName(string name)
    {
      ValidateNameLength(name, "Table", Options.GetMaxTableNameLength());
    }

    private void ValidateColumnName(string name, string context)
    {
      ValidateNameLength(name, "Column", context, Options.GetMaxColumnNameLength());
    }

    private void ValidatePrimaryKeyName(string name, string context)
    {
      ValidateNameLength(name, "Primary key", context, Options.GetMaxConstraintNameLength());
    }

    private void ValidateForeignKeyName(string name, string context)
    {
      ValidateNameLength(name, "Foreign key", context, Options.GetMaxConstraintNameLength());
    }

    private void ValidateIndexName(string name, string context)
    {
      ValidateNameLength(name, "Index", context, Options.GetMaxIndexNameLength());
    }

    private void ValidateSequenceName(string name)
    {
      ValidateNameLength(name, "Sequence", Options.GetMaxSequenceNameLength());
    }

    private void ValidateTriggerName(string name)
    {
      ValidateNameLength(name, "Trigger", Options.GetMaxTriggerNameLength());
    }

    private void ValidateSchemaName(string name)
    {
      ValidateNameLength(name, "Schema", Options.GetMaxSchemaNameLength());
    }

    private void ValidateNameLength(string name, string kind, int maxLength)
    {
      // The empty context makes the message continue straight after the quoted name.
      ValidateNameLength(name, kind, string.Empty, maxLength);
    }

    private void ValidateNameLength(string name, string kind, string context, int maxLength)
    {
      // A null or empty name is never an error.
      if (string.IsNullOrEmpty(name))
        return;
      // If the raw name fits, it passes without calling ToDatabaseName.
      if (name.Length <= maxLength)
        return;
      // Example: "main.CustomerOrders" (19 characters) has its last dot at 4, so Substring(5, 14)
      // leaves "CustomerOrders". Because dotIndex must be greater than 0, a name such as ".abc" is
      // kept whole.
      int dotIndex = name.LastIndexOf('.');
      if (dotIndex > 0)
        name = name.Substring(dotIndex + 1, name.Length - dotIndex - 1);
      // The converted form gets the final check. A name can fail the raw check and still pass
      // here.
      string databaseName = ToDatabaseName(name);
      if (databaseName.Length <= maxLength)
        return;
      // With a limit of 10 and "CustomerOrders" left unchanged by ToDatabaseName, this throws
      // "Table name 'CustomerOrders' is too long (14 characters)". The message reports the
      // stripped, converted name and its length.
      throw new InvalidOperationException(string.Format("{0} name '{1}'{2} is too long ({3} characters). An identifier with more than {4} characters was specified.", new object[] { kind, databaseName, context, databaseName.Length, maxLength }));
    }

    /// <summary>
    /// The private setter means only the constructor assigns this, so limits come from one
    /// OptionsBase for the validator's lifetime.
    /// </summary>
    protected OptionsBase Options { get; private set; }

    #endregion
  }
}
