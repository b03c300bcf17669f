using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Utils.Progress;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU
{
    /// <summary>
    /// The processed IMU measurements are returned as the result of the IMU data processor
    /// </summary>
    public sealed class IMUProcessorResult
    {
        private readonly IMUProcessorData imuProcessorData;
        private readonly IMUTrack imuTrajectory;
        private readonly DistantReferencePoint[] distantRefPoints;
        private readonly IMUStatistics statistics;

        internal IMUProcessorResult(
            IMUProcessorData imuProcessorData,
            IMUTrack imuTrajectory,
            IMUStatistics statistics,
            IList<DistantReferencePoint> distantRefPoints = null)
        {
            if (imuProcessorData == null) { throw new ArgumentNullException(nameof(imuProcessorData)); }
            if (imuTrajectory == null) { throw new ArgumentNullException(nameof(imuTrajectory)); }
            if (statistics == null) { throw new ArgumentNullException(nameof(statistics)); }

            this.imuProcessorData = imuProcessorData;
            this.imuTrajectory = imuTrajectory;
            this.statistics = statistics;
            // The list is copied to an array; null becomes an empty array, which makes the result
            // a preview trajectory.
            this.distantRefPoints = distantRefPoints?.ToArray() ?? Array.Empty<DistantReferencePoint>();
        }

        /// <summary>
        /// A value indicating whether the trajectory is based only on live data, or whether it has used directional
        /// information from targets to estimate the trajectory as well. The class contains extra information
        /// when the processed trajectory uses target measurements (distant reference points).
        /// </summary>
        public bool IsPreviewTrajectory => this.DistantReferencePoints == null || this.DistantReferencePoints.Length == 0;
        public IMUTrack IMUTrack => this.imuTrajectory;
        public MeasuredImuPoint[] MeasuredPoints => this.IMUTrack.MeasuredPoints;
        public DistantReferencePoint[] DistantReferencePoints => this.distantRefPoints;
        public IMUStatistics Statistics => this.statistics;

        /// <summary>
        /// Create a distant reference point for an object point, using the IMU data at the odometer
        /// of the given local track projection.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when the trajectory is not a preview trajectory</exception>
        /// <exception cref="NotSupportedException">Thrown when the track is not a left track</exception>
        internal DistantReferencePoint CreateDistantReferencePoint(
            ILocalTrackPlaneProjectionResult localProjection,
            string refpointId,
            Point3D objectPoint)
        {
            // Reference points are built only from a preview trajectory; one processed through
            // targets is rejected.
            bool trackIsPreview = this.IsPreviewTrajectory;
            if (!trackIsPreview)
            {
                throw new InvalidOperationException("Cannot generate ref point with direction, as IMU track isn't processed with targets");
            }

            IMUTrack imuTrack = this.IMUTrack;

            // Only left track is supported.
            Side processorSide = imuTrack.FixedSide;
            if (processorSide != Side.Left)
            {
                throw new NotSupportedException(processorSide.ToString());
            }
            // The offset is measured for the left side, the only side accepted above.
            CoordinateOffset3D localTrackCursorOffset = localProjection.MeasureOffsetForImuDataProcessor(processorSide);

            TrolleyIMUDataPoint imuDataOnGauge;
            double imuDataOdometer = imuTrack.ConvertParametricLocationToOdometer(localProjection.ParametricSplineLocation);
            List<TrolleyIMUDataPoint> rawImuDatapoints = this.imuProcessorData.ImuData;
            // The search key is the unmodified odometer, so the list must be ordered by it; a
            // negative result is the complement of the insertion position and is passed on to
            // locate the neighbours.
            int index = BinarySearchExtensions.BinarySearch(rawImuDatapoints, imuDataOdometer, x => x.UnmodifiedOdometer);
            if (index >= 0)
            {
                TrolleyIMUDataPoint dataPoint = rawImuDatapoints[index];

                // No interpolation needed as the total station and IMU measured at the same odometer.
                imuDataOnGauge = new TrolleyIMUDataPoint(
                    dataPoint.TimeStamp,
                    imuDataOdometer,
                    dataPoint.UnmodifiedOdometer,
                    dataPoint.Gauge,
                    localProjection.DirectionForward,
                    localProjection.DirectionRight,
                    localProjection.DirectionUpwards,
                    localProjection.LeftRailAtInnerEdge);
            }
            else
            {
                // Total station and IMU did not have measurements with the same odometer.
                // Find two measurements on each side, and interpolate between them.
                TrolleyPointInterpolator.FindBracketingPoints(rawImuDatapoints, index, out TrolleyIMUDataPoint imuDataBefore, out TrolleyIMUDataPoint imuDataAfter);
                // Linear weights from the unmodified odometers: at 12.5 between 12.0 and 13.0
                // every interpolated value lies halfway between its two neighbours.
                double odometer = imuDataOdometer;
                double odoBefore = imuDataBefore.UnmodifiedOdometer;
                double odoAfter = imuDataAfter.UnmodifiedOdometer;
                // The third argument fills the unmodified odometer slot, yet it is interpolated
                // from the modified odometers of the neighbours, while the weights come from their
                // unmodified odometers.
                imuDataOnGauge = new TrolleyIMUDataPoint(
                    LinearInterpolation.Interpolate(odometer, odoBefore, odoAfter, imuDataBefore.TimeStamp, imuDataAfter.TimeStamp),
                    imuDataOdometer,
                    LinearInterpolation.Interpolate(odometer, odoBefore, odoAfter, imuDataBefore.ModifiedOdometer, imuDataAfter.ModifiedOdometer),
                    LinearInterpolation.Interpolate(odometer, odoBefore, odoAfter, imuDataBefore.Gauge, imuDataAfter.Gauge),
                    localProjection.DirectionForward,
                    localProjection.DirectionRight,
                    localProjection.DirectionUpwards,
                    localProjection.LeftRailAtInnerEdge);
            }

            return DistantReferencePoint.CreateFromOffset(
                refpointId,
                imuDataOnGauge,
                localTrackCursorOffset,
                objectPoint);
        }


        /// <summary>
        /// Process the result processor data into a global trajectory through the given distant reference points.
        /// </summary>
        /// <param name="settings">The settings used for calculating the trajectory</param>
        /// <param name="rps">The reference points to make the curve through</param>
        /// <param name="progress">The progress</param>
        /// <param name="cancellationToken">The cancellation token</param>
        internal IMUProcessorResult ProcessTrajectory(
            IMUProcessorSettings settings,
            IEnumerable<DistantReferencePoint> rps,
            IProgress<int> progress,
            System.Threading.CancellationToken cancellationToken)
        {
            if (rps == null)
            {
                throw new ArgumentNullException(nameof(rps));
            }
            // Only a preview trajectory may be reprocessed, so reference points are never layered
            // on an already processed result.
            if (!this.IsPreviewTrajectory)
            {
                throw new InvalidOperationException();
            }

            // Cancellation returns null instead of throwing, so callers must check for null;
            // progress must be non-null as it is used without a check.
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            progress.Report(0);
            //First make a copy of the imuProcessorData as it will be modified
            IMUProcessorData imuProcessorData = this.imuProcessorData.Copy();
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            progress.Report(30);
            // The remaining work reports into the 30 to 100 range of the outer progress.
            IProgress<int> subStageProgress = new ProgressStage(progress, 30, 100);
            // Ordered by time stamp and cloned with copied IMU data, so the inserted samples are
            // separate from the caller's reference points.
            List<DistantReferencePoint> sortedDistantRefPoints = rps
                .OrderBy(refPoint => refPoint.IMUData.TimeStamp)
                .Select(refPoint => refPoint.CloneWithCopiedImuData())
                .ToList();

            List<TrolleyIMUDataPoint> rawIMUDataPoints = imuProcessorData.ImuData;
            foreach (DistantReferencePoint dr in sortedDistantRefPoints)
            {
                InsertDistantReferencePoint(rawIMUDataPoints, dr.IMUData);
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            return imuProcessorData.GlobalTrajectory(settings, sortedDistantRefPoints, subStageProgress, cancellationToken);
        }

        /// <summary>
        /// Insert a distant reference point into the sorted list of IMU datapoints, replacing a datapoint
        /// with the same time stamp.
        /// </summary>
        /// <param name="rawIMUDataPoints">The existing IMU datapoints, sorted by time</param>
        /// <param name="distantIMUData">The reference point to insert</param>
        private static void InsertDistantReferencePoint(List<TrolleyIMUDataPoint> rawIMUDataPoints, TrolleyIMUDataPoint distantIMUData)
        {
            int csTimestampSearchRaw = BinarySearchExtensions.BinarySearch(rawIMUDataPoints, distantIMUData.TimeStamp, x => x.TimeStamp);
            // A sample with the same time stamp is replaced, so a reference point never duplicates
            // a time stamp already in the list.
            if (csTimestampSearchRaw >= 0)
            {
                rawIMUDataPoints[csTimestampSearchRaw] = distantIMUData;
            }
            else
            {
                // Insert the distant reference point at the position that keeps the list sorted by time.
                int index = ~csTimestampSearchRaw;
                rawIMUDataPoints.Insert(index, distantIMUData);
            }
        }
    }
}
