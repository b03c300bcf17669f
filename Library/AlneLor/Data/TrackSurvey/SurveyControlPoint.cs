/*
 * A surveyed control point: an aux point with value comparison.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface SurveyControlPoint : ISurveyAuxPoint, IBasicSurveyPoint, IBasicPoint, IObservationData, IDeletable {
        bool HasEqualValues(SurveyControlPoint other);
    }
}
