/*
 * Runs EF Core modification batches and, after reading results, checks that an update or delete
 * with no result set touched exactly one row. Any other count is reported as a concurrency
 * conflict. Complete turns the accumulated SQL into the store command, adding one input parameter
 * per usable current or original column value. The update SQL generator decides which values
 * qualify. Complete must run once, after commands are added and before execution; a second call
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Update;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace Devart.Common.Entity
{
  internal class RowCountCheckingBatch : SingularModificationCommandBatch
  {
    private IRelationalCommandBuilderFactory commandBuilderFactory;
    /// <summary>
    /// Stored by Complete and read back by AreMoreBatchesExpected.
    /// </summary>
    private bool moreBatchesExpected;

    public RowCountCheckingBatch(ModificationCommandBatchFactoryDependencies dependencies)
      : base(dependencies)
    {
      this.commandBuilderFactory = dependencies.CommandBuilderFactory;
    }

    protected override void Consume(RelationalDataReader reader)
    {
      base.Consume(reader);
      // Runs after base consumption, so base result handling finishes before the row count is
      // checked.
      this.CheckRowsAffected(reader);
    }

    protected override async Task ConsumeAsync(RelationalDataReader reader, CancellationToken cancellationToken = default(CancellationToken))
    {
      // The check runs after the base consumption finishes, as in Consume.
      await base.ConsumeAsync(reader, cancellationToken).ConfigureAwait(false);
      this.CheckRowsAffected(reader);
    }

    /// <summary>
    /// Applies only when the batch holds exactly one command whose result mapping is NoResults and
    /// whose state is Modified or Deleted; inserts and commands that read a result set are skipped.
    /// Example: an UPDATE whose WHERE matches 0 rows leaves RecordsAffected at 0, not 1, so a
    /// concurrency exception is thrown with expected 1 and actual 0.
    /// </summary>
    private void CheckRowsAffected(RelationalDataReader reader)
    {
      DbDataReader dataReader = reader.DbDataReader;
      if (this.ModificationCommands.Count == 1)
      {
        IReadOnlyModificationCommand command = this.ModificationCommands[0];
        if (this.ResultSetMappings[0] == ResultSetMapping.NoResults && (command.EntityState == EntityState.Modified || command.EntityState == EntityState.Deleted))
        {
          if (dataReader.RecordsAffected != 1)
            this.ThrowAggregateUpdateConcurrencyException(reader, 1, 1, dataReader.RecordsAffected);
        }
      }
    }

    public override bool TryAddCommand(IReadOnlyModificationCommand modificationCommand)
    {
      return base.TryAddCommand(modificationCommand);
    }

    /// <summary>
    /// A new builder from the factory gets the finished SQL text. Each parameter value is stored
    /// under the same name the builder was given for it.
    /// </summary>
    private RawSqlCommand CreateStoreCommand()
    {
      IRelationalCommandBuilder builder = this.commandBuilderFactory.Create().Append(this.GetCommandText());
      // The column count is only a starting capacity. A column adding both a current and an
      // original parameter grows the dictionary past it, and a repeated name makes Add throw.
      Dictionary<string, object> parameterValues = new Dictionary<string, object>(this.GetParameterCount());
      for (int commandIndex = 0; commandIndex < this.ModificationCommands.Count; ++commandIndex)
      {
        IReadOnlyModificationCommand modificationCommand = this.ModificationCommands[commandIndex];
        for (int columnIndex = 0; columnIndex < modificationCommand.ColumnModifications.Count; ++columnIndex)
        {
          IColumnModification columnModification = modificationCommand.ColumnModifications[columnIndex];
          if (columnModification.UseCurrentValueParameter && this.GetUpdateSqlGenerator().CanUseCurrentValue(columnModification))
          {
            string name = this.GetSqlHelper().GenerateParameterName(columnModification.ParameterName);
            builder.AddParameter(columnModification.ParameterName, name, columnModification.TypeMapping, columnModification.IsNullable, ParameterDirection.Input);
            parameterValues.Add(columnModification.ParameterName, columnModification.Value);
          }
          // With the base generator's CanUseOriginalValue, a null or DBNull original value adds no
          // parameter.
          if (columnModification.UseOriginalValueParameter && this.GetUpdateSqlGenerator().CanUseOriginalValue(columnModification))
          {
            string name = this.GetSqlHelper().GenerateParameterName(columnModification.OriginalParameterName);
            builder.AddParameter(columnModification.OriginalParameterName, name, columnModification.TypeMapping, columnModification.IsNullable, ParameterDirection.Input);
            parameterValues.Add(columnModification.OriginalParameterName, columnModification.OriginalValue);
          }
        }
      }
      return new RawSqlCommand(builder.Build(), parameterValues);
    }

    public override void Complete(bool moreBatchesExpected)
    {
      // A set StoreCommand marks the batch as complete, so completing twice is refused.
      if (this.StoreCommand != null)
        throw new InvalidOperationException(RelationalStrings.ModificationCommandBatchAlreadyComplete);
      this.moreBatchesExpected = moreBatchesExpected;
      // Autocommit is ensured in the SQL only when the batch itself does not need a transaction.
      if (!this.RequiresTransaction)
        this.UpdateSqlGenerator.PrependEnsureAutocommit(this.SqlBuilder);
      this.RelationalCommandBuilder.Append(this.SqlBuilder.ToString());
      this.StoreCommand = this.CreateStoreCommand();
    }
    private int GetParameterCount()
    {
      return this.ModificationCommands.Sum(command => command.ColumnModifications.Count);
    }

    private string GetCommandText()
    {
      return this.SqlBuilder.ToString();
    }

    public override bool AreMoreBatchesExpected => moreBatchesExpected;

    protected UpdateSqlGeneratorBase GetUpdateSqlGenerator()
    {
      return (UpdateSqlGeneratorBase) this.Dependencies.UpdateSqlGenerator;
    }

    protected ISqlGenerationHelper GetSqlHelper()
    {
      return this.Dependencies.SqlGenerationHelper;
    }
  }
}
