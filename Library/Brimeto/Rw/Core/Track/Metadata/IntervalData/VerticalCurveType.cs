namespace Brimeto.Rw.Core.Track.Metadata.IntervalData
{
    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no named entry.
    /// </summary>
    public enum VerticalCurveType : byte
    {
        Parabola = 1,
        Circle = 2,
        PARABOLA = Parabola,
        CIRCLE = Circle,
        TRANSITION = Parabola,
        UNROUNDED = Circle,
        // names of the older core that the IO files use
        Parabolic = Parabola,
        CircularArc = Circle
    }
}
