/*
 * Converts between odometer ticks and chainage, and sets the chainage, optionally tied to a given
 * tick count.
 */
namespace Brimeto.Rw.Core.Devices.Trolleys
{
   public interface IGEDOCE20Odometer
   {
      int GetTicks(double Chainage);
      double GetChainage(int Ticks);
      void SetChainage(double Chainage);
      void SetChainage(double Chainage, int Ticks);
   }
}
