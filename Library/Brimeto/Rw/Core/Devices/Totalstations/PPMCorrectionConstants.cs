namespace Brimeto.Rw.Core.Devices.Totalstations
{
   /// <summary>
   /// Constants of a total station's PPM distance correction; the total station that uses them is
   /// handed in by the device side.
   /// </summary>
   public class PPMCorrectionConstants
   {
   }
}
