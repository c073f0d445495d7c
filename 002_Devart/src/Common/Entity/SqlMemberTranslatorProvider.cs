/*
 * Extends Entity Framework Core's relational member translators with one BasicMemberTranslator
 * built on the query's SqlExpressionFactory.
 */
namespace Devart.Common.Entity {
  using Microsoft.EntityFrameworkCore.Query;

  internal class SqlMemberTranslatorProvider : RelationalMemberTranslatorProvider {
    public SqlMemberTranslatorProvider(RelationalMemberTranslatorProviderDependencies dependencies)
      : base(dependencies) {
      AddTranslators(new BasicMemberTranslator[] { new BasicMemberTranslator(dependencies.SqlExpressionFactory) });
    }
  }
}
