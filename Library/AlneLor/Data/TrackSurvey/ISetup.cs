/*
 * Common setup data: a name, its job and a timestamp string.
 */
namespace AlneLor.Data.TrackSurvey {
    public interface ISetup {
        string Name { get; set; }

        Job JobOb { get; set; }
        string TimeStamp { get; set; }
    }
}
