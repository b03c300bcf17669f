/*
 * Merges two segments while keeping the preceding track whole and cutting only the following one.
 * The point where the oriented preceding track ends, at parametric 1, is projected onto the
 * following track, which keeps its part from that projection onward.
 */
using System;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Interpolation.Parametric.Internal;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Merge;
using Brimeto.Rw.Core.VectorMath;

internal sealed class PreferLeftTrackMerger : TrackMergerImpl
{
    internal PreferLeftTrackMerger(LocalTrackMerge impl)
        : base(TrackMergeStrategy.PreferLeftTrack, impl) { }

    internal override void GetTrimmedTracks(out LocalBSplineTrack left, out LocalBSplineTrack right)
    {
        TrackSegment leftSegment = Merge.GetPrecedingSegment();
        TrackSegment rightSegment = Merge.GetFollowingSegment();

        // Retrieve left track
        left = leftSegment.GetOrientedTrack();

        // Trim tracks BEFORE retrieving their control polygons.
        Point3D rightCenter = left.ReferenceSpline.EvaluateAtParametric(1d);
        Double width = Merge.Settings.GapSmoothingDistance;

        // Side.Right keeps the part after the cut; if the projection is invalid, the track is only
        // cut when the end point lies within half the smoothing distance of it.
        right = rightSegment.GetTrimmedSection(rightCenter, Side.Right, width);
    }
}
