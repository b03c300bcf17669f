using System;

namespace Brimeto.Rw.Core
{
    public static class DecimalExtensions
    {
        /// <summary>
        /// Rounds the value to the given number of decimal places (midpoints away from zero) and
        /// gives it exactly that scale, so that 1.5 with 3 places prints as "1.500".
        /// </summary>
        public static void SetDecimalPlaces(ref decimal value, byte decimalPlaces)
        {
            value = Math.Round(value, decimalPlaces, MidpointRounding.AwayFromZero);
            // Adding a zero of the wanted scale raises the scale without changing the value.
            value += new decimal(0, 0, 0, false, decimalPlaces);
        }
    }
}
