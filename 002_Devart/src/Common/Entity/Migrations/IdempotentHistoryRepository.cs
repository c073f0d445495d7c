/*
 * Supplies the migrations history table SQL for a Devart provider, built on EF Core's
 * HistoryRepository. The constructor builds a standalone model holding only the HistoryRow entity
 * and keeps the connection, differ and generators in properties that derived classes read.
 * Abstract members let each provider say whether CREATE TABLE IF NOT EXISTS is available and
 * supply the database creator and script builder behind the exists query and the script header.
 * BeginIdempotentScript and EndIdempotentScript set flags that IsGeneratingScript reads, while
 * EF's per-migration IF blocks throw.
 */
using System;
using System.Linq;
using System.Text;
using Devart.Common;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity.Migrations
{
  internal abstract class IdempotentHistoryRepository: HistoryRepository
  {
    private IRelationalConnection relationalConnection;
    private IMigrationsModelDiffer modelDiffer;
    private IMigrationsSqlGenerator migrationsSqlGenerator;
    private IRawSqlCommandBuilder rawSqlCommandBuilder;
    private RelationalDatabaseCreatorDependencies databaseCreatorDependencies;
    private IRelationalTypeMappingSource relationalTypeMappingSource;

    private IModel model;
    private IRelationalModel relationalModel;

    private bool isIdempotent;
    private bool ifNotExists;

    protected abstract bool SupportsIfNotExists { get; }

    protected abstract EntityDatabaseCreator CreateDatabaseCreator();

    protected abstract MigrationScriptBuilder CreateScriptBuilder();

    protected IdempotentHistoryRepository(HistoryRepositoryDependencies dependencies, RelationalDatabaseCreatorDependencies creatorDependencies, IRelationalTypeMappingSource typeMappingSource)
      : base(dependencies)
    {
      Connection = dependencies.Connection;
      ModelDiffer = dependencies.ModelDiffer;
      SqlGenerator = dependencies.MigrationsSqlGenerator;
      RawSqlCommandBuilder = dependencies.RawSqlCommandBuilder;
      // This runs during construction, so TableName, TableSchema and any ConfigureTable override
      // are evaluated before a derived constructor body has run.
      Model = CreateHistoryModel();
      // The creator dependencies are rebuilt so that the connection, differ and SQL generator are
      // this repository's own, while the other services come from the injected creator
      // dependencies.
      CreatorDependencies = new RelationalDatabaseCreatorDependencies(
        Connection,
        ModelDiffer,
        SqlGenerator,
        creatorDependencies.MigrationCommandExecutor,
        creatorDependencies.SqlGenerationHelper,
        creatorDependencies.ExecutionStrategy,
        creatorDependencies.CurrentContext,
        creatorDependencies.CommandLogger);
      TypeMappingSource = typeMappingSource;
      RelationalModel = Model.GetRelationalModel();
    }

    private IModel CreateHistoryModel()
    {
      // An empty ConventionSet applies no conventions, so the table's shape comes only from
      // ConfigureHistoryTable.
      ModelBuilder modelBuilder = new ModelBuilder(new ConventionSet());
      modelBuilder.Entity<HistoryRow>(ConfigureHistoryTable);
      return Dependencies.ModelRuntimeInitializer.Initialize((IModel)modelBuilder.Model, true, null);
    }

    protected override string ExistsSql
    {
      // A new database creator is made on each read, and the query it returns uses the possibly
      // renamed TableName.
      get { return CreateDatabaseCreator().GetExistsSql(TableName); }
    }

    protected override bool InterpretExistsResult(object value)
    {
      // A count of 1 gives true and 0 gives false, and a null reference converts to 0, which also
      // gives false.
      return Convert.ToInt64(value) != 0L;
    }

    public override string GetCreateScript()
    {
      string script = base.GetCreateScript();
      // The header is added only while a script is being produced, not when the table is created
      // live.
      if (ShouldPrependHeader && IsGeneratingScript())
        return CreateScriptBuilder().GetHeader() + script;

      return script;
    }

    public override string GetCreateIfNotExistsScript()
    {
      string script = GetCreateScript();
      // The text is inserted right after the first CREATE TABLE, so "CREATE TABLE t (...)" becomes
      // "CREATE TABLE IF NOT EXISTS t (...)". The script is returned unchanged if it already
      // contains the clause or if the provider doesn't support it.
      if (SupportsIfNotExists && !script.Contains(" IF NOT EXISTS"))
        script = script.Insert(script.IndexOf("CREATE TABLE") + "CREATE TABLE".Length, " IF NOT EXISTS");

      return script;
    }

    public override string GetBeginIfNotExistsScript(string migrationId)
    {
      // Per-migration IF wrappers aren't offered, so any caller asking EF for them gets this
      // exception.
      throw new NotSupportedException("Idempotent migration script generation for HistoryRepository is not supported.");
    }

    public override string GetBeginIfExistsScript(string migrationId)
    {
      throw new NotSupportedException("Idempotent migration script generation for HistoryRepository is not supported.");
    }

    public override string GetEndIfScript()
    {
      throw new NotSupportedException("Idempotent migration script generation for HistoryRepository is not supported.");
    }

    protected override string TableName
    {
      get
      {
        // With the explicit-default-name script option on, the stock history table name is swapped
        // for the base name; any custom name passes through unchanged.
        if (ServiceRegistry.GetScriptOptions().UseExplicitDefaultName && base.TableName == MigrationsHistoryDefaults.HistoryTableName)
          return MigrationsHistoryDefaults.HistoryTableBaseName;

        return base.TableName;
      }
    }

    protected bool IsGeneratingScript()
    {
      if (IsIdempotent)
        return true;

      // Outside an idempotent bracket, script mode means the host is the ef tool and the current
      // stack text contains Migrator.GenerateScript; applying migrations directly gives false.
      return HostEnvironmentDetector.GetHostKind() == HostKind.EF && Environment.StackTrace.Contains("Microsoft.EntityFrameworkCore.Migrations.Internal.Migrator.GenerateScript");
    }

    internal void BeginIdempotentScript(bool ifNotExists)
    {
      IsIdempotent = true;
      IfNotExists = ifNotExists;
    }

    internal void EndIdempotentScript()
    {
      // Clears both flags, so later create scripts count as script output only if the stack check
      // matches.
      IsIdempotent = false;
      IfNotExists = false;
    }

    public override string GetInsertScript(HistoryRow row)
    {
      Guard.ThrowIfNull(row, "row");

      StringBuilder builder = new StringBuilder();
      // For migration id A'B and version V, the second line reads VALUES ('A''B'<sep>'V') plus the
      // terminator, where the separator comes from the SQL format options.
      builder.Append("INSERT INTO ")
        .Append(SqlGenerationHelper.DelimitIdentifier(TableName, TableSchema))
        .Append(" (")
        .Append(SqlGenerationHelper.DelimitIdentifier(MigrationIdColumnName))
        .Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator)
        .Append(SqlGenerationHelper.DelimitIdentifier(ProductVersionColumnName))
        .AppendLine(")")
        .Append("VALUES ('")
        .Append(EscapeSqlString(row.MigrationId))
        .Append("'")
        .Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator)
        .Append("'")
        .Append(EscapeSqlString(row.ProductVersion))
        .Append("')")
        .AppendLine(SqlGenerationHelper.StatementTerminator);

      return builder.ToString();
    }

    public override string GetDeleteScript(string migrationId)
    {
      // A null, empty or whitespace id is rejected before any SQL is built; the id is then quoted
      // and escaped as in GetInsertScript.
      Guard.ThrowIfNullOrWhiteSpace(migrationId, "migrationId");

      StringBuilder builder = new StringBuilder();
      builder.Append("DELETE FROM ")
        .AppendLine(SqlGenerationHelper.DelimitIdentifier(TableName, TableSchema))
        .Append("WHERE ")
        .Append(SqlGenerationHelper.DelimitIdentifier(MigrationIdColumnName))
        .Append(ServiceRegistry.GetSqlFormatOptions().EqualOperator)
        .Append("'")
        .Append(EscapeSqlString(migrationId))
        .Append("'")
        .AppendLine(SqlGenerationHelper.StatementTerminator);

      return builder.ToString();
    }

    protected static string EscapeSqlString(string value)
    {
      // Doubles each single quote so the value stays one SQL literal, e.g. it's becomes it''s. A
      // null value throws NullReferenceException.
      return value.Replace("'", "''");
    }

    protected IRelationalConnection Connection
    {
      get { return relationalConnection; }
      private set { relationalConnection = value; }
    }

    protected IMigrationsModelDiffer ModelDiffer
    {
      get { return modelDiffer; }
      private set { modelDiffer = value; }
    }

    protected IMigrationsSqlGenerator SqlGenerator
    {
      get { return migrationsSqlGenerator; }
      private set { migrationsSqlGenerator = value; }
    }

    protected IRawSqlCommandBuilder RawSqlCommandBuilder
    {
      get { return rawSqlCommandBuilder; }
      private set { rawSqlCommandBuilder = value; }
    }

    protected RelationalDatabaseCreatorDependencies CreatorDependencies
    {
      get { return databaseCreatorDependencies; }
      private set { databaseCreatorDependencies = value; }
    }

    protected IRelationalTypeMappingSource TypeMappingSource
    {
      get { return relationalTypeMappingSource; }
      private set { relationalTypeMappingSource = value; }
    }

    protected IModel Model
    {
      get { return model; }
      private set { model = value; }
    }

    protected IRelationalModel RelationalModel
    {
      get { return relationalModel; }
      private set { relationalModel = value; }
    }

    protected ProviderVersionBase ProviderOptions
    {
      // Throws InvalidCastException if the injected type mapping source isn't a
      // DevartTypeMappingSource.
      get { return ((DevartTypeMappingSource)TypeMappingSource).GetStorage(); }
    }

    internal bool IsIdempotent
    {
      get { return isIdempotent; }
      private set { isIdempotent = value; }
    }

    protected bool IfNotExists
    {
      get { return ifNotExists; }
      private set { ifNotExists = value; }
    }

    protected virtual bool ShouldPrependHeader
    {
      get { return true; }
    }

    private void ConfigureHistoryTable(EntityTypeBuilder<HistoryRow> builder)
    {
      ConfigureTable(builder);
      if (!string.IsNullOrEmpty(TableSchema))
      {
        builder.ToTable(TableName, TableSchema);
        return;
      }

      builder.ToTable(TableName);
    }
  }
}
