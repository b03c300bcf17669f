/*
 * Abstract store that creates new jobs and tracks and lists the existing jobs.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Monitoring
{
    public abstract class MonitoringData
    {
        public abstract MonitorTrackJob CreateMonitorTrackJob();
        public abstract MonitorTrack CreateMonitorTrack();
        public abstract List<MonitorTrackJob> TrackJobs { get; }
    }
}
