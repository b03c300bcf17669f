/*
 * Sorts any IChainage items by ascending GlobalChainage rather than Chainage: a larger first value
 * gives 1, a smaller gives -1 and an equal one gives 0; a null item throws.
 */
using System.Collections.Generic;
using AlneLor.Data.Basic.Interface;

namespace AlneLor.Data.Basic.Comparer
{
    public class SortByGlobalChainage : IComparer<IChainage>
    {
        public int Compare(IChainage pointA, IChainage pointB)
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
