/*
 * Checks a Delaunay triangulation of 60 seeded random points in a 10 × 10 square. It verifies the
 * triangle count, the twin pairing of half-edges, the clockwise winding of each triangle, the
 * empty-circumcircle rule and a clockwise hull.
 */
using System;
using System.Linq;
using System.Threading;
using Brimeto.Rw.Core.Hull;
using Brimeto.Rw.Core.VectorMath;
using Xunit;

namespace Tests.CoreDevices
{
    public class TriangulationTests
    {
        // Delaunay of scattered points: 2n - 2 - h triangles, no point inside any triangle's
        // circumcircle, every inner half-edge paired with its twin, the hull clockwise.
        [Fact]
        public void DelaunayTriangulationIsEmptyCircleAndConsistent()
        {
            // The fixed seed makes the points, and so any failure, repeatable.
            var random = new Random(7);
            var points = Enumerable.Range(0, 60).Select(i => new Point2D(random.NextDouble() * 10, random.NextDouble() * 10)).ToList();

            var t = DelaunayTriangulation.Create(points, new Progress<int>(), CancellationToken.None);

            // With n points and h of them on the hull, a triangulation has 2n − 2 − h triangles;
            // for example, h = 8 gives 120 − 2 − 8 = 110.
            Assert.Equal(2 * points.Count - 2 - t.HullCount, t.TrianglesCount);
            for (int e = 0; e < t.HalfEdgeIndices.Count; e++)
                if (t.HalfEdgeIndices[e] >= 0)
                    Assert.Equal(e, t.HalfEdgeIndices[t.HalfEdgeIndices[e]]);
            for (int k = 0; k < t.TrianglesCount; k++)
            {
                var (a, b, c) = t.GetTriangle(k);
                // d is four times the triangle's signed area, so a negative value means clockwise.
                // ux and uy are the circumcentre, and r2 is its squared radius.
                double d = 2 * (a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y));
                double ux = ((a.X * a.X + a.Y * a.Y) * (b.Y - c.Y) + (b.X * b.X + b.Y * b.Y) * (c.Y - a.Y) + (c.X * c.X + c.Y * c.Y) * (a.Y - b.Y)) / d;
                double uy = ((a.X * a.X + a.Y * a.Y) * (c.X - b.X) + (b.X * b.X + b.Y * b.Y) * (a.X - c.X) + (c.X * c.X + c.Y * c.Y) * (b.X - a.X)) / d;
                double r2 = (a.X - ux) * (a.X - ux) + (a.Y - uy) * (a.Y - uy);
                Assert.True(d < 0, "triangles run clockwise");
                // The 1e-9 slack lets points lying on the circle, such as the triangle's own
                // corners, pass.
                Assert.DoesNotContain(points, p => (p.X - ux) * (p.X - ux) + (p.Y - uy) * (p.Y - uy) < r2 - 1e-9);
            }
            var hull = t.HullIndices.Select(i => points[i]).ToArray();
            double area = 0;
            for (int i = 0; i < hull.Length; i++)
                area += hull[i].X * hull[(i + 1) % hull.Length].Y - hull[(i + 1) % hull.Length].X * hull[i].Y;
            Assert.True(area < 0, "hull runs clockwise");
        }
    }
}
