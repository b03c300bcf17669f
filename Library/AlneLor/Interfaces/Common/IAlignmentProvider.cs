/*
 * Exposes a read-only Alignment to objects that need one.
 */
using AlneLor.Data.Common;

namespace AlneLor.Interfaces.Common {
    public interface IAlignmentProvider {
        Alignment Alignment { get; }
    }
}
