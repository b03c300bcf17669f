using System.Collections.Generic;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.Devices.IMU.Merge;
using Brimeto.Rw.Core.Devices.IMU.Merge.Connection;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.VectorMath.Geometry;
using Brimeto.Rw.Core.Track;

/// <summary>
/// Overlap strategy that keeps the points of the first segment until they come within
/// the target spline resolution of the start of the second segment.
/// </summary>
internal class OverlapMergeStrategy : ImuMergeStrategy
{
    /// <inheritdoc />
    protected override IEnumerable<TrackDataPoint> OverlapStrategy(ImuDataSegment start, ImuDataSegment end, ImuMergeSettings settings)
    {
        // Squared so it compares directly with SquaredDistance2D and no square root is taken per
        // point.
        double minSepSq = settings.TargetSplineResolution * settings.TargetSplineResolution;
        var startPlane = end.StartPlane;
        var startPoint = startPlane.Point;
        foreach (var dataPoint in EnumerateReducedTrackData(start, settings))
        {
            var modelPos = dataPoint.GetPoint();
            var distSq = modelPos.SquaredDistance2D(startPoint);
            // Ends the whole enumeration at the first close point, so later points of the first
            // segment are dropped even if they move away again.
            if (distSq <= minSepSq)
              yield break;

            // Points within 3 units of the second segment's start, measured in 2D, take this
            // branch.
            const double targetControlPointDeltaMaxSq = 3 * 3;
            if (distSq <= targetControlPointDeltaMaxSq)
            {
                if (startPlane.SignedDistance(modelPos) > 0)
                    continue;
            }

            yield return dataPoint;
        }
    }
}
