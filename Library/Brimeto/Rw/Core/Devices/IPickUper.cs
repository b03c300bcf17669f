/*
 * Device that exposes a collection of pick-up points named connectors.
 */
using System.Collections.Generic;

namespace Brimeto.Rw.Core.Devices
{
   public interface IPickUper : IDevice
   {
      ICollection<PickUpPoint> Connectors { get; }
   }
}
