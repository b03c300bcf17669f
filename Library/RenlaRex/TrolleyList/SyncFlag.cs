/*
 * Defines six flags; None comes first, so its value is zero.
 */
namespace RenlaRex.TrolleyList
{
    public enum SyncFlag
    {
        None, SyncPosition, TriggerStart, TriggerPause, StationsWert, DesignDataDummy
    }
}
