/*
 * Carves a concave hull out of a Delaunay triangulation and assembles the resulting boundary edges
 * into chains. GetHullEdgesLongerThan peels triangles off the boundary: it repeatedly removes the
 * longest boundary edge and exposes the two inner edges of its triangle, stopping once the longest
 * remaining edge is shorter than the radius. EnumeratePolyLines hands that ascending list to
 * TryStartPolyLine. TryStartPolyLine seeds a HullPolyLine with the longest remaining edge, and
 * MergeShape then pulls in every edge touching the shape, longest first. The list is shared and
 * consumed: each accepted edge is removed from it, so later polylines see only what earlier ones
 * left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Brimeto.Rw.Core.Hull;
using Brimeto.Rw.Core.Hull.DelaunayInternal;
using Brimeto.Rw.Core.VectorMath;

internal sealed class HullPolyLine : IConcaveHullShape
{
    private readonly DelaunayTriangulation _dt;
    /// <summary>
    /// Vertex indices touched by accepted edges; each is an endpoint of some edge in _edges, which
    /// is why AddFirstEdge and AddLastEdge always find an anchor edge.
    /// </summary>
    private readonly HashSet<int> _usedPoints = new HashSet<int>();
    /// <summary>
    /// While IsPolyLine holds, edges are in chain order: each edge's B equals the next edge's A.
    /// </summary>
    private readonly LinkedList<DelaunayEdge> _edges = new LinkedList<DelaunayEdge>();
    /// <summary>
    /// When set, an edge whose two endpoints are both already used is consumed without being added,
    /// so the chain is never closed into a ring.
    /// </summary>
    private readonly bool _allowOpenEnds;

    /// <summary>
    /// A single seed edge counts as an open polyline.
    /// </summary>
    private HullPolyLine(DelaunayTriangulation dt, DelaunayEdge edge, bool allowOpenEnds)
    {
        _dt = dt;
        _usedPoints.Add(edge.A);
        _usedPoints.Add(edge.B);
        _edges.AddFirst(edge);
        _allowOpenEnds = allowOpenEnds;
        IsPolyLine = true;
        IsClosedPolyLine = false;
    }

    /// <summary>
    /// Lazy: polylines are built only as the caller iterates, and iteration stops at the first seed
    /// that merges no further edge.
    /// </summary>
    internal static IEnumerable<HullPolyLine> EnumeratePolyLines(
        DelaunayTriangulation dt,
        double radius,
        bool allowOpenEnds)
    {
        IList<DelaunayEdge> sortedEdges = GetHullEdgesLongerThan(dt, radius);
        HullPolyLine hs;
        while (TryStartPolyLine(dt, sortedEdges, allowOpenEnds, out hs))
        {
            yield return hs;
        }
    }

    /// <summary>
    /// maxEdgeLength is unsquared here but compared against squared lengths. The result is
    /// ascending, with the longest edge last.
    /// </summary>
    internal static IList<DelaunayEdge> GetHullEdgesLongerThan(DelaunayTriangulation dt, double maxEdgeLength)
    {
        double squaredMaxEdgeLength = maxEdgeLength * maxEdgeLength;

        IReadOnlyList<Point2D> points = dt.Points;
        IReadOnlyList<int> triangles = dt.TriangleIndices;
        IReadOnlyList<int> neighbors = dt.HalfEdgeIndices;
        List<DelaunayEdge> sortedBoundary = SortedBoundaryEdgeList(dt);
        // Half-edges already on the boundary; a half-edge reachable from two carved triangles is
        // therefore queued only once.
        HashSet<int> seen = new HashSet<int>(sortedBoundary.Select(b => b.HalfEdge));

        while (sortedBoundary.Count > 0)
        {
            // remove edge with maximum length

            int lastIndex = sortedBoundary.Count - 1;

            DelaunayEdge maxEdge = sortedBoundary[lastIndex];

            // The list is ascending, so once the last edge is short enough, every edge is; what
            // remains is the carved boundary.
            if (maxEdge.LengthSquared < squaredMaxEdgeLength)
            {
                return sortedBoundary;
            }

            sortedBoundary.RemoveAt(lastIndex);

            // compute adjacent triangle

            int aIndex = maxEdge.A;
            int bIndex = maxEdge.B;

            int firstEdge = maxEdge.HalfEdge;

            // firstEdge runs A→B in its triangle, so the next two half-edges run B→C and C→A, and
            // triangles[edge23] is the third vertex C.
            int edge12 = TriMesh.NextHalfEdge(firstEdge);
            int edge23 = TriMesh.NextHalfEdge(edge12);

            int cIndex = triangles[edge23];

            // These are the twins across B→C and C→A; -1 means that side is already on the hull.
            int n1 = neighbors[edge12];
            int n2 = neighbors[edge23];

            Point2D cPoint = points[cIndex];

            if (n2 != -1 && seen.Add(n2))
            {
                double n2Length = Point2D.SquaredDistance(points[aIndex], cPoint);

                // The twin of C→A runs A→C in the neighbour triangle and becomes boundary.
                // Example: carving triangle (A=4, B=7, C=9) replaces boundary edge 4→7 by 4→9 and
                // 9→7.
                var de = new DelaunayEdge(n2, aIndex, cIndex, n2Length);

                InsertEdgeByLength(sortedBoundary, de);
            }

            if (n1 == -1)
            {
                continue;
            }

            if (!seen.Add(n1))
            {
                continue;
            }

            double n1Length = Point2D.SquaredDistance(cPoint, points[bIndex]);
            InsertEdgeByLength(sortedBoundary, new DelaunayEdge(n1, cIndex, bIndex, n1Length));
        }

        // Reached only when every boundary edge, including the newly exposed ones, was at least
        // maxEdgeLength long.
        return Array.Empty<DelaunayEdge>();
    }

    /// <summary>
    /// BinarySearch returns the complement of the insertion point when no equal element exists; on
    /// a match the new edge goes in front of it. Either way the list stays sorted, which requires
    /// it to be sorted by the same comparison already.
    /// </summary>
    private static void InsertEdgeByLength(List<DelaunayEdge> edges, DelaunayEdge n1)
    {
        int index = edges.BinarySearch(n1);

        if (index >= 0)
        {
            edges.Insert(index, n1);
        }
        else
        {
            edges.Insert(~index, n1);
        }
    }

    /// <summary>
    /// Half-edges without a twin form the hull boundary; each is recorded with its squared length.
    /// </summary>
    private static List<DelaunayEdge> SortedBoundaryEdgeList(DelaunayTriangulation dt)
    {
        IReadOnlyList<int> triangles = dt.TriangleIndices;
        IReadOnlyList<int> neighbors = dt.HalfEdgeIndices;
        IReadOnlyList<Point2D> points = dt.Points;

        int edgeCount = triangles.Count;

        var edges = new List<DelaunayEdge>(dt.HullCount);

        for (int i = 0; i < edgeCount; i++)
        {
            if (neighbors[i] != -1)
            {
                continue;
            }

            int aIndex = triangles[i];
            int bIndex = triangles[TriMesh.NextHalfEdge(i)];

            double l = Point2D.SquaredDistance(points[aIndex], points[bIndex]);
            edges.Add(new DelaunayEdge(i, aIndex, bIndex, l));
        }

        // The array could be sorted in reverse order. For the algorithm using it we don't want to invest the
        // effort to sort it accordingly.
        // Therefore, we remove elements from the end of the array.

        edges.Sort();
        return edges;
    }

    /// <summary>
    /// Grows a region outward from one triangle, replacing each too-long edge by a detour through
    /// the neighbouring triangle. The threshold here is already squared.
    /// </summary>
    internal static bool TryCollectTriangleEdges(
        DelaunayTriangulation dt,
        int triangle,
        double maxLengthSquared,
        out List<DelaunayEdge> edges)
    {
        IReadOnlyList<Point2D> points = dt.Points;
        IReadOnlyList<int> triangles = dt.TriangleIndices;
        IReadOnlyList<int> neighbors = dt.HalfEdgeIndices;

        (int e1, int e2, int e3) = TriMesh.EdgesOfTriangle(triangle);
        (int i1, int i2, int i3) = dt.GetTriangleIndices(triangle);

        Point2D p1 = points[i1];
        Point2D p2 = points[i2];
        Point2D p3 = points[i3];

        edges = new List<DelaunayEdge>
        {
            new DelaunayEdge(e1, i1, i2, Point2D.SquaredDistance(p1, p2)),
            new DelaunayEdge(e2, i2, i3, Point2D.SquaredDistance(p2, p3)),
            new DelaunayEdge(e3, i3, i1, Point2D.SquaredDistance(p3, p1)),
        };

        int index = 0;
        var visited = new HashSet<int> { e1, e2, e3 };

        while (index < edges.Count)
        {
            DelaunayEdge edge = edges[index];

            if (edge.LengthSquared <= maxLengthSquared)
            {
                index++;
                continue;
            }

            // replace the long edge by the two other edges of the neighbor triangle

            e1 = neighbors[edge.HalfEdge];

            // e1 is the twin of the long edge; a negative value means the long edge lies on the
            // hull and cannot be replaced.
            if (e1 < 0)
            {
                return false;
            }

            e2 = TriMesh.NextHalfEdge(e1);
            e3 = TriMesh.NextHalfEdge(e2);

            // If any half-edge of the neighbour triangle was seen before, that triangle is already
            // reached, so the edge is dropped instead of replaced; the short-circuit skips the
            // remaining Adds.
            if (!visited.Add(e1) || !visited.Add(e2) || !visited.Add(e3))
            {
                edges.RemoveAt(index);
                continue;
            }

            i1 = triangles[e1];
            i2 = triangles[e2];
            i3 = triangles[e3];

            p1 = points[i1];
            p2 = points[i2];
            p3 = points[i3];

            // Replacing X→Y by X→C and C→Y in place keeps the list a connected loop, and index
            // does not advance, so both new edges get tested. Example: long edge 2→5 with twin 5→2
            // in triangle (5,2,8) gives 2→8 then 8→5.
            var first = new DelaunayEdge(e2, i2, i3, Point2D.SquaredDistance(p2, p3));
            var second = new DelaunayEdge(e3, i3, i1, Point2D.SquaredDistance(p3, p1));

            edges[index] = first;
            edges.Insert(index + 1, second);
        }

        return true;
    }

    /// <summary>
    /// Returns false on null or empty input. It also returns false when the seed joins nothing, but
    /// then hs is still set and the seed is already removed.
    /// </summary>
    internal static bool TryStartPolyLine(
        DelaunayTriangulation dt,
        IList<DelaunayEdge> sortedEdges,
        bool allowOpenEnds,
        out HullPolyLine hs)
    {
        if (sortedEdges is null || dt is null)
        {
            hs = null;
            return false;
        }

        int lastIndex = sortedEdges.Count - 1;

        if (lastIndex < 0)
        {
            hs = null;
            return false;
        }

        hs = new HullPolyLine(dt, sortedEdges[lastIndex], allowOpenEnds);
        sortedEdges.RemoveAt(lastIndex);

        // Extend the longest edge to the longest available left or right edge.

        return hs.MergeShape(sortedEdges) > 0;
    }

    /// <summary>
    /// Returns how many edges were merged beyond the seed.
    /// </summary>
    private int MergeShape(IList<DelaunayEdge> sortedEdges)
    {
        int count = 0;

        while (TryGetNextEdge(sortedEdges))
        {
            count++;
        }

        // Example: chain 3→5, 5→8 plus edge 8→3 inserted first gives First.A = 8 = Last.B, so the
        // chain is a closed ring.
        IsClosedPolyLine = IsPolyLine && _edges.First.Value.A == _edges.Last.Value.B;

        return count;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool TryGetNextEdge(IList<DelaunayEdge> sortedEdges)
    {
        int count = sortedEdges.Count;

        while (true)
        {
            // edge list is sorted ascending

            int index = count - 1;

            // Scans from longest to shortest and takes the first edge touching the shape; each
            // call rescans from the end, so the longest candidate always wins.
            for (; index >= 0; index--)
            {
                DelaunayEdge d = sortedEdges[index];

                if (!TryAddEdge(d))
                {
                    continue;
                }

                sortedEdges.RemoveAt(index);
                return true;
            }

            return false;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool TryAddEdge(DelaunayEdge n)
    {
        int startVertex = n.A;
        int endVertex = n.B;

        bool alreadyAdded1 = _usedPoints.Contains(startVertex);
        bool alreadyAdded2 = _usedPoints.Contains(endVertex);

        // An edge touching neither endpoint stays in the list for a later pass or another
        // polyline.
        if (!alreadyAdded1 && !alreadyAdded2)
        {
            return false;
        }

        // add edge to existing polyline

        if (!alreadyAdded2)
        {
            // Only A is on the shape, so the edge is attached after an edge ending at A.
            AddLastEdge(n);
        }
        else if (!alreadyAdded1)
        {
            // Only B is on the shape, so the edge is attached before an edge starting or ending at
            // B.
            AddFirstEdge(n);
        }
        else if (_allowOpenEnds)
        {
            // both points are already part of the shape, open ends stay open
        }
        else if (!_edges.Any(d => d.A == endVertex && d.B == startVertex))
        {
            // not a direct pl neighbor => edge can only be added, if it closes a pl into a polygon

            AddFirstEdge(n);
        }

        // Every path reaching here returns true, including both-used cases that add nothing. Those
        // edges, such as one whose reverse is already in the chain, are removed from the list and
        // dropped.
        _usedPoints.Add(startVertex);
        _usedPoints.Add(endVertex);

        return true;
    }

    /// <summary>
    /// Searches from the front for an edge starting at n.B, else one ending at n.B, and inserts n
    /// before it.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void AddFirstEdge(DelaunayEdge n)
    {
        int b = n.B;

        for (LinkedListNode<DelaunayEdge> ll = _edges.First; ll != null; ll = ll.Next)
        {
            DelaunayEdge edge = ll.Value;

            if (edge.A == b)
            {
                ll = _edges.AddBefore(ll, n);
                // The chain stays intact only if n is now first or continues from its
                // predecessor's end.
                IsPolyLine &= ll.Previous is null || ll.Previous.Value.B == n.A;
                return;
            }

            if (edge.B != b)
            {
                continue;
            }

            // The anchor ends where n ends, so two edges converge; chain order is broken and
            // ToPolyLine falls back to VertexChain.
            _edges.AddBefore(ll, n);
            IsPolyLine = false;
            return;
        }
    }

    /// <summary>
    /// Mirror of AddFirstEdge: searches from the back for an edge ending at n.A, else one starting
    /// at n.A, and inserts n after it.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void AddLastEdge(DelaunayEdge n)
    {
        int a = n.A;

        for (LinkedListNode<DelaunayEdge> ll = _edges.Last; ll != null; ll = ll.Previous)
        {
            DelaunayEdge edge = ll.Value;

            if (edge.B == a)
            {
                ll = _edges.AddAfter(ll, n);
                IsPolyLine &= ll.Next is null || ll.Next.Value.A == n.B;
                return;
            }

            if (edge.A != a)
            {
                continue;
            }

            _edges.AddAfter(ll, n);
            IsPolyLine = false;
            return;
        }
    }

    public int NumberOfDistinctPoints => _usedPoints.Count;

    public int NumberOfEdges => _edges.Count;

    public bool IsPolyLine { get; private set; }

    public bool IsClosedPolyLine { get; private set; }

    public IEnumerable<DelaunayEdge> Edges => _edges;

    /// <summary>
    /// In chain mode it emits each edge's start, then the last edge's end, so n edges give n+1
    /// points; a closed ring repeats its first point at the end.
    /// </summary>
    public IEnumerable<Point2D> ToPolyLine()
    {
        IReadOnlyList<Point2D> points = _dt.Points;

        if (IsPolyLine)
        {
            foreach (Point2D point2 in _edges.Select(a => points[a.A]))
            {
                yield return point2;
            }

            DelaunayEdge last = _edges.Last.Value;
            yield return points[last.B];
            yield break;
        }

        // fix order of edges

        VertexChain chain = VertexChain.BuildChains(_edges);

        // Edges that no longer form one chain are reordered by VertexChain.BuildChains before
        // points are emitted.
        foreach (Point2D v in chain.EnumeratePoints(_dt, false))
        {
            yield return v;
        }
    }

    /// <summary>
    /// The prefix is LR for a closed ring, LP for an open chain, and PG otherwise.
    /// </summary>
    public override string ToString()
    {
        var sb = new StringBuilder();

        if (IsPolyLine)
        {
            sb.Append(IsClosedPolyLine ? "LR: " : "LP: ");
            sb.Append(_edges.First.Value.A);
            sb.Append('-');
            sb.Append(string.Join("-", _edges.Take(20).Select(e => e.B)));
        }
        else
        {
            sb.Append("PG: ");
            int start = _edges.First.Value.A;
            sb.Append(start);

            // start tracks the previous edge's end: a contiguous edge appends "-B", and a break
            // appends " + A-B".
            foreach (DelaunayEdge d in _edges.Take(20))
            {
                if (d.A == start)
                {
                    sb.Append('-');
                    sb.Append(d.B);
                }
                else
                {
                    sb.Append(" + ");
                    sb.Append(d.A);
                    sb.Append('-');
                    sb.Append(d.B);
                }

                start = d.B;
            }
        }

        // show only the first 20 edges
        if (NumberOfEdges > 20)
        {
            sb.Append(" ...");
        }

        // Ends with the distinct point count after " (".
        sb.Append(" (");
        sb.Append(NumberOfDistinctPoints);

        return sb.ToString();
    }
}
