/*
 * The connection result between two measure lines of a job, named by Line1 and Line2. It holds a
 * status, the angle, station, lateral and height deltas, and whether either line was reversed.
 */
using System;

namespace AlneLor.Data.CylenixIms
{
    public abstract class JobLinkStatistic
    {
        public abstract void Delete();
        public abstract string Line1 { get; set; }
        public abstract string Line2 { get; set; }
        public abstract ImsLineConnectionStatus ConnectionStatus { get; set; }
        public abstract double DeltaAngle { get; set; }
        public abstract double DeltaStation { get; set; }
        public abstract double DeltaLateral { get; set; }
        public abstract double DeltaHeight { get; set; }
        public abstract bool IsLine1Reversed { get; set; }
        public abstract bool IsLine2Reversed { get; set; }
        public abstract DateTime Timestamp { get; set; }
        public abstract void Init(Job job, string line1, string line2, ImsLineConnectionStatus connectionStatus, double deltaAngle, double deltaStation, double deltaLateral, double deltaHeight, bool line1Reversed, bool line2Reversed, DateTime timestamp);
        /// <summary>
        /// Copies every value of other in the abstract Init's order, so only the job differs. Line1
        /// and Line2 are copied as name strings, so the copy refers to the lines by name.
        /// </summary>
        public void Init(Job job, JobLinkStatistic other)
        {
            Init(job, other.Line1, other.Line2, other.ConnectionStatus, other.DeltaAngle, other.DeltaStation, other.DeltaLateral,
                other.DeltaHeight, other.IsLine1Reversed, other.IsLine2Reversed, other.Timestamp);
        }
    }
}
