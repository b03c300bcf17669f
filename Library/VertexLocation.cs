/// <summary>
/// The location of a vertex within a vertex chain, given as a signed distance from
/// the nearer end.  Positive distances count from the start, negative ones from the
/// end, and zero means the vertex was not found.
/// </summary>
internal readonly struct VertexLocation
{
    private readonly int offset;
    private readonly int vertex;

    internal static VertexLocation Forward(int index, int vertexIndex)
    {
        return new VertexLocation(index, vertexIndex);
    }

    internal static VertexLocation Backward(int index, int count, int vertexIndex)
    {
        // For count 5 and index 3 this gives -1; the last index, 4, gives 0 and so reads as
        // absent.
        return new VertexLocation(index - count + 1, vertexIndex);
    }

    internal static VertexLocation None
    {
        get => default(VertexLocation);
    }

    private VertexLocation(int signedOffset, int vertexIndex)
    {
        offset = signedOffset;
        vertex = vertexIndex;
    }

    public int Vertex
    {
        get => vertex;
    }

    public bool IsPresent
    {
        // Zero doubles as the absent marker, so index 0 or the final index cannot be represented
        // as present.
        get => offset != 0;
    }

    public bool IsAbsent
    {
        get => offset == 0;
    }

    public int Distance
    {
        get => System.Math.Abs(offset);
    }

    public bool IsForward
    {
        get => offset > 0;
    }

    public bool IsBackward
    {
        get => offset < 0;
    }

    /// <summary>
    /// Determines whether this location is present and no farther than the other one.
    /// An absent other location counts as farther.
    /// </summary>
    public bool IsCloserThan(VertexLocation other)
    {
        if (IsAbsent)
            return false;

        if (other.IsAbsent)
            return true;

        // Ties count as closer, so either of two equal locations reports closer than the other.
        return Distance <= other.Distance;
    }

    public override string ToString()
    {
        if (offset == 0)
            return ResourceStrings.GetString(56874);

        if (offset > 0)
            return string.Format(ResourceStrings.GetString(56898), offset, Vertex);

        return string.Format(ResourceStrings.GetString(56882), offset, Vertex);
    }
}
