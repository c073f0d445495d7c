/*
 * Reads and writes Extended WKT of the form 'SRID=<digits>;<wkt>'. Every parser calls Extract,
 * whose flags choose whether the geometry text is returned and whether a missing prefix is
 * allowed; if it is, the SRID comes from the spatial settings. When the settings take the SRID
 * from the server, ParseGeometrySrid and ParseGeographySrid only check for non-empty input and
 * return the settings' SRID. Malformed input raises InvalidOperationException.
 */
namespace Devart.Common.Entity
{
using System;
using System.Globalization;
using System.Text;

static class ExtendedWktHelper
{
  private const string SRIDPrefix = "SRID=";

  public static int ParseGeometrySrid(string ewkt)
  {
    if (ServiceRegistry.GetSpatialSettings().GeometrySridFromServer)
    {
      CheckEwkt(ewkt);
      return ServiceRegistry.GetSpatialSettings().GetSrid();
    }

    int srid;
    string geom;
    Extract(ewkt, out srid, out geom, false, false, -1);
    return srid;
  }

  public static int ParseGeographySrid(string ewkt)
  {
    if (ServiceRegistry.GetSpatialSettings().GeographySridFromServer)
    {
      CheckEwkt(ewkt);
      return ServiceRegistry.GetSpatialSettings().GetSrid();
    }

    int srid;
    string geom;
    Extract(ewkt, out srid, out geom, false, false, -1);
    return srid;
  }

  /// <summary>
  /// A missing prefix is allowed here, so plain 'POINT(1 2)' comes back unchanged, while
  /// 'SRID=4326;POINT(1 2)' becomes 'POINT(1 2)'.
  /// </summary>
  public static string StripSrid(string ewkt)
  {
    int srid;
    string geom;
    Extract(ewkt, out srid, out geom, true, true, -1);
    return geom;
  }

  public static void ParseGeometryEwkt(string ewkt, out int srid, out string geom)
  {
    // Should we obtain srid from native server variable
    Extract(ewkt, out srid, out geom, true, ServiceRegistry.GetSpatialSettings().GeometrySridFromServer,
      ServiceRegistry.GetSpatialSettings().GetSrid());
  }

  public static void ParseGeographyEwkt(string ewkt, out int srid, out string geom)
  {
    // Should we obtain srid from native server variable
    Extract(ewkt, out srid, out geom, true, ServiceRegistry.GetSpatialSettings().GeographySridFromServer,
            ServiceRegistry.GetSpatialSettings().GetSrid());
  }

  private static void Extract(string ewkt, out int srid, out string geom, bool extractGeom, bool sridFromServer, int sridFromServerDefaultSrid)
  {
    CheckEwkt(ewkt);
    // This check runs before the prefix test, so any string shorter than 'SRID=' throws even when
    // the SRID may come from the server.
    if (ewkt.Length < SRIDPrefix.Length)
      throw CreateInvalidEwktException(ewkt);

    bool obtainSridFromServer = false;

    // The prefix match ignores case, so 'srid=4326;...' is accepted too.
    if (ewkt.Substring(0, SRIDPrefix.Length).ToUpperInvariant() != SRIDPrefix)
    {
      if (sridFromServer)
        obtainSridFromServer = true;
      else
        throw CreateInvalidEwktException(ewkt);
    }

    int index = -1;
    if (obtainSridFromServer)
    {
      srid = sridFromServerDefaultSrid;
    }
    else
    {
      // read the digits after prefix until ;
      index = SRIDPrefix.Length;
      StringBuilder sridBuilder = new StringBuilder(8);
      // Stops at the first ';', and any non-digit before it, such as a minus sign, throws. For
      // 'SRID=4326;POINT(1 2)' it collects '4326' and leaves index at 9.
      for (; index < ewkt.Length; ++index)
      {
        char currentChar = ewkt[index];
        if (Char.IsDigit(currentChar))
          sridBuilder.Append(currentChar);
        else if (currentChar == ';')
          break;
        else
          throw CreateInvalidEwktException(ewkt);
      }

      if (sridBuilder.Length == 0)
        throw CreateInvalidEwktException(ewkt);

      // Digits beyond the Int32 range make Convert.ToInt32 throw OverflowException.
      srid = Convert.ToInt32(sridBuilder.ToString());
    }

    if (extractGeom)
    {
      // move to chararcter after ;
      // make sure that the index is still in bounds in case an invalid ewkt was passed in
      int geomStart = index + 1;
      // With a server SRID, index is still -1, so geomStart is 0 and the whole input becomes the
      // geometry. For 'SRID=4326' with no ';', the loop ends at index 9, so geom is empty.
      geom = geomStart < ewkt.Length ? ewkt.Substring(geomStart) : string.Empty;
    }
    else
      geom = null;
  }

  internal static string ComposeEwkt(int srid, string wktGeom)
  {
    // Invariant culture keeps the SRID digits in ASCII, so Extract can read them back.
    return SRIDPrefix + srid.ToString(CultureInfo.InvariantCulture) + ";" + wktGeom;
  }

  private static void CheckEwkt(string ewkt)
  {
    if (string.IsNullOrEmpty(ewkt))
      throw new InvalidOperationException("Null or empty Extended Well-Known Text (EWKT) value.");
  }

  private static Exception CreateInvalidEwktException(string ewkt)
  {
    return new InvalidOperationException(
        String.Format("Invalid Extended Well-Known Text (EWKT) value '{0}'.", ewkt));
  }
}
}
