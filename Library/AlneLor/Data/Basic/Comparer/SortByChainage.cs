/*
 * Sorts any IChainage items by ascending Chainage: a larger first chainage gives 1, a smaller
 * gives -1 and an equal one gives 0; a null item throws.
 */
using System.Collections.Generic;
using AlneLor.Data.Basic.Interface;

namespace AlneLor.Data.Basic.Comparer
{
    public class SortByChainage : IComparer<IChainage>
    {
        public int Compare(IChainage pointA, IChainage pointB)
        {
            return pointA.Chainage switch
            {
                var aChainage when aChainage > pointB.Chainage => 1,
                var aChainage when aChainage < pointB.Chainage => -1,
                _ => 0
            };
        }
    }
}
