using System.Collections.Generic;

namespace AlneLor.Data.Common.Comparer
{
    /// <summary>
    /// compares two mainpoints by chainage (ascending)
    /// </summary>
    public class MainpointsByChainage : IComparer<MainPoint>
    {
        /// <summary>
        /// compares two stations by chainage
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <returns></returns>
        public int Compare(MainPoint pointA, MainPoint pointB)
        {
            // Returns the sign of the difference. If either chainage is NaN, both tests fail and
            // the result is 0.
            double d = pointA.Chainage - pointB.Chainage;
            if (d > 0) 
                return 1;
            else if (d < 0) 
                return -1;
            else 
                return 0;
        }
    }
}
