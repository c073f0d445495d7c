using System;
using System.Collections.Generic;

namespace Devart.Common.Entity
{
	/// <summary>
	/// Operation that alters one column; the visitor reads the new column options through Target().
	/// </summary>
	internal class ColumnReference : ColumnBase
	{
		private EntityOptions columnOptions;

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
		public static new ColumnReference Options()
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

		/// <summary>
		/// Hides the base Target(); callers holding a base-typed reference get the base member, not
		/// these options.
		/// </summary>
		public new EntityOptions Target()
		{
			return columnOptions;
		}

		/// <summary>
		/// Stores the reference as given; later changes to the passed object show up in the
		/// generated command.
		/// </summary>
		public new void Options(EntityOptions value)
		{
			columnOptions = value;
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
		public static new EmptyExpression Target()
		{
			return new EmptyExpression();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropColumn(this);
		}
	}
	/// <summary>
	/// Operation that renames a column; the new name is stored through ReferencedColumn(string) and
	/// read back through Target().
	/// </summary>
	internal class TextLiteral : ReferenceBase
	{
		private string newName;

		protected TextLiteral()
			: base(ActionTarget.RenameColumn)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static new TextLiteral ReferencedTable()
		{
			return new TextLiteral();
		}

		/// <summary>
		/// Returns null until ReferencedColumn(string) has been called.
		/// </summary>
		public new string Target()
		{
			return newName;
		}

		/// <summary>
		/// Hides the base member of the same name, so this sets the new name rather than a
		/// referenced column.
		/// </summary>
		public new void ReferencedColumn(string value)
		{
			newName = value;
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

		public new TableDefinition Target()
		{
			return table;
		}

		public void Target(TableDefinition value)
		{
			table = value;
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
		public new bool Target()
		{
			return flag;
		}

		public void Target(bool value)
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
		public static new NullLiteral Target()
		{
			return new NullLiteral();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitRenameTable(this);
		}
	}
	/// <summary>
	/// Operation that moves a table to another schema; the schema name is stored through
	/// ReferencedColumn(string).
	/// </summary>
	internal class ParameterName2 : ReferenceBase
	{
		private string newSchema;

		protected ParameterName2()
			: base(ActionTarget.MoveTable)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static new ParameterName2 ReferencedTable()
		{
			return new ParameterName2();
		}

		/// <summary>
		/// Returns the destination schema, or null if none was set.
		/// </summary>
		public new string Target()
		{
			return newSchema;
		}

		public new void ReferencedColumn(string value)
		{
			newSchema = value;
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

		public new ViewDefinition Target()
		{
			return definition;
		}

		public void Target(ViewDefinition value)
		{
			definition = value;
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
		public static new AliasedSource Target()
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
	/// Operation that adds a unique constraint described by an EntityDefinition.
	/// </summary>
	internal class WhereClause : SqlActionBase
	{
		private EntityDefinition entity;

		protected WhereClause()
			: base(ActionTarget.AddUniqueConstraint)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static WhereClause Create()
		{
			return new WhereClause();
		}

		public new EntityDefinition Target()
		{
			return entity;
		}

		public void Target(EntityDefinition value)
		{
			entity = value;
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAddUniqueConstraint(this);
		}
	}
	/// <summary>
	/// Operation that drops a unique constraint; the list holds names and stays null until
	/// Target(List) is called.
	/// </summary>
	internal class GroupByClause : TableScopedObject, INameMappings
	{
		private List<string> names;

		private string sourceName;

		private string targetName;

		private string prefix;

		protected GroupByClause()
			: base(ActionTarget.DropUniqueConstraint)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static new GroupByClause TableName()
		{
			return new GroupByClause();
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropUniqueConstraint(this);
		}

		public new List<string> Target()
		{
			return names;
		}

		/// <summary>
		/// Keeps the caller's list instance, so mutating it afterwards changes this operation.
		/// </summary>
		public void Target(List<string> value)
		{
			names = value;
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

		public new ConstraintDefinition Target()
		{
			return constraint;
		}

		public void Target(ConstraintDefinition value)
		{
			constraint = value;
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

		/// <summary>
		/// Here the TableName() overload returns the flag, not a table name; the name list is read
		/// through Target().
		/// </summary>
		public new bool TableName()
		{
			return flag;
		}

		public void TableName(bool value)
		{
			flag = value;
		}

		public new List<string> Target()
		{
			return names;
		}

		public void Target(List<string> value)
		{
			names = value;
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
	/// Operation that renames an index; the new name is stored through ReferencedColumn(string).
	/// </summary>
	internal class FunctionName : ReferenceBase
	{
		private string newName;

		protected FunctionName()
			: base(ActionTarget.RenameIndex)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static new FunctionName ReferencedTable()
		{
			return new FunctionName();
		}

		public new string Target()
		{
			return newName;
		}

		public new void ReferencedColumn(string value)
		{
			newName = value;
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitRenameIndex(this);
		}
	}
	/// <summary>
	/// Operation that creates a schema; IsAll and the name both have overloaded getter and setter
	/// forms.
	/// </summary>
	internal class DistinctOption : SchemaObject
	{
		private bool isAll;

		private string name;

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

		public new string Target()
		{
			return name;
		}

		/// <summary>
		/// Sets the value that Target() returns, hiding the base Name member.
		/// </summary>
		public new void Name(string value)
		{
			name = value;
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
		public static new CountStar Target()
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
		public static new Negation Target()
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
		public static new Conjunction Target()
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
		public static new Disjunction Target()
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

		public new bool Target()
		{
			return flag;
		}

		public void Target(bool value)
		{
			flag = value;
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitDropSequence(this);
		}
	}
	/// <summary>
	/// Operation tagged AlterTableSchema carrying a ParameterDefinition.
	/// </summary>
	internal class CaseExpression2 : SqlActionBase
	{
		private ParameterDefinition parameter;

		protected CaseExpression2()
			: base(ActionTarget.AlterTableSchema)
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.")]
		public static CaseExpression2 Create()
		{
			return new CaseExpression2();
		}

		public new ParameterDefinition Target()
		{
			return parameter;
		}

		public void Target(ParameterDefinition value)
		{
			parameter = value;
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
		public static new Wildcard Target()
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

		public string Limit()
		{
			return limit;
		}

		public void Limit(string value)
		{
			limit = value;
		}

		public new bool Target()
		{
			return flag;
		}

		public void Target(bool value)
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

		public new string Target()
		{
			return text;
		}

		public void Target(string value)
		{
			text = value;
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitIgnoredStatement(this);
		}
	}
	/// <summary>
	/// Lock operation holding a flat string array and a two-dimensional string array, both null
	/// until set.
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

		public string[] Values()
		{
			return values;
		}

		public void Values(string[] value)
		{
			values = value;
		}

		public new string[,] Target()
		{
			return matrix;
		}

		public void Target(string[,] value)
		{
			matrix = value;
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitLockTable(this);
		}
	}
	/// <summary>
	/// Unlock operation with separate left and right arrays; Target() returns the right matrix, not
	/// the left.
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

		public string[] LeftValues()
		{
			return leftValues;
		}

		public void LeftValues(string[] value)
		{
			leftValues = value;
		}

		public string[,] LeftMatrix()
		{
			return leftMatrix;
		}

		public void LeftMatrix(string[,] value)
		{
			leftMatrix = value;
		}

		public string[] RightValues()
		{
			return rightValues;
		}

		public void RightValues(string[] value)
		{
			rightValues = value;
		}

		public new string[,] Target()
		{
			return rightMatrix;
		}

		public void Target(string[,] value)
		{
			rightMatrix = value;
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitUnlockTable(this);
		}
	}
	/// <summary>
	/// Analyze operation holding the same array pair shape as the lock operation.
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

		public string[] Values()
		{
			return values;
		}

		public void Values(string[] value)
		{
			values = value;
		}

		public new string[,] Target()
		{
			return matrix;
		}

		public void Target(string[,] value)
		{
			matrix = value;
		}

		public override void Visit(DdlStatementVisitor visitor)
		{
			visitor.VisitAnalyzeTable(this);
		}
	}
}
