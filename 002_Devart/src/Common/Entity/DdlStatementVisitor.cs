namespace Devart.Common.Entity
{
  /// <summary>
  /// One Visit method per migration operation kind. Each subclass decides what to emit, check or
  /// reject for every kind.
  /// </summary>
  internal abstract class DdlStatementVisitor
  {
    /// <summary>
    /// The parameter types identify the operation kind. Their names do not describe what the
    /// operation does.
    /// </summary>
    public abstract void VisitCreateSchema(DistinctOption action);
    public abstract void VisitDropSchema(CountStar action);
    public abstract void VisitCreateTable(TableReference action);
    public abstract void VisitDropTable(SortSpecification action);
    public abstract void VisitRenameTable(NullLiteral action);
    public abstract void VisitMoveTable(ParameterName2 action);
    public abstract void VisitAddColumn(DefaultDbAction action);
    public abstract void VisitAlterColumn(ColumnReference action);
    public abstract void VisitDropColumn(EmptyExpression action);
    public abstract void VisitRenameColumn(TextLiteral action);
    public abstract void VisitAddConstraint(JoinClause action);
    public abstract void VisitDropConstraint(AliasedSource action);
    public abstract void VisitAddUniqueConstraint(WhereClause action);
    public abstract void VisitDropUniqueConstraint(GroupByClause action);
    public abstract void VisitAddIndex(HavingClause action);
    public abstract void VisitDropIndex(SelectStatement action);
    public abstract void VisitRenameIndex(FunctionName action);
    public abstract void VisitCreateSchemaElement(Negation action);
    public abstract void VisitAlterSchemaElement(Conjunction action);
    public abstract void VisitDropSchemaElement(Disjunction action);
    public abstract void VisitDropSequence(ParenthesizedExpression action);
    public abstract void VisitAlterTableSchema(CaseExpression2 action);
    public abstract void VisitDropTrigger(Wildcard action);
    /// <summary>
    /// The no-op and ignored operation kinds are distinct from each other, but the validator
    /// handles both by doing nothing.
    /// </summary>
    public abstract void VisitNoOpStatement(LimitClause action);
    public abstract void VisitIgnoredStatement(OffsetClause action);
    /// <summary>
    /// Lock, unlock and analyze take only a table name.
    /// </summary>
    public abstract void VisitLockTable(ArrayLiteral action);
    public abstract void VisitUnlockTable(UnionStatement action);
    public abstract void VisitAnalyzeTable(IntersectStatement action);

    protected DdlStatementVisitor()
    {
    }
  }
}
