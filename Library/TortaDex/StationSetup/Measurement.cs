namespace TortaDex.StationSetup
{
    /// <summary>
    /// Stellt eine einzelne Messung dar. Diese beinhaltet neben den Messwerten auch die bekannten Koordinaten des Punktes.
    /// </summary>
    public class Measurement
    {
        /// <summary>
        /// A measurement pairs the observed values with the known control coordinates; the use
        /// flags decide which parts enter the calculation.
        /// </summary>
        Observation observation;
        Point point;
        bool useDirections;
        bool useDistances;
        bool useElevation;


        /// <summary>
        /// Gibt die Liste der für die Berechnung verwendeten Messwerte zurück.
        /// </summary>
        public Observation Observation
        {
            get { return observation; }
            set { observation = value; }
        }
        /// <summary>
        /// Gibt alle bekannten Koordinaten des Punktes zurück.
        /// </summary>
        public Point Point
        {
            get { return point; }
            set { point = value; }
        }
        /// <summary>
        /// Legt fest, ob Richtungen für die Berechnung verwendet werden.
        /// </summary>
        public bool UseDirections
        {
            get { return useDirections; }
            set { useDirections = value; }
        }
        /// <summary>
        /// Legt fest, ob Distanzen für die Berechnung verwendet werden.
        /// </summary>
        public bool UseDistances
        {
            get { return useDistances; }
            set { useDistances = value; }
        }
        /// <summary>
        /// Legt fest, ob die gemessene Höhe für die Höhentransformation verwendet wird.
        /// </summary>
        public bool UseElevation
        {
            get { return useElevation; }
            set { useElevation = value; }
        }
        /// <summary>
        /// Initialisiert die Klasse Measurement.
        /// </summary>
        public Measurement()
        {
            // The default instance holds NaN values and all flags off, so it passes any
            // consistency rule that depends on the flags.
            this.Observation = new Observation();
            this.Point = new Point();
            this.UseDirections = false;
            this.UseDistances = false;
            this.UseElevation = false;
        }

        /// <summary>
        /// Initialisiert die Klasse Measurement mit den angegebenen Werten.
        /// </summary>
        /// <param name="Observation"> Gemessenen Werte </param>
        /// <param name="Point"> Bekannte Koordinaten des Punktes </param>
        /// <param name="UseDirections"> Gibt an, ob im Berechnungsmodel auch Richtungen verwendet werden sollen. </param>
        /// <param name="UseDistances"> Gibt an, ob im Berechnungsmodel auch Distanzen verwendet werden sollen. </param>
        /// <param name="UseElevation"> Gibt an, ob zur Höhentransformation das Messelement Höhe verwendet werden soll. </param>
        public Measurement(Observation Observation, Point Point, bool UseDirections, bool UseDistances, bool UseElevation)
        {            
            // Fields are assigned before the checks, so the object is fully set up even when the
            // constructor throws afterwards.
            this.Observation = Observation;
            this.Point = Point;
            this.UseDirections = UseDirections;
            this.UseDistances = UseDistances;
            this.UseElevation = UseElevation;
            int ConsitencyError = 0;
            // The checks run in order and stop at the first failure; each one ties a use flag to
            // the values it needs.
            if (double.IsNaN(Point.Elevation) & useElevation == true)
            {
                ConsitencyError = 1;
            }
            if (ConsitencyError < 1)
            {
                // A missing east or north coordinate is only an error when distances or elevation
                // are used; directions alone are not checked against the coordinates.
                if (double.IsNaN(point.East) || double.IsNaN(point.North))
                {
                    if (useElevation == true || UseDistances == true)
                    {
                        ConsitencyError = 1;
                    }
                }
            }            
            if (ConsitencyError < 1)
            {
                if (double.IsNaN(Observation.Hz) & UseDirections == true)
                {
                    ConsitencyError = 1;
                }
            }
            if (ConsitencyError < 1)
            {
                if (double.IsNaN(Observation.V) & useElevation == true)
                {
                    ConsitencyError = 1;
                }
            }
            if (ConsitencyError < 1)
            {
                if (double.IsNaN(Observation.SD) & useDistances == true)
                {
                    ConsitencyError = 1;
                }
            }
            // Every consistency failure reports the same code 1001, so the caller cannot tell
            // which value was missing.
            if (ConsitencyError > 0)
            {
                throw new StationSetup_Exception("Used parameters of measurement are corrupt!", 1001);
            }
        }
    }
}
