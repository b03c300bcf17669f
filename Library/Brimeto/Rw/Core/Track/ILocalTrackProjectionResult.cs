/*
 * Result of projecting a point onto a local track: the original point plus offset measurements to
 * the center, various axes, a reference point or the closer rail, and validity checks.
 */
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track
{
   public interface ILocalTrackProjectionResult : ILocalTrackInfo
   {
      Point3D OriginalPoint { get; }

      CoordinateOffset MeasureOffset(Point3D referencePoint, bool perpendicularToGradient, bool perpendicularToCant);
      CoordinateOffset MeasureOffsetToCenter(bool perpendicularToGradient, bool perpendicularToCant);
      CoordinateOffset MeasureOffsetToAxis(DesignTrackType trackType, bool perpendicularToGradient, bool perpendicularToCant);
      CoordinateOffset MeasureOffsetToAxis3D(bool perpendicularToGradient, bool perpendicularToCant);
      CoordinateOffset MeasureOffsetToAxisDbStd(bool perpendicularToGradient, bool perpendicularToCant);
      /// <summary>
      /// Closer-rail measurements also return which rail was chosen through the out parameter.
      /// </summary>
      CoordinateOffset MeasureOffsetToCloserRail(bool perpendicularToGradient, bool perpendicularToCant, out Side closerRail);
      CoordinateOffset MeasureOffsetToCloserRailSplitAxis(bool perpendicularToGradient, bool perpendicularToCant, out Side closerRail);
      /// <summary>
      /// The parameterless check and ThrowIfInvalid use tolerances chosen by the implementation;
      /// the overload takes an angular tolerance in radians and a distance threshold.
      /// </summary>
      bool IsValid();
      bool IsValid(double angularToleranceInRadians, double distanceThreshold);
      void ThrowIfInvalid();
   }
}
