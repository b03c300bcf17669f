/*
 * Orders masts by Name via culture-sensitive string.Compare; null names sort first.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Vorsys.Comparer
{
    public class MastSortByName : IComparer<Mast>
    {
        public int Compare(Mast mastA, Mast mastB)
        {
            return string.Compare(mastA.Name, mastB.Name);
        }
    }
}
