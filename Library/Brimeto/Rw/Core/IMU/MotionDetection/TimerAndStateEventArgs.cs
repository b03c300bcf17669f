using System;

namespace Brimeto.Rw.Core.IMU.MotionDetection
{
    /// <summary>
    /// Describes a special leveling request.
    /// </summary>
    public class SpecialLevelingRequest
    {
        /// <summary>
        /// Duration is in seconds and is multiplied by the IMU frequency to get a sample count,
        /// e.g. 30 s at 100 Hz is 3000 samples.
        /// </summary>
        public SpecialLevelingRequest(int duration, bool ignoreWaitingPeriod)
        {
            Duration = duration;
            IgnoreWaitingPeriod = ignoreWaitingPeriod;
        }

        /// <summary>
        /// Gets the duration in seconds of the special leveling request.
        /// </summary>
        public int Duration { get; private set; }

        /// <summary>
        /// Gets flag whether the special leveling request should first wait until the normal waiting period is over or not.
        /// </summary>
        public bool IgnoreWaitingPeriod { get; private set; }
    }

    /// <summary>
    /// Provides data for the seconds elapsed event.
    /// </summary>
    public class TimeElapsedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the remaining seconds of the process.
        /// </summary>
        public int SecondsElapsed { get; private set; }

        /// <summary>
        /// Constructor for time elapsed event args.
        /// </summary>
        /// <param name="seconds">Time to wait before acquiring the next data in seconds.</param>
        public TimeElapsedEventArgs(int seconds)
        {
            // Holds the remaining whole seconds, truncated by integer division, and may be
            // negative.
            SecondsElapsed = seconds;
        }
    }
}
