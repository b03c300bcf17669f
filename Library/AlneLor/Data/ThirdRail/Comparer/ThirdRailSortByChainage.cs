using System.Collections;
using System.Collections.Generic;


namespace AlneLor.Data.ThirdRail.Comparer
{
    /// <summary>
    /// Third rail recordss comparer
    /// </summary>
    public class ThirdRailSortByChainage : IComparer<ThirdRailRecord>
    {
        /// <summary>
        /// Compares too records
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <returns></returns>
        public int Compare(ThirdRailRecord pointA, ThirdRailRecord pointB)
        {
            // The sign of the difference is returned rather than the difference cast to int, which
            // would truncate values under one to zero. For example, chainages 10.4 and 10.0 differ
            // by 0.4 and compare as 1, not 0.
            double l = pointA.Chainage - pointB.Chainage;
            if (l > 0)
                return 1;
            if (l < 0)
                return -1;
            // Equal chainages compare as 0, so the order of such records after List.Sort is not
            // defined.
            return 0;
      }
    }
}
