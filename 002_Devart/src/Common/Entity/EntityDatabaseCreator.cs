/*
 * Turns the current design-time EF Core model and the provider settings into lists of DDL actions
 * that create schemas, or drop model objects, schemas or everything in them, and then either runs
 * them on the unwrapped connection or renders them as script text. Each public entry point sets
 * the script-mode flag first, because that flag decides whether banner comment actions are added.
 * Each build then clears the shared operations list and the name dictionary, calls BeforeBuild,
 * appends actions and calls AfterBuild. The list is then checked against identifier lengths and
 * handed to a dialect DDL writer. Subclasses supply quoting, dialect options, factories and the
 * drop-all logic, and the naming helpers shorten or suffix constraint and index names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Builds DDL action lists for creating or deleting the model's database objects, then runs them
  /// or renders them as script text; every build starts the shared operations list afresh.
  /// </summary>
  internal abstract class EntityDatabaseCreator : RelationalDatabaseCreator
  {
    private IRawSqlCommandBuilder _commandBuilder;
    private DevartTypeMappingSource _typeMapper;
    private OptionsBase _dialectOptions;
    private DbObjectFactory _objectFactory;
    private DbActionFactory _factory;
    private IdentifierLengthValidator _validator;
    private bool _scriptMode;
    /// <summary>
    /// Taken from the EF connection at construction; when it is null, ExecuteReader leaves each
    /// DbCommand at its provider default timeout.
    /// </summary>
    private int? _commandTimeout;

    protected abstract string CreateSchemasHeader { get; }
    public abstract string DropAllObjectsHeader { get; }
    protected abstract void DropAllObjects(List<string> schemaNames);
    protected abstract string DropSchemasHeader { get; }
    internal abstract string GetExistsSql(string tableName);
    protected abstract List<string> GetIgnoredNames();
    protected abstract string QuoteName(string name);
    protected abstract string EscapeString(string value);
    protected abstract OptionsBase GetDialectOptions();
    protected abstract KeyConditionBuilder CreateKeyConditionBuilder();
    protected abstract SqlMigrationWriter CreateDdlWriter();
    protected abstract DbObjectFactory GetObjectFactory();
    protected abstract DbActionFactory DdlFactory();
    protected abstract IdentifierLengthValidator GetValidator();

    /// <summary>
    /// Remembers each name handed out by MakeUniqueName and how many times it was repeated, so
    /// later clashes get a numeric suffix; each build starts it afresh.
    /// </summary>
    private Dictionary<string, int> _usedNames = new Dictionary<string, int>();

    /// <summary>
    /// Shared output of every builder method. It is cleared at the start of each create or delete
    /// build and returned by reference, so the list a caller receives is the same object that the
    /// next build clears.
    /// </summary>
    protected List<SqlActionBase> operations = new List<SqlActionBase>();
    /// <summary>
    /// Init runs last, after the command builder, type mapper and timeout are set. It calls the
    /// abstract factory methods from this base constructor, so subclass overrides run before the
    /// subclass's own constructor body and can't rely on fields that body sets. The type mapper
    /// must be a DevartTypeMappingSource, or the cast throws InvalidCastException.
    /// </summary>
    public EntityDatabaseCreator(RelationalDatabaseCreatorDependencies dependencies, IRawSqlCommandBuilder commandBuilder, IRelationalTypeMappingSource typeMapper)
      : base(dependencies)
    {
      Guard.ThrowIfNull(commandBuilder, "commandBuilder");
      Guard.ThrowIfNull(typeMapper, "typeMapper");

      CommandBuilder = commandBuilder;
      TypeMapper = (DevartTypeMappingSource)typeMapper;
      CommandTimeout = dependencies.Connection.CommandTimeout;

      Init();
    }
    /// <summary>
    /// The enumerator is advanced once before the loop so the banner is written only when the model
    /// has at least one sequence; with none, nothing is added.
    /// </summary>
    private void GenerateSequencesDeleting()
    {
      var sequenceEnumerator = Model.GetSequences().GetEnumerator();
      if (sequenceEnumerator.MoveNext())
      {
        if (_scriptMode)
          AddCommentDDLStatement("Deleting independent sequences");

        do
        {
          DeleteSequence(sequenceEnumerator.Current);
        } while (sequenceEnumerator.MoveNext());
      }
    }
    private void DeleteSequence(ISequence sequence)
    {
      DropSequenceStatement dropSequenceStatement = Factory.CreateDropSequenceStatement();

      string schema = sequence.Schema;
      // When schema names are ignored, or the schema equals the history default while
      // IgnoreDboSchemaName is set, the sequence name stays unqualified.
      if (ServiceRegistry.GetScriptOptions().IgnoreSchemaName || (ServiceRegistry.GetScriptOptions().IgnoreDboSchemaName && schema == MigrationsHistoryDefaults.DefaultSchema))
        schema = null;

      // GetQualifiedName quotes both parts, and a null schema yields just the quoted sequence
      // name.
      dropSequenceStatement.ObjectName = GetQualifiedName(schema, sequence.Name);
      operations.Add(dropSequenceStatement);
    }
    private void GenerateDropHistoryTable()
    {
      string historyTableName = GetHistoryTableName();
      // A null or empty name means there is no history table to drop; the base GetHistoryTableName
      // always returns null.
      if (!string.IsNullOrEmpty(historyTableName))
      {
        RawSqlStatement dropMigrationHistoryStatement = Factory.CreateRawSqlStatement();
        // The string returned by GetHistoryTableName is passed unchanged as the statement's raw
        // SQL text.
        dropMigrationHistoryStatement.Sql = historyTableName;
        operations.Add(dropMigrationHistoryStatement);
      }
    }
    protected virtual string GetHistoryTableName()
    {
      return null;
    }

    protected IRawSqlCommandBuilder CommandBuilder
    {
      get => _commandBuilder;
      private set => _commandBuilder = value;
    }
    private void Init()
    {
      DialectOptions = GetDialectOptions();
      ObjectFactory = GetObjectFactory();
      Factory = DdlFactory();
      Validator = GetValidator();
    }
    internal string GetTableCountQuery()
    {
      List<IEntityType> entityTypes = GetEntityTypeList();
      // No entity types means allObjects is true.
      bool allObjects = entityTypes.Count == 0;

      return BuildTableCountQuery(entityTypes, allObjects);
    }
    internal abstract bool AnyModelTableExists();
    protected abstract string BuildTableCountQuery(IEnumerable<IEntityType> entityTypes, bool allObjects);

    public void ExecuteCreateScript()
    {
      // The _scriptMode flag decides whether banner comment statements are added; they are wanted in
      // script text but not when statements run on the connection.
      _scriptMode = false;
      // Execute runs the writer's output on the unwrapped inner connection, using the timeout
      // captured at construction.
      GenerateCreateScript().Execute(Connection, CommandTimeout);
    }
    public string GetCreateScriptText()
    {
      _scriptMode = true;
      return GenerateCreateScript().ToScript;
    }
    
    /// <summary>
    /// Validation runs before PostProcessingForCreation, so actions that an override adds or
    /// changes there are not checked against identifier lengths.
    /// </summary>
    private MigrationScriptBuilder GenerateCreateScript()
    {
      List<SqlActionBase> ddl = GetCreateStatements();
      ValidateStatements(ddl);
      PostProcessingForCreation(ddl);
      return CreateDdlWriter().ExecuteActions(ddl);
    }

    protected virtual void PostProcessingForCreation(List<SqlActionBase> ddl)
    {
    }
    private List<SqlActionBase> GetCreateStatements()
    {
      // Clearing both the list and the name dictionary keeps names handed out in an earlier build
      // from forcing numeric suffixes in this one.
      operations.Clear();
      _usedNames.Clear();
      BeforeBuild();

      List<IEntityType> entityTypes = GetEntityTypeList();
      // Only the Schema and Database behaviours create anything; under the other behaviours the
      // list holds only what BeforeBuild and AfterBuild add. Database throws NotSupportedException
      // through CreateDatabaseNotSupported unless a subclass overrides it.
      DeleteDatabaseBehaviour deleteBehaviour = ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour;
      if (deleteBehaviour == DeleteDatabaseBehaviour.Schema || deleteBehaviour == DeleteDatabaseBehaviour.Database)
      {
        if (ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour == DeleteDatabaseBehaviour.Database)
          CreateDatabaseNotSupported();

        string[] extraSchemas = GetExtraSchemas();
        // An empty model still creates the schemas listed by GetExtraSchemas. With neither entity
        // types nor extra schemas, no schema work and no option check take place.
        if (entityTypes.Count > 0 || extraSchemas.Length != 0)
        {
          CheckSchemaBehaviourPropertiesCombination();
          List<string> schemaNames = GetSchemaNames(entityTypes);
          ClearSchemaNamesIfOnlyHistoryTable(schemaNames, entityTypes, "CreateDatabase");
          foreach (string extraSchema in extraSchemas)
          {
            if (!schemaNames.Contains(extraSchema))
              schemaNames.Add(extraSchema);
          }
          RemoveIgnoredSchemaNames(schemaNames);
          // GetSchemaNames adds the current-schema marker when no entity has a schema, and it is
          // removed here so no CREATE SCHEMA is emitted for it. For example, entities without a
          // schema and no extras give a list holding only the marker, which ends up empty, so
          // CreateSchemas adds nothing.
          if (schemaNames.Contains(KeyConditionBuilder.CurrentSchemaMarker))
            schemaNames.Remove(KeyConditionBuilder.CurrentSchemaMarker);
          CreateSchemas(schemaNames);
        }
      }
      AfterBuild();
      return operations;
    }
    /// <summary>
    /// Reads one column from a GetSchema collection as strings. It opens the connection only if it
    /// was closed and closes it again afterwards, even on failure, so a caller's open connection
    /// stays open; with no connection it returns an empty list.
    /// </summary>
    protected List<string> ReadSchemaColumn(string tableName, string columnName)
    {
      List<string> list = new List<string>();

      if (Connection != null)
      {
        bool wasClosed = Connection.State == ConnectionState.Closed;
        if (wasClosed)
          Connection.Open();
        try
        {
          DataTable schema = Connection.GetSchema(tableName);
          foreach (DataRow row in schema.Rows)
          {
            list.Add((string)row[columnName]);
          }
        }
        finally
        {
          if (wasClosed)
            Connection.Close();
        }
      }
      return list;      
    }
    protected virtual void OnSchemaLoaded(DbConnection connection, List<string> schemaNames)
    {
    }
    protected virtual void BeforeBuild()
    {
    }
    protected virtual void AfterBuild()
    {
    }    
    protected virtual string[] GetExtraSchemas()
    {
      return new string[0];
    }
    protected virtual void CreateDatabaseNotSupported()
    {
      throw new NotSupportedException("Create database is not supported.");
    }

    private void CreateSchemas(List<string> schemaNames)
    {
      // With no names, the banner is not written either.
      if (schemaNames.Count == 0)
        return;

      if (_scriptMode)
        AddCommentDDLStatement(CreateSchemasHeader);

      foreach (string schemaName in schemaNames)
        AddSchema(schemaName);
    }

    protected virtual void AddSchema(string schemaName)
    {
      CreateSchemaStatement createSchemaStatement = Factory.CreateCreateSchemaStatement();
      createSchemaStatement.Name = QuoteName(schemaName);
      operations.Add(createSchemaStatement);
    }
    internal virtual void ExecuteDeleteScript()
    {
      _scriptMode = false;
      GenerateDeleteScript().Execute(Connection, CommandTimeout);
    }
    internal virtual string GetDeleteScriptText()
    {
      _scriptMode = true;
      return GenerateDeleteScript().ToScript;
    }
    /// <summary>
    /// Unlike creation, deletion has no post-processing hook between validation and writing.
    /// </summary>
    private MigrationScriptBuilder GenerateDeleteScript()
    {
      List<SqlActionBase> ddl = GetDeleteStatements();
      ValidateStatements(ddl);
      return CreateDdlWriter().ExecuteActions(ddl);
    }
    private List<SqlActionBase> GetDeleteStatements()
    {
      operations.Clear();
      _usedNames.Clear();
      BeforeBuild();

      List<IEntityType> entityTypes = GetEntityTypeList();
      bool entityTypesIsEmpty = entityTypes.Count == 0;

      // ModelObjectsOnly drops foreign keys first, then tables, then sequences, then the
      // history table, so no table is dropped while a constraint still points at it.
      if (ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour == DeleteDatabaseBehaviour.ModelObjectsOnly)
      {
        // Foreign keys are dropped only when the provider settings enable them, the dialect
        // supports them and the model declares at least one. DeleteForeignKeys may still add
        // nothing when the dialect can't drop them.
        if (ServiceRegistry.GetProviderSettings().ForeignKeys.Enabled && DialectOptions.GetSupportsForeignKeys() && GetForeignKeys().Count > 0)
        {
          DeleteForeignKeys();
        }
        if (!entityTypesIsEmpty)
        {
          if (_scriptMode)
            AddCommentDDLStatement("Deleting all tables");
          DropTables(entityTypes);
        }

        GenerateSequencesDeleting();
        GenerateDropHistoryTable();
      }
      else if (ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour == DeleteDatabaseBehaviour.Database)
      {
        DropDatabaseNotSupported();
      }
      else
      {
        // This list is computed before branching, so under AllSchemaObjects, when no entity has a
        // schema or IgnoreSchemaName is set, DropAllObjects receives a list holding just the
        // current-schema marker.
        List<string> schemaNames = GetSchemaNames(entityTypes);
        if (ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour == DeleteDatabaseBehaviour.Schema)
        {
          // With an empty model, the Schema behaviour adds nothing at all, not even the
          // history-table drop.
          if (!entityTypesIsEmpty)
          {
            CheckSchemaBehaviourPropertiesCombination();
            ClearSchemaNamesIfOnlyHistoryTable(schemaNames, entityTypes, "DeleteDatabase");
            if (schemaNames.Contains(KeyConditionBuilder.CurrentSchemaMarker))
              schemaNames.Remove(KeyConditionBuilder.CurrentSchemaMarker);
            DropSchemas(schemaNames);
            GenerateDropHistoryTable();
          }
        }
        else if (ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour == DeleteDatabaseBehaviour.AllSchemaObjects)
        {
          // Drop-all runs even for an empty model; only the history-table drop needs entity types.
          DropAllObjectsOperations(schemaNames);
          if (!entityTypesIsEmpty)
            GenerateDropHistoryTable();
        }
        else
          throw CreateDeleteDatabaseBehaviourException(ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour);
      }

      AfterBuild();
      return operations;
    }
    protected virtual void DropDatabaseNotSupported()
    {
      throw new NotSupportedException("Drop database is not supported.");
    }
    
    private static void CheckSchemaBehaviourPropertiesCombination()
    {
      if (ServiceRegistry.GetScriptOptions().IgnoreSchemaName && ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour == DeleteDatabaseBehaviour.Schema)
        throw new NotSupportedException("IgnoreSchemaName and DeleteDatabaseBehaviour.Schema cannot be used simultaneously.");
    }

    protected virtual void DropTables(List<IEntityType> entityTypeCollection)
    {
      foreach (IEntityType entityType in entityTypeCollection)
        DropTable(entityType);
    }

    protected virtual void DropTable(IEntityType entityType)
    {
      DropTableStatement dropTableStatement = Factory.CreateDropTableStatement();
      // ApplyTableName returns the qualified name and also records the schema and table parts on
      // the statement through its name-mapping setters.
      dropTableStatement.ObjectName = ApplyTableName(entityType, dropTableStatement);
      operations.Add(dropTableStatement);
    }

    protected virtual void DropAllObjectsOperations(List<string> schemaNames)
    {
      if (_scriptMode)
        AddCommentDDLStatement(DropAllObjectsHeader);

      DropAllObjects(schemaNames);
    }
    protected virtual void DropSchemas(List<string> schemaNames)
    {
      if (_scriptMode)
        AddCommentDDLStatement(DropSchemasHeader);

      DropSchemaEntries(schemaNames);
    }
    protected virtual void DropSchemaEntries(List<string> schemaNames)
    {
      foreach (string schemaName in schemaNames)
        DropSchema(schemaName);
    }
    private void DropSchema(string schemaName)
    {
      DropSchemaStatement dropSchemaStatement = Factory.CreateDropSchemaStatement();
      dropSchemaStatement.ObjectName = QuoteName(schemaName);
      operations.Add(dropSchemaStatement);
    }

    protected virtual void DeleteForeignKeys()
    {
      // Foreign keys are dropped only when GetCanDropForeignKeys is true; otherwise this returns
      // without a header comment.
      if (!DialectOptions.GetCanDropForeignKeys())
        return;

      if (_scriptMode)
        AddCommentDDLStatement("Deleting all foreign keys");

      foreach (IForeignKey foreignKey in GetForeignKeys())
        DropForeignKey(foreignKey);
    }
    /// <summary>
    /// The constraint name goes through GetForeignKeyName, which records it in _usedNames, so two
    /// foreign keys with the same constraint name in one build get different names. The table is
    /// qualified by the declaring entity's own schema.
    /// </summary>
    protected virtual void DropForeignKey(IForeignKey foreignKey)
    {
      IEntityType declaringEntityType = foreignKey.DeclaringEntityType;
      string schema = Identity(GetSchemaName(declaringEntityType));
      string tableName = Identity(GetTableName(declaringEntityType));
      
      DropForeignKeyStatement dropForeignKeyStatement = Factory.CreateDropForeignKeyStatement();
      dropForeignKeyStatement.ObjectName = QuoteName(GetForeignKeyName(foreignKey));
      dropForeignKeyStatement.TableName = GetQualifiedName(schema, tableName);
      operations.Add(dropForeignKeyStatement);
    }
    protected virtual void OnBeforeDrop() {}
    protected virtual void OnAfterDrop() {}

    /// <summary>
    /// Throws for any behaviour other than Database or Schema. When history tables are handled, the
    /// model has exactly one entity type, that type is the history table and it yields one schema,
    /// the list is emptied so that schema is neither created nor dropped just for it.
    /// </summary>
    private void ClearSchemaNamesIfOnlyHistoryTable(List<string> schemaNames, List<IEntityType> entityTypes, string operationName)
    {
      DeleteDatabaseBehaviour deleteBehaviour = ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour;
      if (deleteBehaviour != DeleteDatabaseBehaviour.Database && deleteBehaviour != DeleteDatabaseBehaviour.Schema)
        throw CreateDeleteDatabaseBehaviourException(ServiceRegistry.GetProviderSettings().Database.DeleteBehaviour);

      if (MigrationsHistoryDefaults.HandlesHistoryTable && entityTypes.Count == 1)
      {
        IEntityType entityType = entityTypes[0];
        bool isHistoryTable = IsHistoryTable(entityType);
        if (schemaNames.Count == 1 & isHistoryTable)
        {
          schemaNames.Clear();
        }
      }
    }
    protected bool IsHistoryTable(IEntityType entityType)
    {
      if (!MigrationsHistoryDefaults.HandlesHistoryTable)
        return false;

      string tableName = GetTableName(entityType);
      // Matches either the full history table name or, when UseExplicitDefaultName is set, the
      // base name that GetSafeTableName substitutes for it.
      return tableName == MigrationsHistoryDefaults.HistoryTableName || (ServiceRegistry.GetScriptOptions().UseExplicitDefaultName && tableName == MigrationsHistoryDefaults.HistoryTableBaseName);
    }

    /// <summary>
    /// The ignored names come from the dialect. schemaNames holds no duplicates (GetSchemaNames
    /// applies Distinct and extra schemas are added only when absent), so a single Remove clears
    /// each match.
    /// </summary>
    private void RemoveIgnoredSchemaNames(List<string> schemaNames)
    {
      if (schemaNames.Count > 0)
      {
        foreach (string schemaName in GetIgnoredNames())
        {
          if (schemaNames.Contains(schemaName))
            schemaNames.Remove(schemaName);
        }
      }
    }

    protected List<IEntityType> GetEntityTypeList()
    {
      return Model.GetEntityTypes().ToList();
    }
    protected string GetSchemaName(IEntityType entityType)
    {
      return entityType.GetSchema();
    }
    protected string GetTableName(IEntityType entityType)
    {
      return entityType.GetTableName();
    }
    protected List<IForeignKey> GetForeignKeys()
    {
      // Collects the foreign keys declared on every entity type in the model, in entity order.
      return Model.GetEntityTypes().SelectMany(eType => eType.GetForeignKeys()).ToList();
    }

    /// <summary>
    /// Resolved from the design-time model service on every access, so each call reads the current
    /// context's model.
    /// </summary>
    protected IModel Model => Dependencies.CurrentContext.Context.GetService<IDesignTimeModel>().Model;
    
    /// <summary>
    /// For example, the comment "Deleting all tables" yields a blank line, a dashed rule, "--
    /// Deleting all tables" and another rule. The banner is a plain CommentStatement built here
    /// rather than through the dialect factory.
    /// </summary>
    private void AddCommentDDLStatement(string comment)
    {
      StringBuilder commentText = new StringBuilder(250);
      commentText.AppendLine();
      commentText.AppendLine("-- ------------------------------------------------------------------------------");
      commentText.Append("-- ");
      commentText.AppendLine(comment);
      commentText.AppendLine("-- ------------------------------------------------------------------------------");
      CommentStatement statement = new CommentStatement();
      statement.Text = commentText.ToString();
      operations.Add(statement);
    }
    private static Exception CreateDeleteDatabaseBehaviourException(DeleteDatabaseBehaviour deleteDatabaseBehaviour)
    {
      return new InvalidOperationException(string.Format("Unexpected DeleteDatabaseBehaviour value {0}.", deleteDatabaseBehaviour));
    }

    /// <summary>
    /// When this method opens the connection it asks for CommandBehavior.CloseConnection, so
    /// disposing the returned reader closes the connection again; the caller must dispose the
    /// reader. If building or executing the command throws, a connection opened here is closed
    /// before the exception is rethrown.
    /// </summary>
    protected DbDataReader ExecuteReader(string sqlText)
    {
      var behavior = CommandBehavior.Default;
      if (Connection.State != ConnectionState.Open)
      {
        Connection.Open();
        behavior = CommandBehavior.CloseConnection;
      }
      try
      {
        DbCommand cmd = Connection.CreateCommand();

        if (CommandTimeout.HasValue)
          cmd.CommandTimeout = CommandTimeout.Value;

        cmd.CommandText = sqlText;
        return cmd.ExecuteReader(behavior);
      }
      catch
      {
        if (behavior == CommandBehavior.CloseConnection)
          Connection.Close();
        throw;
      }
    }
    protected object ExecuteScalar(string sql)
    {
      // Runs through EF Core's raw SQL command builder with the EF connection, context and command
      // logger, and with no parameter values or reader columns. ExecuteReader, by contrast, uses
      // the inner DbConnection directly.
      return CommandBuilder.Build(sql).ExecuteScalar(new RelationalCommandParameterObject(Dependencies.Connection,null, null,Dependencies.CurrentContext.Context, Dependencies.CommandLogger));
    }
    
    /// <summary>
    /// Returns the name unchanged when it fits, with zero or less meaning no limit. Otherwise the
    /// result is the prefix plus the decimal hash of the whole name, with "N" before the absolute
    /// value when the hash is negative; for example, prefix "FK_" and hash -42 give "FK_N42". The
    /// hash branch depends on pointer size, so 32-bit and 64-bit processes can produce different
    /// names for the same input.
    /// </summary>
    internal static string ShortenName(string prefix, string name, int maxLength)
    {
      if (maxLength <= 0)
        maxLength = int.MaxValue;

      if (name.Length <= maxLength)
        return name;

      int hash = GetHashCode(name);
      if (hash >= 0)
        return prefix + hash.ToString(CultureInfo.InvariantCulture);

      return prefix + "N" + Math.Abs(hash).ToString(CultureInfo.InvariantCulture);
    }
    protected string Identity(string name)
    {
      return name;
    }
    protected string GetQualifiedName(string schema, string name)
    {
      string _;
      return QualifyName(schema, name, out _);
    }
    
    #region Helper functions, which general outer database class relies on
    
    protected string QualifyName(string schema, string name, out string schemaQualifiedName)
    {
      // The schema qualifier is left out when the schema is empty or GetUseSchemaQualifiedNames is
      // false.
      if (!string.IsNullOrEmpty(schema) && DialectOptions.GetUseSchemaQualifiedNames())
        schemaQualifiedName = QuoteName(schema);
      else
        schemaQualifiedName = null;
      // For example, schema "sales" and name "Orders" give QuoteName("sales") + "." +
      // QuoteName("Orders"), and schemaQualifiedName receives the quoted schema, or null when it
      // is left out.
      return
        JoinNames(schemaQualifiedName,
          QuoteName(name));
    }
    protected string JoinNames(string schemaQuotedName, string quotedName)
    {
      // An empty quoted name yields an empty string even when a schema is given.
      if (string.IsNullOrEmpty(quotedName))
        return string.Empty;
      if (string.IsNullOrEmpty(schemaQuotedName))
        return quotedName;
      return schemaQuotedName + "." + quotedName;
    }

    protected string GetQualifiedTableName(IEntityType entityType)
    {
      string schemaQualifiedName;
      string schemaName;
      string tableName;
      return GetFullyQualifiedName(entityType, out schemaQualifiedName, out schemaName, out tableName);
    }
    protected string SplitTableName(IEntityType entityType, out string schemaQualifiedName, out string schemaName)
    {
      string tableName;
      return GetFullyQualifiedName(entityType, out schemaQualifiedName, out schemaName, out tableName);
    }
    protected string ApplyTableName(IEntityType entityType, INameMappings nameMappings)
    {
      string schemaQualifiedName;
      string schemaName;
      string tableName;
      // Sets the mapping's source name to the quoted schema (null when unqualified), its target
      // name to the unquoted schema and its prefix to the table name after GetSafeTableName, and
      // then returns the full qualified name.
      string fullyQualifiedName = GetFullyQualifiedName(entityType, out schemaQualifiedName, out schemaName, out tableName);
      nameMappings.SetSourceName(schemaQualifiedName);
      nameMappings.SetTargetName(schemaName);
      nameMappings.SetPrefix(tableName);
      return fullyQualifiedName;
    }
    private string GetFullyQualifiedName(IEntityType entityType, out string schemaQualifiedName, out string schemaName, out string tableName)
    {
      schemaName = Identity(GetSchemaName(entityType));
      tableName = GetSafeTableName(GetTableName(entityType));
      return QualifyName(schemaName, tableName, out schemaQualifiedName);
    }
    protected virtual string GetSafeTableName(string tableName)
    {
      // Under UseExplicitDefaultName, the history table is emitted under its base name;
      // IsHistoryTable accepts both names to match.
      if (ServiceRegistry.GetScriptOptions().UseExplicitDefaultName && MigrationsHistoryDefaults.HandlesHistoryTable && tableName == MigrationsHistoryDefaults.HistoryTableName)
        return MigrationsHistoryDefaults.HistoryTableBaseName;
      return Identity(tableName);
    }
    protected void ValidateTableName(IEntityType entityType)
    {
      // The returned name is discarded. The call records the table name in _usedNames, so a later
      // constraint or index name equal to it in the same build gets a numeric suffix.
      GetValidNameCore(GetTableName(entityType), DialectOptions.GetMaxTableNameLength());
    }
    protected string GetPrimaryKeyName(string constraintName)
    {
      string prefixedName = ObjectNamePrefixes.PrimaryKeyPrefix + constraintName;
      // With no dialect limit, the prefixed name is returned without being recorded in _usedNames,
      // so duplicates get no suffix. With a limit, LimitName either hashes it or truncates and
      // suffixes it.
      if (DialectOptions.GetMaxConstraintNameLength() <= 0)
        return prefixedName;
      return LimitName(ObjectNamePrefixes.PrimaryKeyPrefix, prefixedName, DialectOptions.GetMaxConstraintNameLength());
    }
    protected string GetIndexName(string indexName)
    {
      string prefixedName = ObjectNamePrefixes.IndexPrefix + indexName;
      if (DialectOptions.GetMaxIndexNameLength() <= 0)
        return prefixedName;
      return LimitName(ObjectNamePrefixes.IndexPrefix, prefixedName, DialectOptions.GetMaxIndexNameLength());
    }

    /// <summary>
    /// The foreign-key prefix is added unless the upper-cased name already starts with that prefix
    /// or ends with the suffix. With no length limit, the name still goes through GetValidNameCore,
    /// so in one build a second "FK_A" comes back as "FK_A1".
    /// </summary>
    protected virtual string GetForeignKeyName(IForeignKey foreignKey)
    {
      string constraintText = GetConstraintName(foreignKey);
      string prefix = string.Empty;
      string upper = constraintText.ToUpper();
      if (!upper.StartsWith(ObjectNamePrefixes.ForeignKeyPrefix) && !upper.EndsWith(ObjectNamePrefixes.ForeignKeySuffix))
        prefix = ObjectNamePrefixes.ForeignKeyPrefix;
      string constraintName = prefix + constraintText;
      if (DialectOptions.GetMaxConstraintNameLength() > 0)
        return LimitName(ObjectNamePrefixes.ForeignKeyPrefix, constraintName, DialectOptions.GetMaxConstraintNameLength());

      return GetValidNameCore(constraintName, DialectOptions.GetMaxConstraintNameLength());
    }
    protected virtual string GetConstraintName(IForeignKey foreignKey)
    {
      return foreignKey.GetConstraintName();
    }
    protected string LimitName(string prefix, string name, int maxLength)
    {
      // ShortenNames chooses hash shortening, which ignores earlier names; otherwise names are
      // truncated and made unique against _usedNames.
      if (ServiceRegistry.GetDdlOptions().ShortenNames)
      {
        return ShortenName(prefix, name, maxLength);
      }

      return GetValidNameCore(name, maxLength);
    }
    private string GetValidNameCore(string name, int maxLength)
    {
      return MakeUniqueName(name, maxLength, _usedNames);
    }
    /// <summary>
    /// Truncates the name to maxLength, with zero or less meaning no limit, and returns it as it is
    /// if it hasn't been seen. A repeat increments its counter and cuts the name to leave room for
    /// the counter's digits. For example, with maxLength 10, "FK_ORDERS_CUSTOMERS" gives
    /// "FK_ORDERS_" the first time; the second call gets counter 1, cuts to 9 characters and
    /// returns "FK_ORDERS1". Only the truncated base name is stored, never the suffixed result.
    /// </summary>
    internal static string MakeUniqueName(string name, int maxLength, Dictionary<string, int> nameStorage)
    {
      if (maxLength <= 0)
        maxLength = int.MaxValue;
      if (name.Length > maxLength)
        name = name.Substring(0, maxLength);
      if (!nameStorage.Keys.Contains(name))
      {
        nameStorage.Add(name, 0);
        return name;
      }
      else 
      { 
        int suffix = (nameStorage[name] = nameStorage[name] + 1);
        // Tries digit counts 1 to 6 and uses the first one that holds the counter. From 1,000,000
        // repeats on, none fits and the truncated name is returned without a suffix.
        for (int power = 1; power < 7; power++)
        {
          if (!(suffix < Math.Pow(10, power)))
            continue;
          int cutLength = maxLength - power;
          if (name.Length < cutLength)
            cutLength = name.Length;
          return name.Substring(0, cutLength) + suffix;
        }
      }
      return name;
    }

    /// <summary>
    /// For example, entities in schemas "sales", "sales" and none give ["sales"]. With
    /// IgnoreSchemaName, or when no entity has a schema, the list is just the current-schema
    /// marker, so it is never empty.
    /// </summary>
    protected List<string> GetSchemaNames(List<IEntityType> entityTypeCollection)
    {
      if (entityTypeCollection == null)
        throw new ArgumentNullException("entitySetCollection");

      List<string> schemaNames;
      if (ServiceRegistry.GetScriptOptions().IgnoreSchemaName)
        schemaNames = new List<string>();
      else
        schemaNames = entityTypeCollection.Select(GetEntitySchema).Where(name => !string.IsNullOrEmpty(name)).Distinct().ToList();
      if (schemaNames.Count == 0)
        schemaNames.Add(KeyConditionBuilder.CurrentSchemaMarker);

      return schemaNames;
    }
    #endregion

    private void ValidateStatements(List<SqlActionBase> ddl)
    {
      // With no validator, statements go to the DDL writer unchecked.
      if (Validator == null)
        return;

      foreach(var item in ddl)
        item.Visit(Validator);
    }
    /// <summary>
    /// Computes a string hash in unsafe code with one branch per pointer size. The 32-bit branch
    /// reads two characters at a time as ints into two accumulators, while the other branch walks
    /// characters until a zero char, alternating between two accumulators. Both branches combine
    /// the two accumulators into one int.
    /// </summary>
    private static unsafe int GetHashCode(string s)
    {
      fixed (char* str = s)
      {
        char* start = str;
        int length = s.Length;
        if (IntPtr.Size == 4)
        {
          int hash1 = 352654597;
          int hash2 = hash1;
          int* intPtr = (int*)start;
          int remaining;
          for (remaining = length; remaining > 2; remaining -= 4)
          {
            hash1 = (hash1 << 5) + hash1 + (hash1 >> 27) ^ *intPtr;
            hash2 = (hash2 << 5) + hash2 + (hash2 >> 27) ^ intPtr[1];
            intPtr += 2;
          }
          if (remaining > 0)
            hash1 = (hash1 << 5) + hash1 + (hash1 >> 27) ^ *intPtr;

          return hash1 + hash2 * 1566083941;

        }
        int evenHash = 5381;
        int oddHash = evenHash;
        char* current = start;
        int nextChar;
        while (*current != 0)
        {
          evenHash = (evenHash << 5) + evenHash ^ (int)*current;
          nextChar = (int)current[1];
          if (nextChar == 0)
            break;
          oddHash = (oddHash << 5) + oddHash ^ nextChar;
          current += 2;
        }

        return evenHash + oddHash * 1566083941;
      }
    }

    protected DevartTypeMappingSource TypeMapper
    {
      get => _typeMapper;
      private set => _typeMapper = value;
    }
    protected OptionsBase DialectOptions
    {
      get => _dialectOptions;
      private set => _dialectOptions = value;
    }
    protected DbObjectFactory ObjectFactory
    {
      get => _objectFactory;
      private set => _objectFactory = value;
    }
    protected DbActionFactory Factory
    {
      get => _factory;
      private set => _factory = value;
    }
    protected IdentifierLengthValidator Validator
    {
      get => _validator;
      private set => _validator = value;
    }
    protected bool ScriptMode => _scriptMode;

    /// <summary>
    /// Lets subclasses change the banner flag during a build; the public entry points overwrite it
    /// before each build.
    /// </summary>
    protected void SetScriptMode(bool value)
    {
      _scriptMode = value;
    }
    protected int? CommandTimeout
    {
      get => _commandTimeout;
      private set => _commandTimeout = value;
    }
    protected ProviderVersionBase Provider => TypeMapper.GetStorage();

    /// <summary>
    /// The EF connection's DbConnection must implement IConnectionProvider, and commands here run
    /// on the inner provider connection it returns.
    /// </summary>
    protected DbConnection Connection => ((IConnectionProvider)Dependencies.Connection.DbConnection).GetInnerConnection();

    private string GetEntitySchema(IEntityType entityType)
    {
      return GetSchemaName(entityType);
    }
  }
}
