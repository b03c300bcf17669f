/*
 * Motion detector state: Idle (0) or which signal was found unstable.
 */
namespace Brimeto.Rw.Core.IMU.MotionDetection
{
   public enum MotionDetectorStatus
   {
      Idle = 0,
      InstableOdometer = 1,
      InstableAccelerometers = 2,
      InstableAccelerometersRelative = 3,
      InstableGyros = 4,
      InstableRollPitchYaw = 5,
   }
}
