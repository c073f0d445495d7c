using System;

namespace Devart.Data.SQLite.Entity.Configuration
{
  /// <summary>
  /// Optimizations applied to generated queries (SQLiteEntityProviderQueryConfig.Optimizations).
  /// </summary>
  [Flags]
  public enum QueryOptimizations
  {
    None = 0
  }
}
