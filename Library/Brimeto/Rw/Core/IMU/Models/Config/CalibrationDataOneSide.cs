using System;
using System.Globalization;
using System.Linq;

namespace Brimeto.Rw.Core.IMU.Models.Config {
    /// <summary>
    ///     Represents calibration parameters for one side
    /// </summary>
    public sealed class CalibrationDataOneSide : IEquatable<CalibrationDataOneSide> {
        /// <summary>
        ///     <see cref="TimetampMs" />
        /// </summary>
        private int _TimetampMs;

        /// <summary>
        ///     <see cref="DateTime" />
        /// </summary>
        private DateTimeOffset _DateTime;

        /// <summary>
        ///     <see cref="Roll" />
        /// </summary>
        private double _Roll;

        /// <summary>
        ///     <see cref="Pitch" />
        /// </summary>
        private double _Pitch;

        /// <summary>
        ///     <see cref="Yaw" />
        /// </summary>
        private double _Yaw;

        /// <summary>
        ///     Creates new instance of <see cref="CalibrationDataOneSide" />
        /// </summary>
        [Obsolete("CTOR for JSON deserialization only")]
        public CalibrationDataOneSide() {
        }

        /// <summary>
        ///     Creates new instance of <see cref="CalibrationDataOneSide" />
        /// </summary>
        public CalibrationDataOneSide(int timeStampMs, DateTimeOffset dateTime, double roll, double pitch, double yaw) {
            // Only this constructor wraps the angles. The property setters, used in
            // deserialization, store values as given.
            TimetampMs = timeStampMs;
            DateTime = dateTime;
            Roll = WrapNegPiToPos(roll);
            
            // roll, pitch, and yaw are kept in the range of -pi to pi
            Pitch = WrapNegPiToPos(pitch);
            Yaw = WrapNegPiToPos(yaw);
        }

        /// <summary>
        ///     Timestamp from IMU in ms
        /// </summary>
        public int TimetampMs {
            get { return _TimetampMs; }
            set { _TimetampMs = value; }
        }

        /// <summary>
        ///     Date and time from server.utc_time from RAW
        /// </summary>
        public DateTimeOffset DateTime {
            get { return _DateTime; }
            set { _DateTime = value; }
        }

        /// <summary>
        ///     Roll
        /// </summary>
        public double Roll {
            get { return _Roll; }
            set { _Roll = value; }
        }

        /// <summary>
        ///     Pitch
        /// </summary>
        public double Pitch {
            get { return _Pitch; }
            set { _Pitch = value; }
        }

        /// <summary>
        ///     Yaw
        /// </summary>
        public double Yaw {
            get { return _Yaw; }
            set { _Yaw = value; }
        }

        /// <summary>
        ///     Return true if is equal to other
        /// </summary>
        public bool Equals(CalibrationDataOneSide other) {
            // The default tolerance is 1e-8 rad.
            return Equals(other, 1e-8);
        }

        /// <summary>
        ///     Return true if is equal to other
        /// </summary>
        public bool Equals(CalibrationDataOneSide other, double tolerance) {
            if (other == null) {
                return false;
            }

            if (ReferenceEquals(this, other)) {
                return true;
            }

            // Only the three angles are compared. TimetampMs and DateTime do not take part, so
            // sides taken at different times can be equal. With a tolerance, equality is not
            // transitive.
            return Math.Abs(Roll - other.Roll) < tolerance
                && Math.Abs(Pitch - other.Pitch) < tolerance
                && Math.Abs(Yaw - other.Yaw) < tolerance;
        }

        /// <summary>
        ///     Return true if is equal to other
        /// </summary>
        public override bool Equals(object obj) {
            return Equals(obj as CalibrationDataOneSide);
        }

        /// <summary>
        ///     Return hash code for current object
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                int hashCode = Roll.GetHashCode();
                hashCode = (hashCode * 397) ^ Pitch.GetHashCode();
                hashCode = (hashCode * 397) ^ Yaw.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        ///     Return string
        /// </summary>
        public override string ToString() {
            // Angles are stored in radians and shown in degrees.
            return string.Format(
                NumberFormatInfo.InvariantInfo,
                ResourceStrings.GetString(55139),
                Roll * 180 / Math.PI, Pitch * 180 / Math.PI, Yaw * 180 / Math.PI);
        }

        /// <summary>
        /// Values are shifted by whole turns into [-pi, pi]. For example, 4.0 becomes 4.0 - 6.2832
        /// = -2.2832. Both -pi and pi are kept as they are, and NaN is returned unchanged.
        /// </summary>
        private static double WrapNegPiToPos(double radians) {
            while (radians < -Math.PI) {
                radians += (2 * Math.PI);
            }

            while (radians > Math.PI) {
                radians -= (2 * Math.PI);
            }

            return radians;
        }
    }
}
