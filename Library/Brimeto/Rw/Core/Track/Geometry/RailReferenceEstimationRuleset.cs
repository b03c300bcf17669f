/*
 * Names three rail reference estimation rulesets, valued 0, 1 and 2 in order.
 */
namespace Brimeto.Rw.Core.Track.Geometry
{
    public enum RailReferenceEstimationRuleset
    {
        DbStandard,
        Db2020Left,
        Db2020Right,
    }
}
