/*
 * Holds the identifying data of one measurement point (type, number, timestamp, code, raw odometer
 * reading, inclination) plus left/right height and position reference sides. It can be filled from
 * explicit values, from a MeasurementPoint, or left empty for setters. ToReferencePointInfo turns
 * it into an immutable IMUPointWithReferenceInfo, which also validates it.
 */
using System;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    public class IMUPointInfo
    {
        public IMUPointInfo(string pointNo, MeasurementPointType type, int timestampMs, string code, int odometerRaw, double inclination)
        {
            Type = type;
            PointNo = pointNo;
            TimestampMs = timestampMs;
            Code = code;
            OdometerRaw = odometerRaw;
            Inclination = inclination;
        }

        /// <summary>
        /// Only the code comes from the caller; every constructor leaves HeightReference and
        /// PositionReference at the enum default, so callers must set them afterwards.
        /// </summary>
        public IMUPointInfo(MeasurementPoint measurement, string code)
        {
            PointNo = measurement.PointNo;
            Type = measurement.Type;
            TimestampMs = measurement.TimestampMs;
            Code = code;
            OdometerRaw = measurement.OdometerRaw;
            Inclination = measurement.Inclination;
        }

        public IMUPointInfo()
        {
        }

        public MeasurementPointType Type { get; set; }

        public string PointNo { get; set; }

        public int TimestampMs { get; set; }

        public string Code { get; set; }

        public int OdometerRaw { get; set; }

        public double Inclination { get; set; }

        /// <summary>
        /// Left or right side, relative to travel direction.
        /// </summary>
        public Side HeightReference { get; set; }

        /// <summary>
        /// Left or right side, relative to travel direction.
        /// </summary>
        public Side PositionReference { get; set; }


        /// <summary>
        /// Only Type, PointNo, TimestampMs and Inclination are copied. Code, OdometerRaw and both
        /// reference sides are dropped. Throws ArgumentException for unsupported point types, an
        /// empty PointNo, or undefined geometry.
        /// </summary>
        public IMUPointWithReferenceInfo ToReferencePointInfo(Point3D referencePoint, Vector3D localOffset)
        {
            return new IMUPointWithReferenceInfo(this, referencePoint, localOffset);
        }

        public override string ToString()
        {
            // The reference sides are printed only when at least one differs from Side.Undefined.
            if (HeightReference != Side.Undefined || PositionReference != Side.Undefined)
            {
                return string.Format("IMU {0}-Point {1} - Code '{2}' - Height Reference {3} - Position Reference {4}", Type, PointNo, Code, HeightReference, PositionReference);
            }
            return string.Format("IMU {0}-Point {1} - Code '{2}'", Type, PointNo, Code);
        }
    }
}
