/*
 * Checks the numeric building blocks against inputs whose answers follow by hand: a singular value
 * decomposition of a 2×2 matrix, rigid-body regression in 3D and its 2D path with a scale, and a
 * simplex minimiser on a quadratic. Each test builds exact data from a known matrix, transform or
 * function, then asserts the recovered values to a fixed number of decimal places.
 */
using System;
using System.Linq;
using Brimeto.Rw.Core.Optimization.SimplexMinimizer;
using Brimeto.Rw.Core.Regression.RigidBody;
using Brimeto.Rw.Core.VectorMath;
using Xunit;

namespace Tests.CoreDevices
{
    public class NumericsTests
    {
        // A = [[3, 0], [4, 5]]: AᵀA = [[25, 20], [20, 25]] has eigenvalues 45 and 5, so the
        // singular values are 3√5 and √5; A·(1, 1) = (3, 9).
        [Fact]
        public void SvdOfASmallMatrixMatchesTheHandWorkedValues()
        {
            var a = new[] { new[] { 3.0, 0 }, new[] { 4.0, 5 } };
            var svd = new SVD(a);

            // W is expected largest first: 3√5 ≈ 6.708 in W[0], then √5 ≈ 2.236 in W[1].
            Assert.Equal(3 * Math.Sqrt(5), svd.W[0], 12);
            Assert.Equal(Math.Sqrt(5), svd.W[1], 12);
            // Rebuilds each entry of A as the sum over k of U[i][k]·W[k]·V[j][k], so A =
            // U·diag(W)·Vᵀ must hold. Sign flips of a paired U and V column cancel, so the check
            // does not depend on them.
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < 2; j++)
                    Assert.Equal(a[i][j], svd.U[i][0] * svd.W[0] * svd.V[j][0] + svd.U[i][1] * svd.W[1] * svd.V[j][1], 12);
            // Row by row, 3·1 + 0·1 = 3 and 4·1 + 5·1 = 9, so Solve must return (1, 1).
            var x = svd.Solve(new[] { 3.0, 9 });
            Assert.Equal(1, x[0], 12);
            Assert.Equal(1, x[1], 12);
            Assert.Equal(2, svd.Rank());
            // The second row is twice the first, so one singular value is zero and only one counts
            // towards the rank.
            Assert.Equal(1, new SVD(new[] { new[] { 1.0, 2 }, new[] { 2.0, 4 } }).Rank());
        }

        // target = R·source + t with R a 30° turn about Z and t = (10, 20, 5).
        [Fact]
        public void RigidBodyRegressionRecoversAKnownRotationAndOffset()
        {
            var r = Matrix3D.Rotate(Vector3D.ZAxis, Math.PI / 6);
            var t = new Vector3D(10, 20, 5);
            var sources = new[] { new Point3D(0, 0, 0), new Point3D(4, 0, 1), new Point3D(0, 3, -1), new Point3D(2, 5, 2), new Point3D(-3, 1, 0.5) };
            // Every pair has weight 1 and an exact target, so the fit can match to 9 decimals.
            var doublets = sources.Select(s => new RigidBodyRotationPointDoublet(1, s, r * s + t)).ToList();

            RigidBodyRegression.GetTransformation3D(doublets, out var rotation, out var scale, out var offset);

            // A pure turn plus shift has scale 1, and a turn about Z leaves M33 at 1.
            Assert.Equal(1, scale, 9);
            Assert.Equal(r.M11, rotation.M11, 9);
            Assert.Equal(r.M12, rotation.M12, 9);
            Assert.Equal(r.M21, rotation.M21, 9);
            Assert.Equal(1, rotation.M33, 9);
            Assert.Equal(10, offset.X, 9);
            Assert.Equal(20, offset.Y, 9);
            Assert.Equal(5, offset.Z, 9);
            // Two pairs alone are refused with an ArgumentException.
            Assert.Throws<ArgumentException>(() => RigidBodyRegression.GetTransformation3D(doublets.Take(2), out rotation, out scale, out offset));
        }

        // The same pairs in 2D (the 4-parameter Helmert path) with a scale of 1.5.
        [Fact]
        public void RigidBodyRegression2DRecoversScale()
        {
            var r = Matrix2D.Rotate(-0.4);
            // Each target is q = 1.5·R·s + (-7, 2), lifted into 3D with z = 0.
            var doublets = new[] { new Point2D(0, 0), new Point2D(5, 1), new Point2D(-2, 4), new Point2D(3, -3) }
                .Select(s => { var q = 1.5 * (r * s) + new Vector2D(-7, 2); return new RigidBodyRotationPointDoublet(1, new Point3D(s.X, s.Y, 0), new Point3D(q.X, q.Y, 0)); });

            RigidBodyRegression.GetTransformation2D(doublets, out var rotation, out var scale, out var offset);

            Assert.Equal(1.5, scale, 9);
            Assert.Equal(r.M21, rotation.M21, 9);
            Assert.Equal(-7, offset.X, 9);
            Assert.Equal(2, offset.Y, 9);
        }

        // Nelder-Mead on (x - 1)² + 2 (y + 2)² from (5, 5).
        [Fact]
        public void SimplexFindsTheMinimumOfAQuadratic()
        {
            // The function is 0 only at (1, -2), and the search starts at (5, 5) with 1e-14 as the
            // last argument.
            var result = Simplex.Minimize(new Vector(new[] { 5.0, 5 }), 1, v => Math.Pow(v[0] - 1, 2) + 2 * Math.Pow(v[1] + 2, 2), 1e-14);

            Assert.Equal(1, result[0], 5);
            Assert.Equal(-2, result[1], 5);
        }
    }
}
