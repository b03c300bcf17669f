/*
 * Outcome of checking whether two IMU data segments can be joined: Unknown, Valid, or the reason a
 * connection was rejected or reverted.
 */
namespace Brimeto.Rw.Core.Devices.IMU.Merge.Connection
{
   public enum ImuDataConnectionQuality
   {
      Unknown = 0,
      Valid = 1,
      TooFarAway = 2,
      TooMuchOverlap = 3,
      DirectionMissMatch = 4,
      LateralError = 5,
      VerticalError = 6,
      ConnectionAlreadyUsed = 7,
      ConnectedToLeftOverSegment = 8,
      PreXYZToNotPreXYZ = 9,
      PreXYZToNotPreXYZReverted = 10,
   }
}
