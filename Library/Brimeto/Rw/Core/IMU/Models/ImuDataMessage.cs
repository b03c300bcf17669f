namespace Brimeto.Rw.Core.IMU.Models
{
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Copy of RW_gpsMessage_s_RW_imuMessage_t and RW_PasOutputMessage_s RW_PasStateMessage_s (common parts)
    /// </summary>
    public class ImuDataMessage : IImuDataMessage
    {
        /// <summary>
        /// Time tag according to last trigger in ms
        /// </summary>
        public int TimestampMs { get; set; }

        /// <summary>
        /// Odometer [tics]
        /// </summary>
        public int OdometerRaw { get; set; }

        /// <summary>
        /// Track gauge [tics]
        /// </summary>
        public int GaugeRaw { get; set; }

        /// <summary>
        /// Timestamp of last radio trigger in ms
        /// </summary>
        public int LastTriggerMs { get; set; }

        /// <summary>
        /// RW Imu datagram identifier (Not used)
        /// </summary>
        public string ImuHeader { get; set; }

        /// <summary>
        /// Intern IMU Datagram counter
        /// </summary>
        public int MessageCounter { get; set; }

        /// <summary>
        /// Roll angle; range [-π..π] [rad]
        /// </summary>
        public double Roll { get; set; }

        /// <summary>
        /// Pitch angle; range [-π..π] [rad]
        /// </summary>
        public double Pitch { get; set; }

        /// <summary>
        /// Yaw angle; range [-π..π] [rad]
        /// </summary>
        public double Yaw { get; set; }

        /// <summary>
        /// Latitude; range [-π/2..π/2] [rad]
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Longitude; range [-π..π] [rad]
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Height; [m]
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Configuration status
        /// </summary>
        public IMUConfigurationStatus ConfigStatus { get; set; }

        /// <summary>
        /// General status
        /// </summary>
        public IMUMechanizationStatus MechanicalStatus { get; set; }

        /// <summary>
        /// IMU module temperature [°C]
        /// </summary>
        public float ImuTemperatureCelsius { get; set; }

        /// <summary>
        /// <see cref="Const_SensorFusion.GyroX"/>; Gyro measurement; [rad/s]
        /// </summary>
        public double GyroX { get; set; }

        /// <summary>
        /// <see cref="Const_SensorFusion.GyroY"/>; Gyro measurement; [rad/s]
        /// </summary>
        public double GyroY { get; set; }

        /// <summary>
        /// <see cref="Const_SensorFusion.GyroZ"/>; Gyro measurement; [rad/s]
        /// </summary>
        public double GyroZ { get; set; }

        /// <summary>
        /// Gyros status
        /// </summary>
        public ImuSensorStatus GyroStatus { get; set; }

        /// <summary>
        /// <see cref="Const_SensorFusion.AccelerationX"/>; Accelerometer measurement; [m/s/s]
        /// </summary>
        public double AccelerationX { get; set; }

        /// <summary>
        /// <see cref="Const_SensorFusion.AccelerationY"/>; Accelerometer measurement; [m/s/s]
        /// </summary>
        public double AccelerationY { get; set; }

        /// <summary>
        /// <see cref="Const_SensorFusion.AccelerationZ"/>; Accelerometer measurement; [m/s/s]
        /// </summary>
        public double AccelerationZ { get; set; }

        /// <summary>
        /// Accelerometers status
        /// </summary>
        public ImuSensorStatus AccelerometerStatus { get; set; }

        /// <summary>
        /// Gyros measurement integration time [s]
        /// </summary>
        public double GyroIntegralTime { get; set; }

        /// <summary>
        /// Accelerometers measurement integration time [s]
        /// </summary>
        public double AccelerometerIntegralTime { get; set; }

        /// <summary>
        /// Alignment time remaining [s]
        /// </summary>
        public float AlignmentTimeRemainingSeconds { get; set; }

        /// <summary>
        /// Earth Rate N; [rad/s]
        /// </summary>
        public double EarthRateN { get; set; }

        /// <summary>
        /// Earth Rate E; [rad/s]
        /// </summary>
        public double EarthRateE { get; set; }

        /// <summary>
        /// Earth Rate D; [rad/s]
        /// </summary>
        public double EarthRateD { get; set; }

        /// <summary>
        /// Incoming config CRC value; ...
        /// </summary>
        public ushort InputCrc { get; set; }

        /// <summary>
        /// Data CRC value; == 0 if CRC values are OK
        /// </summary>
        public ushort DataCrc { get; set; }

        /// <summary>
        /// Determine if the motionless state of IMU has any issue
        /// </summary>
        public bool HasError()
        {
            // Comparing with the flag itself requires every bit of MechanicalNoGo, or of
            // ConfigMsgError, to be set.
            return ((MechanicalStatus & IMUMechanizationStatus.MechanicalNoGo) == IMUMechanizationStatus.MechanicalNoGo) ||
                   ((ConfigStatus & IMUConfigurationStatus.ConfigMsgError) == IMUConfigurationStatus.ConfigMsgError);
        }

        /// <summary>
        /// Determine if the IMU sensor is still initializing.
        /// </summary>
        /// <returns>True if initialization process is in progress</returns>
        public bool IsInitializing()
        {
            // True only when no MechanicalNoGo bit is set at all. HasError instead needs all of
            // them, so a partly set value counts as neither.
            return (MechanicalStatus & IMUMechanizationStatus.MechanicalNoGo) == 0;
        }

        /// <summary>
        /// Determine if the data given by the IMU are having any warning
        /// </summary>
        /// <returns>Return warning flag state</returns>
        public bool HasWarning()
        {
            // Each flag counts only when all of its bits are set.
            return
                ((MechanicalStatus & IMUMechanizationStatus.MechanicalWarning) == IMUMechanizationStatus.MechanicalWarning) ||
                ((ConfigStatus & IMUConfigurationStatus.EarthRateNotPlausible) == IMUConfigurationStatus.EarthRateNotPlausible);
        }

        /// <summary>
        /// Determine if the data given by the IMU are valid
        /// </summary>
        /// <returns>Return valid flag state</returns>
        public bool IsValid()
        {
            // Other mechanization bits may be set as well. Only the two-bit state is tested, and it must equal DataValid.
            return ((MechanicalStatus & IMUMechanizationStatus.MechanicalNoGo) == IMUMechanizationStatus.DataValid);
        }

        /// <summary>
        /// Is the data strictly valid for a measurement recording?
        /// </summary>
        /// <returns>If data shows no initialization, no warnings and is stationary.</returns>
        public bool IsValidRecordingStatus()
        {
            // Strict equality: no other mechanization or configuration bits may be set.
            return MechanicalStatus == IMUMechanizationStatus.DataValid &&
                   ConfigStatus == IMUConfigurationStatus.Moving;
        }

        /// <summary>
        /// Output a string representation of this message.
        /// </summary>
        public override string ToString()
        {
            // Invariant culture keeps '.' as the decimal separator whatever the machine locale.
            NumberFormatInfo formatProvider = NumberFormatInfo.InvariantInfo;

            StringBuilder sb = new StringBuilder(capacity: 256);

            // Precedence for the prefix is error, then initializing, then warning. Otherwise there
            // is no prefix.
            bool hasError = HasError();
            if (hasError)
            {
                sb.Append(value: "I|");
            }
            else
            {
                bool isInitializing = IsInitializing();
                if (isInitializing)
                {
                    sb.Append(value: "*|");
                }
                else if (HasWarning())
                {
                    sb.Append(value: "W|");
                }
            }

            // Seconds are right-aligned to 7 characters, e.g. 12345 ms gives " 12.345|".
            sb.AppendFormat(provider: formatProvider, format: "{0,7}|", arg0: TimestampMs / 1000d);
            sb.Append(value: MechanicalStatus);
            sb.Append(value: '|');
            sb.Append(value: ConfigStatus);

            // The remaining alignment time is shown only while it is positive, rounded to whole
            // seconds, e.g. "|45|T38".
            if (AlignmentTimeRemainingSeconds > 0)
            {
                sb.AppendFormat(provider: formatProvider, format: "|{0:0}|T{1:0}", arg0: AlignmentTimeRemainingSeconds, arg1: ImuTemperatureCelsius);
            }
            else
            {
                // Temperature is rounded to whole degrees.
                sb.AppendFormat(provider: formatProvider, format: "|T{0:0}", arg0: ImuTemperatureCelsius);
            }

            return sb.ToString();
        }
    }
}
