namespace RenlaRex.Alignment
{
    /// <summary>
    /// Mutable record of one vertical alignment element (.lgs): radius, previous station, station,
    /// grade, height, tangent length and height at the start of the rounding.
    /// </summary>
    public class LGSElem
    {
        public double R;
        public double S0;
        public double Stat;
        public double s1;
        public double H;
        public double s2;
        public double HA;
        /// <summary>Tangent length of the rounding (held in s2).</summary>
        public double T { get => s2; set => s2 = value; }

        public LGSElem(double R, double S0, double Stat, double s1, double H, double s2, double HA)
        {
            this.R = R;
            this.S0 = S0;
            this.Stat = Stat;
            this.s1 = s1;
            this.H = H;
            this.s2 = s2;
            this.HA = HA;
        }
    }
}
