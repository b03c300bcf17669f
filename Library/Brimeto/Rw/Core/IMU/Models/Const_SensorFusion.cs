namespace Brimeto.Rw.Core.IMU.Models
{
    /// <summary>
    /// Indices of the sensor channels in the sample rows the <see cref="MotionDetection.MotionDetector"/> collects.
    /// </summary>
    public static class Const_SensorFusion
    {
        public const int AccelerationX = 0;
        public const int AccelerationY = 1;
        public const int AccelerationZ = 2;
        public const int Roll = 3;
        public const int Pitch = 4;
        public const int Yaw = 5;
        public const int GyroX = 6;
        public const int GyroY = 7;
        public const int GyroZ = 8;
        public const int Odometer = 9;
    }
}
