/*
 * IBasicAnalysisPoint adds a report setup and a computed deviation to a basic point.
 * IAnalysisAuxPoint builds on it with initialisation from raw values or from a survey aux point.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface IAnalysisAuxPoint : IBasicAnalysisPoint, IBasicPoint, IDeletable {
        void Init(AlneLor.Data.Basic.VelreRo point, string strCode, string strTime, ReportSetup setup);
        void Init(ISurveyAuxPoint point, ReportSetup setup);
    }

    public interface IBasicAnalysisPoint : IBasicPoint {
        ReportSetup SetupReport { get; set; }

        double CalcDeviation { get; set; }
    }
}
