/*
 * Read-only snapshot of one start, stop, track or GNSS point, tied to a 3D reference point and a
 * local offset vector. The constructor checks the source IMUPointInfo and both geometry values
 * before storing them, so an existing instance always has a supported type, a non-empty id and
 * defined geometry. After construction its values cannot be changed.
 */
using System;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    /// <summary>
    /// Value type containing a IMU point number and a position in the 2D top view.
    /// </summary>
    public sealed class IMUPointWithReferenceInfo
    {
        private readonly MeasurementPointType type;

        private readonly string id;

        private readonly int timestampMs;

        private readonly double inclination;
        private readonly Point3D referencePoint;
        private readonly Vector3D localOffset;

        /// <summary>
        /// Checks run in order: null point, then type and number, then referencePoint, then
        /// localOffset. The first failing check throws, and the point's own ToString text becomes
        /// the exception message.
        /// </summary>
        public IMUPointWithReferenceInfo(IMUPointInfo imuPoint, Point3D referencePoint, Vector3D localOffset)
        {
            if (imuPoint == null)
                throw new ArgumentNullException("imuPoint");

            // Only these four point types are accepted; any other type is rejected even when
            // PointNo is set.
            switch (imuPoint.Type)
            {
                case MeasurementPointType.StartPoint:
                case MeasurementPointType.StopPoint:
                case MeasurementPointType.TrackPoint:
                case MeasurementPointType.GNSSPoint:
                    if (string.IsNullOrEmpty(imuPoint.PointNo))
                        throw new ArgumentException(imuPoint.ToString(), "imuPoint");
                    type = imuPoint.Type;
                    id = imuPoint.PointNo;
                    timestampMs = imuPoint.TimestampMs;
                    break;
                default:
                    throw new ArgumentException(imuPoint.ToString(), "imuPoint");
            }

            if (referencePoint.IsUndefined)
                throw new ArgumentException(referencePoint.ToString(), "referencePoint");

            if (localOffset.IsUndefined)
                throw new ArgumentException(localOffset.ToString(), "localOffset");

            // Inclination is copied, but Code, OdometerRaw and the reference sides of the source
            // are not kept.
            inclination = imuPoint.Inclination;

            this.referencePoint = referencePoint;
            this.localOffset = localOffset;
        }

        public MeasurementPointType Type
        {
            get { return type; }
        }

        public string Id
        {
            get { return id; }
        }

        public int TimestampMs
        {
            get { return timestampMs; }
        }

        public double Inclination
        {
            get { return inclination; }
        }

        public Point3D ReferencePoint
        {
            get { return referencePoint; }
        }


        public Vector3D LocalOffset
        {
            get { return localOffset; }
        }

        /// <summary>
        /// Returns the point number alone, so two instances with the same id print identically.
        /// </summary>
        public override string ToString()
        {
            return Id;
        }
    }
}
