using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Text;
using Brimeto.Rw.Core.Hull.DelaunayInternal;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Hull
{
    /// <summary>
    /// Represents Delaunay triangulation with implementation of Lawson flip algorithm.
    /// </summary>
    public class DelaunayTriangulation
    {
        #region Fields
        /// <summary>
        /// Each triangle takes three consecutive slots, so triangle t owns slots 3t to 3t+2 and the
        /// array length is always three times TrianglesCount.
        /// </summary>
        private readonly int[] m_triangles;   // Each element of the array is tex index for 
                                              // one corner of the triangle (3 per triangle)
        private readonly int[] m_halfedges;   // links triangles
        /// <summary>
        /// Each index here is a point index into m_points; consecutive entries form one hull edge,
        /// and the last entry wraps back to the first.
        /// </summary>
        private readonly int[] m_hull;        // indices of points in clockwise direction
        /// <summary>
        /// The caller's list is kept as given; all stored indices refer into it, so the list must
        /// not be reordered or shrunk afterwards.
        /// </summary>
        private readonly IReadOnlyList<Point2D> m_points;
        private readonly Bounds2D m_bbox;
        #endregion

        #region Constructors and factories

        /// <summary>
        /// Creates instance of <see cref="DelaunayTriangulation"/> class by list of input 2D points.
        /// </summary>
        /// <param name="points">Input 2D points.</param>
        /// <returns>Returns instance of <see cref="DelaunayTriangulation"/> class.</returns>
        public static DelaunayTriangulation Create(IReadOnlyList<Point2D> points,
            IProgress<int> progressCallback, CancellationToken ct)
        {
            // Validate input parameters
            if (points == null)
            {
                throw new ArgumentException("points need to countains at least three points!");
            }
            // At least three points are needed to form one triangle; a null list is rejected with
            // the same message.
            if (points.Count < 3)
            {
                throw new ArgumentException("points need to countains at least three points!");
            }
            if (progressCallback == null)
            {
                throw new ArgumentNullException("Progess callback is not specified");
            }

            // Trianglute given points
            var (bbox, tex, tet, hull) = TriangulationBuilder.TriangulatePoints(points, progressCallback, ct);

            // Check if process was stopped
            if (ct.IsCancellationRequested)
            {
                // A cancelled build yields null rather than an exception, so callers must check
                // the result for null.
                return null;
            }

            // The arrays from the builder are stored without copying.
            return new DelaunayTriangulation(points, bbox, tex, tet, hull);
        }
        #endregion

        #region Construction
        private DelaunayTriangulation(IReadOnlyList<Point2D> points,
            Bounds2D bbox, int[] tex, int[] tet, int[] ihull)
        {
            m_points = points;
            m_bbox = bbox;
            m_triangles = tex;
            m_halfedges = tet;
            m_hull = ihull;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Input points
        /// </summary>
        public IReadOnlyList<Point2D> Points => m_points;

        /// <summary>
        /// Gets bounding box of a <see cref="Points"/>.
        /// </summary>
        public Bounds2D BoundingBox => m_bbox;

        /// <summary>
        /// Gets count of <see cref="Triangle2D"/> in <see cref="DelaunayTriangulation"/>.
        /// </summary>
        public int TrianglesCount => m_triangles.Length / 3;

        /// <summary>
        /// Returns the indices of all points of the triangle
        /// </summary>
        public IReadOnlyList<int> TriangleIndices => m_triangles;

        /// <summary>
        /// Return Half edges neigbours.
        /// </summary>
        public IReadOnlyList<int> HalfEdgeIndices => m_halfedges;

        /// <summary>
        /// Gets count of points on convex hull in <see cref="DelaunayTriangulation"/>.
        /// </summary>
        public int HullCount => m_hull.Length;

        /// <summary>
        /// Gets indices of points on convex hull in <see cref="DelaunayTriangulation"/>.
        /// </summary>
        public IReadOnlyList<int> HullIndices => m_hull;

        #endregion

        #region Methods

        /// <summary>
        /// Gets the points of a single triangle by index.
        /// </summary>
        /// <param name="t">Index of triangle.</param>
        public (Point2D, Point2D, Point2D) GetTriangle(int t)
        {
            // The triangle index t must lie in 0 to TrianglesCount - 1; otherwise the array lookup
            // throws.
            var (ia, ib, ic) = GetTriangleIndices(t);

            var a = Points[ia];
            var b = Points[ib];
            var c = Points[ic];

            return (a, b, c);
        }

        /// <summary>
        /// Get the indices of the triangle. The points can be directly
        /// looked up
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public (int, int, int) GetTriangleIndices(int t)
        {
            var triangles = m_triangles;
            // Triangle 2 starts at slot 6, for example, and its corners sit in slots 6, 7 and 8.
            var i = 3 * t;

            return (
                triangles[i + 0],
                triangles[i + 1],
                triangles[i + 2]
            );
        }

        /// <summary>
        /// The argument is a half-edge index, not a point index; the walk follows m_halfedges from
        /// that edge.
        /// </summary>
        public IEnumerable<int> EdgesAroundPoint(int e)
        {
            return TriMesh.EdgesAroundPoint(e, m_halfedges);
        }

        /// <summary>
        /// This is a linear scan, so its cost grows with the triangle count. It returns the first
        /// triangle whose test passes, so a point on a shared edge goes to the lower index. It
        /// returns -1 when no triangle holds the point.
        /// </summary>
        public int FindTriangle(double x, double y)
        {
            var triangles = m_triangles;
            var points = Points;
            // Iterate over all triangles until we find the point inside
            for (var i = 0; i < triangles.Length; i += 3)
            {
                var pa = points[triangles[i + 0]];
                var pb = points[triangles[i + 1]];
                var pc = points[triangles[i + 2]];
                if (Triangle2D.ContainsPoint(x, y, pa, pb, pc))
                    return (i / 3);
            }
            // Point not found
            return -1;
        }

        /// <summary>
        /// Returns edges of the convex hull.
        /// </summary>
        /// <returns>Yields edges.</returns>
        public IEnumerable<Edge> EnumerateConvexHull()
        {
            int len = HullCount;
            // With fewer than two hull points there is no edge to yield.
            if (len < 2)
            {
                yield break;
            }

            // Iterate over hull points
            var points = Points;
            // Starting from the last hull point makes the first edge the closing edge from last to
            // first. With points 4, 7, 2 the edges are 2-4, 4-7 and 7-2.
            var pi = points[HullIndices[len - 1]];
            for (var i = 0; i < len; i++)
            {
                var pj = points[HullIndices[i]];
                yield return new Edge(pi, pj);
                pi = pj;
            }
        }

        /// <summary>
        /// Returns edges of the outer concave hull.
        /// </summary>
        /// <param name="maxEdgeLength">Maximum allowed edge length.</param>
        /// <returns>Yields edges.</returns>
        public IEnumerable<IConcaveHullShape> EnumerateOuterConcaveHullGroups(double maxEdgeLength,
            bool allowDuplicateEdges = false)
        {
            // Zero, negative, infinite and NaN lengths are rejected before the deferred
            // enumeration begins.
            if (maxEdgeLength <= 0 || double.IsInfinity(maxEdgeLength) || double.IsNaN(maxEdgeLength))
            {
                throw new ArgumentOutOfRangeException(nameof(maxEdgeLength));
            }

            return HullPolyLine.EnumeratePolyLines(this, maxEdgeLength, allowDuplicateEdges);
        }

        /// <summary>
        /// Returns edges of the inner concave hull around the given point.
        /// </summary>
        /// <param name="maxEdgeLength">Maximum allowed edge length.</param>
        /// <returns>Yields edges.</returns>
        public IEnumerable<IConcaveHullShape> EnumerateInnerConcaveHullGroups(double x, double y, double maxEdgeLength,
            bool allowDuplicateEdges = false)
        {
            // This method is an iterator, so this check runs only when enumeration starts, not
            // when the method is called.
            if (maxEdgeLength <= 0 || double.IsInfinity(maxEdgeLength) || double.IsNaN(maxEdgeLength))
            {
                throw new ArgumentOutOfRangeException(nameof(maxEdgeLength));
            }

            // Find the triangle containing the given point
            int t = FindTriangle(x, y);
            // A point outside every triangle gives an empty sequence, not an error.
            if (t < 0)
            {
                yield break;
            }

            // The squared limit lets edge lengths be compared without square roots; a limit of 3,
            // for example, becomes 9.
            double maxEdgeLengthSq = maxEdgeLength * maxEdgeLength;
            if (!HullPolyLine.TryCollectTriangleEdges(this, t, maxEdgeLengthSq, out List<DelaunayEdge> edges))
            {
                yield break;
            }

            // Each successful call yields one polyline; the loop ends when no more polylines can
            // be started from the collected edges.
            while (HullPolyLine.TryStartPolyLine(this, edges, allowDuplicateEdges, out HullPolyLine polyLine))
            {
                yield return polyLine;
            }
        }
        #endregion

        #region Object overrides

        /// <summary>
        /// Returns string representation of an object.
        /// </summary>
        /// <returns>String function.</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Triangles");
            sb.AppendLine("Edge");
            for (var i = 0; i < TriangleIndices.Count; ++i)
            {
                // Each slot i of TriangleIndices is half-edge i, so the loop runs three times per
                // triangle.
                int j = TriMesh.TriangleOfEdge(i);
                sb.AppendFormat(
                    NumberFormatInfo.InvariantInfo,
                    "Edge {0} {1}-{2} has buddy edge {3}",
                    i, TriangleIndices[i], HalfEdgeIndices[i], j
                );
                sb.AppendLine();
            }

            return sb.ToString();
        }

        #endregion
    }
}
