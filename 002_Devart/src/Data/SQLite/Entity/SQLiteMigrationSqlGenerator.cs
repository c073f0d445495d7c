/*
 * Turns migration statements into SQLite DDL text by overriding a general writer. Operations
 * SQLite cannot do throw NotSupportedException: altering columns, adding or dropping key
 * constraints, moving tables, renaming indexes and schema keywords. Renaming and dropping columns
 * first check the manifest's capability flags, then defer to the base writer. SQLite-specific
 * forms are written directly to Writer: spatial columns become a SELECT AddGeometryColumn call,
 * and tables with a non-default TableType become CREATE VIRTUAL TABLE. Columns and tables are cast
 * to SqliteColumn and SQLiteTableEntity, so they must be created as those types, as
 * SQLiteObjectFactory does.
 */
using System;
using System.Globalization;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  /// <summary>
  /// Writes migration DDL statements for SQLite.
  /// </summary>
  internal class SQLiteMigrationSqlGenerator : SqlMigrationWriter
  {
    #region Constants

    private const string RequiresEfCore3Message = " Entity Framework Core 3 or higher is required to run this Code-First Migration operation correctly.";
    private const string AddConstraintNotSupportedMessage = "SQLite does not support adding a constraint. Entity Framework Core 3 or higher is required to run this Code-First Migration operation correctly.";
    private const string DropConstraintNotSupportedMessage = "SQLite does not support dropping a constraint. Entity Framework Core 3 or higher is required to run this Code-First Migration operation correctly.";

    #endregion
    #region Constructors

    internal SQLiteMigrationSqlGenerator(SQLiteProviderManifest manifest)
      : base(manifest)
    {
    }

    #endregion
    #region Methods

    public override void VisitAddColumn(AddColumnStatement action)
    {
      // The cast requires the column to be a SqliteColumn; any other TableColumn throws
      // InvalidCastException. A spatial column skips the nullability check below.
      if (((SqliteColumn)action.Options).IsSpatial)
      {
        WriteAddGeometryColumn(action);
        return;
      }
      // A column that is NOT NULL and has no DefaultSql is rejected before anything is written for
      // it. A NOT NULL column with a default, or any nullable column, goes to the base writer.
      if (!action.Options.IsNullable && action.Options.DefaultSql == null)
        throw new NotSupportedException(string.Format("SQLite does not support adding a NOT NULL column ({0}.{1}) with the default value NULL.", action.TableName, action.Options.Identifier));
      base.VisitAddColumn(action);
    }

    public override void VisitAlterColumn(AlterColumnStatement action)
    {
      throw new NotSupportedException(string.Format("SQLite does not support altering a column ({0}.{1}).", action.TableName, action.Options.Identifier) + RequiresEfCore3Message);
    }

    public override void VisitRenameColumn(RenameColumnStatement action)
    {
      // The capability check comes before the base call, so an unsupported version throws before
      // this call writes anything.
      if (!Manifest.SupportsRenameColumn)
        throw new NotSupportedException(string.Format("SQLite {0} does not support renaming a column ({1}.{2}).", new object[] { Manifest.GetVersionString(), action.TableName, action.OldName, Manifest.GetVersionString() }) + " SQLite 3.25 or higher is required to run this DDL statement correctly.");
      base.VisitRenameColumn(action);
    }

    public override void VisitDropColumn(DropColumnStatement action)
    {
      if (!Manifest.SupportsDropColumn)
        throw new NotSupportedException(string.Format("SQLite {0} does not support dropping a column ({1}.{2}).", Manifest.GetVersionString(), action.TableName, action.ObjectName) + " SQLite 3.35 or higher is required to run this  DDL statement correctly.");
      base.VisitDropColumn(action);
    }

    protected override string GetAddColumnKeyword()
    {
      return "ADD ";
    }

    /// <summary>
    /// Altering is rejected here as well, so any path that asks for this keyword fails the same way
    /// as VisitAlterColumn.
    /// </summary>
    protected override string GetAlterColumnKeyword()
    {
      throw new NotSupportedException();
    }

    protected override string GetDropColumnKeyword()
    {
      return "DROP ";
    }

    protected override string GetCreateSchemaKeyword()
    {
      // SQLite has no schemas, so the schema statements have no keyword.
      throw new NotSupportedException();
    }

    protected override string GetDropSchemaKeyword()
    {
      throw new NotSupportedException();
    }

    protected override void WriteColumnDefinition(TableColumn column)
    {
      // The base writes the column definition first, so the COLLATE and REFERENCES clauses are
      // appended after it.
      base.WriteColumnDefinition(column);
      SqliteColumn sqliteColumn = (SqliteColumn)column;
      // A custom collation name takes precedence over the enum. A default enum value with no
      // custom name writes no COLLATE clause, and any other value writes the enum member's name in
      // upper case.
      if (!string.IsNullOrEmpty(sqliteColumn.CustomCollationName))
      {
        Writer.Append(" COLLATE ");
        Writer.Append(sqliteColumn.CustomCollationName);
      }
      else if (sqliteColumn.Collation != default(SQLiteCollation))
      {
        Writer.Append(" COLLATE ");
        Writer.Append(sqliteColumn.Collation.ToString().ToUpperInvariant());
      }
      // The column's own key is written as a bare REFERENCES clause, without the FOREIGN KEY
      // prefix used at table level.
      if (sqliteColumn.ForeignKey != null)
        WriteReferencesClause(sqliteColumn.ForeignKey);
    }

    /// <summary>
    /// For table Places, column Geo, Srid 4326 and StoreType POINT, this writes SELECT
    /// AddGeometryColumn('Places'&lt;sep&gt;'Geo'&lt;sep&gt;4326&lt;sep&gt;'POINT'&lt;sep&gt;'XY'),
    /// where &lt;sep&gt; is the configured argument separator. The SRID is formatted with the
    /// invariant culture, so it has no group separators.
    /// </summary>
    private void WriteAddGeometryColumn(AddColumnStatement action)
    {
      SqliteColumn column = (SqliteColumn)action.Options;
      Writer.Append("SELECT AddGeometryColumn('");
      Writer.Append(EscapeLiteral(action.TableName));
      Writer.Append("'");
      Writer.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      Writer.Append("'");
      Writer.Append(EscapeLiteral(column.Identifier));
      Writer.Append("'");
      Writer.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      Writer.Append(column.Srid.ToString(CultureInfo.InvariantCulture));
      Writer.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      Writer.Append("'");
      Writer.Append(EscapeLiteral(column.StoreType));
      Writer.Append("'");
      Writer.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      Writer.Append("'XY')");
      EndStatement();
    }

    private static string EscapeLiteral(string value)
    {
      // Doubles single quotes for use inside a quoted literal; for example, O'Brien becomes
      // O''Brien. A null value stays null.
      return value == null ? null : value.Replace("'", "''");
    }

    public override void VisitCreateTable(CreateTableStatement action)
    {
      SQLiteTableEntity table = (SQLiteTableEntity)action.Table;
      // The default TableType means an ordinary table written by the base writer. Any other value
      // means a virtual table.
      if (table.TableType == default(SQLiteTableType))
      {
        base.VisitCreateTable(action);
        return;
      }
      WriteCreateVirtualTable(table);
    }

    private void WriteCreateVirtualTable(SQLiteTableEntity table)
    {
      Writer.Append("CREATE VIRTUAL TABLE ");
      Writer.Append(((NamedBase)table).Identifier);
      Writer.Append(" USING ");
      SQLiteTableType tableType = table.TableType;
      // Only Fts3 and Fts4 are mapped. Any other non-default type throws InvalidOperationException
      // after the statement text has already been started.
      switch (tableType)
      {
        case SQLiteTableType.Fts3:
          Writer.Append("fts3");
          break;
        case SQLiteTableType.Fts4:
          Writer.Append("fts4");
          break;
        default:
          throw new InvalidOperationException();
      }
      Writer.Append("(");
      // Only the column names are listed, comma-separated and without types. For columns Title and
      // Body, with Fts4 and the Porter tokenizer, the result is CREATE VIRTUAL TABLE Docs USING
      // fts4(Title, Body, tokenize=porter).
      for (int i = 0; i < table.Columns.Count; i++)
      {
        TableColumn column = table.Columns[i];
        Writer.Append(column.Identifier);
        if (i < table.Columns.Count - 1)
          Writer.Append(", ");
      }
      // A default tokenizer value adds no tokenize option, which leaves the choice to SQLite.
      if (table.Tokenizer != default(SQLiteFtsTokenizer))
      {
        Writer.Append(", tokenize=");
        switch (table.Tokenizer)
        {
          case SQLiteFtsTokenizer.Simple:
            Writer.Append("simple");
            break;
          case SQLiteFtsTokenizer.Porter:
            Writer.Append("porter");
            break;
          default:
            throw new InvalidOperationException();
        }
      }
      Writer.Append(")");
      EndStatement();
    }

    public override void VisitMoveTable(MoveTableStatement action)
    {
      throw new NotSupportedException(string.Format("SQLite does not support moving a table ({0}) between databases.", action.TableName));
    }

    protected override string GetCreateTableKeyword()
    {
      // IF NOT EXISTS lets the create succeed when the table already exists.
      return "CREATE TABLE IF NOT EXISTS";
    }

    protected override string GetDropTableKeyword(DropTableStatement action)
    {
      // IF EXISTS lets the drop succeed when the table is missing.
      return "DROP TABLE IF EXISTS";
    }

    public override void VisitAddPrimaryKey(AddPrimaryKeyStatement action)
    {
      // SQLite's ALTER TABLE has no ADD CONSTRAINT. Keys can only be declared in CREATE TABLE,
      // through WriteForeignKeyClause and the column clauses.
      throw new NotSupportedException(AddConstraintNotSupportedMessage);
    }

    public override void VisitDropPrimaryKey(DropPrimaryKeyStatement action)
    {
      throw new NotSupportedException(DropConstraintNotSupportedMessage);
    }

    public override void VisitAddForeignKey(AddForeignKeyStatement action)
    {
      throw new NotSupportedException(AddConstraintNotSupportedMessage);
    }

    public override void VisitDropForeignKey(DropForeignKeyStatement action)
    {
      throw new NotSupportedException(DropConstraintNotSupportedMessage);
    }

    protected override void WriteForeignKeyClause(ForeignKeyDefinition foreignKey, bool isInline)
    {
      // Writes a table-level FOREIGN KEY (a, b) followed by the shared REFERENCES clause.
      Writer.Append("FOREIGN KEY (");
      Writer.Append(JoinNames(foreignKey.Names));
      Writer.Append(")");
      WriteReferencesClause(foreignKey);
    }

    private void WriteReferencesClause(ForeignKeyDefinition foreignKey)
    {
      // This clause is shared by the table-level key and the column-level key written in
      // WriteColumnDefinition. Only ON DELETE is written, mapped through GetReferentialAction.
      Writer.Append(" REFERENCES ");
      Writer.Append(foreignKey.PrincipalTable);
      Writer.Append(" (");
      Writer.Append(JoinNames(foreignKey.PrincipalColumns));
      Writer.Append(")");
      Writer.Append(" ON DELETE ");
      Writer.Append(GetReferentialAction(foreignKey.OnDelete));
    }

    protected override void WriteDropIndex(DropIndexStatement action)
    {
      // SQLite's DROP INDEX takes only the index name, so no table is written. IfExists adds IF
      // EXISTS before that name.
      Writer.Append("DROP INDEX ");
      if (action.IfExists)
        Writer.Append("IF EXISTS ");
      Writer.Append(action.ObjectName);
    }

    protected override void WriteRenameIndex(RenameIndexStatement action)
    {
      throw new NotSupportedException("Index renaming is not supported by SQLite. If you need to run this Code-First Migrations with SQLite, rewrite it so that there was deleting and creating of the necessary index instead of index renaming.");
    }

    protected override MigrationScriptBuilder CreateResult()
    {
      return new SQLiteProviderInfo(Manifest);
    }

    private SQLiteProviderManifest Manifest
    {
      // The constructor passes a SQLiteProviderManifest to the base, and this cast relies on that.
      get { return (SQLiteProviderManifest)manifest; }
    }

    #endregion
  }
}
