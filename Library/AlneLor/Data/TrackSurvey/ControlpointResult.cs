/*
 * Holds the result for one survey control point as nine deltas in three groups: east, north and
 * elevation; SD, Hz and V; and angle, lateral and distance. It is filled from an ObservationDelta
 * or by the parameterless Init.
 */
using AlneLor.Data.TrackSurvey.Util;

namespace AlneLor.Data.TrackSurvey {
    public interface ControlpointResult : IDeletable {
        SurveyControlPoint Controlpoint { get; set; }

        #region Deltas

        double DeltaEast { get; set; }
        double DeltaNorth { get; set; }
        double DeltaElevation {get;set;}

        double DeltaSD { get; set; }
        double DeltaHz { get; set; }
        double DeltaV { get; set; }

        double DeltaAngle { get; set; }
        double DeltaLateral { get; set; }
        double DeltaDistance { get; set; }

        #endregion

        /// <summary>
        /// Name is the only member here with a getter and no setter.
        /// </summary>
        string Name { get; }

        void Init(ObservationDelta od);
        void Init();
        bool HasEqualValues(ControlpointResult other);
    }
}
