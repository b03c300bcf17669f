/*
 * A minimal point made of name, code and time text plus east, north and elevation coordinates, all
 * settable.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface IBasicPoint {
        string Name { get; set; }

        string Code { get; set; }

        string Time { get; set; }

        double East { get; set; }

        double North { get; set; }
        double Elevation { get; set; }
    }
}
