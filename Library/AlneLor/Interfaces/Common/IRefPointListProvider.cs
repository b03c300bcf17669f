/*
 * Read-only access to a reference point list, with no setter.
 */
using AlneLor.Data.Common;

namespace AlneLor.Interfaces.Common {
    public interface IRefPointListProvider {
        RefPointList RefpointList { get; }
    }
}
