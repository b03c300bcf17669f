/*
 * Byte-sized chord positions, from the left rail head (0) to the right rail head (6).
 */
namespace Brimeto.Rw.Core.Track
{
    public enum TrackChordPosition : byte
    {
        LeftRailHead = 0,
        LeftRailInnerEdge = 1,
        TrackCenter = 2,
        Axis3D = 3,
        Axis2DAndGradient = 4,
        RightRailInnerEdge = 5,
        RightRailHead = 6
    }
}
