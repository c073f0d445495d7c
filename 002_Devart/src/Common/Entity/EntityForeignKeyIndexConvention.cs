namespace Devart.Common.Entity {
  using System.Collections.Generic;
  using Microsoft.EntityFrameworkCore.Metadata;
  using Microsoft.EntityFrameworkCore.Metadata.Builders;
  using Microsoft.EntityFrameworkCore.Metadata.Conventions;
  using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;

  internal class EntityForeignKeyIndexConvention : ForeignKeyIndexConvention {
    public EntityForeignKeyIndexConvention(ProviderConventionSetBuilderDependencies dependencies)
      : base(dependencies) {
    }

    /// <summary>
    /// Returns no index when foreign-key index creation is turned off, so foreign keys get no
    /// automatic index.
    /// </summary>
    protected override IConventionIndex CreateIndex(IReadOnlyList<IConventionProperty> properties, bool unique, IConventionEntityTypeBuilder entityTypeBuilder) {
      if (ServiceRegistry.GetProviderSettings().ForeignKeys.IndexCreation) {
        return base.CreateIndex(properties, unique, entityTypeBuilder);
      } else {
        return null;
      }
    }
  }
}
