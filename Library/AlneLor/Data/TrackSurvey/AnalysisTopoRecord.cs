/*
 * Defines an analysis topo record tying one topo point to its chainage, position, horizontal and
 * canted offsets and signed cant, filled either from explicit values or from a survey topo record.
 */
using AlneLor.Data.Basic;

namespace AlneLor.Data.TrackSurvey {
    public interface AnalysisTopoRecord : ITopoRecordData, IDeletable {
        AnalysisTopoPoint TopoPoint { get; set; }
        void Init(AnalysisTopoPoint oTopoPoint, double dChainage, VelreRo oPoint, double dLateral, double dHeight, double dLateralCanted, double dHeightCanted, double dSignedCant);
        void Init(SurveyTopoRecord oTopoRecord, AnalysisTopoPoint oTopoPoint);
        bool HasEqualValues(AnalysisTopoRecord other);
        void InvalidateDeltas();
    }
}
