/*
 * Enumerates five synchronization modes, valued zero through four by default.
 */
namespace Brimeto.Rw.IO.BinaryStreams.Scans;

public enum SynchronizationMode
{
    Local,
    DesignData,
    AbsoluteMeasurement,
    IMUMeasurement,
    PseudoAbsoluteMeasurement
}
