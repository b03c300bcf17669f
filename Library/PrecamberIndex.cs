/*
 * Keeps precamber spans sorted by start so that the span containing a chainage can be found by
 * binary search. A null list becomes an empty one, and lookups then return null.
 */
using System.Collections.Generic;

/// <summary>
/// Holds the precamber spans sorted by their start and finds the span that covers a chainage.
/// </summary>
internal class PrecamberIndex : IDoubleTransform
{
    private readonly List<FunctionalChainageRange> ranges;

    public PrecamberIndex() : this(null)
    {
    }

    public PrecamberIndex(List<FunctionalChainageRange> ranges)
    {
        if (ranges != null)
        {
            this.ranges = ranges;
        }
        else
        {
            this.ranges = new List<FunctionalChainageRange>(1);
        }
        // Sorts the caller's list in place, because the list is stored rather than copied, so the
        // caller's list is reordered too.
        this.ranges.Sort(new ChainageRangeStartComparer());
    }

    public FunctionalChainageRange GetRange(double chainage)
    {
        if (ranges != null && ranges.Count > 0)
        {
            return BinarySearch(chainage);
        }
        return null;
    }

    public FunctionalChainageRange BinarySearch(double chainage)
    {
        int low = 0;
        int high = ranges.Count - 1;

        while (low <= high)
        {
            int middle = low + (high - low) / 2;
            // A negative result moves the search to lower indices, so Compare must report a
            // chainage before the span as negative and one inside it as zero.
            int comparison = ranges[middle].Compare(chainage);

            if (comparison == 0)
            {
                return ranges[middle];
            }
            if (comparison < 0)
            {
                high = middle - 1;
            }
            else
            {
                low = middle + 1;
            }
        }
        return null;
    }
}
