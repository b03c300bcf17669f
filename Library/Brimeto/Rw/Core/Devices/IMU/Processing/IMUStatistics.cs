/*
 * Summarises one IMU trolley run for acceptance checks. The constructor derives from the sampled
 * data: travelled lengths, duration, calibration offsets, leveling quality and age, velocity
 * figures and the number of pause regions. It also stores the measured and removed points of
 * interest. The static GetPropertyErrorState maps a single statistic value to AllFine, Warning or
 * Error using fixed thresholds. PropertyHasWarnings and PropertyHasErrors are thin wrappers over
 * that mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    /// <summary>
    /// This class collects measurement statistics, which are processed and verified according to acceptance criteria. 
    /// </summary>
    public class IMUStatistics
    {
        /// <summary>
        /// MeasuredPoints must be assigned before the leveling block and before
        /// UpdateSwitchRegionCount, because both go through StartPoint or EndPoint. If leveling is
        /// given, validPoIs must hold at least one point, or First() throws.
        /// </summary>
        public IMUStatistics(IList<TrolleyIMUDataPoint> imuData, double dataFrequency, IMUCalibration mechanicalCalibration,
                                     LevelingData leveling, IMULineStatistics lineStatistics, IList<IMUPointInfo> removedPoIs,
                                     IEnumerable<MeasuredImuPoint> validPoIs)
        {
            if (imuData == null)
                throw new ArgumentNullException();

            // Only the first sample's position is checked; later samples are used as given.
            if (imuData.Count == 0 || imuData[0].Position.IsUndefined)
                throw new ArgumentException("There is no fitting IMU data.");

            NumImuPoints = imuData.Count;
            DataFrequency = dataFrequency;
            RemovedMeasurementPoints = removedPoIs;
            MeasuredPoints = validPoIs.ToList();

            if (mechanicalCalibration != null)
            {
                MechanicalRollOffset = mechanicalCalibration.MechanicalRollOffset;
                MechanicalPitchOffset = mechanicalCalibration.MechanicalPitchOffset;
            }
            else
            {
                MechanicalRollOffset = 0;
                MechanicalPitchOffset = 0;
            }

            // The list holds at most the single lineStatistics passed in. The RefPoint* properties
            // read its last entry.
            LineStatistics = new List<IMULineStatistics>();

            if (lineStatistics != null)
            {
                LineStatistics.Add(lineStatistics);
            }

            var start = imuData[0];
            var end = imuData[imuData.Count - 1];

            // Lengths compare only the first and last samples and ignore travel in between.
            // Example: odometers 12.0 and 2.5 give 9.5 whichever way the trolley moved.
            OdometerUnmodifiedLength = Math.Abs(start.UnmodifiedOdometer - end.UnmodifiedOdometer);
            FixedSideOdometerLength = Math.Abs(start.ModifiedOdometer - end.ModifiedOdometer);
            DurationSeconds = end.TimeStamp - start.TimeStamp;

            if (leveling != null)
            {
                LevelingGyroStdX = leveling.StdGyroX;
                LevelingGyroStdY = leveling.StdGyroY;
                LevelingGyroStdZ = leveling.StdGyroZ;
                RefPointLevelingRotation = leveling.EstimateDriftAngle().Rad;
                // Example: start point at 125000 ms and leveling last at 5000 ms give 120 s. A
                // leveling newer than the start point would be negative and is clamped to 0.
                LevelingAgeSeconds = (StartPoint.TimestampMs - leveling.LastTimestampMs) / 1000d;
                LevelingAgeSeconds = LevelingAgeSeconds < 0 ? 0 : LevelingAgeSeconds;
            }
            else
            {
                // RefPointLevelingRotation stays 0 here. NaN for the age falls through every
                // threshold comparison, so its error state reads AllFine.
                LevelingGyroStdY = LevelingGyroStdZ = LevelingGyroStdX = LevelingAgeSeconds = double.NaN;
            }

            UpdateVelocityInfo(imuData);
            UpdateSwitchRegionCount(MeasuredPoints);
        }

        public int NumImuPoints { get; private set; }

        public double DurationSeconds { get; private set; }

        public double LevelingAgeSeconds { get; private set; }

        /// <summary>
        /// Measurement frequency in Hz.
        /// </summary>
        public double DataFrequency { get; private set; }

        /// <summary>
        /// Unmodified Odometer length spent from start to stop (in m).
        /// </summary>
        public double OdometerUnmodifiedLength { get; private set; }

        /// <summary>
        /// Odometer length spent on the fixed odometer side from start to stop (in m).
        /// </summary>
        public double FixedSideOdometerLength { get; private set; }

        public double MechanicalRollOffset { get; private set; }

        public double MechanicalPitchOffset { get; private set; }

        public int NumPauseRegions { get; private set; }


        public double AvgVelocity { get; private set; }

        public double MaxVelocity { get; private set; }

        /// <summary>
        /// Points, which were removed from IMU because they are outside of the measurement region..
        /// </summary>
        public IList<IMUPointInfo> RemovedMeasurementPoints { get; private set; }

        public IList<MeasuredImuPoint> MeasuredPoints { get; private set; }

        /// <summary>
        /// Throws InvalidOperationException when MeasuredPoints is empty.
        /// </summary>
        public MeasuredImuPoint StartPoint
        {
            get { return MeasuredPoints.First(); }
        }

        public MeasuredImuPoint EndPoint
        {
            get { return MeasuredPoints.Last();}
        }

        public IList<IMULineStatistics> LineStatistics { get; private set; }

        /// <summary>
        /// Line statistics belong to the last line.
        /// </summary>
        public double RefPointHorizontalRotation
        {
            // Returns 0 when no line statistics were supplied.
            get { return LineStatistics != null && LineStatistics.Any() ? LineStatistics.Last().RefPointHorizontalRotation : 0; }
        }

        /// <summary>
        /// Line statistics belong to the last line.
        /// </summary>
        public double RefPointVerticalRotation
        {
            get { return LineStatistics != null && LineStatistics.Any() ? LineStatistics.Last().RefPointVerticalRotation : 0; }
        }

        public double RefPointLevelingRotation { get; private set; }

        public double RefPointOdometerScale
        {
            get { return LineStatistics != null && LineStatistics.Any() ? LineStatistics.Last().RefPointOdometerScale : 0; }
        }

        public double LevelingGyroStdX { get; private set; }

        public double LevelingGyroStdY { get; private set; }

        public double LevelingGyroStdZ { get; private set; }


        /// <summary>
        /// Counts the points of one type in MeasuredPoints and in RemovedMeasurementPoints, then
        /// subtracts. Example: 5 registered and 2 removed give numMeasured 3.
        /// </summary>
        public RemovedPointOfInterestInfo GetPointExlusionInfo(MeasurementPointType type)
        {
            var numRegistered = MeasuredPoints.Count(x => x.Type == type);
            var numRemoved = RemovedMeasurementPoints.Count(x => x.Type == type);
            var numMeasured = numRegistered - numRemoved;

            return new RemovedPointOfInterestInfo(type, numRemoved, numMeasured);
        }

        public static bool PropertyHasWarnings(double value, IMUStatisticProperty property)
        {
            // Compares the state by enum value, so any state declared at or above Warning counts.
            return GetPropertyErrorState(value, property) >= StatisticsPropertyErrorState.Warning;
        }

        public static bool PropertyHasErrors(double value, IMUStatisticProperty property)
        {
            return GetPropertyErrorState(value, property) == StatisticsPropertyErrorState.Error;
        }

        /// <summary>
        /// Determines tolerance state of given statistic property.
        /// </summary>
        /// <param name="propertyValue">value of property</param>
        /// <param name="property">IMU statistic property to be verified</param>
        /// <returns>StatisticsPropertyErrorState with AllFine if not threshold was violated</returns>
        public static StatisticsPropertyErrorState GetPropertyErrorState(double propertyValue, IMUStatisticProperty property)
        {
            switch (property)
            {
                case IMUStatisticProperty.MechanicalRollOffset:
                case IMUStatisticProperty.MechanicalPitchOffset:
                    // Example: a roll offset of 0.3 lies outside ±0.1 but inside ±0.6, giving
                    // Warning.
                    return GetPropertyRangeErrorState(propertyValue, 0, 0.1, 0.6); //Warning  0.1, Error 0.6

                case IMUStatisticProperty.LevelingAgeSeconds:  // warning after 600 seconds and error after 30 minutes
                    return GetPropertyMaxValueState(propertyValue, 600, 1800);

                case IMUStatisticProperty.AvgVelocity:
                    // Target 1.2 with warning tolerance 0.8 and error tolerance 1.2. Below 0.4 or
                    // above 2.0 is Warning; below 0 or above 2.4 is Error.
                    return GetPropertyRangeErrorState(propertyValue, 1.2, 0.8, 1.2);

                case IMUStatisticProperty.NumSwitchRegions:
                    // Limits are strict, so 3 regions give Warning and 4 give Error.
                    return GetPropertyMaxValueState(propertyValue, 2, 3);

                case IMUStatisticProperty.RefPointOdometerScale:
                    return GetPropertyRangeErrorState(propertyValue, 1, 0.01, 0.05);

                case IMUStatisticProperty.NumTotalImuPoints:
                    // Negating turns a minimum into a maximum check. Example: 500 points become
                    // -500 > -1000, giving Warning; 50 become -50 > -100, giving Error.
                    return GetPropertyMaxValueState(-propertyValue, -1000, -100);
            }

            // Properties not listed above, and NaN values, which fail every comparison, end as
            // AllFine.
            return StatisticsPropertyErrorState.AllFine;
        }


        private static StatisticsPropertyErrorState GetPropertyMaxValueState(double value, double warningLimit, double errorLimit)
        {
            // Both limits are exclusive, and the error limit is tested first so it wins.
            if (value > errorLimit) return StatisticsPropertyErrorState.Error;
            if (value > warningLimit) return StatisticsPropertyErrorState.Warning;
            return StatisticsPropertyErrorState.AllFine;
        }

        private static StatisticsPropertyErrorState GetPropertyRangeErrorState(double value, double target, double warningTol, double errorTol)
        {
            // The error band is tested first. A value exactly at target ± tolerance still counts
            // as inside.
            if (value > target + errorTol || value < target - errorTol) return StatisticsPropertyErrorState.Error;
            if (value > target + warningTol || value < target - warningTol) return StatisticsPropertyErrorState.Warning;
            return StatisticsPropertyErrorState.AllFine;
        }

        private void UpdateVelocityInfo(IList<TrolleyIMUDataPoint> data)
        {
            UpdateVelocityInfo(data, 1);
        }

        /// <summary>
        /// Pairs each anchor sample with the next sample at least minTimeBetween later. The anchor
        /// then moves to that sample, and samples in between are skipped. Example: times 0, 0.5,
        /// 1.0, 2.2 with odometers 0, 0.6, 1.2, 2.4 give speeds 1.2 and 1.0, so the average is 1.1
        /// and the max is 1.2.
        /// </summary>
        private void UpdateVelocityInfo(IList<TrolleyIMUDataPoint> data, double minTimeBetween)
        {
            Func<TrolleyIMUDataPoint, TrolleyIMUDataPoint, double> calculateVelocity =
                (first, second) => (first.UnmodifiedOdometer - second.UnmodifiedOdometer)/
                                   (first.TimeStamp - second.TimeStamp);
            var velocityStats = new OnlineStatistics();
            TrolleyIMUDataPoint left = data.First();
            foreach (TrolleyIMUDataPoint right in data)
            {
                // On the first pass right equals left, so the zero time gap skips it.
                if (right.TimeStamp - left.TimeStamp < minTimeBetween) continue;

                velocityStats.AddData(Math.Abs(calculateVelocity(right, left)));
                left = right;
            }

            // use velocity between first and last as average
            if (velocityStats.Count == 0 && data.Count >= 2)
            {
                // When no pair spans the gap, the whole-run speed is used. Unlike the loop, it is
                // not made absolute.
                velocityStats.AddData(calculateVelocity(data.Last(), data.First()));
            }

            // Reads the first component of the statistics' mean and maximum.
            AvgVelocity = velocityStats.Mean[0];
            MaxVelocity = velocityStats.Max[0];
        }

        private void UpdateSwitchRegionCount(IList<MeasuredImuPoint> pois)
        {
            if (pois != null)
            {
                List<MeasuredImuPoint> pausePois = null;
                // Only points strictly between the start and end timestamps count, so the start
                // and end points themselves are excluded.
                pausePois = pois.Where(IsPauseRegion).ToList();

                if (pausePois != null && pausePois.Any())
                {
                    // Counts MeasurementPauseStart points against the type whose enum value
                    // follows it. Unequal counts throw InvalidDataException out of the
                    // constructor.
                    NumPauseRegions = GetTypePairCount(pausePois, MeasurementPointType.MeasurementPauseStart);
                    return;
                }
            }

            NumPauseRegions = 0;
        }

        private static int GetTypePairCount(List<MeasuredImuPoint> pois, MeasurementPointType type)
        {
            int count1 = pois.Count(x => x.Type == type);
            // Relies on the partner type being declared directly after the given type in the enum.
            int count2 = pois.Count(x => x.Type == (type + 1));

            if (count1 == count2)
            {
                return count1;
            }
            throw new System.IO.InvalidDataException("unbalanced point of interest pair count.");
        }

        private bool IsPauseRegion(MeasuredImuPoint poi)
        {
            // Runs once per point of interest and reads First() and Last() on every call.
            return poi.TimestampMs > StartPoint.TimestampMs && poi.TimestampMs < EndPoint.TimestampMs;
        }
    }
}
