
namespace TortaDex.StationSetup
{
    /// <summary>
    /// Stellt die Verbesserungen von einem Punkt dar.
    /// </summary>
    public class Residues
    {
        /// <summary>
        /// Holds per-point residuals together with the transformed coordinates in both the global
        /// and the local system.
        /// </summary>
        string pktNr;
        double east;
        double north;
        double elevation;
        double hz;
        double v;
        double sd;
        double neweast;
        double newnorth;
        double newelevation;

        /// <summary>
        /// Local coordinates are kept apart from the global ones so both can be reported for the
        /// same point.
        /// </summary>
        double lokeast;
        double loknorth;
        double lokelevation;

        /// <summary>
        /// Gibt die Punktnummer des Punktes zurück.
        /// </summary>
        public string PktNr
        {
            get { return pktNr; }
            set { pktNr = value; }
        }
        /// <summary>
        /// Gibt die Verbesserung der Ostkoordinate zurück.
        /// </summary>
        public double dEast
        {
            get { return east; }
            set { east = value; }
        }
        /// <summary>
        /// Gibt die Verbesserung der Nordkoordinate zurück.
        /// </summary>
        public double dNorth
        {
            get { return north; }
            set { north = value; }
        }
        /// <summary>
        /// Gibt die Verbesserung der Höhe zurück.
        /// </summary>
        public double dElevation
        {
            get { return elevation; }
            set { elevation = value; }
        }
        /// <summary>
        /// Gibt die Verbesserung der Horizontalrichtung zurück.
        /// </summary>
        public double dHz
        {
            get { return hz; }
            set { hz = value; }
        }
        /// <summary>
        /// Gibt die Verbesserung des Vertikalwinkels zurück.
        /// </summary>
        public double dV
        {
            get { return v; }
            set { v = value; }
        }
        /// <summary>
        /// Gibt die Verbesserung der Schrägdistanz zurück.
        /// </summary>
        public double dSd
        {
            get { return sd; }
            set { sd = value; }
        }
        /// <summary>
        /// Gibt die Ostkoordinate im globalen Koordinatensystem zurück.
        /// </summary>
        public double NewEast
        {
            get { return neweast; }
            set { neweast = value; }
        }
        /// <summary>
        /// Gibt die Nordkoordinate im globalen Koordinatensystem zurück.
        /// </summary>
        public double NewNorth
        {
            get { return newnorth; }
            set { newnorth = value; }
        }
        /// <summary>
        /// Gibt die Höhe im globalen Koordinatensystem zurück.
        /// </summary>
        public double NewElevation
        {
            get { return newelevation; }
            set { newelevation = value; }
        }
        /// <summary>
        /// Gibtdie Ostkoordinate im lokalen Koordinatensystem zurück.
        /// </summary>
        public double LokEast
        {
            get { return lokeast; }
            set { lokeast = value; }
        }
        /// <summary>
        /// Gibt die Nordkoordinate im lokalen Koordinatensystem zurück.
        /// </summary>
        public double LokNorth
        {
            get { return loknorth; }
            set { loknorth = value; }
        }
        /// <summary>
        /// Gibt die Höhe im lokalen Koordinatensystem zurück.
        /// </summary>
        public double LokElevation
        {
            get { return lokelevation; }
            set { lokelevation = value; }
        }
        /// <summary>
        /// Initialisiert die Klasse Residues.
        /// </summary>
        public Residues()
        {
            // Every numeric value starts as NaN so that unset values are recognisable.
            this.PktNr = string.Empty;
            this.dEast = double.NaN;
            this.dNorth = double.NaN;
            this.dElevation = double.NaN;
            this.dHz = double.NaN;
            this.dV = double.NaN;
            this.dSd = double.NaN;
            this.NewEast = double.NaN;
            this.NewNorth = double.NaN;
            this.NewElevation = double.NaN;
            this.LokEast = double.NaN;
            this.LokNorth = double.NaN;
            this.LokElevation = double.NaN;
        }
        /// <summary>
        /// Initialisiert die Klasse mit den angegebenen Werten.
        /// </summary>
        /// <param name="PktNr">Punktnummer</param>
        /// <param name="dEast">Verbesserung der Ostkoordinate</param>
        /// <param name="dNorth">Verbesserung der Nordkoordinate</param>
        /// <param name="dElevation">Verbesserung der Höhe</param>
        /// <param name="dHz">Verbesserung der Horizontalrichtung</param>
        /// <param name="dV">Verbesserung des Vertikalwinkels</param>
        /// <param name="dSD">Verbesserung er Schrägdistanz</param>
        public Residues(string PktNr, double dEast, double dNorth, double dElevation, double dHz, double dV, double dSD)
        {
            // This constructor sets only the point number and the residuals; the global and local
            // coordinates keep their default values of 0, not NaN.
            this.PktNr = PktNr;
            this.dEast = dEast;
            this.dNorth = dNorth;
            this.dElevation = dElevation;
            this.dHz = dHz;
            this.dV = dV;
            this.dSd = dSD;
        }
    }
}
