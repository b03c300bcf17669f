namespace Brimeto.Rw.Core.Hull.DelaunayInternal;

using System;
using System.Collections.Generic;
using System.Text;
using Brimeto.Rw.Core.VectorMath;

/// <summary>
/// Represents a pointers to the halfedge, and a pair of index pointers into a triangulation
/// that represent the edge in the triangulation.
/// </summary> 
public readonly struct DelaunayEdge : IComparable<DelaunayEdge>
{
    /// <summary>
    /// The half edge index in the triangulation.
    /// </summary>
    public readonly int HalfEdge;

    /// <summary>
    /// The vertex index of the halfedge origin vertex.  The half edge destination
    /// vertex can be computed by indexing the source triangulation's half edge
    /// index array.
    /// </summary>
    public readonly int  A;
    public readonly int  B;
    public readonly double LengthSquared;

    internal static DelaunayEdge FromHalfEdge(DelaunayTriangulation triangulation, int halfEdge)
    {
        // Takes the next half edge in the same triangle, whose origin is this edge's destination.
        int                       destHalefEdgeIndex = TriMesh.NextHalfEdge(halfEdge);
        IReadOnlyList<int>        indices            = triangulation.TriangleIndices;
        IReadOnlyList<Point2D>    points             = triangulation.Points;

        int  indexA             = indices[halfEdge];
        int  indexB             = indices[destHalefEdgeIndex];
        Point2D A = points[indexA];
        Point2D B = points[indexB];
        // Squared distance avoids a square root; ordering by it matches ordering by length.
        double lengthSquared    = Point2D.SquaredDistance(A, B);

        return new DelaunayEdge(halfEdge, indexA, indexB, lengthSquared);
    }

    /// <summary>
    /// Constructor for a new Delaunay edge index.
    /// </summary>
    /// <param name="halfEdge">
    /// The half edge index in with the destination vertex
    /// of the halfege array denoted as the same vertex as
    /// in the array of vertex indices configured by the Delaunay
    /// triangulation being abstracted.
    /// </param>
    /// <param name="endPoint0">
    /// An index into a point index array (contained within a DelaunayTriangulation class).
    /// Represents the halfedges starting point in the triangulation (i.e. the vertex at the
    /// tail of the halfege arrow).
    /// </param>
    /// <param name="endPoint1">
    /// An index into a point index array (contained within a DelaunayTriangulation class).
    /// Represents the halfedges ending point in the triangulation (i.e. the vertex at the
    /// head of the halfedge arrow).
    /// </param>
    internal DelaunayEdge(int halfEdge, int endPoint0, int endPoint1, double lengthSquared)
    {
        this.HalfEdge = halfEdge;
        this.A        = endPoint0;
        this.B        = endPoint1;

        this.LengthSquared = lengthSquared;
    }

    /// <summary>
    /// Creates the edge running the opposite way, using the half edge paired with ours.
    /// </summary>
    /// <param name="triangulation">A triangulation of the edges found in this list.</param>
    /// <returns>Returns the twin edge with swapped endpoints.</returns>
    internal DelaunayEdge Flip(DelaunayTriangulation triangulation)
    {
        // HalfEdgeIndices gives the paired half edge; the squared length is carried over
        // unchanged. A hull edge whose pair entry marks no twin passes that value through as is.
        return new DelaunayEdge(triangulation.HalfEdgeIndices[HalfEdge], B, A, LengthSquared);
    }

    public int CompareTo(DelaunayEdge other)
    {
        // Ordering is by length only, so edges of equal length compare as 0 even when their
        // endpoints differ.
        return LengthSquared.CompareTo(other.LengthSquared); // length squared should always be positive.
    }

    /// <summary>
    /// Converts this Delaunay edge abstraction into a simple edge object.
    /// </summary>
    /// <param name="points">A list of points that correspond to the indices.</param>
    /// <returns>
    /// Returns a new edge based on this DelaunayEdges'x endpoints, or null if points is null.
    /// </returns>
    public Edge ToSimpleEdge(IReadOnlyList<Point2D> points)
    {
        return points == null ? null : new Edge(points[A], points[B]);
    }
    
    public override string ToString()
    {
        var builder = new StringBuilder();

        builder.Append(this.A);
        builder.Append('-');
        builder.Append('>');
        builder.Append(this.B);
        builder.Append(' ');
        builder.Append('e');
        builder.Append('=');
        builder.Append(this.HalfEdge);

        return builder.ToString();

    }
}
