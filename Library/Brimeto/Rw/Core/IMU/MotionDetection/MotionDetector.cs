namespace Brimeto.Rw.Core.IMU.MotionDetection
{
    using System;
    using System.Globalization;
    using Filter.IIR;
    using Models;
    using Models.Config;
    using Models.Measurements;
    using Utils;

    /// <summary>
    /// Class to detect when predefined duration of motionless of vehicle has happened.
    /// </summary>
    public sealed partial class MotionDetector
    {
        /// <summary>
        /// Waiting period between two leveling results in milliseconds.
        /// </summary>
        private const int OdometerResetTolerancePeriod = 60000;

        /// <summary>
        /// Max measurement difference of accelerometers.
        /// </summary>
        private const double MaxMeasurementDifferenceAccelerometers = 1.0;

        /// <summary>
        /// Max measurement difference gyros in radians (about <c>1.15</c> deg).
        /// </summary>
        private const double MaxMeasurementDifferenceGyro = 0.02;

        /// <summary>
        /// Max instability of accelerometers in sigma.
        /// </summary>
        private const double MaxInstabilityAccelerometers = 6.0;

        /// <summary>
        /// Minimum already moved distance while aligning in cm.
        /// </summary>
        private const int MinDistanceDifferenceMovedWhileAligning = 5;

        /// <summary>
        /// Minimum already moved distance while not aligning.
        /// </summary>
        private const int MinDistanceDifferenceMovedWhileNotAligning = 0;

        /// <summary>
        /// Max measurement difference roll pitch yaw in radians (about <c>0.06</c> deg).
        /// </summary>
        private const double MaxMeasurementDifferenceRollPitchYaw = 0.001;

        /// <summary>
        /// Number of samples between two stability checks.
        /// </summary>
        private readonly int _lastRegisteredDataMs;

        /// <summary>
        /// Contains information of the valid samples of the past motion.
        /// </summary>
        private readonly OnlineStatistics _onlineStatistics;

        /// <summary>
        /// 3 axes notch filter for accelerometers.
        /// </summary>
        private readonly IIRNotchFilter _accelerationFilterX;

        /// <summary>
        /// 3 axes notch filter for accelerometers.
        /// </summary>
        private readonly IIRNotchFilter _accelerationFilterY;

        /// <summary>
        /// 3 axes notch filter for accelerometers.
        /// </summary>
        private readonly IIRNotchFilter _accelerationFilterZ;

        /// <summary>
        /// Gets a value indicating whether a start timestamp of the current measurement is registered.
        /// </summary>
        private bool _pastTimestampValid;

        /// <summary>
        /// Gets a value indicating whether the next period check is because of an alignment.
        /// </summary>
        private bool _isAligning;

        /// <summary>
        /// Start timestamp of the current measurement in ms.
        /// </summary>
        private int _pastTimestampMs;

        /// <summary>
        /// Invalidation of the last leveling result needs to be possible.
        /// </summary>
        private volatile LevelingData _latestLevelingResult;

        /// <summary>
        /// Stores the maximal amount of data for the given duration.
        /// </summary>
        private readonly int _maxDataCapacity;

        /// <summary>
        /// Frequency filter settings.
        /// </summary>
        private readonly FrequencyFilterSettings _filterSettings;

        #region Events
        /// <summary>
        /// Event which will be called every time a new leveling result is available.
        /// </summary>
        public event EventHandler<LevelingAvailableEventArgs> LevelingAvailable;

        /// <summary>
        /// Event which will be called every time the MotionDetector gets reset.
        /// </summary>
        public event EventHandler<MotionDetectorResetEventArgs> Reset;

        /// <summary>
        /// Event which will be called every time a second got processed on valid data.
        /// </summary>
        public event EventHandler<TimeElapsedEventArgs> SecondElapsed = (sender, args) => { };

        /// <summary>
        /// Gets or sets a special leveling request while the motion detector is running.
        /// </summary>
        public SpecialLevelingRequest SpecialRequest { get; set; }
        #endregion

        /// <summary>
        /// Gets the IMU frequency.
        /// </summary>
        public int IMUFreqency { get; }

        /// <summary>
        /// Gets a value indicating whether the motion detector is currently filtering the series.
        /// </summary>
        public bool IsFiltering => (_accelerationFilterX != null);

        /// <summary>
        /// Gets the filter frequency of the main notch filter in Hz.
        /// </summary>
        public double FilterFrequency => FilterSettings.FilterFrequency;

        /// <summary>
        /// Gets the max data count the <see cref="MotionDetector"/> needs to work with the current configuration.
        /// </summary>
        public int MaxDataCount => _maxDataCapacity;

        /// <summary>
        /// Gets the quality of the main Notch Filter. This is used to calculate deviation of the main filter center.
        /// </summary>
        public double NotchQuality => FilterSettings.Quality;

        /// <summary>
        /// Gets the frequency filter settings that are used by this instance.
        /// </summary>
        public FrequencyFilterSettings FilterSettings => _filterSettings;

        /// <summary>
        /// Gets the latest leveling result that was calculated by this motion detector instance.
        /// Can be null if there wasn't any valid data yet.
        /// </summary>
        public LevelingData LatestLevelingResult => _latestLevelingResult;

        /// <summary>
        /// Initialize an instance of <see cref="MotionDetector"/>.
        /// </summary>
        public MotionDetector(int imuFreqency)
            : this(imuFreqency, FrequencyFilterSettings.None)
        {
        }

        /// <summary>
        /// <para>
        /// Initialize an instance of <see cref="MotionDetector"/>.
        /// </para>
        /// <para>
        /// It uses the given filter settings to filter all incoming data.
        /// </para>
        /// </summary>
        public MotionDetector(int imuFreqency, FrequencyFilterSettings filterSettings)
            : this(imuFreqency, filterSettings, 10)
        {
        }

        /// <summary>
        /// Reset the leveling process.
        /// </summary>
        /// <param name="reason">Reason for reset.</param>
        public void ResetDetector(string reason)
        {
            // Only the statistics are cleared here. _pastTimestampValid is left unchanged, so
            // callers that start a new window must clear it themselves.
            _onlineStatistics.Reset();

            // Raised after the statistics are emptied, so handlers already see a count of zero.
            // The reason may be null.
            Reset?.Invoke(this, new MotionDetectorResetEventArgs(reason));
        }

        /// <summary>
        /// Update the statistics with new data and calculate the standard deviation if necessary.
        /// </summary>
        /// <param name="raw">Current data.</param>
        /// <returns>A <see cref="MotionDetectorStatus"/> value representing the current state of the motion detector.</returns>
        public MotionDetectorStatus Update(ImuRawDataMessage raw, bool isAligning)
        {
            // In case of special leveling request set the new duration to keep consistency
            int requiredDataCount = (SpecialRequest?.Duration * IMUFreqency) ?? MaxDataCount;

            // If we changed between alignment and non-alignment mode, start with a clean slate and clear a potential result
            if (isAligning != _isAligning)
            {
                // The reason text uses the new mode value because the reset is raised before
                // _isAligning is updated.
                ResetDetector($"{nameof(_isAligning)} changed to {isAligning}");
                _isAligning = isAligning;
                _pastTimestampValid = false;
                // Dropping the previous result means the 60000 ms waiting period does not block
                // the first result in the new mode.
                _latestLevelingResult = null;
            }

            // define some fields
            int odometerRaw = raw.OdometerRaw;
            int timestampMs = raw.TimestampMs;

            // Only the first sample after a reset sets the window start. Later samples leave it as
            // it is.
            OperateClockSynch(timestampMs);

            // Raw values are divided by their integration times. A zero integration time yields
            // infinity or NaN rather than an exception.
            double accInteg = raw.AccelerometerIntegralTime;
            double gyroInteg = raw.GyroIntegralTime;
            /*
             * Internally the MotionDetector supports filtering of the incoming data.
             * If the frequency filter settings provided to the constructor were not <see cref="FrequencyFilterSettings.None"/> then
             * every accelerometer value is feed to a notch filter independently.
             * Additionally the odometer is not filtered like the other components, because we want a fast response on it.
             *
             */

            if (IsFiltering)
            {
                // The element order must follow the Const_SensorFusion indices.
                // CalculateAccelerometerStdAdHoc reads indices 0..2 directly, so the three
                // accelerations must stay first. Only the accelerations pass through the notch
                // filters.
                _onlineStatistics.AddData(new[]
                {
                    _accelerationFilterX.Filter(raw.AccelerationX / accInteg),
                    _accelerationFilterY.Filter(raw.AccelerationY / accInteg),
                    _accelerationFilterZ.Filter(raw.AccelerationZ / accInteg),
                    raw.Roll, raw.Pitch, raw.Yaw,
                    raw.GyroX / gyroInteg,
                    raw.GyroY / gyroInteg,
                    raw.GyroZ / gyroInteg,
                    odometerRaw
                });
            }
            else
            {
                // Keep the same element order as the filtered branch.
                _onlineStatistics.AddData(new[]
                {
                    raw.AccelerationX / accInteg,
                    raw.AccelerationY / accInteg,
                    raw.AccelerationZ / accInteg,
                    raw.Roll, raw.Pitch, raw.Yaw,
                    raw.GyroX / gyroInteg,
                    raw.GyroY / gyroInteg,
                    raw.GyroZ / gyroInteg,
                    odometerRaw
                });
            }

            // Each time a whole second of data is added, invoke the event with calculated remaining time.
            int currentCount = _onlineStatistics.Count;
            // Remaining seconds use integer division, e.g. 100 Hz, 1000 required, 350 samples
            // gives (1000 - 350) / 100 = 6. The value can go negative once the count passes the
            // required count.
            if (currentCount % IMUFreqency == 0)
            {
                SecondElapsed?.Invoke(this, new TimeElapsedEventArgs((requiredDataCount - currentCount) / IMUFreqency));
            }

            // The stability checks run only on every _lastRegisteredDataMs-th sample. All samples
            // in between report Idle.
            if ((currentCount % _lastRegisteredDataMs) != 0)
            {
                return MotionDetectorStatus.Idle;
            }

            // Allowed odometer difference depending on the alignment mode.
            int allowedOdometerDifference = _isAligning ? MinDistanceDifferenceMovedWhileAligning : MinDistanceDifferenceMovedWhileNotAligning;

            // Available Samples:
            // Only valid odometer difference, this only considers odometer data.
            double odometerDelta = CalculateOdometerDelta();
            string reasonResetting;
            // Outside alignment the limit is 0, so any odometer change resets the window. While
            // aligning, up to 5 counts are tolerated.
            if (odometerDelta > allowedOdometerDifference)
            {
                reasonResetting = string.Format(CultureInfo.InvariantCulture, resMotDet.Resetting_Odometer_InstabilityDetected_0_f2, odometerDelta);
                ResetWithReason(reasonResetting);
                return MotionDetectorStatus.InstableOdometer;
            }

            // Only valid accelerometer difference, this only considers accelerometer data.
            double accelerometerDelta = CalculateAccelerometerDelta();

            // The checks run in a fixed order, and the first one that fails sets the returned
            // status.
            if (accelerometerDelta > MaxMeasurementDifferenceAccelerometers)
            {
                reasonResetting = string.Format(CultureInfo.InvariantCulture, resMotDet.Resetting_Accelerometer_InstabilityDetected_0_f4, accelerometerDelta);
                ResetWithReason(reasonResetting);
                return MotionDetectorStatus.InstableAccelerometers;
            }

            // Only valid gyro difference, this only considers gyro data.
            double gyroDelta = CalculateGyroDelta();

            if (gyroDelta > MaxMeasurementDifferenceGyro)
            {
                // The threshold is in radians, but the message reports degrees, e.g. 0.02 rad is
                // about 1.15 deg.
                reasonResetting = string.Format(CultureInfo.InvariantCulture, resMotDet.Resetting_Gyro_InstabilityDetected_0_f2, gyroDelta * 180.0 / Math.PI);
                ResetWithReason(reasonResetting);
                return MotionDetectorStatus.InstableGyros;
            }

            // The roll/pitch/yaw check and the relative check are skipped during alignment.
            if (!_isAligning)
            {
                // Only valid roll pitch yaw difference, this only considers roll pitch yaw data.
                double rollPitchYawDelta = CalculateRollPitchYawDelta();

                if (rollPitchYawDelta > MaxMeasurementDifferenceRollPitchYaw)
                {
                    reasonResetting = string.Format(CultureInfo.InvariantCulture, resMotDet.Resetting_RollPitchYaw_InstabilityDetected_0_f2, rollPitchYawDelta * 180.0 / Math.PI);
                    ResetWithReason(reasonResetting);
                    return MotionDetectorStatus.InstableRollPitchYaw;
                }

                // Relative instable motion, this only considers accelerometer data.
                double accelerometersStd = CalculateAccelerometerStdAdHoc();

                // A window of identical samples gives 0 / 0 = NaN, which compares false and so
                // does not trigger this reset.
                if (accelerometersStd > MaxInstabilityAccelerometers)
                {
                    reasonResetting = string.Format(CultureInfo.InvariantCulture, resMotDet.Resetting_InstabilityRelative_AccelerationSD, accelerometersStd);
                    ResetWithReason(reasonResetting);
                    return MotionDetectorStatus.InstableAccelerometersRelative;
                }
            }

            // All good, check if we have enough data
            if ((currentCount < requiredDataCount) || isAligning)
            {
                // During alignment a result is never produced, and the statistics keep
                // accumulating until a check fails or the mode changes.
                return MotionDetectorStatus.Idle;
            }

            // Now we check if we create a new leveling result
            LevelingData latestLevelingResult = _latestLevelingResult;
            // A new result is produced if there is none yet, if more than 60000 ms have passed
            // since the last one, or if a special request ignores the waiting period.
            if ((latestLevelingResult == null) || ((timestampMs - latestLevelingResult.LastTimestampMs) > OdometerResetTolerancePeriod) || (SpecialRequest?.IgnoreWaitingPeriod == true))
            {
                // The window runs from the first registered timestamp to the current sample.
                var result = new LevelingData(odometerRaw, _pastTimestampMs, timestampMs, _onlineStatistics);
                _latestLevelingResult = result;
                OnLevelingAvailable(result);

                // The special request is cleared only when a result is actually produced. While
                // the waiting period blocks it, its duration stays in effect.
                SpecialRequest = null;
            }

            // Setup for next run
            _onlineStatistics.Reset();
            // The statistics are cleared without raising Reset, so a completed window is not
            // reported as a reset. The next sample registers a new start timestamp.
            _pastTimestampValid = false;

            return MotionDetectorStatus.Idle;
        }

        /// <summary>
        /// If not already having a motion measured, start measuring.
        /// </summary>
        private void OperateClockSynch(int currentTimestampMs)
        {
            // Keeps the first timestamp of the running window.
            if (_pastTimestampValid == true)
            {
                return;
            }

            _pastTimestampValid = true;
            _pastTimestampMs = currentTimestampMs;
        }

        /// <summary>
        /// If there is a timestamp measured, stop measuring and reset the detector.
        /// </summary>
        /// <param name="reason">The reason for the stop (may be null).</param>
        private void ResetWithReason(string reason)
        {
            // In Update the timestamp is always registered before any check, so this guard passes
            // there.
            if (_pastTimestampValid == false)
            {
                return;
            }

            _pastTimestampValid = false;
            ResetDetector(reason);
        }

        /// <summary>
        /// Invoke the <see cref="LevelingAvailable"/> event.
        /// </summary>
        /// <param name="data">Leveling data.</param>
        private void OnLevelingAvailable(LevelingData data)
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // handler unsubscribes in between.
            EventHandler<LevelingAvailableEventArgs> handler = LevelingAvailable;
            if ((data != null) && (handler != null))
            {
                handler(this, new LevelingAvailableEventArgs(data));
            }
        }

        /// <summary>
        /// Calculate the maximal difference of the odometer data.
        /// </summary>
        /// <returns>Difference in odometer counts.</returns>
        private double CalculateOdometerDelta()
        {
            // Span of the odometer in ticks over the window, e.g. min 1200 and max 1203 gives 3.
            double difference4 = _onlineStatistics.Max[Const_SensorFusion.Odometer] - _onlineStatistics.Min[Const_SensorFusion.Odometer];
            return difference4;
        }

        /// <summary>
        /// Calculate the maximal difference of all accelerometers.
        /// </summary>
        /// <returns>Maximal difference of the accelerometers.</returns>
        private double CalculateAccelerometerDelta()
        {
            // Each axis gives its max minus min, and the largest of the three spans is compared
            // with the limit.
            double difference1 = _onlineStatistics.Max[Const_SensorFusion.AccelerationX] - _onlineStatistics.Min[Const_SensorFusion.AccelerationX];
            double difference2 = _onlineStatistics.Max[Const_SensorFusion.AccelerationY] - _onlineStatistics.Min[Const_SensorFusion.AccelerationY];
            double difference3 = _onlineStatistics.Max[Const_SensorFusion.AccelerationZ] - _onlineStatistics.Min[Const_SensorFusion.AccelerationZ];
            return Math.Max(difference1, Math.Max(difference2, difference3));
        }

        /// <summary>
        /// Calculate the maximal instability of all accelerometers.
        /// Compare diffrence between max and min and standard deviation for each accelerometer.
        /// </summary>
        /// <returns>Instability in sigma.</returns>
        private double CalculateAccelerometerStdAdHoc()
        {
            // Starting at 0 means the result is never negative.
            double maxResult = 0.0;
            for (int axis = 0; axis < 3; axis++)
            {
                double mean = _onlineStatistics.Mean[axis];
                double sigma = _onlineStatistics.SampleStandardDeviation[axis];
                // The larger distance from the mean is expressed in sigmas, e.g. mean 9.80, max
                // 9.83, min 9.78 and sigma 0.005 give 0.03 / 0.005 = 6, which does not exceed 6.
                double deltaSigma = Math.Max(_onlineStatistics.Max[axis] - mean, mean - _onlineStatistics.Min[axis]) / sigma;
                maxResult = Math.Max(maxResult, deltaSigma);
            }

            return maxResult;
        }

        /// <summary>
        /// Calculate the maximal difference of all roll, pitch and yaw values.
        /// </summary>
        /// <returns>Difference in rad.</returns>
        private double CalculateRollPitchYawDelta()
        {
            // Spans are taken per angle in radians, and the largest one is returned.
            double difference5 = _onlineStatistics.Max[Const_SensorFusion.Roll] - _onlineStatistics.Min[Const_SensorFusion.Roll];
            double difference6 = _onlineStatistics.Max[Const_SensorFusion.Pitch] - _onlineStatistics.Min[Const_SensorFusion.Pitch];
            double difference7 = _onlineStatistics.Max[Const_SensorFusion.Yaw] - _onlineStatistics.Min[Const_SensorFusion.Yaw];
            return Math.Max(difference5, Math.Max(difference6, difference7));
        }

        /// <summary>
        /// Calculate the maximal difference of all gyros.
        /// </summary>
        /// <returns>Difference in rad / s.</returns>
        private double CalculateGyroDelta()
        {
            // Spans are taken per gyro axis in rad/s, and the largest one is returned.
            double difference1 = _onlineStatistics.Max[Const_SensorFusion.GyroX] - _onlineStatistics.Min[Const_SensorFusion.GyroX];
            double difference2 = _onlineStatistics.Max[Const_SensorFusion.GyroY] - _onlineStatistics.Min[Const_SensorFusion.GyroY];
            double difference3 = _onlineStatistics.Max[Const_SensorFusion.GyroZ] - _onlineStatistics.Min[Const_SensorFusion.GyroZ];
            return Math.Max(difference1, Math.Max(difference2, difference3));
        }
    }
}
