/*
 * Gives an object a settable chainage stored as a double.
 */
namespace AlneLor.Interfaces.Common {
    public interface IChainage {
        double Chainage { get; set; }
    }
}
