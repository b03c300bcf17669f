using System;
using System.Collections.Generic;
using Brimeto.Rw.JalneLin.Common;

/// <summary>
/// A chainage range that carries a function and evaluates it at any chainage, with no check that
/// the chainage lies inside the range.
/// </summary>
class FunctionalChainageRange : Brimeto.Rw.JalneLin.Common.ChainageRange
{
	private readonly DoubleOperation hRange;

	public FunctionalChainageRange(double chainageStart, double chainageEnd, DoubleOperation h) : base(chainageStart, chainageEnd)
	{
		hRange = h;
		// The null check runs after the assignment and before any Evaluate call, so a range never
		// exists without a function.
		if (hRange == null)
		{
			throw new ArgumentNullException("HorizontalToVerticalRange can not be null!");
		}
	}

	public double Evaluate(double chainage)
	{
		return hRange.Invoke(chainage);
	}
}
/// <remarks>
/// Comparer class used to sort ChainageRanges by
/// start chainages in ascending order.
/// </remarks>
class ChainageRangeStartComparer : IComparer<FunctionalChainageRange>
{
	/// <summary>
	/// Compares two ChainageRanges
	/// </summary>
	/// <param name="x">First ChainageRange to compare</param>
	/// <param name="y">Second ChainageRange to compare</param>
	/// <returns>0 if x and y are deemed equal, 
	/// otherwise -1 if x is less than y and 1 if x is greater than y</returns>
	public int Compare(FunctionalChainageRange x, FunctionalChainageRange y)
	{
		// Only the sign of the difference is used. A NaN start gives 0 against everything, which
		// leaves the sort order undefined.
		double comp = (x.ChainageStart - y.ChainageStart);
		if (comp > 0)
		{
			return 1;
		}
		else if (comp < 0)
		{
			return -1;
		}
		else
		{
			return 0;
		}
	}
}
