/*
 * Orders masts by ascending GlobalChainage from the sign of the difference; a difference neither
 * above nor below zero counts as equal.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Vorsys.Comparer
{
    public class MastSortByGlobalChainage : IComparer<Mast>
    {
        public int Compare(Mast mastA, Mast mastB)
        {
            var compare = mastA.GlobalChainage - mastB.GlobalChainage;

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
