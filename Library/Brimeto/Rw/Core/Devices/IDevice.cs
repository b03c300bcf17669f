namespace Brimeto.Rw.Core.Devices
{
   /// <summary>
   /// Any device of a measuring set-up (trolley, tribrach, adapter, prism, profiler, total station,
   /// antenna); devices are linked through pick-up points.
   /// </summary>
   public interface IDevice
   {
   }
}
