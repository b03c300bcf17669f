/*
 * Sorts IDeltaGaugePoint items by ascending GlobalChainage rather than Chainage: a larger first
 * value gives 1, a smaller gives -1 and an equal one gives 0; a null item throws.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Basic.Comparer
{
    public class IDeltaGaugePointSortByGlobalChainage : IComparer<IDeltaGaugePoint>
    {
        public int Compare(IDeltaGaugePoint pointA, IDeltaGaugePoint pointB)
        {
            return pointA.GlobalChainage switch
            {
                var aGlobalChainage when aGlobalChainage > pointB.GlobalChainage => 1,
                var aGlobalChainage when aGlobalChainage < pointB.GlobalChainage => -1,
                _ => 0
            };
        }
    }
}
