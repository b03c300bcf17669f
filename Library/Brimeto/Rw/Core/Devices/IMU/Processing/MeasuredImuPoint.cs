/*
 * Pairs one trolley IMU sample with a measured point's type, number, millisecond timestamp and raw
 * odometer count, and passes the sample's odometer, position, direction vectors and angles through
 * as read-only properties. Equality and hashing use only type, point number, timestamp and raw
 * odometer, so the IMU sample, code and side references never affect identity.
 */
using System;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.VectorMath;
using Point3D = Brimeto.Rw.Core.VectorMath.Point3D;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    /// <summary>
    /// Represents a measured point with IMU attitude data
    /// </summary>
    public sealed class MeasuredImuPoint : IEquatable<MeasuredImuPoint>
    {
        private readonly string _code;
        private readonly MeasurementPointType _type;
        private readonly string _pointNumber;
        private readonly int _timeStampMs;
        private readonly int _odometerRaw;
        private readonly TrolleyIMUDataPoint _imuData;
        private readonly Side _heightReference;
        private readonly Side _positionReference;

        public MeasuredImuPoint(MeasurementPointType type, string pointNo, int timestampMs, int odometerRaw,
            TrolleyIMUDataPoint imuData)
        {
            // A null or empty point number is rejected here because GetHashCode calls
            // PointNo.GetHashCode without a null check.
            if (string.IsNullOrEmpty(pointNo)) throw new ArgumentException(nameof(pointNo));
            _type = type;
            _pointNumber = pointNo;
            _timeStampMs = timestampMs;
            _odometerRaw = odometerRaw;
            _imuData = imuData ?? throw new ArgumentNullException(nameof(imuData));
            // This constructor leaves both Side references at the enum's default value.
            _code = null;
        }

        public MeasuredImuPoint(MeasurementPointType type, string pointNo, int timestampMs, int odometerRaw,
            TrolleyIMUDataPoint imuData, string code, Side heightReference, Side positionReference)
        {
            if (string.IsNullOrEmpty(pointNo)) throw new ArgumentException(nameof(pointNo));
            _type = type;
            _pointNumber = pointNo;
            _timeStampMs = timestampMs;
            _odometerRaw = odometerRaw;
            _imuData = imuData ?? throw new ArgumentNullException(nameof(imuData));
            _code = code;
            _heightReference = heightReference;
            _positionReference = positionReference;
        }


        public string Code => _code;
        public MeasurementPointType Type => _type;
        public string PointNo => _pointNumber;

        public int TimestampMs => _timeStampMs;

        public int OdometerRaw => _odometerRaw;

        /// <summary>
        /// This comes from the IMU sample's unmodified odometer, not from the OdometerRaw count
        /// passed to the constructor.
        /// </summary>
        public double Odometer => _imuData.UnmodifiedOdometer;

        /// <summary>
        /// The IMU sample's position is what this class exposes as the left rail inner edge.
        /// </summary>
        public Point3D LeftRailInnerEdge => _imuData.Position;

        public Vector3D DirectionForward => _imuData.Forward;

        public Vector3D DirectionRight => _imuData.Right;

        public Vector3D DirectionUp => _imuData.Up;

        public TrolleyIMUDataPoint IMUData => _imuData;

        public double Roll => _imuData.Roll;

        public double Pitch => _imuData.Pitch;

        public double Yaw => _imuData.Yaw;


        internal Side HeightReference => _heightReference;
        internal Side PositionReference => _positionReference;

        public bool Equals(MeasuredImuPoint other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // These four fields match the ones hashed in GetHashCode, so equal points always
            // produce equal hash codes.
            return Type == other.Type
                   && string.Equals(PointNo, other.PointNo)
                   && TimestampMs == other.TimestampMs
                   && OdometerRaw == other.OdometerRaw;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MeasuredImuPoint);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Casting to byte keeps only the enum's low eight bits. Each step multiplies by
                // 397 and XORs in the next field. The unchecked block lets the products wrap
                // around instead of throwing on overflow.
                int hashCode = (byte)Type;
                hashCode = (hashCode * 397) ^ PointNo.GetHashCode();
                hashCode = (hashCode * 397) ^ TimestampMs;
                hashCode = (hashCode * 397) ^ OdometerRaw;
                return hashCode;
            }
        }

        public override string ToString()
        {
            // TimestampMs is converted to seconds before subtracting, e.g. 12500 ms becomes 12.5,
            // so an IMU TimeStamp of 12.7 gives a skew of 0.2.
            var skewTimestamp = IMUData.TimeStamp-(TimestampMs/1000.0);
            // Invariant formatting keeps '.' as the decimal separator whatever the current culture
            // is.
            return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo,
                "{0}, Type: {1}, Odometer: {2}, ModOdometer: {3}, Skew Timestamp: {4}",
                "PointNo:" + PointNo + "&", Type, Odometer, IMUData.ModifiedOdometer, skewTimestamp);
        }
    }
}
