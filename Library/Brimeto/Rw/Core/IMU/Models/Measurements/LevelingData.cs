using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Brimeto.Rw.Core.Devices.IMU;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.IMU.Models.Measurements
{
    /// <summary>
    /// Represents leveling measurements. Holds mean and standard deviation for all IMU channels and the measurements that correspond to them.
    /// </summary>
    public sealed class LevelingData : IEquatable<LevelingData>
    {
        /// <summary>
        /// CTOR for deserialization only
        /// </summary>
        [Obsolete("CTOR for deserialization only")]
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public LevelingData()
        {
            // Used for deserialization
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="odometerRaw">Odometer value in raw units</param>
        /// <param name="firstTimestampMs">Timestamp of first measurement used</param>
        /// <param name="lastTimestampMs">Timestamp of last measurement used</param>
        /// <param name="stats">An online statistic object that is ready for insert call</param>
        public LevelingData(int odometerRaw, int firstTimestampMs, int lastTimestampMs, OnlineStatistics stats)
        {
            // The stats must carry at least 9 channels, in this order: accel X/Y/Z, roll, pitch,
            // yaw, gyro X/Y/Z. Channels past index 8 are ignored. A null stats object raises
            // ArgumentException here, not ArgumentNullException.
            if (stats == null || stats.Dim < 9)
            {
                throw new ArgumentException(ResourceStrings.GetString(53872), ResourceStrings.GetString(53872));
            }

            OdometerRaw = odometerRaw;
            FirstTimestampMs = firstTimestampMs;
            LastTimestampMs = lastTimestampMs;
            // This count later feeds the confidence interval, so it must be the number of samples
            // behind the means and deviations.
            DataCount = stats.Count;

            AccelX = stats.Mean[0];
            AccelY = stats.Mean[1];
            AccelZ = stats.Mean[2];
            Roll = stats.Mean[3];
            Pitch = stats.Mean[4];
            Yaw = stats.Mean[5];
            GyroX = stats.Mean[6];
            GyroY = stats.Mean[7];
            GyroZ = stats.Mean[8];

            // Each delta is the max minus min spread of a channel over the sample window, so it is
            // never negative for a filled statistic. For example, a max of 0.12 and a min of 0.05
            // give 0.07.
            DeltaAccelX = stats.Max[0] - stats.Min[0];
            DeltaAccelY = stats.Max[1] - stats.Min[1];
            DeltaAccelZ = stats.Max[2] - stats.Min[2];
            DeltaRoll = stats.Max[3] - stats.Min[3];
            DeltaPitch = stats.Max[4] - stats.Min[4];
            DeltaYaw = stats.Max[5] - stats.Min[5];
            DeltaGyroX = stats.Max[6] - stats.Min[6];
            DeltaGyroY = stats.Max[7] - stats.Min[7];
            DeltaGyroZ = stats.Max[8] - stats.Min[8];

            // These are sample standard deviations, not population ones.
            StdAccelX = stats.SampleStandardDeviation[0];
            StdAccelY = stats.SampleStandardDeviation[1];
            StdAccelZ = stats.SampleStandardDeviation[2];
            StdRoll = stats.SampleStandardDeviation[3];
            StdPitch = stats.SampleStandardDeviation[4];
            StdYaw = stats.SampleStandardDeviation[5];
            StdGyroX = stats.SampleStandardDeviation[6];
            StdGyroY = stats.SampleStandardDeviation[7];
            StdGyroZ = stats.SampleStandardDeviation[8];
        }

        /// <summary>
        /// CTOR needed for fully initialize this object
        /// </summary>
        /// <param name="odometerRaw">Odometer value in raw units</param>
        /// <param name="firstTimestampMs">Timestamp of first measurement used</param>
        /// <param name="lastTimestampMs">Timestamp of last measurement used</param>
        /// <param name="dataCount">Number of measurements used</param>
        /// <param name="values">An array with decoded values</param>
        public LevelingData(int odometerRaw, int firstTimestampMs, int lastTimestampMs, int dataCount, double[] values)
        {
            // Exactly 27 values are required: 9 means, then 9 deltas, then 9 standard deviations.
            // Each block uses the channel order of the stats constructor. Clone relies on this
            // layout.
            if (values == null || values.Length != 27)
            {
                throw new ArgumentException(ResourceStrings.GetString(53882), ResourceStrings.GetString(53882));
            }

            OdometerRaw = odometerRaw;
            FirstTimestampMs = firstTimestampMs;
            LastTimestampMs = lastTimestampMs;
            DataCount = dataCount;

            AccelX = values[0];
            AccelY = values[1];
            AccelZ = values[2];
            Roll = values[3];
            Pitch = values[4];
            Yaw = values[5];
            GyroX = values[6];
            GyroY = values[7];
            GyroZ = values[8];

            DeltaAccelX = values[9];
            DeltaAccelY = values[10];
            DeltaAccelZ = values[11];
            DeltaRoll = values[12];
            DeltaPitch = values[13];
            DeltaYaw = values[14];
            DeltaGyroX = values[15];
            DeltaGyroY = values[16];
            DeltaGyroZ = values[17];

            StdAccelX = values[18];
            StdAccelY = values[19];
            StdAccelZ = values[20];
            StdRoll = values[21];
            StdPitch = values[22];
            StdYaw = values[23];
            StdGyroX = values[24];
            StdGyroY = values[25];
            StdGyroZ = values[26];
        }

        /// <summary>
        /// Gets or sets the odometer value in raw units where <see cref="Units.Distance.MillimetersPerPulse"/> lines up with millimeters
        /// </summary>
        public int OdometerRaw { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the first leveling data object
        /// </summary>
        public int FirstTimestampMs { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the last leveling data object
        /// </summary>
        public int LastTimestampMs { get; set; }

        /// <summary>
        /// Gets or sets the number of measurements received for this object
        /// </summary>
        public int DataCount { get; set; }

        /// <summary>
        /// Gets or sets the accelerometer X value
        /// </summary>
        public double AccelX { get; set; }

        /// <summary>
        /// Gets or sets the accelerometer Y value
        /// </summary>
        public double AccelY { get; set; }

        /// <summary>
        /// Gets or sets the accelerometer Z value
        /// </summary>
        public double AccelZ { get; set; }

        /// <summary>
        /// Gets or sets the roll value
        /// </summary>
        public double Roll { get; set; }

        /// <summary>
        /// Gets or sets the pitch value
        /// </summary>
        public double Pitch { get; set; }

        /// <summary>
        /// Gets or sets the yaw value
        /// </summary>
        public double Yaw { get; set; }

        /// <summary>
        /// Gets or sets the gyro X axis value
        /// </summary>
        public double GyroX { get; set; }

        /// <summary>
        /// Gets or sets the gyro Y axis value
        /// </summary>
        public double GyroY { get; set; }

        /// <summary>
        /// Gets or sets the gyro Z axis value
        /// </summary>
        public double GyroZ { get; set; }

        /// <summary>
        /// Gets or sets the accelerometer X Delta value
        /// </summary>
        public double DeltaAccelX { get; set; }

        /// <summary>
        /// Gets or sets the accelerometer Y Delta value
        /// </summary>
        public double DeltaAccelY { get; set; }

        /// <summary>
        /// Gets or sets the accelerometer Z Delta value
        /// </summary>
        public double DeltaAccelZ { get; set; }

        /// <summary>
        /// Gets or sets the roll Delta value
        /// </summary>
        public double DeltaRoll { get; set; }

        /// <summary>
        /// Gets or sets the pitch Delta value
        /// </summary>
        public double DeltaPitch { get; set; }

        /// <summary>
        /// Gets or sets the yaw Delta value
        /// </summary>
        public double DeltaYaw { get; set; }

        /// <summary>
        /// Gets or sets the gyro X axis Delta value
        /// </summary>
        public double DeltaGyroX { get; set; }

        /// <summary>
        /// Gets or sets the gyro Y axis Delta value
        /// </summary>
        public double DeltaGyroY { get; set; }

        /// <summary>
        /// Gets or sets the gyro Z axis Delta value
        /// </summary>
        public double DeltaGyroZ { get; set; }

        /// <summary>
        /// Gets or sets the accelerometer X standard deviation value
        /// </summary>
        public double StdAccelX { get; set; }

        /// <summary>
        /// Gets or sets the accelerometer Y standard deviation value
        /// </summary>
        public double StdAccelY { get; set; }

        /// <summary>
        /// Gets or sets the accelerometer Z standard deviation value
        /// </summary>
        public double StdAccelZ { get; set; }

        /// <summary>
        /// Gets or sets the roll axis standard deviation value
        /// </summary>
        public double StdRoll { get; set; }

        /// <summary>
        /// Gets or sets the pitch axis standard deviation value
        /// </summary>
        public double StdPitch { get; set; }

        /// <summary>
        /// Gets or sets the yaw axis standard deviation value
        /// </summary>
        public double StdYaw { get; set; }

        /// <summary>
        /// Gets or sets the gyro X axis standard deviation value
        /// </summary>
        public double StdGyroX { get; set; }

        /// <summary>
        /// Gets or sets the gyro Y axis standard deviation value
        /// </summary>
        public double StdGyroY { get; set; }

        /// <summary>
        /// Gets or sets the gyro Z axis standard deviation value
        /// </summary>
        public double StdGyroZ { get; set; }

        /// <summary>
        /// Computes an estimate of the drift angle from the leveling data. Only valid for the case of a drift log. The drift angle is estimated as the angle deviation from the
        /// perfect line spanned by up and north.
        /// </summary>
        /// <returns>The estimated drift angle</returns>
        public Angle EstimateDriftAngle()
        {
            // This is the angle in radians between the drift plane normal and world Z. A normal
            // pointing straight up gives 0.
            return Angle.FromRad(GetDriftPlaneNormalWorldFrame().Angle(Vector3D.ZAxis));
        }

        /// <summary>
        /// Computes the drift correction quaternion in world frame
        /// </summary>
        /// <returns>A quaternion to rotate the drift plane north up line into the world</returns>
        public Quaternion GetDriftCorrectionWorldFrame()
        {
            Vector3D driftPlaneNormalWorldFrame = GetDriftPlaneNormalWorldFrame();
            // The quaternion rotates the drift plane normal onto world Z, undoing the angle that
            // EstimateDriftAngle reports.
            return new Quaternion(driftPlaneNormalWorldFrame, Vector3D.ZAxis);
        }

        /// <summary>
        /// Computes the plane normal that describes the measurement's drift.
        /// </summary>
        /// <returns>A 3d vector in world frame, that describes the local orthogonal vector of the local drift plane.</returns>
        public Vector3D GetDriftPlaneNormalWorldFrame()
        {
            // Convert gravity vector into local frame.
            // Since this measurement changes with the worksite up direction,
            // it has always a -z and +x and -y component when facing along the
            // world's y axis. So to compute the drift plane normal, we invert
            // the components. The normal is invariant against the rotation
            // matrix in this case.
            var normalPlane = GetNegatedAccelerationVector().Normalize();

            // Rotate the drift normal into world frame so it has the correct components in east north up.
            return TrolleyIMUDataPoint.ComputeRotationMatrix(Yaw, Pitch, Roll) * normalPlane;
        }

        /// <summary>
        /// Estimates the confidence interval from the data that was transmitted to the host.
        /// </summary>
        /// <returns>A statistical tolerance value that describes the error that is due to precission characteristics of the sensor bias instability.
        /// NOTE: This value is within DU per definition</returns>
        public Vector3D EstimateConfidenceInterval()
        {
            // This is the magnitude of the mean acceleration vector. Each interval is divided by
            // it, so the result is relative to the measured gravity magnitude. A zero mean vector
            // makes every component infinite or NaN rather than throwing.
            double length = Math.Sqrt(AccelX * AccelX + AccelY * AccelY + AccelZ * AccelZ);
            // For example, an interval of 0.0196 over a length of 9.8 gives 0.002 for that axis.
            return new Vector3D(OnlineStatistics.ComputeConfidence95Interval(DataCount, StdAccelX) / length,
                                OnlineStatistics.ComputeConfidence95Interval(DataCount, StdAccelY) / length,
                                OnlineStatistics.ComputeConfidence95Interval(DataCount, StdAccelZ) / length);
        }

        /// <summary>
        /// NOTE:
        /// This code is a duplicate of <see cref="IMUCalibration.GetAccelerationRollRaw"/>.
        /// </summary>
        public double GetAccelerationRollRaw()
        {
            // Roll is Atan2 of Y against negated Z, so a reading of (0, 0, -1) gives 0. The result
            // lies in (-π, π] radians.
            return Math.Atan2(AccelY, -AccelZ);
        }

        /// <summary>
        /// NOTE:
        /// This code is a duplicate of <see cref="IMUCalibration.GetAccelerationPitchRaw"/>.
        /// </summary>
        public double GetAccelerationPitchRaw()
        {
            // Pitch is the arcsine of negated X over the vector length, so the result lies in
            // [-π/2, π/2] radians. For example, X = -0.5 with length 1 gives π/6. A zero vector
            // gives NaN.
            var err = GetAccelerationVector();
            return Math.Asin(-err.X / err.Length());
        }

        /// <summary>
        /// This subtracts the calibration's mechanical offsets from the raw accelerometer angles.
        /// The offsets must be in radians to match Atan2 and Asin.
        /// </summary>
        public void GetRollPitch(IMUCalibration calibration, out double roll, out double pitch)
        {
            // The resource string is passed as the parameter name of the exception.
            if (calibration is null)
                throw new ArgumentNullException(ResourceStrings.GetString(53635));

            roll = GetAccelerationRollRaw() - calibration.MechanicalRollOffset;
            pitch = GetAccelerationPitchRaw() - calibration.MechanicalPitchOffset;
        }

        /// <summary>
        /// Calculates a new forward direction that corresponds to current imu device orientation:
        /// REASON: When a machine is being moved with the imu boomset a roll offset can occur due to a forwarding motion that matches a roll axis
        /// Taking into account the oldDirectionForward in this case is wrong. We instead estimate the forward direction from accelerometer and gyro at the worksite up direction.
        /// Since the ImuBoomset always has a roll offset of pi/2 and a yaw offset that corresponds to the measured horizontal direction this approximation works very well.
        /// </summary>
        /// <param name="oldDirectionForward">The current forward direction that needs to be corrected</param>
        /// <param name="calibration">The calibration</param>
        /// <returns>A newly computed forward direction</returns>
        /// <exception cref="ArgumentNullException">Thrown in case the calibration is null</exception>
        public Vector3D GetCorrectedForwardDirection(Vector3D oldDirectionForward, IMUCalibration calibration)
        {
            // This call also rejects a null calibration before the old direction is used.
            GetRollPitch(calibration, out var roll, out var pitch);

            // Only the horizontal angle of the old direction is kept, and its vertical part is
            // discarded. The new vector is built from the Y axis: it is first tilted about X by
            // pitch, then turned about Z by the negated horizontal angle.
            var horizontalDirection = oldDirectionForward.HorizontalAngle();

            // compute new direction that reflects pitch and horizontal direction of the boomset
            return Matrix3D.Rotate(Vector3D.ZAxis, -horizontalDirection) * Matrix3D.Rotate(Vector3D.XAxis, pitch) * Vector3D.YAxis;
        }

        /// <summary>
        /// Clones the complete LevelingObject into a new instance
        /// </summary>
        /// <returns>A new instance</returns>
        public LevelingData Clone()
        {
            // The order must match the 27-value constructor layout exactly, or the clone silently
            // mixes channels. The length check there catches only a missing or extra value.
            double[] claims = new double[] { AccelX, AccelY, AccelZ, Roll, Pitch, Yaw, GyroX, GyroY, GyroZ, DeltaAccelX, DeltaAccelY, DeltaAccelZ, DeltaRoll, DeltaPitch, DeltaYaw, DeltaGyroX, DeltaGyroY, DeltaGyroZ, StdAccelX, StdAccelY, StdAccelZ, StdRoll, StdPitch, StdYaw, StdGyroX, StdGyroY, StdGyroZ, };
            return new LevelingData(OdometerRaw, FirstTimestampMs, LastTimestampMs, DataCount, claims);
        }

        /// <summary>
        /// Determines whether the specified LevelingData is equal to the current LevelingData.
        /// </summary>
        /// <param name="other">The LevelingData to compare with the current LevelingData.</param>
        /// <returns>true if the specified LevelingData is equal to the current LevelingData; otherwise, false.</returns>
        public bool Equals(LevelingData other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Every field takes part, and the doubles are compared with Equals, so two NaN values
            // count as equal. Any field added here must also be added to GetHashCode.
            return OdometerRaw == other.OdometerRaw &&
                   FirstTimestampMs == other.FirstTimestampMs &&
                   LastTimestampMs == other.LastTimestampMs &&
                   DataCount == other.DataCount &&
                   AccelX.Equals(other.AccelX) &&
                   AccelY.Equals(other.AccelY) &&
                   AccelZ.Equals(other.AccelZ) &&
                   Roll.Equals(other.Roll) &&
                   Pitch.Equals(other.Pitch) &&
                   Yaw.Equals(other.Yaw) &&
                   GyroX.Equals(other.GyroX) &&
                   GyroY.Equals(other.GyroY) &&
                   GyroZ.Equals(other.GyroZ) &&
                   DeltaAccelX.Equals(other.DeltaAccelX) &&
                   DeltaAccelY.Equals(other.DeltaAccelY) &&
                   DeltaAccelZ.Equals(other.DeltaAccelZ) &&
                   DeltaRoll.Equals(other.DeltaRoll) &&
                   DeltaPitch.Equals(other.DeltaPitch) &&
                   DeltaYaw.Equals(other.DeltaYaw) &&
                   DeltaGyroX.Equals(other.DeltaGyroX) &&
                   DeltaGyroY.Equals(other.DeltaGyroY) &&
                   DeltaGyroZ.Equals(other.DeltaGyroZ) &&
                   StdAccelX.Equals(other.StdAccelX) &&
                   StdAccelY.Equals(other.StdAccelY) &&
                   StdAccelZ.Equals(other.StdAccelZ) &&
                   StdRoll.Equals(other.StdRoll) &&
                   StdPitch.Equals(other.StdPitch) &&
                   StdYaw.Equals(other.StdYaw) &&
                   StdGyroX.Equals(other.StdGyroX) &&
                   StdGyroY.Equals(other.StdGyroY) &&
                   StdGyroZ.Equals(other.StdGyroZ);
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current LevelingData.
        /// </summary>
        /// <param name="obj">The Object to compare with the current LevelingData.</param>
        /// <returns>true if the specified Object is equal to the current LevelingData; otherwise, false</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as LevelingData);
        }

        /// <summary>
        /// Generates a hash value for the current LevelingData
        /// </summary>
        /// <returns>Returns a hash value for the current LevelingData.</returns>
        public override int GetHashCode()
        {
            // Multiplications are allowed to wrap around, so overflow never throws. Field order
            // changes the resulting value but not its consistency with Equals.
            unchecked
            {
                // The hash uses the same fields as Equals, so equal objects hash equal.
                var hashCode = OdometerRaw;
                hashCode = (hashCode * 397) ^ FirstTimestampMs;
                hashCode = (hashCode * 397) ^ LastTimestampMs;
                hashCode = (hashCode * 397) ^ DataCount;
                hashCode = (hashCode * 397) ^ AccelX.GetHashCode();
                hashCode = (hashCode * 397) ^ AccelY.GetHashCode();
                hashCode = (hashCode * 397) ^ AccelZ.GetHashCode();
                hashCode = (hashCode * 397) ^ Roll.GetHashCode();
                hashCode = (hashCode * 397) ^ Pitch.GetHashCode();
                hashCode = (hashCode * 397) ^ Yaw.GetHashCode();
                hashCode = (hashCode * 397) ^ GyroX.GetHashCode();
                hashCode = (hashCode * 397) ^ GyroY.GetHashCode();
                hashCode = (hashCode * 397) ^ GyroZ.GetHashCode();
                hashCode = (hashCode * 397) ^ DeltaAccelX.GetHashCode();
                hashCode = (hashCode * 397) ^ DeltaAccelY.GetHashCode();
                hashCode = (hashCode * 397) ^ DeltaAccelZ.GetHashCode();
                hashCode = (hashCode * 397) ^ DeltaRoll.GetHashCode();
                hashCode = (hashCode * 397) ^ DeltaPitch.GetHashCode();
                hashCode = (hashCode * 397) ^ DeltaYaw.GetHashCode();
                hashCode = (hashCode * 397) ^ DeltaGyroX.GetHashCode();
                hashCode = (hashCode * 397) ^ DeltaGyroY.GetHashCode();
                hashCode = (hashCode * 397) ^ DeltaGyroZ.GetHashCode();
                hashCode = (hashCode * 397) ^ StdAccelX.GetHashCode();
                hashCode = (hashCode * 397) ^ StdAccelY.GetHashCode();
                hashCode = (hashCode * 397) ^ StdAccelZ.GetHashCode();
                hashCode = (hashCode * 397) ^ StdRoll.GetHashCode();
                hashCode = (hashCode * 397) ^ StdPitch.GetHashCode();
                hashCode = (hashCode * 397) ^ StdYaw.GetHashCode();
                hashCode = (hashCode * 397) ^ StdGyroX.GetHashCode();
                hashCode = (hashCode * 397) ^ StdGyroY.GetHashCode();
                hashCode = (hashCode * 397) ^ StdGyroZ.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Creates a string representation
        /// </summary>
        /// <returns>A string representation</returns>
        public override string ToString()
        {
            // Only the Hours and Minutes components are printed, so whole days are dropped. For
            // example, 90,000,000 ms prints as 1 hour 0 minutes.
            var ts = TimeSpan.FromMilliseconds(FirstTimestampMs);
            // This runs the full drift and confidence computations, so a zero acceleration vector
            // shows NaN values in the text.
            var driftAngle = EstimateDriftAngle();
            var driftPlaneVector = GetDriftPlaneNormalWorldFrame();
            var confidence = EstimateConfidenceInterval();
            // The invariant format keeps the decimal separator as '.' regardless of the current
            // culture.
            return string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(53647),
                                 driftAngle.Deg, driftPlaneVector.X, driftPlaneVector.Y, confidence.X, confidence.Y, ts.Hours, ts.Minutes);
        }

        internal Vector3D GetAccelerationVector()
        {
            return new Vector3D(AccelX, AccelY, AccelZ);
        }

        internal Vector3D GetNegatedAccelerationVector()
        {
            // X and Y are swapped and all three components are negated, so (1, 2, 3) becomes (-2,
            // -1, -3). This vector serves as the drift plane normal before rotation into world
            // frame.
            return new Vector3D(-AccelY, -AccelX, -AccelZ);
        }
    }
}
