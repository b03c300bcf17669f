using Brimeto.Rw.Core.Units;

namespace Brimeto.Rw.Core.Devices.Totalstations
{
   /// <summary>
   /// One total-station reading: slope distance in metres, horizontal and vertical (zenith) angle.
   /// </summary>
   public readonly struct Measurement
   {
      public Measurement(double distance, Angle hz, Angle v)
      {
         Distance = distance;
         Hz = hz;
         V = v;
      }

      public double Distance { get; }
      public Angle Hz { get; }
      public Angle V { get; }
   }
}
