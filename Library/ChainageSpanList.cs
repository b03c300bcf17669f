/*
 * Lists chainage spans and sorts them ascending by start chainage.
 */
using System;
using System.Collections.Generic;

class ChainageSpanList : List<ChainageSpan>
{
	public void SortByStart()
	{
		this.Sort(delegate(ChainageSpan a, ChainageSpan b)
				  { return a.Start.CompareTo(b.Start); });
	}
}
