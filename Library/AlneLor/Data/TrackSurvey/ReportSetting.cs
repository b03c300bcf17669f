/*
 * A keyed numeric value in a quality report: an EReportSettings key paired with a double, with
 * init, delete and value comparison.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface ReportSetting {
        Qualityreport QualityreportOb { get; set; }
        Enums.EReportSettings Key { get; set; }
        double Value { get; set; }

        void Init(Qualityreport oQualityreport, Enums.EReportSettings eKey, double dValue);

        void Init();

        void Delete();
        bool HasEqualValues(ReportSetting other);
    }
}
