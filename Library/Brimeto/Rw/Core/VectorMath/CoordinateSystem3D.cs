using System;

namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// A right-handed frame of three axes, for a track: Axis1 right, Axis2 forward, Axis3 up.
    /// </summary>
    public sealed class CoordinateSystem3D
    {
        public CoordinateSystem3D(Vector3D axis1, Vector3D axis2, Vector3D axis3)
        {
            Axis1 = axis1;
            Axis2 = axis2;
            Axis3 = axis3;
        }

        /// <summary>
        /// Frame of a forward direction rolled by an inclination in radians, built as in
        /// TrackGeometryBase.BuildTrackFrame: right starts horizontal and is turned about forward
        /// by -inclination, up is right x forward.
        /// </summary>
        public CoordinateSystem3D(Vector3D forward, double inclination)
        {
            Axis2 = forward.Normalize();
            Vector3D horizontalRight = new Vector3D(forward.Y, -forward.X, 0.0).Normalize();
            Axis1 = horizontalRight.RotateAbout(Axis2, -inclination);
            Axis3 = Vector3D.CrossProduct(Axis1, Axis2).Normalize();
        }

        public Vector3D Axis1 { get; }

        public Vector3D Axis2 { get; }

        public Vector3D Axis3 { get; }

        /// <summary>
        /// The rotation from world into this frame: its rows are the axes.
        /// </summary>
        public Matrix3D GetInverseRotation()
        {
            return new Matrix3D(Axis1, Axis2, Axis3).Transpose();
        }
    }
}
