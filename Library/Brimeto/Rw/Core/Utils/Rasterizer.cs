using System;

namespace Brimeto.Rw.Core.Utils
{
    /// <summary>
    /// Class for rasterizing something.
    /// </summary>
    public class Rasterizer
    {
        private readonly double binSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="Rasterizer"/> class.
        /// </summary>
        /// <param name="binSize">Size of the bin.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown if the bin size is less or equal to zero.</exception>
        public Rasterizer(double binSize)
        {
            if (binSize <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            this.binSize = binSize;
        }

        /// <summary>
        /// Size of the bins in this instance.
        /// </summary>
        public double BinSize
        {
            get
            {
                return binSize;
            }
        }

        /// <summary>
        /// Gets the index of the bin corresponding to a value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The index of the bin.</returns>
        public int GetBinIndex(double value)
        {
            // Handle negative values
            if (value >= 0)
            {
                // Truncation matches floor for non-negative values; checked throws
                // OverflowException when the quotient is outside the int range.
                return checked((int)(value / BinSize));
            }

            // Floor keeps negatives in their own bins: with bin size 1, -0.5 falls in bin -1 and
            // not bin 0.
            return checked((int)Math.Floor(value / BinSize));
        }

        /// <summary>
        /// Gets the start value of a bin.
        /// </summary>
        /// <param name="bin">The bin.</param>
        /// <returns>The start value of a bin.</returns>
        public double GetBinStartValue(int bin)
        {
            // Bin i covers [i * BinSize, (i + 1) * BinSize), matching GetBinIndex.
            return bin * BinSize;
        }

        /// <summary>
        /// Gets the end value of a bin.
        /// </summary>
        /// <param name="bin">The bin.</param>
        /// <returns>The end value of a bin.</returns>
        public double GetBinEndValue(int bin)
        {
            return (bin + 1) * BinSize;
        }
    }
}
