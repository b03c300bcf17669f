/*
 * Accumulates per-column statistics over a stream of equal-length samples without storing them.
 * The first AddData call (or the first after Reset) sizes the arrays through SetDim. Each call
 * then updates min and max, records the sample as Last, and applies a running update to Mean and
 * to the sum of squared deviations in _sum. SampleVariance and SampleStandardDeviation are derived
 * from _sum and Count on each read, and the ToString overloads format one line per column from
 * those values.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Brimeto.Rw.Core.Utils
{
    /// <summary>
    /// Class to analyse online statistics.
    /// </summary>
    public sealed class OnlineStatistics
    {
        /// <summary>
        /// Rows 0 to 4 hold 4 down to 0 decimal places, chosen by the decimal places passed to
        /// ToStringPerDim; a value outside 0 to 8 throws IndexOutOfRangeException. Rows 5 to 8 zero-pad min, mean and max to 2 to 5 digits
        /// instead of adding decimals.
        /// </summary>
        private static readonly string[] StandardFormatStrings = new string[9]
        {
            "{0,-14:#,0.####} {1,-14:#,0.####} {2,-20:#,0.000000} {3,-14:#,0.####}", // 0
            "{0,-14:#,0.###}  {1,-14:#,0.###}  {2,-20:#,0.00000}  {3,-14:#,0.###}",  // 1
            "{0,-14:#,0.##}   {1,-14:#,0.##}   {2,-20:#,0.0000}   {3,-14:#,0.##}",   // 2
            "{0,-14:#,0.#}    {1,-14:#,0.#}    {2,-20:#,0.000}    {3,-14:#,0.#}",    // 3
            "{0,-14:#,0}      {1,-14:#,0}      {2,-20:#,0.00}     {3,-14:#,0}",      // 4
            "{0,-14:#,00}     {1,-14:#,00}      {2,-20:#,0.000000} {3,-14:#,00}",     // 5
            "{0,-14:#,000}    {1,-14:#,000}     {2,-20:#,0.00000}  {3,-14:#,000}",    // 6
            "{0,-14:#,0000}   {1,-14:#,0000}    {2,-20:#,0.0000}   {3,-14:#,0000}",   // 7
            "{0,-14:#,00000}  {1,-14:#,00000}   {2,-20:#,0.000}    {3,-14:#,00000}",  // 8
        };

        /// <summary>
        /// Per-column running sum of squared deviations from the mean. It stays null until the
        /// first sample, and the getters and ToString overloads treat null as "no data".
        /// </summary>
        private double[] _sum;

        private int _dim;
        /// <summary>
        /// Null when no column names were given; otherwise its length fixes the number of columns
        /// the data must have.
        /// </summary>
        private readonly string[] _header;
        private int _count;

        public OnlineStatistics()
        {
            _header = null;
        }

        /// <summary>
        /// An empty header array is handled like no header, so Dim stays 0 until the first sample
        /// sets it.
        /// </summary>
        public OnlineStatistics(params string[] header)
        {
            if (header == null || header.Length == 0)
            {
                _header = null;
                return;
            }

            _header = header;
            Dim = header.Length;
        }

        public void AddData(params double[] x)
        {
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }

            var n = x.Length;
            // A null _sum means no sample has arrived yet, so this sample's length sets the
            // dimension.
            if (_sum == null)
            {
                SetDim(n);
                First = x;
            }
            else if (n != Dim)
            {
                throw new ArgumentException(string.Format("Expected length of {0}, found {1}.", Dim, n), "x");
            }

            // UpdateMinMax runs after SetDim has put its sentinels in place, so the first sample
            // replaces both min and max.
            UpdateMinMax(x);
            Last = x;
            AddToSum(x);
        }

        public void Reset()
        {
            _sum = null;
            // Dim goes back to the header length rather than 0, so it still reflects the header
            // while no data is held.
            Dim = (_header == null) ? 0 : _header.Length;
            Count = 0;
            Min = null;
            Max = null;
            Mean = null;
            First = null;
            Last = null;
        }

        public int Dim
        {
            get
            {
                return _dim;
            }

            private set
            {
                _dim = value;
            }
        }

        public string[] Header
        {
            get
            {
                return _header;
            }
        }

        public int Count
        {
            get
            {
                return _count;
            }

            private set
            {
                _count = value;
            }
        }

        public double[] Min { get; private set; }

        public double[] Max { get; private set; }

        public double[] Mean { get; private set; }

        public double[] First { get; private set; }

        public double[] Last { get; private set; }

        public double[] SampleVariance
        {
            get
            {
                if (_sum == null)
                {
                    return null;
                }

                var n = new double[Dim];
                // With a single sample the result is all zeros rather than a division by zero. For
                // example, samples 2, 4, 6 leave _sum at 8, giving 8 / 2 = 4.
                if (Count > 1)
                {
                    for (var i = 0; i < Dim; i++)
                    {
                        n[i] = _sum[i] / (Count - 1);
                    }
                }

                return n;
            }
        }

        public double[] SampleStandardDeviation
        {
            get
            {
                if (_sum == null)
                {
                    return null;
                }

                var n = new double[Dim];
                if (Count > 1)
                {
                    for (var i = 0; i < Dim; i++)
                    {
                        // Reads the SampleVariance property, which builds a new array on each
                        // read.
                        n[i] = Math.Sqrt(SampleVariance[i]);
                    }
                }

                return n;
            }
        }

        public static double ComputeConfidence95Interval(int n, double stdDev)
        {
            if (n <= 0)
            {
                throw new ArgumentException("Expected a positive value, found " + n);
            }

            // Half-width of a 95% normal interval: for n = 4 and stdDev = 2 it gives 1.96 * 2 / 2
            // = 1.96. An n of zero or less throws before dividing.
            return 1.96 * stdDev / Math.Sqrt(n);
        }

        public override string ToString()
        {
            // Four decimal places select format row 0.
            return ToString(4);
        }

        /// <summary>
        /// Takes one entry per column, and the last entry is reused for the remaining columns. For
        /// example, (2, 0) with three columns gives 2, 0 and 0.
        /// </summary>
        public string ToString(params int[] decimalPlaces)
        {
            if (_sum == null)
            {
                return "Statistics undefined";
            }

            var str = new StringBuilder();
            str.Append(ToStringPerDim(0, GetProperDecimalPlaceFormat(decimalPlaces, 0)));
            for (var i = 1; i < Dim; i++)
            {
                str.Append(Environment.NewLine);
                str.Append(ToStringPerDim(i, GetProperDecimalPlaceFormat(decimalPlaces, i)));
            }

            return str.ToString();
        }

        private static int GetProperDecimalPlaceFormat(int[] decimalPlaces, int currentDim)
        {
            // A null or empty argument falls back to four decimal places, matching the
            // parameterless ToString.
            if (decimalPlaces == null)
            {
                return 4;
            }

            var n = decimalPlaces.Length;
            if (n == 0)
            {
                return 4;
            }

            if (currentDim >= n)
            {
                return decimalPlaces[n - 1];
            }

            return decimalPlaces[currentDim];
        }

        public string ToStringPerDim(int dimension, int decimalPlaces)
        {
            if (_sum == null)
            {
                return "Statistics undefined";
            }

            var stringBuilder = new StringBuilder();
            if (Header != null)
            {
                // The header name is immediately followed by the text "Dim ", with no separator
                // between them.
                stringBuilder.Append(Header[dimension]);
                stringBuilder.Append("Dim ");
            }

            // Values 0 to 4 map to row 4 minus the value. For example, 1 selects row 3, which
            // prints min, mean and max with one decimal and the deviation with three. Values 5 to
            // 8 index the zero-padded rows directly.
            var format = StandardFormatStrings[decimalPlaces >= 0 && decimalPlaces <= 4 ? 4 - decimalPlaces : decimalPlaces];
            // Invariant format info keeps the comma group separator and the dot decimal point
            // independent of the current culture.
            stringBuilder.AppendFormat(NumberFormatInfo.InvariantInfo, format, Min[dimension], Mean[dimension],
                SampleStandardDeviation[dimension], Max[dimension]);
            return stringBuilder.ToString();
        }

        private void SetDim(int n)
        {
            // Data whose width differs from the header length is rejected before any arrays are
            // replaced.
            if (_header != null && Header.Length != n)
            {
                throw new InvalidDataException(
                    $"Expected {Header.Length} columns in data although only {n} columns are given");
            }

            Dim = n;
            Mean = new double[n];
            _sum = new double[n];
            Min = new double[n];
            Max = new double[n];
            for (var i = 0; i < n; i++)
            {
                // Extreme sentinels ensure the first sample overwrites both bounds.
                Min[i] = double.MaxValue;
                Max[i] = double.MinValue;
            }
        }

        private void UpdateMinMax(double[] x)
        {
            for (var i = 0; i < Dim; i++)
            {
                var num = x[i];
                if (num < Min[i])
                {
                    Min[i] = num;
                }

                if (num > Max[i])
                {
                    Max[i] = num;
                }
            }
        }

        private void AddToSum(double[] x)
        {
            // Count is increased first so the mean update divides by the new sample count.
            int num = Count + 1;
            Count = num;
            for (int i = 0; i < Dim; i++)
            {
                // Running update: the difference from the old mean moves the mean, and its product
                // with the difference from the new mean is added to _sum. For 2, 4, 6, the mean
                // goes 2, 3, 4 and _sum goes 0, 2, 8.
                double num2 = x[i] - Mean[i];
                Mean[i] += num2 / Count;
                _sum[i] += num2 * (x[i] - Mean[i]);
            }
        }
    }
}
