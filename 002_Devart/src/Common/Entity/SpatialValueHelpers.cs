/*
 * Shared configuration holders plus two spatial value helpers. ServiceRegistry builds one instance
 * of each option class in its static constructor and hands out those same instances through static
 * getters, so a change made through a getter is seen by every later caller in the process.
 * SpatialSettings and FeatureOptions are mutable sets of settings whose constructors set their
 * defaults. GetSrid defers to the registered EntitySpatialServices, which throws
 * NotSupportedException when none is set.
 */
using System;

namespace Devart.Common.Entity
{
  #pragma warning disable 1591

  internal static class SpatialValueHelpers
  {
    internal static object Normalize(object value)
    {
      if (value == null || DBNull.Value == value)
        return value;

      return value;
    }

    internal static int GetSrid(object value)
    {
      // Null and DBNull give 0 without touching EntitySpatialServices.Default, so an empty value
      // never requires a registered spatial service.
      if (value == null || value == DBNull.Value)
        return 0;

      return EntitySpatialServices.Default.GetSridFromProviderValue(value);
    }
  }

  internal class SpatialSettings
  {
    /// <summary>
    /// Fields not set in the constructor start at the CLR defaults: false for the flags and 0 for
    /// both transform SRIDs.
    /// </summary>
    private int dimension;
    private int srid;
    private bool allowNulls;
    private bool validateOnRead;
    private double tolerance;
    private bool geometrySridFromServer;
    private bool geographySridFromServer;
    private int geometryTransformSrid;
    private int geographyTransformSrid;
    private bool forceGeometryTransform;
    private bool forceGeographyTransform;

    /// <summary>
    /// The default SRID is 4326, while dimension and tolerance start at zero.
    /// </summary>
    public SpatialSettings()
    {
      this.SetDimension(0);
      this.SetSrid(4326);
      this.SetTolerance(0.0);
    }

    public int GetDimension() { return dimension; }
    public void SetDimension(int value) { dimension = value; }

    public int GetSrid() { return srid; }
    public void SetSrid(int value) { srid = value; }

    public bool GetAllowNulls() { return allowNulls; }
    public void SetAllowNulls(bool value) { allowNulls = value; }

    public bool GetValidateOnRead() { return validateOnRead; }
    public void SetValidateOnRead(bool value) { validateOnRead = value; }

    public double GetTolerance() { return tolerance; }
    public void SetTolerance(double value) { tolerance = value; }

    public bool GeometrySridFromServer { get { return geometrySridFromServer; } set { geometrySridFromServer = value; } }
    public bool GeographySridFromServer { get { return geographySridFromServer; } set { geographySridFromServer = value; } }

    public int GetGeometryTransformSRIDValue() { return geometryTransformSrid; }
    public void SetGeometryTransformSRIDValue(int value) { geometryTransformSrid = value; }

    public int GetGeographyTransformSRIDValue() { return geographyTransformSrid; }
    public void SetGeographyTransformSRIDValue(int value) { geographyTransformSrid = value; }

    /// <summary>
    /// Each force flag and its transform SRID are stored separately, so setting one does not change
    /// the other.
    /// </summary>
    public bool ForceSpatialTransformToGeometryTransformSRID() { return forceGeometryTransform; }
    public void SetForceSpatialTransformToGeometryTransformSRID(bool value) { forceGeometryTransform = value; }

    public bool ForceSpatialTransformToGeographyTransformSRID() { return forceGeographyTransform; }
    public void SetForceSpatialTransformToGeographyTransformSRID(bool value) { forceGeographyTransform = value; }
  }

  /// <summary>
  /// Holds process-wide option instances. The fields are static and the setters private, so only
  /// the static constructor assigns them, and after type initialization each getter returns the
  /// instance created there.
  /// </summary>
  internal class ServiceRegistry
  {
    private static SqlFormatOptions sqlFormatOptions;
    private static FeatureOptions featureOptions;
    private static GeneratorOptions generatorOptions;
    private static ProviderSettings providerSettings;
    private static ScriptOptions scriptOptions;
    private static DdlOptions ddlOptions;
    private static SpatialSettings spatialSettings;

    /// <summary>
    /// The private constructor keeps the class from being instantiated; all access goes through the
    /// static members.
    /// </summary>
    private ServiceRegistry()
    {
    }

    /// <summary>
    /// Every holder is created before the script options are adjusted, so the last call below
    /// runs on a fully built set.
    /// </summary>
    static ServiceRegistry()
    {
      SetSqlFormatOptions(new SqlFormatOptions());
      SetFeatureOptions(new FeatureOptions());
      SetGeneratorOptions(new GeneratorOptions());
      SetProviderSettings(new ProviderSettings());
      SetScriptOptions(new ScriptOptions());
      SetDdlOptions(new DdlOptions());
      SetSpatialSettings(new SpatialSettings());

      GetScriptOptions().IgnoreDboSchemaName = MigrationsHistoryDefaults.HasSchema;
    }

    /// <summary>
    /// Returns the shared instance rather than a copy, so mutating it changes the options for all
    /// callers.
    /// </summary>
    public static SqlFormatOptions GetSqlFormatOptions() { return sqlFormatOptions; }
    private static void SetSqlFormatOptions(SqlFormatOptions value) { sqlFormatOptions = value; }

    public static FeatureOptions GetFeatureOptions() { return featureOptions; }
    private static void SetFeatureOptions(FeatureOptions value) { featureOptions = value; }

    public static GeneratorOptions GetGeneratorOptions() { return generatorOptions; }
    private static void SetGeneratorOptions(GeneratorOptions value) { generatorOptions = value; }

    public static ProviderSettings GetProviderSettings() { return providerSettings; }
    private static void SetProviderSettings(ProviderSettings value) { providerSettings = value; }

    public static ScriptOptions GetScriptOptions() { return scriptOptions; }
    private static void SetScriptOptions(ScriptOptions value) { scriptOptions = value; }

    public static DdlOptions GetDdlOptions() { return ddlOptions; }
    private static void SetDdlOptions(DdlOptions value) { ddlOptions = value; }

    public static SpatialSettings GetSpatialSettings() { return spatialSettings; }
    private static void SetSpatialSettings(SpatialSettings value) { spatialSettings = value; }
  }

  /// <summary>
  /// Query and mapping feature switches. The constructor sets some defaults explicitly; the flags
  /// it does not touch (the LIKE and comparison switches, the null-comparison behavior and the
  /// query postprocessor) start false, and the default nullability starts as null.
  /// </summary>
  internal class FeatureOptions
  {
    private bool useLegacyNames;
    private bool trackChanges;
    private bool cacheEnabled;
    private bool lazyLoading;
    private bool skipValidation;
    private bool? defaultNullable;
    private ColumnFlags mappingFlags;
    private bool allowUnmapped;
    private bool noEscapeLike;
    private bool caseInsensitiveLike;
    private bool caseInsensitiveComparison;
    private bool useCSharpNullComparisonBehavior;
    private bool useQueryPostprocessor;

    public FeatureOptions()
    {
      this.SetUseLegacyNames(false);
      this.SetTrackChanges(false);
      this.SetCacheEnabled(false);
      this.SetSkipValidation(false);
      // Mapping flags default to NullableKey alone, and lazy loading and unmapped members are the
      // only boolean switches enabled by default.
      this.SetMappingFlags(ColumnFlags.NullableKey);
      this.SetLazyLoading(true);
      this.SetAllowUnmapped(true);
    }

    public bool GetUseLegacyNames() { return useLegacyNames; }

    public void SetUseLegacyNames(bool value) { useLegacyNames = value; }

    public bool GetTrackChanges() { return trackChanges; }

    public void SetTrackChanges(bool value) { trackChanges = value; }

    public bool GetCacheEnabled() { return cacheEnabled; }

    public void SetCacheEnabled(bool value) { cacheEnabled = value; }

    public bool GetLazyLoading() { return lazyLoading; }

    public void SetLazyLoading(bool value) { lazyLoading = value; }

    public bool GetSkipValidation() { return skipValidation; }

    public void SetSkipValidation(bool value) { skipValidation = value; }

    /// <summary>
    /// Nullable, so an unset value (null) stays distinct from an explicit false.
    /// </summary>
    public bool? GetDefaultNullable() { return defaultNullable; }

    public void SetDefaultNullable(bool? value) { defaultNullable = value; }

    public ColumnFlags GetMappingFlags() { return mappingFlags; }

    public void SetMappingFlags(ColumnFlags value) { mappingFlags = value; }

    /// <summary>
    /// True only when every bit of flag is set. For example, with NullableKey stored,
    /// HasMappingFlag(NullableKey) is true, but a combination that adds an unset bit is false; a
    /// zero flag always returns true.
    /// </summary>
    public bool HasMappingFlag(ColumnFlags flag)
    {
      return (this.GetMappingFlags() & flag) == flag;
    }

    public bool GetAllowUnmapped() { return allowUnmapped; }

    public void SetAllowUnmapped(bool value) { allowUnmapped = value; }

    public bool GetNoEscapeLike() { return noEscapeLike; }

    public void SetNoEscapeLike(bool value) { noEscapeLike = value; }

    public bool GetCaseInsensitiveLike() { return caseInsensitiveLike; }

    public void SetCaseInsensitiveLike(bool value) { caseInsensitiveLike = value; }

    public bool GetCaseInsensitiveComparison() { return caseInsensitiveComparison; }

    public void SetCaseInsensitiveComparison(bool value) { caseInsensitiveComparison = value; }

    public bool GetUseCSharpNullComparisonBehavior() { return useCSharpNullComparisonBehavior; }

    public void SetUseCSharpNullComparisonBehavior(bool value) { useCSharpNullComparisonBehavior = value; }

    public bool GetUseQueryPostprocessor() { return useQueryPostprocessor; }

    public void SetUseQueryPostprocessor(bool value) { useQueryPostprocessor = value; }
  }

  #pragma warning restore 1591
}
