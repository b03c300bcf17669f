/*
 * Picks metric, international feet or US survey feet for distances.
 */
namespace Brimeto.Rw.Core.Units
{
    public enum DistanceUnitSystem
    {
        Metric,
        InternationalFeet,
        UsSurveyFeet
    }
}
