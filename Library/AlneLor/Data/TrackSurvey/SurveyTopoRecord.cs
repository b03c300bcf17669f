/*
 * A survey topo record linking one topo point to its chainage, position, horizontal and canted
 * offsets, and signed cant.
 */
using AlneLor.Data.Basic;

namespace AlneLor.Data.TrackSurvey {
    public interface SurveyTopoRecord : ITopoRecordData, IDeletable {
        SurveyTopoPoint TopoPoint { get; set; }
        void Init(SurveyTopoPoint TopoPoint, double dChainage, VelreRo point, double dLateral, double dHeight, double dLateralCanted, double dHeightCanted, double dSignedCant);
        bool HasEqualValues(SurveyTopoRecord other);

    }
}
