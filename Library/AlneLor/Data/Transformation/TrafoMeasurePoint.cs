using System;
using System.Linq;
using AlneLor;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.Transformation
{
    /// <summary>
    /// An abstract object describing a measure point.
    /// </summary>
    public abstract class TrafoMeasurePoint
    {
        #region ctor and init ---------------------------------------------
        /// <summary>
        /// protected ctor - to prohibit that someone can create it that way and to prepare for object hierarchie
        /// </summary>
        protected TrafoMeasurePoint()
        {
        }

        /// <summary>
        /// initializes the measure point from another measure point
        /// </summary>
        /// <param name="trafoJob">trafo job of the source measure point; can be != Trafojob</param>
        /// <param name="measurePoint">source measurement point</param>
        public void Init(TrafoJob trafoJob, TrafoMeasurePoint measurePoint)
        {
            // Copies every value across from measurePoint but attaches the new point to trafoJob,
            // which may be a different job from the source's. measurePoint must not be null.
            Init(
                trafoJob,
                measurePoint.Name,
                measurePoint.Code,
                measurePoint.Comment,
                measurePoint.ChordName,
                measurePoint.Chainage,
                measurePoint.GlobalChainage,
                measurePoint.East,
                measurePoint.North,
                measurePoint.Elevation,
                measurePoint.MeasGauge,
                measurePoint.MeasCant,
                measurePoint.RailInclinationLeft,
                measurePoint.RailInclinationRight,
                measurePoint.TrolleyOrientation,
                measurePoint.PointType,
                measurePoint.Timestamp);
        }

        /// <summary>
        /// Initializes the desired measure point
        /// </summary>
        /// <param name="trafoJob">Defines the job where the measurepoint belongs to.</param>
        /// <param name="name">Name of the measurement point</param>
        /// <param name="code">Code of the measurement point</param>
        /// <param name="comment">Comment of the measurement point</param>
        /// <param name="chordName">Name of the chord</param>
        /// <param name="chainage">Chainage of this measurement point</param>
        /// <param name="globalchainage">Theoretic chainage of the measurement point</param>
        /// <param name="east">Easting of this measurement point</param>
        /// <param name="north">Northing of this measurement point</param>
        /// <param name="elevation">Height of the measurement point</param>
        /// <param name="measGauge">The gauge measured at this measurement point</param>
        /// <param name="measCant">The cant measured at this measurement point</param>
        /// <param name="railInclinationLeft">The RailInclinationLeft measured at this measurement point</param>
        /// <param name="railInclinationRight">The RailInclinationRight measured at this measurement point</param>
        /// <param name="trolleyOri">The trolley orientation measured at this measurement point</param>
        /// <param name="pointType">The type of the point that detemines the usage of this measurement point (refrail, measrail, other)</param>
        /// <param name="timestamp">Timestamp of the point measurement</param>
        public abstract void Init(TrafoJob trafoJob, string name, string code, string comment, string chordName, double chainage, double globalchainage, double east,
            double north, double elevation, double measGauge, double measCant, double railInclinationLeft, double railInclinationRight, TrolleyOrientation trolleyOri,
            RwPointType pointType, DateTime timestamp);
        #endregion ctor ---------------------------------------------


        #region properties of the instance ---------------------------------------------

        #region abstract properties ---------------------------------------------
        /// <summary>
        /// Name of the originator, e.g. an anchor tag, or so
        /// </summary>
        public abstract string Name { get; set; }

        /// <summary>
        /// Code of the ProfilerPoint
        /// </summary>
        public abstract string Code { get; set; }

        /// <summary>
        /// Comment of the ProfilerPoint
        /// </summary>
        public abstract string Comment { get; set; }

        /// <summary>
        /// Name of the chord
        /// </summary>
        public abstract string ChordName { get; set; }

        /// <summary>
        /// Chainage of this MeasurePoint
        /// </summary>
        public abstract double Chainage { get; set; }

        /// <summary>
        /// Theoretical/Global Chainage
        /// </summary>
        public abstract double GlobalChainage { get; set; }

        /// <summary>
        /// Easting of the point in the field coordinate system.
        /// </summary>
        public abstract double East { get; set; }

        /// <summary>
        /// Northing of the point in the field coordinate system.
        /// </summary>
        public abstract double North { get; set; }

        /// <summary>
        /// Elevation of the point in the field coordinate system.
        /// </summary>
        public abstract double Elevation { get; set; }
        /// <summary>
        /// left RailInclination
        /// </summary>
        public abstract double RailInclinationLeft { get; set; }
        /// <summary>
        /// right RailInclination
        /// </summary>
        public abstract double RailInclinationRight { get; set; }

        /// <summary>
        /// Measured gauge
        /// </summary>
        public abstract double MeasGauge { get; set; }

        /// <summary>
        /// Measured cant
        /// </summary>
        public abstract double MeasCant { get; set; }

        /// <summary>
        /// type of the point
        /// </summary>
        public abstract RwPointType PointType { get; set; }

        /// <summary>
        /// Gets or sets the trolley orientation.
        /// </summary>
        public abstract TrolleyOrientation TrolleyOrientation { get; set; }

        /// <summary>
        /// Date and Time value of creation/manipulation of this MeasurePoint
        /// </summary>
        public abstract DateTime Timestamp { get; set; }
        #endregion abstract properties------------------------------------

        #endregion properties of the instance ---------------------------------------------


        #region methods ---------------------------------------------
        /// <summary>
        /// Deletes the MeasurePoint from the assigned data source and the object
        /// </summary>
        public abstract void Delete();
        #endregion methods -----------------------------------------------
    }
}
