/*
 * Two-way conversion between a sensor's raw reading and its value type.
 */
namespace Brimeto.Rw.Core.Devices.Trolleys.Sensors
{
   public interface ISensor<TRaw, TValue>
   {
      TValue FromRaw(TRaw rawValue);
      TRaw ToRaw(TValue value);
   }
}
