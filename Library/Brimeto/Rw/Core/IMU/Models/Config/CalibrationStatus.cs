/*
 * Byte flags for calibration problems; Valid (0) means no bit is set, and 8|16 reports
 * DeltaYawNot180 and PitchNotInversed together.
 */
using System;

namespace Brimeto.Rw.Core.IMU.Models.Config
{
   [Flags]
   public enum CalibrationStatus : byte
   {
      Valid = 0,
      Incomplete = 1,
      OutdatedServerSide = 2,
      Timestamps12DoNotMatch = 4,
      DeltaYawNot180 = 8,
      PitchNotInversed = 16,
      RollNotInversed = 32,
      MovementDuringLeveling = 64,
   }
}
