/*
 * Names which side of the trackbar is fixed, or Unknown.
 */
namespace AlneLor.Data.Trackbar {
  public class OrientationHelper {
    
    public enum TrackbarOrientation {
      Unknown,
      FixedSideIsLeft,
      FixedSideIsRight
    };
  }
}
