/*
 * Slip check outcome; Unknown is -1, so the default value (0) means AllFine.
 */
namespace Brimeto.Rw.Core.IMU.SlipDetection
{
   public enum SlipDetectionStatus
   {
      Unknown = -1,
      AllFine = 0,
      Warning = 1,
      SlipDetected = 2,
   }
}
