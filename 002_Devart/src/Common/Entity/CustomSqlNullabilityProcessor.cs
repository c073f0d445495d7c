/*
 * Runs EF Core's nullability processing but passes two node kinds through untouched: column
 * references, reported as non-nullable, and schema tables. ParameterBasedSqlProcessor creates one
 * per processing call.
 */
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using System.Linq.Expressions;
using System.Transactions;

namespace Devart.Common.Entity
{
  internal class CustomSqlNullabilityProcessor : Microsoft.EntityFrameworkCore.Query.SqlNullabilityProcessor
  {
    public CustomSqlNullabilityProcessor(Microsoft.EntityFrameworkCore.Query.RelationalParameterBasedSqlProcessorDependencies dependencies, bool useRelationalNulls)
      : base(dependencies, useRelationalNulls)
    {

    }

    protected override SqlExpression VisitCustomSqlExpression(SqlExpression sqlExpression, bool allowOptimizedExpansion, out bool nullable)
    {
      // Preset so the early return reports the column reference as non-nullable; the base call
      // overwrites it otherwise.
      nullable = false;

      if (sqlExpression is ColumnReferenceExpression)
        return sqlExpression;

      return base.VisitCustomSqlExpression(sqlExpression, allowOptimizedExpansion, out nullable);
    }

    protected override TableExpressionBase Visit(TableExpressionBase tableExpressionBase)
    {
      // Schema tables are returned without visiting their contents.
      if (tableExpressionBase is SchemaTableExpression)
        return tableExpressionBase;

      return base.Visit(tableExpressionBase);
    }
  }
}
