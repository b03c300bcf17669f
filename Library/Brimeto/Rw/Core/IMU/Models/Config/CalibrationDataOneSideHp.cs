using System;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.IMU.MotionDetection;

namespace Brimeto.Rw.Core.IMU.Models.Config {
    /// <summary>
    ///     class containing data for one side calibration in 550H receivers
    /// </summary>
    public class CalibrationDataOneSideHp : IEquatable<CalibrationDataOneSideHp> {
        /// <summary>
        ///     <see cref="Leveling" />
        /// </summary>
        private LevelingData _Leveling;

        /// <summary>
        ///     <see cref="TimeRemaning" />
        /// </summary>
        private double _TimeRemaning;

        /// <summary>
        ///     <see cref="Status" />
        /// </summary>
        private CalibrationHpOneSideStatus _Status;

        /// <summary>
        ///     Creates new instance of <see cref="CalibrationDataOneSideHp" />
        /// </summary>
        public CalibrationDataOneSideHp() {
        }

        /// <summary>
        ///     Creates new instance of <see cref="CalibrationDataOneSideHp" />
        /// </summary>
        public CalibrationDataOneSideHp(LevelingData leveling, CalibrationHpOneSideStatus status) {
            // This is for a side whose leveling is already known. No detector is attached, so
            // nothing updates this instance afterwards.
            Leveling = leveling;
            TimeRemaning = 0;
            Status = status;
        }

        /// <summary>
        ///     Creates new instance of <see cref="CalibrationDataOneSideHp" />
        /// </summary>
        public CalibrationDataOneSideHp(MotionDetector detector) : this(detector, 10) {
        }

        /// <summary>
        ///     Creates new instance of <see cref="CalibrationDataOneSideHp" />
        /// </summary>
        public CalibrationDataOneSideHp(MotionDetector detector, int levelingDuration) {
            if (detector == null) {
                throw new ArgumentNullException(ResourceStrings.GetString(54940));
            }

            // Status stays Leveling until DetectorOnLevelingAvailable sets Done. Until then
            // GetCalibrationDataOneSide returns null.
            Status = CalibrationHpOneSideStatus.Leveling;
            detector.ResetDetector(ResourceStrings.GetString(54955));

            // levelingDuration is taken as seconds, because TimeRemaning starts from it and
            // DetectorOnReset also computes seconds.
            detector.SpecialRequest = new SpecialLevelingRequest(levelingDuration, true);
            // The detector keeps references to these three handlers. Either AbortLeveling or
            // DetectorOnLevelingAvailable must remove all three, or this instance keeps receiving
            // updates.
            detector.LevelingAvailable += DetectorOnLevelingAvailable;
            detector.SecondElapsed += DetectorOnSecondElapsed;
            TimeRemaning = levelingDuration;
            detector.Reset += DetectorOnReset;
        }

        /// <summary>
        ///     <see cref="LevelingData" />
        /// </summary>
        public LevelingData Leveling {
            get { return _Leveling; }
            set { _Leveling = value; }
        }

        /// <summary>
        ///     Time remaining until leveling is available
        /// </summary>
        public double TimeRemaning {
            get { return _TimeRemaning; }
            set { _TimeRemaning = value; }
        }

        /// <summary>
        ///     Status, is used for accepting calibration
        /// </summary>
        public CalibrationHpOneSideStatus Status {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        ///     Aborts leveling, releases resources
        /// </summary>
        public void AbortLeveling(MotionDetector detector) {
            // With a null detector, Status is left unchanged and nothing is unsubscribed.
            if (detector == null) {
                return;
            }

            detector.LevelingAvailable -= DetectorOnLevelingAvailable;
            detector.SecondElapsed -= DetectorOnSecondElapsed;
            detector.Reset -= DetectorOnReset;
            TimeRemaning = 0;
            Status = CalibrationHpOneSideStatus.Aborted;
        }

        /// <summary>
        ///     Returns <see cref="CalibrationDataOneSide" /> for current instance
        /// </summary>
        public CalibrationDataOneSide GetCalibrationDataOneSide(DateTime calibrationTime) {
            // Aborted and still-leveling sides give null, so callers must check before building
            // CalibrationData.
            if (Status != CalibrationHpOneSideStatus.Done) {
                return null;
            }

            if (Leveling == null) {
                return null;
            }

            // Roll and pitch come from raw acceleration and yaw from the leveling result. The new
            // side wraps all three to [-pi, pi]. calibrationTime converts implicitly to
            // DateTimeOffset: a Utc kind gets offset zero, and Local or Unspecified get the local
            // offset.
            var roll = Leveling.GetAccelerationRollRaw();
            var pitch = Leveling.GetAccelerationPitchRaw();
            var yaw = Leveling.Yaw;
            return new CalibrationDataOneSide(Leveling.LastTimestampMs, calibrationTime, roll, pitch, yaw);
        }

        /// <summary>
        ///     If motion detector was reset, want to restart counter
        /// </summary>
        private void DetectorOnReset(object sender, MotionDetectorResetEventArgs e) {
            var detector = sender as MotionDetector;
            if (detector == null) {
                return;
            }

            // After a reset the detector's buffer must fill again. For example, MaxDataCount 2000
            // at IMUFreqency 200 gives 10 s. The 1.0 factor forces floating division, so a zero
            // frequency yields infinity or NaN instead of an exception.
            double timeElapsed = 1.0 * detector.MaxDataCount / detector.IMUFreqency;
            TimeRemaning = timeElapsed;
        }

        /// <summary>
        ///     Updates time remaining until leveling is complete
        /// </summary>
        private void DetectorOnSecondElapsed(object sender, TimeElapsedEventArgs e) {
            // The event value is stored directly as the remaining time.
            TimeRemaning = e.SecondsElapsed;
        }

        /// <summary>
        ///     Called when leveling is available, stops detector and releases resources
        /// </summary>
        private void DetectorOnLevelingAvailable(object sender, LevelingAvailableEventArgs e) {
            var detector = sender as MotionDetector;
            if (detector == null) {
                return;
            }

            // Unsubscribing first makes completion one-shot, so later detector events cannot
            // overwrite the stored leveling or status.
            detector.LevelingAvailable -= DetectorOnLevelingAvailable;
            detector.Reset -= DetectorOnReset;
            detector.SecondElapsed -= DetectorOnSecondElapsed;

            Leveling = e.Leveling;
            Status = CalibrationHpOneSideStatus.Done;
            TimeRemaning = 0;
        }

        /// <summary>
        ///     Returns true if equals to other
        /// </summary>
        public bool Equals(CalibrationDataOneSideHp other) {
            if (other == null) {
                return false;
            }

            if (ReferenceEquals(this, other)) {
                return true;
            }

            // TimeRemaning and Status are mutable and take part in equality and hashing. A side
            // still leveling must not be used as a dictionary key.
            return object.Equals(Leveling, other.Leveling)
                && TimeRemaning.Equals(other.TimeRemaning)
                && Status == other.Status;
        }

        /// <summary>
        ///     Returns true if equals to other
        /// </summary>
        public override bool Equals(object obj) {
            return Equals(obj as CalibrationDataOneSideHp);
        }

        /// <summary>
        ///     Returns hash code of current object
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                int hashCode = Leveling != null ? Leveling.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ TimeRemaning.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)Status;
                return hashCode;
            }
        }
    }
}
