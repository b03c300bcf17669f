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
    }
}
