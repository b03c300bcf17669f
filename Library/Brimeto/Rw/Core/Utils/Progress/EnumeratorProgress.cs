/*
 * Counts calls to Update against a fixed maximum and reports the rounded percentage to a callback,
 * skipping any report that would not raise the last value sent.
 */
using System;

namespace Brimeto.Rw.Core.Utils.Progress
{
    public sealed class EnumeratorProgress
    {
        private readonly IProgress<int> _progressCallback;
        private readonly long _maximum;
        private long _count;
        private int _lastValue = -1;

        public EnumeratorProgress(IProgress<int> progressCallback, int maximum)
            : this(progressCallback, (long) maximum)
        {
        }

        public EnumeratorProgress(IProgress<int> progressCallback, long maximum)
        {
            _progressCallback = progressCallback ?? throw new ArgumentNullException(nameof(progressCallback));
            _maximum = maximum;
        }

        public void Update()
        {
            _count++;

            // Example with maximum 200: the first call gives Math.Round(0.5) = 0, which beats the
            // initial -1 and is reported, and the second call gives 1; halves round to even.
            var value = (int) Math.Round(100 * _count / ((double) _maximum));
            if (value <= _lastValue) return;
            _lastValue = value;

            _progressCallback.Report(value);
        }
    }
}
