/*
 * Turns EF Core migration operations into SQLite statements collected in the shared Commands list.
 * It adjusts the base generator's output for SQLite: it handles auto-increment integer keys,
 * full-text tables, spatial columns (emitted as separate add-column statements), string collations
 * and SRIDs. When generation completes, it can fold foreign keys into CREATE TABLE or ADD COLUMN
 * statements and drop statements made redundant by table drops. It then replaces changes SQLite
 * cannot apply in place with a table rebuild: create a temporary table from the model, copy the
 * rows, drop the old table and rename the copy. Each rebuild is appended at the end of Commands
 * and then moved to just before the first statement that caused it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Storage;

using Devart.Data.SQLite.Entity.Configuration;

using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;

namespace Devart.Data.SQLite.Entity.Migrations
{
  internal class SQLiteMigrationStatementGenerator : MigrationSqlGenerator
  {
    /// <summary>
    /// Store type names, compared case-insensitively, that mark a column as spatial. Columns with
    /// these types get IsSpatial, and in CREATE TABLE they are moved out into separate add-column
    /// statements.
    /// </summary>
    private HashSet<string> spatialTypeNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase) { "point", "linestring", "polygon", "multipoint", "multilinestring", "multipolygon", "geometrycollection", "geometry" };

    internal SQLiteMigrationStatementGenerator(ProviderVersionBase providerVersion, IModel model, IRelationalTypeMappingSource typeMappingSource, DateTime timestamp)
      : base(providerVersion, model, typeMappingSource, timestamp)
    {
    }

    #region DDL

    protected override SqlActionBase GenerateCreateTable(CreateTableOperation createTableOperation)
    {
      // Set when the primary key is a single identity column of Int16, Int32 or Int64. In that
      // case the table-level key is cleared after base generation, and the key is left to the
      // column's auto-increment, as the inline note says.
      bool isSpecialCaseForPK = false;
      if (createTableOperation.PrimaryKey != null && createTableOperation.PrimaryKey.Columns.Count() == 1)
      {
        string pkColumn = createTableOperation.PrimaryKey.Columns.First();
        // First throws if no column in the operation carries the key column's name.
        ColumnDefinition pkColumnModel = CreateColumnModel(createTableOperation.Columns.First(x => x.Name == pkColumn));

        if (pkColumnModel.IsIdentity)
        {
          if (pkColumnModel.PrimitiveKind == PrimitiveTypeKind.Int16 || pkColumnModel.PrimitiveKind == PrimitiveTypeKind.Int32 || pkColumnModel.PrimitiveKind == PrimitiveTypeKind.Int64)
          { // PK will have AutoInc property
            isSpecialCaseForPK = true;
          }
        }
      }

      // The casts assume the SQLite statement factory produces CreateTableStatement with an
      // SQLiteTableEntity table.
      CreateTableStatement createTableStatement = (CreateTableStatement)base.GenerateCreateTable(createTableOperation);
      SQLiteTableEntity table = (SQLiteTableEntity)createTableStatement.Table;

      if (isSpecialCaseForPK)
      {
        table.Key = null;
      }

      // A TableType equal to its default means an ordinary table; any other value makes the column
      // filtering below apply.
      FtsTableConfiguration ftsConfiguration = FtsConfigurationFactory.CreateConfiguration(createTableOperation);
      table.TableType = ftsConfiguration.GetTableType();
      table.Tokenizer = ftsConfiguration.GetFtsTokenizer();

      // For a full-text table, rowid columns and the column named by the table prefix are dropped
      // from the column list, since they are implicit.
      if (table.TableType != default)
      {
        // Exclude rowid columns
        for (int i = table.Columns.Count - 1; i >= 0; i--)
        {
          // Iterating from the end keeps the indices still to be visited valid while columns are
          // removed.
          TableColumn column = table.Columns[i];
          // EscapeTableIdentifier unquotes here (see its override), so both sides are compared as
          // bare lowercased names.
          string columnName = EscapeTableIdentifier(column.Identifier).ToLowerInvariant();
          if (columnName == "rowid" || columnName == table.GetPrefix().ToLowerInvariant())
          {
            table.Columns.Remove(column);
          }
        }
      }

      for (int i = table.Columns.Count - 1; i >= 0; i--)
      {
        SqliteColumn spatialColumn = (SqliteColumn)table.Columns[i];
        // Going backwards means spatial columns become add-column statements in reverse column
        // order. For example, columns a(point), b, c(polygon) give CREATE TABLE with b, then ADD
        // c, then ADD a.
        if (spatialTypeNames.Contains(spatialColumn.StoreType))
        {
          spatialColumn.IsSpatial = true;
          table.Columns.Remove(spatialColumn);

          // On the first spatial column, the CREATE TABLE itself is placed in Commands so it
          // precedes the add-column statements, and the method then returns null rather than the
          // statement.
          if (createTableStatement != null)
          {
            Commands.Add(createTableStatement);
            createTableStatement = null;
          }

          AddColumnStatement statement = Statements.CreateAddColumnStatement();
          statement.Options = spatialColumn;
          statement.TableName = ((NamedBase)table).Identifier;
          Commands.Add(statement);
        }
      }

      return createTableStatement;
    }

    protected override SqlActionBase GenerateAddColumn(AddColumnOperation addColumnOperation)
    {
      AddColumnStatement statement = (AddColumnStatement)base.GenerateAddColumn(addColumnOperation);
      // The column-level collation and spatial flag from the operation overwrite whatever the base
      // generator set.
      AssignSQLiteAnnotations((SqliteColumn)statement.Options, addColumnOperation);
      return statement;
    }

    private void AssignSQLiteAnnotations(SqliteColumn column, AddColumnOperation operation)
    {
      // Collation and custom collation name come from the configuration built from the operation's
      // own settings.
      AddColumnInfo columnInfo = ColumnConfigurationFactory.CreateConfiguration(operation);
      column.Collation = columnInfo.GetCollation();
      column.CustomCollationName = columnInfo.GetCustomCollationName();
      if (spatialTypeNames.Contains(column.StoreType))
      {
        column.IsSpatial = true;
      }
    }

    protected override TableColumn CreateColumnDefinition(ColumnDefinition column,
      bool setType, bool setNotNull, bool setDefaultValue, bool setAutoincrement)
    {
      SqliteColumn result = (SqliteColumn)base.CreateColumnDefinition(column, setType, setNotNull, setDefaultValue, setAutoincrement);
      // The configured default string collation is applied only to string columns, and only when
      // neither a default value nor auto-increment is being set in this call.
      if (!setDefaultValue && !setAutoincrement && column.ClrType == typeof(string))
      {
        result.Collation = SQLiteEntityProviderConfig.Instance.DatabaseScript.Column.StringColumnCollation;
        result.CustomCollationName = SQLiteEntityProviderConfig.Instance.DatabaseScript.Column.StringColumnCustomCollationName;
      }

      if (column.Annotations != null)
      {
        // A Srid annotation is honoured only when its value is a boxed int; any other value leaves
        // Srid unchanged.
        Annotation prop = column.Annotations.FirstOrDefault(x => x.Name == "Devart.Data.SQLite:Srid");

        if (prop != null && prop.Value != null && (prop.Value is int))
        {
          result.Srid = (int)prop.Value;
        }
      }
      return result;
    }

    protected override string GenerateDefaultValueLiteral(TableColumn column, PrimitiveTypeKind columnType, int maxLength, object defaultValue)
    {
      string result = base.GenerateDefaultValueLiteral(column, columnType, maxLength, defaultValue);
      // Date and time default literals are wrapped in parentheses, so a base literal X is emitted
      // as (X); other kinds pass through unchanged.
      if ((columnType == PrimitiveTypeKind.DateTime) || (columnType == PrimitiveTypeKind.Time) || (columnType == PrimitiveTypeKind.DateTimeOffset))
      {
        return $"({result})";
      }
      else
      {
        return result;
      }
    }

    protected override string GetDefaultValueLiteral(TableColumn column, PrimitiveTypeKind columnType, int maxLength)
    {
      // DateTime columns get a fixed minimum-date literal; every other kind uses the base value.
      if (columnType == PrimitiveTypeKind.DateTime)
      {
        return "'0001-01-01 00:00:00'";
      }
      return base.GetDefaultValueLiteral(column, columnType, maxLength);
    }

    protected override string GetIdentityAnnotationName()
    {
      // Provider-specific annotation name that marks auto-increment columns.
      return "Devart.Data.SQLite:Autoincrement";
    }

    protected override void OnGenerationCompleted()
    {
      // The merges run before the rebuild scan, so foreign keys folded into CREATE TABLE or ADD
      // COLUMN no longer count as AddForeignKey statements that would force a rebuild.
      if (ServiceRegistry.GetProviderSettings().MergeOperations)
      {
        MoveForeignKeysToCreateTable();
        MoveForeignKeysToAddedColumns();
        RemoveOperationsOnDroppedTables();
      }
      // Rebuilding runs whether or not merging is enabled.
      RebuildTables();
    }

    private void MoveForeignKeysToCreateTable()
    {
      // The snapshot from ToList is needed because Commands is modified inside the loop.
      foreach (CreateTableStatement createTableStatement in Commands.Where(x => x.Target == ActionTarget.CreateTable).ToList())
      {
        string tableName = ((NamedBase)createTableStatement.Table).Identifier;
        // Matching is an exact string comparison of the foreign key's table name with the created
        // table's identifier.
        List<AddForeignKeyStatement> foreignKeys = Commands.OfType<AddForeignKeyStatement>().Where(x => x.ForeignKey.TableName == tableName).ToList();

        if (foreignKeys.Count > 0)
        {
          if (createTableStatement.Table.ForeignKeys == null)
          {
            createTableStatement.Table.ForeignKeys = new List<ForeignKeyDefinition>(foreignKeys.Count);
          }
          createTableStatement.Table.ForeignKeys.AddRange(foreignKeys.Select(x => x.ForeignKey));
          // Once attached to the table definition, the separate statements are removed so the
          // constraints are not emitted twice.
          Commands.RemoveAll(x => foreignKeys.Contains<SqlActionBase>(x));
        }
      }
    }

    private void MoveForeignKeysToAddedColumns()
    {
      // Only single-column foreign keys can be attached to a single added column; composite keys
      // stay as separate statements.
      List<AddForeignKeyStatement> foreignKeys =
        Commands.OfType<AddForeignKeyStatement>().Where(x => x.ForeignKey.Names.Count == 1).ToList();
      if (foreignKeys.Count == 0)
        return;

      List<AddColumnStatement> addColumns = Commands.OfType<AddColumnStatement>().ToList();
      if (addColumns.Count == 0)
        return;

      foreach (AddForeignKeyStatement foreignKeyStatement in foreignKeys)
      {
        ForeignKeyDefinition foreignKey = foreignKeyStatement.ForeignKey;
        string columnName = foreignKey.Names[0];
        AddColumnStatement addColumn = addColumns.FirstOrDefault(x => x.TableName == foreignKey.TableName && x.Options.Identifier == columnName);

        if (addColumn != null)
        {
          SqliteColumn column = (SqliteColumn)addColumn.Options;
          // If one column is the target of several foreign keys, only the first is attached and
          // the rest remain as statements.
          if (column.ForeignKey == null)
          {
            column.ForeignKey = foreignKey;
            Commands.Remove(foreignKeyStatement);
          }
        }
      }
    }

    private void RemoveOperationsOnDroppedTables()
    {
      // A foreign key drop on a table that the same migration drops is removed, since dropping the
      // table removes its constraints anyway.
      foreach (DropTableStatement dropTableStatement in Commands.Where(x => x.Target == ActionTarget.DropTable).ToList())
      {
        string tableName = dropTableStatement.ObjectName;
        List<DropForeignKeyStatement> tableStatements =
          Commands.OfType<DropForeignKeyStatement>().Where(x => x.TableName == tableName).ToList();

        if (tableStatements.Count > 0)
        {
          Commands.RemoveAll(x => tableStatements.Contains<SqlActionBase>(x));
        }
      }
    }

    private void RebuildTables()
    {
      // Without a model there is nothing to rebuild a table from, so the rebuild-triggering
      // statements stay as generated.
      if (Model == null)
        return;

      Dictionary<string, TableRebuildInfo> tableRebuilds = FindTableRebuilds();

      // A map holding only null entries means none of the affected tables were found in the model.
      if (tableRebuilds == null || tableRebuilds.Count == 0 || tableRebuilds.All(x => x.Value == null))
        return;

      foreach (var kvp in tableRebuilds)
      {
        TableRebuildInfo info = kvp.Value;
        if (info == null)
          continue;

        // The rebuild for each table is emitted at the end of Commands and then moved up by
        // MoveTableRebuild, so the current count marks where this table's rebuild statements
        // begin.
        int rebuildStart = Commands.Count;
        SwitchForeignKeys(false);
        RecreateTable(info);
        // Unique indexes added in this migration are created on the temporary table before the
        // copy, so the copied rows are checked against them.
        RecreateUniqueIndexes(info);
        CopyTableData(info);
        RenameBackTable(info);
        SwitchForeignKeys(true);
        // All other indexes are created after the rename, on the table under its final name.
        RecreateRemainingIndexes(info);
        MoveTableRebuild(info, rebuildStart);
      }
      RemoveRedundantForeignKeySwitches();
    }

    private Dictionary<string, TableRebuildInfo> FindTableRebuilds()
    {
      // The count sizes the dictionary and gives an early exit. RequiresTableRebuild must agree
      // with the switch below for this to hold.
      int rebuildCount = Commands.Count(RequiresTableRebuild);
      if (rebuildCount == 0)
        return null;
      Dictionary<string, TableRebuildInfo> tableRebuilds = new Dictionary<string, TableRebuildInfo>(rebuildCount);

      foreach (SqlActionBase migrationStatement in Commands)
      {
        string tableName;
        switch (migrationStatement.Target)
        {
          case ActionTarget.AlterColumn:
            tableName = ((AlterColumnStatement)migrationStatement).TableName;
            break;
          case ActionTarget.RenameColumn:
            // Column renames and drops only trigger a rebuild when the SQLite manifest reports no
            // native support for them.
            if (Manifest.SupportsRenameColumn)
              tableName = null;
            else
              tableName = ((RenameColumnStatement)migrationStatement).TableName;
            break;
          case ActionTarget.DropColumn:
            if (Manifest.SupportsDropColumn)
              tableName = null;
            else
              tableName = ((DropColumnStatement)migrationStatement).TableName;
            break;
          case ActionTarget.AddForeignKey:
            tableName = ((AddForeignKeyStatement)migrationStatement).ForeignKey.TableName;
            break;
          case ActionTarget.DropForeignKey:
            tableName = ((DropForeignKeyStatement)migrationStatement).TableName;
            break;
          case ActionTarget.AddPrimaryKey:
            tableName = ((AddPrimaryKeyStatement)migrationStatement).PrimaryKey.TableName;
            break;
          case ActionTarget.DropPrimaryKey:
            tableName = ((DropPrimaryKeyStatement)migrationStatement).TableName;
            break;
          default:
            tableName = null;
            break;
        }

        if (tableName == null)
          continue;

        TableRebuildInfo info;
        // A statement may refer to the table's old name; if the table is renamed in this
        // migration, the model lookup and the key use the new name, so later statements under
        // the old name find the same entry.
        RenameTableStatement renameOperation = Commands.OfType<RenameTableStatement>().FirstOrDefault(x => x.OldName == tableName);
        if (renameOperation != null)
          tableName = renameOperation.NewName;
        // The first statement for a table creates its entry and gathers all of that table's added
        // columns, column renames, column drops and new indexes under the table's current name.
        if (!tableRebuilds.TryGetValue(tableName, out info))
        {
          string schema, name;
          // The stored name is split into schema and table name for the relational model lookup.
          SplitNameForDisplay(tableName, out schema, out name);
          ITable table = Model.GetRelationalModel().FindTable(name, schema);

          if (table == null)
          {
            // A null entry remembers that the table is not in the model. Its statements are not
            // rebuilt and stay as generated, and later statements skip the lookup.
            tableRebuilds.Add(tableName, null);
          }
          else
          {
            info = new TableRebuildInfo();
            info.Table = table;
            info.TableName = tableName;
            // For a table named Blogs this gives the quoted identifier __ef_temporary_Blogs__.
            info.TempTableName = EscapeIdentifier("__ef_temporary_" + table.Name + "__");
            info.RenameOperation = renameOperation;
            info.DependentOperations = new List<SqlActionBase>();
            info.ColumnOperations = Commands.OfType<AddColumnStatement>().Where(x => x.TableName == tableName).ToList();
            info.ColumnRenames = Commands.OfType<RenameColumnStatement>().Where(x => x.TableName == tableName).ToList();
            info.ColumnDrops = Commands.OfType<DropColumnStatement>().Where(x => x.TableName == tableName).ToList();
            info.Indexes = Commands.OfType<AddIndexStatement>().Where(x => x.Index.TableName == tableName).ToList();
            tableRebuilds.Add(tableName, info);
          }
        }

        // Every statement that triggered the rebuild is recorded, so the block can be placed
        // before the earliest one and the statements removed afterwards.
        if (info != null && info.Table != null)
          info.DependentOperations.Add(migrationStatement);
      }

      return tableRebuilds;
    }

    /// <summary>
    /// Builds the temporary table from the model's current state: its columns, primary key, foreign
    /// keys, non-key unique constraints and check constraints. Passing it through
    /// GenerateCreateTable applies the same SQLite handling (auto-increment, full-text, spatial) as
    /// a normal create.
    /// </summary>
    private void RecreateTable(TableRebuildInfo info)
    {
      ITable table = info.Table;
      CreateTableOperation createOp = new CreateTableOperation();
      createOp.Name = info.TempTableName;
      createOp.Schema = table.Schema;
      createOp.Comment = table.Comment;
      createOp.AddAnnotations(table.GetAnnotations());

      foreach (IColumn tableColumn in table.Columns)
      {
        AddColumnOperation addOp = new AddColumnOperation();
        addOp.Name = tableColumn.Name;
        addOp.Table = table.Name;
        addOp.Schema = table.Schema;
        // The CLR type comes from the first property mapping that has one, preferring the
        // property's type over the type mapping's; it is null if no mapping has either.
        addOp.ClrType = tableColumn.PropertyMappings.Where(x => (x.Property?.ClrType != null || x.TypeMapping?.ClrType != null)).Select(x => (x.Property?.ClrType ?? x.TypeMapping.ClrType)).FirstOrDefault();
        addOp.ColumnType = tableColumn.StoreType;
        addOp.IsNullable = tableColumn.IsNullable;
        addOp.MaxLength = tableColumn.MaxLength;
        addOp.IsUnicode = tableColumn.IsUnicode;
        addOp.IsFixedLength = tableColumn.IsFixedLength;
        addOp.IsStored = tableColumn.IsStored;
        addOp.Collation = tableColumn.Collation;
        addOp.Precision = tableColumn.Precision;
        addOp.Scale = tableColumn.Scale;
        TableColumn addedColumn = info.ColumnOperations.Where(x => x.Options.Identifier == tableColumn.Name)
          .Select(x => x.Options).FirstOrDefault();
        // A non-nullable column added in this migration takes the added column's DefaultSql as its
        // SQL default, because existing rows are filled from it rather than copied.
        if (addedColumn != null && !addedColumn.IsNullable && !string.IsNullOrEmpty(addedColumn.DefaultSql))
          addOp.DefaultValueSql = addedColumn.DefaultSql;
        else
        {
          addOp.DefaultValue = tableColumn.DefaultValue;
          addOp.DefaultValueSql = tableColumn.DefaultValueSql;
        }
        addOp.ComputedColumnSql = tableColumn.ComputedColumnSql;
        addOp.Comment = tableColumn.Comment;
        addOp.AddAnnotations(tableColumn.GetAnnotations());
        createOp.Columns.Add(addOp);
      }

      IPrimaryKeyConstraint pk = table.PrimaryKey;
      if (pk != null)
      {
        // A single-column auto-increment key is again turned into a column property inside
        // GenerateCreateTable.
        AddPrimaryKeyOperation pkOp = AddPrimaryKeyOperation.CreateFrom(pk);
        createOp.PrimaryKey = pkOp;
      }

      foreach (IForeignKeyConstraint foreignKey in table.ForeignKeyConstraints)
      {
        AddForeignKeyOperation op = AddForeignKeyOperation.CreateFrom(foreignKey);
        createOp.ForeignKeys.Add(op);
      }

      foreach (IUniqueConstraint uniqueConstraint in table.UniqueConstraints.Where(x => !x.GetIsPrimaryKey()))
      {
        AddUniqueConstraintOperation op = AddUniqueConstraintOperation.CreateFrom(uniqueConstraint);
        createOp.UniqueConstraints.Add(op);
      }

      foreach (ICheckConstraint checkConstraint in table.CheckConstraints)
      {
        AddCheckConstraintOperation op = AddCheckConstraintOperation.CreateFrom(checkConstraint);
        createOp.CheckConstraints.Add(op);
      }

      // A null result means GenerateCreateTable has already added the create and spatial
      // add-column statements itself.
      SqlActionBase command = GenerateCreateTable(createOp);
      if (command != null)
      {
        Commands.Add(command);
      }
    }

    private void CopyTableData(TableRebuildInfo info)
    {
      // Produces INSERT INTO temp (cols) SELECT oldcols FROM table. For model columns Id, Title
      // (renamed from Name) and Rating (added now), the statement inserts Id and Title, selecting
      // Id and Name.
      IEnumerable<IColumn> allCommonColumns = info.Table.Columns;
      // Both capacities are size estimates only; the builders grow as needed.
      StringBuilder selectList = new StringBuilder(allCommonColumns.Sum(x => x.Name.Length + 4));

      StringBuilder insertCommand = new StringBuilder(info.TableName.Length + info.TempTableName.Length + selectList.Capacity * 2 + 33);

      insertCommand.Append("INSERT INTO ");
      insertCommand.Append(info.TempTableName);
      insertCommand.Append(" (");
      bool first = true;

      foreach (IColumn column in allCommonColumns)
      {
        string columnName = EscapeIdentifier(column.Name);
        // Columns added in this migration have no source data, so they are left to their defaults
        // in the new table.
        if (info.ColumnOperations.Any(x => x.Options.Identifier == columnName))
          continue;
        // A renamed column is read from the old table under its previous name.
        string subselectColName = info.ColumnRenames.FirstOrDefault(y => y.NewName == columnName)?.OldName ?? columnName;
        if (first)
          first = false;
        else
        {
          insertCommand.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
          selectList.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
        }
        insertCommand.Append(columnName);
        selectList.Append(subselectColName);
      }
      insertCommand.AppendLine(")");
      insertCommand.Append("SELECT ");
      insertCommand.AppendLine(selectList.ToString());
      insertCommand.Append("  FROM ");
      insertCommand.Append(info.TableName);

      RawSqlStatement statement = Statements.CreateRawSqlStatement();
      statement.Sql = insertCommand.ToString();
      Commands.Add(statement);
    }

    private void RenameBackTable(TableRebuildInfo info)
    {
      DropTableStatement dropOp = Statements.CreateDropTableStatement();
      // The original table is dropped first so that the temporary table can take its name.
      dropOp.ObjectName = info.TableName;
      dropOp.SetTargetName(info.Table.Schema);
      dropOp.SetPrefix(info.Table.Name);
      Commands.Add(dropOp);

      RenameTableStatement renameOp = Statements.CreateRenameTableStatement();
      renameOp.OldName = info.TempTableName;
      // The temporary table gets the model's name, which is the new name if the table was renamed
      // in this migration.
      renameOp.NewName = EscapeIdentifier(info.Table.Name);
      Commands.Add(renameOp);
    }

    private void RecreateUniqueIndexes(TableRebuildInfo info)
    {
      foreach (ITableIndex index in info.Table.Indexes)
      {
        string indexName = EscapeIdentifier(index.Name);
        // Only unique indexes that this migration adds are created early; RecreateRemainingIndexes
        // takes the complement of this condition.
        if (index.IsUnique && info.Indexes.Any(x => ((NamedBase)x.Index).Identifier == indexName))
        {
          CreateIndexOperation createIndexOp = CreateIndexOperation.CreateFrom(index);
          AddIndexStatement statement = (AddIndexStatement)GenerateCreateIndex(createIndexOp);
          // The index definition comes from the model with the final table name, so it is pointed
          // at the temporary table before the rename.
          statement.Index.TableName = info.TempTableName;
          Commands.Add(statement);
        }
      }
    }

    private void RecreateRemainingIndexes(TableRebuildInfo info)
    {
      foreach (ITableIndex index in info.Table.Indexes)
      {
        string indexName = EscapeIdentifier(index.Name);
        // Exact complement of the test in RecreateUniqueIndexes, so each model index is created
        // once.
        if (!index.IsUnique || !info.Indexes.Any(x => ((NamedBase)x.Index).Identifier == indexName))
        {
          CreateIndexOperation op = CreateIndexOperation.CreateFrom(index);
          SqlActionBase statement = GenerateCreateIndex(op);
          Commands.Add(statement);
        }
      }
    }

    /// <summary>
    /// Moves the block of statements appended since skip to just before the first statement that
    /// triggered the rebuild, then deletes the triggering statements and the per-table column,
    /// rename, column-drop and index statements, since the rebuilt table already reflects the model.
    /// For example, with 10 commands before the rebuild and 8 appended, indices 10 to 17 are moved.
    /// </summary>
    private void MoveTableRebuild(TableRebuildInfo info, int skip)
    {
      List<SqlActionBase> movedStatements = Commands.GetRange(skip, Commands.Count - skip);

      // DependentOperations is never empty, because the statement that created the entry is always
      // added to it.
      int insertPos = info.DependentOperations.Select(IndexOfCommand).Min();
      if (info.RenameOperation != null)
      {
        int renamePos = Commands.IndexOf(info.RenameOperation);
        // The rebuild uses the table's new name, so when the rename comes later it must run first
        // and the block goes right after it.
        if (renamePos > insertPos)
          insertPos = renamePos + 1;
      }

      // insertPos is never past skip, because every command before the appended block has a lower
      // index. Removing the block first therefore leaves insertPos valid.
      Commands.RemoveRange(skip, movedStatements.Count);
      Commands.InsertRange(insertPos, movedStatements);

      // The rebuilt table already matches the model, so the original per-column, rename, drop and
      // index statements are discarded.
      info.DependentOperations.ForEach(RemoveCommand);
      info.ColumnOperations.ForEach(RemoveCommand);
      info.ColumnRenames.ForEach(RemoveCommand);
      info.ColumnDrops.ForEach(RemoveCommand);
      info.Indexes.ForEach(RemoveCommand);
    }

    private void SwitchForeignKeys(bool on)
    {
      RawSqlStatement statement = Statements.CreateRawSqlStatement();
      // SQLite ignores this pragma inside a transaction.
      statement.SuppressTransaction(true);
      if (on)
        statement.Sql = "PRAGMA foreign_keys = 1";
      else
        statement.Sql = "PRAGMA foreign_keys = 0";
      Commands.Add(statement);
    }

    private void RemoveRedundantForeignKeySwitches()
    {
      bool prevOff = false;
      // Walking backwards, prevOff tells whether the statement right after idx turns foreign keys
      // off. An "on" directly followed by an "off" happens between back-to-back rebuilds with no
      // trailing indexes, and both are removed so enforcement simply stays off.
      for (int idx = Commands.Count - 1; idx >= 0; --idx)
      {
        bool off = false;
        if (Commands[idx] is RawSqlStatement statement)
        {
          off = (statement.Sql == "PRAGMA foreign_keys = 0");

          // RemoveRange(idx, 2) drops this statement and the one after it, so idx must not be the
          // last index; prevOff can only be true when a later statement exists.
          if (statement.Sql == "PRAGMA foreign_keys = 1" && prevOff)
            Commands.RemoveRange(idx, 2);
        }
        prevOff = off;
      }
    }

    #endregion


    #region Utility methods

    protected override string EscapeIdentifier(string name)
    {
      return SqlNameHelper.QuoteIdentifier(name);
    }

    protected override string EscapeTableIdentifier(string name)
    {
      // Unquotes rather than quotes; GenerateCreateTable relies on this to compare bare column
      // names.
      return SqlNameHelper.UnquoteName(name);
    }

    protected override LiteralGenerator CreateLiteralGenerator()
    {
      return new SqliteLiteralFormatter(Manifest);
    }

    protected override OptionsBase CreateGeneratorSettings()
    {
      return SQLiteDialect.Instance;
    }

    protected override DbObjectFactory CreateBuilderFactory()
    {
      return SQLiteObjectFactory.Instance;
    }

    protected override DbActionFactory CreateStatementFactory()
    {
      return SQLiteDbActionFactory.Instance;
    }

    protected override IdentifierLengthValidator CreateIdentifierLengthValidator()
    {
      // No identifier length validator is supplied for SQLite.
      return null;
    }

    private SQLiteProviderManifest Manifest
    {
      // The generator options are expected to be the SQLite provider manifest; the cast throws
      // otherwise.
      get { return (SQLiteProviderManifest)Options; }
    }

    /// <summary>
    /// Decides which statements force a table rebuild. It must stay in step with the switch in
    /// FindTableRebuilds.
    /// </summary>
    private bool RequiresTableRebuild(SqlActionBase statement)
    {
      switch (statement.Target)
      {
        case ActionTarget.AlterColumn:
          return true;
        case ActionTarget.RenameColumn:
          return !Manifest.SupportsRenameColumn;
        case ActionTarget.DropColumn:
          return !Manifest.SupportsDropColumn;
        case ActionTarget.AddForeignKey:
        case ActionTarget.DropForeignKey:
        case ActionTarget.AddPrimaryKey:
        case ActionTarget.DropPrimaryKey:
          return true;
        default:
          return false;
      }
    }

    private int IndexOfCommand(SqlActionBase statement)
    {
      return Commands.IndexOf(statement);
    }

    /// <summary>
    /// The typed overloads let List.ForEach take a method group for each statement list in
    /// MoveTableRebuild.
    /// </summary>
    private void RemoveCommand(SqlActionBase statement)
    {
      Commands.Remove(statement);
    }

    private void RemoveCommand(AddColumnStatement statement)
    {
      Commands.Remove(statement);
    }

    private void RemoveCommand(RenameColumnStatement statement)
    {
      Commands.Remove(statement);
    }

    private void RemoveCommand(DropColumnStatement statement)
    {
      Commands.Remove(statement);
    }

    private void RemoveCommand(AddIndexStatement statement)
    {
      Commands.Remove(statement);
    }

    #endregion

    /// <summary>
    /// Per-table rebuild state gathered by FindTableRebuilds and read by the rebuild steps.
    /// TableName is the escaped current name, and TempTableName is the quoted name of the temporary
    /// table.
    /// </summary>
    private class TableRebuildInfo
    {
      public ITable Table;
      public string TableName;
      public string TempTableName;
      /// <summary>
      /// Statements that triggered the rebuild; their earliest position decides where the block is
      /// inserted.
      /// </summary>
      public List<SqlActionBase> DependentOperations;
      public List<AddColumnStatement> ColumnOperations;
      public List<RenameColumnStatement> ColumnRenames;
      public List<DropColumnStatement> ColumnDrops;
      public List<AddIndexStatement> Indexes;
      /// <summary>
      /// The rename of this table in the same migration, if any, which the rebuild block must
      /// follow.
      /// </summary>
      public RenameTableStatement RenameOperation;
    }
  }
}
