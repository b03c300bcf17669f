/*
 * Represents a polygon as a vertex array, classified once in the constructor as convex, concave or
 * self-intersecting, with its winding sense stored for the orientation properties, ear-clipping
 * triangulation and intersection routines. Point containment uses a crossing-based winding number
 * under the nonzero rule. Intersect splits each outline's edges against a BSP tree built from the
 * other outline's edges and keeps the pieces on the side chosen by that polygon's orientation.
 * BuildPolygons then chains the kept segments back into polygons by matching endpoints within a
 * tolerance. GetCollisionLines clips the second polygon's edges against the first, one edge at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Trees.BspTree;

namespace Brimeto.Rw.Core.VectorMath.Geometry
{
	public sealed class Polygon2D
	{
		public enum Type
		{
			LessThanThreePoints = 0,
			SimpleConvex = 1,
			SimpleConcave = 2,
			Complex = 3
		}

		private readonly Point2D[] mVertices;

		private readonly Type mPolygonType;

		/// <summary>
		/// Holds only -1, 0 or 1, because the constructor stores the sign of the raw count from
		/// Classify.
		/// </summary>
		private readonly int mDirection;

		/// <summary>
		/// Returns the type together with the raw direction count. A single pass measures the turn
		/// at every vertex. Outlines whose turns all share one sign are convex. Otherwise every
		/// pair of non-adjacent edges is tested, which costs O(n²), to tell concave from complex.
		/// </summary>
		public static (Type type, int direction) Classify(IList<Point2D> points)
		{
			int count = points.Count;
			if (count < 3)
			{
				return (Type.LessThanThreePoints, 0);
			}
			int direction = 0;
			bool hasMixedTurns = false;
			// Starting from the closing edge means the turn at vertex 0 is measured on the first
			// pass, so every vertex is visited exactly once.
			Vector2D previousEdge = new Vector2D(points[count - 1], points[0]);
			double lastCrossProduct = 0.0;
			for (int i = 0; i < count; i++)
			{
				Vector2D edge = new Vector2D(points[i], points[(i + 1) % count]);
				double crossProduct = Vector2D.CrossProduct(previousEdge, edge);
				if (crossProduct * lastCrossProduct < 0.0)
				{
					hasMixedTurns = true;
				}
				// The count rises when the edge direction moves from non-positive to positive Y
				// with a positive cross product, and falls on the opposite move with a negative
				// one. Zero-cross vertices never change it.
				if (previousEdge.Y <= 0.0)
				{
					if (edge.Y > 0.0 && crossProduct > 0.0)
					{
						direction++;
					}
				}
				else if (edge.Y <= 0.0 && crossProduct < 0.0)
				{
					direction--;
				}
				previousEdge = edge;
				// Collinear edges (zero cross product) leave lastCrossProduct unchanged, so a straight run
				// between two turns is not read as a sign change.
				if (crossProduct != 0.0)
				{
					lastCrossProduct = crossProduct;
				}
			}
			// Any count other than ±1 is classified Complex and skips the pairwise edge test.
			if (Math.Abs(direction) != 1)
			{
				return (Type.Complex, direction);
			}
			// Without a sign change among nonzero turns, the outline cannot self-cross, so the
			// O(n²) test is skipped.
			if (!hasMixedTurns)
			{
				return (Type.SimpleConvex, direction);
			}
			for (int edgeIndex = 0; edgeIndex < count; edgeIndex++)
			{
				Point2D p = points[edgeIndex];
				Point2D edgeEnd = points[(edgeIndex + 1) % count];
				double previousSideOfLine = 0.0;
				for (int j = edgeIndex + 1; j < count; j++)
				{
					int next = (j + 1) % count;
					// For edge 0 the last edge also shares points[0], so it is skipped like the
					// neighbouring edge.
					if (next == 0 && edgeIndex == 0)
					{
						break;
					}
					Point2D otherEnd = points[next];
					double sideOfLine = (otherEnd.X - edgeEnd.X) * (p.Y - edgeEnd.Y) - (otherEnd.Y - edgeEnd.Y) * (p.X - edgeEnd.X);
					// sideOfLine is the side of edge edgeIndex's line that points[next] lies on. Edge j can
					// only cross that line when the sign changes or hits zero, so only then is the
					// segment test run. j > edgeIndex + 1 skips the neighbouring edge, which shares
					// edgeEnd.
					if (sideOfLine * previousSideOfLine <= 0.0 && j > edgeIndex + 1)
					{
						Point2D lp = points[j];
						if (LineSegment2D.DoLineSegmentsIntersect(p, edgeEnd, lp, otherEnd))
						{
							Point2D intersection = Line2D.Intersect(p, edgeEnd, lp, otherEnd);
							// Crossings that land exactly on an endpoint of either edge are
							// ignored, so edges that only touch at vertices leave the polygon
							// SimpleConcave.
							if (!intersection.Equals(p) && !intersection.Equals(edgeEnd) && !intersection.Equals(lp) && !intersection.Equals(otherEnd) && intersection != Point2D.Undefined)
							{
								return (Type.Complex, direction);
							}
						}
					}
					previousSideOfLine = sideOfLine;
				}
			}
			return (Type.SimpleConcave, direction);
		}

		public Polygon2D(Point2D[] vertices)
		{
			// The caller's array reference is stored, not copied. Later writes to that array
			// change Vertices, but the stored type and direction stay as classified here.
			mVertices = vertices ?? throw new ArgumentNullException("vertices");
			var valueTuple = Classify(vertices);
			Type item = valueTuple.type;
			int item2 = valueTuple.direction;
			mPolygonType = item;
			// For example, a raw count of -2 from a complex outline is stored as Direction -1.
			mDirection = Math.Sign(item2);
		}

		/// <summary>
		/// Gets the array of polygon vertices
		/// </summary>
		public Point2D[] Vertices
		{
			get
			{
				return mVertices;
			}
		}

		/// <summary>
		/// Gets the type of the polygon.
		/// </summary>
		public Type PolygonType
		{
			get
			{
				return mPolygonType;
			}
		}

		/// <summary>
		/// Gets the direction.
		/// </summary>
		/// <value>The direction of the polygon, 1 if the polygon is counter-clockwise, -1 if clockwise and 0 otherwise.</value>
		public int Direction
		{
			get
			{
				return mDirection;
			}
		}

		/// <summary>
		/// Returns true if the polygon is defined clockwise, false otherwise
		/// </summary>
		public bool IsClockwise
		{
			get
			{
				return Direction < 0;
			}
		}

		/// <summary>
		/// Returns true if the polygon is defined counter-clockwise, false otherwise
		/// </summary>
		public bool IsCounterClockwise
		{
			get
			{
				return Direction > 0;
			}
		}

		public bool IsClosed
		{
			get
			{
				// An outline is closed when it repeats its first vertex as its last; two or fewer
				// vertices never count.
				int num2 = Vertices.Length;
				if (num2 <= 2)
				{
					return false;
				}
				return Vertices[0].Equals(Vertices[num2 - 1]);
			}
		}

		/// <summary>
		/// Determines if a point is contains inside a polygon
		/// </summary>
		/// <param name="p">The point to check</param>
		/// <returns>True if the inside the polygon otherwise false.</returns>
		public bool Contains(Point2D p)
		{
			// Nonzero rule: regions a self-overlapping outline covers twice (winding 2) also count
			// as inside.
			return WindingNumber(p) != 0;
		}

		/// <summary>
		/// Determines the number of times the polygon winds around the given point.
		/// The winding number is 0 only if the point is outside the polygon.
		/// </summary>
		public int WindingNumber(Point2D p)
		{
			IList<Point2D> list = Vertices;
			bool flag = IsClosed;
			int num = list.Count;
			if (flag)
			{
				// The repeated closing vertex is dropped so the closing edge is not counted twice.
				num = list.Count - 1;
			}
			int num2 = num;
			// p2 starts at the last distinct vertex, so the closing edge is tested first.
			Point2D p2 = list[num2 - 1];
			int num3 = 0;
			for (int num4 = 0; num4 < num2; num4++)
			{
				Point2D point2D = list[num4];
				// An upward crossing with p to the left of the edge adds 1, and a downward
				// crossing with p to the right subtracts 1. The product is the cross product of
				// (p2 − p) and (point2D − p). Lower endpoints are inclusive and upper ones
				// exclusive, so a vertex level with p is counted once.
				if (p2.Y <= p.Y)
				{
					if (point2D.Y > p.Y && (p2.X - p.X) * (point2D.Y - p.Y) - (p2.Y - p.Y) * (point2D.X - p.X) > 0.0)
					{
						num3++;
					}
				}
				else if (point2D.Y <= p.Y && (p2.X - p.X) * (point2D.Y - p.Y) - (p2.Y - p.Y) * (point2D.X - p.X) < 0.0)
				{
					num3--;
				}
				p2 = point2D;
			}
			return num3;
		}

		public int TriangulationSize()
		{
			int num2 = Vertices.Length;
			if (num2 < 3)
			{
				return 0;
			}
			// For a pentagon, 5 − 2 = 3 triangles give 9 indices.
			int num3 = num2 - 2;
			return 3 * num3;
		}

		public IEnumerable<int> Triangulate()
		{
			// As an iterator, this method throws only on the first MoveNext, not at the call.
			if (PolygonType == Type.Complex)
			{
				Type polygonType = PolygonType;
				throw new InvalidOperationException(polygonType.ToString());
			}
			if (Vertices.Length < 3)
			{
				yield break;
			}
			VertexRing ring = new VertexRing(this);
			while (ring.Count >= 3)
			{
				RingVertex ear = FindEar(ring);
				RingVertex prev = ear.Previous;
				RingVertex next = ear.Next;
				// The index order flips with the turn sign so emitted triangles share one winding.
				// A zero turn emits nothing, though the vertex is still removed, so the output can
				// be shorter than TriangulationSize.
				int turn = ear.TurnSign;
				if (turn > 0)
				{
					yield return prev.Index;
					yield return ear.Index;
					yield return next.Index;
				}
				else if (turn < 0)
				{
					yield return next.Index;
					yield return ear.Index;
					yield return prev.Index;
				}
				// Each pass removes exactly one vertex, so the loop ends after Count − 2 passes.
				ring.Remove(ear);
			}
		}

		public override string ToString()
		{
			int num2 = Vertices.Length;
			if (num2 == 0)
			{
				return "[Polygon Type=Undefined and no vertices are present]";
			}
			if (num2 < 3)
			{
				return string.Format("[Polygon Type=Undefined and only {0} vertices is(are) present]", num2);
			}
			return string.Format("[Polygon Type={0} Count={1}]", PolygonType, num2);
		}

		public double Area()
		{
			double num = 0.0;
			int num2 = Vertices.Length;
			for (int i = 0; i < num2; i++)
			{
				int num3 = (i + 1) % num2;
				// Index num4 wraps to the last vertex for i = 0.
				int num4 = ((i <= 0) ? (num2 - 1) : (i - 1));
				num += Vertices[i].X * (Vertices[num3].Y - Vertices[num4].Y);
			}
			// Shoelace sum of x_i·(y_{i+1} − y_{i−1}), taken absolute so orientation does not
			// matter. For the unit square (0,0),(1,0),(1,1),(0,1) the sum is 2, giving 1.
			return 0.5 * Math.Abs(num);
		}

		public List<LineSegment2D> ToLineSegment2D()
		{
			int num = Vertices.Length;
			if (num < 3)
			{
				return null;
			}
			List<LineSegment2D> list = new List<LineSegment2D>();
			// The closing segment comes first, followed by consecutive pairs, giving one segment
			// per vertex.
			list.Add(new LineSegment2D(Vertices[Vertices.Length - 1], Vertices[0]));
			for (int i = 0; i < Vertices.Length - 1; i++)
			{
				list.Add(new LineSegment2D(Vertices[i], Vertices[i + 1]));
			}
			return list;
		}

		public static LineSegment2D[] GetCollisionLines(Polygon2D firstPolygon, Polygon2D secondPolygon)
		{
			List<LineSegment2D> list = new List<LineSegment2D>();
			// Only consecutive vertex pairs are used, with no segment from the last vertex back to
			// the first. A closing edge is included only when the outline repeats its first
			// vertex.
			for (int num = 0; num < secondPolygon.Vertices.Length - 1; num++)
			{
				Point2D p = secondPolygon.Vertices[num];
				Point2D point2D = secondPolygon.Vertices[num + 1];
				bool flag2 = firstPolygon.Contains(p);
				bool flag = firstPolygon.Contains(point2D);
				List<Point2D> list2 = FindIntersections(firstPolygon, p, point2D);
				list.AddRange(BuildCollisionSegments(list2, flag2, flag, p, point2D));
			}
			return list.ToArray();
		}

		public static Polygon2D[] Intersect(Polygon2D firstPolygon, Polygon2D secondPolygon, double tolerance)
		{
			if (firstPolygon.IsClosed || secondPolygon.IsClosed)
			{
				throw new ArgumentException("only closed polygons are valid", "firstPolygon");
			}
			// Mixed orientations are rejected. A polygon whose Direction is 0 passes this check.
			if ((firstPolygon.IsClockwise && secondPolygon.IsCounterClockwise) || (firstPolygon.IsCounterClockwise && secondPolygon.IsClockwise))
			{
				throw new ArgumentException(ResourceStrings.GetString(37057), ResourceStrings.GetString(37106));
			}
			List<LineSegment2D> lineSegments = firstPolygon.ToLineSegment2D();
			List<LineSegment2D> lineSegments2 = secondPolygon.ToLineSegment2D();
			// The tree is built from the first polygon's edges, and each edge of the second is
			// partitioned against it.
			BspTree root = BspTree.ConstructTree(lineSegments);
			List<LineSegment2D> lineSegments3 = new List<LineSegment2D>();
			List<LineSegment2D> lineSegments4 = new List<LineSegment2D>();
			List<LineSegment2D> onFrontPartitionLines = new List<LineSegment2D>();
			List<LineSegment2D> onBackPartitionLines = new List<LineSegment2D>();
			List<LineSegment2D> resultSegments = new List<LineSegment2D>();
			List<LineSegment2D> firstSegments = new List<LineSegment2D>();
			foreach (LineSegment2D line in lineSegments2)
			{
				BspTree.GetPartition(root, line, lineSegments3, lineSegments4, onFrontPartitionLines, onBackPartitionLines);
				foreach (LineSegment2D l in onFrontPartitionLines.Where(s => !firstSegments.Contains(s)))
				{
					firstSegments.Add(l);
				}
				// The kept partition list depends on the orientation of the polygon that built the
				// tree: lineSegments4 for counter-clockwise, lineSegments3 otherwise. Duplicates
				// are filtered with List.Contains.
				if (firstPolygon.IsCounterClockwise)
				{
					foreach (LineSegment2D l2 in lineSegments4.Where(s => !resultSegments.Contains(s)))
					{
						resultSegments.Add(l2);
					}
				}
				else
				{
					foreach (LineSegment2D l3 in lineSegments3.Where(s => !resultSegments.Contains(s)))
					{
						resultSegments.Add(l3);
					}
				}
			}
			// The roles swap: the first polygon's edges are now partitioned against a tree of the
			// second's, with the same lists passed again.
			root = BspTree.ConstructTree(lineSegments2);
			foreach (LineSegment2D line in lineSegments)
			{
				BspTree.GetPartition(root, line, lineSegments3, lineSegments4, onFrontPartitionLines, onBackPartitionLines);
				foreach (LineSegment2D l4 in onFrontPartitionLines.Where(s => !firstSegments.Contains(s)))
				{
					firstSegments.Add(l4);
				}
				if (secondPolygon.IsCounterClockwise)
				{
					foreach (LineSegment2D l5 in lineSegments4.Where(s => !resultSegments.Contains(s)))
					{
						resultSegments.Add(l5);
					}
				}
				else
				{
					foreach (LineSegment2D l6 in lineSegments3.Where(s => !resultSegments.Contains(s)))
					{
						resultSegments.Add(l6);
					}
				}
			}
			return BuildPolygons(resultSegments.Concat(firstSegments).ToArray(), tolerance);
		}

		private static RingVertex FindEar(VertexRing ring)
		{
			// With three vertices left, the remaining triangle is emitted as is.
			if (ring.Count == 3)
			{
				return ring.First;
			}
			bool counterClockwise = ring.IsCounterClockwise;
			// The first node that qualifies is returned, in ring order.
			return ring.Nodes.FirstOrDefault(vertex => IsEar(vertex, counterClockwise));
		}

		private static bool IsEar(RingVertex vertex, bool counterClockwise)
		{
			// A reflex vertex cannot be an ear.
			if (vertex.IsReflex)
			{
				return false;
			}
			RingVertex current = vertex.Next;
			RingVertex previous = vertex.Previous;
			Point2D previousPoint = previous.Point;
			Point2D vertexPoint = vertex.Point;
			Point2D nextPoint = current.Point;
			// The scan covers every vertex except the candidate and its two neighbours, and stops
			// on reaching previous.
			int stopIndex = previous.Index;
			current = current.Next;
			while (current.Index != stopIndex)
			{
				if (current.IsReflex)
				{
					Point2D point = current.Point;
					// Only reflex vertices are tested against the candidate triangle. The corner
					// order passed to ContainsPoint follows the ring orientation.
					bool inside = counterClockwise
						? Triangle2D.ContainsPoint(point.X, point.Y, vertexPoint, previousPoint, nextPoint)
						: Triangle2D.ContainsPoint(point.X, point.Y, previousPoint, vertexPoint, nextPoint);
					if (inside)
					{
						return false;
					}
				}
				current = current.Next;
			}
			return true;
		}

		private static List<Point2D> FindIntersections(Polygon2D polygon, Point2D start, Point2D end)
		{
			List<Point2D> intersections = new List<Point2D>();
			// As in GetCollisionLines, only consecutive vertex pairs form edges here.
			for (int i = 0; i < polygon.Vertices.Length - 1; i++)
			{
				Point2D edgeStart = polygon.Vertices[i];
				Point2D edgeEnd = polygon.Vertices[i + 1];
				if (LineSegment2D.DoLineSegmentsIntersect(start, end, edgeStart, edgeEnd))
				{
					Point2D intersection = Line2D.Intersect(start, end, edgeStart, edgeEnd);
					if (intersection != Point2D.Undefined)
					{
						intersections.Add(intersection);
					}
				}
			}
			// Sorting by distance from start lets consecutive entries bracket the pieces of the
			// segment that lie inside.
			return intersections.OrderBy(point => point.Distance(start)).ToList();
		}

		private static List<LineSegment2D> BuildCollisionSegments(List<Point2D> intersections, bool startInside, bool endInside, Point2D start, Point2D end)
		{
			List<LineSegment2D> segments = new List<LineSegment2D>();
			// With both ends outside, intersections pair up as (0,1), (2,3) and so on. An odd last
			// intersection is dropped.
			if (!startInside && !endInside)
			{
				for (int j = 0; j < intersections.Count - 1; j += 2)
				{
					segments.Add(new LineSegment2D(intersections[j], intersections[j + 1]));
				}
				return segments;
			}
			// With the start outside and the end inside, the last intersection is joined to end.
			if (!startInside)
			{
				for (int k = 0; k < intersections.Count - 1; k += 2)
				{
					segments.Add(new LineSegment2D(intersections[k], intersections[k + 1]));
				}
				if (intersections.Count > 0)
				{
					segments.Add(new LineSegment2D(intersections[intersections.Count - 1], end));
				}
			}
			if (!endInside)
			{
				// For example, with start inside, end outside and intersections [i0], only
				// start→i0 is added.
				if (intersections.Count == 2)
				{
					segments.Add(new LineSegment2D(intersections[0], intersections[1]));
				}
				else if (intersections.Count > 0)
				{
					segments.Add(new LineSegment2D(start, intersections[0]));
					for (int m = 1; m < intersections.Count - 1; m += 2)
					{
						segments.Add(new LineSegment2D(intersections[m], intersections[m + 1]));
					}
				}
			}
			// With both ends inside, the whole segment is kept and the intersections are ignored.
			if (startInside && endInside)
			{
				segments.Add(new LineSegment2D(start, end));
			}
			return segments;
		}

		private static Polygon2D[] BuildPolygons(LineSegment2D[] a, double b)
		{
			double t = b;
			// Zero-length segments and duplicates are dropped before chaining.
			a = a.Where(segment => !segment.StartPoint.Equals(segment.EndPoint)).Distinct().ToArray();
			List<LineSegment2D> list = new List<LineSegment2D>(a);
			List<Polygon2D> list2 = new List<Polygon2D>();
			List<Point2D> list3 = new List<Point2D>();
			if (a.Length == 0)
			{
				return list2.ToArray();
			}
			LineSegment2D current = a.First();
			list.Remove(current);
			list3.Add(current.StartPoint);
			list3.Add(current.EndPoint);
			while (list.Any())
			{
				// Squared distances are compared with t·t, so the sign of b does not matter. With
				// b = 0, `<` never holds, no chain grows past one segment, and no polygons are
				// produced.
				LineSegment2D next = list.FirstOrDefault(segment => segment.StartPoint.SquaredDistance(current.EndPoint) < t * t);
				bool flag = false;
				if (next != null)
				{
					double num2 = next.EndPoint.SquaredDistance(list3.First());
					double num3 = next.StartPoint.SquaredDistance(list3.Last());
					// A matching segment is appended unless its end returns to the chain's first
					// point and its start sits on the chain's last point. That case closes the
					// loop.
					if (num2 > t * t || num3 > t * t)
					{
						flag = true;
						list3.Add(next.EndPoint);
						current = next;
						list.Remove(next);
					}
				}
				if (flag)
				{
					continue;
				}
				// Consecutive points within the tolerance are merged. After RemoveAt, i is stepped
				// back so the next point is compared with the kept one.
				for (int i = 1; i < list3.Count; i++)
				{
					if (Point2D.SquaredDistance(list3[i - 1], list3[i]) <= t * t)
					{
						list3.RemoveAt(i);
						i--;
					}
				}
				// Chains that end with two or fewer points after merging are discarded.
				if (list3.Count > 2)
				{
					Polygon2D item = new Polygon2D(list3.ToArray());
					list2.Add(item);
				}
				list3.Clear();
				if (!list.Any())
				{
					break;
				}
				// Each chain consumes at least one segment from list, so the outer loop
				// terminates.
				current = list.First();
				list.Remove(current);
				list3.Add(current.StartPoint);
				list3.Add(current.EndPoint);
			}
			return list2.ToArray();
		}
	}
}
