using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    /// <summary>
    /// The reference points of one trajectory, ordered by time, and the alignment of the trajectory
    /// between each two of them.
    /// </summary>
    internal sealed class ReferencePointSet
    {
        private ImuRailAligner _aligner;

        internal ReferencePointSet(IEnumerable<DistantReferencePoint> points)
        {
            Points = points.OrderBy(p => p.IMUData.TimeStamp).ToArray();
        }

        internal DistantReferencePoint[] Points { get; }

        /// <summary>
        /// Rotates and scales each section of <paramref name="data"/> between two reference points onto
        /// the surveyed points and recomputes the positions from the first reference point on.
        /// </summary>
        internal void RecomputePositionsGlobal(List<TrolleyIMUDataPoint> data, IProgress<int> progress, CancellationToken ct)
        {
            _aligner = new ImuRailAligner(Points.ToList());
            _aligner.Align(false, false);
            if (ct.IsCancellationRequested)
                return;
            ImuRailAligner.ApplyToTrolleyData(data, _aligner);
            IMUTrajectory.LinearForwardTrajectory(data, _aligner.Translation);
            progress?.Report(100);
        }

        /// <summary>
        /// Statistics of each section between two reference points, empty before
        /// <see cref="RecomputePositionsGlobal"/>.
        /// </summary>
        internal IEnumerable<IMULineStatistics> RecomputeStatistics()
        {
            return _aligner?.GetLineStatistics() ?? Enumerable.Empty<IMULineStatistics>();
        }
    }
}
