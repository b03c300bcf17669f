/*
 * Prism kinds; some members carry a default prism constant attribute and some are marked as using
 * an ID, while others carry neither. Values are not contiguous: 2 is unused.
 */
using Brimeto.Rw.Core.Devices.Prisms.Enums;

namespace Brimeto.Rw.Core.Devices.Prisms
{
   public enum PrismType
   {
      [DefaultPrismConstant(0d)]
      DirectReflex = 0,
      Target_Default = 1,
      [DefaultPrismConstant(0.002)]
      Brimeto360_BrimetoSSeries = 3,
      [UsesID]
      [DefaultPrismConstant(0.01)]
      BrimetoMultitrack = 4,
      [UsesID]
      BrimetoRwActivePrism = 100,
      [DefaultPrismConstant(0.01)]
      BrimetoMultitrackPassive = 101,
   }
}
