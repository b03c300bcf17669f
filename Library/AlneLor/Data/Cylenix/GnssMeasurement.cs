/*
 * Declares the abstract GNSS point measurement: chainage and lateral and height offsets,
 * geographic position, solution type, dilution-of-precision values, satellite count, epoch and
 * precisions, each with a standard deviation, plus the antenna and a timestamp. Name and the east,
 * north and elevation values come from VelreRo. One concrete Init copies another measurement and
 * another takes no standard deviations. Both forward to the single abstract Init, so a subclass
 * stores values in one place.
 */
using System;
using AlneLor.Data.Basic;

namespace AlneLor.Data.Cylenix {
    public abstract class GnssMeasurement : VelreRo {
        public abstract double Chainage { get; set; }

        public abstract double GlobalChainage { get; set; }

        public abstract double DeltaHeight { get; set; }

        public abstract double DeltaLateral { get; set; }

        public abstract double Longitude { get; set; }

        public abstract double Latitude { get; set; }

        public abstract double EllipsoidHeight { get; set; }

        public abstract GNSS_SolutionType SolutionType { get; set; }

        public abstract double HDOP { get; set; }

        public abstract double PDOP { get; set; }

        public abstract double VDOP { get; set; }

        public abstract double GDOP { get; set; }

        /// <summary>
        /// Epoch and SatelliteCount are adjacent int parameters of Init, so swapping them compiles
        /// silently.
        /// </summary>
        public abstract int Epoch { get; set; }

        // Raw precisions
        public abstract double HorizontalPrecision { get; set; }

        public abstract double VerticalPrecision { get; set; }

        public abstract double East_StdDef { get; set; }
        
        public abstract double North_StdDef { get; set; }

        public abstract double Elevation_StdDef { get; set; }

        public abstract double Longitude_StdDef { get; set; }

        public abstract double Latitude_StdDef { get; set; }

        public abstract double EllipsoidHeight_StdDef { get; set; }

        public abstract double HDOP_StdDef { get; set; }

        public abstract double PDOP_StdDef { get; set; }

        public abstract double VDOP_StdDef { get; set; }

        public abstract double GDOP_StdDef { get; set; }

        // Calculated precisions
        public abstract double HorizontalPrecision_StdDef { get; set; }

        public abstract double VerticalPrecision_StdDef { get; set; }

        public abstract int SatelliteCount { get; set; }
        
        public abstract GnssAntenna Antenna { get; set; }

        public abstract DateTime Timestamp { get; set; }

        public abstract void Delete();

        /// <summary>
        /// Single abstract initializer. Its positional order differs from the property order in
        /// three places: dLateral comes before dHeight, latitude before longitude, and the DOPs run
        /// hdop, vdop, pdop, gdop. The standard-deviation group repeats the
        /// latitude-before-longitude and hdop, vdop, pdop order. All of these are doubles, so a
        /// swap compiles and stores the wrong value.
        /// </summary>
        public abstract void Init(string name, double east, double north, double elevation,
                                double chainage, double globalChainage,
                                double dLateral, double dHeight, double latitude, double longitude, double ellisoidHeight,
                                GNSS_SolutionType solutionType,
                                double hdop, double vdop, double pdop, double gdop,
                                int epoch, int satelliteCount,
                                double horizontalPrecision, double verticalPrecision,

                                double eastStdDef, double northStdDef, double elevationStdDef,
                                double latitudeStdDef, double longitudeStdDef, double ellisoidHeightStdDef,
                                double hdopStdDef, double vdopStdDef, double pdopStdDef, double gdopStdDef,
                                double horizontalPrecisionStdDef, double verticalPrecisionStdDef,

                                GnssAntenna antenna,
                                DateTime timestamp);

        /// <summary>
        /// Copies every value declared here, plus Name and the VelreRo coordinates, from another
        /// measurement by passing each property in Init's order. The source must not be null, and
        /// its Antenna reference is passed on as is.
        /// </summary>
        public void Init(GnssMeasurement gnssMeasurement) {
            this.Init(gnssMeasurement.Name, gnssMeasurement.East, gnssMeasurement.North, gnssMeasurement.Elevation,
                      gnssMeasurement.Chainage,
                      gnssMeasurement.GlobalChainage, gnssMeasurement.DeltaLateral, gnssMeasurement.DeltaHeight,
                      gnssMeasurement.Latitude, gnssMeasurement.Longitude, gnssMeasurement.EllipsoidHeight, gnssMeasurement.SolutionType,
                      gnssMeasurement.HDOP, gnssMeasurement.VDOP, gnssMeasurement.PDOP, gnssMeasurement.GDOP,
                      gnssMeasurement.Epoch, gnssMeasurement.SatelliteCount, gnssMeasurement.HorizontalPrecision, gnssMeasurement.VerticalPrecision,

                      gnssMeasurement.East_StdDef, gnssMeasurement.North_StdDef, gnssMeasurement.Elevation_StdDef,
                      gnssMeasurement.Latitude_StdDef, gnssMeasurement.Longitude_StdDef, gnssMeasurement.EllipsoidHeight_StdDef,
                      gnssMeasurement.HDOP_StdDef, gnssMeasurement.VDOP_StdDef, gnssMeasurement.PDOP_StdDef, gnssMeasurement.GDOP_StdDef,
                      gnssMeasurement.HorizontalPrecision_StdDef, gnssMeasurement.VerticalPrecision_StdDef,

                      gnssMeasurement.Antenna,
                      gnssMeasurement.Timestamp);
        }

        /// <summary>
        /// Initializer for measurements without standard deviations: it takes the raw values and
        /// fills all twelve _StdDef parameters with zero.
        /// </summary>
        public void Init(string name, double east, double north, double elevation,
                                double chainage, double globalChainage,
                                double dLateral, double dHeight, double latitude, double longitude, double ellisoidHeight,
                                GNSS_SolutionType solutionType,
                                double hdop, double vdop, double pdop, double gdop,
                                int epoch, int satelliteCount,
                                double horizontalPrecision, double verticalPrecision,

                                GnssAntenna antenna, 
                                DateTime timestamp) {

            // One shared zero fills the twelve standard-deviation slots below, laid out in groups
            // of 3, 3, 4 and 2 to match the abstract Init.
            double val = 0;

            this.Init(name, east, north, elevation,
                      chainage,
                      globalChainage, dLateral, dHeight,
                      latitude, longitude, ellisoidHeight, solutionType,
                      hdop, vdop, pdop, gdop,
                      epoch, satelliteCount, horizontalPrecision, verticalPrecision,

                      val, val, val,
                      val, val, val,
                      val, val, val, val,
                      val, val,
                                        
                      antenna,
                      timestamp);
        }

    }
}
