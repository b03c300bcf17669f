/*
 * Kinds of trolley record; value five is unused, because RegionOfInterestBegin is set to six and
 * later members follow with seven to nine.
 */
namespace Brimeto.Rw.IO.Trolley;

public enum TrolleyDataItemType
{
    Measurement,
    SynchronizationPoint,
    ScannerStartTrigger,
    ScannerStopTrigger,
    ChainageInfo,
    RegionOfInterestBegin = 6,
    RegionOfInterestEnd,
    EvacPauseBegin,
    EvacPauseEnd
}
