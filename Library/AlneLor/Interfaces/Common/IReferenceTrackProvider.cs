/*
 * Exposes a read-only ReferenceTrack to objects that need one.
 */
using AlneLor.Data.Common;

namespace AlneLor.Interfaces.Common {
    public interface IReferenceTrackProvider {
        ReferenceTrack ReferenceTrack { get; }
    }
}
