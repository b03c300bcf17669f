namespace Brimeto.Rw.Core.Track.Chainage
{
    /// <summary>
    /// Start and end kinds come in pairs, so a boundary of one kind is expected to be matched by
    /// its counterpart.
    /// </summary>
    public enum StationIntervalBoundaryType
    {
        /// <summary>
        /// A normal start boundary of a track section.
        /// </summary>
        Start,

        /// <summary>
        /// A normal end boundary of a track section.
        /// </summary>
        End,

        /// <summary>
        /// Start boundary of an undefined track section.
        /// </summary>
        VoidStart,

        /// <summary>
        /// End boundary of an undefined track section.
        /// </summary>
        VoidEnd,

        /// <summary>
        /// Start boundary of an over length chainage section.
        /// </summary>
        OverlengthStart,

        /// <summary>
        /// End boundary of an over length chainage section.
        /// </summary>
        OverlengthEnd
    }
}
