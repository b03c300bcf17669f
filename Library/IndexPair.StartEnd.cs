/// <summary>
/// Holds a start index and an end index as two public mutable fields.
/// </summary>
internal struct IndexPair
{
    public int Start;
    public int End;
}
