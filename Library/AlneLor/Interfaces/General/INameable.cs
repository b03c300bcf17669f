/*
 * Gives an object a name that callers can read and change.
 */
namespace AlneLor.Interfaces.General {
    public interface INameable {
        string Name { get; set; }
    }
}
