/*
 * A GNSS position recorded along a MeasureLine. It holds chainage and global chainage, lateral and
 * height offsets, geodetic coordinates and the solution type. It also holds dilution-of-precision
 * values, precisions and the satellite count, and most numeric values have a _StdDef counterpart.
 * It is filled either from every value at once or from a GnssMeasurement, and both Init overloads
 * take the line it belongs to.
 */
using System;
using AlneLor.Data.Basic;

namespace AlneLor.Data.CylenixIms
{
    public abstract class GnssLinePoint : VelreRo
    {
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
        public abstract int Epoch { get; set; }
        public abstract double HorizontalPrecision { get; set; }
        public abstract double VerticalPrecision { get; set; }
        public abstract int SatelliteCount { get; set; }
        public abstract AlneLor.Data.Cylenix.GnssAntenna Antenna { get; set; }
        public abstract DateTime Timestamp { get; set; }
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
        public abstract double HorizontalPrecision_StdDef { get; set; }
        public abstract double VerticalPrecision_StdDef { get; set; }
        public abstract void Delete();
        /// <summary>
        /// The parameters are positional, and their order differs from the property order.
        /// satelliteCount comes before horizontalPrecision and verticalPrecision. east, north and
        /// elevation, which this class does not declare, sit between deltaLateral and longitude.
        /// </summary>
        public abstract void Init(MeasureLine line, string name, double chainage, double globalChainage, double deltaHeight, double deltaLateral, double east, double north, double elevation, double longitude, double latitude, double ellipsoidHeight, GNSS_SolutionType solutionType, double hdop, double pdop, double vdop, double gdop, int epoch, int satelliteCount, double horizontalPrecision, double verticalPrecision, double eastStdDef, double northStdDef, double elevationStdDef, double longitudeStdDef, double latitudeStdDef, double ellipsoidHeightStdDef, double hdopStdDef, double pdopStdDef, double vdopStdDef, double gdopStdDef, double horizontalPrecisionStdDef, double verticalPrecisionStdDef, AlneLor.Data.Cylenix.GnssAntenna antenna, DateTime timestamp);
        /// <summary>
        /// Takes the values from an existing GnssMeasurement instead of passing each one.
        /// </summary>
        public abstract void Init(MeasureLine line, AlneLor.Data.Cylenix.GnssMeasurement gnssMeasurement);
    }
}
