/*
 * Read-write access to a reference point list; the provider variant has a getter only.
 */
using AlneLor.Data.Common;

namespace AlneLor.Interfaces.Common {
    public interface IRefPointList {
        RefPointList RefpointList { get; set; }
    }
}
