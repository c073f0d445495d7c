/*
 * Configures a spatial service that exchanges values as WKT strings. Parameters use DbType.String
 * and only string provider values are accepted. SQL translation goes through the AsText and
 * GeometryFromText EDM functions. Comparisons skip WKB, and SRIDs are applied with TransformSrid.
 */
namespace Devart.Common.Entity
{
using System;
using System.ComponentModel;
using System.Data;

[EditorBrowsable(EditorBrowsableState.Never)]
public abstract class EntityWktSpatialServices : EntitySpatialServices
{
  protected EntityWktSpatialServices()
    : base()
  {
  }

  internal override string SpatialServiceName
  {
    get { return "Well-Known Text (WKT) spatial service"; }
  }

  internal override bool SqlTransformationNeeded
  {
    get { return true; }
  }

  internal override string FromProviderValueAsSimpleValueEdmFunction
  {
    get { return "AsText"; }
  }

  internal override string SimpleValueToProviderValueEdmFunction
  {
    get { return "GeometryFromText"; }
  }

  internal override DbType DbType
  {
    get { return DbType.String; }
  }

  internal override bool UseWkbComparison
  {
    get { return false; }
  }

  internal override SpatialTransformation SridValueHandling
  {
    get { return SpatialTransformation.TransformSrid; }
  }

  /// <summary>
  /// Any provider value other than a string, such as a byte array, is reported as unsupported.
  /// </summary>
  protected override bool ProviderValueTypeSupported(object providerValue)
  {
    return providerValue is string;
  }
}
}
