/// <summary>
/// reflects the database id
/// </summary>
internal interface IIdentifiable
{
    /// <summary>
    /// Id
    /// </summary>
    int Id { get; }
}
