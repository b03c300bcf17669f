namespace Brimeto.Rw.Core.Devices.Adapters
{
   /// <summary>
   /// Adapter that carries one pick-up point for another device.
   /// </summary>
   public interface IAdapter : IDevice
   {
   }
}
