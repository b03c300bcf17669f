namespace Brimeto.Rw.Core.IMU.AlignmentExternal
{
    /// <summary>
    /// Time frame and place of an azimuth alignment.
    /// </summary>
    public class AlignmentMetaData
    {
        public AlignmentMetaData(int durationInSeconds, int startTime, double latitude, bool oneSided)
        {
            DurationInSeconds = durationInSeconds;
            StartTime = startTime;
            Latitude = latitude;
            OneSided = oneSided;
        }

        public int DurationInSeconds { get; }

        /// <summary>Start time in ms.</summary>
        public int StartTime { get; }

        /// <summary>Latitude in radians.</summary>
        public double Latitude { get; }

        public bool OneSided { get; }
    }
}
