/// <summary>
/// Read-only description text.
/// </summary>
internal interface IDescribed
{
    /// <summary>
    /// Description
    /// </summary>
    string Description { get; }
}
