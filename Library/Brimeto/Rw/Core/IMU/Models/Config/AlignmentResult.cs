/*
 * Outcome of setting an IMU alignment: Success (0), already set, or a failure such as a config
 * message or CRC error.
 */
namespace Brimeto.Rw.Core.IMU.Models.Config
{
   public enum AlignmentResult
   {
      Success = 0,
      SameAlignmentAlreadySet = 1,
      ConfigMsgError = 2,
      TimeoutWaitingForCrc = 3,
      CrcFailed = 4,
      ErrorRecordingInProgress = 5,
   }
}
