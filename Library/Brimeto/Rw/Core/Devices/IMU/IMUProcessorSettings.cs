namespace Brimeto.Rw.Core.Devices.IMU
{
    /// <summary>
    /// Holds the tuning values for trajectory processing; each access to Default gives a new
    /// instance, so changing one never affects another.
    /// </summary>
    public sealed class IMUProcessorSettings
    {
        /// <summary>
        /// Measurement interval in meters
        /// </summary>
        public double IMUTrackPointMinDistance = 1.0;

        /// <summary>
        /// When IMU is paused or stopped, the maximum angle (in radians, 18 degrees) that the instrument can roll or pitch
        /// before it's regarded as a real track curve and not only an observation resulting from trolley level
        /// adjustment precision.
        /// </summary>
        public double MaxPauseLevelingAngle = 0.3141592653589793;

        /// <summary>
        /// Minimum length of the rails that is assumed to be known in the beginning
        /// and end of the local trajectory.
        /// </summary>
        public double MinRefPointLocalStationDistance = 10.0;

        /// <summary>
        /// Get the default IMU data processor settings
        /// </summary>
        public static IMUProcessorSettings Default
        {
            // A new object each time, because the fields are public and mutable.
            get { return new IMUProcessorSettings(); }
        }
    }
}
