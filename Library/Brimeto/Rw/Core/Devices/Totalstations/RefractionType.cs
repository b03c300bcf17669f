/*
 * Obsolete refraction setting; the type and each member are marked obsolete and name the
 * AtmosphericCorrection member of the same name to use instead, so every use draws a compiler
 * warning.
 */
using System;

namespace Brimeto.Rw.Core.Devices.Totalstations
{
   [Obsolete("Use Brimeto.Rw.Core.Devices.Totalstations.AtmosphericCorrection instead!")]
   public enum RefractionType
   {
      [Obsolete("Use Brimeto.Rw.Core.Devices.Totalstations.AtmosphericCorrection.None instead!")]
      None = 0,
      [Obsolete("Use Brimeto.Rw.Core.Devices.Totalstations.AtmosphericCorrection.Curv_Only instead!")]
      Curv_Only = 1,
      [Obsolete("Use Brimeto.Rw.Core.Devices.Totalstations.AtmosphericCorrection.Factor_0_13 instead!")]
      Factor_0_13 = 2,
      [Obsolete("Use Brimeto.Rw.Core.Devices.Totalstations.AtmosphericCorrection.Factor_0_142 instead!")]
      Factor_0_142 = 3,
   }
}
