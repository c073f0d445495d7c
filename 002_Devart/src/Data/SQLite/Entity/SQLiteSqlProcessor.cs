/*
 * Hooks a SQLite-specific tree rewrite into EF Core's final SQL processing step.
 * SQLiteSqlProcessor lets SqlProcessorBase.Optimize run EF Core's own parameter-based optimization
 * first. It then passes the result through a new SqliteDateTimeRewriter built from the provider's
 * type mapping source and SQL expression factory. Both services are taken from the injected
 * dependencies by hard casts, so the processor works only when they are the provider's own types.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Devart.Common;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;

      namespace Devart.Data.SQLite.Entity
      {
        internal class SQLiteSqlProcessor : SqlProcessorBase
        {
          /// <summary>
          /// useRelationalNulls is passed straight to EF Core's base class, which decides whether
          /// null comparisons get compensating SQL.
          /// </summary>
          public SQLiteSqlProcessor(
            RelationalParameterBasedSqlProcessorDependencies dependencies,
            bool useRelationalNulls)
            : base(dependencies, useRelationalNulls)
          {
          }

          /// <summary>
          /// A new rewriter is built on every Optimize call, so it keeps no state between queries.
          /// </summary>
          protected override SqlTreeRewriter CreateVisitor()
          {
            return new SqliteDateTimeRewriter(this.GetSQLiteTypeMappingSource(), this.GetSqlExpressionFactory());
          }

                /// <summary>
                /// Narrows the generic mapping source further; this throws InvalidCastException if
                /// the registered service is not the SQLite one.
                /// </summary>
                protected SQLiteTypeMappingSource GetSQLiteTypeMappingSource()
                {
                    return (SQLiteTypeMappingSource) this.GetTypeMappingSource();
                }
        }
      }

namespace Devart.Common.Entity
{
  internal abstract class SqlProcessorBase : RelationalParameterBasedSqlProcessor
  {
    protected abstract SqlTreeRewriter CreateVisitor();

    public SqlProcessorBase(
      RelationalParameterBasedSqlProcessorDependencies dependencies,
      bool useRelationalNulls)
      : base(dependencies, useRelationalNulls)
    {
    }

    /// <summary>
    /// canCache comes only from the base optimization; the rewrite that follows never changes it.
    /// </summary>
    public override Expression Optimize(
      Expression selectExpression,
      IReadOnlyDictionary<string, object> parametersValues,
      out bool canCache)
    {
      Expression expression = base.Optimize(selectExpression, parametersValues, out canCache);
      // Runs after base.Optimize, so the rewriter sees SQL that already has parameter values
      // applied and null semantics resolved.
      expression = this.CreateVisitor().Visit(expression);
      return expression;
    }

        protected DevartTypeMappingSource GetTypeMappingSource()
        {
            // A direct cast, so a mapping source that is not a DevartTypeMappingSource fails here
            // with InvalidCastException.
            return (DevartTypeMappingSource) this.Dependencies.TypeMappingSource;
        }

        /// <summary>
        /// The same hard cast applies to the expression factory, which must also implement
        /// ITypeMappingSourceHolder.
        /// </summary>
        protected ITypeMappingSourceHolder GetSqlExpressionFactory()
        {
            return (ITypeMappingSourceHolder) this.Dependencies.SqlExpressionFactory;
        }
  }
}
