using System;

namespace Brimeto.Rw.Core.Utils
{
    /// <summary>
    /// A sequential binary search class.
    /// </summary>
    public class SequenceBinarySearch
    {
        private readonly double[] array;
        private readonly int n;
        private readonly bool order;
        private readonly int bruteForceCheckLimit;
        /// <summary>
        /// The start value is far from any valid index, so the first search never counts as near
        /// the previous one.
        /// </summary>
        private int lastFound = -100000;
        internal bool useGallopingSearch;

        /// <summary>
        /// Initializes a new instance of the <see cref="SequenceBinarySearch"/> class.
        /// </summary>
        /// <param name="keys">The values.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if values is null.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown if values length is less than two.</exception>
        public SequenceBinarySearch(double[] keys)
        {
            if (keys == null)
            {
                throw new ArgumentNullException("keys");
            }

            if (keys.Length < 2)
            {
                throw new InvalidOperationException("SequenceBinarySearch requires at least two keys.");
            }

            array = keys;
            n = keys.Length;
            // order is used as a direction flag in every comparison so that the same code searches
            // ascending and descending keys.
            order = ArrayUtils.CheckOrder(keys);
            bruteForceCheckLimit = Math.Min(1, (int)Math.Pow(n, 0.25));
        }

        /// <summary>
        /// Finds the index of the closest value to value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The closest index.</returns>
        public int FindClosestIndex(double value)
        {
            return useGallopingSearch ? GallopSearch(value) : SearchFullRange(value);
        }

        internal int SearchFullRange(double value)
        {
            return BinarySearchRange(value, 0, n - 1);
        }

        internal int BinarySearchRange(double value, int from, int to)
        {
            int first = from;
            int last = to;

            if (first < 0 || first > last || last >= n)
            {
                throw new ArgumentException("Invalid search range from " + first + " to " + last + ".");
            }

            // The loop keeps the value between array[first] and array[last]; it ends with the two
            // indices adjacent, or equal when from == to.
            while (last - first > 1)  // Stop when difference reaches 1
            {
                int index = (last + first) / 2;
                // Comparing with order flips the test for descending arrays.
                if ((value > array[index]) == order)
                {
                    first = index;
                }
                else
                {
                    last = index;
                }
            }

            // Stay with the cheaper search if the result is close to the previous one.
            useGallopingSearch = Math.Abs(first - lastFound) <= bruteForceCheckLimit;
            lastFound = first;

            // Return the closest
            return (Math.Abs(value - array[first]) < Math.Abs(array[last] - value)) ? first : last;
        }

        internal int GallopSearch(double value)
        {
            // Widen an interval around the last found index with doubling steps until it encloses the value.
            int first = lastFound;

            // lastFound is still out of range until one full search has run.
            if (first < 0 || first > n - 1)
            {
                return BinarySearchRange(value, 0, n - 1);
            }

            int last;
            int check = 1;
            // Gallops forward with steps 1, 2, 4, and so on until array[last] passes the value or
            // the end is reached.
            if ((value >= array[first]) == order)
            {
                while (true)
                {
                    last = first + check;
                    if (last >= n - 1)
                    {
                        last = n - 1;
                        break;
                    }

                    if ((value < array[last]) == order)
                    {
                        break;
                    }

                    first = last;
                    check += check;
                }
            }
            else
            {
                // Gallops backward in the same doubling steps until array[first] is on the near
                // side of the value or index 0 is reached.
                last = first;
                while (true)
                {
                    first -= check;
                    if (first <= 0)
                    {
                        first = 0;
                        break;
                    }

                    if ((value >= array[first]) == order)
                    {
                        break;
                    }

                    last = first;
                    check += check;
                }
            }

            return BinarySearchRange(value, first, last);
        }
    }
}
