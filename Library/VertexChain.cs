using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brimeto.Rw.Core.Hull;
using Brimeto.Rw.Core.Hull.DelaunayInternal;
using Brimeto.Rw.Core.VectorMath;

/// <summary>
/// This class represents a path of twin-connected edges in a triangulation as an ordered
/// list of vertex indices.  Chains that meet at their endpoints are joined into a single
/// path, and a chain may be extended along its own vertices to reach another chain.
/// </summary>
internal sealed class VertexChain
{
    /// <summary>
    /// Vertex order as walked; consecutive entries are joined by an edge, and a closed chain
    /// repeats its first index at the end.
    /// </summary>
    private readonly IList<int>   VertexIndices;
    /// <summary>
    /// Same indices without order or repeats, so membership tests stay constant time; its size is
    /// below VertexCount when the chain revisits a vertex.
    /// </summary>
    private readonly HashSet<int> VertexIndicesSet;
    private readonly bool         Closed;

    /// <summary>
    /// Factory method that builds vertex chains from a list of single Delaunay edges
    /// and merges them into one path.  The longest closed chain (or else the last chain
    /// found) is used as the start, and the other chains are joined or extended into it.
    /// </summary>
    /// <param name="edges">
    /// A collection of edges to form loops from.  Each vertex is expected to only
    /// participate in two edges.
    /// </param>
    /// <returns>
    /// Returns the merged chain.  Merging stops early when an extension is refused
    /// or would exceed the vertex limit.
    /// </returns>
    public static VertexChain BuildChains(IEnumerable<DelaunayEdge> edges)
    {
        VertexChain       fullIndexPath;
        var               junctions          = new HashSet<int>();
        var               vertexJointLinks   = new Dictionary<int, IList<DelaunayEdge>>();
        var               multiEdges         = new List<VertexChain>();
        KeyValuePair<int, IList<DelaunayEdge>> nextClosure;

        // Fills the link index and flags every vertex with more than two edges; later traversal
        // consumes links from this index, so it is built once here.
        GetVertexJointLinks(edges, vertexJointLinks, junctions);

        // With no junction the loop below would find nothing, so one walk is seeded here; with an
        // empty edge list FirstOrDefault gives key 0, and the lookup of key 0 throws.
        if (junctions.Count == 0)
        {
            // Without junctions, start from the vertex with the fewest links.
            nextClosure = vertexJointLinks.OrderBy(link => link.Value.Count).FirstOrDefault();

            if (!TryFollowSubPath(vertexJointLinks, junctions, nextClosure.Key, out fullIndexPath))
                throw new ConstraintException(string.Format(ResourceStrings.GetString(57187), vertexJointLinks));

            multiEdges.Add(fullIndexPath);
        }

        // Each junction is walked repeatedly until all its links are used, since every walk takes
        // just one edge leaving the start.
        foreach (int index in junctions)
            while (TryFollowSubPath(vertexJointLinks, junctions, index, out fullIndexPath))
                multiEdges.Add(fullIndexPath);

        // Reached when every junction had no links left.
        if (multiEdges.Count == 0)
            throw new ConstraintException();

        // The longest closed chain wins; with none closed the last chain found is used, so the
        // result depends on junction enumeration order.
        var fullPath = multiEdges
            .Where(m => m.IsClosed)
            .OrderBy(p => p.VertexCount)
            .LastOrDefault() ?? multiEdges.Last();

        multiEdges.Remove(fullPath);

        // Handle chains connected at their end points and merge them into a single path if possible.
        while (multiEdges.Count > 0)
        {
            // Anything sharing an endpoint with the current path?
            IList<VertexChain> candidates = multiEdges.Where(given => fullPath.SharesEndpoint(given)).ToList();
            // A closed candidate is joined first, because its endpoint is its only attachment
            // point.
            VertexChain        joiningEdge = candidates.FirstOrDefault(nn => nn.IsClosed);

            if (joiningEdge is null)
            {
                // Candidates not already lying with both ends on the path come next; any candidate
                // is the last resort.
                joiningEdge = candidates.FirstOrDefault(nn => nn.HasSingleEndIn(fullPath))
                           ?? candidates.FirstOrDefault();
            }

            if (joiningEdge != null)
            {
                fullPath = fullPath.Join(joiningEdge);
                multiEdges.Remove(joiningEdge);
                continue;
            }

            // No chain shares an endpoint, so one whose endpoint lies somewhere inside the path is
            // extended to instead.
            joiningEdge = multiEdges.FirstOrDefault(mEdge => fullPath.HasEndpointIn(mEdge));

            if (joiningEdge is null)
                throw new ConstraintException(ResourceStrings.GetString(56969));

            // A distance of 1000 or more from either end refuses the extension, and the chains
            // still left over are dropped.
            VertexChain extended = fullPath.ExtendWithLimit(joiningEdge, 1000);

            // Caps the merged size at 100000 indices; the path is returned as it was before this
            // extension.
            if (extended is null || extended.VertexCount > 100000)
                return fullPath;

            fullPath = extended;
            multiEdges.Remove(joiningEdge);
        }

        return fullPath;
    }

    /// <summary>
    /// Private static method that follows unused vertex-joints from a starting index.
    /// The traversal stops at the next junction vertex, or, when the end of the edge
    /// path is reached, the path is walked back to the start.
    /// </summary>
    /// <param name="vertexJointLinks">
    /// The dictionary index used for quickly obtaining a list
    /// of undirected edges by vertex index.
    /// </param>
    /// <param name="junctions">
    /// A hash set that flags vertices that participate in more than two edges.
    /// </param>
    /// <param name="startIndex">The vertex index to start the traversal from.</param>
    /// <param name="multiEdge">The chain that was followed, or null if there was none.</param>
    private static bool TryFollowSubPath(Dictionary<int, IList<DelaunayEdge>> vertexJointLinks, HashSet<int> junctions,
                                         int startIndex, out VertexChain multiEdge)
    {
        // Indexing throws KeyNotFoundException for a vertex with no recorded edges; an exhausted
        // vertex yields false instead.
        if (vertexJointLinks[startIndex].Count != 0)
        {
            var indexPath = new List<int> { startIndex };

            while (AppendNextPathIndex(vertexJointLinks, indexPath))
            {
                int nextIndex = indexPath[indexPath.Count - 1];

                // Stopping at a junction leaves its other links for later walks from that
                // junction.
                if (junctions.Contains(nextIndex))
                {
                    multiEdge = new VertexChain(indexPath);
                    return true;
                }
            }

            // A walk that ended without a junction away from the start is mirrored back to it, e.g. 3,4,5
            // becomes 3,4,5,4,3, so the chain is closed.
            if (indexPath[indexPath.Count - 1] != startIndex)
                for (int index = indexPath.Count - 2; index >= 0; --index)
                    indexPath.Add(indexPath[index]);

            multiEdge = new VertexChain(indexPath);
            return true;
        }

        multiEdge = null;
        return false;
    }

    private static bool AppendNextPathIndex(Dictionary<int, IList<DelaunayEdge>> vertexJointLinks, List<int> indexPath)
    {
        int lastIndex = indexPath.Count;
        int vertIndex = indexPath[lastIndex - 1];
        IList<DelaunayEdge> edges = vertexJointLinks[vertIndex];
        DelaunayEdge e;

        // Scans from the end of the list; edges were inserted at the front for their B vertex, so
        // the most recent A-side edge is tried first.
        for (int i = edges.Count - 1; i >= 0; --i)
        {
            e = edges[i];

            if (e.A == vertIndex)
            {
                indexPath.Add(e.B);
                // The edge is removed from both end vertices so it is walked at most once.
                RemoveLink(vertexJointLinks, e);
                return true;
            }

            if (e.B == vertIndex)
            {
                indexPath.Add(e.A);
                RemoveLink(vertexJointLinks, e);
                return true;
            }
        }

        return false;
    }

    private static void GetVertexJointLinks(IEnumerable<DelaunayEdge> edges,
                                            Dictionary<int, IList<DelaunayEdge>> vertexLinks, HashSet<int> junctions)
    {
        foreach (DelaunayEdge e in edges)
        {
            if (!vertexLinks.TryGetValue(e.A, out IList<DelaunayEdge> edgesA))
                vertexLinks.Add(e.A, edgesA = new List<DelaunayEdge>());

            edgesA.Add(e);

            // A third edge at a vertex makes it a junction; duplicate edges count again.
            if (edgesA.Count > 2)
                junctions.Add(e.A); 

            if (!vertexLinks.TryGetValue(e.B, out IList<DelaunayEdge> edgesB))
                vertexLinks.Add(e.B, edgesB = new List<DelaunayEdge>());

            // Inserted at the front, unlike the A side, which sets the walk order used in
            // AppendNextPathIndex.
            edgesB.Insert(0, e);

            if (edgesB.Count <= 2)
                continue;

            junctions.Add(e.B);
        }
    }

    private static void RemoveLink(Dictionary<int, IList<DelaunayEdge>> linksByVertex, DelaunayEdge edge)
    {
        // Relies on DelaunayEdge value equality, so all four fields must match.
        linksByVertex[edge.A].Remove(edge);
        linksByVertex[edge.B].Remove(edge);
    }

    /// <summary>
    /// Constructor that builds a new VertexChain from a list of vertex indices.
    /// The list can be closed or open. 
    /// </summary>
    /// <param name="vertexIndices">
    /// The ordered list of vertex indices of the chain.
    /// </param>
    public VertexChain(IList<int> vertexIndices)
    {
        // An empty list is rejected because FirstVertex and LastVertex index into it.
        if (vertexIndices is null || vertexIndices.Count == 0)
            throw new ArgumentException();

        // The list is kept by reference, so later changes to it by the caller show up in this
        // chain.
        VertexIndices    = vertexIndices;
        VertexIndicesSet = new HashSet<int>(vertexIndices);
        // A single-vertex chain counts as closed.
        Closed           = FirstVertex == LastVertex;
    }

    /// <summary>
    /// Gets wheter the chain forms a closed path, e.g.,
    /// the first and last index are the same.
    /// </summary>
    public bool IsClosed
    {
        get => Closed;
    }

    /// <summary>
    /// Gets the number of vertex indices in the chain.
    /// </summary>
    public int VertexCount
    {
        get => VertexIndices.Count;
    }

    /// <summary>
    /// Gets the first vertex index in the chain.
    /// </summary>
    public int FirstVertex
    {
        get => VertexIndices[0];
    }

    /// <summary>
    /// Gets the last vertex index in the chain.
    /// </summary>
    public int LastVertex
    {
        get => VertexIndices[VertexIndices.Count - 1];
    }
    
    /// <summary>
    /// Gets the number of vertex indices in the chain that repeat
    /// a vertex already present in it.
    /// </summary>
    public int RepeatedVertexCount
    {
        get => VertexCount - VertexIndicesSet.Count;
    }

    /// <summary>
    /// Gets the sequence of points in the chain as vector math Point2D
    /// values, in chain order or reversed.
    /// </summary>
    /// <param name="triangulation">A trianulation that contains the indexed points.</param>
    /// <param name="reverse">Whether to enumerate the points in reverse order.</param>
    public IEnumerable<Point2D> EnumeratePoints(DelaunayTriangulation triangulation, bool reverse = false)
    {
        IReadOnlyList<Point2D> points = triangulation?.Points ?? throw new ArgumentNullException(ResourceStrings.GetString(56867));
        // Deferred: null triangulation only throws when the enumeration starts.
        IEnumerable<int> segment = reverse ? VertexIndices.Reverse() : VertexIndices;

        foreach (int index in segment)
            yield return points[index];
    }

    /// <summary>
    /// Determines whether this chain and the given chain share an endpoint.
    /// </summary>
    public bool SharesEndpoint(VertexChain given)
    {
        if (given is null)
            return false;

        if (FirstVertex == given.LastVertex)
            return true;

        if (FirstVertex == given.FirstVertex)
            return true;

        if (LastVertex == given.FirstVertex)
            return true;

        return LastVertex == given.LastVertex;
    }

    /// <summary>
    /// Determines whether at most one endpoint of this chain lies on the given chain.
    /// </summary>
    /// <param name="mEdge">The chain to test against.</param>
    public bool HasSingleEndIn(VertexChain mEdge)
    {
        if (mEdge is null)
            return false;

        // True also when neither endpoint lies on the given chain.
        return !(mEdge.VertexIndicesSet.Contains(FirstVertex) && mEdge.VertexIndicesSet.Contains(LastVertex));
    }

    /// <summary>
    /// Joins the given chain to this one at a shared endpoint.
    /// </summary>
    /// <param name="mEdge">The chain to attach to this one.</param>
    /// <returns>Returns a new chain consisting of this one extended with the chain given.</returns>
    /// <exception cref="ArgumentNullException">
    /// Thrown when the given chain is null.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown when the chains share no endpoint.
    /// </exception>
    public VertexChain Join(VertexChain mEdge)
    {
        if (mEdge is null)
            throw new ArgumentNullException(ResourceStrings.GetString(57002));

        var indexPath = new List<int>();

        // Cases are tried in this order; for chains sharing several endpoints the first match
        // decides orientation. Skip(1) drops the shared vertex so it appears once.
        if (LastVertex == mEdge.FirstVertex)
        {
            indexPath.AddRange(VertexIndices);
            indexPath.AddRange(mEdge.VertexIndices.Skip(1));
        }
        else if (mEdge.LastVertex == FirstVertex)
        {
            indexPath.AddRange(mEdge.VertexIndices);
            indexPath.AddRange(VertexIndices.Skip(1));
        }
        else if (LastVertex == mEdge.LastVertex)
        {
            indexPath.AddRange(VertexIndices);
            indexPath.AddRange(mEdge.VertexIndices.Reverse().Skip(1));
        }
        else if (FirstVertex == mEdge.FirstVertex)
        {
            // This chain is reversed so its first vertex becomes the join point, e.g. 1,2,3 with
            // 1,7 gives 3,2,1,7.
            indexPath.AddRange(VertexIndices.Reverse());
            indexPath.AddRange(mEdge.VertexIndices.Skip(1));
        }
        else
        {
            throw new InvalidOperationException(ResourceStrings.GetString(57004));
        }

        return new VertexChain(indexPath);
    }

    /// <summary>
    /// Determines whether either endpoint of the given chain lies on this chain.
    /// </summary>
    /// <param name="me">A chain that is currently open.</param>
    /// <returns>
    /// Returns a boolean true if either endpoint of the given
    /// chain is one of this chain's vertices.
    /// </returns>
    public bool HasEndpointIn(VertexChain me)
    {
        if (me is null)
            return false;

        return VertexIndicesSet.Contains(me.FirstVertex) || VertexIndicesSet.Contains(me.LastVertex);
    }

    /// <summary>
    /// Extends this chain along its own vertices up to the nearer endpoint of the given
    /// chain and joins the given chain there.
    /// </summary>
    /// <param name="mEdge">A chain whose endpoint lies on this chain.</param>
    /// <param name="penalty">The distance limit at which the extension is refused.</param>
    /// <returns>
    /// Returns the extended chain, or null when the extension is refused.
    /// </returns>
    public VertexChain ExtendWithLimit(VertexChain mEdge, int penalty)
    {
        if (mEdge is null)
            throw new ArgumentNullException(ResourceStrings.GetString(57032));

        VertexLocation firstLocation = FindVertex(mEdge.FirstVertex);
        VertexLocation lastLocation  = FindVertex(mEdge.LastVertex);

        // The nearer endpoint wins, with ties going to the first endpoint; the refusal test uses
        // the distance of the other endpoint.
        if (firstLocation.IsPresent && firstLocation.IsCloserThan(lastLocation))
        {
            if (lastLocation.Distance >= penalty)
                return null;

            return ExtendTo(firstLocation).Join(mEdge);
        }

        if (lastLocation.IsPresent && lastLocation.IsCloserThan(firstLocation))
        {
            if (firstLocation.Distance >= penalty)
                return null;

            return ExtendTo(lastLocation).Join(mEdge);
        }

        // Neither endpoint of the given chain lies on this chain.
        throw new ArgumentException(firstLocation.ToString() + ResourceStrings.GetString(57042) + lastLocation.ToString());
    }

    private VertexLocation FindVertex(int vertex)
    {
        if (!VertexIndicesSet.Contains(vertex))
            return VertexLocation.None;

        IList<int> indices = VertexIndices;
        int count = indices.Count;

        // Scans from both ends toward the middle so the occurrence nearer an end is found first; a
        // vertex at index 0 gives offset 0 and therefore reads as absent.
        for (int front = 0, back = count - 1; front <= back; ++front, --back)
        {
            if (indices[front] == vertex)
                return VertexLocation.Forward(front, vertex);

            if (indices[back] == vertex)
                return VertexLocation.Backward(back, count, vertex);
        }

        return VertexLocation.None;
    }

    private VertexChain ExtendTo(VertexLocation location)
    {
        IList<int> indices = VertexIndices;
        int count = indices.Count;
        var indexPath = new List<int>(count + location.Distance);

        if (location.IsBackward)
        {
            indexPath.AddRange(VertexIndices);

            // Walks back from the end: for count 5 and distance 2 it appends indices 3 and 2, so
            // the new last vertex is the located one.
            for (int i = 1; i <= location.Distance; ++i)
                indexPath.Add(indices[count - i - 1]);
        }
        else
        {
            // Prepends the chain start reversed: for distance 2 it adds indices 2 and 1 before the
            // full chain, so the new first vertex is the located one.
            for (int i = location.Distance; i > 0; --i)
                indexPath.Add(indices[i]);

            indexPath.AddRange(indices);
        }

        return new VertexChain(indexPath);
    }

    public override string ToString()
    {
        if (!IsClosed)
            return string.Format(ResourceStrings.GetString(57046), FirstVertex, VertexCount, LastVertex);

        return string.Format(ResourceStrings.GetString(57076), FirstVertex, VertexCount, LastVertex);
    }
}
