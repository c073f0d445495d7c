using System.Linq.Expressions;
using System.Data.Common.CommandTrees;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Data.SQLite.Entity
{
  /// <summary>
  /// Used instead of SQLiteSqlProcessorFactory when the query postprocessor is switched on: the
  /// SQLite tree rewriter runs once, when the query is translated, instead of for every set of
  /// parameter values.
  /// </summary>
  internal class SQLiteQueryTranslationPostprocessorFactory : IQueryTranslationPostprocessorFactory
  {
    private readonly QueryTranslationPostprocessorDependencies dependencies;
    private readonly RelationalQueryTranslationPostprocessorDependencies relationalDependencies;
    private readonly SQLiteTypeMappingSource typeMappingSource;

    public SQLiteQueryTranslationPostprocessorFactory(QueryTranslationPostprocessorDependencies dependencies, RelationalQueryTranslationPostprocessorDependencies relationalDependencies, IRelationalTypeMappingSource typeMappingSource)
    {
      this.dependencies = dependencies;
      this.relationalDependencies = relationalDependencies;
      // The cast throws unless the registered type mapping source is the SQLite one.
      this.typeMappingSource = (SQLiteTypeMappingSource)typeMappingSource;
    }

    public QueryTranslationPostprocessor Create(QueryCompilationContext queryCompilationContext)
    {
      return new SQLiteQueryTranslationPostprocessor(this.dependencies, this.relationalDependencies, (RelationalQueryCompilationContext)queryCompilationContext, this.typeMappingSource);
    }

    private class SQLiteQueryTranslationPostprocessor : RelationalQueryTranslationPostprocessor
    {
      private readonly SQLiteTypeMappingSource typeMappingSource;

      public SQLiteQueryTranslationPostprocessor(QueryTranslationPostprocessorDependencies dependencies, RelationalQueryTranslationPostprocessorDependencies relationalDependencies, RelationalQueryCompilationContext queryCompilationContext, SQLiteTypeMappingSource typeMappingSource)
        : base(dependencies, relationalDependencies, queryCompilationContext)
      {
        this.typeMappingSource = typeMappingSource;
      }

      public override Expression Process(Expression query)
      {
        query = base.Process(query);
        return new SqliteDateTimeRewriter(this.typeMappingSource, this.RelationalDependencies.SqlExpressionFactory).Visit(query);
      }
    }
  }
}
