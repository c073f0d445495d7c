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
    public abstract void VisitAddPrimaryKey(JoinClause action);
    public abstract void VisitDropPrimaryKey(AliasedSource action);
    public abstract void VisitAddForeignKey(WhereClause action);
    public abstract void VisitDropForeignKey(GroupByClause action);
    public abstract void VisitAddIndex(HavingClause action);
    public abstract void VisitDropIndex(SelectStatement action);
    public abstract void VisitRenameIndex(FunctionName action);
    public abstract void VisitCreateSequence(Negation action);
    public abstract void VisitAlterSequence(Conjunction action);
    public abstract void VisitRestartSequence(Disjunction action);
    public abstract void VisitDropSequence(ParenthesizedExpression action);
    public abstract void VisitCreateTrigger(CaseExpression2 action);
    public abstract void VisitDropTrigger(Wildcard action);
    /// <summary>
    /// The raw SQL and comment statements are distinct from each other, but the validator
    /// handles both by doing nothing.
    /// </summary>
    public abstract void VisitRawSql(LimitClause action);
    public abstract void VisitComment(OffsetClause action);
    /// <summary>
    /// Insert, update and delete of data rows, on the table named by ReferenceName.
    /// </summary>
    public abstract void VisitInsertData(ArrayLiteral action);
    public abstract void VisitUpdateData(UnionStatement action);
    public abstract void VisitDeleteData(IntersectStatement action);

    protected DdlStatementVisitor()
    {
    }
  }
}
