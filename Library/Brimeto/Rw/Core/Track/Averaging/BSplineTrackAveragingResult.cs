namespace Brimeto.Rw.Core.Track.Averaging
{
    /// <summary>
    /// Describes the result of averaging two BSplineTracks (<see cref="BSplineTrackAveraging"/>) in the context of
    /// creating a diff track between tracks with <see cref="BSplineTrack.Method"/> == <see cref="TrackMethod.Design"/>.
    /// </summary>
    public enum BSplineTrackAveragingResult
    {
        /// <summary>
        /// Averaging was successfully performed.
        /// </summary>
        Success = 0,

        /// <summary>
        /// Averaging was cancelled using the callback <see cref="BSplineTrackAveragingSetting.CancellationCallback"/>.
        /// </summary>
        Cancelled = 1,

        /// <summary>
        /// Averaging failed because the averaging settings were invalid.
        /// </summary>
        InvalidSettings = 2,

        /// <summary>
        /// Averaging failed because one or both of the input tracks were invalid.
        /// </summary>
        InvalidTracks = 3,

        /// <summary>
        /// Averaging not performed because one or more of the reference gauge values (rail distances) of the tracks were different
        /// within the defined span.
        /// </summary>
        ReferenceGaugeOrCantBaseMismatch = 4,

        /// <summary>
        /// Averaging not performed because the tracks did not overlap by at least the configured minimum span.
        /// </summary>
        NotEnoughSharedRange = 5,

        /// <summary>
        /// Averaging not performed because the tangential directions of the left and right tracks differed by more
        /// than the configured tolerance.
        /// </summary>
        TangentialDirectionTooDifferent = 6,

        /// <summary>
        /// Averaging not performed because averaging of the given design tracks is not allowed.
        /// </summary>
        DesignTrackAveragingNotAllowed = 7,
    }
}
