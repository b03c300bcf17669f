/*
 * Orders result points ascending by their global kilometre-line chainage, for sorting.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Transformation.Comparer
{
    public class TrafoResultPointSortByChainageGlobalKmLine : IComparer<TrafoResultPoint>
    {
        public int Compare(TrafoResultPoint pointA, TrafoResultPoint pointB)
        {
            // Only the sign of the difference decides the result, so a NaN value compares as
            // equal.
            double r = pointA.ChainageGlobalKmLine - pointB.ChainageGlobalKmLine;
            if (r > 0) return 1;
            if (r < 0) return -1;
            return 0;
        }
    }
}
