namespace Devart.Common.Entity
{
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
public abstract class EntityExtendedWktSpatialServices : EntityWktSpatialServices
{
  protected EntityExtendedWktSpatialServices()
    : base()
  {
  }

  internal override string SpatialServiceName
  {
    get { return "Extended Well-Known Text (EWKT) spatial service"; }
  }

  internal override string FromProviderValueAsSimpleValueEdmFunction
  {
    get { return "AsText"; }
  }

  internal override string FromProviderValueAsExtendedValueEdmFunction
  {
    get { return "AsExtendedText"; }
  }

  internal override string ExtendedValueToProviderValueEdmFunction
  {
    get { return "SpatialFromExtendedText"; }
  }

  /// <summary>
  /// ValueSrid, where plain WKT takes TransformSrid and a supported native extended value takes
  /// GeometryConversion.
  /// </summary>
  internal override SpatialTransformation SridValueHandling
  {
    get { return SpatialTransformation.ValueSrid; }
  }

  /// <summary>
  /// Converts a spatial value to its database representation, stripping the SRID prefix.
  /// </summary>
  /// <param name="spatialValue">The value to convert</param>
  /// <returns>An object that represents the converted value to store in the database.</returns>
  protected internal override object ConvertToDbValue(object spatialValue)
  {
    // Null passes straight through as null; any other value must be a string, because
    // CheckProviderValueType rejects unsupported types before the cast.
    if (spatialValue == null)
      return null;
    CheckProviderValueType(spatialValue);
    // The value must begin with an SRID prefix, because StripSrid raises an error when it is
    // absent.
    return ExtendedWktHelper.StripSrid((string)spatialValue);
  }
}
}
