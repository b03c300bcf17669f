namespace Brimeto.Rw.Core.Track.Geometry
{
    /// <summary>
    /// Possible sources for defining a <see cref="LocalBSplineTrack"/>.
    /// </summary>
    public enum BSplineTrackSource
    {
        /// <summary>
        /// The local b-spline track source is track design data.
        /// </summary>
        TrackDesignData,
        /// <summary>
        /// The b-spline track source is track as-built data.
        /// </summary>
        TrackAsBuiltData,
        /// <summary>
        /// The b-spline track source is a temporary track.
        /// </summary>
        TemporaryTrack,
        /// <summary>
        /// The b-spline track source is unknown, for example because the track
        /// was reversed by a <see cref="TrackDirectionOperation.Reverse"/> track
        /// direction operation.
        /// </summary>
        Undefined
    }
}
