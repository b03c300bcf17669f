/*
 * Event data carrying a LevelingData that the constructor requires to be non-null and that the
 * private setter keeps fixed afterwards.
 */
using System;
using Brimeto.Rw.Core.IMU.Models.Measurements;

namespace Brimeto.Rw.Core.IMU.MotionDetection
{
    public class LevelingAvailableEventArgs : EventArgs
    {
        public LevelingAvailableEventArgs(LevelingData leveling)
        {
            this.Leveling = leveling ?? throw new ArgumentNullException();
        }

        private LevelingData leveling;

        public LevelingData Leveling
        {
            get { return this.leveling; }
            private set { this.leveling = value; }
        }
    }
}
