/*
 * Turns a list of migration actions into SQL commands by acting as the visitor that each action
 * calls back. ExecuteActions builds a fresh SqlBuilder and MigrationScriptBuilder, then lets every
 * action dispatch to its Visit method. That method writes text into Writer and usually finishes
 * with EndStatement, which hands the built command to Result and resets Writer for the next one.
 * The base class writes generic DDL and DML. Subclasses supply the dialect keywords, the result
 * object and index renaming, and may override any Write or Get hook. Sequence and trigger visits
 * throw NotSupportedException here.
 */
namespace Devart.Common.Entity {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Data.Common;
    using System.Globalization;

    internal abstract class SqlMigrationWriter : DdlStatementVisitor {
        protected ProviderVersionBase manifest;

        public SqlMigrationWriter(ProviderVersionBase manifest) {
            this.manifest = manifest;
        }

        /// <summary>
        /// Runs at the start of every ExecuteActions call, so a writer reused for several lists
        /// starts each one with an empty builder and a new result.
        /// </summary>
        private void Initialize() {
            this.Writer = CreateWriter();
            this.Result = this.CreateResult();
        }

        /// <summary>
        /// Actions are visited in list order. Each statement that reaches EndStatement becomes a
        /// separate command in the returned result.
        /// </summary>
        internal MigrationScriptBuilder ExecuteActions(List<SqlActionBase> actions) {
            this.Initialize();
            if (actions == null) {
                throw new ArgumentNullException("actions");
            }
            foreach (SqlActionBase action in actions) {
                action.Visit(this);
            }
            return this.Result;
        }

        /// <summary>
        /// SuppressTransaction is set on the current build before EndStatement passes that build to
        /// Result, so the flag travels with this raw statement's command.
        /// </summary>
        public override void VisitRawSql(RawSqlStatement action) {
            this.Writer.Append(action.Sql);
            this.Writer.Build.SuppressTransaction = action.SuppressTransaction();
            this.EndStatement();
        }

        /// <summary>
        /// There is no EndStatement here, so the comment line stays in Writer and becomes the start
        /// of the next statement's command.
        /// </summary>
        public override void VisitComment(CommentStatement action) {
            this.Writer.AppendLine(action.Text);
        }

        public override void VisitCreateSchema(CreateSchemaStatement action) {
            this.WriteCreateSchema(action.Name);
            this.EndStatement();
        }

        /// <summary>
        /// The name is appended exactly as passed, so any quoting it needs must already be part of
        /// it.
        /// </summary>
        protected virtual void WriteCreateSchema(string name) {
            this.Writer.Append(this.GetCreateSchemaKeyword());
            this.Writer.AppendChar(' ');
            this.Writer.Append(name);
        }

        /// <summary>
        /// Takes the schema name from ObjectName, unlike VisitCreateSchema, which reads Name.
        /// </summary>
        public override void VisitDropSchema(DropSchemaStatement action) {
            this.WriteDropSchema(action.ObjectName);
            this.EndStatement();
        }

        protected virtual void WriteDropSchema(string name) {
            this.Writer.Append(this.GetDropSchemaKeyword());
            this.Writer.AppendChar(' ');
            this.Writer.Append(name);
        }

        protected abstract string GetCreateSchemaKeyword();

        protected abstract string GetDropSchemaKeyword();

        public override void VisitCreateTable(CreateTableStatement action) {
            this.WriteCreateTable(action);
            this.EndStatement();
        }

        public override void VisitDropTable(DropTableStatement action) {
            this.WriteDropTable(action);
            this.EndStatement();
        }

        public override void VisitRenameTable(RenameTableStatement action) {
            this.WriteRenameTable(action);
            this.EndStatement();
        }

        public override void VisitMoveTable(MoveTableStatement action) {
            this.WriteMoveTable(action);
            this.EndStatement();
        }

        /// <summary>
        /// Every column except the last is followed by a comma. The primary key, foreign keys and
        /// unique constraints each write their own leading comma and indent, so the list stays well
        /// formed whichever parts exist. Example: columns Id integer and Name text plus key Id give
        /// the header, then Id integer NOT NULL, Name text NULL and PRIMARY KEY (Id) on separate
        /// indented lines. A closing parenthesis on a new line and GetTableOptions follow.
        /// </summary>
        protected virtual void WriteCreateTable(CreateTableStatement action) {
            TableDefinition table = action.Table;
            this.WriteCreateTableHeader(table);
            this.Writer.Append(" ( ");
            for (int i = 0; i < table.Columns.Count; i++) {
                TableColumn column = table.Columns[i];
                this.Writer.AppendNewLine();
                this.Writer.Append("  ");
                this.WriteColumnDefinition(column);
                if (i < (table.Columns.Count - 1)) {
                    this.Writer.Append(",");
                }
            }
            if (table.Key != null) {
                this.WriteAdditionalPrimaryKey(table.Key);
            }
            if (table.ForeignKeys != null) {
                this.WriteInlineForeignKeys(table);
            }
            if (table.UniqueConstraints != null) {
                this.WriteInlineUniqueConstraints(table);
            }
            this.Writer.AppendNewLine();
            this.Writer.Append(")");
            // Table options are appended right after the closing parenthesis, so an override that
            // returns options must supply its own leading space.
            this.Writer.Append(this.GetTableOptions(action));
        }

        protected virtual void WriteCreateTableHeader(TableDefinition table) {
            this.Writer.Append(this.GetCreateTableKeyword());
            this.Writer.Append(" ");
            // The table is read as NamedBase to reach Identifier, which is appended as is.
            this.Writer.Append(((NamedBase)table).Identifier);
        }

        protected virtual void WriteDropTable(DropTableStatement action) {
            this.Writer.Append(this.GetDropTableKeyword(action));
            this.Writer.Append(" ");
            this.Writer.Append(action.ObjectName);
        }

        protected virtual string GetCreateTableKeyword() {
            return "CREATE TABLE";
        }

        protected virtual string GetDropTableKeyword(DropTableStatement action) {
            return "DROP TABLE";
        }
        
        protected virtual void WriteRenameTable(RenameTableStatement action) {
            this.WriteAlterTableStart(action.OldName);
            this.Writer.Append(" RENAME TO ");
            this.Writer.Append(action.NewName);
        }

        /// <summary>
        /// The base dialect rejects table moves; a subclass must override this to write one.
        /// </summary>
        protected virtual void WriteMoveTable(MoveTableStatement action) {
            throw new NotSupportedException("MoveTableOperation is not supported.");
        }

        protected virtual string GetTableOptions(CreateTableStatement action) {
            return string.Empty;
        }

        /// <summary>
        /// The table name is written with AppendLine, and each caller appends the rest of its
        /// clause right after. WriteAddPrimaryKey starts with a space, while the column visitors
        /// rely on their keyword text.
        /// </summary>
        protected void WriteAlterTableStart(string tableName) {
            this.Writer.Append("ALTER TABLE ");
            this.Writer.AppendLine(tableName);
        }

        /// <summary>
        /// Nothing is written between GetAddColumnKeyword and the column identifier, so any
        /// separating space must be part of the keyword. The same holds for the alter and drop
        /// column keywords.
        /// </summary>
        public override void VisitAddColumn(AddColumnStatement action) {
            this.WriteAlterTableStart(action.TableName);
            this.Writer.Append(this.GetAddColumnKeyword());
            this.WriteColumnDefinition(action.Options);
            this.EndStatement();
        }

        protected abstract string GetAddColumnKeyword();

        public override void VisitAlterColumn(AlterColumnStatement action) {
            this.WriteAlterTableStart(action.TableName);
            this.Writer.Append(this.GetAlterColumnKeyword());
            this.WriteColumnDefinition(action.Options);
            this.EndStatement();
        }
        
        protected abstract string GetAlterColumnKeyword();

        public override void VisitRenameColumn(RenameColumnStatement action) {
            this.WriteAlterTableStart(action.TableName);
            this.Writer.Append("RENAME COLUMN ");
            this.Writer.Append(action.OldName);
            this.Writer.Append(" TO ");
            this.Writer.Append(action.NewName);
            this.EndStatement();
        }

        public override void VisitDropColumn(DropColumnStatement action) {
            this.WriteAlterTableStart(action.TableName);
            this.Writer.Append(this.GetDropColumnKeyword());
            this.Writer.Append(action.ObjectName);
            this.EndStatement();
        }

        protected abstract string GetDropColumnKeyword();

        /// <summary>
        /// The clauses appear in this order: identifier, StoreType, optional collation, optional
        /// DEFAULT, nullability, then an inline check when checks are enabled.
        /// </summary>
        protected virtual void WriteColumnDefinition(TableColumn column) {
            this.Writer.Append(column.Identifier);
            this.Writer.Append(" ");
            this.Writer.Append(column.StoreType);
            string collation = this.GetColumnCollation(column);
            if (!string.IsNullOrEmpty(collation)) {
                this.Writer.Append(" ");
                this.Writer.Append(collation);
            }
            // Only null omits the DEFAULT clause; any non-null text, even an empty one, is written
            // after DEFAULT.
            if (column.DefaultSql != null) {
                this.Writer.Append(" DEFAULT ");
                this.Writer.Append(column.DefaultSql);
            }
            this.WriteColumnNullability(column);
            this.WriteCheckConstraint(column, true);
        }

        /// <summary>
        /// Example: a non-nullable column with NotNullConstraintName nn_id gets CONSTRAINT nn_id
        /// NOT NULL. A nullable column gets just NULL, and any constraint name it has is ignored.
        /// </summary>
        protected void WriteColumnNullability(TableColumn column) {
            this.Writer.Append(" ");
            if (!column.IsNullable && !string.IsNullOrEmpty(column.NotNullConstraintName)) {
                this.Writer.Append("CONSTRAINT ");
                this.Writer.Append(column.NotNullConstraintName);
                this.Writer.Append(" ");
            }
            this.Writer.Append(this.GetNullability(column.IsNullable));
        }

        /// <summary>
        /// Inline checks are written only when ShouldWriteChecks is true. A standalone call (inline
        /// false) always writes the check and gets no leading space. A full expression in CheckExpression
        /// takes precedence over the identifier and CheckCondition.
        /// </summary>
        protected void WriteCheckConstraint(TableColumn column, bool inline) {
            if (inline && !ShouldWriteChecks) {
                return;
            }
            if (!string.IsNullOrEmpty(column.CheckExpression) || !string.IsNullOrEmpty(column.CheckCondition)) {
                if (inline) {
                    this.Writer.Append(" ");
                }
                if (!string.IsNullOrEmpty(column.CheckConstraintName)) {
                    this.Writer.Append("CONSTRAINT ");
                    this.Writer.Append(column.CheckConstraintName);
                    this.Writer.Append(" ");
                }
                this.Writer.Append("CHECK (");
                if (!string.IsNullOrEmpty(column.CheckExpression)) {
                    this.Writer.Append(column.CheckExpression);
                } else {
                    this.Writer.Append(column.Identifier);
                    this.Writer.Append(" ");
                    this.Writer.Append(column.CheckCondition);
                }
                this.Writer.Append(")");
            }
        }

        /// <summary>
        /// The base dialect returns false, so WriteColumnDefinition writes no inline checks unless
        /// a subclass overrides this.
        /// </summary>
        protected virtual bool ShouldWriteChecks {
            get {
                return false;
            }
        }

        /// <summary>
        /// Every column list in keys, indexes and foreign keys passes through here, so
        /// ArgumentSeparator from the format options decides how names are separated.
        /// </summary>
        protected virtual string JoinNames(List<string> names) {
            return string.Join(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator, names);
        }

        /// <summary>
        /// Example: true gives NULL and false gives NOT NULL.
        /// </summary>
        protected virtual string GetNullability(bool nullable) {
            return (nullable ? "" : "NOT ") + "NULL";
        }

        protected virtual string GetColumnCollation(TableColumn column) {
            return string.Empty;
        }

        public override void VisitAddPrimaryKey(AddPrimaryKeyStatement action) {
            this.WriteAddPrimaryKey(action.PrimaryKey);
            this.EndStatement();
        }

        /// <summary>
        /// An empty column list throws InvalidOperationException before anything is written, so a
        /// failed call leaves Writer untouched.
        /// </summary>
        protected virtual void WriteAddPrimaryKey(PrimaryKeyDefinition key) {
            if (key.Names.Count == 0) {
                throw new InvalidOperationException();
            }
            this.WriteAlterTableStart(key.TableName);
            this.Writer.Append(" ADD ");
            this.WritePrimaryKeyClause(key);
        }

        /// <summary>
        /// Unlike WriteAddPrimaryKey, a key with no columns is skipped here without error, and no
        /// comma is written for it.
        /// </summary>
        protected virtual void WriteAdditionalPrimaryKey(PrimaryKeyDefinition key) {
            if (key.Names.Count > 0) {
                this.Writer.AppendLine(",");
                this.Writer.Append("  ");
                this.WritePrimaryKeyClause(key);
            }
        }

        /// <summary>
        /// Example: Identifier PK_T and names Id, Code give CONSTRAINT PK_T PRIMARY KEY
        /// (Id&lt;sep&gt;Code), where &lt;sep&gt; is ArgumentSeparator. An empty identifier leaves
        /// the key unnamed.
        /// </summary>
        protected virtual void WritePrimaryKeyClause(PrimaryKeyDefinition key) {
            if (!string.IsNullOrEmpty(key.Identifier)) {
                this.Writer.Append("CONSTRAINT ");
                this.Writer.Append(key.Identifier);
                this.Writer.Append(" ");
            }
            this.Writer.Append("PRIMARY KEY (");
            this.Writer.Append(this.JoinNames(key.Names));
            this.Writer.Append(")");
        }

        public override void VisitDropPrimaryKey(DropPrimaryKeyStatement action) {
            this.WriteDropConstraintClause(action);
            this.EndStatement();
        }

        /// <summary>
        /// The constraint name comes from the statement's ObjectName, and the DROP CONSTRAINT text
        /// is fixed here. Foreign key drops differ: they go through GetDropConstraintKeyword, which
        /// a subclass can change.
        /// </summary>
        protected virtual void WriteDropConstraintClause(DropPrimaryKeyStatement action) {
            this.WriteAlterTableStart(action.TableName);
            this.WriteDropConstraintName(action.ObjectName);
        }

        protected virtual void WriteDropConstraintName(string constraintName) {
            this.Writer.Append("DROP CONSTRAINT ");
            this.Writer.Append(constraintName);
        }

        public override void VisitAddIndex(AddIndexStatement action) {
            this.WriteCreateIndex(action.Index);
            this.EndStatement();
        }

        /// <summary>
        /// Example: a unique index IX_T_A on table T over A and B gives CREATE UNIQUE INDEX IX_T_A
        /// ON T (A&lt;sep&gt;B), where &lt;sep&gt; is ArgumentSeparator.
        /// </summary>
        protected virtual void WriteCreateIndex(IndexDefinition index) {
            this.Writer.Append("CREATE ");
            if (index.IsUnique) {
                this.Writer.Append("UNIQUE ");
            }
            this.Writer.Append("INDEX ");
            this.Writer.Append(((NamedBase)index).Identifier);
            this.Writer.Append(" ON ");
            this.Writer.Append(index.TableName);
            this.Writer.Append(" (");
            this.Writer.Append(this.JoinNames(index.Names));
            this.Writer.Append(")");
        }

        /// <summary>
        /// Each unique constraint is preceded by a comma and an indent, continuing the column list
        /// that WriteCreateTable still has open.
        /// </summary>
        private void WriteInlineUniqueConstraints(TableDefinition table) {
            foreach (IndexDefinition index in table.UniqueConstraints) {
                this.Writer.AppendLine(",");
                this.Writer.Append("  ");
                this.WriteInlineUniqueIndex(index);
            }
        }

        /// <summary>
        /// Inline unique constraints are written without a name. A non-unique entry throws
        /// NotSupportedException when part of the CREATE TABLE text is already in Writer.
        /// </summary>
        protected virtual void WriteInlineUniqueIndex(IndexDefinition index) {
            if (!index.IsUnique) {
                throw new NotSupportedException("Inlined non-unique indices are not supported.");
            }
            this.Writer.Append("UNIQUE (");
            this.Writer.Append(this.JoinNames(index.Names));
            this.Writer.Append(")");
        }

        public override void VisitDropIndex(DropIndexStatement action) {
            this.WriteDropIndex(action);
            this.EndStatement();
        }

        protected virtual void WriteDropIndex(DropIndexStatement action) {
            this.Writer.Append("DROP INDEX ");
            this.Writer.Append(action.ObjectName);
        }

        public override void VisitRenameIndex(RenameIndexStatement action) {
            this.WriteRenameIndex(action);
            this.EndStatement();
        }

        protected abstract void WriteRenameIndex(RenameIndexStatement action);

        public override void VisitAddForeignKey(AddForeignKeyStatement action) {
            this.WriteAddForeignKey(action.ForeignKey);
            this.EndStatement();
        }

        /// <summary>
        /// Foreign keys are dropped by table and constraint name through WriteDropNamedConstraint.
        /// </summary>
        public override void VisitDropForeignKey(DropForeignKeyStatement action) {
            this.WriteDropNamedConstraint(action.TableName, action.ObjectName);
            this.EndStatement();
        }

        protected virtual void WriteDropNamedConstraint(string tableName, string constraintName) {
            this.WriteAlterTableStart(tableName);
            this.Writer.Append(this.GetDropConstraintKeyword());
            this.Writer.Append(" ");
            this.Writer.Append(constraintName);
        }

        protected virtual string GetDropConstraintKeyword() {
            return "DROP CONSTRAINT";
        }

        /// <summary>
        /// Writes the ALTER TABLE start itself rather than through WriteAlterTableStart. It then
        /// adds an indented ADD CONSTRAINT with the key's Identifier before the shared FOREIGN KEY
        /// clause.
        /// </summary>
        protected virtual void WriteAddForeignKey(ForeignKeyDefinition foreignKey) {
            this.Writer.Append("ALTER TABLE ");
            this.Writer.AppendLine(foreignKey.TableName);
            this.Writer.Append("  ADD CONSTRAINT ");
            this.Writer.Append(foreignKey.Identifier);
            this.Writer.Append(" ");
            this.WriteForeignKeyClause(foreignKey, false);
        }

        /// <summary>
        /// Called only when ForeignKeys is not null. Each key continues the open column list with a
        /// comma, an indent and an unnamed FOREIGN KEY clause.
        /// </summary>
        protected virtual void WriteInlineForeignKeys(TableDefinition table) {
            foreach (ForeignKeyDefinition foreignKey in table.ForeignKeys) {
                this.Writer.AppendLine(",");
                this.Writer.Append("  ");
                this.WriteForeignKeyClause(foreignKey, true);
            }
        }

        /// <summary>
        /// The ON DELETE and ON UPDATE clauses are written only when they are not None. They go
        /// on a new indented line, separated by a space when both are present.
        /// </summary>
        protected virtual void WriteForeignKeyClause(ForeignKeyDefinition foreignKey, bool inline) {
            // Example: Names OrderId, principal table Orders with column Id, OnDelete Cascade and
            // OnUpdate None give FOREIGN KEY (OrderId) REFERENCES Orders (Id), then a new line and
            // an indented ON DELETE CASCADE.
            this.Writer.Append("FOREIGN KEY (");
            this.Writer.Append(this.JoinNames(foreignKey.Names));
            this.Writer.Append(") ");
            this.Writer.Append("REFERENCES ");
            this.Writer.Append(foreignKey.PrincipalTable);
            this.Writer.Append(" (");
            this.Writer.Append(this.JoinNames(foreignKey.PrincipalColumns));
            this.Writer.Append(")");
            if ((foreignKey.OnDelete != ForeignKeyAction.None) || (foreignKey.OnUpdate != ForeignKeyAction.None)) {
                this.Writer.AppendNewLine();
                this.Writer.Append("  ");
            }
            if (foreignKey.OnDelete != ForeignKeyAction.None) {
                this.Writer.Append("ON DELETE ");
                this.Writer.Append(this.GetReferentialAction(foreignKey.OnDelete));
                if (foreignKey.OnUpdate != ForeignKeyAction.None) {
                    this.Writer.Append(" ");
                }
            }
            if (foreignKey.OnUpdate != ForeignKeyAction.None) {
                this.Writer.Append("ON UPDATE ");
                this.Writer.Append(this.GetReferentialAction(foreignKey.OnUpdate));
            }
        }

        /// <summary>
        /// Any value that is not mapped here, None included, throws. Callers check for None
        /// before calling.
        /// </summary>
        protected virtual string GetReferentialAction(ForeignKeyAction action) {
            switch (action) {
                case ForeignKeyAction.Cascade:
                    return "CASCADE";
                
                case ForeignKeyAction.NoAction:
                    return "NO ACTION";
                
                case ForeignKeyAction.Restrict:
                    return "RESTRICT";
                
                case ForeignKeyAction.SetNull:
                    return "SET NULL";
                
                case ForeignKeyAction.SetDefault:
                    return "SET DEFAULT";
                
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// The base class writes no sequences. A subclass that does must override this and can
        /// build on WriteCreateSequence.
        /// </summary>
        public override void VisitCreateSequence(CreateSequenceStatement action) {
            throw new NotSupportedException("CreateSequenceAction is not supported.");
        }

        /// <summary>
        /// Shares WriteSequenceBody with WriteAlterSequence, so both write the same options after
        /// their leading keyword.
        /// </summary>
        protected void WriteCreateSequence(SequenceDefinition sequence) {
            this.Writer.Append("CREATE ");
            this.WriteSequenceBody(sequence);
        }

        public override void VisitAlterSequence(AlterSequenceStatement action) {
            throw new NotSupportedException("AlterSequenceAction is not supported.");
        }

        protected void WriteAlterSequence(SequenceDefinition sequence) {
            this.Writer.Append("ALTER ");
            this.WriteSequenceBody(sequence);
        }

        private void WriteSequenceBody(SequenceDefinition sequence) {
            this.Writer.Append("SEQUENCE ");
            this.Writer.Append(((NamedBase)sequence).Identifier);
            // START WITH is written only for values above 1, and INCREMENT BY for values other than
            // 0 and 1, so a negative step is kept; the rest is left to the database's defaults.
            if (sequence.StartValue > 1) {
                this.Writer.Append((" START WITH " + sequence.StartValue.ToString(CultureInfo.InvariantCulture)));
            }
            // Example: StartValue 5 and CacheSize -1 give START WITH 5 INCREMENT BY -1, while
            // StartValue 1 and CacheSize 1 add nothing.
            if (sequence.CacheSize > 1 || sequence.CacheSize < 0) {
                this.Writer.Append((" INCREMENT BY " + sequence.CacheSize.ToString(CultureInfo.InvariantCulture)));
            }
            if (sequence.IsCyclic) {
                this.Writer.Append(" CYCLE");
            }
            // Bounds are written only when set, and they are formatted with the invariant culture
            // so the digits do not depend on the current locale.
            if (sequence.MinValue.HasValue) {
                this.Writer.Append(" MINVALUE ");
                this.Writer.Append(sequence.MinValue.Value.ToString(CultureInfo.InvariantCulture));
            }
            if (sequence.MaxValue.HasValue) {
                this.Writer.Append(" MAXVALUE ");
                this.Writer.Append(sequence.MaxValue.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public override void VisitRestartSequence(RestartSequenceStatement action) {
            throw new NotSupportedException("RestartSequenceAction is not supported.");
        }

        /// <summary>
        /// A start value of 1 or less writes a bare RESTART. Above that, the value is added: a
        /// start of 10 gives ALTER SEQUENCE S RESTART WITH 10.
        /// </summary>
        protected void WriteRestartSequence(SequenceDefinition sequence, bool restart) {
            this.Writer.Append("ALTER SEQUENCE ");
            this.Writer.Append(((NamedBase)sequence).Identifier);
            this.Writer.Append(" RESTART");
            if (sequence.StartValue > 1) {
                this.Writer.Append((" WITH " + sequence.StartValue.ToString(CultureInfo.InvariantCulture)));
            }
        }

        public override void VisitDropSequence(DropSequenceStatement action) {
            throw new NotSupportedException("DropSequenceAction is not supported.");
        }

        protected void WriteDropSequence(DropSequenceStatement action) {
            this.Writer.AppendFormat("DROP SEQUENCE {0}", new object[] { action.ObjectName });
        }

        /// <summary>
        /// The base class supports no triggers, so a dialect that needs them must override both
        /// trigger visits.
        /// </summary>
        public override void VisitCreateTrigger(CreateTriggerStatement action) {
            throw new NotSupportedException("CreateTriggerAction is not supported.");
        }

        public override void VisitDropTrigger(DropTriggerStatement action) {
            throw new NotSupportedException("DropTriggerAction is not supported.");
        }

        /// <summary>
        /// Writes one INSERT per row of the two-dimensional Values array. The column list is
        /// written only when there are column names, so the number of values per row has to match
        /// the table's columns.
        /// </summary>
        public override void VisitInsertData(InsertDataStatement action) {
            // Each row is closed with EndStatement, so a Values array of 2 rows by 3 columns
            // yields two separate INSERT commands with three values each.
            for (int row = 0; row < action.Values.GetLength(0); row++) {
                this.Writer.Append("INSERT INTO ").Append(action.ReferenceName);
                if ((action.Columns != null) && (action.Columns.Length != 0)) {
                    this.Writer.Append(" (");
                    bool first = true;
                    foreach (string column in action.Columns) {
                        if (first) {
                            first = false;
                        }
                        else {
                            this.Writer.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
                        }
                        this.Writer.Append(column);
                    }
                    this.Writer.Append(")");
                }
                this.Writer.Append(" VALUES (");
                for (int col = 0; col < action.Values.GetLength(1); col++) {
                    if (col > 0) {
                        this.Writer.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
                    }
                    // Values are appended verbatim, with no quoting or escaping, so each entry has
                    // to be a ready SQL literal.
                    string value = action.Values[row, col];
                    this.Writer.Append(value);
                }
                this.Writer.Append(")");
                this.EndStatement();
            }
        }

        /// <summary>
        /// Writes one UPDATE per row. Columns[col] names the column that Values[row,col] is assigned
        /// to, and KeyColumns/KeyValues give the key columns and values ANDed together in the
        /// WHERE clause.
        /// </summary>
        public override void VisitUpdateData(UpdateDataStatement action) {
            // Example: Columns Name, a Values row holding 'Bob', KeyColumns Id and a KeyValues row
            // holding 7 give UPDATE T SET Name<eq>'Bob' WHERE Id<eq>7, where <eq> is
            // EqualOperator.
            for (int row = 0; row < action.Values.GetLength(0); row++) {
                this.Writer.Append("UPDATE ").Append(action.ReferenceName);
                this.Writer.Append(" SET ");
                // Columns needs at least as many entries as Values has columns, and KeyValues
                // needs at least as many rows as Values, or the indexing throws
                // IndexOutOfRangeException.
                for (int col = 0; col < action.Values.GetLength(1); col++) {
                    if (col > 0) {
                        this.Writer.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
                    }
                    string column = action.Columns[col];
                    string value = action.Values[row, col];
                    this.Writer.Append(column).Append(ServiceRegistry.GetSqlFormatOptions().EqualOperator).Append(value);
                }
                this.Writer.Append(" WHERE ");
                for (int key = 0; key < action.KeyColumns.Length; key++) {
                    if (key > 0) {
                        this.Writer.Append(" AND ");
                    }
                    string keyColumn = action.KeyColumns[key];
                    string keyValue = action.KeyValues[row, key];
                    this.Writer.Append(keyColumn).Append(ServiceRegistry.GetSqlFormatOptions().EqualOperator).Append(keyValue);
                }
                this.EndStatement();
            }
        }

        /// <summary>
        /// Writes one DELETE per row, matching every key column in KeyColumns against that row's
        /// values. If KeyColumns is empty the output ends in a bare " WHERE ".
        /// </summary>
        public override void VisitDeleteData(DeleteDataStatement action) {
            // The row count of KeyValues sets how many DELETE commands are produced, and
            // EndStatement makes each one a separate command.
            for (int row = 0; row < action.KeyValues.GetLength(0); row++) {
                this.Writer.Append("DELETE FROM ").Append(action.ReferenceName);
                this.Writer.Append(" WHERE ");
                for (int key = 0; key < action.KeyColumns.Length; key++) {
                    if (key > 0) {
                        this.Writer.Append(" AND ");
                    }
                    string keyColumn = action.KeyColumns[key];
                    string keyValue = action.KeyValues[row, key];
                    this.Writer.Append(keyColumn).Append(ServiceRegistry.GetSqlFormatOptions().EqualOperator).Append(keyValue);
                }
                this.EndStatement();
            }
        }
        
        private bool inlineMode;

        internal bool InlineMode {
            get {
                return inlineMode;
            }
            set {
                inlineMode = value;
            }
        }
        
        /// <summary>
        /// Generates a stub for creation of queries.
        /// </summary>
        /// <returns>Generated query stub.</returns>
        protected virtual SqlBuilder CreateWriter() {
            return new SqlBuilder();
        }

        /// <summary>
        /// Sends the current query to the resulting collection.
        /// </summary>
        protected void EndStatement() {
            this.Result.AddCommand(this.Writer.Build);
            this.FlushWriter();
        }

        /// <summary>
        /// Dumps the query stub. Does not send the query itself.
        /// </summary>
        protected void FlushWriter() {
            this.Writer.Reset();
        }

        private SqlBuilder writer;

        /// <summary>
        /// Stays null until ExecuteActions has run, so calling a Visit method directly beforehand
        /// throws NullReferenceException.
        /// </summary>
        protected SqlBuilder Writer {
            get {
                return writer;
            }
            private set {
                writer = value;
            }
        }

        private MigrationScriptBuilder result;

        /// <summary>
        /// Only Initialize sets this, through CreateResult. ExecuteActions returns this same
        /// object, holding every command that EndStatement added.
        /// </summary>
        protected MigrationScriptBuilder Result {
            get {
                return result;
            }
            private set {
                result = value;
            }
        }

        protected abstract MigrationScriptBuilder CreateResult();
    }
}
