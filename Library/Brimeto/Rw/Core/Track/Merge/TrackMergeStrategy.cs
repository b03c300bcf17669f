namespace Brimeto.Rw.Core.Track.Merge
{
    /// <summary>
    /// Implicit values follow declaration order; the three strategies differ only in how
    /// non-matching points are handled.
    /// </summary>
    public enum TrackMergeStrategy
    {
        /// <summary>
        /// Standard symmetric merge: matching points are averaged, non-matching points keep original offsets.
        /// </summary>
        StandardSymmetric,

        /// <summary>
        /// Left track takes priority: non-matching points take the left offset.
        /// </summary>
        PreferLeftTrack,

        /// <summary>
        /// Right track takes priority: non-matching points take the right offset.
        /// </summary>
        PreferRightTrack
    }
}
