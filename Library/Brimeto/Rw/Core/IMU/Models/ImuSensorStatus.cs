/*
 * Sensor status bits: reset, power-up indicator, three warnings and three no-go bits; Ok (0) means
 * none.
 */
using System;

namespace Brimeto.Rw.Core.IMU.Models
{
   [Flags]
   public enum ImuSensorStatus
   {
      Ok = 0,
      Reset = 1,
      PowerUpIndicator = 2,
      Warn1 = 4,
      Warn2 = 8,
      Warn3 = 16,
      NoGo1 = 32,
      NoGo2 = 64,
      NoGo3 = 128,
   }
}
