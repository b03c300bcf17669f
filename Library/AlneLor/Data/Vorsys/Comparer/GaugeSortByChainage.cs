/*
 * Orders gauges by ascending Chainage from the sign of the difference; equal values or a NaN
 * difference count as equal.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Vorsys.Comparer
{
    public class GaugeSortByChainage : IComparer<Gauge>
    {
        public int Compare(Gauge pointA, Gauge pointB)
        {
            double _compare = pointA.Chainage - pointB.Chainage;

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
