/*
 * Relates one reference point, known in world coordinates, to one IMU trajectory sample whose
 * position is treated as the left rail inner edge. The link is an offset along the sample's right,
 * forward and up axes. The factories and constructor fix that offset, and AdjustForGaugeChange can
 * later shift its lateral part. Each geometric getter rebuilds the offset vector from the current
 * IMU axes and inclination, and the residual getters compare the rail edge found by stepping back
 * from the reference point with the IMU position.
 */
using System;
using System.Globalization;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    /// <summary>
    /// The DistantReferencePoint is a connection between IMU data and reference. It describes
    /// the local offset of a single reference point from the IMU data point. It is used to
    /// determine the error between the modeled trajectory and the reference.
    /// </summary>
    public class DistantReferencePoint
    {
        /// <summary>
        /// Corrects the lateral part by the difference between the given gauge and the IMU point's
        /// gauge. For example, with gauge 1.437, IMU gauge 1.435 and X of 0.500, the stored right
        /// offset is 0.498. Y and Z pass through as forward and up.
        /// </summary>
        internal static DistantReferencePoint CreateFromVector(string id,
            TrolleyIMUDataPoint imuData,
            Vector3D localOffset,
            Point3D referencePoint,
            double inclination,
            double gauge)
        {
            double gaugeChange = gauge - imuData.Gauge;
            return new DistantReferencePoint(id,
                imuData,
                localOffset.X - gaugeChange,
                localOffset.Y,
                localOffset.Z,
                referencePoint,
                inclination);
        }

        /// <summary>
        /// Maps Lateral, Station and Height to right, forward and up; inclination stays NaN, so no
        /// rotation about the forward axis is applied later.
        /// </summary>
        internal static DistantReferencePoint CreateFromOffset(string id,
            TrolleyIMUDataPoint imuData,
            CoordinateOffset3D localOffset,
            Point3D referencePoint)
        {
            return new DistantReferencePoint(id,
                imuData,
                localOffset.Lateral,
                localOffset.Station,
                localOffset.Height,
                referencePoint);
        }

        public DistantReferencePoint(
            string id,
            TrolleyIMUDataPoint imuData,
            double localOffsetRight,
            double localOffsetForward,
            double localOffsetUp,
            Point3D referencePoint,
            double inclination = double.NaN)
        {
            // Throws ArgumentException for a null or empty id, a missing IMU point or one without
            // a defined position, and an undefined reference point; inclination is not checked.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("Must pass a valid identifier, not '" + id + "'");
            }
            if (imuData == null || imuData.Position.IsUndefined)
            {
                throw new ArgumentException("Must pass valid IMU data");
            }
            if (referencePoint.IsUndefined)
            {
                throw new ArgumentException("Must pass valid reference data");
            }

            Id = id;
            IMUData = imuData;
            LocalOffsetRight = localOffsetRight;
            LocalOffsetForward = localOffsetForward;
            LocalOffsetUp = localOffsetUp;
            ReferencePoint = referencePoint;

            InclinationValue = inclination;
        }

        public string Id { get; }

        public double InclinationValue { get; }

        public TrolleyIMUDataPoint IMUData { get; }

        public Point3D ReferencePoint { get; }

        public double LocalOffsetRight { get; private set; }

        public double LocalOffsetForward { get; }

        public double LocalOffsetUp { get; }

        /// <summary>
        /// The vector between the reference-derived left rail edge and the IMU position, resolved
        /// into components along the IMU point's right, forward and up axes.
        /// </summary>
        public Vector3D ResidualError
        {
            get
            {
                var leftRailDirectionVector = new Vector3D(GetWorldLeftRailInnerEdge(), GetIMULeftRailInnerEdge());
                return new Vector3D(Vector3D.DotProduct(leftRailDirectionVector, IMUData.Right), Vector3D.DotProduct(leftRailDirectionVector, IMUData.Forward), Vector3D.DotProduct(leftRailDirectionVector, IMUData.Up));
            }
        }

        /// <summary>
        /// Same vector as ResidualError, but left in world axes.
        /// </summary>
        public Vector3D ResidualErrorAbsolute
        {
            get
            {
                var leftRailDirectionVector = new Vector3D(GetWorldLeftRailInnerEdge(), GetIMULeftRailInnerEdge());
                return leftRailDirectionVector;
            }
        }

        public Point3D GetWorldLeftRailInnerEdge()
        {
            var offset = GetLocalOffsetLeftInertial();
            return ReferencePoint - offset;
        }

        /// <summary>
        /// Uses the offset with the gauge taken off its lateral part, so the right rail edge lies
        /// one gauge further along the right axis than the left one.
        /// </summary>
        public Point3D GetWorldRightRailInnerEdge()
        {
            var offset = GetLocalOffsetRightInertial();
            return ReferencePoint - offset;
        }

        public Point3D GetIMULeftRailInnerEdge()
        {
            return IMUData.Position;
        }

        /// <summary>
        /// Applies the offset forward from the IMU position instead of backward from the reference
        /// point.
        /// </summary>
        public Point3D GetReferencePointInLocalImuSystem()
        {
            var referencePointInIMUCoordinates = IMUData.Position;
            var offset = GetLocalOffsetLeftInertial();
            return referencePointInIMUCoordinates + offset;
        }

        public Point3D GetIMURightRailInnerEdge()
        {
            return IMUData.Position + (IMUData.Right * IMUData.Gauge);
        }

        /// <summary>
        /// Built from the same two points as ResidualErrorAbsolute, but in reverse order.
        /// </summary>
        public Vector3D GetTargetOffset()
        {
            return new Vector3D(GetIMULeftRailInnerEdge(), GetWorldLeftRailInnerEdge());
        }

        public override string ToString()
        {
            // The residual is scaled by 1000 before printing; invariant culture keeps the decimal
            // separator fixed across locales.
            var error = ResidualError * 1000d;
            return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}", "DistantReferencePoint " + Id + " N ", IMUData.UnmodifiedOdometer, LocalOffsetRight, LocalOffsetForward, LocalOffsetUp, error.X, error.Y, error.Z);
        }

        /// <summary>
        /// Applies the same lateral correction as CreateFromVector; this is the only place
        /// LocalOffsetRight changes after construction.
        /// </summary>
        internal void AdjustForGaugeChange(double leftRailInnerEdgeDifference)
        {
            var gaugec = leftRailInnerEdgeDifference - IMUData.Gauge;
            LocalOffsetRight -= gaugec;
        }

        internal DistantReferencePoint CloneWithCopiedImuData()
        {
            // Gives the clone its own TrolleyIMUDataPoint instance built from the current one,
            // while the possibly adjusted lateral offset and the inclination carry over.
            var imuData = new TrolleyIMUDataPoint(IMUData, IMUData.Position);
            return new DistantReferencePoint(Id, imuData, LocalOffsetRight, LocalOffsetForward, LocalOffsetUp, ReferencePoint, InclinationValue);
        }

        private Vector3D GetLocalOffsetLeftInertial()
        {
            return GetLocalOffsetInertial(true);
        }

        private Vector3D GetLocalOffsetRightInertial()
        {
            return GetLocalOffsetInertial(false);
        }

        /// <summary>
        /// With reverseSign true, the lateral part is measured from the left rail inner edge. With
        /// false, the gauge is subtracted: with LocalOffsetRight 2.0 and gauge 1.435, the
        /// right-axis length is 0.565.
        /// </summary>
        private Vector3D GetLocalOffsetInertial(bool reverseSign)
        {
            double leftRailInnerEdgeToCenter = reverseSign ? 0 : IMUData.Gauge;
            Vector3D offset = IMUData.Right * (LocalOffsetRight - leftRailInnerEdgeToCenter);
            Vector3D forwardOffset = IMUData.Forward * LocalOffsetForward;
            Vector3D upOffset = IMUData.Up * LocalOffsetUp;

            double inclinationValue = InclinationValue;
            if (double.IsNaN(inclinationValue))
            {
                return offset + forwardOffset + upOffset;
            }

            // Lateral and up parts are rotated about the forward axis by the negated inclination
            // minus the IMU roll; the forward part is left out of that rotation.
            double angleXY = -inclinationValue - IMUData.Roll;
            var rotationMatrix = Matrix3D.Rotate(IMUData.Forward, angleXY);

            return (rotationMatrix * offset) + forwardOffset + (rotationMatrix * upOffset);
        }
    }
}
