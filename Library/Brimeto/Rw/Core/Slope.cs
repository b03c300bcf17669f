/*
 * Slope flags; XRamp (3) is Rising|Falling and Even aliases Flat (0).
 */
using System;

namespace Brimeto.Rw.Core
{
   [Flags]
   public enum Slope : byte
   {
      Flat = 0,
      Rising = 1,
      Falling = 2,
      XRamp = 3,
      Even = Flat,
   }
}
