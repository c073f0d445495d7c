using Microsoft.EntityFrameworkCore.Query;

namespace Devart.Common.Entity
{
  /// <summary>
  /// SQL expression factory that also hands out the provider's type mapping source.
  /// </summary>
  internal interface ITypeMappingSourceHolder : ISqlExpressionFactory
  {
  }
}
