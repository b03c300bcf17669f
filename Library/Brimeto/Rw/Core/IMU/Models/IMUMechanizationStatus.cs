/*
 * Byte of mechanization status bits; the low two bits hold a level from Initializing (0) to
 * MechanicalNoGo (3).
 */
using System;

namespace Brimeto.Rw.Core.IMU.Models
{
   [Flags]
   public enum IMUMechanizationStatus : byte
   {
      Initializing = 0,
      DataValid = 1,
      MechanicalWarning = 2,
      /// <summary>
      /// 3 is DataValid|MechanicalWarning, so HasFlag(DataValid) is true for MechanicalNoGo.
      /// </summary>
      MechanicalNoGo = 3,
      [Obsolete("Reserved bit.")]
      Bit2Spare = 4,
      [Obsolete("Reserved bit.")]
      Bit3Spare = 8,
      AutoLevelingEnabled = 16,
      AutoAlignmentEnabled = 32,
      Moving = 64,
      Resting = 128,
   }
}
