/*
 * Topo record values: a track chainage, global east, north and elevation, one horizontal and one
 * canted pair of lateral and height values, and a signed cant.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface ITopoRecordData {
        #region Track

        double Chainage { get; set; }

        #endregion

        #region Global

        double East { get; set; }
        double North { get; set; }
        double Elevation { get; set; }

        double LateralHoriz { get; set; }
        double HeightHoriz { get; set; }

        double LateralCanted { get; set; }
        double HeightCanted { get; set; }
        double SignedCant { get; set; }

        #endregion
    }
}
