/*
 * Generates INSERT, UPDATE and DELETE text for EF Core modifications, with hooks derived providers
 * override: statement terminators, an affected-count SELECT after DELETE, the identity function
 * and how a parameter placeholder is written. When spatial services are registered and a column
 * holds a spatial type or value, the VALUES list and UPDATE SET list are written here rather than
 * by the base generator. That routes literals and placeholders through AppendLiteral and
 * AppendParameterPlaceholder. It also decides which current and original values may become
 * parameters, which RowCountCheckingBatch consults when building its store command. The provider
 * storage obtained at construction is kept as the dialect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.EntityFrameworkCore.Update;
using Microsoft.EntityFrameworkCore.Storage;
using mc = Microsoft.EntityFrameworkCore.Metadata;

namespace Devart.Common.Entity
{
  internal abstract class UpdateSqlGeneratorBase : UpdateAndSelectSqlGenerator
  {
    protected IRelationalTypeMappingSource TypeMappingSource;
    private ProviderVersionBase dialect;

    /// <summary>
    /// Returns the SQL expression for the last generated key of the given primitive kind; derived
    /// generators use it in identity WHERE conditions.
    /// </summary>
    protected abstract string GetIdentityFunction(PrimitiveTypeKind kind);

    public UpdateSqlGeneratorBase(UpdateSqlGeneratorDependencies dependencies, IRelationalTypeMappingSource typeMappingSource) : base(dependencies)
    {
      this.TypeMappingSource = typeMappingSource;
      // The cast requires a DevartTypeMappingSource; any other mapping source makes construction
      // throw InvalidCastException.
      this.SetDialect(((DevartTypeMappingSource) typeMappingSource).GetStorage());
    }

    /// <summary>
    /// Writes header, VALUES keyword and value list in that order, then a terminator line unless a
    /// derived class turns termination off.
    /// </summary>
    protected override void AppendInsertCommand(StringBuilder commandStringBuilder, string name, string schema, IReadOnlyList<IColumnModification> writeOperations, IReadOnlyList<IColumnModification> readOperations)
    {
      Guard.ThrowIfNull(commandStringBuilder, "commandStringBuilder");
      Guard.ThrowIfNullOrWhiteSpace(name, "name");
      Guard.ThrowIfNull(writeOperations, "writeOperations");
      this.AppendInsertCommandHeader(commandStringBuilder, name, schema, writeOperations);
      this.AppendValuesHeader(commandStringBuilder, writeOperations);
      this.AppendValues(commandStringBuilder, name, schema, writeOperations);
      if (this.IsInsertTerminated())
        commandStringBuilder.Append(this.SqlGenerationHelper.StatementTerminator).AppendLine();
    }

    protected override void AppendValues(StringBuilder commandStringBuilder, string name, string schema, IReadOnlyList<IColumnModification> operations)
    {
      Guard.ThrowIfNull(commandStringBuilder, "commandStringBuilder");
      Guard.ThrowIfNull(operations, "operations");

      // The custom list is written only if at least one column is spatial; otherwise the base
      // generator writes the whole list.
      if (EntitySpatialServices.HasDefault && operations.Count > 0)
      {
        if (operations.Any(c => IsSpatialAllowed(c)))
        {
          bool isFirst = true;
          commandStringBuilder.Append("(");
          foreach (IColumnModification operation in operations)
          {
            if (isFirst)
              isFirst = false;
            else
              commandStringBuilder.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
            // A written column becomes a literal when it has no current value parameter, or else a
            // placeholder through the overridable hook. A column that is not written gets DEFAULT.
            // Example: a read-only key then a spatial column with parameter p1 gives an opening
            // parenthesis, DEFAULT, the separator, the placeholder for p1, then a closing
            // parenthesis.
            if (operation.IsWrite)
            {
              if (!operation.UseCurrentValueParameter)
                this.AppendLiteral(commandStringBuilder, operation.Value, operation.Property);
              else
              {
                string placeholder = this.SqlGenerationHelper.GenerateParameterNamePlaceholder(operation.ParameterName);
                this.AppendParameterPlaceholder(placeholder, commandStringBuilder, operation);
              }
            }
            else
              commandStringBuilder.Append("DEFAULT");
          }
          commandStringBuilder.Append(")");
          return;
        }
      }
      base.AppendValues(commandStringBuilder, name, schema, operations);
    }

    protected virtual bool IsInsertTerminated() => true;

    /// <summary>
    /// The header comes before the WHERE clause built from the condition columns, and a terminator
    /// line follows unless IsUpdateTerminated is overridden to false.
    /// </summary>
    protected override void AppendUpdateCommand(StringBuilder commandStringBuilder, string name, string schema, IReadOnlyList<IColumnModification> writeOperations, IReadOnlyList<IColumnModification> readOperations, IReadOnlyList<IColumnModification> conditionOperations, bool appendReturningOneClause = false)
    {
      Guard.ThrowIfNull(commandStringBuilder, "commandStringBuilder");
      Guard.ThrowIfNullOrWhiteSpace(name, "name");
      Guard.ThrowIfNull(writeOperations, "writeOperations");
      Guard.ThrowIfNull(conditionOperations, "conditionOperations");
      this.AppendUpdateCommandHeader(commandStringBuilder, name, schema, writeOperations);
      this.AppendWhereClause(commandStringBuilder, conditionOperations);
      if (this.IsUpdateTerminated())
        commandStringBuilder.Append(this.SqlGenerationHelper.StatementTerminator).AppendLine();
    }

    protected override void AppendUpdateCommandHeader(StringBuilder commandStringBuilder, string name, string schema, IReadOnlyList<IColumnModification> operations)
    {
      Guard.ThrowIfNull(commandStringBuilder, "commandStringBuilder");
      Guard.ThrowIfNullOrWhiteSpace(name, "name");
      Guard.ThrowIfNull(operations, "operations");

      // Same rule as AppendValues: with no spatial column the base header is used.
      if (EntitySpatialServices.HasDefault)
      {
        if (operations.Any(c => IsSpatialAllowed(c)))
        {
          commandStringBuilder.Append("UPDATE ");
          this.SqlGenerationHelper.DelimitIdentifier(commandStringBuilder, name, schema);
          commandStringBuilder.Append(" SET ");
          bool isFirst = true;
          foreach (IColumnModification operation in operations)
          {
            if (isFirst)
              isFirst = false;
            else
              commandStringBuilder.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
            // Each pair is the delimited column name, the configured equal operator, then a
            // literal or placeholder chosen as in AppendValues. Separators go only between pairs.
            this.SqlGenerationHelper.DelimitIdentifier(commandStringBuilder, operation.ColumnName);
            commandStringBuilder.Append(ServiceRegistry.GetSqlFormatOptions().EqualOperator);
            if (!operation.UseCurrentValueParameter)
              this.AppendLiteral(commandStringBuilder, operation.Value, operation.Property);
            else
            {
              string placeholder = this.SqlGenerationHelper.GenerateParameterNamePlaceholder(operation.ParameterName);
              this.AppendParameterPlaceholder(placeholder, commandStringBuilder, operation);
            }
          }
          return;
        }
      }
      base.AppendUpdateCommandHeader(commandStringBuilder, name, schema, operations);
    }

    protected virtual bool IsUpdateTerminated() => true;

    public override ResultSetMapping AppendDeleteOperation(StringBuilder commandStringBuilder, IReadOnlyModificationCommand command, int commandPosition)
    {
      Guard.ThrowIfNull(commandStringBuilder, "commandStringBuilder");
      Guard.ThrowIfNull(command, "command");

      // Only condition columns feed the WHERE clause, and read operations are passed empty, so the
      // DELETE never reads values back.
      IColumnModification[] array = command.ColumnModifications.Where(o => o.IsCondition).ToArray();
      
      this.AppendDeleteCommand(commandStringBuilder, name: command.TableName, schema: command.Schema, 
        readOperations: Array.Empty<IColumnModification>(), conditionOperations: array, 
        appendReturningOneClause: false);
      // By default no count SELECT is added and NoResults is returned. That is the mapping
      // RowCountCheckingBatch requires before it checks RecordsAffected on a Modified or Deleted
      // command.
      if (this.SupportsAffectedCountSelect())
      {
        this.AppendSelectAffectedCountCommand(commandStringBuilder, name: command.TableName, schema: command.Schema, commandPosition: commandPosition);
        return ResultSetMapping.LastInResultSet | ResultSetMapping.HasResultRow;
      }
      return ResultSetMapping.NoResults;
    }
    
    public override ResultSetMapping AppendDeleteOperation(StringBuilder commandStringBuilder, IReadOnlyModificationCommand command, int commandPosition, out bool requiresTransaction)
    {
      // Always reports that a delete needs no transaction, then defers to the overload above.
      requiresTransaction = false;
      return this.AppendDeleteOperation(commandStringBuilder, command, commandPosition);
    }

    protected override void AppendDeleteCommand(StringBuilder commandStringBuilder, string name, string schema, IReadOnlyList<IColumnModification> readOperations, IReadOnlyList<IColumnModification> conditionOperations, bool appendReturningOneClause = false)
    {
      Guard.ThrowIfNull(commandStringBuilder, "commandStringBuilder");
      Guard.ThrowIfNullOrWhiteSpace(name, "name");
      Guard.ThrowIfNull(conditionOperations, "conditionOperations");
      this.AppendDeleteCommandHeader(commandStringBuilder, name, schema);
      this.AppendWhereClause(commandStringBuilder, conditionOperations);
      if (this.IsDeleteTerminated())
        commandStringBuilder.Append(this.SqlGenerationHelper.StatementTerminator).AppendLine();
    }

    protected virtual bool IsDeleteTerminated() => true;

    /// <summary>
    /// Every current value qualifies unless a derived class narrows the rule.
    /// </summary>
    public virtual bool CanUseCurrentValue(IColumnModification columnModification)
    {
      return true;
    }

    /// <summary>
    /// A null or DBNull original value yields no original-value parameter in RowCountCheckingBatch.
    /// </summary>
    public virtual bool CanUseOriginalValue(IColumnModification columnModification)
    {
      object originalValue = columnModification.OriginalValue;
      return originalValue != null && originalValue != DBNull.Value;
    }

    /// <summary>
    /// A column counts as spatial by its property's CLR type, with nullable unwrapped, or else by
    /// its value. Both tests need a registered default spatial service.
    /// </summary>
    static protected bool IsSpatialAllowed(IColumnModification columnModification)
    {
      if (!EntitySpatialServices.HasDefault) return false;
      return (columnModification.Property != null && EntitySpatialServices.Default.IsAllowedClrType(TypeHelpers.GetNonNullableType(columnModification.Property.ClrType))) || (columnModification.Value != null && EntitySpatialServices.Default.IsAllowedProviderValue(columnModification.Value));
    }

    /// <summary>
    /// Derived providers can override this to write something other than the bare placeholder,
    /// given the column being written.
    /// </summary>
    protected virtual void AppendParameterPlaceholder(string placeholder, StringBuilder builder, IColumnModification columnModification)
    {
      builder.Append(placeholder);
    }

    /// <summary>
    /// The property's mapping is preferred, so the literal follows the configured column type. With
    /// no property or no mapping found, the mapping is chosen from the value itself before the
    /// provider-value literal is generated.
    /// </summary>
    private void AppendLiteral(StringBuilder builder, object value, mc::IProperty property)
    {
      RelationalTypeMapping mapping = null;
      if (property != null)
        mapping = this.Dependencies.TypeMappingSource.FindMapping(property);
      if (mapping == null)
        mapping = this.Dependencies.TypeMappingSource.GetMappingForValue(value);
      builder.Append(mapping.GenerateProviderValueSqlLiteral(value));
    }

    protected virtual bool SupportsAffectedCountSelect()
    {
      return false;
    }

    protected bool IsKeyColumn(IColumnModification columnModification)
    {
      return columnModification.IsKey;
    }

    /// <summary>
    /// True for a key column that is read but not written, such as a store-generated key returned
    /// after insert.
    /// </summary>
    protected bool IsKeyReadBack(IColumnModification columnModification)
    {
      return columnModification.IsKey && !columnModification.IsWrite && columnModification.IsRead;
    }

    protected string GetColumnName(IColumnModification columnModification)
    {
      return columnModification.ColumnName;
    }

    /// <summary>
    /// Multiline format ends the current line; otherwise a single space keeps the statement on one
    /// line.
    /// </summary>
    protected virtual void AppendSeparator(StringBuilder builder)
    {
      if (ServiceRegistry.GetSqlFormatOptions().MultilineStatements)
        builder.AppendLine();
      else
        builder.Append(' ');
    }

    /// <summary>
    /// Adds nothing in single-line format, unlike AppendSeparator, which then adds a space.
    /// </summary>
    protected void AppendSeparatorIfFormatted(StringBuilder builder)
    {
      if (ServiceRegistry.GetSqlFormatOptions().MultilineStatements)
        this.AppendSeparator(builder);
    }

    internal ProviderVersionBase GetDialect()
    {
      return this.dialect;
    }

    private void SetDialect(ProviderVersionBase value)
    {
        this.dialect = value;
    }
  }
}
