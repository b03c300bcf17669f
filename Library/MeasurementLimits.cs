/// <summary>
/// Holds a single int constant, 34, inlined wherever it is read.
/// </summary>
internal static class MeasurementLimits
{
	public const int Limit = 34;
}
