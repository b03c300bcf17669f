/*
 * Identifiers of binary IMU header parts; ids 1 to 6 name header parts and 161 begins the data.
 */
namespace Brimeto.Rw.Core.IMU.BinaryHeaders
{
   public enum ImuBinaryHeaderPartId
   {
      Metadata = 1,
      ConfigMsg = 2,
      VersionInfos = 3,
      LevelingData = 4,
      FrequencyFilterConfiguration = 5,
      CalibrationHighPrecision = 6,
      BeginDataLitef146 = 161,
   }
}
