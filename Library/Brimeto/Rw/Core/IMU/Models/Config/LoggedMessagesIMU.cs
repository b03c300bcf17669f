namespace Brimeto.Rw.Core.IMU.Models.Config
{
    /// <summary>
    /// Messages the IMU processing logs or throws.
    /// </summary>
    internal static class LoggedMessagesIMU
    {
        internal const string CALIBRATION_FILE_MUST_BE_VALID = "The calibration file must be valid.";
    }
}
