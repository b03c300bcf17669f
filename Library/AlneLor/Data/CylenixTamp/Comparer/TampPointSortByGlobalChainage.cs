/*
 * Orders tamp points by ascending GlobalChainage, turning the sign of the difference into -1, 0 or
 * 1 for sorting.
 */
using System.Collections.Generic;

namespace AlneLor.Data.CylenixTamp.Comparer
{
	public class TampPointSortByGlobalChainage : IComparer<TampPoint>
	{
		public int Compare(TampPoint pointA, TampPoint pointB)
		{
			var num = pointA.GlobalChainage - pointB.GlobalChainage;
			if (num > 0.0)
			{
				return 1;
			}
			if (num < 0.0)
			{
				return -1;
			}
			return 0;
		}
	}
}
