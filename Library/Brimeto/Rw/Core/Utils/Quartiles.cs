using System;
using System.Globalization;
using System.Linq;

namespace Brimeto.Rw.Core.Utils
{
    /// <summary>
    /// Structure for computing quartiles.
    /// </summary>
    public readonly struct Quartiles
    {
        private readonly double _min;
        private readonly double _q1;
        private readonly double _median;
        private readonly double _q3;
        private readonly double _max;
        private readonly double _upperBound;
        private readonly double _lowerBound;
        private readonly double[] _outliers;

        /// <summary>
        /// Initializes a new instance of the <see cref="Quartiles"/> struct.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <exception cref="ArgumentNullException">Thrown if the enumerable is null.</exception>
        public Quartiles(System.Collections.Generic.IEnumerable<double> values)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            // Sorts a copy so percentiles can be read by index; the input is never modified.
            var data = values.OrderBy(v => v).ToArray();
            var n = data.Length;
            switch (n)
            {
                case 0:
                    // Empty input yields all zeros, so the outlier bounds are 0 and 0 and there
                    // are no outliers.
                    _min = 0;
                    _q1 = 0;
                    _median = 0;
                    _q3 = 0;
                    _max = 0;
                    break;

                case 1:
                    _min = data[0];
                    _q1 = data[0];
                    _median = data[0];
                    _q3 = data[0];
                    _max = data[0];
                    break;

                default:
                    _min = data[0];
                    _q1 = ComputePercentile(data, 25);
                    _median = ComputePercentile(data, 50);
                    _q3 = ComputePercentile(data, 75);
                    _max = data[n - 1];
                    break;
            }

            // Tukey's fences: with Q1 = 2 and Q3 = 6 the IQR is 4, so values below -4 or above 12
            // count as outliers.
            var iqr = Q3 - Q1;
            var outlierMinValue = Q1 - 1.5 * iqr;
            var outlierMaxValue = Q3 + 1.5 * iqr;
            _lowerBound = outlierMinValue;
            _upperBound = outlierMaxValue;
            // Outliers stays in ascending order because data is sorted.
            _outliers = data.Where(a => a < outlierMinValue || a > outlierMaxValue).ToArray();
        }

        /// <summary>
        /// Gets the min.
        /// </summary>
        public double Min
        {
            get { return _min; }
        }

        /// <summary>
        /// Gets the first quartile.
        /// </summary>
        public double Q1
        {
            get { return _q1; }
        }

        /// <summary>
        /// Gets the median.
        /// </summary>
        public double Median
        {
            get { return _median; }
        }

        /// <summary>
        /// Gets the third quartile.
        /// </summary>
        public double Q3
        {
            get { return _q3; }
        }

        /// <summary>
        /// Gets the max.
        /// </summary>
        public double Max
        {
            get { return _max; }
        }

        /// <summary>
        /// Gets the interquartile range.
        /// </summary>
        public double IQR
        {
            get { return Q3 - Q1; }
        }

        /// <summary>
        /// Gets the outlier upper bound.
        /// </summary>
        public double OutlierUpperBound
        {
            get { return _upperBound; }
        }

        /// <summary>
        /// Gets the outlier lower bound.
        /// </summary>
        public double OutlierLowerBound
        {
            get { return _lowerBound; }
        }
        
        /// <summary>
        /// Gets the outliers.
        /// </summary>
        public double[] Outliers
        {
            get { return _outliers; }
        }

        /// <summary>
        /// Determines whether a value is a statistical outlier.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public bool IsOutlier(double value)
        {
            return value < OutlierLowerBound || value > OutlierUpperBound;
        }

        /// <summary>
        /// Prints a summary to a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (Outliers.Length <= 0)
            {
                return string.Format(CultureInfo.InvariantCulture, "[{0},{1},{2},{3},{4}]", Min, Q1, Median, Q3, Max);
            }

            var strs = Outliers.Select(a => a.ToString("G4")).ToArray();
            return string.Format(CultureInfo.InvariantCulture, "[{0},{1},{2},{3},{4}, (outliers: {5})]", Min, Q1, Median, Q3, Max, string.Join(",", strs));
        }

        internal static double ComputePercentile(double[] v, int percentage)
        {
            // h is only used to catch positions before the first element; p is the 1-based rank (n
            // - 1) * q + 1, interpolated linearly between neighbours.
            var h = (v.Length + 1) * percentage / 100.0;
            // E.g. 5 values at 25%: p = 0.25 * 4 + 1 = 2, k = 2, giving v[1] exactly; at 50% with
            // 4 values p = 2.5, halfway between v[1] and v[2].
            var p = percentage / 100.0 * (v.Length - 1) + 1;
            var k = (int)Math.Floor(p);
            double lower;
            double upper;
            if (h >= 1)
            {
                // For percentages up to 100 this needs k < v.Length; at 100% k equals the length,
                // so callers only pass 25, 50 and 75.
                lower = v[k - 1];
                upper = v[k];
            }
            else
            {
                lower = v[0];
                upper = v[1];
            }

            return lower + (p - k) * (upper - lower);
        }
    }
}
