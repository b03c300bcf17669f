/*
 * Chooses one of three reference rail calculation modes, numbered 0 to 2 in order.
 */
namespace Brimeto.Rw.Core.Track.Geometry
{
    public enum ReferenceRailCalculationMode
    {
        StepFunctionSnapToNext,
        StepFunctionStayAtValue,
        RebuildFromRailInfo
    }
}
