namespace Brimeto.Rw.Core.Track.Metadata.ChainageData
{

    /// <summary>
    /// Describes the type of the track main point.
    /// </summary>
    public enum TrackMainPointClass : byte
    {
        /// <summary>
        /// Main point in the the horizontal alignment.
        /// </summary>
        Horizontal = 0,

        /// <summary>
        /// Main point in the the vertical alignment.
        /// </summary>
        Vertical = 1,

        /// <summary>
        /// Main point in the the cant parameter (rate/slope).
        /// </summary>
        Cant = 2
    }
}
