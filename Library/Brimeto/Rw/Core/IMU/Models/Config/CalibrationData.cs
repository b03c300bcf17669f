using System;
using System.Globalization;
using System.Linq;

namespace Brimeto.Rw.Core.IMU.Models.Config {
    /// <summary>
    ///     Represents calibration corrections applied to IMU measurements
    /// </summary>
    public sealed class CalibrationData : IEquatable<CalibrationData> {
        /// <summary>
        ///     Maximum time difference between two sides of the calibration.
        ///     Used only for validation, does not mean the two sides of calibration should be separated by this amount of second.
        /// </summary>
        public const double MaximumTimeDifferenceSeconds = 60.0;

        /// <summary>
        ///     Tolerance for checking angles measured in the two positions
        /// </summary>
        public const double AngleToleranceRad = 2.0 * Math.PI / 180.0;

        /// <summary>
        ///     <see cref="Side1" />
        /// </summary>
        private CalibrationDataOneSide _side1;

        /// <summary>
        ///     <see cref="Side2" />
        /// </summary>
        private CalibrationDataOneSide _Side2;

        /// <summary>
        ///     <see cref="Status" />
        /// </summary>
        private CalibrationStatus _Status;

        /// <summary>
        ///     Creates new instance of <see cref="CalibrationData" />
        /// </summary>
        [Obsolete("CTOR for json deserialization only")]
        public CalibrationData() {
        }

        /// <summary>
        ///     Creates new instance of <see cref="CalibrationData" />
        /// </summary>
        public CalibrationData(CalibrationDataOneSide side1, CalibrationDataOneSide side2) {
            // The status is computed once, against the current UTC time. Later changes to Side1 or
            // Side2 leave it stale until UpdateStatus is called.
            Side1 = side1;
            Side2 = side2;
            Status = GetDataStatus(side1, side2, DateTimeOffset.UtcNow);
        }

        /// <summary>
        ///     Calibration data measured in the first position
        /// </summary>
        public CalibrationDataOneSide Side1 {
            get { return _side1; }
            set { _side1 = value; }
        }

        /// <summary>
        ///     Calibration data measured in the second position
        /// </summary>
        public CalibrationDataOneSide Side2 {
            get { return _Side2; }
            set { _Side2 = value; }
        }

        /// <summary>
        ///     Status of the calibration
        /// </summary>
        public CalibrationStatus Status {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        ///     Updates calibration status
        /// </summary>
        /// <param name="serverTime"></param>
        public void UpdateStatus(DateTimeOffset serverTime) {
            // Status changes only here and in the constructor. Call this after replacing a side or
            // when the reference time moves on.
            Status = GetDataStatus(Side1, Side2, serverTime);
        }

        /// <summary>
        ///     Return true if is equal to other
        /// </summary>
        public bool Equals(CalibrationData other) {
            if (other == null) {
                return false;
            }
            if (ReferenceEquals(this, other)) {
                return true;
            }

            // Status takes part in equality, so the same sides checked at different times can
            // compare unequal. Sides are compared by angles only, within tolerance.
            return Status == other.Status && Equals(Side1, other.Side1) && Equals(Side2, other.Side2);
        }

        /// <summary>
        ///     Return true if is equal to other
        /// </summary>
        public override bool Equals(object obj) {
            return Equals(obj as CalibrationData);
        }

        /// <summary>
        ///     Return hash code for current object
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode() {
            unchecked {
                int hashCode = Side1 != null ? Side1.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (Side2 != null ? Side2.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int)Status;
                return hashCode;
            }
        }

        /// <summary>
        ///     Return string
        /// </summary>
        public override string ToString() {
            // A Valid status implies both sides are non-null, so Side1.DateTime can be read here.
            if (Status != CalibrationStatus.Valid) {
                return string.Format(NumberFormatInfo.InvariantInfo,
                    ResourceStrings.GetString(55084),
                    Status, Side1, Side2);
            }

            return string.Format(NumberFormatInfo.InvariantInfo,
                ResourceStrings.GetString(55114),
                Side1.DateTime);
        }

        /// <summary>
        ///     Validates calibration parameters
        /// </summary>
        private static CalibrationStatus GetDataStatus(CalibrationDataOneSide a, CalibrationDataOneSide b, DateTimeOffset currentTime) {
            // A missing side returns Incomplete alone, with no other flags and no time or angle
            // checks.
            if (a == null || b == null) {
                return CalibrationStatus.Incomplete;
            }

            // Both clocks must agree within 60 s: the IMU millisecond counter and the UTC date.
            // For example, 30000 ms and 95000 ms give 65 s, so only Timestamps12DoNotMatch is
            // returned.
            double deltaTime1Rtk = Math.Abs(a.TimetampMs - b.TimetampMs) / 1000.0;
            double deltaTime1Utc = Math.Abs((a.DateTime - b.DateTime).TotalSeconds);
            if (deltaTime1Rtk > MaximumTimeDifferenceSeconds || deltaTime1Utc > MaximumTimeDifferenceSeconds) {
                return CalibrationStatus.Timestamps12DoNotMatch;
            }

            // From here on, failures are OR-ed together, so one status can carry several flags.
            var status = CalibrationStatus.Valid;

            // Only a side dated after currentTime is flagged. No maximum age is checked.
            double deltaTime1Calc = (currentTime - a.DateTime).TotalHours;
            double deltaTime2Calc = (currentTime - b.DateTime).TotalHours;
            if (deltaTime1Calc < 0.0 || deltaTime2Calc < 0.0) {
                status |= CalibrationStatus.OutdatedServerSide;
            }

            // sanitize angle inputs:  push all angles to the range 0 .. 2*pi,
            // so that angle differences are evaluated in the same range.
            double a0 = sanitizeAngle(a.Yaw);
            // The two positions must face opposite ways, so the yaw difference should be near pi.
            // For example, yaws 0.1 and 3.25 give -3.15, which wraps to 3.1332. That is 0.0084
            // from pi, inside the 2° (about 0.0349 rad) tolerance.
            double a1 = sanitizeAngle(b.Yaw);
            double deltaYaw = sanitizeAngle(a0 - a1);

            // distance of deltaYaw from PI.
            double deltaYaw_rads = Math.Abs(deltaYaw - 1.0 * Math.PI); 
                        
            if (deltaYaw_rads > AngleToleranceRad) {
                status |= CalibrationStatus.DeltaYawNot180;
            }

            // Only magnitudes are compared. Pitch +0.1 on one side and -0.1 on the other passes,
            // and so do two equal signs. After Math.Abs, wrapping only affects values above 2pi.
            double pitch1 = sanitizeAngle(Math.Abs(a.Pitch));
            double pitch2 = sanitizeAngle(Math.Abs(b.Pitch));
            if (Math.Abs(pitch1-pitch2) > AngleToleranceRad) {
                status |= CalibrationStatus.PitchNotInversed;
            }

            double roll1 = sanitizeAngle(Math.Abs(a.Roll));
            double roll2 = sanitizeAngle(Math.Abs(b.Roll));
            if (Math.Abs(roll1 - roll2) > AngleToleranceRad) {
                status |= CalibrationStatus.RollNotInversed;
            }

            return status;
        }

        /// <summary>
        /// Conditions and input angle and forces it to within 0 and 2PI.  Operates on a single angle.
        /// </summary>
        /// <param name="inputAngleRad">The angle to be conditioned, in Radians.</param>
        /// <returns>Conditioned angle in the range 0 to 2 * M_PI.  Also in Radians.</returns>
        private static double sanitizeAngle(double inputAngleRad) {
            // Values are shifted by whole turns into [0, 2pi]. Exactly 2pi is kept, not mapped to
            // 0, and NaN comes back unchanged.
            while (inputAngleRad < 0.0)
                inputAngleRad += 2.0 * Math.PI;

            while (inputAngleRad > (2.0 * Math.PI))
                inputAngleRad -= 2.0 * Math.PI;

            return inputAngleRad;
        }

    }
}
