using System;
using System.Data.SQLite;
using AlneLor.Data.Basic;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Implements a travel chord data record including its request values and its points at the left and the right rail.
    /// </summary>
    public abstract class TravelChordRecord : VelreRo
    {
        #region Public methods

        /// <summary>
        /// Initializes this <see cref="TravelChordRecord"/> instance.
        /// </summary>
        /// <param name="parent">TravelChord instance that is the parent of this <see cref="TravelChordRecord"/> instance.</param>
        /// <param name="name">Name</param>
        /// <param name="code">Code</param>
        /// <param name="chainage">Chainage (in m)</param>
        /// <param name="globalChainage">Global chainage (in m)</param>
        /// <param name="east">Measured easting of rail center point (in m)</param>
        /// <param name="north">Measured northing of rail center point (in m)</param>
        /// <param name="elevation">Measured elevation of rail center point (in m)</param>
        /// <param name="refEast">Designed/reference easting of rail center point (in m)</param>
        /// <param name="refNorth">Designed/reference northing of rail center point (in m)</param>
        /// <param name="refElevation">Designed/reference elevation of rail center point (in m)</param>
        /// <param name="measCant">Measured cant (in mm)</param>
        /// <param name="measGauge">Measured gauge (in mm)</param>
        /// <param name="refCant">Designed/reference cant (in mm)</param>
        /// <param name="refGauge">Designed/reference gauge (in mm)</param>
        /// <param name="deltaLateral">Delta lateral (difference from measured lateral position to designed/reference lateral position) (in mm)</param>
        /// <param name="deltaHeight">Delta height (difference from measured height position to designed/reference height position) (in mm)</param>
        /// <param name="deltaCant">Delta cant (difference between measured and designed/reference cant) (in mm)</param>
        /// <param name="designedHorVersineShortChord">Designed/reference horizontal chord versine (short chord) (in mm)</param>
        /// <param name="measuredHorVersineShortChord">Measured horizontal chord versine (short chord) (in mm)</param>
        /// <param name="designedHorVersineLongChord">Designed/reference horizontal chord versine (long chord) (in mm)</param>
        /// <param name="measuredHorVersineLongChord">Measured horizontal chord versine (long chord) (in mm)</param>
        /// <param name="designedVertVersineShortChord">Designed/reference vertical chord versine (short chord) (in mm)</param>
        /// <param name="measuredVertVersineShortChord">Measured vertical chord versine (short chord) (in mm)</param>
        /// <param name="designedVertVersineLongChord">Designed/reference vertical chord versine (long chord) (in mm)</param>
        /// <param name="measuredVertVersineLongChord">Measured vertical chord versine (long chord) (in mm)</param>
        /// <param name="twist">Twist (in rad)</param>
        /// <param name="twistRatio">Twist ratio</param>
        /// <param name="twist2">Twist2 (in rad)</param>
        /// <param name="twistRatio2">Twist2 ratio</param>
        /// <param name="azimuth">Azimuth (in rad)</param>
        /// <param name="slope">Slope (in rad)</param>
        /// <param name="pointType">Type of point</param>
        /// <param name="hRef">Horizontal reference rail</param>
        public abstract void Init(TravelChord parent, string name, string code,
            double chainage, double globalChainage,
            double east, double north, double elevation,
            double refEast, double refNorth, double refElevation,
            double measCant, double measGauge, double refCant, double refGauge,
            double deltaLateral, double deltaHeight, double deltaCant,
            double designedHorVersineShortChord, double measuredHorVersineShortChord,
            double designedHorVersineLongChord, double measuredHorVersineLongChord,
            double designedVertVersineShortChord, double measuredVertVersineShortChord,
            double designedVertVersineLongChord, double measuredVertVersineLongChord,
            double twist, double twistRatio, double twist2, double twistRatio2,
            double azimuth, double slope, VorsysPointType pointType, Side hRef);


        /// <summary>
        /// Initializes this <see cref="TravelChordRecord"/> instance with the data from another passed <see cref="TravelChordRecord"/>.
        /// </summary>
        /// <param name="parent">TravelChord instance that is the parent of this <see cref="TravelChordRecord"/> instance.</param>
        /// <param name="record">Instance of <see cref="TravelChordRecord"/> to be copied from</param>
        public void Init(TravelChord parent, TravelChordRecord record)
        {
            // Every value is read from the source and handed to the abstract Init in one call, so
            // a derived class has a single place that stores a record. The copy can be hung under
            // a different parent than the one the source belongs to. The argument order must match
            // the abstract signature exactly. Because every parameter is a double, swapping a
            // neighbouring pair still compiles. Examples are MeasCant with MeasGauge, or a
            // designed value with its measured twin, and such a swap would silently mix the values
            // up. Units are carried over unchanged, with coordinates in m, cant, gauge, deltas and
            // versines in mm, and twist, azimuth and slope in rad. No conversion happens here.
            // Name, East, North and Elevation come from the VelreRo base, and the measured center
            // point is stored in those base fields. A null record throws NullReferenceException
            // before Init is reached. A null parent is passed through without any check.
            Init(parent,
                record.Name, record.Code,
                record.Chainage, record.GlobalChainage,
                record.East, record.North, record.Elevation,
                record.RefEast, record.RefNorth, record.RefElevation,
                record.MeasCant, record.MeasGauge, record.RefCant, record.RefGauge,
                record.DeltaLateral, record.DeltaHeight, record.DeltaCant,
                record.DesignedHorVersineShortChord, record.MeasuredHorVersineShortChord,
                record.DesignedHorVersineLongChord, record.MeasuredHorVersineLongChord,
                record.DesignedVertVersineShortChord, record.MeasuredVertVersineShortChord,
                record.DesignedVertVersineLongChord, record.MeasuredVertVersineLongChord,
                record.Twist, record.TwistRatio, record.Twist2, record.TwistRatio2,
                record.Azimuth, record.Slope, record.PointType, record.HRef);
        }


        /// <summary>
        /// Deletes this <see cref="TravelChordRecord"/> instance.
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
        /// Gets/sets the designed/reference easting of the rail (in m).
        /// </summary>
        public abstract double RefEast { get; set; }


        /// <summary>
        /// Gets/sets the designed/reference northing of the rail (in m).
        /// </summary>
        public abstract double RefNorth { get; set; }


        /// <summary>
        /// Gets/sets the designed/reference elevation of the rail (in m).
        /// </summary>
        public abstract double RefElevation { get; set; }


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
        /// Gets/sets the measured cant (in mm).
        /// </summary>
        public abstract double MeasCant { get; set; }


        /// <summary>
        /// Gets/sets the delta height (in mm).
        /// </summary>
        public abstract double DeltaHeight { get; set; }


        /// <summary>
        /// Gets/sets the delta lateral (shift) (in mm).
        /// </summary>
        public abstract double DeltaLateral { get; set; }


        /// <summary>
        /// Gets/sets the delta cant (in mm).
        /// </summary>
        public abstract double DeltaCant { get; set; }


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
        /// Gets/sets the horizontal reference rail.
        /// </summary>
        public abstract Side HRef { get; set; }


        /// <summary>
        /// Gets/sets the <see cref="VorsysPointType"/> of this point.
        /// </summary>
        public abstract VorsysPointType PointType { get; set; }

        #endregion
    }
}
