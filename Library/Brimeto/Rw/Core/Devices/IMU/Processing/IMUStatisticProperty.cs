/*
 * Keys for statistics reported on IMU processing, such as point count, leveling age, mechanical
 * offsets and average velocity.
 */
namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
   public enum IMUStatisticProperty
   {
      NumTotalImuPoints = 0,
      LevelingAgeSeconds = 1,
      MechanicalRollOffset = 2,
      MechanicalPitchOffset = 3,
      NumSwitchRegions = 4,
      AvgVelocity = 5,
      RefPointOdometerScale = 6,
      Undefined = 7,
   }
}
