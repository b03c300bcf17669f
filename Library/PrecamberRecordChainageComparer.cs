using System.Collections.Generic;
using Brimeto.Rw.JalneLin.Interfaces;

/// <remarks>
/// Comparer class used to sort IPrecamberRecords 
/// by chainages in ascending order.
/// </remarks>
class PrecamberRecordChainageComparer : IComparer<IPrecamberRecord>
{
	/// <summary>
	/// Compares two IPrecamberRecords
	/// </summary>
	/// <param name="x">First IPrecamberRecord to compare</param>
	/// <param name="y">Second IPrecamberRecord to compare</param>
	/// <returns>0 if x and y are deemed equal, 
	/// otherwise -1 if x is less than y and 1 if x is greater than y</returns>
	public int Compare(IPrecamberRecord x, IPrecamberRecord y)
	{
		// A NaN chainage compares as equal to every record, so the order can become inconsistent.
		if (x.Chainage - y.Chainage > 0)
		{
			return 1;
		}
		else if (x.Chainage - y.Chainage < 0)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
}
