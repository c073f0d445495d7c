/*
 * Models each schema change and each row-level data change as a small mutable object that a
 * DdlStatementVisitor processes. Every class passes its own ActionTarget tag to its base
 * constructor and overrides Visit to call the one visitor method named for it, so the visitor gets
 * the concrete type without testing or casting. Most classes hide their constructor and expose a
 * static Create, while RawSqlStatement and CommentStatement are built directly with new. The
 * objects hold only settable fields with no checks, so callers fill them after creation and Visit
 * hands over whatever they hold at that moment. Four drop operations also carry source, target and
 * prefix names through INameMappings.
 */
using System;
using System.Collections.Generic;

namespace Devart.Common.Entity
{
	/// <summary>
	/// Operation that alters one column; the visitor reads the column options through Options.
	/// </summary>
	internal class AlterColumnStatement : ColumnBase
	{
		/// <summary>
		/// Protected, so outside subclasses an instance comes only through the static Create below;
		/// the same pattern repeats in every factory-built class in this file.
		/// </summary>
		protected AlterColumnStatement()
			: base(ActionTarget.AlterColumn)
		{
		}

		/// <summary>
		/// Create only calls the protected constructor and sets nothing, so every field starts at
		/// its default; the Obsolete attribute marks direct calls so that instances come from
		/// DbActionFactory instead.
		/// </summary>
		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static AlterColumnStatement Create()
		{
			return new AlterColumnStatement();
		}

		/// <summary>
		/// Double dispatch: the runtime type selects this override, which calls VisitAlterColumn
		/// with this object, so the column options are read by the visitor rather than passed in.
		/// </summary>
		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAlterColumn(this);
		}
	}
	/// <summary>
	/// Drop of one column with no state of its own; whatever names the column and its table is
	/// inherited from TableScopedObject.
	/// </summary>
	internal class DropColumnStatement : TableScopedObject
	{
		protected DropColumnStatement()
			: base(ActionTarget.DropColumn)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static DropColumnStatement Create()
		{
			return new DropColumnStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropColumn(this);
		}
	}
	/// <summary>
	/// Operation that renames a column of the table named by TableName; OldName holds the
	/// old column name and NewName the new one.
	/// </summary>
	internal class RenameColumnStatement : ReferenceBase
	{
		private string tableName;

		protected RenameColumnStatement()
			: base(ActionTarget.RenameColumn)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static RenameColumnStatement Create()
		{
			return new RenameColumnStatement();
		}

		/// <summary>
		/// Null until set.
		/// </summary>
		public string TableName
		{
			get { return tableName; }
			set { tableName = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitRenameColumn(this);
		}
	}
	/// <summary>
	/// Carries the whole new table as a single TableDefinition rather than separate column fields.
	/// </summary>
	internal class CreateTableStatement : SqlActionBase
	{
		private TableDefinition table;

		protected CreateTableStatement()
			: base(ActionTarget.CreateTable)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static CreateTableStatement Create()
		{
			return new CreateTableStatement();
		}

		/// <summary>
		/// Null until set; Visit passes this statement, not the definition, so the visitor sees
		/// whatever Table holds when VisitCreateTable runs.
		/// </summary>
		public TableDefinition Table
		{
			get { return table; }
			set { table = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitCreateTable(this);
		}
	}
	/// <summary>
	/// Drop of a named table that adds an IfExists flag and the three INameMappings strings; the
	/// flag starts false and the strings start null.
	/// </summary>
	internal class DropTableStatement : NamedAction, INameMappings
	{
		private bool ifExists;

		private string sourceName;

		private string targetName;

		private string prefix;

		protected DropTableStatement()
			: base(ActionTarget.DropTable)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static DropTableStatement Create()
		{
			return new DropTableStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropTable(this);
		}

		/// <summary>
		/// The flag is read with IfExists() and written with IfExists(bool), an overload pair
		/// instead of a property; DropIndexStatement exposes its flag as a property, so code
		/// handling both must use the matching form.
		/// </summary>
		public bool IfExists()
		{
			return ifExists;
		}

		public void IfExists(bool value)
		{
			ifExists = value;
		}

		/// <summary>
		/// This and the target and prefix pairs below are plain field accessors for INameMappings;
		/// nothing here derives one name from another or rejects null or empty values.
		/// </summary>
		public string GetSourceName()
		{
			return sourceName;
		}

		public void SetSourceName(string value)
		{
			sourceName = value;
		}

		public string GetTargetName()
		{
			return targetName;
		}

		public void SetTargetName(string value)
		{
			targetName = value;
		}

		public string GetPrefix()
		{
			return prefix;
		}

		public void SetPrefix(string value)
		{
			prefix = value;
		}
	}
	/// <summary>
	/// Rename of a table with no fields of its own; unlike the column and index renames it has no
	/// TableName, so the inherited names are all the visitor receives.
	/// </summary>
	internal class RenameTableStatement : ReferenceBase
	{
		protected RenameTableStatement()
			: base(ActionTarget.RenameTable)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static RenameTableStatement Create()
		{
			return new RenameTableStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitRenameTable(this);
		}
	}
	/// <summary>
	/// Operation that moves the table named by TableName to another schema; OldName holds
	/// the old schema and NewName the new one.
	/// </summary>
	internal class MoveTableStatement : ReferenceBase
	{
		private string tableName;

		protected MoveTableStatement()
			: base(ActionTarget.MoveTable)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static MoveTableStatement Create()
		{
			return new MoveTableStatement();
		}

		/// <summary>
		/// Null until set.
		/// </summary>
		public string TableName
		{
			get { return tableName; }
			set { tableName = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitMoveTable(this);
		}
	}
	/// <summary>
	/// Operation tagged AddPrimaryKey whose payload is a PrimaryKeyDefinition; the visitor decides how
	/// that payload becomes a constraint.
	/// </summary>
	internal class AddPrimaryKeyStatement : SqlActionBase
	{
		private PrimaryKeyDefinition primaryKey;

		protected AddPrimaryKeyStatement()
			: base(ActionTarget.AddPrimaryKey)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static AddPrimaryKeyStatement Create()
		{
			return new AddPrimaryKeyStatement();
		}

		public PrimaryKeyDefinition PrimaryKey
		{
			get { return primaryKey; }
			set { primaryKey = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAddPrimaryKey(this);
		}
	}
	/// <summary>
	/// Operation that drops a primary key, with source, target and prefix names for INameMappings.
	/// </summary>
	internal class DropPrimaryKeyStatement : TableScopedObject, INameMappings
	{
		/// <summary>
		/// The same three INameMappings names as on DropTableStatement; each accessor pair below
		/// only reads or writes its own field.
		/// </summary>
		private string sourceName;

		private string targetName;

		private string prefix;

		protected DropPrimaryKeyStatement()
			: base(ActionTarget.DropPrimaryKey)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static DropPrimaryKeyStatement Create()
		{
			return new DropPrimaryKeyStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropPrimaryKey(this);
		}

		public string GetSourceName()
		{
			return sourceName;
		}

		public void SetSourceName(string value)
		{
			sourceName = value;
		}

		public string GetTargetName()
		{
			return targetName;
		}

		public void SetTargetName(string value)
		{
			targetName = value;
		}

		public string GetPrefix()
		{
			return prefix;
		}

		public void SetPrefix(string value)
		{
			prefix = value;
		}
	}
	/// <summary>
	/// Operation that adds a foreign key described by an ForeignKeyDefinition.
	/// </summary>
	internal class AddForeignKeyStatement : SqlActionBase
	{
		private ForeignKeyDefinition foreignKey;

		protected AddForeignKeyStatement()
			: base(ActionTarget.AddForeignKey)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static AddForeignKeyStatement Create()
		{
			return new AddForeignKeyStatement();
		}

		public ForeignKeyDefinition ForeignKey
		{
			get { return foreignKey; }
			set { foreignKey = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAddForeignKey(this);
		}
	}
	/// <summary>
	/// Operation that drops a foreign key; the column list stays null until Columns is set.
	/// </summary>
	internal class DropForeignKeyStatement : TableScopedObject, INameMappings
	{
		private List<string> columns;

		private string sourceName;

		private string targetName;

		private string prefix;

		protected DropForeignKeyStatement()
			: base(ActionTarget.DropForeignKey)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static DropForeignKeyStatement Create()
		{
			return new DropForeignKeyStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropForeignKey(this);
		}

		/// <summary>
		/// Returns the stored list itself, so a caller adding to the returned list changes this
		/// statement; assigning null puts it back in the unset state.
		/// </summary>
		public List<string> Columns
		{
			get { return columns; }
			set { columns = value; }
		}

		public string GetSourceName()
		{
			return sourceName;
		}

		public void SetSourceName(string value)
		{
			sourceName = value;
		}

		public string GetTargetName()
		{
			return targetName;
		}

		public void SetTargetName(string value)
		{
			targetName = value;
		}

		public string GetPrefix()
		{
			return prefix;
		}

		public void SetPrefix(string value)
		{
			prefix = value;
		}
	}
	/// <summary>
	/// Operation that adds an index described by an IndexDefinition.
	/// </summary>
	internal class AddIndexStatement : SqlActionBase
	{
		private IndexDefinition index;

		protected AddIndexStatement()
			: base(ActionTarget.AddIndex)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static AddIndexStatement Create()
		{
			return new AddIndexStatement();
		}

		public IndexDefinition Index
		{
			get { return index; }
			set { index = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAddIndex(this);
		}
	}
	/// <summary>
	/// Drop of an index carrying an IfExists property, an optional column list and the
	/// INameMappings names; all start as false or null.
	/// </summary>
	internal class DropIndexStatement : TableScopedObject, INameMappings
	{
		private bool ifExists;

		private List<string> columns;

		private string sourceName;

		private string targetName;

		private string prefix;

		protected DropIndexStatement()
			: base(ActionTarget.DropIndex)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static DropIndexStatement Create()
		{
			return new DropIndexStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropIndex(this);
		}

		/// <summary>
		/// A property here, where DropTableStatement and DropSequenceStatement use an IfExists()
		/// overload pair for the same kind of flag.
		/// </summary>
		public bool IfExists
		{
			get { return ifExists; }
			set { ifExists = value; }
		}

		/// <summary>
		/// Same sharing as DropForeignKeyStatement.Columns: the list is stored and returned by
		/// reference, not copied.
		/// </summary>
		public List<string> Columns
		{
			get { return columns; }
			set { columns = value; }
		}

		public string GetSourceName()
		{
			return sourceName;
		}

		public void SetSourceName(string value)
		{
			sourceName = value;
		}

		public string GetTargetName()
		{
			return targetName;
		}

		public void SetTargetName(string value)
		{
			targetName = value;
		}

		public string GetPrefix()
		{
			return prefix;
		}

		public void SetPrefix(string value)
		{
			prefix = value;
		}
	}
	/// <summary>
	/// Operation that renames an index on the table named by TableName; OldName holds the
	/// old index name and NewName the new one.
	/// </summary>
	internal class RenameIndexStatement : ReferenceBase
	{
		/// <summary>
		/// Starts null; the visitor gets the table name and both index names through this one
		/// object.
		/// </summary>
		private string tableName;

		protected RenameIndexStatement()
			: base(ActionTarget.RenameIndex)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static RenameIndexStatement Create()
		{
			return new RenameIndexStatement();
		}

		public string TableName
		{
			get { return tableName; }
			set { tableName = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitRenameIndex(this);
		}
	}
	/// <summary>
	/// Operation that creates a schema named by SchemaObject.Name; IsAll has getter and setter
	/// forms.
	/// </summary>
	internal class CreateSchemaStatement : SchemaObject
	{
		private bool isAll;

		protected CreateSchemaStatement()
			: base(ActionTarget.CreateSchema)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static CreateSchemaStatement Create()
		{
			return new CreateSchemaStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitCreateSchema(this);
		}

		public bool IsAll()
		{
			return isAll;
		}

		public void IsAll(bool value)
		{
			isAll = value;
		}
	}
	/// <summary>
	/// Drop of a schema with no options; unlike the table and sequence drops it carries no IfExists
	/// flag.
	/// </summary>
	internal class DropSchemaStatement : NamedAction
	{
		protected DropSchemaStatement()
			: base(ActionTarget.DropSchema)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static DropSchemaStatement Create()
		{
			return new DropSchemaStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropSchema(this);
		}
	}
	/// <summary>
	/// Create, alter and restart sequence operations have no state of their own and differ only
	/// by tag and visitor method.
	/// </summary>
	internal class CreateSequenceStatement : CommandItemBase
	{
		protected CreateSequenceStatement()
			: base(ActionTarget.CreateSequence)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static CreateSequenceStatement Create()
		{
			return new CreateSequenceStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitCreateSequence(this);
		}
	}
	internal class AlterSequenceStatement : CommandItemBase
	{
		protected AlterSequenceStatement()
			: base(ActionTarget.AlterSequence)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static AlterSequenceStatement Create()
		{
			return new AlterSequenceStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAlterSequence(this);
		}
	}
	internal class RestartSequenceStatement : CommandItemBase
	{
		protected RestartSequenceStatement()
			: base(ActionTarget.RestartSequence)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static RestartSequenceStatement Create()
		{
			return new RestartSequenceStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitRestartSequence(this);
		}
	}
	/// <summary>
	/// Drop of a sequence; the IfExists overload pair works as in DropTableStatement and starts
	/// false.
	/// </summary>
	internal class DropSequenceStatement : NamedAction
	{
		private bool ifExists;

		protected DropSequenceStatement()
			: base(ActionTarget.DropSequence)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static DropSequenceStatement Create()
		{
			return new DropSequenceStatement();
		}

		public bool IfExists()
		{
			return ifExists;
		}

		public void IfExists(bool value)
		{
			ifExists = value;
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropSequence(this);
		}
	}
	/// <summary>
	/// Operation tagged CreateTrigger carrying a TriggerDefinition.
	/// </summary>
	internal class CreateTriggerStatement : SqlActionBase
	{
		private TriggerDefinition trigger;

		protected CreateTriggerStatement()
			: base(ActionTarget.CreateTrigger)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static CreateTriggerStatement Create()
		{
			return new CreateTriggerStatement();
		}

		public TriggerDefinition Trigger
		{
			get { return trigger; }
			set { trigger = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitCreateTrigger(this);
		}
	}
	/// <summary>
	/// Drop of a trigger with no options of its own; only the inherited naming describes which
	/// trigger.
	/// </summary>
	internal class DropTriggerStatement : NamedAction
	{
		protected DropTriggerStatement()
			: base(ActionTarget.DropTrigger)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static DropTriggerStatement Create()
		{
			return new DropTriggerStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropTrigger(this);
		}
	}
	/// <summary>
	/// Sealed and publicly constructible, unlike the factory-built operations; it takes the
	/// RawSql tag.
	/// </summary>
	internal sealed class RawSqlStatement : SqlActionBase
	{
		private string sql;

		private bool suppressTransaction;

		public RawSqlStatement()
			: base(ActionTarget.RawSql)
		{
		}

		/// <summary>
		/// Handed to VisitRawSql as is; nothing here parses, trims or checks the text, so null or
		/// empty text reaches the visitor unchanged.
		/// </summary>
		public string Sql
		{
			get { return sql; }
			set { sql = value; }
		}

		/// <summary>
		/// SuppressTransaction() reads and SuppressTransaction(bool) writes the flag, which starts
		/// false; what the flag changes is left to the visitor.
		/// </summary>
		public bool SuppressTransaction()
		{
			return suppressTransaction;
		}

		public void SuppressTransaction(bool value)
		{
			suppressTransaction = value;
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitRawSql(this);
		}
	}
	/// <summary>
	/// Holds text tagged Comment; what happens to the text is up to VisitComment.
	/// </summary>
	internal sealed class CommentStatement : SqlActionBase
	{
		private string text;

		public CommentStatement()
			: base(ActionTarget.Comment)
		{
		}

		/// <summary>
		/// Null until set; null or empty text still reaches VisitComment unchanged.
		/// </summary>
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitComment(this);
		}
	}
	/// <summary>
	/// Insert operation: Columns names the columns and each row of the Values matrix is one row
	/// to insert; both stay null until set.
	/// </summary>
	internal class InsertDataStatement : NamedReferenceBase
	{
		private string[] columns;

		private string[,] values;

		protected InsertDataStatement()
			: base(ActionTarget.InsertData)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static InsertDataStatement Create()
		{
			return new InsertDataStatement();
		}

		public string[] Columns
		{
			get { return columns; }
			set { columns = value; }
		}

		/// <summary>
		/// Values[r, c] belongs to Columns[c]: with Columns {"Id","Name"} and Values
		/// {{"1","a"},{"2","b"}}, a 2 by 2 matrix, Values[1,1] is "b", the Name of the second row.
		/// Nothing here compares Values.GetLength(1) with Columns.Length.
		/// </summary>
		public string[,] Values
		{
			get { return values; }
			set { values = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitInsertData(this);
		}
	}
	/// <summary>
	/// Update operation: Columns and the Values matrix give the new values, KeyColumns and the
	/// KeyValues matrix the rows to update.
	/// </summary>
	internal class UpdateDataStatement : NamedReferenceBase
	{
		private string[] keyColumns;

		private string[,] keyValues;

		private string[] columns;

		private string[,] values;

		protected UpdateDataStatement()
			: base(ActionTarget.UpdateData)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static UpdateDataStatement Create()
		{
			return new UpdateDataStatement();
		}

		/// <summary>
		/// Each matrix is read by position: KeyValues[r, c] belongs to KeyColumns[c] and Values[r,
		/// c] to Columns[c]. With KeyColumns {"Id"}, KeyValues {{"7"}}, Columns {"Name"} and Values
		/// {{"x"}}, the single row pairs Id 7 with Name x. No array lengths are compared here.
		/// </summary>
		public string[] KeyColumns
		{
			get { return keyColumns; }
			set { keyColumns = value; }
		}

		public string[,] KeyValues
		{
			get { return keyValues; }
			set { keyValues = value; }
		}

		public string[] Columns
		{
			get { return columns; }
			set { columns = value; }
		}

		public string[,] Values
		{
			get { return values; }
			set { values = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitUpdateData(this);
		}
	}
	/// <summary>
	/// Delete operation: KeyColumns and each row of the KeyValues matrix pick one row to delete.
	/// </summary>
	internal class DeleteDataStatement : NamedReferenceBase
	{
		private string[] keyColumns;

		private string[,] keyValues;

		protected DeleteDataStatement()
			: base(ActionTarget.DeleteData)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static DeleteDataStatement Create()
		{
			return new DeleteDataStatement();
		}

		public string[] KeyColumns
		{
			get { return keyColumns; }
			set { keyColumns = value; }
		}

		/// <summary>
		/// With KeyColumns {"A","B"}, a KeyValues matrix of size [3,2] names three rows, each
		/// giving one value for A and one for B; a matrix of size [0,2] names no rows. The class
		/// compares no lengths.
		/// </summary>
		public string[,] KeyValues
		{
			get { return keyValues; }
			set { keyValues = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDeleteData(this);
		}
	}
}
