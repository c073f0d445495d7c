/*
 * Registers a MemberTranslator, built on the dependencies' SQL expression factory, alongside the
 * relational member translators.
 */
namespace Devart.Common.Entity
{
using Microsoft.EntityFrameworkCore.Query;

class MemberTranslatorProvider : RelationalMemberTranslatorProvider
{
  public MemberTranslatorProvider(RelationalMemberTranslatorProviderDependencies dependencies)
    : base(dependencies)
  {
    AddTranslators(new IMemberTranslator[] { new MemberTranslator(dependencies.SqlExpressionFactory) });
  }
}
}
