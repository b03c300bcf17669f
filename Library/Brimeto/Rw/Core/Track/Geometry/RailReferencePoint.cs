/*
 * Lists six reference points across a track, ordered by name from the left rail through the centre
 * to the right rail.
 */
namespace Brimeto.Rw.Core.Track.Geometry
{
    public enum RailReferencePoint
    {
        LeftRailAtMidOfRailHead,
        LeftRailAtInnerEdge,
        TrackCenter,
        Axis3D,
        RightRailAtInnerEdge,
        RightRailAtMidOfRailHead
    }
}
