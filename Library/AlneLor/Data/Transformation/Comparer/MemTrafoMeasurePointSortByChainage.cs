/*
 * Orders measure points ascending by chainage, for sorting with an IComparer.
 */
using System.Collections.Generic;
using AlneLor.Data.Transformation.Mem;

namespace AlneLor.Data.Transformation.Comparer
{
    public class MemTrafoMeasurePointSortByChainage : IComparer<MemTrafoMeasurePoint> 
    {
        public int Compare(MemTrafoMeasurePoint pointA, MemTrafoMeasurePoint pointB)
        {
            // Only the sign of the difference decides the result, so a NaN chainage compares as
            // equal.
            double r = pointA.Chainage - pointB.Chainage;
            if (r > 0) return 1;
            if (r < 0) return -1;
            return 0;
        }
    }
}
