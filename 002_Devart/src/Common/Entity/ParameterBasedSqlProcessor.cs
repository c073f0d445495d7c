/*
 * Parameter-based SQL processor whose nullability step runs CustomSqlNullabilityProcessor. It
 * builds that processor fresh on each call from its own dependencies and UseRelationalNulls
 * setting.
 */
using Microsoft.EntityFrameworkCore.Query;
using System.Collections.Generic;

namespace Devart.Common.Entity
{
  internal class ParameterBasedSqlProcessor : RelationalParameterBasedSqlProcessor
  {
    public ParameterBasedSqlProcessor(RelationalParameterBasedSqlProcessorDependencies dependencies, bool useRelationalNulls)
      : base(dependencies, useRelationalNulls)
    {
      
    }

    protected override System.Linq.Expressions.Expression ProcessSqlNullability(System.Linq.Expressions.Expression selectExpression, IReadOnlyDictionary<string, object?> parametersValues, out bool canCache)
    {
      // Both inputs are Guard-checked first. canCache is whatever the custom processor reports.
      Guard.ThrowIfNull(selectExpression, "selectExpression");
      Guard.ThrowIfNull(parametersValues, "parametersValues");
      return new CustomSqlNullabilityProcessor(Dependencies, UseRelationalNulls).Process(selectExpression, parametersValues, out canCache);
    }

    /// <summary>
    /// A direct cast, so it throws InvalidCastException if the SQL expression factory does not
    /// implement ITypeMappingSourceHolder.
    /// </summary>
    protected ITypeMappingSourceHolder GetSqlExpressionFactory() => (ITypeMappingSourceHolder)Dependencies.SqlExpressionFactory;
  }
}
