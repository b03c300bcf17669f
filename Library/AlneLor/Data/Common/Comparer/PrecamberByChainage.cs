using System.Collections.Generic;

namespace AlneLor.Data.Common.Comparer
{
    /// <summary>
    /// compares two stations by chainage
    /// </summary>
    public class PrecamberByChainage : IComparer<PrecamberElement>
    {
        /// <summary>
        /// compares two stations by chainage
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <returns></returns>
        public int Compare(PrecamberElement pointA, PrecamberElement pointB)
        {
            // Ascending by chainage. A NaN chainage compares as equal.
            double d = pointA.Chainage - pointB.Chainage;
            if (d > 0) return 1;
            else if (d < 0) return -1;
            else return 0;
        }
    }
}
