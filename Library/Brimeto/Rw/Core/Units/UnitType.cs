/*
 * Groups units into unspecified, small distance, large distance and angle kinds.
 */
namespace Brimeto.Rw.Core.Units
{
    public enum UnitType
    {
        NotSpecified,
        SmallDistance,
        LargeDistance,
        Angle
    }
}
