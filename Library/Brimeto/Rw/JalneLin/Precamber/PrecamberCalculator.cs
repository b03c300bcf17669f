using System;
using System.Collections.Generic;
using Brimeto.Rw.JalneLin.Interfaces;

namespace Brimeto.Rw.JalneLin.Precamber
{
    public class PrecamberCalculator
    {
        /// <summary>
        /// Last span found, so consecutive chainages inside the same span skip the search.
        /// </summary>
        private FunctionalChainageRange activeSpan;
        private IDoubleTransform precamberSpans = new PrecamberIndex();

        
        public PrecamberCalculator() { }

        public PrecamberCalculator(List<IPrecamberRecord> precamberList)
        {
            if (precamberList != null && precamberList.Count > 0)
            {
                InitSpans(precamberList);
            }
        }

        /// <summary>
        /// Get Height Difference of the Track at a specified chainage
        /// </summary>
        /// <param name="chainage"></param>
        /// <returns></returns>
        public double GetHeightDiff(double chainage)
        {
            // Stays 0 outside every span.
            double height_diff = 0;

            // This local shadows the field; GetSpan updates the field.
            FunctionalChainageRange activeSpan = GetSpan(chainage);
            if (activeSpan != null)
            {
                height_diff = activeSpan.Evaluate(chainage);
            }

            return height_diff;
        }

        private FunctionalChainageRange GetSpan(double chainage)
        {
            if (activeSpan == null || !activeSpan.InsideRange(chainage))
            {
                activeSpan = precamberSpans.GetRange(chainage);
            }
            return activeSpan;
        }

        /// <summary>
        /// Creates the precamber spans which are built of FunctionalChainageRange objects.
        /// </summary>
        /// <param name="precamberList">A list of precamber datasets.</param>
        /// <returns>Always returns false.</returns>
        private bool InitSpans(List<IPrecamberRecord> precamberList)
        {
            bool hasException = false;

            List<FunctionalChainageRange> pcSpans = new List<FunctionalChainageRange>(precamberList.Count);

            foreach (IPrecamberRecord record in precamberList)
            {
                //Calculate the variables by the given record input
                double spannlength = record.Length / 2;
                double beginning = record.Chainage - spannlength;
                double end = record.Chainage + spannlength;
                double factor = record.Midspan / (spannlength * spannlength);
                // These locals are declared inside the loop, so each delegate below captures its
                // own record's values.
                double chainage = record.Chainage;
                double midspan = record.Midspan; //The midspan described in the precamber record.

                /*Function to calculate the height difference at a certain position in the
                 * precamber span. The height difference needs to be subtracted from the
                 * true height of the track.
                */
                DoubleOperation function = delegate (double value)
                {
                    double height_diff = 0;
                    double x = value - chainage;
                    height_diff = (-factor) * (x * x) + midspan;

                    // Reached for a negative Midspan or for a value more than half the length from
                    // the centre. It is thrown during evaluation, so it surfaces from
                    // GetHeightDiff, not from the constructor.
                    if (height_diff < 0)
                    {
                        throw new FormatException(string.Format("Height Difference can't be {0}", height_diff));
                    }
                    return height_diff;
                };

                FunctionalChainageRange tempSpan = new FunctionalChainageRange(beginning, end, function);
                pcSpans.Add(tempSpan);
            }

            precamberSpans = new PrecamberIndex(pcSpans);

            return hasException;
        }
    }
}
