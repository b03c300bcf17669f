/*
 * A surveyed topo point: an aux point that can be compared by value.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface SurveyTopoPoint : ISurveyAuxPoint, IBasicSurveyPoint, IBasicPoint, IObservationData, IDeletable {
        bool HasEqualValues(SurveyTopoPoint other);
    }
}
