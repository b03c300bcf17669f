/// <summary>
/// Supplies the FunctionalChainageRange associated with a given chainage value.
/// </summary>
internal interface IDoubleTransform
{
	FunctionalChainageRange GetRange(double chainage);
}
