/*
 * Derives horizontal and vertical correction angles and odometer lengths for a line between its
 * first and last reference points. The constructor stores the rotation and picks the end points.
 * It then computes both angles from the straight line between their left rail inner edges,
 * relative to the given rotation, and takes absolute odometer differences. The
 * DistantReferencePoint overload first turns the first and last distant points into two measured
 * points.
 */
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    public class IMULineStatistics
    {
        public double RefPointHorizontalRotation { get; private set; }

        public double RefPointVerticalRotation { get; private set; }

        public double RefPointOdometerScale { get; private set; }

        public MeasuredImuPoint StartPoint { get; private set; }

        public MeasuredImuPoint EndPoint { get; private set; }

        public double OdometerUnmodifiedLength { get; private set; }

        public double FixedSideOdometerLength { get; private set; }

        internal readonly Matrix3D rotationMatrix;

        public IMULineStatistics(Matrix3D rotation, double odometerScale, DistantReferencePoint[] referencePoints)
            : this(rotation, odometerScale, ConvertDistantReferencePointsToIMUReferencePoints(referencePoints))
        {
        }

        /// <summary>
        /// Needs at least one point; with exactly one, start and end coincide and both lengths are
        /// zero. Absolute differences make the lengths independent of travel direction.
        /// </summary>
        public IMULineStatistics(Matrix3D rotation, double odometerScale, IList<MeasuredImuPoint> referencePoints)
        {
            rotationMatrix = rotation;
            RefPointOdometerScale = odometerScale;
            StartPoint = referencePoints.FirstOrDefault();
            EndPoint = referencePoints.LastOrDefault();
            GetEulerAngles(out var vertical, out var horizontal);
            RefPointVerticalRotation = vertical;
            RefPointHorizontalRotation = horizontal;
            OdometerUnmodifiedLength = System.Math.Abs(referencePoints.First().IMUData.UnmodifiedOdometer - referencePoints.Last().IMUData.UnmodifiedOdometer);
            FixedSideOdometerLength = System.Math.Abs(referencePoints.First().IMUData.ModifiedOdometer - referencePoints.Last().IMUData.ModifiedOdometer);
        }

        /// <summary>
        /// Removes the line's own heading and slope from the stored rotation. The world rotation
        /// built from those angles is combined with it through transposes, and the remaining ZYX
        /// Euler angles, offset by the line angles, become the corrections.
        /// </summary>
        private void GetEulerAngles(out double vertical, out double horizontal)
        {
            var startPoint = StartPoint.LeftRailInnerEdge;
            var endPoint = EndPoint.LeftRailInnerEdge;
            var dirVector = new Vector3D(startPoint, endPoint);
            double verticalAngle = dirVector.VerticalAngle();
            double horizontalAngle = -dirVector.HorizontalAngle();

            var twistCorrectedWorldRotation = Matrix3D.Rotate(Vector3D.XAxis, verticalAngle) * Matrix3D.Rotate(Vector3D.ZAxis, horizontalAngle);
            var twistCorrectedLeftRotation = (rotationMatrix * twistCorrectedWorldRotation.Transpose()).Transpose();

            var eulerAngles = twistCorrectedLeftRotation.EulerAnglesFromRotationZyx();

            horizontal = eulerAngles[2] - horizontalAngle;
            vertical = -(verticalAngle + eulerAngles[0]);
            horizontal = NormaliseAngle(horizontal);
            vertical = NormaliseAngle(vertical);
        }

        /// <summary>
        /// Wraps into the range from -π to π by whole turns: 4 becomes about -2.283 and -3.5 about
        /// 2.783.
        /// </summary>
        private static double NormaliseAngle(double angle)
        {
            while (angle < -System.Math.PI) angle += 2 * System.Math.PI;
            while (angle > System.Math.PI) angle -= 2 * System.Math.PI;
            return angle;
        }

        /// <summary>
        /// The first point becomes the left-type measurement and the last the right-type one.
        /// Timestamps become truncated milliseconds, so 12.3456 gives 12345. A single-element array
        /// yields two points from the same data, and an empty one throws from First.
        /// </summary>
        private static IList<MeasuredImuPoint> ConvertDistantReferencePointsToIMUReferencePoints(DistantReferencePoint[] referencePoints)
        {
            return new List<MeasuredImuPoint>
            {
                new MeasuredImuPoint(Core.IMU.Models.Measurements.MeasurementPointType.LeftExternalRailJointOrFixingScrew,
                    referencePoints.First().Id,
                    (int)(referencePoints.First().IMUData.TimeStamp * 1000),
                    0,
                    referencePoints.First().IMUData),
                new MeasuredImuPoint(Core.IMU.Models.Measurements.MeasurementPointType.RightExternalRailJointOrFixingScrew,
                    referencePoints.Last().Id,
                    (int)(referencePoints.Last().IMUData.TimeStamp * 1000),
                    0,
                    referencePoints.Last().IMUData),
            };
        }
    }
}
