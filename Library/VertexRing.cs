using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

// This node connects to the previous and next elements to form a doubly linked list
// This is used so we can easily remove any node from the list
internal sealed class RingVertex
{
    /// <summary>
    /// Compared against each vertex's turn sign; zero means the polygon gives no direction, and
    /// then no vertex counts as reflex.
    /// </summary>
    private readonly int _direction;
    private RingVertex? _prev;
    private RingVertex? _next;
    private readonly int _index;
    private readonly Point2D _vertex;
    /// <summary>
    /// Set only by UpdateTurnSign: the sign of the signed area of previous, this and next, or 0
    /// while either neighbour is missing.
    /// </summary>
    private int _turnSign; // Not a boolean so there can be a zero value

    internal RingVertex(int index, Point2D point, int direction)
    {
        _direction = direction;
        _index = index;
        _vertex = point;
    }

    public int Index => _index;
    public Point2D Point => _vertex;

    public RingVertex? Previous
    {
        get => _prev;
        internal set
        {
            // The old neighbour's link is cut first so it no longer points here once the new one
            // is attached.
            var prev = _prev;
            if (prev is not null)
            {
                prev.LinkNext(null);
            }

            // Linking a vertex to itself is stored as null rather than allowed, so a single vertex
            // never forms a one-node loop.
            LinkPrevious(ReferenceEquals(this, value) ? null : value);
            UpdateTurnSign();

            if (value is null) return;
            // The neighbour's turn sign depends on this vertex too, so it is recomputed after the
            // link changes.
            value.UpdateTurnSign();
        }
    }

    public RingVertex? Next
    {
        get => _next;
        internal set
        {
            var next = _next;
            if (next is not null)
            {
                next.LinkPrevious(null);
            }

            LinkNext(ReferenceEquals(this, value) ? null : value);
            UpdateTurnSign();

            if (value is null) return;
            value.UpdateTurnSign();
        }
    }

    /// <summary>
    /// Reflex means it turns against the polygon direction; a vertex with sign 0 (collinear or
    /// unlinked) is never reflex.
    /// </summary>
    public bool IsReflex => TurnSign != _direction && TurnSign != 0 && _direction != 0;

    public int TurnSign
    {
        get => _turnSign;
        private set => _turnSign = value;
    }

    /// <summary>
    /// Links the given vertex as the previous one of this vertex
    /// </summary>
    private void LinkPrevious(RingVertex? vertex)
    {
        if (vertex is not null)
        {
            // Two vertices with the same index are treated as the same corner, and linking one to
            // the other is refused.
            if (vertex.Index == Index) throw new InvalidOperationException();
            // The back link is set here so both sides of the pair agree without the public
            // setter's detach step.
            vertex._next = this;
        }

        _prev = vertex;
    }

    /// <summary>
    /// Links the given vertex as the next one of this vertex
    /// </summary>
    private void LinkNext(RingVertex? vertex)
    {
        if (vertex is not null)
        {
            if (vertex.Index == Index) throw new InvalidOperationException();
            vertex._prev = this;
        }

        _next = vertex;
    }

    /// <summary>
    /// Calculates the turn sign from the previous and next vertices
    /// </summary>
    private void UpdateTurnSign()
    {
        if (Next is null || Previous is null) //0 turn sign if not available
        {
            TurnSign = 0;
            return;
        }

        // Example: previous (0,0), this (1,0), next (1,1) gives area 0.5, so the sign is +1 (a
        // left turn).
        var turnSign = Math.Sign(Triangle2D.SignedArea(Previous.Point, Point, Next.Point));
        TurnSign = turnSign;
    }

    public override string ToString()
    {
        return Index.ToString();
    }
}


// This is a doubly linked list, either clockwise or counterclockwise
// Traverse it from the first node by using the Previous and Next properties
internal sealed class VertexRing
{
    private readonly bool _isCounterClockwise;
    private int _count;
    private RingVertex? _first;
    private RingVertex? _last;

    /// <summary>
    /// Constructs the doubly linked list using the passed Polygon2D
    /// </summary>
    public VertexRing(Polygon2D polygon)
    {
        // ReSharper disable once HeuristicUnreachableCode : false positive
        if (polygon == null) throw new ArgumentNullException(nameof(polygon));
        Point2D[] points = polygon.Vertices;

        int length = points.Length;

        // An empty polygon leaves First, Last and Count unset, and Nodes yields nothing.
        if (length == 0) return; //requires at least 1 point

        Count = length;
        _isCounterClockwise = polygon.IsCounterClockwise;
        var direction = polygon.Direction;

        RingVertex? prev = null;

        for (int i = 0; i < length; i++)
        {
            RingVertex node = new(i, points[i], direction);

            if (prev is not null)
            {
                // Setting Previous also sets prev.Next, so each new node is appended as the chain
                // is built.
                node.Previous = prev;
            }

            prev = node;

            if (i == 0)
            {
                First = node;
            }

            if (i == length - 1)
            {
                Last = node;
                // Closing the ring last means the first and last turn signs are computed only once
                // both ends exist.
                Last.Next = First;
            }
        }
    }

    public bool IsCounterClockwise => _isCounterClockwise;

    public int Count
    {
        get => _count;
        private set => _count = value;
    }

    public RingVertex? First
    {
        get => _first;
        private set => _first = value;
    }

    public RingVertex? Last
    {
        get => _last;
        private set => _last = value;
    }

    public IEnumerable<RingVertex> Nodes
    {
        get
        {
            RingVertex? node = First;
            if (node is null) yield break;
            // Walks exactly Count steps instead of stopping when it reaches First again, so Count
            // has to match the linked nodes.
            for (int i = 0; i < Count; i++, node = node!.Next)
            {
                yield return node!;
            }
        }
    }

    /// <summary>
    /// Remove the node by reference
    /// </summary>
    /// <param name="node">node</param>
    public void Remove(RingVertex node)
    {
        if (node is null || First is null)
        {
            return;
        }

        if (ReferenceEquals(node, First))
        {
            RemoveFirst();
            return;
        }

        if (ReferenceEquals(node, Last))
        {
            RemoveLast();
            return;
        }

        RingVertex? prevReference = node.Previous;
        RingVertex? nextReference = node.Next;
        // Assigning Next relinks both neighbours and recomputes their turn signs, which drops the
        // node from the ring.
        prevReference!.Next = nextReference;

        Count -= 1;
    }


    public void RemoveFirst()
    {
        if (Count == 0)
        {
            return;
        }

        if (Count == 1)
        {
            Clear();
            return;
        }

        // The old first node stays linked to its neighbours until First.Previous is reassigned on
        // the next line.
        First = First!.Next;
        // Reassigning Previous to Last closes the ring again around the removed node.
        First!.Previous = Last;

        Count -= 1;
    }

    public void RemoveLast()
    {
        if (Count == 0)
        {
            return;
        }

        if (Count == 1)
        {
            Clear();
            return;
        }

        Last = Last!.Previous;
        Last!.Next = First;

        Count -= 1;
    }

    private void Clear()
    {
        RingVertex? node = null;
        First = node;
        Last = node;
        Count = 0;
    }


    public override string ToString()
    {
        if (Count is 0) return string.Empty;
        // Output starts with the count, then one marker per node: start, reflex, convex or '─' for
        // a zero turn.
        var stringBuilder = new StringBuilder($"{Count} ");
        var middle = _isCounterClockwise
            ? '‿'
            : '⁀';
        var reflex = _isCounterClockwise
            ? '⁀'
            : '‿';
        var start = _isCounterClockwise ? '╰' : '╭';
        var end = _isCounterClockwise ? '╯' : '╮';

        foreach (RingVertex node in Nodes)
        {
            stringBuilder.Append(ReferenceEquals(node, First)
                ? start
                : node.IsReflex
                    ? reflex
                    : node.TurnSign != 0
                        ? middle
                        : '─');

            stringBuilder.Append(node);
        }

        stringBuilder.Append(end);
        return stringBuilder.ToString();
    }
}
