using AlneLor.Data.Basic;

namespace AlneLor.Data.CylenixRec {
    /// <summary>
    /// A profiler point scanned by a profiler and belonging to a measurement line
    /// </summary>
    public abstract class ScanPoint : VelreRo {

        // Angles and distances
        protected double m_HorCircle;
        /// <summary>
        /// The raw polar observation. The angles are in radians, as the property comments state.
        /// </summary>
        protected double m_VertCircle;
        protected double m_EdmDist;

        /// <summary>
        /// Local coordinates and offsets that are derived from the raw observation.
        /// </summary>
        protected double m_LocalEast;
        protected double m_LocalNorth;
        protected double m_LocalElevation;
        protected double m_DeltaLateral;
        protected double m_DeltaElevation;
        /// <summary>
        /// The second Init overload names this value deltaCamber.
        /// </summary>
        protected double m_DeltaCant;

        /// <summary>
        /// Returns or sets the horizontal circle in radians
        /// </summary>
        public abstract double HorCircle { get; set; }

        /// <summary>
        /// Returns or sets the vertical circle in radians
        /// </summary>
        public abstract double VerCircle { get; set; }

        /// <summary>
        /// Returns or sets the distance of the point
        /// </summary>
        public abstract double EdmDist { get; set; }


        /// <summary>
        /// Gets or sets east-coordinate of this point
        /// </summary>
        public abstract double LocalEast { get; set; }

        /// <summary>
        /// Gets or sets north-coordinate of this point
        /// </summary>
        public abstract double LocalNorth { get; set; }

        /// <summary>
        /// Gets or sets elevation
        /// </summary>
        public abstract double LocalElevation { get; set; }

        /// <summary>
        /// Gets or sets delta lateral
        /// </summary>
        public abstract double DeltaLateral { get; set; }

        /// <summary>
        /// Gets or sets delta elevation
        /// </summary>
        public abstract double DeltaElevation { get; set; }

        /// <summary>
        /// Gets or sets delta cant
        /// </summary>
        public abstract double DeltaCant { get; set; }


        /// <summary>
        /// Initializes this scan point
        /// </summary>
        public abstract void Init(Scan scan, string name, double east, double north, double elevation, double edmDistance, double horCircle, double vertCircle);

        /// <summary>
        /// Initializes this scan point
        /// </summary>
        public abstract void Init(Scan scan, string name, double east, double north, double elevation, double edmDistance, double horCircle, double vertCircle
             , double localEast, double localNorth, double localElevation, double deltaLateral, double deltaElevation, double deltaCamber);
        
    }
}
