/*
 * Progress of one side of an Hp calibration; Leveling and Complete alias InPogress and Done.
 */
namespace Brimeto.Rw.Core.IMU.Models.Config
{
   public enum CalibrationHpOneSideStatus
   {
      NotStarted = 0,
      InPogress = 1,
      Aborted = 2,
      Done = 3,
      Leveling = InPogress,
      Complete = Done,
   }
}
