/*
 * Byte of configuration status bits reported by the IMU.
 */
using System;

namespace Brimeto.Rw.Core.IMU.Models
{
   [Flags]
   public enum IMUConfigurationStatus : byte
   {
      Waiting = 0,
      Leveling = 1,
      Aligning = 2,
      /// <summary>
      /// Equals Leveling|Aligning, so a value of 3 also makes HasFlag(Leveling) and
      /// HasFlag(Aligning) true.
      /// </summary>
      Moving = 3,
      AutoAligning = 4,
      [Obsolete("Reserved bit.")]
      Bit3Spare = 8,
      EarthRateNotPlausible = 16,
      [Obsolete("Reserved bit.")]
      Bit5Spare = 32,
      ConfigMsgOk = 64,
      ConfigMsgError = 128,
   }
}
