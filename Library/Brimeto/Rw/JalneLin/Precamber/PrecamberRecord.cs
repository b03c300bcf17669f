using Brimeto.Rw.JalneLin.Interfaces;

namespace Brimeto.Rw.JalneLin.Precamber
{
    /// <summary>
    /// The PrecamberRecord class represents a geodetician's precamber dataset.
    /// A precamber dataset can be described as a hypothetical line, which represents
    /// the track building processes.
    /// This class is used to store a hards copy of the precamber dataset.
    /// For convenience and performance issues a FunctionalChainageRange class was introduced.
    /// </summary>
    public class PrecamberRecord : IPrecamberRecord
    {
        private double chainage;
        private double length;
        private double midspan;

        /// <summary>
        /// The order is chainage, midspan, length, unlike the field order. Midspan and length are
        /// both double, so swapping them still compiles.
        /// </summary>
        public PrecamberRecord(IPrecamberRecord record) : this(record.Chainage, record.Midspan, record.Length)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="chainage"></param>
        /// <param name="midspan"></param>
        /// <param name="length"></param>
        public PrecamberRecord(double chainage, double midspan, double length)
        {
            Chainage = chainage;
            Midspan = midspan;
            Length = length;
        }

        /// <summary>
        /// The Chainage Property references to the position where the dataset is defined.
        /// </summary>
        public double Chainage
        {
            get { return chainage; }
            set { chainage = value; }
        }
        /// <summary>
        /// The Length Property represents the Length of the described geodetician's
        /// dataset.
        /// </summary>
        public double Length
        {
            get { return length; }
            set { length = value; }
        }

        /// <summary>
        /// The Midspan Property represents the height of the geodetician's virtual line.
        /// </summary>
        public double Midspan
        {
            get { return midspan; }
            set { midspan = value; }
        }
    }
}
