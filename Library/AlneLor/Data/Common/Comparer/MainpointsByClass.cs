using System;
using System.Collections.Generic;

namespace AlneLor.Data.Common.Comparer
{
    /// <summary>
    /// compares two mainpoints by class
    /// </summary>
    public class MainpointsByClass : IComparer<MainPoint>
    {
        /// <summary>
        /// Each rank is indexed by the class's numeric value. Class 0 ranks 10, so it sorts after
        /// classes 1 to 5.
        /// </summary>
        private int[] _ClassOrder = new int[] { 10, 1, 3, 2, 4, 5 };

        /// <summary>
        /// compares two mainpoints by class
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <returns></returns>
        public int Compare(MainPoint pointA, MainPoint pointB)
        {

            if (pointA.Class != pointB.Class)
            {
                // A class value outside 0..5 throws IndexOutOfRangeException. Example: class 2
                // (rank 3) against class 3 (rank 2) returns 1.
                double i = _ClassOrder[Convert.ToInt32(pointA.Class)] - _ClassOrder[Convert.ToInt32(pointB.Class)];
                if (i > 0) 
                    return 1;
                else if (i < 0) 
                    return -1;
                else 
                    return 0;
            }
            else 
                return 0;
        }
    }
}
