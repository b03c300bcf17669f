/*
 * Projection of a point onto the track through a plane, keeping the original point, the plane and
 * the iteration count to convergence, and measuring 3D offsets to the fixed side or to any
 * reference point.
 */
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Track
{
   public interface ILocalTrackPlaneProjectionResult : ILocalTrackInfo
   {
      Point3D OriginalPoint { get; }
      Plane3D Plane { get; }
      int IterationsUntilConverged { get; }

      CoordinateOffset3D MeasureOffsetForImuDataProcessor(Side fixedSide);
      CoordinateOffset3D MeasureOffsetToFixedSide(Side fixedSide, bool perpendicularToGradient, bool perpendicularToCant);
      CoordinateOffset3D MeasureOffset(Point3D referencePoint, bool perpendicularToGradient, bool perpendicularToCant);
   }
}
