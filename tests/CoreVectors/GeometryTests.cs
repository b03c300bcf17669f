using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Clustering;
using Brimeto.Rw.Core.Trees;
using Brimeto.Rw.Core.Trees.BspTree;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;
using Xunit;

namespace Tests.CoreVectors
{
    public class GeometryTests
    {
        // Two dense groups 10 m apart and one lone point; eps 1.5 with 3 points per cluster.
        [Fact]
        public void DbscanFindsTwoClustersAndLeavesTheLonePointOut()
        {
            var points = new[]
            {
                new Point2D(0, 0), new Point2D(1, 0), new Point2D(0, 1), new Point2D(1, 1),
                new Point2D(10, 10), new Point2D(11, 10), new Point2D(10, 11),
                new Point2D(5, 5),
            };
            var dbscan = new Dbscan<Point2D>(1.5, Point2D.Distance, 3, points);

            var clusters = dbscan.EnumerateClusters().Select(c => c.OrderBy(p => p.X).ThenBy(p => p.Y).ToArray()).ToList();

            Assert.Equal(2, clusters.Count);
            var first = clusters.Single(c => c[0].X == 0);
            var second = clusters.Single(c => c[0].X == 10);
            Assert.Equal(new[] { new Point2D(0, 0), new Point2D(0, 1), new Point2D(1, 0), new Point2D(1, 1) }, first);
            Assert.Equal(new[] { new Point2D(10, 10), new Point2D(10, 11), new Point2D(11, 10) }, second);
        }

        // Five points 1 m apart, eps 1.1 with 3 points per cluster: the end points are border
        // points and the inner ones have exactly 3 neighbours, so the chain is one cluster, also
        // after a lookup at a lone spot and when walked from a point.
        [Fact]
        public void DbscanKeepsAChainInOneCluster()
        {
            var points = Enumerable.Range(0, 5).Select(i => new Point2D(i, 0)).ToArray();
            var dbscan = new Dbscan<Point2D>(1.1, Point2D.Distance, 3, points);

            Assert.Equal(points, dbscan.EnumerateClusters().Single());
            Assert.Empty(dbscan.EnumerateClusterAt(new Point2D(10, 10)));
            Assert.Equal(points, dbscan.EnumerateClusters().Single());
            Assert.Equal(5, dbscan.EnumerateClusterAt(new Point2D(1, 0)).Count());
        }

        [Fact]
        public void KdTreeReturnsTheNearestOfAGrid()
        {
            var data = Enumerable.Range(0, 100)
                .Select(i => new NodeData<int>(new double[] { i % 10, i / 10 }, i))
                .ToArray();
            var tree = new BalancedKdTree<int>(data, 2, 4);

            Assert.Equal(73, tree.NearestNeighbor(new[] { 3.2, 6.9 }));
            Assert.Equal(0, tree.NearestNeighbor(new[] { -5.0, -5.0 }));
        }

        private static LineSegment2D Segment(double x1, double y1, double x2, double y2) => new LineSegment2D(new Point2D(x1, y1), new Point2D(x2, y2));

        // The square (0,0)-(4,4), counter-clockwise; its tree splits first along the bottom edge.
        private static BspTree Square() => BspTree.ConstructTree(new List<LineSegment2D> { Segment(0, 0, 4, 0), Segment(4, 0, 4, 4), Segment(4, 4, 0, 4), Segment(0, 4, 0, 0) });

        [Fact]
        public void BspTreePointOnTheBottomLineBeyondTheSquareIsOutside()
        {
            Assert.Equal(PointPosition.Outside, BspTree.GetPointPosition(Square(), new Point2D(6, 0)));
        }

        // Edges along the bottom line: one runs into the square's bottom edge, one leaves it at the corner (4,0), one
        // lies wholly beyond it.
        [Fact]
        public void BspTreeFilesTheOverlapsAndTheGapsOfCollinearEdges()
        {
            var positive = new List<LineSegment2D>();
            var negative = new List<LineSegment2D>();
            var same = new List<LineSegment2D>();
            var different = new List<LineSegment2D>();

            BspTree.GetPartition(Square(), Segment(-2, 0, 2, 0), positive, negative, same, different);
            BspTree.GetPartition(Square(), Segment(2, 0, 6, 0), positive, negative, same, different);
            BspTree.GetPartition(Square(), Segment(6, 0, 8, 0), positive, negative, same, different);

            Assert.Equal(new[] { Segment(0, 0, 2, 0), Segment(2, 0, 4, 0) }, same);
            Assert.Empty(different);
            Assert.Contains(Segment(-2, 0, 0, 0), positive);
            Assert.Contains(Segment(4, 0, 6, 0), positive);
            Assert.Contains(Segment(6, 0, 8, 0), positive);
        }

        // The chord of TrackChord and the end lines of BSplineMerging rest on these.
        [Fact]
        public void LineProjectsOntoItsDirection()
        {
            var line = new Line3D(new Point3D(1, 1, 0), new Point3D(5, 4, 0));

            Assert.Equal(5.0, line.ProjectedDistance(new Point3D(5, 4, 7)), 12);
            Assert.Equal(-5.0, line.ProjectedDistance(new Point3D(-3, -2, 0)), 12);
            Point3D closest = line.ClosestPoint(new Point3D(1 + 3, 1 - 4, 2));
            Assert.Equal(1.0, closest.X, 12);
            Assert.Equal(1.0, closest.Y, 12);
            Assert.Equal(0.0, closest.Z, 12);
        }
    }
}
