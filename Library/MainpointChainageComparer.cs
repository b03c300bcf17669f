using System.Collections.Generic;
using Brimeto.Rw.JalneLin.Mainpoints;

/// <remarks>
/// Comparer class used to sort MainpointElements 
/// by chainages in ascending order.
/// </remarks>
class MainpointChainageComparer : IComparer<MainpointElement>
{
	/// <summary>
	/// Compares two MainpointElements
	/// </summary>
	/// <param name="x">First MainpointElement to compare</param>
	/// <param name="y">Second MainpointElement to compare</param>
	/// <returns>0 if x and y are deemed equal, 
	/// otherwise -1 if x is less than y and 1 if x is greater than y</returns>
	public int Compare(MainpointElement x, MainpointElement y)
	{
		// A NaN chainage compares as equal to every element, so the order can become inconsistent.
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
