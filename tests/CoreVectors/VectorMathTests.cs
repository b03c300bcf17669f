/*
 * Checks Point3D, Vector3D, Matrix3D, CoordinateSystem3D and AffineTransform3D against cases that
 * can be worked by hand: products, angles, rotations, Euler-angle round trips, the track frame and
 * transform composition. AssertNear compares vectors component by component to ten decimals,
 * because rotations leave rounding residue.
 */
using System;
using Brimeto.Rw.Core.VectorMath;
using Xunit;

namespace Tests.CoreVectors
{
    public class VectorMathTests
    {
        private static void AssertNear(Vector3D expected, Vector3D actual)
        {
            Assert.Equal(expected.X, actual.X, 10);
            Assert.Equal(expected.Y, actual.Y, 10);
            Assert.Equal(expected.Z, actual.Z, 10);
        }

        [Fact]
        public void OperatorsAndProductsFollowTheRightHandRule()
        {
            var a = new Point3D(1, 2, 3);
            var b = new Point3D(4, 6, 3);

            // The vector from a to b is (3, 4, 0), so its length is exactly 5.
            Assert.Equal(5.0, new Vector3D(a, b).Length());
            Assert.Equal(new Point3D(2.5, 4, 3), Point3D.Lerp(a, b, 0.5));
            Assert.Equal(new Point3D(4, 6, 3), a + new Vector3D(a, b));
            AssertNear(Vector3D.ZAxis, Vector3D.CrossProduct(Vector3D.XAxis, Vector3D.YAxis));
            // X to Y gives +pi/2, so counter-clockwise turns count as positive.
            Assert.Equal(Math.PI / 2, Vector3D.SignedAngle2D(Vector3D.XAxis, Vector3D.YAxis), 12);
            // The line is the z axis through the origin, and (0, 3, 9) is 3 m from it.
            Assert.Equal(3.0, new Point3D(0, 3, 9).DistanceToLine(Vector3D.ZAxis, new Point3D(0, 0, 0)), 12);
        }

        // Bearing from north (Y) clockwise, elevation from the horizontal plane.
        [Theory]
        [InlineData(0, 1, 0, 0, 0)]
        [InlineData(1, 0, 0, 90, 0)]
        [InlineData(0, -1, 0, 180, 0)]
        [InlineData(-1, 0, 1, -90, 45)]
        public void HorizontalAndVerticalAngles(double x, double y, double z, double bearingDeg, double elevationDeg)
        {
            var v = new Vector3D(x, y, z);
            // A vector pointing west gives -90 rather than 270, so bearings come back signed. (-1,
            // 0, 1) rises 45 degrees because its horizontal length equals its height.
            Assert.Equal(bearingDeg, v.HorizontalAngle() * 180 / Math.PI, 10);
            Assert.Equal(elevationDeg, v.VerticalAngle() * 180 / Math.PI, 10);
        }

        [Fact]
        public void RotationMatrixAndRotateAboutAgree()
        {
            var axis = new Vector3D(1, 1, 1);
            double angle = 2 * Math.PI / 3;

            // A third of a turn about the diagonal cycles the axes: X -> Y -> Z.
            AssertNear(Vector3D.YAxis, Matrix3D.Rotate(axis, angle) * Vector3D.XAxis);
            AssertNear(Vector3D.ZAxis, Vector3D.YAxis.RotateAbout(axis, angle));
            AssertNear(Vector3D.YAxis, Matrix3D.Rotate(Vector3D.ZAxis, Math.PI / 2).Column(1));
            // Rotating a direction onto another.
            AssertNear(Vector3D.ZAxis, Matrix3D.Rotate(new Vector3D(0, 3, 0), Vector3D.ZAxis) * Vector3D.YAxis);
            // A proper rotation keeps volume and handedness, so its determinant is 1 for any
            // angle.
            Assert.Equal(1.0, Matrix3D.Rotate(axis, 0.3).Determinant(), 12);
        }

        [Theory]
        [InlineData(0.1, -0.2, 0.3)]
        [InlineData(2.5, -0.4, -1.0)]
        public void EulerAnglesRoundTrip(double x, double y, double z)
        {
            // The angles are passed in the order of the convention, while both extraction methods
            // return them as x, y, z.
            Matrix3D zyx = Matrix3D.RotateIntrinsic3D(RotationConvention.ZYX, z, y, x);
            Assert.Equal(new[] { x, y, z }, zyx.EulerAnglesFromRotationZyx(), new ToleranceComparer());

            Matrix3D xzy = Matrix3D.RotateIntrinsic3D(RotationConvention.XZY, x, z, y);
            Assert.Equal(new[] { x, y, z }, xzy.EulerAnglesFromRotationMatrixXzy(), new ToleranceComparer());

            // Extrinsic rotations about fixed axes equal intrinsic ones in reverse order.
            Matrix3D extrinsic = Matrix3D.RotateExtrinsic3D(RotationConvention.XYZ, x, y, z);
            // Matching ToString output requires the two matrices to agree to the printed
            // precision.
            Assert.Equal(zyx.ToString(), extrinsic.ToString());
        }

        [Fact]
        public void TrackFrameRollsRightAndUpAboutForward()
        {
            // Forward north, 0.1 rad inclination: as in TrackGeometryBase.BuildTrackFrame, right is
            // turned about forward by -0.1, so it rises and up leans left.
            var frame = new CoordinateSystem3D(new Vector3D(0, 2, 0), 0.1);

            // Axis1 is the right direction (cos 0.1, 0, sin 0.1), Axis2 is the forward direction
            // normalised from (0, 2, 0), and Axis3 is up.
            AssertNear(new Vector3D(Math.Cos(0.1), 0, Math.Sin(0.1)), frame.Axis1);
            AssertNear(Vector3D.YAxis, frame.Axis2);
            AssertNear(new Vector3D(-Math.Sin(0.1), 0, Math.Cos(0.1)), frame.Axis3);
            // World up in the frame's own coordinates.
            AssertNear(new Vector3D(Math.Sin(0.1), 0, Math.Cos(0.1)), frame.GetInverseRotation() * Vector3D.ZAxis);
        }

        [Fact]
        public void AffineTransformsComposeRightToLeft()
        {
            var turn = new AffineTransform3D(Matrix3D.Rotate(Vector3D.ZAxis, Math.PI / 2), new Vector3D(0, 0, 0));
            var shift = new AffineTransform3D(new Vector3D(1, 0, 0));

            // The shift is applied first, giving (2, 0, 0), and the quarter turn about Z then
            // gives (0, 2, 0).
            Point3D p = (turn * shift) * new Point3D(1, 0, 0);

            Assert.Equal(0.0, p.X, 12);
            Assert.Equal(2.0, p.Y, 12);
        }

        /// <summary>
        /// Elements count as equal within 1e-10. The constant hash code keeps GetHashCode
        /// consistent with that tolerant Equals.
        /// </summary>
        private sealed class ToleranceComparer : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-10;

            public int GetHashCode(double obj) => 0;
        }
    }
}
