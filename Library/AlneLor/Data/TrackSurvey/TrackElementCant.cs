/*
 * A cant track element adding a cant value, a ramp ratio and an element type to the base element.
 * Init also takes its main points, length, index and quality report.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface TrackElementCant : ITrackElementBase, IDeletable {
        double CantValue { get; set; }

        double RampRatio { get; set; }

        Enums.EElementType Type { get; set; }

        void Init(ReportEntryMainPoint rempBegin, ReportEntryMainPoint rempEnd, double dLength, double dCantValue, double dRampRatio, Enums.EElementType eType, int iTEIndex, Qualityreport oQualityreport);

        bool HasEqualValues(TrackElementCant other);
    }
}
