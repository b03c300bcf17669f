/*
 * An observation's SD, Hz and V readings, together with the setup and target they belong to.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface IObservationData {
        double SD { get; set; }
        double Hz { get; set; }
        double V { get; set; }

        TotalstationSetup Setup { get; set; }
        AlneLor.Data.Cylenix.Target Target { get; set; }
    }
}
