using System;
using System.Collections.Generic;

namespace Brimeto.Rw.Core.Utils
{
    public static class RandomExtensions
    {
        /// <summary>
        /// Fisher-Yates shuffle in place; the same seed gives the same order.
        /// </summary>
        public static void Shuffle<T>(this Random random, IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                T swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
        }
    }
}
