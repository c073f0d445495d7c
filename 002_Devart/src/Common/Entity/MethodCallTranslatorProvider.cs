/*
 * Registers an EntityMethodCallTranslator, given the dependencies' SQL expression factory,
 * alongside the method-call translators of the relational base provider.
 */
namespace Devart.Common.Entity
{
using Microsoft.EntityFrameworkCore.Query;

class MethodCallTranslatorProvider : RelationalMethodCallTranslatorProvider
{
  public MethodCallTranslatorProvider(RelationalMethodCallTranslatorProviderDependencies dependencies)
    : base(dependencies)
  {
    AddTranslators(new IMethodCallTranslator[] { new EntityMethodCallTranslator(dependencies.SqlExpressionFactory) });
  }
}
}
