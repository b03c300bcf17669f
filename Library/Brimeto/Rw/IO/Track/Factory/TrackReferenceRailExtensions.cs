using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Track;

namespace Brimeto.Rw.IO.Track.Factory
{
    internal static class TrackReferenceRailExtensions
    {
        /// <summary>
        /// The track positions at which the height or position reference rail changes, the first
        /// one included, each with the rails that hold from there on.
        /// </summary>
        internal static IEnumerable<ILocalTrackInfo> EnumerateReferenceRailChanges(this BSplineTrack track)
        {
            return track.LocalTrack.EnumerateDistinctReferenceRail()
                .Select(info => track.LocalTrack.EvaluateAtParametric(info.ParametricLocation));
        }
    }
}
