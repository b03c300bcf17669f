/// <summary>
/// Mutable value type holding two integer indices, First and Second.
/// </summary>
internal struct IndexPair
{
	public int First;

	public int Second;
}
