/*
 * Supplies migration annotations through the inherited MigrationsAnnotationProvider behaviour,
 * forwarding its injected dependencies unchanged.
 */
namespace Microsoft.EntityFrameworkCore.Migrations
{
  using Microsoft.EntityFrameworkCore;
  using System.Data.Common;
  using System.Runtime.CompilerServices;

  internal class AnnotationProvider : MigrationsAnnotationProvider
  {
    public AnnotationProvider(MigrationsAnnotationProviderDependencies dependencies)
      : base(dependencies)
    {
    }
  }
}
