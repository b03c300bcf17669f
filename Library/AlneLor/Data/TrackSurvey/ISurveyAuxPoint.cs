/*
 * A surveyed auxiliary point with observation data, initialised from a raw point, observation,
 * setup and target, or from another aux point.
 */
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.TrackSurvey {
    public interface ISurveyAuxPoint : IBasicSurveyPoint, IBasicPoint, IObservationData, IDeletable {
        void Init(VelreRo point, string strCode, string strTime, AlneLor.Data.Basic.Observation observation, TotalstationSetup setup, Target target);
        void Init(ISurveyAuxPoint point);
    }
}
