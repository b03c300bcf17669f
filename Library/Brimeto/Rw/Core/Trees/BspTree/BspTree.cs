/*
 * Builds a two-dimensional binary space partitioning tree from a polygon's edge segments and
 * answers two questions with it: where a point lies relative to the polygon, and how another edge
 * breaks into pieces on each side. ConstructTree makes the first segment each node's splitting
 * line, keeps collinear segments on that node, and recurses on the segments or cut pieces that lie
 * on each side. A side with nothing left becomes a region leaf. GetPartition walks an edge down
 * the same tree, cutting it at splitting lines and clipping collinear stretches against stored
 * edges, and drops each final piece into the list for the leaf side it reaches. GetPointPosition
 * follows a single path and reads a positive region leaf as outside and a negative one as inside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Trees.BspTree
{
    /// <summary>
    /// Instances built by ConstructTree take one of two shapes: a splitting node with a splitting
    /// line, both children and its collinear edges, or a region leaf with IsRegion set and no
    /// children or line.
    /// </summary>
    public class BspTree
    {
        /// <summary>
        /// Subtree for the side where ClassifyLineToLine gives positive values; it is null on
        /// region leaves.
        /// </summary>
        private BspTree positiveChild;

        private BspTree negativeChild;

        /// <summary>
        /// Marks a leaf that closes a side with no segments left. GetPointPosition reads such a
        /// leaf under a positive branch as Outside and under a negative branch as Inside.
        /// </summary>
        private bool isRegion;

        private LineSegment2D splittingLine;

        /// <summary>
        /// Segments lying on this node's splitting line, both endpoint values exactly zero. The
        /// splitting segment is classified against itself in the loop, so it lands here whenever
        /// its own values come out as zero.
        /// </summary>
        public List<LineSegment2D> CoincidentEdges = new List<LineSegment2D>();

        public BspTree PositiveChild
        {
            get { return positiveChild; }
            set { positiveChild = value; }
        }

        public BspTree NegativeChild
        {
            get { return negativeChild; }
            set { negativeChild = value; }
        }

        public bool IsRegion
        {
            get { return isRegion; }
            set { isRegion = value; }
        }

        public LineSegment2D SplittingLine
        {
            get { return splittingLine; }
            set { splittingLine = value; }
        }

        /// <summary>
        /// Needs at least one segment, because First throws InvalidOperationException on an empty
        /// list. The input list is only read; each level builds fresh side lists, which may hold
        /// cut fragments instead of the original segments.
        /// </summary>
        public static BspTree ConstructTree(List<LineSegment2D> segments)
        {
            var bspTree = new BspTree { SplittingLine = segments.First() };

            var positiveSegments = new List<LineSegment2D>();

            var negativeSegments = new List<LineSegment2D>();

            foreach (var segment in segments)
            {
                LineSegment2D positivePartOfEdge;

                LineSegment2D negativePartOfEdge;

                // Only the splitting segment's start point and direction are used, so segments are
                // sorted against the infinite line through it, not against the segment alone.
                EdgeLineClassification edgeLineClassification = ClassifyLineToLine(bspTree.SplittingLine, segment, out positivePartOfEdge, out negativePartOfEdge);

                switch (edgeLineClassification)
                {
                    case EdgeLineClassification.Positive:

                        positiveSegments.Add(segment);

                        break;

                    case EdgeLineClassification.Negative:

                        negativeSegments.Add(segment);

                        break;

                    case EdgeLineClassification.Crosses:

                        // A crossing edge is cut at the line and each piece goes to its own side,
                        // so one input edge can reach both subtrees.
                        if (positivePartOfEdge != null)
                        {
                            positiveSegments.Add(positivePartOfEdge);
                        }

                        if (negativePartOfEdge != null)
                        {
                            negativeSegments.Add(negativePartOfEdge);
                        }

                        break;

                    case EdgeLineClassification.Coincident:

                        bspTree.CoincidentEdges.Add(segment);

                        break;
                }
            }

            // Turning an empty side into a region leaf gives every splitting node two non-null
            // children. The null checks in the partition helpers and the descent in
            // GetPointPosition rely on this.
            bspTree.PositiveChild = positiveSegments.Any() ? ConstructTree(positiveSegments) : new BspTree { IsRegion = true };
            bspTree.NegativeChild = negativeSegments.Any() ? ConstructTree(negativeSegments) : new BspTree { IsRegion = true };

            return bspTree;
        }

        /// <summary>
        /// Results go into the four caller-owned lists, which this code never clears, so repeated
        /// calls accumulate. Pieces that end in a positive leaf go to positiveEdges and those in a
        /// negative leaf go to negativeEdges, which matches the Outside and Inside reading in
        /// GetPointPosition.
        /// </summary>
        public static void GetPartition(BspTree tree, LineSegment2D edge, List<LineSegment2D> positiveEdges, List<LineSegment2D> negativeEdges, List<LineSegment2D> coincidentSameDirectionEdges, List<LineSegment2D> coincidentDifferentDirectionEdges)
        {
            LineSegment2D positivePartOfEdge;

            LineSegment2D negativePartOfEdge;

            var edgeLineClassification = ClassifyLineToLine(tree.SplittingLine, edge, out positivePartOfEdge, out negativePartOfEdge);

            switch (edgeLineClassification)
            {
                case EdgeLineClassification.Positive:

                    // The child is handed over whole, so the helper decides whether it is a leaf
                    // that collects the edge or a node to recurse into.
                    PartitionPositiveEdge(tree.PositiveChild, edge, positiveEdges, negativeEdges, coincidentSameDirectionEdges, coincidentDifferentDirectionEdges);

                    break;

                case EdgeLineClassification.Negative:

                    PartitionNegativeEdge(tree.NegativeChild, edge, positiveEdges, negativeEdges, coincidentSameDirectionEdges, coincidentDifferentDirectionEdges);

                    break;

                case EdgeLineClassification.Crosses:

                    if (positivePartOfEdge != null)
                    {
                        PartitionPositiveEdge(tree.PositiveChild, positivePartOfEdge, positiveEdges, negativeEdges, coincidentSameDirectionEdges, coincidentDifferentDirectionEdges);
                    }

                    if (negativePartOfEdge != null)
                    {
                        PartitionNegativeEdge(tree.NegativeChild, negativePartOfEdge, positiveEdges, negativeEdges, coincidentSameDirectionEdges, coincidentDifferentDirectionEdges);
                    }

                    break;

                case EdgeLineClassification.Coincident:

                    // A collinear edge is resolved at this same node, against the edges stored
                    // here, before its leftover pieces go down.
                    PartitionCoincidentEdge(tree, edge, positiveEdges, negativeEdges, coincidentSameDirectionEdges, coincidentDifferentDirectionEdges);

                    break;
            }
        }

        /// <summary>
        /// The recursion checks IsRegion before descending, so it only ever visits splitting nodes.
        /// The root passed in must also be one, because a leaf has no splitting line to classify
        /// against.
        /// </summary>
        public static PointPosition GetPointPosition(BspTree tree, Point2D point)
        {
            var edgeLineClassification = ClassifyPointToLine(tree.SplittingLine, point);

            switch (edgeLineClassification)
            {
                case EdgeLineClassification.Positive:

                    if (tree.PositiveChild.IsRegion)
                    {
                        return PointPosition.Outside;
                    }

                    return GetPointPosition(tree.PositiveChild, point);

                case EdgeLineClassification.Negative:

                    if (tree.NegativeChild.IsRegion)
                    {
                        return PointPosition.Inside;
                    }

                    return GetPointPosition(tree.NegativeChild, point);

                default:

                    // Reached for points on the splitting line. Lying on a stored edge is the only
                    // test for the boundary; the rest of the line is resolved by descending.
                    if (tree.CoincidentEdges.Any(a => a.IsPointOnLineSegment(point)))
                    {
                        return PointPosition.OnThePolygon;
                    }

                    // A point on the line but off every stored edge is treated as if it were on
                    // the positive side.
                    if (tree.PositiveChild != null)
                    {
                        if (tree.PositiveChild.IsRegion)
                        {
                            return PointPosition.Outside;
                        }

                        return GetPointPosition(tree.PositiveChild, point);
                    }

                    if (tree.NegativeChild != null)
                    {
                        return GetPointPosition(tree.NegativeChild, point);
                    }

                    return PointPosition.OnThePolygon;
            }
        }

        /// <summary>
        /// Returns the parts of line not covered by the overlaps, walking from its start. For
        /// example, with line (0,0)-(10,0) and overlaps (2,0)-(4,0) and (7,0)-(6,0), it emits
        /// (0,0)-(2,0), jumps to (4,0), picks (6,0) as the nearer endpoint and emits (4,0)-(6,0),
        /// jumps to (7,0), and then emits the tail (7,0)-(10,0).
        /// </summary>
        private static List<LineSegment2D> ArrangeTo(LineSegment2D line, List<LineSegment2D> unarrangedEdges)
        {
            var arrangedEdges = new List<LineSegment2D>(unarrangedEdges);

            var returnValue = new List<LineSegment2D>();

            var startPoint = line.StartPoint;

            if (arrangedEdges.Count == 0)
            {
                returnValue.Add(line);

                return returnValue;
            }

            while (!startPoint.Equals(line.EndPoint))
            {
                var minimumDistance = double.MaxValue;

                Point2D closestPoint = Point2D.Undefined;

                Point2D otherPoint = Point2D.Undefined;

                LineSegment2D closestEdge = null;

                foreach (var edge in arrangedEdges)
                {
                    // Both endpoints are measured because an overlap may run in either direction
                    // along line. Strict comparison keeps the first candidate on ties.
                    var distance = edge.StartPoint.Distance(startPoint);

                    if (distance < minimumDistance)
                    {
                        minimumDistance = distance;

                        closestPoint = edge.StartPoint;

                        otherPoint = edge.EndPoint;

                        closestEdge = edge;
                    }

                    distance = edge.EndPoint.Distance(startPoint);

                    if (distance < minimumDistance)
                    {
                        minimumDistance = distance;

                        closestPoint = edge.EndPoint;

                        otherPoint = edge.StartPoint;

                        closestEdge = edge;
                    }
                }

                // Removing the chosen overlap guarantees the loop consumes one overlap per pass.
                arrangedEdges.Remove(closestEdge);

                var toBeAdded = new LineSegment2D(startPoint, closestPoint);

                // A zero-length gap, where an overlap starts exactly at the current point, is
                // dropped.
                if (toBeAdded.Length > 0)
                {
                    returnValue.Add(toBeAdded);
                }

                // Jumping to the far endpoint skips the covered stretch.
                startPoint = otherPoint;

                // Once every overlap is used, the gap after the last overlap is emitted. An empty
                // input list is handled before the loop and returns the whole line.
                if (arrangedEdges.Count == 0)
                {
                    if (!startPoint.Equals(line.EndPoint))
                    {
                        returnValue.Add(new LineSegment2D(startPoint, line.EndPoint));
                    }

                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// tree is the child on the positive side. A non-null PositiveChild means it is a splitting
        /// node, since splitting nodes get both children and leaves get none, so testing one child
        /// is enough.
        /// </summary>
        private static void PartitionPositiveEdge(BspTree tree, LineSegment2D edge, List<LineSegment2D> positiveEdges, List<LineSegment2D> negativeEdges, List<LineSegment2D> coincidentSameDirectionEdges, List<LineSegment2D> coincidentDifferentDirectionEdges)
        {
            if (tree.PositiveChild != null)
            {
                GetPartition(tree, edge, positiveEdges, negativeEdges, coincidentSameDirectionEdges, coincidentDifferentDirectionEdges);
                return;
            }

            if (edge != null)
            {
                positiveEdges.Add(edge);
            }
        }

        private static void PartitionNegativeEdge(BspTree tree, LineSegment2D edge, List<LineSegment2D> positiveEdges, List<LineSegment2D> negativeEdges, List<LineSegment2D> coincidentSameDirectionEdges, List<LineSegment2D> coincidentDifferentDirectionEdges)
        {
            if (tree.NegativeChild != null)
            {
                GetPartition(tree, edge, positiveEdges, negativeEdges, coincidentSameDirectionEdges, coincidentDifferentDirectionEdges);
                return;
            }

            if (edge != null)
            {
                negativeEdges.Add(edge);
            }
        }

        private static void PartitionCoincidentEdge(BspTree tree, LineSegment2D edge, List<LineSegment2D> positiveEdges, List<LineSegment2D> negativeEdges, List<LineSegment2D> coincidentSameDirectionEdges, List<LineSegment2D> coincidentDifferentDirectionEdges)
        {
            // Each stored edge is clipped to its shared stretch with edge, oriented along edge's
            // direction. Edges that meet edge in fewer than two points give null and are dropped
            // next.
            var coincidentPeerEdges = tree.CoincidentEdges.Select(x => FindRegionOfCoincidence(x, edge)).ToList();

            coincidentPeerEdges = coincidentPeerEdges.Where(x => x != null).ToList();

            foreach (var coincidentPeerEdge in coincidentPeerEdges)
            {
                // Because each overlap follows edge's direction, this tells whether edge runs with
                // or against the splitting line. The test uses the exact equality of the
                // normalized vectors. The Contains checks keep the same overlap from being added
                // twice.
                if (coincidentPeerEdge.Direction.Normalize() == tree.SplittingLine.Direction.Normalize())
                {
                    if (!coincidentSameDirectionEdges.Contains(coincidentPeerEdge))
                    {
                        coincidentSameDirectionEdges.Add(coincidentPeerEdge);
                    }
                }
                else
                {
                    if (!coincidentDifferentDirectionEdges.Contains(coincidentPeerEdge))
                    {
                        coincidentDifferentDirectionEdges.Add(coincidentPeerEdge);
                    }
                }
            }

            // Uncovered pieces lie on the splitting line and have no side, so each one is pushed
            // down both children and can end up in both result lists.
            foreach (var positiveOrNegativeEdge in
                ArrangeTo(edge, coincidentPeerEdges).Where(x => x != null).ToList())
            {
                PartitionPositiveEdge(
                    tree.PositiveChild,
                    positiveOrNegativeEdge,
                    positiveEdges,
                    negativeEdges,
                    coincidentSameDirectionEdges,
                    coincidentDifferentDirectionEdges);

                PartitionNegativeEdge(
                    tree.NegativeChild,
                    positiveOrNegativeEdge,
                    positiveEdges,
                    negativeEdges,
                    coincidentSameDirectionEdges,
                    coincidentDifferentDirectionEdges);
            }
        }

        private static EdgeLineClassification ClassifyLineToLine(LineSegment2D line1, LineSegment2D line2, out LineSegment2D positivePartOfLine2, out LineSegment2D negativePartOfLine)
        {
            positivePartOfLine2 = null;

            negativePartOfLine = null;

            // This vector is perpendicular to line1. Each endpoint's dot product with it gives a
            // signed side value that is zero exactly on the line.
            var normal = new Vector2D(-line1.Direction.Y, line1.Direction.X);

            var point1 = line1.StartPoint;

            var point2 = line2.StartPoint;

            var point3 = line2.EndPoint;

            var position1 = Vector2D.DotProduct(normal, new Vector2D(point2, point1));

            var position2 = Vector2D.DotProduct(normal, new Vector2D(point3, point1));

            // A negative product means the endpoints are strictly on opposite sides. For example,
            // values 2 and -6 give fraction 2 / 8 = 0.25, so the cut point lies a quarter of the
            // way from line2's start.
            if (position1 * position2 < 0)
            {
                var fraction = position1 / (position1 - position2);

                var newIntersectingPoint = line2.StartPoint + fraction * (line2.EndPoint - line2.StartPoint);

                // The sign of the end value decides which piece is which: a positive end makes the
                // start piece negative, and otherwise the start piece is positive.
                if (position2 > 0)
                {
                    negativePartOfLine = new LineSegment2D(line2.StartPoint, newIntersectingPoint);

                    positivePartOfLine2 = new LineSegment2D(newIntersectingPoint, line2.EndPoint);
                }
                else
                {
                    positivePartOfLine2 = new LineSegment2D(line2.StartPoint, newIntersectingPoint);

                    negativePartOfLine = new LineSegment2D(newIntersectingPoint, line2.EndPoint);
                }

                return EdgeLineClassification.Crosses;
            }

            // Reached only when the product is not negative, so an edge that touches the line at
            // one endpoint counts as lying wholly on the other endpoint's side.
            if (position1 > 0.0 || position2 > 0.0)
            {
                return EdgeLineClassification.Positive;
            }

            if (position1 < 0.0 || position2 < 0.0)
            {
                return EdgeLineClassification.Negative;
            }

            // Both values exactly zero: the edge lies on the line. No tolerance is applied, so
            // near-collinear edges are classified by sign.
            return EdgeLineClassification.Coincident;
        }

        /// <summary>
        /// The side here comes from the Line2D helpers, not from the normal used in
        /// ClassifyLineToLine. Left maps to Negative, right to Positive, and neither to Coincident.
        /// </summary>
        private static EdgeLineClassification ClassifyPointToLine(LineSegment2D splittingLine, Point2D point)
        {
            var isLeft = Line2D.IsPointLeftFromLine(splittingLine.StartPoint, splittingLine.EndPoint, point);

            if (isLeft)
            {
                return EdgeLineClassification.Negative;
            }

            var isRight = Line2D.IsPointRightFromLine(splittingLine.StartPoint, splittingLine.EndPoint, point);

            if (isRight)
            {
                return EdgeLineClassification.Positive;
            }

            return EdgeLineClassification.Coincident;
        }

        /// <summary>
        /// Finds the overlapping segment of two coincident lines.
        /// </summary>
        /// <returns>Returns the overlapping segment, or null when the lines do not overlap in two points.</returns>
        private static LineSegment2D FindRegionOfCoincidence(LineSegment2D originalLine, LineSegment2D splittingLine)
        {
            LineSegment2D overlappingLine = null;

            List<Point2D> points = new List<Point2D>();

            bool isFirstPointOnLineSegment = originalLine.IsPointOnLineSegment(splittingLine.StartPoint);

            if (isFirstPointOnLineSegment)
            {
                points.Add(splittingLine.StartPoint);
            }

            bool isSecondPointOnLineSegment = originalLine.IsPointOnLineSegment(splittingLine.EndPoint);

            if (isSecondPointOnLineSegment && !points.Contains(splittingLine.EndPoint))
            {
                points.Add(splittingLine.EndPoint);
            }

            if (splittingLine.IsPointOnLineSegment(originalLine.StartPoint) && !points.Contains(originalLine.StartPoint))
            {
                points.Add(originalLine.StartPoint);
            }

            if (splittingLine.IsPointOnLineSegment(originalLine.EndPoint) && !points.Contains(originalLine.EndPoint))
            {
                points.Add(originalLine.EndPoint);
            }

            // For example, with originalLine (0,0)-(4,0) and splittingLine (6,0)-(2,0), the
            // collected points are (2,0) and (4,0). (4,0) lies nearer the start at (6,0), so the
            // result is (4,0)-(2,0). A single shared endpoint leaves one point and gives null.
            if (points.Count == 2)
            {
                // The overlap is oriented along splittingLine's direction.
                overlappingLine = points[0].Distance(splittingLine.StartPoint) <= points[1].Distance(splittingLine.StartPoint)
                    ? new LineSegment2D(points[0], points[1])
                    : new LineSegment2D(points[1], points[0]);
            }

            return overlappingLine;
        }
    }
}
