namespace TortaDex.StationSetup
{
    /// <summary>
    /// legt das angewandte Berechnungsmodell fest.
    /// </summary>
    public enum StationingMode
    {
        /// <summary>
        /// Values without scale fix the scale at 1; values with scale also estimate the scale
        /// factor.
        /// </summary>
        NOT_DEFINED = 0,   //noch nicht definiert 
        HELMERT_WITHOUT_SCALE = 1,  // starre Helmerttransformation
        HELMERT_WITH_SCALE = 2,     // starre Helmerttransformation mit Maszahländerung
        SINGLE_POINT_ADJUSTMENT_WITHOUT_SCALE = 3,  // Einzelpunkt-Einschaltung
        SINGLE_POINT_ADJUSTMENT_WITH_SCALE = 4,     // Einzelpunkt-Einschaltung mit Maszahländerung
        STATION_SUMMRY_WITHOUT_SCALE = 5, // Verringerte Ausgleichung - Standpunktzusammenfassung
        STATION_SUMMRY_WITH_SCALE = 6  // Verringerte Ausgleichung - Standpunktzusammenfassung mit Maßzahländerung
    }
    /// <summary>
    /// Stellt das Ergebnis einer Stationierung dar.
    /// </summary>
    public class StationResult
    {
        /// <summary>
        /// Holds the result of a station calculation together with the measurement and residual
        /// lists it was computed from.
        /// </summary>
        MeasurementList measurementList;
        ResiduesList residuesList;
        Point stationPoint;
        double orientation;
        double scale;
        double meanPointError;
        double standardDeviationEast;
        double standardDeviationNorth;
        /// <summary>
        /// The Wolf figures are a second set of accuracy values kept beside the standard ones.
        /// </summary>
        double meanPointError_Wolf;
        double standardDeviationEast_Wolf;
        double standardDeviationNorth_Wolf;
        double standardDeviationElevation_Wolf;
        double standardDeviationElevation;
        double standardDeviationOrientation;
        double standardDeviationScale;
        StationingMode mode;

        /// <summary>
        /// Gibt die Messliste zurück, die für die Berechnung verwendet wird.
        /// </summary>
        public MeasurementList MeasurementList
        {
            get { return measurementList; }
            set { measurementList = value; }
        }
        /// <summary>
        /// Gibt Residuenliste zurück.
        /// </summary>
        public ResiduesList ResiduesList
        {
            get { return residuesList; }
            set { residuesList = value; }
        }
        /// <summary>
        /// Gibt die Koordinaten des Standpunktes zurück.
        /// </summary>
        public Point StationPoint
        {
            get { return stationPoint; }
            set { stationPoint = value; }
        }
        /// <summary>
        /// Gibt die Orientierung zurück.
        /// </summary>
        public double Orientation
        {
            get { return orientation; }
            set { orientation = value; }
        }
        /// <summary>
        /// Gibt den Maszahlfaktor zurück.
        /// </summary>
        public double Scale
        {
            get { return scale; }
            set { scale = value; }
        }
        /// <summary>
        /// Gibt den mittleren Punktfehler zurück.
        /// </summary>
        public double MeanPointError
        {
            get { return meanPointError; }
            set { meanPointError = value; }
        }
        /// <summary>
        /// Gibt die mittlere Standardabweichung der Ostkoordinate zurück.
        /// </summary>
        public double StandardDeviationEast
        {
            get { return standardDeviationEast; }
            set { standardDeviationEast = value; }
        }
        /// <summary>
        /// Gibt die mittlere Standardabweichung der Nordkoordinate zurück.
        /// </summary>
        public double StandardDeviationNorth
        {
            get { return standardDeviationNorth; }
            set { standardDeviationNorth = value; }
        }
        /// <summary>
        /// Gibt den mittleren Punktfehler nach Wolf zurück.
        /// </summary>
        public double MeanPointError_Wolf
        {
            get { return meanPointError_Wolf; }
            set { meanPointError_Wolf = value; }
        }
        /// <summary>
        /// Gibt die mittlere Standardabweichung nach Wolf der Ostkoordinate zurück.
        /// </summary>
        public double StandardDeviationEast_Wolf
        {
            get { return standardDeviationEast_Wolf; }
            set { standardDeviationEast_Wolf = value; }
        }
        /// <summary>
        /// Gibt die mittlere Standardabweichung nach Wolf der Nordkoordinate zurück.
        /// </summary>
        public double StandardDeviationNorth_Wolf
        {
            get { return standardDeviationNorth_Wolf; }
            set { standardDeviationNorth_Wolf = value; }
        }
        /// <summary>
        /// Gibt die mittlere Standardabweichung nach Wolf der Höhe zurück.
        /// </summary>
        public double StandardDeviationElevation_Wolf
        {
            get { return standardDeviationElevation_Wolf; }
            set { standardDeviationElevation_Wolf = value; }
        }        
        /// <summary>
        /// Gibt die mittlere Standardabweichung der Höhe zurück.
        /// </summary>
        public double StandardDeviationElevation
        {
            get { return standardDeviationElevation; }
            set { standardDeviationElevation = value; }
        }
        /// <summary>
        /// Gibt die mittlere Standardabweichung der Orientierung zurück.
        /// </summary>
        public double StandardDeviationOrientation
        {
            get { return standardDeviationOrientation; }
            set { standardDeviationOrientation = value; }
        }
        /// <summary>
        /// Gibt die mittlere Standardabweichung des Maszahlfaktors zurück.
        /// </summary>
        public double StandardDeviationScale
        {
            get { return standardDeviationScale; }
            set { standardDeviationScale = value; }
        }
        /// <summary>
        /// Gibt das verwendete Berechnungsmodell an.
        /// </summary>
        public StationingMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        /// <summary>
        /// Initialisiert die Klasse StationResult.
        /// </summary>
        public StationResult()
        {
            // Default lists and point are empty, not null, so callers can enumerate them right
            // away.
            this.MeasurementList = new MeasurementList();
            this.ResiduesList = new ResiduesList();
            this.StationPoint = new Point();
            this.Orientation = double.NaN;
            this.Scale = double.NaN;
            this.MeanPointError = double.NaN;
            this.StandardDeviationEast = double.NaN;
            this.StandardDeviationNorth = double.NaN;
            this.StandardDeviationElevation = double.NaN;
            this.StandardDeviationOrientation = double.NaN;
            this.StandardDeviationScale = double.NaN;
            // The elevation Wolf value is not set here, so it stays 0 rather than NaN.
            this.MeanPointError_Wolf = double.NaN;
            this.StandardDeviationEast_Wolf = double.NaN;
            this.StandardDeviationNorth_Wolf = double.NaN;
            // NOT_DEFINED marks a result that has not been computed yet.
            this.Mode = StationingMode.NOT_DEFINED;
        }
        /// <summary>
        /// Initialisiert die Klasse mit den angegebenen Werten.
        /// </summary>
        /// <param name="MeasurementList">Messliste</param>
        /// <param name="ResiduesList">Residuenliste</param>
        /// <param name="StationPoint">Standpunkt</param>
        /// <param name="Orientation">Orientierung</param>
        /// <param name="Scale">Maszahlfaktor</param>
        /// <param name="MeanPointError">Mittlerer Punktfehler</param>
        /// <param name="StandardDeviationEast">Mittlere Standardabweichung der Ostkoordinate</param>
        /// <param name="StandardDeviationNorth">mittlere Standardabweichung der Nordkoordinate</param>
        /// <param name="StandardDeviationElevation">Mittlere Standardabweichung der Höhe</param>
        /// <param name="StandarddeviationOrientation">Mittlere Standardabweichung der Orientierung</param>
        /// <param name="StandarddeviationScale">Mittlere Standardabweichung des Maszahlfaktors</param>
        /// <param name="Mode">Berechnungsmodell</param>
        public StationResult(MeasurementList MeasurementList, ResiduesList ResiduesList, Point StationPoint,
                             double Orientation, double Scale, double MeanPointError, double StandardDeviationEast,
                             double StandardDeviationNorth, double StandardDeviationElevation,
                             double StandarddeviationOrientation, double StandarddeviationScale, StationingMode Mode)
        {
            // The lists and point are stored as references; later changes to them by the caller
            // show in this result.
            this.MeasurementList = MeasurementList;
            this.ResiduesList = ResiduesList;
            this.StationPoint = StationPoint;
            this.Orientation = Orientation;
            this.Scale = Scale;
            this.MeanPointError = MeanPointError;
            this.StandardDeviationEast = StandardDeviationEast;
            this.StandardDeviationNorth = StandardDeviationNorth;
            this.StandardDeviationElevation = StandardDeviationElevation;
            // This constructor leaves all Wolf values at 0.
            this.StandardDeviationOrientation = StandarddeviationOrientation;
            this.StandardDeviationScale = StandarddeviationScale;
            this.Mode = Mode;
        }
    }
}
