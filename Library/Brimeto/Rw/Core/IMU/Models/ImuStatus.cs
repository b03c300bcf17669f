/*
 * Byte of IMU state bits; Error uses the top bit (128).
 */
using System;

namespace Brimeto.Rw.Core.IMU.Models
{
   [Flags]
   public enum ImuStatus : byte
   {
      Unknown = 0,
      Initialization = 1,
      Aligning = 2,
      Ready = 4,
      Recording = 8,
      Error = 128,
   }
}
