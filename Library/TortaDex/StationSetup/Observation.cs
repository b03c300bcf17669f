namespace TortaDex.StationSetup
{
    /// <summary>
    /// Stellt die Beobachtung an einem Punkt dar.
    /// </summary>
    public class Observation
    {
        /// <summary>
        /// Angles, distance, target height and prism value all start as NaN, which the rest of the
        /// library reads as "not measured".
        /// </summary>
        string pointNo;
        double hz;
        double v;
        double sD;
        double tH;
        double prismcorrection;

        /// <summary>
        /// Gibt die Punktnummer an.
        /// </summary>
        public string PointNo
        {
            get { return pointNo; }
            set { pointNo = value; }
        }
        /// <summary>
        /// Gibt die Horizontalrichtung des Punktes zurück.
        /// </summary>
        public double Hz
        {
            get { return hz; }
            set { hz = value; }
        }
        /// <summary>
        /// Gibt den Vertikalwinkel zurück.
        /// </summary>
        public double V
        {
            get { return v; }
            set { v = value; }
        }
        /// <summary>
        /// Gibt die schrägdistanz zum Punkt zurück.
        /// </summary>
        public double SD
        {
            get { return sD; }
            set { sD = value; }
        }
        /// <summary>
        /// Gibt die Zielhöhe für diesen Punkt zurück.
        /// </summary>
        public double TH
        {
            get { return tH; }
            set { tH = value; }
        }
        /// <summary>
        /// Gibt die angewendete Prismenkonstante zurück.
        /// </summary>
        public double Prismcorrection
        {
            get { return prismcorrection; }
            set { prismcorrection = value; }
        }
        /// <summary>
        /// Initialisiert die Klasse Observation.
        /// </summary>
        public Observation()
        {
            this.PointNo = string.Empty;
            this.Hz = double.NaN;
            this.V = double.NaN;
            this.SD = double.NaN;
            this.TH = double.NaN;
            // The prism value is left NaN unless the six-argument constructor is used.
            this.prismcorrection = double.NaN;
        }
        /// <summary>
        /// Initialisiert die Klasse Observation mit den angegebenen Werten.
        /// </summary>
        /// <param name="PointNo">Punktnummer</param>
        /// <param name="Hz">Horizontalrichtung</param>
        /// <param name="V">Vertikalwinkel</param>
        /// <param name="SD">Schrägdistanz</param>
        /// <param name="TH">Zielhöhe</param>
        public Observation(string PointNo, double Hz, double V, double SD, double TH)
        {
            // Values are stored as given; no range or unit check is made here.
            this.PointNo = PointNo;
            this.Hz = Hz;
            this.V = V;
            this.SD = SD;
            this.TH = TH;
            // This overload has no prism value, so it stays NaN.
            this.prismcorrection = double.NaN;
        }
        /// <summary>
        /// Initialisiert die Klasse Observation mit den angegebenen Werten.
        /// </summary>
        /// <param name="PointNo">Punktnummer</param>
        /// <param name="Hz">Horizontalrichtung</param>
        /// <param name="V">Vertikalwinkel</param>
        /// <param name="SD">Schrägdistanz</param>
        /// <param name="TH">Zielhöhe</param>
        /// <param name="Prismencorr">Prismakonstante</param>
        public Observation(string PointNo, double Hz, double V, double SD, double TH, double Prismencorr)
        {
            this.PointNo = PointNo;
            this.Hz = Hz;
            this.V = V;
            this.SD = SD;
            this.TH = TH;
            this.prismcorrection = Prismencorr;
        }
    }
}
