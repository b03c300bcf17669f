/// <summary>
/// Holds a start and end index as two mutable public fields.
/// </summary>
internal struct IndexRange
{
    public int StartIndex;

    public int EndIndex;
}
