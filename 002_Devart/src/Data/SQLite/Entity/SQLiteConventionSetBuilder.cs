/*
 * Convention builder for SQLite that keeps the inherited conventions. It re-exposes Storage typed
 * as the SQLite provider manifest.
 */
namespace Devart.Data.SQLite.Entity {
  using Devart.Common.Entity;
  using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;

  public class SQLiteConventionSetBuilder : EntityConventionSetBuilder {
    public SQLiteConventionSetBuilder(ProviderConventionSetBuilderDependencies dependencies, RelationalConventionSetBuilderDependencies relationalDependencies)
      : base(dependencies, relationalDependencies) {
    }

    /// <summary>
    /// The cast throws InvalidCastException if the storage is not a SQLiteProviderManifest; code
    /// holding the base type still sees the base property.
    /// </summary>
    internal new SQLiteProviderManifest Storage { get { return (SQLiteProviderManifest)base.Storage; } }
  }
}
