using System.Collections.Generic;

namespace AlneLor.Data.Common.Comparer
{
    /// <summary>
    /// compares two mainpoints by distance
    /// </summary>
    public class MainpointsByDistance : IComparer<MainPoint>
    {
        /// <summary>
        /// compares two mainpoints by distance
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <returns></returns>
        public int Compare(MainPoint pointA, MainPoint pointB)
        {
            // Ascending by distance. A NaN distance compares as equal to anything.
            double d = pointA.Distance - pointB.Distance;
            if (d > 0) 
                return 1;
            else if (d < 0) 
                return -1;
            else 
                return 0;
        }
    }
}
