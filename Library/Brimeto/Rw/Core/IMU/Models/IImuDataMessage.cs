/*
 * One decoded IMU data message: timing and counter fields, odometer and gauge raw readings,
 * attitude and position, status bytes, gyro and accelerometer readings with their own status,
 * earth rate and CRCs, plus checks for error, warning, initializing and validity.
 */
namespace Brimeto.Rw.Core.IMU.Models
{
   public interface IImuDataMessage
   {
      int TimestampMs { get; }
      int OdometerRaw { get; }
      /// <summary>
      /// The only settable member of the message.
      /// </summary>
      int GaugeRaw { get; set; }
      int LastTriggerMs { get; }
      string ImuHeader { get; }
      int MessageCounter { get; }
      double Roll { get; }
      double Pitch { get; }
      double Yaw { get; }
      double Latitude { get; }
      double Longitude { get; }
      double Height { get; }
      IMUConfigurationStatus ConfigStatus { get; }
      IMUMechanizationStatus MechanicalStatus { get; }
      float ImuTemperatureCelsius { get; }
      double GyroX { get; }
      double GyroY { get; }
      double GyroZ { get; }
      ImuSensorStatus GyroStatus { get; }
      double AccelerationX { get; }
      double AccelerationY { get; }
      double AccelerationZ { get; }
      ImuSensorStatus AccelerometerStatus { get; }
      double GyroIntegralTime { get; }
      double AccelerometerIntegralTime { get; }
      float AlignmentTimeRemainingSeconds { get; }
      double EarthRateN { get; }
      double EarthRateE { get; }
      double EarthRateD { get; }
      /// <summary>
      /// Input and data CRC values carried with the message.
      /// </summary>
      ushort InputCrc { get; }
      ushort DataCrc { get; }

      /// <summary>
      /// Status checks over the message; their rules are left to each implementation.
      /// </summary>
      bool HasError();
      bool IsInitializing();
      bool HasWarning();
      bool IsValid();
   }
}
