/*
 * Holds format strings for reset messages, each filled by string.Format with one number at the
 * placeholder {0}.
 */
namespace Brimeto.Rw.Core.IMU.MotionDetection
{
    /// <summary>
    /// Reasons the <see cref="MotionDetector"/> gives when it resets.
    /// </summary>
    internal static class resMotDet
    {
        /// <summary>
        /// The f2 specifier prints two decimal places, so a value of 3.456 appears as (3.46).
        /// </summary>
        internal const string Resetting_Odometer_InstabilityDetected_0_f2 = "Resetting: odometer instability detected ({0:f2})";
        /// <summary>
        /// Four decimal places here, so a value of 0.00123 appears as (0.0012).
        /// </summary>
        internal const string Resetting_Accelerometer_InstabilityDetected_0_f4 = "Resetting: accelerometer instability detected ({0:f4})";
        internal const string Resetting_Gyro_InstabilityDetected_0_f2 = "Resetting: gyro instability detected ({0:f2} deg)";
        internal const string Resetting_RollPitchYaw_InstabilityDetected_0_f2 = "Resetting: roll/pitch/yaw instability detected ({0:f2} deg)";
        /// <summary>
        /// Unlike the others, this name carries no format suffix, though its placeholder also
        /// prints two decimal places.
        /// </summary>
        internal const string Resetting_InstabilityRelative_AccelerationSD = "Resetting: relative acceleration instability detected ({0:f2} sigma)";
    }
}
