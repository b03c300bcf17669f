/*
 * Holds the scale factors (physical value per raw count) for the IMU's raw integer fields,
 * converts values in both directions with them, and computes a 16-bit checksum over message bytes.
 * FromRaw multiplies a raw count by its factor. ToRaw divides a physical value by the same factor
 * and truncates, so a value converted out and back can return slightly smaller in magnitude, by
 * less than one step.
 */
using System;

namespace Brimeto.Rw.Core.IMU
{
    public static class Lci100N
    {
        /// <summary>
        /// Each constant is the physical size of one raw count, e.g. a raw height of 1500 is 1.5 m.
        /// </summary>
        public const double HeightBinary = 0.001;
        public const double Wgs84AngleBinary = 4.336808689942018e-19;
        public const double GyroAngleBinary = 1.862645149230957e-09;
        public const double GyroIncrementBinary = 1e-9;
        public const double AccelerationBinary = 2e-8;
        public const double IntegralTimeBinary = 5e-7;
        /// <summary>
        /// With a step of 1/256, a raw temperature of 6400 reads as 25 degrees.
        /// </summary>
        public const float ImuTemperatureBinary = 1f / 256f;
        public const float AlignmentTimeRemainingBinary = 1e-3f;
        public const double EarthRateBinary = 1e-9;

        /// <summary>
        /// Reflected 16-bit CRC over msg[from] up to but not including msg[to]. The register starts
        /// at 0xFFFF, and each byte is XORed into its low bits. Bits are then shifted out least
        /// significant first, with the constant 0x8410 fed back whenever the bit shifted out is
        /// set.
        /// </summary>
        public static ushort Crc16(byte[] msg, int from, int to)
        {
            var crc = ushort.MaxValue;

            for (int i = from; i < to; i++)
            {
                crc ^= msg[i];
                for (int j = 0; j < 8; j++)
                {
                    if ((crc & 1) == 1)
                    {
                        crc = (ushort)((crc >> 1) ^ 0x8410);
                    }
                    else
                    {
                        crc >>= 1;
                    }
                }
            }

            // The register is inverted, then its two bytes are swapped. The left shift keeps the
            // old low byte as the high byte, since the ushort cast drops the rest, and the XOR
            // brings the old high byte down, so 0x1234 becomes 0x3412.
            crc = (ushort)~crc;
            var tmpData = crc;

            crc = (ushort)((crc << 8) ^ (tmpData >> 8 & 0xff));

            return crc;
        }

        public static class FromRaw
        {
            public static double Wgs84AngleRad(long raw)
            {
                return raw * Wgs84AngleBinary;
            }

            public static double HeightMeter(int raw)
            {
                return raw * HeightBinary;
            }

            public static double GyroAngleRad(int raw)
            {
                return raw * GyroAngleBinary;
            }

            public static double GyroIncrementRad(int raw)
            {
                return raw * GyroIncrementBinary;
            }

            public static double AccelerationMeterPerSecond(int raw)
            {
                return raw * AccelerationBinary;
            }

            public static float ImuTemperatureCelcius(short raw)
            {
                return raw * ImuTemperatureBinary;
            }

            public static double IntegralTimeSeconds(short raw)
            {
                // Example: 2000 counts at 5e-7 s each is 0.001 s.
                return raw * IntegralTimeBinary;
            }

            public static float AlignmentTimeRemaining(int raw)
            {
                return raw * AlignmentTimeRemainingBinary;
            }

            public static double EarthRateRadPerSecond(int raw)
            {
                return raw * EarthRateBinary;
            }
        }

        public static class ToRaw
        {
            public static long AlignmentWgs84(double rad)
            {
                return (long)(rad / Wgs84AngleBinary);
            }

            public static int AlignmentHeight(double heightMeter)
            {
                // Dividing by the step and casting truncates toward zero, e.g. 0.0025 m gives 2
                // counts.
                return (int)(heightMeter / HeightBinary);
            }

            public static int GyroAngleRad(double rad)
            {
                // A single 2π shift moves angles just outside [-π, π] back in before scaling, e.g.
                // 4.0 rad becomes about -2.28 rad; only one shift is applied.
                if (rad < -Math.PI)
                {
                    rad += 2 * Math.PI;
                }
                else if (rad > Math.PI)
                {
                    rad -= 2 * Math.PI;
                }

                return (int)(rad / GyroAngleBinary);
            }

            public static int GyroIncrementRad(double rad)
            {
                return (int)(rad / GyroIncrementBinary);
            }

            public static int AccelerationMeterPerSecond(double acceleration)
            {
                return (int)(acceleration / AccelerationBinary);
            }

            public static int AlignmentTimeRemaining(float seconds)
            {
                return (int)(seconds / AlignmentTimeRemainingBinary);
            }

            public static int EarthRateRadPerSecond(double radPerSeconds)
            {
                return (int)(radPerSeconds / EarthRateBinary);
            }
        }
    }
}
