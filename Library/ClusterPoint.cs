/// <summary>
/// Local class to store label of points
/// </summary>
internal sealed class ClusterPoint <T>
{
	private readonly T value;
	private         byte label;

	public ClusterPoint (T value)
	{
		this.value = value;
	}

	public T Value => value;

	public byte ClusterId
	{
		get => label;
		internal set => label = value;
	}
}
