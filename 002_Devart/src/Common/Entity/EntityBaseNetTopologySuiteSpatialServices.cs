/*
 * Adapts the EWKT spatial service for NetTopologySuite. When SupportsNativeExtendedValue is set,
 * the SRID travels inside the text, so CreateEwkt adds the SRID prefix. Otherwise CreateEwkt
 * returns the WKT unchanged. Geometry and geography read the same default SRID from the spatial
 * settings.
 */
namespace Devart.Common.Entity
{
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
public abstract class EntityBaseNetTopologySuiteSpatialServices : EntityExtendedWktSpatialServices
{
  protected EntityBaseNetTopologySuiteSpatialServices()
    : base()
  {
  }

  internal override string SpatialServiceName
  {
    get { return "NetTopologySuite spatial service"; }
  }

  internal override SpatialTransformation SridValueHandling
  {
    get
    {
      // With a native extended value the SRID is kept in the text, which is why it takes
      // GeometryConversion.
      if (SupportsNativeExtendedValue)
        return SpatialTransformation.GeometryConversion;
      return SpatialTransformation.ValueSrid;
    }
  }

  /// <summary>
  /// For example, srid 4326 with 'POINT(1 2)' gives 'SRID=4326;POINT(1 2)' when native extended
  /// values are supported.
  /// </summary>
  protected object CreateEwkt(int srid, string wktGeom)
  {
    if (SupportsNativeExtendedValue)
      return ExtendedWktHelper.ComposeEwkt(srid, wktGeom);
    return wktGeom;
  }

  protected int GeometryDefaultSrid
  {
    get { return ServiceRegistry.GetSpatialSettings().GetSrid(); }
  }

  protected int GeographyDefaultSrid
  {
    get { return ServiceRegistry.GetSpatialSettings().GetSrid(); }
  }

  protected double PrecisionModel
  {
    get { return ServiceRegistry.GetSpatialSettings().GetTolerance(); }
  }
}
}
