/*
 * Device that carries one pick-up point, which can be read and replaced.
 */
namespace Brimeto.Rw.Core.Devices
{
   public interface IPickUpee : IDevice
   {
      PickUpPoint PickUpPoint { get; set; }
   }
}
