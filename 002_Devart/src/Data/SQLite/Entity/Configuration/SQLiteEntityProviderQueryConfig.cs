using System.ComponentModel;
using Devart.Common.Entity;

#nullable disable

namespace Devart.Data.SQLite.Entity.Configuration
{
  /// <summary>
  /// .NET Framework Data Provider for SQLite specific query generation settings.
  /// </summary>
  /// <example>
  /// This sample shows how to set up needed settings.
  /// <code>
  /// void SetupQuery()
  ///   {
  ///     //...
  ///     SQLiteEntityProviderConfig.Instance.QueryConfig.NoEscapeLike = true;
  ///     //...
  ///   }
  /// </code>
  /// <code lang="VB.NET">
  ///Sub SetupQuery()
  ///    '...
  ///    SQLiteEntityProviderConfig.Instance.QueryConfig.NoEscapeLike = True
  ///    '...
  ///End Sub
  /// </code>
  /// </example>
  public class SQLiteEntityProviderQueryConfig
  {
    internal SQLiteEntityProviderQueryConfig()
    {
    }

    /// <summary>
    /// This property helps to set up NoEscapeLike value for a generated query.
    /// </summary>
    public bool NoEscapeLike
    {
      get { return ServiceRegistry.GetFeatureOptions().GetNoEscapeLike(); }
      set { ServiceRegistry.GetFeatureOptions().SetNoEscapeLike(value); }
    }

    /// <summary>
    /// This property helps to set up CaseInsensitiveLike value for a generated query.
    /// </summary>
    public bool CaseInsensitiveLike
    {
      get { return ServiceRegistry.GetFeatureOptions().GetCaseInsensitiveLike(); }
      set { ServiceRegistry.GetFeatureOptions().SetCaseInsensitiveLike(value); }
    }

    /// <summary>
    /// This property helps to set up CaseInsensitiveComparison value for a generated query.
    /// </summary>
    public bool CaseInsensitiveComparison
    {
      get { return ServiceRegistry.GetFeatureOptions().GetCaseInsensitiveComparison(); }
      set { ServiceRegistry.GetFeatureOptions().SetCaseInsensitiveComparison(value); }
    }

    /// <summary>
    /// This property helps to set up UseCSharpNullComparisonBehavior value for a generated query.
    /// </summary>
    public bool UseCSharpNullComparisonBehavior
    {
      get { return ServiceRegistry.GetFeatureOptions().GetUseCSharpNullComparisonBehavior(); }
      set { ServiceRegistry.GetFeatureOptions().SetUseCSharpNullComparisonBehavior(value); }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public QueryOptimizations Optimizations
    {
      get { return (QueryOptimizations)ServiceRegistry.GetFeatureOptions().GetMappingFlags(); }
      set { ServiceRegistry.GetFeatureOptions().SetMappingFlags((ColumnFlags)value); }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool UseQueryPostprocessor
    {
      get { return ServiceRegistry.GetFeatureOptions().GetUseQueryPostprocessor(); }
      set { ServiceRegistry.GetFeatureOptions().SetUseQueryPostprocessor(value); }
    }
  }
}
