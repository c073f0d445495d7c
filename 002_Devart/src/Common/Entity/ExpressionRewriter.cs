/*
 * Rebuilds an Entity Framework Core SQL query tree from the bottom up. Each composite node visits
 * its children and passes the results to that node's Update method, while leaves such as columns,
 * constants, parameters, fragments and tables come back unchanged. Subclasses alter the output by
 * overriding single visits or the virtual hooks VisitPredicate, VisitJoinPredicate,
 * VisitMethodCall and the two Translate overloads. The same hooks are reached in two ways: through
 * VisitExtension when a custom node turns up during a normal walk, and through the explicit
 * IExpressionTranslator methods when called as a translator. Child visits of SqlExpression type go
 * through VisitAndConvert, which casts each result back to SqlExpression.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Abstract base for rewriting passes. It changes nothing by itself, so a subclass overrides only
  /// the nodes it rewrites and inherits the full walk for everything else.
  /// </summary>
  internal abstract class ExpressionRewriter : SqlExpressionVisitor,
    IExpressionTranslator
  {
    /// <summary>
    /// Columns are leaves and come back as the same instance, so the reference checks in
    /// VisitUpdate treat a column as unchanged unless a subclass overrides this.
    /// </summary>
    protected override Expression VisitColumn(ColumnExpression columnExpression)
    {
      return columnExpression;
    }

    protected override Expression VisitProjection(ProjectionExpression projectionExpression)
    {
      // Only the projected expression is visited; the alias is carried over by Update.
      SqlExpression expression = this.VisitAndConvert(projectionExpression.Expression);
      return projectionExpression.Update(expression);
    }

    protected override Expression VisitSqlConstant(SqlConstantExpression sqlConstantExpression)
    {
      return sqlConstantExpression;
    }

    protected override Expression VisitSqlParameter(SqlParameterExpression sqlParameterExpression)
    {
      return sqlParameterExpression;
    }

    protected override Expression VisitSqlFragment(SqlFragmentExpression sqlFragmentExpression)
    {
      return sqlFragmentExpression;
    }

    /// <summary>
    /// Only the ordered expression is rewritten; the ascending or descending flag is kept by
    /// Update.
    /// </summary>
    protected override Expression VisitOrdering(OrderingExpression orderingExpression)
    {
      SqlExpression expression = this.VisitAndConvert(orderingExpression.Expression);
      return orderingExpression.Update(expression);
    }

    protected override Expression VisitSqlUnary(SqlUnaryExpression sqlUnaryExpression)
    {
      SqlExpression operand = this.VisitAndConvert(sqlUnaryExpression.Operand);
      return sqlUnaryExpression.Update(operand);
    }

    protected override Expression VisitSqlBinary(SqlBinaryExpression sqlBinaryExpression)
    {
      SqlExpression left = this.VisitAndConvert(sqlBinaryExpression.Left);
      SqlExpression right = this.VisitAndConvert(sqlBinaryExpression.Right);
      return sqlBinaryExpression.Update(left, right);
    }

    protected override Expression VisitIn(InExpression inExpression)
    {
      SqlExpression item = this.VisitAndConvert(inExpression.Item);
      SelectExpression subquery = (SelectExpression)this.Visit(inExpression.Subquery);
      // VisitSqlParameter is called directly instead of through Visit, so a null ValuesParameter
      // passes straight back as null and a subclass override still sees the parameter.
      SqlParameterExpression valuesParameter = (SqlParameterExpression)this.VisitSqlParameter(inExpression.ValuesParameter);
      IReadOnlyList<SqlExpression> ret;
      // Values is null when the IN list comes from a subquery or a parameter; calling Select on
      // null would throw, so null is passed on as is.
      if (inExpression.Values != null)
      {
        ret = inExpression.Values.Select(value => this.VisitAndConvert(value)).ToList();
      }
      else
        ret = inExpression.Values;
      return inExpression.Update(item, subquery, ret, valuesParameter);
    }

    protected override Expression VisitLike(LikeExpression likeExpression)
    {
      SqlExpression match = this.VisitAndConvert(likeExpression.Match);
      SqlExpression pattern = this.VisitAndConvert(likeExpression.Pattern);
      // EscapeChar is often null; Visit returns null for a null input, so LIKE without ESCAPE
      // stays without one.
      SqlExpression escape = this.VisitAndConvert(likeExpression.EscapeChar);
      return likeExpression.Update(match, pattern, escape);
    }

    protected override Expression VisitCase(CaseExpression caseExpression)
    {
      // Operand is null for a searched CASE, and ElseResult may be null too; both pass through
      // Visit as null.
      SqlExpression operand = this.VisitAndConvert(caseExpression.Operand);
      // WHEN tests go through the VisitJoinPredicate hook, not VisitAndConvert, so a subclass that
      // rewrites join conditions applies the same rewrite to CASE conditions.
      var whenClauses = caseExpression.WhenClauses
        .Select(whenClause => new CaseWhenClause(VisitJoinPredicate(whenClause.Test), VisitAndConvert(whenClause.Result)))
        .ToList();
      SqlExpression elseResult = this.VisitAndConvert(caseExpression.ElseResult);
      return caseExpression.Update(operand, whenClauses, elseResult);
    }

    protected override Expression VisitSqlFunction(SqlFunctionExpression sqlFunctionExpression)
    {
      // Instance is null for functions that are not called on an object, and Visit then returns
      // null.
      SqlExpression sqlExpression = this.VisitAndConvert(sqlFunctionExpression.Instance);

      List<SqlExpression> argumentSqlExpressions = sqlFunctionExpression.Arguments.Select(argumentSqlExpression => this.VisitAndConvert(argumentSqlExpression)).ToList();
      return sqlFunctionExpression.Update(sqlExpression, argumentSqlExpressions);
    }

    protected override Expression VisitRowNumber(RowNumberExpression rowNumberExpression)
    {
      List<SqlExpression> partitionSqlExpressions = rowNumberExpression.Partitions.Select(partitionSqlExpression => this.VisitAndConvert(partitionSqlExpression)).ToList();
      // Each ordering is visited through Visit and cast back, so it dispatches to VisitOrdering or
      // to a subclass override of it.
      List<OrderingExpression> orderingExpressions = rowNumberExpression.Orderings.Select(ordering => (OrderingExpression)this.Visit(ordering)).ToList();
      return rowNumberExpression.Update(partitionSqlExpressions, orderingExpressions);
    }

    /// <summary>
    /// Hook for boolean conditions in JOIN ON clauses and CASE WHEN tests; by default it is a plain
    /// visit.
    /// </summary>
    protected virtual SqlExpression VisitJoinPredicate(SqlExpression predicate)
    {
      return this.VisitAndConvert(predicate);
    }

    /// <summary>
    /// Hook used only for the SELECT WHERE clause; HAVING goes through VisitAndConvert and does not
    /// reach this hook.
    /// </summary>
    protected virtual SqlExpression VisitPredicate(SqlExpression predicate)
    {
      return this.VisitAndConvert(predicate);
    }

    protected override Expression VisitSelect(SelectExpression selectExpression)
    {
      // Projections call VisitProjection directly, skipping dispatch through Visit, since each
      // entry is known to be a ProjectionExpression.
      List<ProjectionExpression> projections = selectExpression.Projection.Select(projection => (ProjectionExpression)this.VisitProjection(projection)).ToList();

      List<TableExpressionBase> tables = selectExpression.Tables.Select(table => (TableExpressionBase)this.Visit(table)).ToList();

      // The predicate is null for a query without WHERE, and the hook receives that null.
      SqlExpression predicate = this.VisitPredicate(selectExpression.Predicate);

      List<SqlExpression> groupBy = selectExpression.GroupBy.Select(groupingExpression => this.VisitAndConvert(groupingExpression)).ToList();

      SqlExpression having = this.VisitAndConvert(selectExpression.Having);

      List<OrderingExpression> orderings = selectExpression.Orderings.Select(ordering => (OrderingExpression)this.Visit(ordering)).ToList();

      // Limit and Offset are null when there is no paging, and they stay null.
      SqlExpression limit = this.VisitAndConvert(selectExpression.Limit);

      SqlExpression offset = this.VisitAndConvert(selectExpression.Offset);
      // Every visited part is handed to Update together; the parts are visited in projection,
      // table, where, group, having, order, limit, offset order.
      return selectExpression.Update(projections, tables, predicate, groupBy, having, orderings, limit, offset);
    }

    protected override Expression VisitScalarSubquery(ScalarSubqueryExpression scalarSubqueryExpression)
    {
      // The cast requires any override of VisitSelect to return a SelectExpression, or an
      // InvalidCastException is thrown.
      SelectExpression selectExpression = (SelectExpression)this.Visit(scalarSubqueryExpression.Subquery);
      return scalarSubqueryExpression.Update(selectExpression);
    }

    protected override Expression VisitExists(ExistsExpression existsExpression)
    {
      SelectExpression selectExpression = (SelectExpression)this.Visit(existsExpression.Subquery);
      return existsExpression.Update(selectExpression);
    }

    protected override Expression VisitTable(TableExpression tableExpression)
    {
      return tableExpression;
    }

    protected override Expression VisitFromSql(FromSqlExpression fromSqlExpression)
    {
      // Arguments is a single expression, not a list. The node is rebuilt only when the visit
      // returned a different instance; otherwise the original node is reused.
      Expression expression = this.Visit(fromSqlExpression.Arguments);
      return expression != fromSqlExpression.Arguments ? fromSqlExpression.Update(expression) : fromSqlExpression;
    }

    protected override Expression VisitInnerJoin(InnerJoinExpression innerJoinExpression)
    {
      TableExpressionBase tableExpressionBase = (TableExpressionBase)this.Visit(innerJoinExpression.Table);
      // The joined table is visited before its ON condition, and the condition goes through the
      // VisitJoinPredicate hook.
      SqlExpression predicate = this.VisitJoinPredicate(innerJoinExpression.JoinPredicate);
      return innerJoinExpression.Update(tableExpressionBase, predicate);
    }

    protected override Expression VisitLeftJoin(LeftJoinExpression leftJoinExpression)
    {
      TableExpressionBase tableExpressionBase = (TableExpressionBase)this.Visit(leftJoinExpression.Table);
      SqlExpression sqlExpression = this.VisitJoinPredicate(leftJoinExpression.JoinPredicate);
      return leftJoinExpression.Update(tableExpressionBase, sqlExpression);
    }

    protected override Expression VisitCrossJoin(CrossJoinExpression crossJoinExpression)
    {
      // Cross joins and APPLY forms have no ON condition, so only the table is visited.
      TableExpressionBase tableExpressionBase = (TableExpressionBase)this.Visit(crossJoinExpression.Table);
      return crossJoinExpression.Update(tableExpressionBase);
    }

    protected override Expression VisitCrossApply(CrossApplyExpression crossApplyExpression)
    {
      TableExpressionBase tableExpressionBase = (TableExpressionBase)this.Visit(crossApplyExpression.Table);
      return crossApplyExpression.Update(tableExpressionBase);
    }

    protected override Expression VisitOuterApply(OuterApplyExpression outerApplyExpression)
    {
      TableExpressionBase tableExpressionBase = (TableExpressionBase)this.Visit(outerApplyExpression.Table);
      return outerApplyExpression.Update(tableExpressionBase);
    }

    protected override Expression VisitUnion(UnionExpression unionExpression)
    {
      // The left source is visited before the right; both must come back as SelectExpression for
      // the casts to succeed.
      SelectExpression source1 = (SelectExpression)this.Visit(unionExpression.Source1);
      SelectExpression source2 = (SelectExpression)this.Visit(unionExpression.Source2);
      return unionExpression.Update(source1, source2);
    }

    protected override Expression VisitExcept(ExceptExpression exceptExpression)
    {
      SelectExpression source1 = (SelectExpression)this.Visit(exceptExpression.Source1);
      SelectExpression source2 = (SelectExpression)this.Visit(exceptExpression.Source2);
      return exceptExpression.Update(source1, source2);
    }

    protected override Expression VisitIntersect(IntersectExpression intersectExpression)
    {
      SelectExpression source1 = (SelectExpression)this.Visit(intersectExpression.Source1);
      SelectExpression source2 = (SelectExpression)this.Visit(intersectExpression.Source2);
      return intersectExpression.Update(source1, source2);
    }

    protected override Expression VisitCollate(CollateExpression collateExpression)
    {
      SqlExpression operand = this.VisitAndConvert(collateExpression.Operand);
      return collateExpression.Update(operand);
    }

    protected override Expression VisitDistinct(DistinctExpression distinctExpression)
    {
      SqlExpression operand = this.VisitAndConvert(distinctExpression.Operand);
      return distinctExpression.Update(operand);
    }

    protected override Expression VisitTableValuedFunction(
      TableValuedFunctionExpression tableValuedFunctionExpression)
    {
      // Arguments are rewritten into a new read-only collection even if none changed.
      ReadOnlyCollection<SqlExpression> arguments = tableValuedFunctionExpression.Arguments.Select(argument => this.VisitAndConvert(argument)).ToList().AsReadOnly();

      return tableValuedFunctionExpression.Update(arguments);
    }

    protected override Expression VisitUpdate(UpdateExpression updateExpression)
    {
      // VisitSelect is called directly, so the inner SELECT bypasses Visit dispatch but still runs
      // the full select walk.
      SelectExpression selectExpression = (SelectExpression)this.VisitSelect(updateExpression.SelectExpression);
      // The original setter list is kept when nothing changed. For example, with two setters where
      // only the second value is rewritten, changed becomes true and the new list holds the
      // original first setter and a new second one.
      bool changed = false;
      List<ColumnValueSetter> columnValueSetterList = new List<ColumnValueSetter>(updateExpression.ColumnValueSetters.Count);
      foreach (ColumnValueSetter columnValueSetter in updateExpression.ColumnValueSetters)
      {
        // VisitColumn is called directly; an override must return a ColumnExpression for the cast
        // to hold.
        ColumnExpression columnExpression = (ColumnExpression)this.VisitColumn(columnValueSetter.Column);
        SqlExpression expression = this.VisitAndConvert(columnValueSetter.Value);
        // Reference comparison: a setter is rebuilt only when its column or value visit returned a
        // different instance.
        if (columnExpression != columnValueSetter.Column || expression != columnValueSetter.Value)
        {
          columnValueSetterList.Add(new ColumnValueSetter(columnExpression, expression));
          changed = true;
        }
        else
          columnValueSetterList.Add(columnValueSetter);
      }
      IReadOnlyList<ColumnValueSetter> ret;
      if (!changed)
      {
        ret = updateExpression.ColumnValueSetters;
      }
      else
      {
        ret = columnValueSetterList.AsReadOnly();
      }
      return updateExpression.Update(selectExpression, ret);
    }

    protected override Expression VisitDelete(DeleteExpression deleteExpression)
    {
      // A DELETE is rewritten by rewriting its underlying SELECT.
      SelectExpression selectExpression = (SelectExpression) this.VisitSelect(deleteExpression.SelectExpression);
      return deleteExpression.Update(selectExpression);
    }

    protected override Expression VisitJsonScalar(JsonScalarExpression jsonScalarExpression)
    {
      // Only the JSON source is visited; the path segments are passed on unchanged by Update.
      SqlExpression json = this.VisitAndConvert(jsonScalarExpression.Json);
      return jsonScalarExpression.Update(json);
    }

    protected override Expression VisitAtTimeZone(AtTimeZoneExpression atTimeZoneExpression)
    {
      SqlExpression operand = this.VisitAndConvert(atTimeZoneExpression.Operand);
      SqlExpression timeZone = this.VisitAndConvert(atTimeZoneExpression.TimeZone);
      return atTimeZoneExpression.Update(operand, timeZone);
    }

    protected override Expression VisitRowValue(RowValueExpression rowValueExpression)
    {
      List<SqlExpression> rowValueExpressions = rowValueExpression.Values.Select(rowValue => this.VisitAndConvert(rowValue)).ToList();

      return rowValueExpression.Update(rowValueExpressions);
    }

    protected override Expression VisitValues(ValuesExpression valuesExpression)
    {
      // Rows call VisitRowValue directly, so each row's values are rewritten without going through
      // Visit.
      List<RowValueExpression> rowValues = valuesExpression.RowValues.Select(row => (RowValueExpression)this.VisitRowValue(row)).ToList();

      return valuesExpression.Update(rowValues);
    }

    /// <summary>
    /// Callers reaching this rewriter as an IExpressionTranslator get the same VisitMethodCall hook
    /// used during a normal walk.
    /// </summary>
    Expression IExpressionTranslator.Translate(FunctionExpressionBase expression)
    {
      return this.VisitMethodCall(expression);
    }

    /// <summary>
    /// The default rebuilds the call from its visited instance and arguments; subclasses override
    /// it to translate specific functions.
    /// </summary>
    protected virtual Expression VisitMethodCall(FunctionExpressionBase expression)
    {
      SqlExpression sqlExpression = this.VisitAndConvert(expression.Instance);
      List<SqlExpression> arguments = expression.Arguments.Select(argument => this.VisitAndConvert(argument)).ToList();
      return expression.Update(sqlExpression, arguments);
    }

    /// <summary>
    /// Forwards to the protected virtual overload so subclass overrides apply on both entry routes.
    /// </summary>
    Expression IExpressionTranslator.Translate(SchemaTableExpression expression)
    {
      return this.Translate(expression);
    }

    /// <summary>
    /// The default leaves schema-qualified tables untouched.
    /// </summary>
    protected virtual Expression Translate(SchemaTableExpression expression)
    {
      return expression;
    }

    /// <summary>
    /// Forwards to the protected virtual overload, the same as the schema-table route.
    /// </summary>
    Expression IExpressionTranslator.Translate(ColumnReferenceExpression expression)
    {
      return this.Translate(expression);
    }

    /// <summary>
    /// The default leaves column references untouched.
    /// </summary>
    protected virtual Expression Translate(ColumnReferenceExpression expression)
    {
      return expression;
    }

    /// <summary>
    /// Node types that SqlExpressionVisitor does not know arrive here. The three custom kinds are
    /// routed to their hooks, and any other node is left to the base visitor.
    /// </summary>
    protected override Expression VisitExtension(Expression extensionExpression)
    {
      switch (extensionExpression)
      {
        case FunctionExpressionBase functionExpression:
          return this.VisitMethodCall(functionExpression);
        case SchemaTableExpression tableExpression:
          return this.Translate(tableExpression);
        case ColumnReferenceExpression columnExpression:
          return this.Translate(columnExpression);
        default:
          return base.VisitExtension(extensionExpression);
      }
    }

    /// <summary>
    /// Visit returns null for null input, so optional parts stay null. A visit that returns a node
    /// that is not a SqlExpression throws InvalidCastException here.
    /// </summary>
    private SqlExpression VisitAndConvert(SqlExpression expression)
    {
      return (SqlExpression)this.Visit(expression);
    }
  }
}
