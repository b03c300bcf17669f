namespace Brimeto.Rw.Core.Track.Factory
{
    /// <summary>
    /// This class represents a data point containing all relevant design information.
    /// Such as easting, northing, elevation, inclination, gauge,
    /// height reference rail, position reference rail, local chainage,
    /// cant offset (used to calculate a reference rail position).
    /// </summary>
    /// <seealso cref="Track.Factory.TrackDataPoint" />
    public class TrackDesignDataPoint : TrackDataPoint
    {
        /// <summary>
        /// Both values are set only in the constructor; the private setters mean no code outside
        /// this class can change them afterwards.
        /// </summary>
        private double localChainage;
        private double cantOffset;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrackDesignDataPoint"/> class.
        /// </summary>
        /// <param name="easting">The easting.</param>
        /// <param name="northing">The northing.</param>
        /// <param name="elevation">The elevation.</param>
        /// <param name="inclination">The inclination.</param>
        /// <param name="gauge">The gauge.</param>
        /// <param name="heightReferenceRail">The height reference rail.</param>
        /// <param name="positionReferenceRail">The position reference rail.</param>
        /// <param name="localChainage">The local chainage.</param>
        /// <param name="cantOffset">The cant offset.</param>
        public TrackDesignDataPoint(double easting, double northing, double elevation, double inclination, double gauge, Side heightReferenceRail, Side positionReferenceRail, double localChainage, double cantOffset) 
            : base(easting, northing, elevation, inclination, gauge, heightReferenceRail, positionReferenceRail)
        {
            // Stored as given with no range check, so a negative, zero or NaN chainage or cant
            // offset is kept unchanged.
            LocalChainage = localChainage;
            CantOffset = cantOffset;
        }

        /// <summary>
        /// Gets the local chainage.
        /// </summary>
        /// <value>
        /// The local chainage.
        /// </value>
        public double LocalChainage
        {
            get { return localChainage; }
            private set { localChainage = value; }
        }

        /// <summary>
        /// Gets the cant offset.
        /// </summary>
        /// <value>
        /// The cant offset.
        /// </value>
        public double CantOffset
        {
            get { return cantOffset; }
            private set { cantOffset = value; }
        }
    }
}
