using System;

using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    /// <summary>
    /// Abstract GNSS point measurement. The receiver values and their standard deviations are set
    /// together through one of the Init overloads below.
    /// </summary>
    public abstract class GnssPointMeasurement : PointMeasurement
    {
        #region Properties
        /// <summary>
        /// Chainage along the alignment. GlobalChainage is a separate value and is copied
        /// separately by Init.
        /// </summary>
        public abstract double Chainage { get; set; }

        public abstract double GlobalChainage { get; set; }

        /// <summary>
        /// Height offset from the alignment. In the abstract Init it is passed after dLateral, so
        /// when calling by position the order is lateral first, then height.
        /// </summary>
        public abstract double DeltaHeight { get; set; }

        public abstract double DeltaLateral { get; set; }

        /// <summary>
        /// Längengrad im WGS84-Datum in °.
        /// </summary>
        public abstract double Longitude { get; set; }

        /// <summary>
        /// Breitengrad im WGS84-Datum in °.
        /// </summary>
        public abstract double Latitude { get; set; }

        /// <summary>
        /// Ellipsoidische Höhe im WGS84-Datum in m.
        /// </summary>
        public abstract double EllipsoidHeight { get; set; }

        /// <summary>
        /// Typ der GNSS-Lösung (enum GNSS_SolutionType).
        /// </summary>
        public abstract GNSS_SolutionType SolutionType { get; set; }

        /// <summary>
        /// HDOP-Wert ("Horizontal Dilution of Precision"), gibt die Güte (Verteilung) der Satelliten bezüglich des Empfängers in der xy-Ebene an.
        /// </summary>
        public abstract double HDOP { get; set; }

        /// <summary>
        /// PDOP-Wert ("Positioning Dilution of Precision"), gibt die 3-dim Güte (Verteilung) der Satelliten bezüglich des Empfängers an.
        /// </summary>
        public abstract double PDOP { get; set; }

        /// <summary>
        /// VDOP-Wert ("Vertical Dilution of Precision") gibt die Güte (Verteilung) der Satelliten bezüglich des Empfängers in vertikaler Richtung an.
        /// </summary>
        public abstract double VDOP { get; set; }

        /// <summary>
        /// GDOP-Wert ("Geometrical Dilution of Precision"), gibt die 4-dim Güte (Verteilung) der Satelliten bezüglich des Empfängers an
        /// (Lagenfehler, Höhenfehler und zusaötzlicher einheitlicher Fehler bzgl. Empfangsuhr).
        /// </summary>
        public abstract double GDOP { get; set; }

        /// <summary>
        /// GNSS-Zeit in 1000-stel Sekunden.
        /// </summary>
        public abstract int Epoch { get; set; }

        /// <summary>
        /// Horizontale Genauigkeit (1D) in Meter (RMS).
        /// </summary>
        public abstract double HorizontalPrecision { get; set; }

        /// <summary>
        /// Vertikale Genauigkeit (1D) in Meter (RMS).
        /// </summary>
        public abstract double VerticalPrecision { get; set; }

        /// <summary>
        /// Standardabweichung für Rechtswert East in m.
        /// </summary>
        public abstract double East_StdDef { get; set; }

        /// <summary>
        /// Standardabweichung für Hochwert North in m.
        /// </summary>
        public abstract double North_StdDef { get; set; }

        /// <summary>
        /// Standardabweichung für Höhe in m.
        /// </summary>
        public abstract double Elevation_StdDef { get; set; }

        /// <summary>
        /// Standardabweichung für Längengrad Longitude in °.
        /// </summary>
        public abstract double Longitude_StdDef { get; set; }

        /// <summary>
        /// Standardabweichung für Breitengrad Latitude in °.
        /// </summary>
        public abstract double Latitude_StdDef { get; set; }

        /// <summary>
        /// Standardabweichung für Ellipsoidhöhe in m.
        /// </summary>
        public abstract double EllipsoidHeight_StdDef { get; set; }

        /// <summary>
        /// Standardabweichung für HDOP-Wert.
        /// </summary>
        public abstract double HDOP_StdDef { get; set; }

        /// <summary>
        /// Standardabweichung für PDOP-Wert.
        /// </summary>
        public abstract double PDOP_StdDef { get; set; }

        /// <summary>
        /// Standardabweichung für VDOP-Wert.
        /// </summary>
        public abstract double VDOP_StdDef { get; set; }

        /// <summary>
        /// Standardabweichung für GDOP-Wert.
        /// </summary>
        public abstract double GDOP_StdDef { get; set; }

        /// <summary>
        /// Standardabweichung für horizontale Genauigkeit in m.
        /// </summary>
        public abstract double HorizontalPrecision_StdDef { get; set; }

        /// <summary>
        /// Standardabweichung für vertikale Genauigkeit in m.
        /// </summary>
        public abstract double VerticalPrecision_StdDef { get; set; }

        /// <summary>
        /// Anzahl im Messepoch sichtbarer Satelliten.
        /// </summary>
        public abstract int SatelliteCount { get; set; }

        /// <summary>
        /// Antenna used for the measurement. The two-argument copy Init can swap in a different
        /// antenna in place of this one.
        /// </summary>
        public abstract GnssAntenna Antenna { get; set; }

        /// <summary>
        /// Time of the measurement, stored separately from Epoch. Init passes both values through
        /// unchanged.
        /// </summary>
        public abstract DateTime Timestamp { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Core initializer that every other Init overload forwards to. The argument order (hdop,
        /// vdop, pdop, gdop, then epoch, then satelliteCount) differs from the order the properties
        /// are declared in, so pass arguments by name when changing this signature.
        /// </summary>
        public abstract void Init(
            string name,
            double east,
            double north,
            double elevation,
            double chainage,
            double globalChainage,
            double dLateral,
            double dHeight,
            double latitude,
            double longitude,
            double ellisoidHeight,
            GNSS_SolutionType solutionType,
            double hdop,
            double vdop,
            double pdop,
            double gdop,
            int epoch,
            int satelliteCount,
            double horizontalPrecision,
            double verticalPrecision,
            double eastStdDef,
            double northStdDef,
            double elevationStdDef,
            double latitudeStdDef,
            double longitudeStdDef,
            double ellisoidHeightStdDef,
            double hdopStdDef,
            double vdopStdDef,
            double pdopStdDef,
            double gdopStdDef,
            double horizontalPrecisionStdDef,
            double verticalPrecisionStdDef,
            GnssAntenna antenna,
            DateTime timestamp
        );

        /// <summary>
        /// Copies every value from another GNSS measurement, including its antenna.
        /// </summary>
        public void Init(GnssPointMeasurement gnssMeasurement)
        {
            this.Init(gnssMeasurement, gnssMeasurement.Antenna);
        }

        /// <summary>
        /// Copies all values from gnssMeasurement except the antenna, which comes from the antenna
        /// argument. This lets a copy point at another antenna instance while keeping the measured
        /// values.
        /// </summary>
        public void Init(GnssPointMeasurement gnssMeasurement, GnssAntenna antenna)
        {
            this.Init(
                gnssMeasurement.Name,
                gnssMeasurement.East,
                gnssMeasurement.North,
                gnssMeasurement.Elevation,
                gnssMeasurement.Chainage,
                gnssMeasurement.GlobalChainage,
                gnssMeasurement.DeltaLateral,
                gnssMeasurement.DeltaHeight,
                gnssMeasurement.Latitude,
                gnssMeasurement.Longitude,
                gnssMeasurement.EllipsoidHeight,
                gnssMeasurement.SolutionType,
                gnssMeasurement.HDOP,
                gnssMeasurement.VDOP,
                gnssMeasurement.PDOP,
                gnssMeasurement.GDOP,
                gnssMeasurement.Epoch,
                gnssMeasurement.SatelliteCount,
                gnssMeasurement.HorizontalPrecision,
                gnssMeasurement.VerticalPrecision,
                gnssMeasurement.East_StdDef,
                gnssMeasurement.North_StdDef,
                gnssMeasurement.Elevation_StdDef,
                gnssMeasurement.Latitude_StdDef,
                gnssMeasurement.Longitude_StdDef,
                gnssMeasurement.EllipsoidHeight_StdDef,
                gnssMeasurement.HDOP_StdDef,
                gnssMeasurement.VDOP_StdDef,
                gnssMeasurement.PDOP_StdDef,
                gnssMeasurement.GDOP_StdDef,
                gnssMeasurement.HorizontalPrecision_StdDef,
                gnssMeasurement.VerticalPrecision_StdDef,
                antenna,
                gnssMeasurement.Timestamp
            );
        }

        /// <summary>
        /// Initializer for callers without standard deviations. All twelve StdDef values are set to
        /// 0.
        /// </summary>
        public void Init(
            string name,
            double east,
            double north,
            double elevation,
            double chainage,
            double globalChainage,
            double dLateral,
            double dHeight,
            double latitude,
            double longitude,
            double ellisoidHeight,
            GNSS_SolutionType solutionType,
            double hdop,
            double vdop,
            double pdop,
            double gdop,
            int epoch,
            int satelliteCount,
            double horizontalPrecision,
            double verticalPrecision,
            GnssAntenna antenna,
            DateTime timestamp
        )
        {
            // A StdDef of 0 here stands for "not supplied". Code that reads these values later
            // cannot tell this apart from a measured deviation of 0.
            double defaultStdDef = 0;

            // The defaultStdDef arguments fill the twelve StdDef slots, from eastStdDef through
            // verticalPrecisionStdDef.
            this.Init(
                name,
                east,
                north,
                elevation,
                chainage,
                globalChainage,
                dLateral,
                dHeight,
                latitude,
                longitude,
                ellisoidHeight,
                solutionType,
                hdop,
                vdop,
                pdop,
                gdop,
                epoch,
                satelliteCount,
                horizontalPrecision,
                verticalPrecision,
                defaultStdDef,
                defaultStdDef,
                defaultStdDef,
                defaultStdDef,
                defaultStdDef,
                defaultStdDef,
                defaultStdDef,
                defaultStdDef,
                defaultStdDef,
                defaultStdDef,
                defaultStdDef,
                defaultStdDef,
                antenna,
                timestamp
            );
        }
        #endregion
    }
}
