/*
 * Gives an object a settable global chainage stored as a double.
 */
namespace AlneLor.Interfaces.Common {
    public interface IGlobalChainage {
        double GlobalChainage { get; set; }
    }
}
