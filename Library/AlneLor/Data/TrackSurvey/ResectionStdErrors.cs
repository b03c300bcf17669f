/*
 * Standard errors of a setup's resection in easting, northing and elevation, filled from a
 * ResectionErrorValues object or by the parameterless Init.
 */
using AlneLor.Data.TrackSurvey.Types;

namespace AlneLor.Data.TrackSurvey {
    public interface ResectionStdErrors : IDeletable {
        TotalstationSetup Setup { get; set; }
        double ErrorEasting { get; set; }
        double ErrorNorthing { get; set; }
        double ErrorElevation { get; set; }

        void Init(TotalstationSetup oTotalstationSetup, ResectionErrorValues oResectionErrorValues);
        void Init();
        bool HasEqualValues(ResectionStdErrors other);
    }
}
