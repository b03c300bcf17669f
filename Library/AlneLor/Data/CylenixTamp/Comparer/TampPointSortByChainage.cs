/*
 * Orders tamp points by ascending Chainage, returning the sign of their difference, so equal
 * chainages compare as zero.
 */
using System.Collections.Generic;

namespace AlneLor.Data.CylenixTamp.Comparer
{
	public class TampPointSortByChainage : IComparer<TampPoint>
	{
		public int Compare(TampPoint pointA, TampPoint pointB)
		{
			var num = pointA.Chainage - pointB.Chainage;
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
