/*
 * Abstract point bound to a track job, with two code strings; the non-abstract Init copies another
 * point's name, both codes and coordinates into the abstract Init for a given job.
 */
using AlneLor.Data.Basic;

namespace AlneLor.Data.Monitoring
{
    public abstract class MonitorPoint : VelreRo
    {
        public abstract string Code { get; set; }
        public abstract string Code2 { get; set; }

        public void Init(MonitorTrackJob job, MonitorPoint point)
        {
            Init(job, point.Name, point.Code, point.Code2, point.East, point.North, point.Elevation);
        }

        public abstract void Delete();
        public abstract void Init(MonitorTrackJob job, string name, string code, string code2, double east, double north, double elevation);
    }
}
