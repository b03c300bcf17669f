using System;

namespace Brimeto.Rw.IO
{
    internal static class DoubleExtensions
    {
        /// <summary>
        /// The smallest multiple of step that is not below value, e.g. 1013 with step 25 gives 1025.
        /// </summary>
        internal static double CeilingToNearest(this double value, double step)
        {
            return Math.Ceiling(value / step) * step;
        }
    }
}
