/*
 * Converts an index within a range into an integer percentage and passes it on, either to a
 * progress event handler or to a callback, depending on the constructor used. Values equal to the
 * previous report are suppressed.
 */
namespace Brimeto.Rw.IO.Track.Factory
{
    using System;

    public class ProgressManager
    {
        private readonly object mSender;
        private readonly EventHandler<ProgressChangedEventArgs> mEventHandler;
        private readonly Action<object, int> mProgressCallback;

        /// <summary>
        /// Starts at -1 so the first computed percentage, even 0, is always reported.
        /// </summary>
        private int mPreviousProgress = -1;

        public ProgressManager(object sender, EventHandler<ProgressChangedEventArgs> eventHandler)
        {
            mSender = sender;
            mEventHandler = eventHandler;
        }

        public ProgressManager(object sender, Action<object, int> progressCallback)
        {
            mSender = sender;
            mProgressCallback = progressCallback;
        }

        public void UpdateProgress(int index, int maxIndex)
        {
            // The percentage is truncated, e.g. index 3 of maxIndex 7 gives 42.857, reported as
            // 42.
            var progress = (int)(100.0 * index / maxIndex);

            RaiseProgress(progress);
        }

        public void UpdateProgress(long index, long maxIndex)
        {
            var progress = (int)(100.0 * index / maxIndex);

            RaiseProgress(progress);
        }

        private void RaiseProgress(int progress)
        {
            if (progress == mPreviousProgress)
                return;

            // Only the delegate given to the constructor is set; the other stays null and is
            // skipped.
            mPreviousProgress = progress;
            mEventHandler?.Invoke(mSender, new ProgressChangedEventArgs(progress));
            mProgressCallback?.Invoke(mSender, progress);
        }
    }
}
