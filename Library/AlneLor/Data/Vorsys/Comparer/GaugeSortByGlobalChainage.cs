/*
 * Orders gauges by ascending GlobalChainage from the sign of the difference; equal values or a NaN
 * difference count as equal.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Vorsys.Comparer
{
    public class GaugeSortByGlobalChainage : IComparer<Gauge>
    {
        public int Compare(Gauge pointA, Gauge pointB)
        {
            double _compare = pointA.GlobalChainage - pointB.GlobalChainage;

            if (_compare > 0.0)
            {
                return 1;
            }

            if (_compare < 0.0)
            {
                return -1;
            }

            return 0;
        }
    }
}
