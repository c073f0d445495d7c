/*
 * Extends Entity Framework Core's relational method-call translators with one
 * ExtendedMethodCallTranslator built on the query's SqlExpressionFactory.
 */
namespace Devart.Common.Entity {
  using Microsoft.EntityFrameworkCore.Query;

  internal class SqlMethodCallTranslatorProvider : RelationalMethodCallTranslatorProvider {
    public SqlMethodCallTranslatorProvider(RelationalMethodCallTranslatorProviderDependencies dependencies)
      : base(dependencies) {
      AddTranslators(new ExtendedMethodCallTranslator[] { new ExtendedMethodCallTranslator(dependencies.SqlExpressionFactory) });
    }
  }
}
