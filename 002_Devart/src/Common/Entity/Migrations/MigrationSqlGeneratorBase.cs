using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity.Migrations
{
  /// <summary>
  /// Turns EF Core migration operations into MigrationCommand objects by way of a provider statement
  /// generator and DDL writer chosen by subclasses.
  /// </summary>
  internal abstract class MigrationSqlGeneratorBase
  {
    private MigrationsSqlGeneratorDependencies dependencies;
    private DateTime migrationDate;
    private IModel model;
    private IRelationalTypeMappingSource typeMappingSource;

    protected abstract MigrationSqlGenerator CreateStatementGenerator(ProviderVersionBase providerVersion);

    protected abstract SqlMigrationWriter CreateDdlWriter(ProviderVersionBase providerVersion);

    internal MigrationSqlGeneratorBase(IModel model, MigrationsSqlGeneratorDependencies migrationDependencies, DateTime dateTimeNow)
    {
      // Dependencies are required because the type mapping source and every command list builder
      // come from them; the model may be null.
      Guard.ThrowIfNull(migrationDependencies, "migrationDependencies");
      dependencies = migrationDependencies;
      SetTypeMappingSource(migrationDependencies.TypeMappingSource);
      SetModel(model);
      SetMigrationDate(dateTimeNow);
    }

    /// <summary>
    /// Order matters: the generator produces actions, the DDL writer turns them into statements, then
    /// each statement becomes one command.
    /// </summary>
    public IReadOnlyList<MigrationCommand> GenerateCommands(IEnumerable<MigrationOperation> migrationOperations, ProviderVersionBase providerVersion)
    {
      // A null operation list is rejected, but an empty one yields an empty command list.
      if (migrationOperations == null)
        throw new ArgumentNullException("migrationOperations");

      MigrationSqlGenerator sqlGenerator = CreateStatementGenerator(providerVersion);
      List<SqlActionBase> actions = sqlGenerator.Generate(migrationOperations);
      var script = CreateDdlWriter(providerVersion).ExecuteActions(actions);
      // The generator's timestamp replaces the stored date, so the next generator created by this
      // instance starts from it.
      SetMigrationDate(sqlGenerator.Timestamp);

      // The count is accepted but not used when building the list.
      MigrationCommandListBuilder builder = CreateCommandListBuilder(script.Commands.Count);
      foreach (SqlStatement statement in script.Commands)
      {
        SqlFragment fragment = new SqlFragment();
        fragment.SetText(statement.Sql);
        // Each statement ends its own command, so one written statement maps to exactly one
        // MigrationCommand.
        AppendCommand(builder, fragment, statement.SuppressTransaction);
      }

      return GetCommandList(builder);
    }

    internal DateTime GetMigrationDate()
    {
      return migrationDate;
    }

    private void SetMigrationDate(DateTime value)
    {
      migrationDate = value;
    }

    protected IModel GetModel()
    {
      return model;
    }

    private void SetModel(IModel value)
    {
      model = value;
    }

    protected IRelationalTypeMappingSource GetTypeMappingSource()
    {
      return typeMappingSource;
    }

    private void SetTypeMappingSource(IRelationalTypeMappingSource value)
    {
      typeMappingSource = value;
    }

    private MigrationCommandListBuilder CreateCommandListBuilder(int commandCount)
    {
      return new MigrationCommandListBuilder(dependencies);
    }

    private void AppendCommand(MigrationCommandListBuilder builder, SqlFragment fragment, bool suppressTransaction)
    {
      // A command runs inside the migration transaction unless its statement suppresses it.
      builder.Append(fragment.GetText()).AppendLine(dependencies.SqlGenerationHelper.StatementTerminator).EndCommand(suppressTransaction);
    }

    private IReadOnlyList<MigrationCommand> GetCommandList(MigrationCommandListBuilder builder)
    {
      return builder.GetCommandList();
    }
  }
}
