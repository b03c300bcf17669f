/*
 * A surveyed stakeout point combining observation and stakeout data. Its Init takes a point,
 * observation, setup and target plus actual and expected measurement sets.
 */
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.TrackSurvey {
    public interface SurveyStakeoutPoint : IBasicSurveyPoint, IBasicPoint, IObservationData, IStakeoutData, IDeletable {
        void Init(VelreRo point, string strCode, string strTime, AlneLor.Data.Basic.Observation observation, TotalstationSetup setup, Target target, SurveyMeasurementSet measurementsActual, SurveyMeasurementSet measurementsExpected);
        bool HasEqualValues(SurveyStakeoutPoint other);
    }
}
