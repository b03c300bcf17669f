namespace Brimeto.Rw.IO.Track.Factory
{
    // ReSharper disable once CheckNamespace

    using System;

    /// <summary>
    /// Event data for progress notifications.
    /// </summary>
    public class ProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor checks this value, so it always lies between 0 and 100 inclusive.
        /// </summary>
        private readonly int mProgress;

        public ProgressChangedEventArgs(int progress)
        {
            if (progress < 0 || progress > 100)
            {
                var message = string.Format("The given value {0} is not valid for progress. Expected a value between 0 and 100", progress);
                throw new ArgumentOutOfRangeException(nameof(progress), message);
            }

            mProgress = progress;
        }

        /// <summary>
        /// Gets the progress in percent.
        /// 0..100
        /// </summary>
        public int Progress => mProgress;
    }
}
