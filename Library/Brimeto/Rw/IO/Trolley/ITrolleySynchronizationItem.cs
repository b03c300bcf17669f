/*
 * Odometer-bearing trolley records that also report whether they are flagged as duplicates.
 */
namespace Brimeto.Rw.IO.Trolley;

public interface ITrolleySynchronizationItem : ITrolleyOdometerItem, ITrolleyItem
{
    bool IsDuplicate { get; }
}
