/*
 * A vertical track element that stores only values at its begin: radius, slope, tangent length,
 * height and rounding type. Init takes these along with the main points, length, index and quality
 * report.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface TrackElementVertical : ITrackElementBase, IDeletable {
        double RadiusBegin { get; set; }

        double Slope { get; set; }

        double TangentLengthBegin { get; set; }

        double HeightBegin { get; set; }

        VertAlignRoundingType RoundingTypeBegin { get; set; }

        void Init(ReportEntryMainPoint rempBegin, ReportEntryMainPoint rempEnd, double dLength, double dRadiusBegin, double dSlope, double dTangentLengthBegin, double dHeightBegin, VertAlignRoundingType eRoundingType, int iTEIndex, Qualityreport oQualityreport);

        bool HasEqualValues(TrackElementVertical other);
    }
}
