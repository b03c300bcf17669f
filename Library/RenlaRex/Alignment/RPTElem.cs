/*
 * Holds one record of a text key with two numeric values; a default-built record has an empty key
 * and NaN numbers, and clone builds a separate record from the same three values.
 */
namespace RenlaRex.Alignment
{
    public class RPTElem
    {
        private string kuerzel;
        private double hoehe;
        private double quer;
        public string Kuerzel { get => kuerzel; set => kuerzel = value; }
        public double Hoehe { get => hoehe; set => hoehe = value; }
        public double Quer { get => quer; set => quer = value; }
        public RPTElem(string kuerzel, double hoehe, double quer)
        {
            Kuerzel = kuerzel;
            Hoehe = hoehe;
            Quer = quer;
        }
        /// <summary>
        /// NaN marks the numbers as unset, so any arithmetic on a default record yields NaN rather
        /// than a plausible value.
        /// </summary>
        public RPTElem() : this("", double.NaN, double.NaN)
        { } 
        public RPTElem clone()
        {
            return new RPTElem(Kuerzel, Hoehe, Quer);
        }
    }
}
