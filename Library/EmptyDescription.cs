using AlneLor.Enumerations.Alignment;
using AlneLor.Interfaces.Common;

/// <summary>
/// Description that only holds its type
/// </summary>
class EmptyDescription : IDescription
{
    /// <summary>
    /// Until it is set, the type is the enum's zero value.
    /// </summary>
    private AlneLor.Enumerations.Alignment.DescriptionType _DescriptionType;

    /// <summary>
    /// Returns type of this description
    /// </summary>
    /// <returns></returns>
    public AlneLor.Enumerations.Alignment.DescriptionType DescriptionType { get => _DescriptionType; set => _DescriptionType = value; }
}
