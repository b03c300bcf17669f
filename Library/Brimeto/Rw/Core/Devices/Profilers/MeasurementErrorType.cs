/*
 * Flags for measurement errors; Angle|Distance (3) marks both, Unknown (0) marks none.
 */
using System;

namespace Brimeto.Rw.Core.Devices.Profilers
{
   [Flags]
   public enum MeasurementErrorType
   {
      Unknown = 0,
      Angle = 1,
      Distance = 2,
   }
}
