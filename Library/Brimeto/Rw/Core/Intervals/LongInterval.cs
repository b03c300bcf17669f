/*
 * Represents a closed range of long values with inclusive and exclusive containment and overlap
 * tests, and ordering by Low then High. Merge folds a collection into non-overlapping intervals
 * using the inclusive Overlaps test, then reruns itself on its own output until a pass combines
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Brimeto.Rw.Core.Intervals
{
    public readonly struct LongInterval : IEquatable<LongInterval>, IComparable<LongInterval>
    {
        public readonly long Low;
        public readonly long High;

        /// <summary>
        /// Reversed bounds are swapped, so Low &lt;= High holds; new LongInterval(5, 2) yields 2-5.
        /// </summary>
        public LongInterval(long low, long high)
        {
            if (low <= high)
            {
                Low = low;
                High = high;
            }
            else
            {
                Low = high;
                High = low;
            }
        }

        public bool IsSinglePoint
        {
            get { return Low == High; }
        }

        public bool Contains(long value)
        {
            return Low <= value && value <= High;
        }

        public bool ContainsExclusively(long value)
        {
            return Low < value && value < High;
        }

        /// <summary>
        /// Only other's endpoints are tested against this interval. With exclusive set, shared
        /// endpoints do not count, so 1-3 and 3-5 overlap inclusively but not exclusively.
        /// </summary>
        public bool Overlaps(LongInterval other, bool exclusive)
        {
            if (exclusive)
            {
                return ContainsExclusively(other.Low) || ContainsExclusively(other.High);
            }

            if (Contains(other.Low))
            {
                return true;
            }

            return Contains(other.High);
        }

        public bool Equals(LongInterval other)
        {
            return Low == other.Low && High == other.High;
        }

        public int CompareTo(LongInterval other)
        {
            if (Low < other.Low) return -1;
            if (Low > other.Low) return 1;
            if (High < other.High) return -1;
            return High > other.High ? 1 : 0;
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR, so this is (Low hash * 397) ^ High hash.
            return Low.GetHashCode() * 397 ^ High.GetHashCode();
        }

        public override string ToString()
        {
            return IsSinglePoint
                ? string.Format(CultureInfo.InvariantCulture, "{0}", Low)
                : string.Format(CultureInfo.InvariantCulture, "{0}-{1}", Low, High);
        }

        public static List<LongInterval> Merge(IEnumerable<LongInterval> intervals)
        {
            List<LongInterval> merged = new List<LongInterval>();
            int count = 0;
            // Each incoming interval, taken in order of Low, is checked against the intervals
            // merged so far. Touching intervals such as 1-3 and 3-5 combine because the test is
            // inclusive.
            foreach (var interval in intervals.OrderBy(a => a.Low))
            {
                int foundOverlapIndex = merged.FindIndex(a => a.Overlaps(interval, false));
                if (foundOverlapIndex >= 0)
                {
                    LongInterval overlapped = merged[foundOverlapIndex];
                    long low = Math.Min(interval.Low, overlapped.Low);
                    long high = Math.Max(interval.High, overlapped.High);
                    LongInterval newInterval = new LongInterval(low, high);
                    // The widened interval is moved to the end of the list rather than kept in
                    // place.
                    merged.RemoveAt(foundOverlapIndex);
                    merged.Add(newInterval);
                }
                else
                {
                    merged.Add(interval);
                }
                count++;
            }

            // A pass that combined anything reruns on its result. For 1-3, 2-5, 7-8 the first pass
            // gives 1-5, 7-8, and the second pass changes nothing, so that list is returned.
            return merged.Count < count ? Merge(merged) : merged;
        }
    }
}
