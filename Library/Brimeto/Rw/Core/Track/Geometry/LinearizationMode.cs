/*
 * Lists three linearization modes, numbered 0 to 2 in declaration order.
 */
namespace Brimeto.Rw.Core.Track.Geometry
{
    public enum LinearizationMode
    {
        Simple,
        ConsiderInclination,
        HighPrecision
    }
}
