using System;

namespace Brimeto.Rw.Core.IMU.MotionDetection
{
    /// <summary>
    /// Provides data for the motion detector reset event.
    /// </summary>
    public class MotionDetectorResetEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MotionDetectorResetEventArgs"/> class.
        /// </summary>
        /// <param name="reason">Reason for the motion detector reset.</param>
        public MotionDetectorResetEventArgs(string reason)
        {
            // Stored exactly as passed. May be null when ResetWithReason is given null.
            Reason = reason;
        }

        /// <summary>
        /// Gets the reason of the reset.
        /// </summary>
        public string Reason { get; private set; }
    }
}
