/*
 * Maps a child operation's 0 to 100 progress onto a sub-range of a parent handler's scale and
 * forwards every report without filtering.
 */
using System;
using System.Diagnostics;

namespace Brimeto.Rw.Core.Utils.Progress
{
    [DebuggerDisplay("ProgressStage[ {_startValue} : {_endValue} ]")]
    public sealed class ProgressStage : IProgress<int>
    {
        private readonly IProgress<int> _handler;
        private readonly int _startValue;
        private readonly int _endValue;
        private readonly int _span;

        public ProgressStage(IProgress<int> handler, int startValue, int endValue)
        {
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));

            // The start must be 0 to 98 and the end above it, up to 100, so the span is at least
            // 1.
            if (startValue < 0 || 99 <= startValue)
                throw new ArgumentOutOfRangeException(nameof(handler));

            if (endValue <= startValue || 100 < endValue)
                throw new ArgumentOutOfRangeException(nameof(handler));

            _startValue = startValue;
            _endValue = endValue;
            _span = endValue - startValue;
        }

        public void Report(int value)
        {
            // Example with start 20 and end 60: value 50 gives 20 + 0.5 * 40 = 40. Fractions are
            // truncated toward zero, and the value itself is not range checked.
            var fullProgress = (int) (_startValue + value / 100.0f * _span);
            _handler.Report(fullProgress);
        }
    }
}
