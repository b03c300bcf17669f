/*
 * Coordinate types are passed to native code as their int values.
 */
namespace Brimeto.GeodeticXWrapper {
public enum geoCoordinateTypes {
  gctReferenceGlobalXYZ,
  gctReferenceGlobalLLH,
  gctReferenceGlobalLLE,
  gctLocalXYZ,
  gctLocalLLH,
  gctLocalLLE,
  gctNormalizedNEH,
  gctNormalizedNEE,
  gctOrientatedNEH,
  gctOrientatedNEE,
  /// <summary>
  /// This member equals 12 (9 + 3), so the values 10 and 11 are unused.
  /// </summary>
  gctUncalibratedLocalLLH = gctOrientatedNEE+3
}

}
