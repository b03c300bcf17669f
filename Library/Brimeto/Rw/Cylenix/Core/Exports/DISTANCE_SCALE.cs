/*
 * Three-valued distance scale tag, zero meaning DISTANCE_UNKNOWN.
 */
namespace Brimeto.Rw.Cylenix.Core.Exports
{
    public enum DISTANCE_SCALE
    {
        DISTANCE_UNKNOWN = 0,
        DISTANCE_BIG = 1,
        DISTANCE_SMALL = 2
    }
}
