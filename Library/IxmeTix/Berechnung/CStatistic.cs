/*
 * Computes a root mean square, not a classic standard deviation: the squares of the values are
 * summed, divided by the count and square-rooted, with no mean subtracted, so the inputs act as
 * deviations from zero.
 */
using System;

namespace IxmeTix.Berechnung
{
    public class CStatistic
    {
        public static double StandardDeviation(double[] Values)
        {
            try
            {
                if (Values.Length != 0)
                {
                    // Example: {3, 4} gives sqrt((9 + 16) / 2) ≈ 3.54.
                    double n = Values.Length;
                    double sum = 0.0;
                    for (int i = 0; i < Values.Length; i++)
                    {
                        sum = sum + Values[i] * Values[i];
                    }
                    return System.Math.Sqrt(sum / n);
                }
                else
                {
                    // An empty array throws here, so the division never runs with a zero count.
                    throw new System.Exception("Calculation of standard deviation is not possible!"); 
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }
    }
}
