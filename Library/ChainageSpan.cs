/// <summary>
/// Stores a chainage interval widened backwards by a radius; the parameterless constructor leaves
/// every field NaN.
/// </summary>
class ChainageSpan
{
	public ChainageSpan()
	{
	}

	public double Start = double.NaN;
	public double End = double.NaN;
	public double PaddedStart = double.NaN;
	public double Length = double.NaN;
	public ChainageSpan(double startChainage, double endChainage, double radiusToUse)
	{
		this.Start = startChainage;
		this.End = endChainage;
		// Start 10, end 30, radius 5: Length 25, PaddedStart 5.
		this.Length =
			System.Math.Round((((this.End - this.Start)) + radiusToUse), 6);
		this.PaddedStart = System.Math.Round(
			((this.End - this.Length)
			 ), 6);
	}
}
