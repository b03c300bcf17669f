/*
 * Orders measure points by ascending Chainage from the sign of the difference; a difference
 * neither above nor below zero counts as equal.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Vorsys.Comparer
{
    public class VorsysPointSortByChainage : IComparer<VorsysPoint>
    {
        public int Compare(VorsysPoint pointA, VorsysPoint pointB)
        {
            var compare = pointA.Chainage - pointB.Chainage;

            if (compare > 0.0)
            {
                return 1;
            }

            if (compare < 0.0)
            {
                return -1;
            }

            return 0;
        }
    }
}
