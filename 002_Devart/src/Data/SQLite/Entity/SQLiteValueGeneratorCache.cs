/*
 * Value generator cache for SQLite with no additions; all caching comes from Entity Framework
 * Core's ValueGeneratorCache.
 */
namespace Devart.Data.SQLite.Entity {
  using Microsoft.EntityFrameworkCore.ValueGeneration;

  internal class SQLiteValueGeneratorCache : ValueGeneratorCache {
    public SQLiteValueGeneratorCache(ValueGeneratorCacheDependencies dependencies)
      : base(dependencies) {
    }
  }
}
