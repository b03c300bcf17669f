/*
 * The common contract for track elements: begin and end main points, a length, an index and a
 * read-only element class.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface ITrackElementBase : IDeletable {
        ReportEntryMainPoint MainpointBegin { get; set; }

        ReportEntryMainPoint MainpointEnd { get; set; }

        double Length { get; set; }

        int TEIndex { get; set; }

        Enums.EElementClass ElementClass { get; }
    }
}
