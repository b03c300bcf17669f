namespace Brimeto.Rw.Core.Devices.IMU.Merge
{
    /// <summary>
    /// Messages of the IMU merge.
    /// </summary>
    internal static class SR
    {
        internal static class Resource
        {
            internal const string ImuCanNotCreateTrackWithoutSegments = "An IMU track can not be created from fewer than two segments.";
        }
    }
}
