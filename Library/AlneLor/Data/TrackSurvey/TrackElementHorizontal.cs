/*
 * A horizontal track element with a symbol and a radius. Init also takes its bounding main points,
 * length, index and quality report.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface TrackElementHorizontal : ITrackElementBase, IDeletable {
        Enums.EElementSymbol Symbol { get; set; }

        double Radius { get; set; }

        void Init(ReportEntryMainPoint rempBegin, ReportEntryMainPoint rempEnd, double dLength, Enums.EElementSymbol eSymbol, double dRadius, int iTEIndex, Qualityreport oQualityreport);

        bool HasEqualValues(TrackElementHorizontal other);
    }
}
