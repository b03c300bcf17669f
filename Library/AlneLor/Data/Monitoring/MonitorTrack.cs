/*
 * Abstract track record with a name, a timestamp and a raw byte payload; the helper methods route
 * all setup through the abstract Init, either copying another track or starting a reference track
 * with a null job.
 */
using System;

namespace AlneLor.Data.Monitoring
{
    public abstract class MonitorTrack
    {
        public abstract void Delete();
        public abstract string Name { get; set; }
        public abstract DateTime Timestamp { get; set; }
        public abstract byte[] ReadRawTrack();
        public abstract void WriteRawTrack(byte[] data);
        public abstract bool IsReferenceTrack { get; set; }
        public abstract void Init(MonitorTrackJob monitorJob, string name, DateTime timestamp);
        public abstract bool DisableInGraphic { get; set; }

        public void Init(MonitorTrackJob monitorJob, MonitorTrack track)
        {
            Init(monitorJob, track.Name, track.Timestamp);
            // The payload is written only after Init, and a null or empty source payload is
            // skipped, so the new track keeps whatever Init left.
            var dat = track.ReadRawTrack();
            if(dat != null && dat.Length > 0)
                WriteRawTrack(dat);
        }

        public override string ToString()
        {
            return string.Format(StringTable.pao(125401), Name, Timestamp.ToString(StringTable.pao(125421)));
        }

        public void InitRef(string name, DateTime timestamp)
        {
            Init(null, name, timestamp);
        }
    }
}
