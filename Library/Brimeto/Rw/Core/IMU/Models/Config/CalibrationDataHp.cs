/*
 * Judges whether a two-sided leveling calibration is usable. It holds the two one-side results and
 * a creation time, and derives a status on every read. The status checks that both sides finished,
 * were taken within a time window and stayed still. It also checks that the sides faced opposite
 * yaws with matching pitch and roll magnitudes. Failed checks are OR-combined as flags, so several
 * can be reported at once, and GetCalibrationData packs both sides, stamped with the creation
 * time, and the derived status into a CalibrationData.
 */
using System;
using Brimeto.Rw.Core.IMU.Models.Measurements;

namespace Brimeto.Rw.Core.IMU.Models.Config
{
    public sealed class CalibrationDataHp : IEquatable<CalibrationDataHp>
    {
        #region Fields

        //---------------------------------------------------
        // leveling
        ///<summary>
        /// Max difference in angles between both sides
        ///</summary>
        public const double AngleToleranceRad    = Math.PI * 2.0 / 180.0; // 2 degrees

        ///<summary>
        /// Max limit of movement during calibration
        ///</summary>
        public const double DeltaToleranceRad    = Math.PI * 2.0 / 18000.0; // 0.02 degrees

        /// <summary>
        ///Max time for leveling timestamps diff in ms
        /// </summary>
        public const int    MaxDeltaTime = 10 * 1000 * 3600; // 10 hours

        //---------------------------------------------------

        #endregion Fields

        #region Constructors and Destructors

        public CalibrationDataHp(CalibrationDataOneSideHp side1, CalibrationDataOneSideHp side2, DateTime timeOfCreation)
        {
            Side1=side1;
            Side2=side2;
            TimeOfCreation=timeOfCreation;
        }

        /// <summary>
        /// Starts with both sides NotStarted and no leveling data, so Status is Incomplete until
        /// the sides are replaced; the creation time is local time.
        /// </summary>
        public CalibrationDataHp()
        {
            Side1=new CalibrationDataOneSideHp((LevelingData)null, CalibrationHpOneSideStatus.NotStarted);
            Side2=new CalibrationDataOneSideHp((LevelingData)null, CalibrationHpOneSideStatus.NotStarted);
            TimeOfCreation=DateTime.Now;
        }

        #endregion Constructors and Destructors

        #region Public Properties

        public CalibrationDataOneSideHp Side1  { get; set; }

        public CalibrationDataOneSideHp Side2  { get; set; }
        
        public CalibrationStatus Status => GetStatus(Side1, Side2);

        public DateTime TimeOfCreation         { get; set; }

        #endregion Public Properties

        #region Public Methods and Operators

        /// <summary>
        /// Equality ignores TimeOfCreation, so objects with the same status and equal sides are
        /// equal even if created at different times.
        /// </summary>
        public bool Equals(CalibrationDataHp other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (Status != other.Status)
                return false;

            return Equals(Side1, other.Side1) && Equals(Side2, other.Side2);
        }

        public CalibrationData GetCalibrationData()
        {
            // A null side passes null on to CalibrationData instead of throwing.
            var s1 = Side1?.GetCalibrationDataOneSide(TimeOfCreation);
            var s2 = Side2?.GetCalibrationDataOneSide(TimeOfCreation);

            return new CalibrationData(s1, s2)
            {
                Status = Status,
            };
        }

        #endregion Public Methods and Operators

        #region Methods

        /// <summary>
        /// A missing side, a side not Complete, or a side without leveling data gives Incomplete.
        /// Otherwise each failed check ORs in its flag, so when every check passes the result is
        /// the enum value 0.
        /// </summary>
        private static CalibrationStatus GetStatus(CalibrationDataOneSideHp a, CalibrationDataOneSideHp b)
        {
            var status = 0;

            if ((a?.Status == CalibrationHpOneSideStatus.Complete) && (b?.Status == CalibrationHpOneSideStatus.Complete))
            {
                if (a.Leveling==null || b.Leveling==null)
                    return CalibrationStatus.Incomplete;

                // Timestamps more than 36,000,000 ms (10 hours) apart set the mismatch flag,
                // whichever side is later.
                if (Math.Abs(a.Leveling.LastTimestampMs - b.Leveling.LastTimestampMs)>MaxDeltaTime)
                    status|=(int)CalibrationStatus.Timestamps12DoNotMatch;

                // Any of the three deltas on either side above 0.02 degrees sets the same movement
                // flag, so the flag does not tell which axis moved.
                if (a.Leveling.DeltaYaw> DeltaToleranceRad || b.Leveling.DeltaYaw> DeltaToleranceRad)
                    status|=(int)CalibrationStatus.MovementDuringLeveling;

                if (a.Leveling.DeltaPitch> DeltaToleranceRad || b.Leveling.DeltaPitch> DeltaToleranceRad)
                    status|=(int)CalibrationStatus.MovementDuringLeveling;

                if (a.Leveling.DeltaRoll> DeltaToleranceRad || b.Leveling.DeltaRoll> DeltaToleranceRad)
                    status|=(int)CalibrationStatus.MovementDuringLeveling;

                //yaw calculation
                var absYaw1 = GetAbsValue(a.Leveling.Yaw);
                var absYaw2 = GetAbsValue(b.Leveling.Yaw);
                // Both yaws are wrapped into 0 to 2π, and so is their difference, which must be
                // within 2 degrees of π. Example: yaws 0.5 and -2.65 wrap to 0.5 and 3.633; the
                // difference -3.133 wraps to 3.150, which is 0.008 rad from π and under the 0.035
                // rad limit, so no flag is set.
                if (Math.Abs(GetAbsValue(absYaw1-absYaw2)-Math.PI) > AngleToleranceRad)
                    status|=(int)CalibrationStatus.DeltaYawNot180;

                //pitch calculation
                var absPitch1 = GetAbsValue(Math.Abs(a.Leveling.Pitch));
                // Magnitudes are compared, so opposite signs are accepted: pitches 0.30 and -0.31
                // differ by 0.01 rad and pass.
                var absPitch2 = GetAbsValue(Math.Abs(b.Leveling.Pitch));
                if (Math.Abs(absPitch1-absPitch2) > AngleToleranceRad)
                    status|=(int)CalibrationStatus.PitchNotInversed;

                //roll calculation
                var absRoll1 = GetAbsValue(Math.Abs(a.Leveling.Roll));
                var absRoll2 = GetAbsValue(Math.Abs(b.Leveling.Roll));        
                if (Math.Abs(absRoll1-absRoll2) > AngleToleranceRad)
                    status|=(int)CalibrationStatus.RollNotInversed;
            }
            else
                return CalibrationStatus.Incomplete;

            return (CalibrationStatus)status;
        }

        /// <summary>
        /// Wraps an angle into 0 to 2π by whole turns, keeping both ends, so 2π stays 2π and -2π
        /// becomes 0; it moves one turn per loop step.
        /// </summary>
        private static double GetAbsValue(double a)
        {
            while (a<0)
                a+=2.0 * Math.PI;

            while (a>2.0 * Math.PI)
                a-=2.0 * Math.PI;

            return a;
        }

        #endregion
    }
}
