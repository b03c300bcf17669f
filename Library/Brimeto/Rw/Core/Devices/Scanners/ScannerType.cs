/*
 * Scanner kinds stored by value; two members are marked obsolete, so naming them in code draws a
 * compiler warning.
 */
using System;

namespace Brimeto.Rw.Core.Devices.Scanners
{
   public enum ScannerType
   {
      Unknown = 0,
      Faro = 1,
      [Obsolete("invalid")]
      TX5 = 2,
      BrimetoTX8 = 3,
      FaroX = 4,
      FaroS = 5,
      EmulatedScanner = 6,
      BrimetoGX50 = 7,
      [Obsolete("invalid")]
      CylenixScanner = 8,
   }
}
