/*
 * Classifies a LINQ or EF Core SQL expression node as a DbExpressionKind. It takes the node type,
 * swaps in the operator type for SQL binary and unary nodes, and then switches on it. Extension
 * nodes not resolved that way are classified by their concrete type. Anything unrecognized, and
 * member access, yields All.
 */
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;

namespace Devart.Common.Entity
{
  internal static class ExpressionKindMapper
  {
    public static DbExpressionKind GetExpressionKind(Expression expr)
    {
      Guard.ThrowIfNull(expr, "expr");

      var nodeType = expr.NodeType;
      var sqlBinaryExpr = expr as SqlBinaryExpression;

      // SQL binary nodes report Extension as NodeType, so their operator is needed to reach the
      // arithmetic and comparison cases.
      if (sqlBinaryExpr != null)
        nodeType = sqlBinaryExpr.OperatorType;

      var sqlUnaryExpression = expr as SqlUnaryExpression;
      if (sqlUnaryExpression != null)
      {
        nodeType = sqlUnaryExpression.OperatorType;
        // For a SQL unary node, Equal and NotEqual stand for null tests. Other operators, such as
        // Not or Convert, go on to the switch.
        if (nodeType == ExpressionType.Equal)
          return DbExpressionKind.IsNull;

        if (nodeType == ExpressionType.NotEqual)
          return DbExpressionKind.IsNotNull;
      }

      switch (nodeType)
      {
        case ExpressionType.Add:
        case ExpressionType.AddChecked:
          return DbExpressionKind.Plus;

        case ExpressionType.And:
        // Bitwise and short-circuit forms share one kind, as do Or and OrElse.
        case ExpressionType.AndAlso:
          return DbExpressionKind.And;

        case ExpressionType.Constant:
          return DbExpressionKind.Constant;

        case ExpressionType.Convert:
        case ExpressionType.ConvertChecked:
          return DbExpressionKind.Cast;

        case ExpressionType.Divide:
          return DbExpressionKind.Divide;

        case ExpressionType.Equal:
          return DbExpressionKind.Equals;

        case ExpressionType.GreaterThan:
          return DbExpressionKind.GreaterThan;

        case ExpressionType.GreaterThanOrEqual:
          return DbExpressionKind.GreaterThanOrEquals;

        case ExpressionType.LessThan:
          return DbExpressionKind.LessThan;

        case ExpressionType.LessThanOrEqual:
          return DbExpressionKind.LessThanOrEquals;

        case ExpressionType.Modulo:
          return DbExpressionKind.Modulo;

        case ExpressionType.Multiply:
        case ExpressionType.MultiplyChecked:
          return DbExpressionKind.Multiply;

        case ExpressionType.Negate:
        case ExpressionType.NegateChecked:
          return DbExpressionKind.UnaryMinus;

        case ExpressionType.Not:
          return DbExpressionKind.Not;

        case ExpressionType.NotEqual:
          return DbExpressionKind.NotEquals;

        case ExpressionType.Or:
        case ExpressionType.OrElse:
          return DbExpressionKind.Or;

        case ExpressionType.Parameter:
          return DbExpressionKind.ParameterReference;

        case ExpressionType.Subtract:
        case ExpressionType.SubtractChecked:
          return DbExpressionKind.Minus;

        case ExpressionType.Conditional:
          return DbExpressionKind.Case;
        
        // Member access gives All, the same result as an unmatched node.
        case ExpressionType.MemberAccess:
          return DbExpressionKind.All;

        case ExpressionType.Coalesce:
          return DbExpressionKind.Coalesce;

        case ExpressionType.Extension:
          // Extension nodes are tested by type in order. A function named COALESCE in any letter
          // case, e.g. "coalesce", maps to Coalesce; every other function maps to Function.
          var sqlFunctionExpression = expr as SqlFunctionExpression;
          if (sqlFunctionExpression != null)
          {
            if (string.Equals(sqlFunctionExpression.Name, "COALESCE", StringComparison.OrdinalIgnoreCase))
              return DbExpressionKind.Coalesce;

            return DbExpressionKind.Function;
          }

          if (expr is ProjectionExpression projectionExpression)
          {
            // A projection of a column or column reference is a property alias. Any other
            // projection, including one with a null Expression, is a plain Alias.
            if (projectionExpression.Expression != null && (projectionExpression.Expression is ColumnExpression || projectionExpression.Expression is ColumnReferenceExpression))
            {
              //column alias 
              return DbExpressionKind.PropertyAlias;
            }

            return DbExpressionKind.Alias;
          }

          if (expr is SqlConstantExpression)
            return DbExpressionKind.Constant;

          if (expr is SqlParameterExpression)
            return DbExpressionKind.ParameterReference;

          if (expr is CaseExpression)
            return DbExpressionKind.Case;

          // Column references and columns both map to Property.
          if (expr is ColumnReferenceExpression)
            return DbExpressionKind.Property;
 
          if (expr is ColumnExpression)
            return DbExpressionKind.Property;

          // A subquery select is reported as NewInstance, and EXISTS as Any.
          if (expr is SelectExpression)
            return DbExpressionKind.NewInstance;

          if (expr is LikeExpression)
            return DbExpressionKind.Like;

          if (expr is ExistsExpression)
            return DbExpressionKind.Any;

          return DbExpressionKind.All;
      }
      // Node types without a case also give All.
      return DbExpressionKind.All;
    }
  }
}
