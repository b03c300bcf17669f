using System.Collections.Generic;

namespace AlneLor.Data.Common.Comparer
{
    /// <summary>
    /// compares two mainpoints by chainage (descending)
    /// </summary>
    public class MainpointsByChainageDesc : IComparer<MainPoint>
    {
        /// <summary>
        /// compares two stations by chainage
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <returns></returns>
        public int Compare(MainPoint pointA, MainPoint pointB)
        {
            // The operands are swapped, so larger chainages sort first. NaN compares as equal.
            double d = pointB.Chainage - pointA.Chainage;
            if (d > 0) 
                return 1;
            else if (d < 0) 
                return -1;
            else 
                return 0;
        }
    }
}
