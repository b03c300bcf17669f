/*
 * Gives an object a description type that can be read and set.
 */
using AlneLor.Enumerations.Alignment;

namespace AlneLor.Interfaces.Common {
    public interface IDescription {
        DescriptionType DescriptionType { get; set; }
    }
}
