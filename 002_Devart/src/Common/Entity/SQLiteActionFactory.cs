using System;
using System.Collections.Generic;

namespace Devart.Common.Entity
{
	/// <summary>
	/// Operation that alters one column; the visitor reads the column options through Options.
	/// </summary>
	internal class ColumnReference : ColumnBase
	{
		/// <summary>
		/// Instances come only from the static factory method below, so the ActionTarget tag is
		/// fixed per class and always matches the visitor method it dispatches to.
		/// </summary>
		protected ColumnReference()
			: base(ActionTarget.AlterColumn)
		{
		}

		/// <summary>
		/// Marked obsolete only to steer callers to DbActionFactory; it still compiles and returns
		/// a fresh instance with no options set.
		/// </summary>
		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static ColumnReference Create()
		{
			return new ColumnReference();
		}

		/// <summary>
		/// Double dispatch: each operation picks its own visitor method, so adding an operation
		/// type needs a matching method on DdlStatementVisitor.
		/// </summary>
		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAlterColumn(this);
		}
	}
	/// <summary>
	/// Operation that drops one column; it carries nothing beyond what TableScopedObject holds.
	/// </summary>
	internal class EmptyExpression : TableScopedObject
	{
		protected EmptyExpression()
			: base(ActionTarget.DropColumn)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static EmptyExpression Create()
		{
			return new EmptyExpression();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropColumn(this);
		}
	}
	/// <summary>
	/// Operation that renames a column of the table named by TableName; ReferencedTable holds the
	/// old column name and ReferencedColumn the new one.
	/// </summary>
	internal class TextLiteral : ReferenceBase
	{
		private string tableName;

		protected TextLiteral()
			: base(ActionTarget.RenameColumn)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static TextLiteral Create()
		{
			return new TextLiteral();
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
	/// Operation that creates a table from a TableDefinition.
	/// </summary>
	internal class TableReference : SqlActionBase
	{
		private TableDefinition table;

		protected TableReference()
			: base(ActionTarget.CreateTable)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static TableReference Create()
		{
			return new TableReference();
		}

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
	/// Operation that drops a table, with a boolean option and source, target and prefix names for
	/// INameMappings.
	/// </summary>
	internal class SortSpecification : NamedAction, INameMappings
	{
		private bool flag;

		private string sourceName;

		private string targetName;

		private string prefix;

		protected SortSpecification()
			: base(ActionTarget.DropTable)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static SortSpecification Create()
		{
			return new SortSpecification();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropTable(this);
		}

		/// <summary>
		/// Defaults to false until set; its meaning is decided by VisitDropTable.
		/// </summary>
		public bool IfExists()
		{
			return flag;
		}

		public void IfExists(bool value)
		{
			flag = value;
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
	/// Operation that renames a table; it adds no state of its own, so any new name lives in
	/// ReferenceBase.
	/// </summary>
	internal class NullLiteral : ReferenceBase
	{
		protected NullLiteral()
			: base(ActionTarget.RenameTable)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static NullLiteral Create()
		{
			return new NullLiteral();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitRenameTable(this);
		}
	}
	/// <summary>
	/// Operation that moves the table named by TableName to another schema; ReferencedTable holds
	/// the old schema and ReferencedColumn the new one.
	/// </summary>
	internal class ParameterName2 : ReferenceBase
	{
		private string tableName;

		protected ParameterName2()
			: base(ActionTarget.MoveTable)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static ParameterName2 Create()
		{
			return new ParameterName2();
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
	/// Operation tagged AddConstraint whose payload is a ViewDefinition; the visitor decides how
	/// that payload becomes a constraint.
	/// </summary>
	internal class JoinClause : SqlActionBase
	{
		private ViewDefinition definition;

		protected JoinClause()
			: base(ActionTarget.AddConstraint)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static JoinClause Create()
		{
			return new JoinClause();
		}

		public ViewDefinition PrimaryKey
		{
			get { return definition; }
			set { definition = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAddConstraint(this);
		}
	}
	/// <summary>
	/// Operation that drops a constraint, with source, target and prefix names for INameMappings.
	/// </summary>
	internal class AliasedSource : TableScopedObject, INameMappings
	{
		private string sourceName;

		private string targetName;

		private string prefix;

		protected AliasedSource()
			: base(ActionTarget.DropConstraint)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static AliasedSource Create()
		{
			return new AliasedSource();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropConstraint(this);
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
	internal class WhereClause : SqlActionBase
	{
		private ForeignKeyDefinition entity;

		protected WhereClause()
			: base(ActionTarget.AddForeignKey)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static WhereClause Create()
		{
			return new WhereClause();
		}

		public ForeignKeyDefinition ForeignKey
		{
			get { return entity; }
			set { entity = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAddUniqueConstraint(this);
		}
	}
	/// <summary>
	/// Operation that drops a foreign key; the column list stays null until Columns is set.
	/// </summary>
	internal class GroupByClause : TableScopedObject, INameMappings
	{
		private List<string> names;

		private string sourceName;

		private string targetName;

		private string prefix;

		protected GroupByClause()
			: base(ActionTarget.DropForeignKey)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static GroupByClause Create()
		{
			return new GroupByClause();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropUniqueConstraint(this);
		}

		/// <summary>
		/// Keeps the caller's list instance, so mutating it afterwards changes this operation.
		/// </summary>
		public List<string> Columns
		{
			get { return names; }
			set { names = value; }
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
	/// Operation that adds an index described by a ConstraintDefinition.
	/// </summary>
	internal class HavingClause : SqlActionBase
	{
		private ConstraintDefinition constraint;

		protected HavingClause()
			: base(ActionTarget.AddIndex)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static HavingClause Create()
		{
			return new HavingClause();
		}

		public ConstraintDefinition Index
		{
			get { return constraint; }
			set { constraint = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAddIndex(this);
		}
	}
	/// <summary>
	/// Operation that drops an index, with a boolean option, a name list and INameMappings names.
	/// </summary>
	internal class SelectStatement : TableScopedObject, INameMappings
	{
		private bool flag;

		private List<string> names;

		private string sourceName;

		private string targetName;

		private string prefix;

		protected SelectStatement()
			: base(ActionTarget.DropIndex)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static SelectStatement Create()
		{
			return new SelectStatement();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropIndex(this);
		}

		public bool IfExists
		{
			get { return flag; }
			set { flag = value; }
		}

		public List<string> Columns
		{
			get { return names; }
			set { names = value; }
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
	/// Operation that renames an index on the table named by TableName; ReferencedTable holds the
	/// old index name and ReferencedColumn the new one.
	/// </summary>
	internal class FunctionName : ReferenceBase
	{
		private string tableName;

		protected FunctionName()
			: base(ActionTarget.RenameIndex)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static FunctionName Create()
		{
			return new FunctionName();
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
	internal class DistinctOption : SchemaObject
	{
		private bool isAll;

		protected DistinctOption()
			: base(ActionTarget.CreateSchema)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static DistinctOption Create()
		{
			return new DistinctOption();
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
	/// Operation that drops a schema, named through NamedAction.
	/// </summary>
	internal class CountStar : NamedAction
	{
		protected CountStar()
			: base(ActionTarget.DropSchema)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static CountStar Create()
		{
			return new CountStar();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropSchema(this);
		}
	}
	/// <summary>
	/// Create, alter and drop schema-element operations have no state of their own and differ only
	/// by tag and visitor method.
	/// </summary>
	internal class Negation : CommandItemBase
	{
		protected Negation()
			: base(ActionTarget.CreateSchemaElement)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static Negation Create()
		{
			return new Negation();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitCreateSchemaElement(this);
		}
	}
	internal class Conjunction : CommandItemBase
	{
		protected Conjunction()
			: base(ActionTarget.AlterSchemaElement)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static Conjunction Create()
		{
			return new Conjunction();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAlterSchemaElement(this);
		}
	}
	internal class Disjunction : CommandItemBase
	{
		protected Disjunction()
			: base(ActionTarget.DropSchemaElement)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static Disjunction Create()
		{
			return new Disjunction();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropSchemaElement(this);
		}
	}
	/// <summary>
	/// Operation that drops a sequence, with a boolean option that defaults to false.
	/// </summary>
	internal class ParenthesizedExpression : NamedAction
	{
		private bool flag;

		protected ParenthesizedExpression()
			: base(ActionTarget.DropSequence)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static ParenthesizedExpression Create()
		{
			return new ParenthesizedExpression();
		}

		public bool IfExists()
		{
			return flag;
		}

		public void IfExists(bool value)
		{
			flag = value;
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropSequence(this);
		}
	}
	/// <summary>
	/// Operation tagged AlterTableSchema carrying a TriggerDefinition.
	/// </summary>
	internal class CaseExpression2 : SqlActionBase
	{
		private TriggerDefinition parameter;

		protected CaseExpression2()
			: base(ActionTarget.AlterTableSchema)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static CaseExpression2 Create()
		{
			return new CaseExpression2();
		}

		public TriggerDefinition Trigger
		{
			get { return parameter; }
			set { parameter = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAlterTableSchema(this);
		}
	}
	/// <summary>
	/// Operation that drops a trigger, named through NamedAction.
	/// </summary>
	internal class Wildcard : NamedAction
	{
		protected Wildcard()
			: base(ActionTarget.DropTrigger)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static Wildcard Create()
		{
			return new Wildcard();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropTrigger(this);
		}
	}
	/// <summary>
	/// Sealed and publicly constructible, unlike the factory-built operations; it takes the
	/// NoOpStatement tag.
	/// </summary>
	internal sealed class LimitClause : SqlActionBase
	{
		private string limit;

		private bool flag;

		public LimitClause()
			: base(ActionTarget.NoOpStatement)
		{
		}

		public string Sql
		{
			get { return limit; }
			set { limit = value; }
		}

		public bool SuppressTransaction()
		{
			return flag;
		}

		public void SuppressTransaction(bool value)
		{
			flag = value;
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitNoOpStatement(this);
		}
	}
	/// <summary>
	/// Holds text tagged IgnoredStatement; what happens to the text is up to VisitIgnoredStatement.
	/// </summary>
	internal sealed class OffsetClause : SqlActionBase
	{
		private string text;

		public OffsetClause()
			: base(ActionTarget.IgnoredStatement)
		{
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitIgnoredStatement(this);
		}
	}
	/// <summary>
	/// Insert operation: Columns names the columns and each row of the Values matrix is one row
	/// to insert; both stay null until set.
	/// </summary>
	internal class ArrayLiteral : NamedReferenceBase
	{
		private string[] values;

		private string[,] matrix;

		protected ArrayLiteral()
			: base(ActionTarget.LockTable)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static ArrayLiteral Create()
		{
			return new ArrayLiteral();
		}

		public string[] Columns
		{
			get { return values; }
			set { values = value; }
		}

		public string[,] Values
		{
			get { return matrix; }
			set { matrix = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitLockTable(this);
		}
	}
	/// <summary>
	/// Update operation: Columns and the Values matrix give the new values, KeyColumns and the
	/// KeyValues matrix the rows to update.
	/// </summary>
	internal class UnionStatement : NamedReferenceBase
	{
		private string[] leftValues;

		private string[,] leftMatrix;

		private string[] rightValues;

		private string[,] rightMatrix;

		protected UnionStatement()
			: base(ActionTarget.UnlockTable)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static UnionStatement Create()
		{
			return new UnionStatement();
		}

		public string[] KeyColumns
		{
			get { return leftValues; }
			set { leftValues = value; }
		}

		public string[,] KeyValues
		{
			get { return leftMatrix; }
			set { leftMatrix = value; }
		}

		public string[] Columns
		{
			get { return rightValues; }
			set { rightValues = value; }
		}

		public string[,] Values
		{
			get { return rightMatrix; }
			set { rightMatrix = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitUnlockTable(this);
		}
	}
	/// <summary>
	/// Delete operation: KeyColumns and each row of the KeyValues matrix pick one row to delete.
	/// </summary>
	internal class IntersectStatement : NamedReferenceBase
	{
		private string[] values;

		private string[,] matrix;

		protected IntersectStatement()
			: base(ActionTarget.AnalyzeTable)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static IntersectStatement Create()
		{
			return new IntersectStatement();
		}

		public string[] KeyColumns
		{
			get { return values; }
			set { values = value; }
		}

		public string[,] KeyValues
		{
			get { return matrix; }
			set { matrix = value; }
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAnalyzeTable(this);
		}
	}
}
