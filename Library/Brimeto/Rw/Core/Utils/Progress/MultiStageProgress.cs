/*
 * Combines several consecutive stages, each reporting 0 to 100, into one overall percentage passed
 * to a handler. Callers report within the current stage and call BeginNextStage between stages.
 * Stage numbering starts at zero, and only increases of the overall value are forwarded.
 */
using System;

namespace Brimeto.Rw.Core.Utils.Progress
{
    public sealed class MultiStageProgress : IProgress<int>
    {
        private readonly IProgress<int> _handler;
        private readonly int _numberOfStages;
        private int _lastValue = -1;

        public MultiStageProgress(Action<int> handler, int numberOfStages)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            if (numberOfStages < 1)
                throw new ArgumentOutOfRangeException(nameof(numberOfStages));

            // Progress<int> invokes the handler on the synchronization context captured when this
            // constructor runs, or on the thread pool when there is none.
            _handler = new Progress<int>(handler);
            _numberOfStages = numberOfStages;
        }

        public int NumberOfStages => _numberOfStages;
        public int CurrentStage { get; private set; }

        public void BeginNextStage()
        {
            CurrentStage++;
        }

        public void Report(int value)
        {
            if (value < 0 || 100 < value)
                throw new ArgumentOutOfRangeException(nameof(value));

            // Example with 4 stages: stage 1 at 50 gives (100 + 50) / 4 = 37 after truncation.
            // Once CurrentStage reaches NumberOfStages, any value above 0 exceeds 100 and throws
            // below.
            var fullProgress = (int) ((100.0 * CurrentStage + value) / NumberOfStages);
            if (fullProgress < 0 || 100 < fullProgress)
                throw new InvalidOperationException(fullProgress.ToString());

            if (fullProgress <= _lastValue) return;
            _lastValue = fullProgress;

            _handler.Report(fullProgress);
        }
    }
}
