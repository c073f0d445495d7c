/*
 * Extension helpers that let query-translation code inspect both LINQ expression trees and EF Core
 * SQL expression trees through one API. Kind tests go through ExpressionKindMapper, so callers
 * compare DbExpressionKind values instead of concrete node types. The strip helpers use those
 * tests to peel Cast (and Nullable) wrappers off a node before it is examined. The value and name
 * extractors check the SQL node type first and then the LINQ one, and GetTypeMapping finds the
 * DbTypedExpression attached to a node, which PrimitiveTypeMapping implements.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using static Devart.Common.Entity.DbExpressionKind;

namespace Devart.Common.Entity
{
  #pragma warning disable 1591

  internal static class ExpressionHelpers
  {
    public static bool IsOfKind(this Expression expression, DbExpressionKind kind)
    {
      return ExpressionKindMapper.GetExpressionKind(expression) == kind;
    }

    /// <summary>
    /// Maps the expression to its kind once and then compares that kind against each listed kind;
    /// an empty kinds array returns false.
    /// </summary>
    public static bool IsOfAnyKind(this Expression expression, params DbExpressionKind[] kinds)
    {
      DbExpressionKind actualKind = ExpressionKindMapper.GetExpressionKind(expression);

      foreach (DbExpressionKind kind in kinds)
      {
        if (actualKind == kind)
          return true;
      }

      return false;
    }

    /// <summary>
    /// Each pass recurses into the operand, so nested casts are gone after one iteration, and null
    /// input returns null. A Cast-kind node that is not a SqlUnaryExpression must be a
    /// UnaryExpression, or the cast throws InvalidCastException.
    /// </summary>
    public static Expression StripCasts(this Expression expression)
    {
      while (expression != null && expression.IsOfKind(Cast))
      {
        if (expression is SqlUnaryExpression unary)
          expression = unary.Operand.StripCasts();
        else
          expression = ((UnaryExpression) expression).Operand.StripCasts();
      }

      return expression;
    }

    public static Expression StripCastsAndNullable(this Expression expression)
    {
      // LINQ unary operands recurse into this same method, so mixed Cast and Nullable wrappers are
      // removed together; for example Convert(Convert(x)) yields x. SQL unary operands continue
      // through StripSqlCasts.
      while (expression != null && expression.IsOfAnyKind(Cast, Nullable))
      {
        if (expression is SqlUnaryExpression unary)
          expression = unary.Operand.StripSqlCasts();
        else
          expression = ((UnaryExpression) expression).Operand.StripCastsAndNullable();
      }

      return expression;
    }

    /// <summary>
    /// Typed overload for SQL trees, so callers get a SqlExpression back without a downcast.
    /// </summary>
    public static SqlExpression StripSqlCasts(this SqlExpression expression)
    {
      while (expression != null && expression.IsOfKind(Cast))
      {
        if (expression is SqlUnaryExpression unary)
          expression = unary.Operand.StripSqlCasts();
      }

      return expression;
    }

    public static bool IsTrivialProjection(this Expression expression)
    {
      // Wrappers are removed first so that, for example, a Convert around a constant still counts
      // as trivial.
      Expression stripped = StripCastsAndNullable(expression);

      // A projection with no inner expression is trivial; otherwise the test recurses into its
      // inner expression.
      if (stripped is ProjectionExpression projection)
        return projection.Expression == null || projection.Expression.IsTrivialProjection();

      return stripped.IsOfAnyKind(Constant, ParameterReference, Property, PropertyAlias);
    }

    public static ColumnExpression GetColumn(this ProjectionExpression projection)
    {
      // Returns null when the projected expression is not a column.
      return projection.Expression as ColumnExpression;
    }

    public static bool TryGetConstantValue(this Expression expression, out object value)
    {
      // Returns true even when the constant holds null, so a null value does not by itself mean
      // the node was not a constant.
      if (expression is SqlConstantExpression sqlConstant)
      {
        value = sqlConstant.Value;
        return true;
      }

      if (expression is ConstantExpression constant)
      {
        value = constant.Value;
        return true;
      }
      
      value = null;
      return false;
    }

    public static bool TryGetBoolConstant(this Expression expression, out bool value)
    {
      value = false;

      // Both the static type (bool or bool?) and the boxed value are checked; a bool? constant
      // holding null returns false and leaves value as false.
      if (expression is SqlConstantExpression sqlConstant)
      {
        if ((sqlConstant.Type != typeof(bool) && sqlConstant.Type != typeof(bool?)) || !(sqlConstant.Value is bool))
          return false;
        value = (bool) sqlConstant.Value;
        return true;
      }
      
      if (expression is ConstantExpression constant)
      {
        if ((constant.Type != typeof(bool) && constant.Type != typeof(bool?)) || !(constant.Value is bool))
          return false;
        value = (bool) constant.Value;
        return true;
      }

      return false;
    }

    public static bool TryGetStringConstant(this Expression expression, out string value)
    {
      value = null;

      // A string-typed constant whose value is null returns false, so false does not always mean
      // the node is not a constant.
      if (expression is SqlConstantExpression sqlConstant)
      {
        if (sqlConstant.Type != typeof(string) || !(sqlConstant.Value is string))
          return false;
        value = (string) sqlConstant.Value;
        return true;
      }
      
      if (expression is ConstantExpression constant)
      {
        if (constant.Type != typeof(string) || !(constant.Value is string))
          return false;
        value = (string) constant.Value;
        return true;
      }

      return false;
    }

    public static bool TryGetParameterName(this Expression expression, out string name)
    {
      // The name found here can itself be null for an unnamed LINQ parameter.
      if (expression is SqlParameterExpression sqlParameter)
      {
        name = sqlParameter.Name;
        return true;
      }
      
      if (expression is ParameterExpression parameter)
      {
        name = parameter.Name;
        return true;
      }

      name = null;
      return false;
    }

    public static DbTypedExpression GetTypeMapping(this Expression expression)
    {
      if (expression == null)
        return null;
      
      // This check comes before the SqlExpression case, so a node that carries its own mapping is
      // returned directly. For other SQL nodes, only a TypeMapping that implements
      // DbTypedExpression is returned; anything else gives null.
      if (expression is DbTypedExpression typed)
        return typed;

      if (expression is SqlExpression sqlExpression)
        return sqlExpression.TypeMapping as DbTypedExpression;

      return null;
    }
  }

  #pragma warning restore 1591
}
