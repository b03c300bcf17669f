namespace Brimeto.Rw.Core.Track.Metadata.ChainageData
{
    /// <summary>
    /// Describes the shape of the rounding at a vertical intersection point.
    /// </summary>
    public enum VerticalIntersectionRoundingType
    {
        /// <summary>
        /// Flat, no shape.
        /// </summary>
        Flat = 0,

        /// <summary>
        /// Shape at a hilltop.
        /// </summary>
        Crest = 1,

        /// <summary>
        /// Shape at a valley.
        /// </summary>
        Sag = 2,
    }
}
