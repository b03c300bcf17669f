/*
 * IMU diagnostic codes: 1 to 3 for hardware start-up problems, 50 to 53 for data and date
 * problems.
 */
namespace Brimeto.Rw.Core.IMU.Models.Diagnostics
{
   public enum ErrorCode
   {
      BatteryCritical = 1,
      IMUPowerUpFailed = 2,
      SdCardNotFound = 3,
      IMUMessageLost = 50,
      IMUDataError = 51,
      InvalidServerDate = 52,
      IMUDataWarning = 53,
   }
}
