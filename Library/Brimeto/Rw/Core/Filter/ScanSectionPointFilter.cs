/*
 * Thins 2D points by keeping only the first point that lands in each grid cell. Coordinates are
 * divided by the resolution, cut to integers, and shifted by the offsets. The two cell indices are
 * packed into one bit index in a shared BitArray. Points outside the grid are always accepted and
 * only counted. Reset clears all cells and both counters, so the same instance can start a new
 * pass.
 */
using System.Collections;
using System.Text;

namespace Brimeto.Rw.Core.Filter
{
	public class ScanSectionPointFilter
	{
		internal const double DefaultResolution = 0.001;

		internal const int DefaultXOffset = -32768;

		internal const int DefaultYOffset = -5000;

		private readonly BitArray occupiedCells;

		private readonly int xCellCount;

		private readonly int yCellCount;

		private readonly int xOffset;

		private readonly int yOffset;

		private readonly double resolution;

		private int countHashes;

		private int countOutOfRange;

		public double Resolution => resolution;

		public int CountHashes
		{
			get
			{
				return countHashes;
			}
			private set
			{
				countHashes = value;
			}
		}

		public int CountOutOfRange
		{
			get
			{
				return countOutOfRange;
			}
			private set
			{
				countOutOfRange = value;
			}
		}

		public ScanSectionPointFilter()
			: this(DefaultResolution, DefaultXOffset, DefaultYOffset)
		{
		}

		internal ScanSectionPointFilter(double res, int mrx, int mry)
		{
			// The bit array holds int.MaxValue bits, about 256 MiB, and is allocated on every
			// construction.
			occupiedCells = new BitArray(int.MaxValue);
			xCellCount = ushort.MaxValue;
			yCellCount = 32768;
			resolution = res;
			xOffset = mrx;
			yOffset = mry;
		}

		public bool Accept(double x, double y)
		{
			int xCell = ToXCell(x);
			int yCell = ToYCell(y);
			bool flag = IsOutOfRange(xCell, yCell);
			if (flag)
			{
				CountOutOfRange++;
				// Out-of-range points skip the duplicate check, so repeated points outside the
				// grid are all accepted.
				return true;
			}
			int sId = CombineKey(xCell, yCell);
			if (occupiedCells.Get(sId))
			{
				return false;
			}
			occupiedCells.Set(sId, value: true);
			CountHashes++;
			return true;
		}

		public void Reset()
		{
			occupiedCells.SetAll(value: false);
			CountHashes = 0;
			CountOutOfRange = 0;
		}

		public override string ToString()
		{
			return string.Format(ResourceStrings.GetString(56475), Resolution, CountHashes, CountOutOfRange);
		}

		internal int ToXCell(double x)
		{
			// The cast truncates towards zero, so -0.0009 and 0.0009 fall in the same cell. With
			// the defaults, x = 1.2345 gives 1234 + 32768 = 34002.
			return (int)(x / Resolution) - xOffset;
		}

		internal int ToYCell(double y)
		{
			return (int)(y / Resolution) - yOffset;
		}

		internal bool IsOutOfRange(int x, int y)
		{
			// Valid cells are x in 0..65534 and y in 0..32767.
			if (x >= xCellCount || y >= yCellCount || x < 0 || y < 0)
			{
				return true;
			}
			return false;
		}

		internal static int CombineKey(int x, int y)
		{
			// x needs at most 16 bits and y at most 15. The largest key is 32767·65536 + 65534 =
			// 2147483646, which still fits in the bit array. For example, x = 34002 and y = 6000
			// give 6000·65536 + 34002.
			return (y << 16) | x;
		}
	}
}
