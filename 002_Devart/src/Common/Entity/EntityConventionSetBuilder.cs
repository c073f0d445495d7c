/*
 * Builds Entity Framework Core's relational convention set and then swaps the standard foreign-key
 * index convention for an EntityForeignKeyIndexConvention. One instance of that convention serves
 * every foreign-key, index, key and base-type event list. The class also offers a helper that adds
 * a maximum-identifier-length convention. Its Storage property reaches the provider storage
 * through the type-mapping source.
 */
namespace Devart.Common.Entity {
  using Microsoft.EntityFrameworkCore.Metadata.Conventions;
  using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;

  public class EntityConventionSetBuilder : RelationalConventionSetBuilder {
    public EntityConventionSetBuilder(ProviderConventionSetBuilderDependencies dependencies, RelationalConventionSetBuilderDependencies relationalDependencies)
      : base(dependencies, relationalDependencies) {
    }

    public override ConventionSet CreateConventionSet() {
      var conventionSet = base.CreateConventionSet();

      // Process must run after the base builds the set, because only then do the stock conventions
      // exist to be replaced.
      Process(conventionSet);
      return conventionSet;
    }

    /// <summary>
    /// Subclasses that override this and skip the base call keep the stock
    /// ForeignKeyIndexConvention in all ten lists.
    /// </summary>
    protected virtual void Process(ConventionSet conventionSet) {
      // A single object is shared by all ten lists, so its event handlers see the whole
      // foreign-key and index lifecycle of one model.
      var convention = this.CreateEntityForeignKeyIndexConvention();

      this.ReplaceConvention<IForeignKeyAddedConvention, ForeignKeyIndexConvention>(conventionSet.ForeignKeyAddedConventions, convention);
      this.ReplaceConvention<IForeignKeyRemovedConvention, ForeignKeyIndexConvention>(conventionSet.ForeignKeyRemovedConventions, convention);
      this.ReplaceConvention<IForeignKeyUniquenessChangedConvention, ForeignKeyIndexConvention>(conventionSet.ForeignKeyUniquenessChangedConventions, convention);
      this.ReplaceConvention<IForeignKeyPropertiesChangedConvention, ForeignKeyIndexConvention>(conventionSet.ForeignKeyPropertiesChangedConventions, convention);
      this.ReplaceConvention<IIndexAddedConvention, ForeignKeyIndexConvention>(conventionSet.IndexAddedConventions, convention);
      this.ReplaceConvention<IIndexRemovedConvention, ForeignKeyIndexConvention>(conventionSet.IndexRemovedConventions, convention);
      this.ReplaceConvention<IIndexUniquenessChangedConvention, ForeignKeyIndexConvention>(conventionSet.IndexUniquenessChangedConventions, convention);
      this.ReplaceConvention<IKeyAddedConvention, ForeignKeyIndexConvention>(conventionSet.KeyAddedConventions, convention);
      this.ReplaceConvention<IKeyRemovedConvention, ForeignKeyIndexConvention>(conventionSet.KeyRemovedConventions, convention);
      this.ReplaceConvention<IEntityTypeBaseTypeChangedConvention, ForeignKeyIndexConvention>(conventionSet.EntityTypeBaseTypeChangedConventions, convention);
    }

    /// <summary>
    /// The convention is added to ModelInitializedConventions, so it applies the given limit when
    /// each model starts being built.
    /// </summary>
    protected void AddMaxIdentifierLengthConvention(ConventionSet conventionSet, int maxIdentifierLength) {
      conventionSet.ModelInitializedConventions.Add(new RelationalMaxIdentifierLengthConvention(maxIdentifierLength, Dependencies, RelationalDependencies));
    }

    /// <summary>
    /// This is internal and virtual, so derived builders in this assembly can supply their own
    /// convention instance to Process.
    /// </summary>
    internal virtual EntityForeignKeyIndexConvention CreateEntityForeignKeyIndexConvention() {
      return new EntityForeignKeyIndexConvention(Dependencies);
    }

    /// <summary>
    /// The cast requires the TypeMappingSource to be a DevartTypeMappingSource; any other type
    /// makes this getter throw InvalidCastException.
    /// </summary>
    internal ProviderVersionBase Storage { get { return ((DevartTypeMappingSource)this.Dependencies.TypeMappingSource).GetStorage(); } }
  }
}
