/*
 * Defines a setup for a report, tied to a quality report, a track by name and hash, an entry
 * source and reference points. It is built either from explicit values with track data or from a
 * TotalstationSetup, and IsDerivedFrom tests it against a totalstation setup.
 */
using AlneLor.Data.Common;

namespace AlneLor.Data.TrackSurvey {
    public interface ReportSetup : ISetup {
        Qualityreport QualityreportOb { get; set; }
        string TrackName { get; set; }
        string TrackHash { get; set; }
        Enums.EEntrySource EntrySource { get; set; }
        RefPointList RefPoints { get; set; }

        void Init(string strSetupName, string strSetupTime, Qualityreport oQualityreport, Job oJob, TrackData trackdata, RefPointList oRefPointList, Enums.EEntrySource eSource);
        void Init(TotalstationSetup oReportSetup, Qualityreport oQualityreport);
        void Delete();
        bool HasEqualValues(ReportSetup other);
        bool IsDerivedFrom(TotalstationSetup other);

        void InvalidateDeltas();
    }
}
