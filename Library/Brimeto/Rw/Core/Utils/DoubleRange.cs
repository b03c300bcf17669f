using System;
using System.Collections.Generic;

namespace Brimeto.Rw.Core.Utils
{
    public static class DoubleRange
    {
        /// <summary>
        /// Evenly spaced values from begin to end, both included, with a spacing of at most
        /// maxStep: Uniform(0, 1, 0.4) gives 0, 1/3, 2/3, 1. Equal ends give begin once.
        /// </summary>
        public static IEnumerable<double> Uniform(double begin, double end, double maxStep)
        {
            if (!(maxStep > 0))
            {
                throw new ArgumentOutOfRangeException(nameof(maxStep));
            }
            int count = Math.Max(1, (int)Math.Ceiling(Math.Abs(end - begin) / maxStep));
            if (begin == end)
            {
                yield return begin;
                yield break;
            }
            for (int i = 0; i < count; i++)
            {
                yield return begin + (end - begin) * i / count;
            }
            yield return end;
        }
    }
}
