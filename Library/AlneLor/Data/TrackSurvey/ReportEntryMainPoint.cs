/*
 * Links a report entry to a main point type and index. MainpointKind is read-only, and Init takes
 * values for all three settable members at once.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface ReportEntryMainPoint : IDeletable {
        ReportEntry Entry { get; set; }

        MainPointType MainPointType { get; set; }

        int MainPointIndex { get; set; }

        Enums.EElementClass MainpointKind { get; }

        void Init(ReportEntry oReportEntry, MainPointType eMainPoint, int iMainPointIndex);

        void Init();
        bool HasEqualValues(ReportEntryMainPoint other);
    }
}
