namespace TortaDex.StationSetup
{
    /// <summary>
    /// Stellt die Einstellungen für eine Stationierung dar.
    /// </summary>
    public class StationingParameters
    {
        /// <summary>
        /// DistLimit is set only by the five-argument constructor; elsewhere it stays 0, not NaN.
        /// </summary>
        double distLimit;
        /// <summary>
        /// SigmaHz is in mgon, as the documentation of the property states.
        /// </summary>
        double sigmaHz;
        double sigmaCentering;

        /// <summary>
        /// Height reduction uses MediumHeight, which stays NaN unless a constructor that takes it
        /// is used.
        /// </summary>
        bool useHeightReduction;
        double mediumHeight;

        /// <summary>
        /// The Gauss-Krüger reduction uses DistanceToMainMeridian, which is NaN unless the
        /// six-argument constructor is used.
        /// </summary>
        bool useGKReduktion;
        double distanceToMainMeridian;

        /// <summary>
        /// Gibt den Distanzgrenzwert in m an.
        /// </summary>
        public double DistLimit
        {
            get { return distLimit; }
            set { distLimit = value; }
        }
        /// <summary>
        /// Gibt die a-priori-Genauigkeit der Horizontalrichtungen in mgon an.
        /// </summary>
        public double SigmaHz
        {
            get { return sigmaHz; }
            set { sigmaHz = value; }
        }
        /// <summary>
        /// Gibt die Standardabweichung bezüglich des Einrichtens und Zentrierens an.
        /// </summary>
        public double SigmaCentering
        {
            get { return sigmaCentering; }
            set { sigmaCentering = value; }
        }
        /// <summary>
        /// Legt fest ob eine Höhenreduktion durchgeführt werden soll.
        /// </summary>
        public bool UseHeightReduction
        {
            get { return useHeightReduction; }
            set { useHeightReduction = value; }
        }
        /// <summary>
        /// Gibt die Mittelhöhe der Zielpunkte in m an für die Durchführung der Höhenreduktion.
        /// </summary>
        public double MediumHeight
        {
            get { return mediumHeight; }
            set { mediumHeight = value; }
        }
        /// <summary>
        /// Legt fest ob diese auf die Gausskrüger-Abbildung reduziert werden sollen.
        /// </summary>
        public bool UseGKReduktion
        {
            get { return useGKReduktion; }
            set { useGKReduktion = value; }
        }
        /// <summary>
        /// Gibt den Abstand in m des Mittelmeridianes zum Hauptmeridian an, um die Gausskrüger-Abbildung zu reproduzieren.
        /// </summary>
        public double DistanceToMainMeridian
        {
            get { return distanceToMainMeridian; }
            set { distanceToMainMeridian = value; }
        }
        /// <summary>
        /// Initialisiert die Klasse StationingParameters.
        /// </summary>
        public StationingParameters()
        {
            // The default leaves both accuracies NaN and both reductions switched off.
            this.SigmaCentering = double.NaN;
            this.SigmaHz = double.NaN;
            this.MediumHeight = double.NaN;
            this.DistanceToMainMeridian = double.NaN;            
            this.useHeightReduction = false;
            this.UseGKReduktion = false;
        }
        /// <summary>
        /// Initialisiert die Klasse mit den angegebenen Parametern.
        /// </summary>
        /// <param name="SigmaHz">a-priori-Genauigkeit der Horizontalrichtungen (in mgon)</param>
        /// <param name="SigmaCentering">Standardabweichung zum Einrichten und Zentrieren</param>
        public StationingParameters(double SigmaHz, double SigmaCentering)
        {
            this.SigmaCentering = SigmaCentering;
            this.SigmaHz = SigmaHz;
            this.MediumHeight = double.NaN;
            this.DistanceToMainMeridian = double.NaN;           
            // The private field is set directly here; it has the same effect as the property
            // setter.
            this.useHeightReduction = false;
            this.UseGKReduktion = false;
        }
        /// <summary>
        /// Initialisiert die Klasse mit den angegebenen Parametern.
        /// </summary>
        /// <param name="SigmaHz">a-priori-Genauigkeit der Horizontalrichtungen (in mgon)</param>
        /// <param name="SigmaCentering">Standardabweichung zum Einrichten und Zentrieren</param>
        /// <param name="UseHeightReduction">Legt fest ob eine Höhenreduktion durchgeführt werden soll</param>
        /// <param name="MediumHeight">Mittelhöhe der Zielpunkte in m für die Durchführung der Höhenreduktion</param>
        /// <param name="DistLimit">Distanzgrenzwert in m</param>
        public StationingParameters(double SigmaHz, double SigmaCentering, bool UseHeightReduction, double MediumHeight, double DistLimit)
        {
            this.SigmaCentering = SigmaCentering;
            this.SigmaHz = SigmaHz;
            this.MediumHeight = MediumHeight;
            this.DistanceToMainMeridian = double.NaN;           
            this.useHeightReduction = UseHeightReduction;
            this.UseGKReduktion = false;
            // This is the only constructor that sets DistLimit.
            this.DistLimit = DistLimit;
        }
        /// <summary>
        /// Iitialisiert die Klasse mit den angegebenen Parametern.
        /// </summary>
        /// <param name="SigmaHz">a-priori-Genauigkeit der Horizontalrichtungen (in mgon)</param>
        /// <param name="SigmaCentering">Standardabweichung zum Einrichten und Zentrieren</param>
        /// <param name="UseHeightReduction">Legt fest ob eine Höhenreduktion durchgeführt werden soll</param>
        /// <param name="MediumHeight">Mittelhöhe der Zielpunkte in m für die Durchführung der Höhenreduktion</param>
        public StationingParameters(double SigmaHz, double SigmaCentering, bool UseHeightReduction, double MediumHeight)
        {
            this.SigmaCentering = SigmaCentering;
            this.SigmaHz = SigmaHz;
            this.MediumHeight = MediumHeight;
            this.DistanceToMainMeridian = double.NaN;            
            this.useHeightReduction = UseHeightReduction;
            this.UseGKReduktion = false;
        }
        /// <summary>
        /// Intislisiert die Klasse mit den angegebenen Parametern.
        /// </summary>
        /// <param name="SigmaHz">a-priori-Genauigkeit der Horizontalrichtungen (in mgon)</param>
        /// <param name="SigmaCentering">Standardabweichung zum Einrichten und Zentrieren</param>
        /// <param name="UseHeightReduction">Legt fest ob eine Höhenreduktion durchgeführt werden soll</param>
        /// <param name="MediumHeight">Mittelhöhe der Zielpunkte in m für die Durchführung der Höhenreduktion</param>
        /// <param name="UseGKReduction">Legt fest ob die Gauß-Krüger-Reduktion verwendet werden soll</param>
        /// <param name="DistanceToMainMeridian">Abstand zum Hauptmeridian in m</param>
        public StationingParameters(double SigmaHz, double SigmaCentering, bool UseHeightReduction, double MediumHeight, bool UseGKReduction, double DistanceToMainMeridian)
        {
            // This constructor leaves DistLimit at 0.
            this.SigmaCentering = SigmaCentering;
            this.SigmaHz = SigmaHz;
            this.MediumHeight = MediumHeight;
            this.DistanceToMainMeridian = DistanceToMainMeridian;
            this.useHeightReduction = UseHeightReduction;
            this.UseGKReduktion = UseGKReduction;
        }
    }
}
