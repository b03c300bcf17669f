/*
 * Classifies overhead line points with fixed explicit values 0 to 3.
 */
namespace Brimeto.Rw.Core.Track.Lines
{
    public enum OverheadLinePointType
    {
        Pole = 0,
        Custom = 1,
        Interval = 2,
        LowPoint = 3
    }
}
