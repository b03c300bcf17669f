/// <summary>
/// Five upgrade states with explicit int values; default(UpgradeStatus) is NotStarted.
/// </summary>
internal enum UpgradeStatus : int
{
	NotStarted = 0,
	InProgress = 1,
	Completed = 2,
	Failed = 3,
	Skipped = 4,
}
