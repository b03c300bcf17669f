/*
 * Merges two segments by cutting both at one shared point: the midpoint between the preceding
 * segment's end-plane point and the following segment's start-plane point. The preceding track
 * keeps its part up to that point, the following track its part from it onward.
 */
using System;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Interpolation.Parametric.Internal;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Merge;
using Brimeto.Rw.Core.VectorMath;

internal sealed class StandardSymmetricTrackMerger : TrackMergerImpl
{
    internal StandardSymmetricTrackMerger(LocalTrackMerge impl)
        : base(TrackMergeStrategy.StandardSymmetric, impl) { }

    internal override void GetTrimmedTracks(out LocalBSplineTrack left, out LocalBSplineTrack right)
    {
        TrackSegment leftSegment = Merge.GetPrecedingSegment();
        TrackSegment rightSegment = Merge.GetFollowingSegment();

        // Trim tracks BEFORE retrieving their control polygons.
        Point3D center = leftSegment.GetJunctionPoint(rightSegment);
        Double width = Merge.Settings.GapSmoothingDistance;

        // Both calls use the same center and width; only the side differs, and it picks which part
        // of each track is kept.
        left = leftSegment.GetTrimmedSection(center, Side.Left, width);
        right = rightSegment.GetTrimmedSection(center, Side.Right, width);
    }
}
