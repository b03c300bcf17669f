using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.Devices.Trolleys.Sensors;
using Brimeto.Rw.Core.IMU.Models;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.IMU.MotionDetection;
using Brimeto.Rw.Core.IMU.SlipDetection;
using Brimeto.Rw.Core.Serialization;
using Xunit;

namespace Tests.CoreImu
{
    public class DetectorTests
    {
        private const int Rate = 100;
        private const double Tic = 1.0 / Rate;

        // A raw IMU message in the byte layout ImuRawDataMessage reads (big endian, LCI-100N units).
        private static ImuRawDataMessage Message(int timestampMs, int odometerRaw, double yaw, double accX, double accZ, double gyroZ)
        {
            var bytes = new byte[ImuRawDataMessage.Size];
            BigEndian.WriteInt32(bytes, 0, timestampMs);
            BigEndian.WriteInt32(bytes, 4, odometerRaw);
            var m = new ImuRawDataMessage(bytes) { Roll = 0, Pitch = 0, Yaw = yaw };
            BigEndian.WriteInt32(bytes, 66, (int)Math.Round(gyroZ * Tic / 1e-9));
            BigEndian.WriteInt32(bytes, 74, (int)Math.Round(accX * Tic / 2e-8));
            BigEndian.WriteInt32(bytes, 82, (int)Math.Round(accZ * Tic / 2e-8));
            short integralTime = (short)Math.Round(Tic / 5e-7);
            bytes[90] = bytes[92] = (byte)(integralTime >> 8);
            bytes[91] = bytes[93] = (byte)integralTime;
            return m;
        }

        // Motion detection: ten seconds standing still give one leveling with the mean gravity.
        [Fact]
        public void StandingStillForTenSecondsGivesALeveling()
        {
            var detector = new MotionDetector(Rate);
            var levelings = new List<LevelingData>();
            detector.LevelingAvailable += (s, e) => levelings.Add(e.Leveling);
            for (int i = 1; i <= 10 * Rate; i++)
                Assert.Equal(MotionDetectorStatus.Idle, detector.Update(Message(i * 10, 5000, 1.0, 0, -9.81, 0), false));
            var leveling = Assert.Single(levelings);
            Assert.Equal(-9.81, leveling.AccelZ, 6);
            Assert.Equal(10, leveling.FirstTimestampMs);
            Assert.Equal(10000, leveling.LastTimestampMs);
        }
    
        // The stability rules, checked once a second: a change from sample 50 on shows at sample 100.
        [Theory]
        [InlineData(1, 0, 0, 0, false, MotionDetectorStatus.InstableOdometer)]
        [InlineData(3, 0, 0, 0, true, MotionDetectorStatus.Idle)]
        [InlineData(0, 2.0, 0, 0, false, MotionDetectorStatus.InstableAccelerometers)]
        [InlineData(0, 0, 0.03, 0, false, MotionDetectorStatus.InstableGyros)]
        [InlineData(0, 0, 0, 0.002, false, MotionDetectorStatus.InstableRollPitchYaw)]
        [InlineData(0, 0, 0, 0.002, true, MotionDetectorStatus.Idle)]
        public void AMovementWithinTheFirstSecondResetsTheDetector(int odometerStep, double accX, double gyroZ, double yawStep, bool aligning, MotionDetectorStatus expected)
        {
            var detector = new MotionDetector(Rate);
            int resets = 0;
            detector.Reset += (s, e) => resets++;
            MotionDetectorStatus status = MotionDetectorStatus.Idle;
            for (int i = 1; i <= Rate; i++)
            {
                bool moved = i >= 50;
                status = detector.Update(Message(i * 10, 5000 + (moved ? odometerStep : 0), 1.0 + (moved ? yawStep : 0), moved ? accX : 0, -9.81, moved ? gyroZ : 0), aligning);
            }
            Assert.Equal(expected, status);
            // Switching into the aligning mode resets once by itself.
            Assert.Equal((aligning ? 1 : 0) + (expected == MotionDetectorStatus.Idle ? 0 : 1), resets);
        }
    
        // Slip detection: a trolley speeding up to 1 m/s; its odometer agrees with the
        // accelerometers unless the wheel slips (the odometer jumps ahead in one message).
        [Theory]
        [InlineData(0.0, SlipDetectionStatus.AllFine)]
        [InlineData(0.05, SlipDetectionStatus.SlipDetected)]
        public void OdometerRunningAheadOfTheAccelerometersIsASlip(double slip, SlipDetectionStatus expected)
        {
            var detector = new SlipDetector(new OdometerSensor(1000, 1), null);
            double position = 0, velocity = 0;
            for (int i = 0; i <= 15 * Rate; i++)
            {
                double acceleration = velocity < 1.0 ? 0.5 : 0.0;
                velocity += acceleration * Tic;
                position += velocity * Tic + (i == 10 * Rate ? slip : 0);
                // The odometer counts down while the trolley moves forward (the detector takes old minus new).
                detector.Update(Message(i * 10, -(int)Math.Round(position * 1000), 1.0, -acceleration, -9.81, 0));
            }
            Assert.Equal(expected, detector.SlipInfo.Status);
        }
    }
}
