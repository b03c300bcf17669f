/*
 * Merges two segments while keeping the following track whole and cutting only the preceding one.
 * The point where the oriented following track begins, at parametric 0, is projected onto the
 * preceding track, which keeps its part up to that projection.
 */
using System;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Interpolation.Parametric.Internal;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Merge;
using Brimeto.Rw.Core.VectorMath;

internal sealed class PreferRightTrackMerger : TrackMergerImpl
{
    internal PreferRightTrackMerger(LocalTrackMerge impl)
        : base(TrackMergeStrategy.PreferRightTrack, impl) { }

    internal override void GetTrimmedTracks(out LocalBSplineTrack left, out LocalBSplineTrack right)
    {
        TrackSegment leftSegment = Merge.GetPrecedingSegment();
        TrackSegment rightSegment = Merge.GetFollowingSegment();

        // Retrieve right track
        right = rightSegment.GetOrientedTrack();

        // Trim tracks BEFORE retrieving their control polygons.
        Point3D leftCenter = right.ReferenceSpline.EvaluateAtParametric(0d);
        Double width = Merge.Settings.GapSmoothingDistance;

        // Side.Left keeps the part before the cut; if the projection is invalid, the track is only
        // cut when the start point lies within half the smoothing distance of it.
        left = leftSegment.GetTrimmedSection(leftCenter, Side.Left, width);
    }
}
