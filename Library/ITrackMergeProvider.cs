/*
 * Supplies a track merge strategy, the local merge and the resulting local B-spline track.
 */
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Merge;

internal interface ITrackMergeProvider
{
   TrackMergeStrategy Strategy { get; }
   LocalTrackMerge Merge { get; }

   LocalBSplineTrack GetLocalBSplineTrack();
}
