/*
 * Interpolates over a strictly monotone x grid that has one or more y columns per point. The
 * constructor checks the array shapes, decides whether xs rise or fall and sizes a search cache.
 * Subclasses implement Evaluate and call Locate to find the segment that holds x. Locate hunts
 * outward from the index cached by the last search and then calls BinarySearchIndex, which
 * refreshes or clears that cache. Each instance therefore carries mutable search state between
 * calls, and ReverseAndNegate rewrites the xs and ys arrays in place.
 */
using System;
using System.Collections.Generic;

namespace Brimeto.Rw.Core.Interpolation.Functions
{
    public abstract class InterpolationBase : IInterpolation
    {
        /// <summary>
        /// The arrays are stored as given rather than copied, so later changes by the caller show
        /// through. Ys is indexed [point, column].
        /// </summary>
        protected readonly double[] Xs;
        protected readonly double[,] Ys;
        /// <summary>
        /// True when xs rise from first to last. Every comparison in the searches goes through this
        /// flag, so falling grids are searched the same way.
        /// </summary>
        protected readonly bool Ascending;

        /// <summary>
        /// Largest index distance between successive search results at which the previous result is
        /// still kept as a starting hint.
        /// </summary>
        private readonly int cacheRange;
        private int numDataPoints;
        private int dimension;
        /// <summary>
        /// Index of the previous search result, or -1 when no hint is held.
        /// </summary>
        private int lastIndex = -1;

        protected InterpolationBase(double[] xs, double[,] ys)
        {
            if (xs == null || ys == null) { throw new ArgumentNullException(); }
            NumDataPoints = xs.Length;
            Dim = ys.GetLength(1);
            if (ys.GetLength(0) != NumDataPoints) { throw new ArgumentException("The length of xs[" + NumDataPoints + "] is different from ys[" + ys.GetLength(0) + "]! "); }
            if (NumDataPoints < 2) { throw new ArgumentException("The data set must consist of at least 2 data points (not " + NumDataPoints + ")!"); }
            if (Dim < 1) { throw new ArgumentException("At least 1 y-value is needed for interpolation"); }
            // Must run after NumDataPoints is set, because DetermineOrder reads it to find the
            // last element.
            Ascending = DetermineOrder(xs);
            Xs = xs;
            Ys = ys;
            // The fourth root of the point count, truncated and at least 1. For example, 16 points
            // give 2 and 10000 points give 10.
            cacheRange = Math.Max(1, (int)Math.Pow(NumDataPoints, 0.25));
        }

        public int NumDataPoints
        {
            get => numDataPoints;
            private set => numDataPoints = value;
        }

        public int Dim
        {
            get => dimension;
            private set => dimension = value;
        }
        
        public double MinX => Ascending ? Xs[0] : Xs[Xs.Length - 1];
        
        public double MaxX => Ascending ? Xs[Xs.Length - 1] : Xs[0];
   
        public abstract double[] Evaluate(double x);
        
        public double EvaluateSingle(double x) => Evaluate(x)[0];

        /// <summary>
        /// Each point is yielded as a fresh array that holds x followed by its Dim y values.
        /// </summary>
        public IEnumerable<double[]> EnumerateData()
        {
            for (int i = 0, count = NumDataPoints, dim = Dim; i < count; i++)
            {
                double[] d = new double[1 + dim];
                d[0] = Xs[i];
                for (int j = 0; j < dim; j++)
                {
                    d[1 + j] = Ys[i, j];
                }
                yield return d;
            }
        }


        /// <summary>
        /// 找到x最接近的数据点的左邻区间
        /// </summary>
        /// <param name="x">目标x</param>
        /// <returns>从0开始计数</returns>
        protected internal int Locate(double x)
        {
            if (NumDataPoints < 2) { throw new InvalidOperationException("The dataset contains less than 2 data points!"); }
            return LocateFromLastIndex(x);
        }

        internal int FindIndex(double x) => BinarySearchIndex(x, 0, NumDataPoints - 1);

        /// <summary>
        /// Bisects between indices from and to until they are adjacent, keeping x between Xs[low]
        /// and Xs[high] in the grid's direction. If x lies before Xs[from], low never moves. If x
        /// lies beyond Xs[to], low ends at to-1.
        /// </summary>
        internal int BinarySearchIndex(double x, int from, int to)
        {
            int low = from, high = to;
            if (low < 0 || !(low <= high && high < NumDataPoints))
            {
                throw new ArgumentException($"The provided range from {low} to {high} is invalid!");
            }

            //while there are two or more points between index 'low' and index 'high'
            while (high - low > 1)
            {
                // compute the middle point index 'k'
                int k = (low + high) >> 1;

                // check if the middle point is on the left or on the right
                // of 'x' coordinate and reassign either the point 'low' or the point 'high' to the point 'k'
                if ((x >= Xs[k]) == Ascending) {
                    // select the right half of the interval
                    low = k;
                }
                else {
                    // select the left half of the interval
                    high = k;
                }
            }

            // assign to the cache which is now either '-1' (non set) or equals the found index
            bool keep = Math.Abs(low - lastIndex) <= cacheRange;
            // The result is kept as a hint only when it lies within cacheRange of the previous
            // one; a longer jump stores -1, which forces a full bisection next time. For example,
            // with cacheRange 2 and a previous index of 5, a new index of 6 is kept, while 9
            // stores -1.
            lastIndex = keep ? low : -1;

            // Clamping to 0..NumDataPoints-2 means index+1 is always a valid point for the caller.
            return Math.Max(0, Math.Min(NumDataPoints - 2, low));
        }

        /// <summary>
        /// Hunts from the cached index in x's direction with steps of 1, 2, 4 and so on, until a
        /// probe lies past x or the grid end is reached. It then bisects that bracket. For example,
        /// on a rising grid with hint 3 and x between Xs[6] and Xs[7], probes 4 and 6 are not past
        /// x but 10 is, so the search runs on 6..10.
        /// </summary>
        internal int LocateFromLastIndex(double x)
        {
            int low = lastIndex;
            if (low < 0 || low > NumDataPoints - 1)
            {
                return BinarySearchIndex(x, 0, NumDataPoints - 1);
            }

            int step = 1;
            int high;
            if ((x >= Xs[low]) == Ascending)
            {
                for (; ; )
                {
                    high = low + step;
                    if (high >= NumDataPoints - 1)
                    {
                        high = NumDataPoints - 1;
                        break;
                    }
                    if ((x < Xs[high]) == Ascending)
                    {
                        break;
                    }
                    low = high;
                    step += step;
                }
            }
            else
            {
                // In the downward hunt, high trails the last probe that was still past x, and low
                // stops at 0 when the grid start is reached.
                high = low;
                for (; ; )
                {
                    low -= step;
                    if (low <= 0)
                    {
                        low = 0;
                        break;
                    }
                    if ((x >= Xs[low]) == Ascending)
                    {
                        break;
                    }
                    high = low;
                    step += step;
                }
            }

            return BinarySearchIndex(x, low, high);
        }

        /// <summary>
        /// Needs one flag per y column. After Xs is passed to CurveMath.ReverseAndComplement, the
        /// rows of Ys are swapped end for end in place and the flagged columns change sign.
        /// </summary>
        internal void ReverseAndNegate(bool[] negate)
        {
            if (negate.Length != Dim)
            {
                throw new ArgumentException("The size of ");
            }

            CurveMath.ReverseAndComplement(Xs);

            int g = 0, i = NumDataPoints - 1, j;
            while (g < i)
            {
                for (j = 0; j < Dim; j++)
                {
                    double e = Ys[g, j];
                    if (negate[j])
                    {
                        Ys[g, j] = -Ys[i, j];
                        Ys[i, j] = -e;
                    }
                    else
                    {
                        Ys[g, j] = Ys[i, j];
                        Ys[i, j] = e;
                    }
                }
                g++;
                i--;
            }

            // With an odd point count the middle row has no partner to swap with, so only its
            // flagged columns are negated.
            if (g == i)
            {
                for (int f = 0; f < Dim; f++)
                {
                    if (negate[f])
                    {
                        Ys[g, f] = -Ys[g, f];
                    }
                }
            }
        }

        /// <summary>
        /// The first and last values set the direction. Every neighbouring pair is then checked to
        /// be strictly monotone in that direction, so equal or out-of-order xs throw with both
        /// indices and values in the message.
        /// </summary>
        private bool DetermineOrder(double[] values)
        {
            bool ascending = values[0] < values[NumDataPoints - 1];
            if (!ascending)
            {
                double c = values[NumDataPoints - 1];
                for (int i = NumDataPoints - 2; i >= 0; i--)
                {
                    double d = values[i];
                    if (c >= d) { throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "data1[{0}]:{1}<data1[{2}]:{3}", i + 1, c, i, d)); }
                    c = d;
                }
            }
            else
            {
                double c = values[0];
                for (int i = 1; i < NumDataPoints; i++)
                {
                    double d = values[i];
                    if (c >= d) { throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "data1[{0}]:{1}>=data1[{2}]:{3}", i - 1, c, i, d)); }
                    c = d;
                }
            }
            return ascending;
        }
    }
}
