using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices
{
    /// <summary>
    /// Implements formulas from "GE-DOC-E20-OBJ-3rd-rail Software to process the tilt information".
    /// </summary>
    public class GEDOCE20ThirdRail
    {
        private double _dq;
        private double _dh;

        /// <summary>
        /// The offsets start as NaN, so using the transform before setting them gives NaN
        /// coordinates instead of a silently wrong zero offset.
        /// </summary>
        public GEDOCE20ThirdRail()
        {
            HorizontalOffset = double.NaN;
            HeightOffset = double.NaN;
        }

        /// <summary>
        /// Horizontal distance from track center line to RILA position.
        /// </summary>
        public double HorizontalOffset
        {
            get { return _dq; }
            set { _dq = value; }
        }

        /// <summary>
        /// Vertical distance from track top (as it should have) to RILA track.
        /// </summary>
        public double HeightOffset
        {
            get { return _dh; }
            set { _dh = value; }
        }

        /// <summary>
        /// Calculates a position at track height in track center line coordinate system of a given position
        /// (position is in RILA device coordinate system).
        /// </summary>
        public Point3D CalculateToOrigin(Point3D point)
        {
            var transformation = CreateTransformationMatrixToOrigin();
            return transformation*point;
        }

        /// <summary>
        /// Calculates a position at RILA track in RILA device coordinate system of a given position
        /// (position is in track top center line coordinate system).
        /// </summary>
        public Point3D CalculateFromOrigin(Point3D point)
        {
            var transformation = CreateTransformationMatrixFromOrigin();
            return transformation*point;
        }


        /// <summary>
        /// Creates a matrix to transform a position column vector in RILA device coordinate system
        /// to the position of the vector in track center line coordinate system.
        /// </summary>
        /// <returns>Transformation Matrix.</returns>
        public AffineTransform3D CreateTransformationMatrixToOrigin()
        {
            // This is a pure translation with no rotation. The horizontal offset goes on X, the
            // height on Z, and Y along the track is unchanged.
            return new AffineTransform3D(Matrix3D.Identity, new Vector3D(HorizontalOffset, 0, HeightOffset));
        }

        /// <summary>
        /// Creates a transformation matrix to transform a position column vector in track top
        /// center line coordinate system to the position of the vector in RILA device coordinate system.
        /// </summary>
        /// <returns>Transformation Matrix.</returns>
        public AffineTransform3D CreateTransformationMatrixFromOrigin()
        {
            // Negating both offsets makes this the exact inverse of the transform above, so
            // applying one after the other returns the original point.
            return new AffineTransform3D(Matrix3D.Identity, new Vector3D(-HorizontalOffset, 0, -HeightOffset));
        }
    }
}
