using System;
using System.Data.SQLite;
using AlneLor.Data.Basic;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Implements a travel chord data record including its request values and its points at the left and the right rail.
    /// </summary>
    public abstract class TravelChordRecordSpline : VelreRo
    {
        #region Public methods

        /// <summary>
        /// Initializes this <see cref="TravelChordRecordSpline"/> instance.
        /// </summary>
        /// <param name="parent">TravelChordSpline instance that is the parent of this <see cref="TravelChordRecordSpline"/> instance.</param>
        /// <param name="name">Name</param>
        /// <param name="code">Code</param>
        /// <param name="chainage">Chainage (in m)</param>
        /// <param name="globalChainage">Global chainage (in m)</param>
        /// <param name="chainageCenterLine">Chainage at center line (in m)</param>
        /// <param name="measCant">Measured cant (in mm)</param>
        /// <param name="refCant">Designed/reference cant (in mm)</param>
        /// <param name="deltaCant">Delta cant (difference from measured cant to designed/reference cant) (in mm)</param>
        /// <param name="measGauge">Measured gauge (in mm)</param>
        /// <param name="refGauge">Designed/reference gauge (in mm)</param>
        /// <param name="east">Measured center easting (in m)</param>
        /// <param name="north">Measured center northing (in m)</param>
        /// <param name="elevation">Measured center elevation (in m)</param>
        /// <param name="refEast">Designed/reference center easting (in m)</param>
        /// <param name="refNorth">Designed/reference center northing (in m)</param>
        /// <param name="refElevation">Designed/reference center elevation (in m)</param>
        /// <param name="deltaLateral">Delta lateral (difference from measured lateral position to designed/reference lateral position) (in mm)</param>
        /// <param name="deltaHeight">Delta height (difference from measured height position to designed/reference height position) (in mm)</param>
        /// <param name="designedHorVersineShortChord">Designed/reference horizontal chord versine (short chord) (in mm)</param>
        /// <param name="measuredHorVersineShortChord">Measured horizontal chord versine (short chord) (in mm)</param>
        /// <param name="designedHorVersineLongChord">Designed/reference horizontal chord versine (long chord) (in mm)</param>
        /// <param name="measuredHorVersineLongChord">Measured horizontal chord versine (long chord) (in mm)</param>
        /// <param name="designedVertVersineShortChord">Designed/reference vertical chord versine (short chord) (in mm)</param>
        /// <param name="measuredVertVersineShortChord">Measured vertical chord versine (short chord) (in mm)</param>
        /// <param name="designedVertVersineLongChord">Designed/reference vertical chord versine (long chord) (in mm)</param>
        /// <param name="measuredVertVersineLongChord">Measured vertical chord versine (long chord) (in mm)</param>
        /// <param name="leftEast">Measured left easting (in m)</param>
        /// <param name="leftNorth">Measured left northing (in m)</param>
        /// <param name="leftElevation">Measured left elevation (in m)</param>
        /// <param name="leftRefEast">Designed/reference left easting (in m)</param>
        /// <param name="leftRefNorth">Designed/reference left northing (in m)</param>
        /// <param name="leftRefElevation">Designed/reference left elevation (in m)</param>
        /// <param name="leftDeltaLateral">Delta lateral at left rail (difference from measured lateral position to designed/reference lateral position) (in mm)</param>
        /// <param name="leftDeltaHeight">Delta height at left rail (difference from measured height position to designed/reference height position) (in mm)</param>
        /// <param name="leftDesignedHorVersineShortChord">Designed/reference horizontal chord versine (short chord) at left rail (in mm)</param>
        /// <param name="leftMeasuredHorVersineShortChord">Measured horizontal chord versine (short chord) at left rail (in mm)</param>
        /// <param name="leftDesignedHorVersineLongChord">Designed/reference horizontal chord versine (long chord) at left rail (in mm)</param>
        /// <param name="leftMeasuredHorVersineLongChord">Measured horizontal chord versine (long chord) at left rail (in mm)</param>
        /// <param name="leftDesignedVertVersineShortChord">Designed/reference vertical chord versine (short chord) at left rail (in mm)</param>
        /// <param name="leftMeasuredVertVersineShortChord">Measured vertical chord versine (short chord) at left rail (in mm)</param>
        /// <param name="leftDesignedVertVersineLongChord">Designed/reference vertical chord versine (long chord) at left rail (in mm)</param>
        /// <param name="leftMeasuredVertVersineLongChord">Measured vertical chord versine (long chord) at left rail (in mm)</param>
        /// <param name="rightEast">Measured right easting (in m)</param>
        /// <param name="rightNorth">Measured right northing (in m)</param>
        /// <param name="rightElevation">Measured right elevation (in m)</param>
        /// <param name="rightRefEast">Designed/reference right easting (in m)</param>
        /// <param name="rightRefNorth">Designed/reference right northing (in m)</param>
        /// <param name="rightRefElevation">Designed/reference right elevation (in m)</param>
        /// <param name="rightDeltaLateral">Delta lateral at right rail (difference from measured lateral position to designed/reference lateral position) (in mm)</param>
        /// <param name="rightDeltaHeight">Delta height at right rail (difference from measured height position to designed/reference height position) (in mm)</param>
        /// <param name="rightDesignedHorVersineShortChord">Designed/reference horizontal chord versine (short chord) at right rail (in mm)</param>
        /// <param name="rightMeasuredHorVersineShortChord">Measured horizontal chord versine (short chord) at right rail (in mm)</param>
        /// <param name="rightDesignedHorVersineLongChord">Designed/reference horizontal chord versine (long chord) at right rail (in mm)</param>
        /// <param name="rightMeasuredHorVersineLongChord">Measured horizontal chord versine (long chord) at right rail (in mm)</param>
        /// <param name="rightDesignedVertVersineShortChord">Designed/reference vertical chord versine (short chord) at right rail (in mm)</param>
        /// <param name="rightMeasuredVertVersineShortChord">Measured vertical chord versine (short chord) at right rail (in mm)</param>
        /// <param name="rightDesignedVertVersineLongChord">Designed/reference vertical chord versine (long chord) at right rail (in mm)</param>
        /// <param name="rightMeasuredVertVersineLongChord">Measured vertical chord versine (long chord) at right rail (in mm)</param>
        /// <param name="centerEast">Center easting (in m)</param>
        /// <param name="centerNorth">Center northing (in m)</param>
        /// <param name="centerElevation">Center elevation (in m)</param>
        /// <param name="centerRefEast">Center reference easting (in m)</param>
        /// <param name="centerRefNorth">Center reference northing (in m)</param>
        /// <param name="centerRefElevation">Center reference elevation (in m)</param>
        /// <param name="twist">Twist (in rad)</param>
        /// <param name="twistRatio">Twist ratio</param>
        /// <param name="twist2">Twist2 (in rad)</param>
        /// <param name="twistRatio2">Twist2 ratio</param>
        /// <param name="azimuth">Azimuth (in rad)</param>
        /// <param name="slope">Slope (in rad)</param>
        /// <param name="gaugeVariation">Gauge variation</param>
        /// <param name="radiusHorizontal">Horizontal radius (in m)</param>
        /// <param name="tqi">Track quality index</param>
        /// <param name="leftRailInc">Rail inclination left (in rad)</param>
        /// <param name="rightRailInc">Rail inclination right (in rad)</param>
        /// <param name="timestamp">Timestamp</param>
        /// <param name="horElementType">Horizontal element type</param>
        /// <param name="hRef">Horizontal reference rail</param>
        /// <param name="horRefSide">Reference rail for horizontal measurements</param>
        /// <param name="pointType">Type of point</param>
        public abstract void Init(TravelChordSpline parent, string name, string code,
            double chainage, double globalChainage, double chainageCenterLine,
            double measCant, double refCant, double deltaCant, double measGauge, double refGauge,
            double east, double north, double elevation,
            double refEast, double refNorth, double refElevation,
            double deltaLateral, double deltaHeight, double designedHorVersineShortChord,
            double measuredHorVersineShortChord, double designedHorVersineLongChord,
            double measuredHorVersineLongChord, double designedVertVersineShortChord,
            double measuredVertVersineShortChord, double designedVertVersineLongChord,
            double measuredVertVersineLongChord, double leftEast, double leftNorth, double leftElevation,
            double leftRefEast, double leftRefNorth, double leftRefElevation,
            double leftDeltaLateral, double leftDeltaHeight, double leftDesignedHorVersineShortChord,
            double leftMeasuredHorVersineShortChord, double leftDesignedHorVersineLongChord,
            double leftMeasuredHorVersineLongChord, double leftDesignedVertVersineShortChord,
            double leftMeasuredVertVersineShortChord, double leftDesignedVertVersineLongChord,
            double leftMeasuredVertVersineLongChord, double rightEast, double rightNorth, double rightElevation,
            double rightRefEast, double rightRefNorth, double rightRefElevation,
            double rightDeltaLateral, double rightDeltaHeight, double rightDesignedHorVersineShortChord,
            double rightMeasuredHorVersineShortChord, double rightDesignedHorVersineLongChord,
            double rightMeasuredHorVersineLongChord, double rightDesignedVertVersineShortChord,
            double rightMeasuredVertVersineShortChord, double rightDesignedVertVersineLongChord,
            double rightMeasuredVertVersineLongChord, double centerEast, double centerNorth,
            double centerElevation, double centerRefEast, double centerRefNorth, double centerRefElevation,
            double twist, double twistRatio, double twist2, double twistRatio2, double azimuth, double slope,
            double gaugeVariation, double radiusHorizontal, double tqi, double leftRailInc,
            double rightRailInc, DateTime timestamp, HorizontalElementType horElementType,
            Side hRef, Side horRefSide,  VorsysPointType pointType);


        /// <summary>
        /// Initializes this <see cref="TravelChordRecordSpline"/> instance with the data from another passed <see cref="TravelChordRecordSpline"/>.
        /// </summary>
        /// <param name="parent">TravelChordSpline instance that is the parent of this <see cref="TravelChordRecordSpline"/> instance.</param>
        /// <param name="record">Instance of <see cref="TravelChordRecordSpline"/> to be copied from</param>
        public void Init(TravelChordSpline parent, TravelChordRecordSpline record)
        {
            Init(parent, record.Name, record.Code,
                record.Chainage, record.GlobalChainage, record.ChainageCenterLine,
                record.MeasCant, record.RefCant, record.DeltaCant, record.MeasGauge, record.RefGauge,
                record.East, record.North, record.Elevation,
                record.RefEast, record.RefNorth, record.RefElevation,
                record.DeltaLateral, record.DeltaHeight, record.DesignedHorVersineShortChord,
                record.MeasuredHorVersineShortChord, record.DesignedHorVersineLongChord,
                record.MeasuredHorVersineLongChord, record.DesignedVertVersineShortChord,
                record.MeasuredVertVersineShortChord, record.DesignedVertVersineLongChord,
                record.MeasuredVertVersineLongChord, record.LeftEast, record.LeftNorth, record.LeftElevation,
                record.LeftRefEast, record.LeftRefNorth, record.LeftRefElevation,
                record.LeftDeltaLateral, record.LeftDeltaHeight, record.LeftDesignedHorVersineShortChord,
                record.LeftMeasuredHorVersineShortChord, record.LeftDesignedHorVersineLongChord,
                record.LeftMeasuredHorVersineLongChord, record.LeftDesignedVertVersineShortChord,
                record.LeftMeasuredVertVersineShortChord, record.LeftDesignedVertVersineLongChord,
                record.LeftMeasuredVertVersineLongChord, record.RightEast, record.RightNorth, record.RightElevation,
                record.RightRefEast, record.RightRefNorth, record.RightRefElevation,
                record.RightDeltaLateral, record.RightDeltaHeight, record.RightDesignedHorVersineShortChord,
                record.RightMeasuredHorVersineShortChord, record.RightDesignedHorVersineLongChord,
                record.RightMeasuredHorVersineLongChord, record.RightDesignedVertVersineShortChord,
                record.RightMeasuredVertVersineShortChord, record.RightDesignedVertVersineLongChord,
                record.RightMeasuredVertVersineLongChord, record.CenterMeasEast, record.CenterMeasNorth,
                record.CenterMeasElevation, record.CenterRefEast, record.CenterRefNorth, record.CenterRefElevation,
                record.Twist, record.TwistRatio, record.Twist2, record.TwistRatio2, record.Azimuth, record.Slope,
                record.GaugeVariation, record.RadiusHorizontal, record.Tqi, record.LeftRailInc,
                record.RightRailInc, record.Timestamp, record.HorElementType,
                record.HRef, record.HorRefSide, record.PointType);
        }


        /// <summary>
        /// Deletes this <see cref="TravelChordRecordSpline"/> instance.
        /// </summary>
        public abstract void Delete();

        #endregion


        #region Public properties

        /// <summary>
        /// Gets/sets the code of the parameter.
        /// </summary>
        public abstract string Code { get; set; }


        /// <summary>
        /// Gets/sets the chainage (in m).
        /// </summary>
        public abstract double Chainage { get; set; }


        /// <summary>
        /// Gets/sets the global chainage (in m).
        /// </summary>
        public abstract double GlobalChainage { get; set; }


        /// <summary>
        /// Gets/sets the chainage at center line (in m)
        /// </summary>
        public abstract double ChainageCenterLine { get; set; }


        /// <summary>
        /// Gets/sets the horizontal radius (in m).
        /// </summary>
        public abstract double RadiusHorizontal { get; set; }


        /// <summary>
        /// Gets/sets the horizontal reference rail.
        /// </summary>
        public abstract Side HRef { get; set; }


        /// <summary>
        /// Gets/sets the reference rail for horizontal measurements.
        /// </summary>
        public abstract Side HorRefSide { get; set; }


        /// <summary>
        /// Gets/sets the element type.
        /// </summary>
        public abstract HorizontalElementType HorElementType { get; set; }


        /// <summary>
        /// Gets/sets the gauge variation.
        /// </summary>
        public abstract double GaugeVariation { get; set; }


        /// <summary>
        /// Gets/sets the designed/reference gauge (in mm).
        /// </summary>
        public abstract double RefGauge { get; set; }


        /// <summary>
        /// Gets/sets the measured gauge (in mm).
        /// </summary>
        public abstract double MeasGauge { get; set; }


        /// <summary>
        /// Gets/sets the designed/reference cant (in mm).
        /// </summary>
        public abstract double RefCant { get; set; }


        /// <summary>
        ///  Gets/sets the measured cant (in mm).
        /// </summary>
        public abstract double MeasCant { get; set; }


        /// <summary>
        /// Gets/sets the delta cant (in mm).
        /// </summary>
        public abstract double DeltaCant { get; set; }


        /// <summary>
        /// Gets/sets the designed/reference easting (in m).
        /// </summary>
        public abstract double RefEast { get; set; }


        /// <summary>
        /// Gets/sets the designed/reference northing (in m).
        /// </summary>
        public abstract double RefNorth { get; set; }


        /// <summary>
        /// Gets/sets the designed/reference elevation (in m).
        /// </summary>
        public abstract double RefElevation { get; set; }


        /// <summary>
        /// Gets/sets the delta height (in mm).
        /// </summary>
        public abstract double DeltaHeight { get; set; }


        /// <summary>
        /// Gets/sets the delta lateral (shift) (in mm).
        /// </summary>
        public abstract double DeltaLateral { get; set; }


        /// <summary>
        /// Gets/sets the designed horizontal chord versine (short chord) (in mm).
        /// </summary>
        public abstract double DesignedHorVersineShortChord { get; set; }


        /// <summary>
        /// Gets/sets the measured horizontal chord versine (short chord) (in mm).
        /// </summary>
        public abstract double MeasuredHorVersineShortChord { get; set; }


        /// <summary>
        /// Gets/sets the designed horizontal chord versine (long chord) (in mm).
        /// </summary>
        public abstract double DesignedHorVersineLongChord { get; set; }


        /// <summary>
        /// Gets/sets the measured horizontal chord versine (long chord) (in mm).
        /// </summary>
        public abstract double MeasuredHorVersineLongChord { get; set; }


        /// <summary>
        /// Gets/sets the designed vertical chord versine (short chord) (in mm).
        /// </summary>
        public abstract double DesignedVertVersineShortChord { get; set; }


        /// <summary>
        /// Gets/sets the measured vertical chord versine (short chord) (in mm).
        /// </summary>
        public abstract double MeasuredVertVersineShortChord { get; set; }


        /// <summary>
        /// Gets/sets the designed vertical chord versine (long chord) (in mm).
        /// </summary>
        public abstract double DesignedVertVersineLongChord { get; set; }


        /// <summary>
        /// Gets/sets the measured vertical chord versine (long chord) (in mm).
        /// </summary>
        public abstract double MeasuredVertVersineLongChord { get; set; }


        /// <summary>
        /// Gets/sets the azimuth (in rad).
        /// </summary>
        public abstract double Azimuth { get; set; }


        /// <summary>
        /// Gets/sets the slope (in rad).
        /// </summary>
        public abstract double Slope { get; set; }


        /// <summary>
        /// Gets/sets the twist (in rad).
        /// </summary>
        public abstract double Twist { get; set; }


        /// <summary>
        /// Gets/sets the twist ratio.
        /// </summary>
        public abstract double TwistRatio { get; set; }


        /// <summary>
        /// Gets/sets the twist2 (in rad).
        /// </summary>
        public abstract double Twist2 { get; set; }


        /// <summary>
        /// Gets/sets the twist2 ratio.
        /// </summary>
        public abstract double TwistRatio2 { get; set; }


        /// <summary>
        /// Gets/sets the track quality index (TQI).
        /// </summary>
        public abstract double Tqi { get; set; }


        /// <summary>
        /// Gets/sets the left designed/reference easting (in m).
        /// </summary>
        public abstract double LeftRefEast { get; set; }


        /// <summary>
        /// Gets/sets the left designed/reference northing (in m).
        /// </summary>
        public abstract double LeftRefNorth { get; set; }


        /// <summary>
        /// Gets/sets the left designed/reference elevation (in m).
        /// </summary>
        public abstract double LeftRefElevation { get; set; }


        /// <summary>
        /// Gets/sets the left rail measured easting (in m).
        /// </summary>
        public abstract double LeftEast { get; set; }


        /// <summary>
        /// Gets/sets the left rail measured northing (in m).
        /// </summary>
        public abstract double LeftNorth { get; set; }


        /// <summary>
        /// Gets/sets the left rail measured elevation (in m).
        /// </summary>
        public abstract double LeftElevation { get; set; }


        /// <summary>
        /// Gets/sets the delta height at left rail (in mm).
        /// </summary>
        public abstract double LeftDeltaHeight { get; set; }


        /// <summary>
        /// Gets/sets the delta lateral (shift) at left rail (in mm).
        /// </summary>
        public abstract double LeftDeltaLateral { get; set; }


        /// <summary>
        /// Gets/sets the designed horizontal chord versine (short chord) at left rail (in mm).
        /// </summary>
        public abstract double LeftDesignedHorVersineShortChord { get; set; }


        /// <summary>
        /// Gets/sets the measured horizontal chord versine (short chord) at left rail (in mm).
        /// </summary>
        public abstract double LeftMeasuredHorVersineShortChord { get; set; }


        /// <summary>
        /// Gets/sets the designed horizontal chord versine (long chord) at left rail (in mm).
        /// </summary>
        public abstract double LeftDesignedHorVersineLongChord { get; set; }


        /// <summary>
        /// Gets/sets the measured horizontal chord versine (long chord) at left rail (in mm).
        /// </summary>
        public abstract double LeftMeasuredHorVersineLongChord { get; set; }


        /// <summary>
        /// Gets/sets the designed vertical chord versine (short chord) at left rail (in mm).
        /// </summary>
        public abstract double LeftDesignedVertVersineShortChord { get; set; }


        /// <summary>
        /// Gets/sets the measured vertical chord versine (short chord) at left rail (in mm).
        /// </summary>
        public abstract double LeftMeasuredVertVersineShortChord { get; set; }


        /// <summary>
        /// Gets/sets the designed vertical chord versine (long chord) at left rail (in mm).
        /// </summary>
        public abstract double LeftDesignedVertVersineLongChord { get; set; }


        /// <summary>
        /// Gets/sets the measured vertical chord versine (long chord) at left rail (in mm).
        /// </summary>
        public abstract double LeftMeasuredVertVersineLongChord { get; set; }


        /// <summary>
        /// Gets/sets the right designed/reference easting (in m).
        /// </summary>
        public abstract double RightRefEast { get; set; }


        /// <summary>
        /// Gets/sets the right designed/reference northing (in m).
        /// </summary>
        public abstract double RightRefNorth { get; set; }
 

        /// <summary>
        /// Gets/sets the right designed/reference elevation (in m).
        /// </summary>
        public abstract double RightRefElevation { get; set; }


        /// <summary>
        /// Gets/sets the right rail measured easting (in m).
        /// </summary>
        public abstract double RightEast { get; set; }


        /// <summary>
        /// Gets/sets the right rail measured northing (in m).
        /// </summary>
        public abstract double RightNorth { get; set; }


        /// <summary>
        /// Gets/sets the right rail measured elevation (in m).
        /// </summary>
        public abstract double RightElevation { get; set; }


        /// <summary>
        /// Gets/sets the delta height at right rail (in mm).
        /// </summary>
        public abstract double RightDeltaHeight { get; set; }


        /// <summary>
        /// Gets/sets the delta lateral (shift) at right rail (in mm).
        /// </summary>
        public abstract double RightDeltaLateral { get; set; }


        /// <summary>
        /// Gets/sets the designed horizontal chord versine (short chord) at right rail (in mm).
        /// </summary>
        public abstract double RightDesignedHorVersineShortChord { get; set; }


        /// <summary>
        /// Gets/sets the measured horizontal chord versine (short chord) at right rail (in mm).
        /// </summary>
        public abstract double RightMeasuredHorVersineShortChord { get; set; }
        

        /// <summary>
        /// Gets/sets the designed horizontal chord versine (long chord) at right rail (in mm).
        /// </summary>
        public abstract double RightDesignedHorVersineLongChord { get; set; }


        /// <summary>
        /// Gets/sets the measured horizontal chord versine (long chord) at right rail (in mm).
        /// </summary>
        public abstract double RightMeasuredHorVersineLongChord { get; set; }


        /// <summary>
        /// Gets/sets the designed vertical chord versine (short chord) at right rail (in mm).
        /// </summary>
        public abstract double RightDesignedVertVersineShortChord { get; set; }


        /// <summary>
        /// Gets/sets the measured vertical chord versine (short chord) at right rail (in mm).
        /// </summary>
        public abstract double RightMeasuredVertVersineShortChord { get; set; }


        /// <summary>
        /// Gets/sets the designed vertical chord versine (long chord) at right rail (in mm).
        /// </summary>
        public abstract double RightDesignedVertVersineLongChord { get; set; }


        /// <summary>
        /// Gets/sets the measured vertical chord versine (long chord) at right rail (in mm).
        /// </summary>
        public abstract double RightMeasuredVertVersineLongChord { get; set; }


        /// <summary>
        /// Gets/sets the left rail inclination (in rad).
        /// </summary>
        public abstract double LeftRailInc { get; set; }


        /// <summary>
        /// Gets/sets the right rail inclination (in rad).
        /// </summary>
        public abstract double RightRailInc { get; set; }


        /// <summary>
        /// Gets/sets the center measured easting (in m).
        /// </summary>
        public abstract double CenterMeasEast { get; set; }


        /// <summary>
        /// Gets/sets the center measured northing (in m).
        /// </summary>
        public abstract double CenterMeasNorth { get; set; }


        /// <summary>
        /// Gets/sets the center measured elevation (in m).
        /// </summary>
        public abstract double CenterMeasElevation { get; set; }


        /// <summary>
        /// Gets/sets the center designed/reference easting (in m).
        /// </summary>
        public abstract double CenterRefEast { get; set; }


        /// <summary>
        /// Gets/sets the center designed/reference northing (in m).
        /// </summary>
        public abstract double CenterRefNorth { get; set; }


        /// <summary>
        /// Gets/sets the center designed/reference elevation (in m).
        /// </summary>
        public abstract double CenterRefElevation { get; set; }


        /// <summary>
        /// Gets/sets the timestamp.
        /// </summary>
        public abstract DateTime Timestamp { get; set; }


        /// <summary>
        /// Gets/sets the <see cref="VorsysPointType"/> of this point.
        /// </summary>
        public abstract VorsysPointType PointType { get; set; }

        #endregion
    }
}
