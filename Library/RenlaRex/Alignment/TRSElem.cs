/*
 * Stores one record of a character key and twelve doubles. Every shorter constructor forwards to
 * the full thirteen-argument one and fills the omitted trailing values with zero. clone rebuilds a
 * record from all thirteen property values, so later changes to the copy leave the source
 * unchanged.
 */
namespace RenlaRex.Alignment
{
    public class TRSElem
    {
        private char kennung;
        private double y;
        private double x;
        private double phi;
        private double stat;
        private double l;
        private double r1;
        private double r2;
        private double u1;
        private double u2;
        private double ye;
        private double xe;
        private double phiE;

        public char Kennung { get => kennung; set => kennung = value; }
        public double Y { get => y; set => y = value; }
        public double X { get => x; set => x = value; }
        public double PHI { get => phi; set => phi = value; }
        public double Stat { get => stat; set => stat = value; }
        public double L { get => l; set => l = value; }
        public double R1 { get => r1; set => r1 = value; }
        public double R2 { get => r2; set => r2 = value; }
        public double U1 { get => u1; set => u1 = value; }
        public double U2 { get => u2; set => u2 = value; }
        public double YE { get => ye; set => ye = value; }
        public double XE { get => xe; set => xe = value; }
        public double PHI_E { get => phiE; set => phiE = value; }

        /// <summary>
        /// Arguments come in the order Y then X, and the end values YE, XE and PHI_E come last, so
        /// positional calls must keep that order.
        /// </summary>
        public TRSElem(char Kennung, double Y, double X, double PHI, double Stat, double L, double R1, double R2, double U1, double U2, double YE, double XE, double PHI_E)
        {
            this.Kennung = Kennung;
            this.Y = Y;
            this.X = X;
            this.PHI = PHI;
            this.Stat = Stat;
            this.L = L;
            this.R1 = R1;
            this.R2 = R2;
            this.U1 = U1;
            this.U2 = U2;
            this.YE = YE;
            this.XE = XE;
            this.PHI_E = PHI_E;
        }
        /// <summary>
        /// Overloads drop parameters only from the end, so setting YE means also passing U1 and U2;
        /// a call that stops at L leaves R1 through PHI_E at 0.
        /// </summary>
        public TRSElem(char Kennung, double Y, double X, double PHI, double Stat, double L, double R1, double R2, double U1, double U2) : this(Kennung, Y, X, PHI, Stat, L, R1, R2, U1, U2, 0d, 0d, 0d)
        { }
        public TRSElem(char Kennung, double Y, double X, double PHI, double Stat, double L, double R1, double R2) : this(Kennung, Y, X, PHI, Stat, L, R1, R2, 0d, 0d, 0d, 0d, 0d)
        { }
        public TRSElem(char Kennung, double Y, double X, double PHI, double Stat, double L, double R1) : this(Kennung, Y, X, PHI, Stat, L, R1, 0d, 0d, 0d, 0d, 0d, 0d)
        { }
        public TRSElem(char Kennung, double Y, double X, double PHI, double Stat, double L) : this(Kennung, Y, X, PHI, Stat, L, 0d, 0d, 0d, 0d, 0d, 0d, 0d)
        { }
        /// <summary>
        /// The default key is the digit character '0', not the null character. Unlike RPTElem's NaN
        /// defaults, every number starts at zero, so an unset value here looks the same as a real
        /// zero.
        /// </summary>
        public TRSElem() : this('0', 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d, 0d)
        { }
        public TRSElem clone()
        {
            return new TRSElem(Kennung, Y, X, PHI, Stat, L, R1, R2, U1, U2, YE, XE, PHI_E);
        }
    }
}
