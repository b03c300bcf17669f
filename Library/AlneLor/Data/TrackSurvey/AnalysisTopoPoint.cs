/*
 * An analysis topo point that can be compared by value with another.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface AnalysisTopoPoint : IAnalysisAuxPoint, IBasicAnalysisPoint, IBasicPoint, IDeletable {
        bool HasEqualValues(AnalysisTopoPoint other);
    }
}
