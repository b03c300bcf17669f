/// <summary>
/// Two interfaces, each exposing one read-only int: JobId or Weight.
/// </summary>
internal interface IJobIdentity
{
	int JobId { get; }
}

internal interface IPointWeight
{
	int Weight { get; }
}
