namespace Brimeto.Rw.JalneLin.Common
{
    /// <summary>
    /// A closed chainage interval from ChainageStart to ChainageEnd.
    /// </summary>
    public class ChainageRange
    {
        public ChainageRange(double chainageStart, double chainageEnd)
        {
            ChainageStart = chainageStart;
            ChainageEnd = chainageEnd;
        }

        public double ChainageStart { get; }

        public double ChainageEnd { get; }

        public bool InsideRange(double chainage)
        {
            return Compare(chainage) == 0;
        }

        /// <summary>
        /// 0 inside the range (ends included), negative before it, positive after it or for NaN.
        /// </summary>
        public int Compare(double chainage)
        {
            if (chainage >= ChainageStart && chainage <= ChainageEnd)
            {
                return 0;
            }
            return chainage < ChainageStart ? -1 : 1;
        }
    }
}
