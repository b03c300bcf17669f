/*
 * Defines an analysis stakeout point carrying point, stakeout and report-setup data, built either
 * from raw values with actual and expected measurement sets or from a survey stakeout point.
 */
using AlneLor.Data.Basic;

namespace AlneLor.Data.TrackSurvey {
    public interface AnalysisStakeoutPoint : IBasicAnalysisPoint, IBasicPoint, IStakeoutData, IDeletable {
        void Init(VelreRo point, string strCode, string strTime, ReportSetup setup, SurveyMeasurementSet measurementsActual, SurveyMeasurementSet measurementsExpected);
        void Init(SurveyStakeoutPoint ptSource, ReportSetup oReportSetup);
        bool HasEqualValues(AnalysisStakeoutPoint other);
        void InvalidateDeltas();
    }
}
