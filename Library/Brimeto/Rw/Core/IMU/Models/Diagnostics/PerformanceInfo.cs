using System;
using System.Diagnostics;

namespace Brimeto.Rw.Core.IMU.Models.Diagnostics
{
    /// <summary>
    /// System performance information
    /// </summary>
    public class PerformanceInfo
    {
        /// <summary>
        /// Kilobyte
        /// </summary>
        public const Single Kb = 1E-03f;

        /// <summary>
        /// Megabyte
        /// </summary>
        public const Single Mb = 1E-06f;

        // Static context

        private static Process currentProcess;
        private static DateTime lastSampleTime;
        private static Double lastTotalCpuMs;

        // Fields

        private TimeSpan _runtime;
        private TimeSpan _totalProcessorTime;
        private Int32 _processorCount;
        private Int32 _threads;
        private Single _loadSinceLastRequest;
        private Single _loadTotal;
        private Single _workingSetMb;

        /// <summary>
        /// Total running time
        /// </summary>
        public TimeSpan Runtime { get => _runtime; set => _runtime = value; }

        /// <summary>
        /// Total CPU time
        /// </summary>
        public TimeSpan TotalProcessorTime { get => _totalProcessorTime; set => _totalProcessorTime = value; }

        /// <summary>
        /// Physical processor count
        /// </summary>
        public Int32 ProcessorCount { get => _processorCount; set => _processorCount = value; }

        /// <summary>
        /// Thread count
        /// </summary>
        public Int32 Threads { get => _threads; set => _threads = value; }

        /// <summary>
        /// CPU usage, as ratio (aka percent)
        /// </summary>
        public Single LoadSinceLastRequest { get => _loadSinceLastRequest; set => _loadSinceLastRequest = value; }

        /// <summary>
        /// CPU usage, total, as ratio (aka percent)
        /// </summary>
        public Single LoadTotal { get => _loadTotal; set => _loadTotal = value; }

        /// <summary>
        /// RAM usage, in megabytes
        /// </summary>
        public Single WorkingSetMb { get => _workingSetMb; set => _workingSetMb = value; }

        /// <summary>
        /// Cnstr
        /// </summary>
        public PerformanceInfo()
        {
            // Static initialization

            Double currentTotalCpuMs;
            Double previousTotalCpuMs;

            DateTime now = DateTime.Now;

            // The first instance only seeds the shared static baseline, which all later instances
            // compare against. This static state is not guarded against concurrent constructors.
            if (currentProcess == null)
            {
                currentProcess = Process.GetCurrentProcess();
                currentTotalCpuMs = currentProcess.TotalProcessorTime.TotalMilliseconds;
                // On the first sample the elapsed time is measured from process start, so the
                // first "since last request" load equals the lifetime load.
                previousTotalCpuMs = (now - currentProcess.StartTime).TotalMilliseconds;
                lastSampleTime = now;
                lastTotalCpuMs = currentTotalCpuMs;
            }
            else
            {
                // Refresh is needed because Process caches values; without it thread count and
                // working set would stay at the first reading.
                currentProcess.Refresh();
                previousTotalCpuMs = lastTotalCpuMs;
                Double totalCpuMs = currentProcess.TotalProcessorTime.TotalMilliseconds;
                // From here on the two locals hold deltas: CPU milliseconds used since the
                // previous sample, then wall milliseconds elapsed. For example, 250 ms CPU over
                // 1000 ms gives 0.25.
                currentTotalCpuMs = totalCpuMs - previousTotalCpuMs;
                previousTotalCpuMs = (now - lastSampleTime).TotalMilliseconds;
                lastSampleTime = now;
                lastTotalCpuMs = totalCpuMs;
            }
            Process process = currentProcess;

            // Information building

            Runtime = now - process.StartTime;
            TotalProcessorTime = process.TotalProcessorTime;
            ProcessorCount = Environment.ProcessorCount;
            Threads = process.Threads.Count;
            // Load is CPU time over wall time, not divided by ProcessorCount, so it can exceed 1
            // on multi-core machines. Two samples at the same instant divide by zero and give NaN
            // or infinity.
            LoadSinceLastRequest = (Single)(currentTotalCpuMs / previousTotalCpuMs);          // Loading since the last call to this method
            // Lifetime average load, read after Refresh, over the same Runtime as above.
            LoadTotal = (Single)(currentProcess.TotalProcessorTime.TotalMilliseconds / Runtime.TotalMilliseconds);   // Loading during entire lifetime
            // Decimal megabytes (1e6 bytes), unlike the MiB used for disk space.
            WorkingSetMb = process.WorkingSet64 * PerformanceInfo.Mb;
        }
    }
}
