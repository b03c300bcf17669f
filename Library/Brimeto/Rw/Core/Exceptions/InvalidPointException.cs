using System;
using System.Globalization;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Exceptions
{
    /// <summary>
    /// Indicates an invalid RILA coordinate.
    /// </summary>
    /// <remarks>
    /// The main reasons that can occur are a) using a sequence of coordinates that has big direction changes, b) using a sequence of coordinates that did not really have big direction changes,
    /// but the (reported) direction change is simply due to a calculation error by the RILA. This can occur for a sequence of coordinates that remains constant for a certain distance, e.g.
    /// during survey resets.
    /// </remarks>
    public class InvalidPointException : Exception
    {
        /// <summary>
        /// Reasons for the invalid RILA point exception.
        /// </summary>
        public enum Reason
        {
            /// <summary>
            /// Reason indicates invalid RILA point due to big direction changes that usually indicate invalid
            /// RILA position calculation.
            /// </summary>
            DirectionChange = 1
        }

        private readonly Reason _cause;
        private readonly int _pointIndex;
        private readonly Point3D _point;

        /// <summary>
        /// Creates an <see cref="InvalidPointException"/> for a direction change between two consecutive relative points.
        /// </summary>
        internal static InvalidPointException CreateDirectionChange(Vector3D relPointPrev, Vector3D relPoint, int pointIdx, Point3D devicePoint)
        {
            // This is the 3D angle between the two relative vectors, computed from the normalized
            // dot product.
            var innerAngle3 = Angle.FromRad(Math.Acos(Vector3D.DotProductNormalized(relPointPrev, relPoint)));
            // This is the signed turn in the horizontal plane.
            var signedAngle2 = Angle.FromRad(Vector3D.SignedAngle2D(relPointPrev, relPoint));

            // The vector is reduced to (horizontal length, height), so the angle between v1 and v2
            // reflects only changes in slope and horizontal progress.
            var v1 = new Vector2D(Math.Sqrt(relPointPrev.X * relPointPrev.X + relPointPrev.Y * relPointPrev.Y), relPointPrev.Z);
            var v2 = new Vector2D(Math.Sqrt(relPoint.X * relPoint.X + relPoint.Y * relPoint.Y), relPoint.Z);

            var innerAngle1 = Angle.FromRad(Vector2D.InnerAngle(v1, v2));

            string message;

            // The larger angle decides the wording. If the horizontal turn is more than five times
            // the profile angle, the report is a large direction change.
            if (Math.Abs(signedAngle2.Rad) > 5 * Math.Abs(innerAngle1.Rad))
            {
                message = string.Format(NumberFormatInfo.InvariantInfo, @"Huge direction change detected. Signed Angle = {0:0.000}. Current Point Index = {1} {2} {3}", signedAngle2.Deg, pointIdx, relPointPrev, relPoint);
            }
            else if (Math.Abs(innerAngle1.Rad) > 5 * Math.Abs(signedAngle2.Rad))
            {
                message = string.Format(NumberFormatInfo.InvariantInfo, @"Invalid position calculated by RILA (position does not progress)! Inner angle is {0:0.000}. Current Point Index = {1} {2} {3}", innerAngle1.Deg, pointIdx, relPointPrev, relPoint);
            }
            else
            {
                message = string.Format(NumberFormatInfo.InvariantInfo, @"Direction change detected. InnerProductAngle = {0:0.000}, SignedAngle = {1:0.000}, Inner Angle(v2,v1) = {2:0.000}, Current Point Index = {3} {4} {5}", innerAngle3.Deg, signedAngle2.Deg, innerAngle1.Deg, pointIdx, relPointPrev, relPoint);
            }

            return new InvalidPointException(Reason.DirectionChange, pointIdx, devicePoint, message);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidPointException"/> class.
        /// </summary>
        /// <param name="cause">The cause.</param>
        /// <param name="pointIndex">Index of the point.</param>
        /// <param name="point">The point.</param>
        public InvalidPointException(Reason cause, int pointIndex, Point3D point)
            : this(cause, pointIndex, point, cause.ToString())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidPointException"/> class.
        /// </summary>
        /// <param name="cause">The cause.</param>
        /// <param name="pointIndex">Index of the point.</param>
        /// <param name="point">The point.</param>
        /// <param name="message">The message.</param>
        public InvalidPointException(Reason cause, int pointIndex, Point3D point, string message)
            : base(message)
        {
            _cause = cause;
            _pointIndex = pointIndex;
            _point = point;
        }

        /// <summary>
        /// Cause/Reason of exception.
        /// </summary>
        public Reason Cause
        {
            get { return _cause; }
        }

        /// <summary>
        /// Index of invalid point.
        /// </summary>
        public int PointIndex
        {
            get { return _pointIndex; }
        }

        /// <summary>
        /// Invalid point.
        /// </summary>
        public Point3D Point
        {
            get { return _point; }
        }
    }
}
