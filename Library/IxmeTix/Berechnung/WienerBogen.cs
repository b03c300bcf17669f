/*
 * Computes one transition segment between two radii as a function of the station along it: radius,
 * bearing change, plane coordinates and cant with left and right lift values. The constructor
 * stores the parameters and derives the start and end curvatures and a 17-entry coefficient table
 * once. CalculateRadius and CalculateBearing evaluate that table as polynomials in t =
 * Station/Laenge. CalculatePoint integrates it through Romberg_WienerBogen and adds the start
 * coordinates. CalculateCant ignores the table and reads the stored radii, cants, length and
 * BasisUE directly. Stations run from 0 at the start to Laenge at the end.
 */
using System;

namespace IxmeTix.Berechnung
{
    internal class WienerBogen
    {
        /// <summary>
        /// Result of CalculatePoint: dX and dY are offsets from the start point, X and Y add
        /// RWAnfang and HWAnfang, and dt is the bearing change without RiWIAnfang.
        /// </summary>
        internal struct PointDefinition
        {
            public double X;
            public double Y;
            public double dX;
            public double dY;
            public double hyp;
            public double dt;
        }
        /// <summary>
        /// Result of CalculateCant; all three values are returned as magnitudes, so their signs are
        /// lost.
        /// </summary>
        internal struct CantDefinition
        {
            public double Cant;
            public double Hebewert_links;
            public double Hebewert_rechts;
        }

        #region Parameter des elliptischen Übergangsbogen

        private const double RombergWBAbbruchKriterium = 0.000001;
        private const int MaxNumberOfIterations = 10;
        //field of variables
        private double RA;
        private double uEAnfang;
        private double RE;
        private double uEEnde;
        private double L;
        private double rWAnfang;
        private double hWAnfang;
        private double h;
        private double s;
        private double nullStation;
        private double riWIAnfang;
        /// <summary>
        /// Entries 1 to 6 hold the curvature polynomial and 11 to 16 its integral for the bearing.
        /// Entry 0 is the total curvature change times the length, and 7 to 10 are intermediates.
        /// </summary>
        private double[] K;
        private double KH1;
        private double KH2;
        private double PSI1;
        private double PSI2;
        private double deltaPSI;
        #endregion
        internal WienerBogen(double RadiusAnfang, double UEAnfang, double RadiusEnde, double UEEnde, double Laenge,
            double RWAnfang, double HWAnfang, double BasisUE, double Trassierungshoehe, double Nullstation, double RiWIAnfang)
        {
            K = new double[17];
            this.RadiusAnfang = RadiusAnfang;
            this.UEAnfang = UEAnfang;
            this.RadiusEnde = RadiusEnde;
            this.UEEnde = UEEnde;
            this.Laenge = Laenge;
            this.RWAnfang = RWAnfang;
            this.HWAnfang = HWAnfang;
            this.BasisUE = BasisUE;
            this.Trassierungshoehe = Trassierungshoehe;
            NullStation = Nullstation;
            this.RiWIAnfang = RiWIAnfang;
            // A radius of 0 marks a straight: 1/0 gives infinity, which is reset to curvature 0,
            // and its sign of 0 also zeroes PSI below.
            KH1 = 1.0 / RadiusAnfang;
            KH2 = 1.0 / RadiusEnde;
            if (double.IsInfinity(KH1))
                KH1 = 0.0;
            if (double.IsInfinity(KH2))
                KH2 = 0.0;
            double DeltaKH = KH2 - KH1;
            PSI1 = UEAnfang / 1.5 * Math.Sign(RadiusAnfang);
            PSI2 = UEEnde / 1.5 * Math.Sign(RadiusEnde);
            if (double.IsInfinity(PSI1))
                PSI1 = 0.0;
            if (double.IsInfinity(PSI2))
                PSI2 = 0.0;
            deltaPSI = PSI2 - PSI1;
            // At t = 1 the curvature terms K[1] to K[6] sum to K[0] and the bearing terms K[11] to
            // K[16] sum to 0.5·K[0]. Every K[10] part cancels, so the curve runs from KH1 to KH2
            // and turns by Laenge·(KH1+KH2)/2 whatever the cants are.
            K[0] = DeltaKH * Laenge;
            // Only through this term do Trassierungshoehe and the cant change enter the curvature;
            // it is 0 when both ends have the same PSI.
            K[10] = Trassierungshoehe * deltaPSI / Laenge * 10.0;

            K[7] = 7.0 * (K[0] - 6.0 * K[10]);
            K[8] = 14.0 * (-1.0 * K[0] + K[10]);
            K[9] = 10.0 * K[0];

            K[1] = -42.0 * K[10];
            K[2] = -4.0 * K[1];
            K[3] = 5.0 * K[7];
            K[4] = 6.0 * K[8];
            K[5] = 7.0 * K[9];
            K[6] = -2.0 * K[9];

            // Each bearing coefficient is the matching curvature coefficient divided by its raised
            // power. For example, K[11] = K[1]/3 and K[16] = K[6]/8, so CalculateBearing is the
            // integral of the curvature.
            K[11] = -14.0 * K[10];
            K[12] = -3.0 * K[11];
            K[13] = K[7];
            K[14] = K[8];
            K[15] = K[9];
            K[16] = -2.5 * K[0];
        }
        #region Properties
        /// <summary>
        /// Setters only store the value; KH1, KH2, PSI1, PSI2 and K are not recomputed. Radius,
        /// bearing and point therefore keep the constructor values, while CalculateCant picks up
        /// changed values.
        /// </summary>
        public double RadiusAnfang
        {
            get { return RA; }
            set { RA = value; }
        }
        public double UEAnfang
        {
            get { return uEAnfang; }
            set { uEAnfang = value; }
        }
        public double RadiusEnde
        {
            get { return RE; }
            set { RE = value; }
        }
        public double UEEnde
        {
            get { return uEEnde; }
            set { uEEnde = value; }
        }
        public double Laenge
        {
            get { return L; }
            set { L = value; }
        }
        public double RWAnfang
        {
            get { return rWAnfang; }
            set { rWAnfang = value; }
        }
        public double HWAnfang
        {
            get { return hWAnfang; }
            set { hWAnfang = value; }
        }
        public double Trassierungshoehe
        {
            get { return h; }
            set { h = value; }
        }
        public double BasisUE
        {
            get { return s; }
            set { s = value; }
        }
        public double NullStation
        {
            get { return nullStation; }
            set { nullStation = value; }
        }
        public double RiWIAnfang
        {
            get { return riWIAnfang; }
            set { riWIAnfang = value; }
        }
        #endregion

        /// <summary>
        /// Blends the signed cant from UE1 at station 0 to UE2 at Laenge through s·sin of weighted
        /// arcsines, then assigns it to a side by the turn directions at both ends.
        /// </summary>
        internal CantDefinition CalculateCant(double Station)
        {
            CantDefinition retVal = new CantDefinition();
            double beta = double.NaN;
            double Station2 = Station;
            double UE1 = Math.Sign(RA) * Math.Abs(UEAnfang);
            double UE2 = Math.Sign(RE) * Math.Abs(UEEnde);

            // The weight 35t^4 - 84t^5 + 70t^6 - 20t^7, with t = Station/L, is 0 at the start, 1
            // at the end and 0.5 at t = 0.5. An |UE| above s makes Math.Asin, and so the cant,
            // NaN.
            retVal.Cant = s * Math.Sin((((35 * Math.Pow(Station2, 4)) / (Math.Pow(L, 4))) - ((84 * Math.Pow(Station2, 5)) / (Math.Pow(L, 5))) + ((70 * Math.Pow(Station2, 6)) / (Math.Pow(L, 6))) - ((20 * Math.Pow(Station2, 7)) / (Math.Pow(L, 7)))) * (Math.Asin(UE2 / s) - Math.Asin(UE1 / s)) + Math.Asin(UE1 / s));

            // beta weights the start cant alone; left is what remains of UE1 and right subtracts
            // the blended cant from it, used only where the curve reverses.
            beta = s * Math.Sin((((35 * Math.Pow(Station2, 4)) / (Math.Pow(L, 4))) - ((84 * Math.Pow(Station2, 5)) / (Math.Pow(L, 5))) + ((70 * Math.Pow(Station2, 6)) / (Math.Pow(L, 6))) - ((20 * Math.Pow(Station2, 7)) / (Math.Pow(L, 7)))) * (Math.Asin(UE1 / s)));

            double left = UE1 - beta;
            double right = left - retVal.Cant;

            //G->G
            if (!double.IsNaN(RA) && (Math.Sign(RA) == 0))
            {
                //G->Linksbogen
                if (!double.IsNaN(RE) && (Math.Sign(RE) == 1))
                {
                    retVal.Hebewert_links = retVal.Cant;
                    retVal.Hebewert_rechts = 0;
                }
                //G->Rechtsbogen
                if (!double.IsNaN(RE) && (Math.Sign(RE) == -1))
                {
                    retVal.Hebewert_links = 0;
                    retVal.Hebewert_rechts = retVal.Cant;
                }
            }

            //<-
            if (!double.IsNaN(RA) && (Math.Sign(RA) == -1))
            {
                //<-G
                if (!double.IsNaN(RE) && (Math.Sign(RE) == 0))
                {
                    retVal.Hebewert_links = 0;
                    retVal.Hebewert_rechts = retVal.Cant;
                }
                //<-Linksbogen
                if (!double.IsNaN(RE) && (Math.Sign(RE) == 1))
                {
                    retVal.Hebewert_links = right;
                    retVal.Hebewert_rechts = left;
                }
                //<-Rechtsbogen
                if (!double.IsNaN(RE) && (Math.Sign(RE) == -1))
                {
                    retVal.Hebewert_links = 0;
                    retVal.Hebewert_rechts = retVal.Cant;
                }
            }

            //->
            if (!double.IsNaN(RA) && (Math.Sign(RA) == 1))
            {
                //->G
                if (!double.IsNaN(RE) && (Math.Sign(RE) == 0))
                {
                    retVal.Hebewert_links = retVal.Cant;
                    retVal.Hebewert_rechts = 0;
                }
                //->Linksbogen
                if (!double.IsNaN(RE) && (Math.Sign(RE) == 1))
                {
                    retVal.Hebewert_links = retVal.Cant;
                    retVal.Hebewert_rechts = 0;
                }
                //->Rechtsbogen
                if (!double.IsNaN(RE) && (Math.Sign(RE) == -1))
                {
                    retVal.Hebewert_links = left;
                    retVal.Hebewert_rechts = right;
                }
            }

            // Combinations not matched above, such as straight to straight, leave both lift values
            // at 0.
            retVal.Hebewert_links = Math.Abs(retVal.Hebewert_links);
            retVal.Hebewert_rechts = Math.Abs(retVal.Hebewert_rechts);
            retVal.Cant = Math.Abs(retVal.Cant);

            return retVal;
        }
        /// <summary>
        /// Returns the reciprocal of the polynomial curvature, which is RadiusAnfang at t = 0 and
        /// RadiusEnde at t = 1; zero curvature yields infinity.
        /// </summary>
        internal double CalculateRadius(double Station)
        {
            double retVal = double.NaN;

            double t = Station / Laenge;
            retVal = (KH1 + (((1 / Laenge) * (K[1] + t * (K[2] + t * (K[3] + t * (K[4] + t * (K[5] + K[6] * t)))))) * Math.Pow(t, 2)));

            retVal = 1 / retVal;
            return retVal;
        }
        /// <summary>
        /// Example: a straight start, RadiusEnde 500 and Laenge 100 give KH2 = 0.002 and a bearing
        /// change of 0.5·0.002·100 = 0.1 at the end.
        /// </summary>
        internal double CalculateBearing(double Station)
        {
            double t = Station / Laenge;
            return KH1 * Station + (K[11] + t * (K[12] + t * (K[13] + t * (K[14] + t * (K[15] + K[16] * t))))) * Math.Pow(t, 3);
        }

        /// <summary>
        /// Two fresh integrators, one per axis, share the coefficients and the tolerance and
        /// iteration cap constants. Their per-unit-length results are scaled by Laenge.
        /// </summary>
        internal PointDefinition CalculatePoint(double Station)
        {
            PointDefinition retVal = new PointDefinition();
            double bearing = CalculateBearing(Station);
            double dy = double.NaN;
            double dx = double.NaN;

            double riWIAnfang = RiWIAnfang;
            Romberg_WienerBogen rbWienerBogenY = new Romberg_WienerBogen(K, Romberg_WienerBogen.KindOfCalculationEnumeration.Y);
            Romberg_WienerBogen rbWienerBogenX = new Romberg_WienerBogen(K, Romberg_WienerBogen.KindOfCalculationEnumeration.X);

            dy = rbWienerBogenY.Romberg(riWIAnfang, KH1, Station, Laenge, RombergWBAbbruchKriterium, MaxNumberOfIterations);

            dx = rbWienerBogenX.Romberg(riWIAnfang, KH1, Station, Laenge, RombergWBAbbruchKriterium, MaxNumberOfIterations);

            retVal.dX = Laenge * dx;
            retVal.dY = Laenge * dy;
            retVal.dt = bearing;
            retVal.X = RWAnfang + Laenge * dx;
            retVal.Y = HWAnfang + Laenge * dy;

            return retVal;
        }

    }
}
