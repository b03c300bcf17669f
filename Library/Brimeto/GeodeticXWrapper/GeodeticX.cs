namespace Brimeto.GeodeticXWrapper {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// Module functions of the geodetic engine; each forwards one-to-one to GeodeticXPINVOKE.
/// </summary>
public class GeodeticX {
  /// <summary>
  /// Builds a transformer from the CSIB and stores it in the pointer cell. The native int result
  /// is cast to geoErrorCode without any check.
  /// </summary>
  public static geoErrorCode geoCreateTransformer(GEOCsibBlobContainer csibData, PointerPointer_IGeodeticXTransformer transformer) {
    geoErrorCode ret = (geoErrorCode)GeodeticXPINVOKE.geoCreateTransformer(GEOCsibBlobContainer.getCPtr(csibData), PointerPointer_IGeodeticXTransformer.getCPtr(transformer));
    return ret;
  }

  /// <summary>
  /// The geodata path is global native state seen by every later call into the engine.
  /// </summary>
  public static void geoSetGeodataPath(string pathToGeodata) {
    GeodeticXPINVOKE.geoSetGeodataPath(pathToGeodata);
  }

}

}
