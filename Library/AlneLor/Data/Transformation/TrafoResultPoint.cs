using System;
using System.Linq;

using AlneLor;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.Transformation
{
    /// <summary>
    /// An abstract object describing a measure point.
    /// </summary>
    public abstract class TrafoResultPoint
    {
        #region ctor and init ---------------------------------------------
        /// <summary>
        /// protected ctor - to prohibit that someone can create it that way and to prepare for object hierarchie
        /// </summary>
        protected TrafoResultPoint()
        {
        }

        /// <summary>
        /// inits a trafo result point from another one
        /// </summary>
        /// <param name="trafo">trafo of the source result point</param>
        /// <param name="elem">result point to init from</param>
        public void Init(TrafoJob trafo, TrafoResultPoint elem)
        {
            // Copies all result values from elem into this point but attaches it to trafo instead
            // of elem's job. elem must not be null. The argument order must stay in step with the
            // abstract Init parameters, because most of them are doubles and a swap would still
            // compile.
            Init(
                      trafo,
                      elem.Name,
                      elem.Code,
                      elem.Comment,
                      elem.ChordName,
                      elem.ChainageOnAxis,
                      elem.ChainageGlobalKmLine,
                      elem.ChainageInternalKmLine,
                      elem.LinePointEast,
                      elem.LinePointNorth,
                      elem.LinePointElevation,
                      elem.MeasuredPointEast,
                      elem.MeasuredPointNorth,
                      elem.MeasuredPointElevation,
                      elem.MeasuredPointLeftEast,
                      elem.MeasuredPointLeftNorth,
                      elem.MeasuredPointLeftElevation,
                      elem.MeasuredPointRightEast,
                      elem.MeasuredPointRightNorth,
                      elem.MeasuredPointRightElevation,
                      elem.RefPointEast,
                      elem.RefPointNorth,
                      elem.RefPointElevation,
                      elem.RefPointLeftEast,
                      elem.RefPointLeftNorth,
                      elem.RefPointLeftElevation,
                      elem.RefPointRightEast,
                      elem.RefPointRightNorth,
                      elem.RefPointRightElevation,
                      elem.MeasCant,
                      elem.RefCant,
                      elem.MeasGauge,
                      elem.RefGauge,
                      elem.GaugeExtensionLeft,
                      elem.GaugeExtensionRight,
                      elem.MeasLateral,
                      elem.RefLateral,
                      elem.DeltaHeight,
                      elem.DeltaLateralLeft,
                      elem.DeltaHeightLeft,
                      elem.DeltaLateralRight,
                      elem.DeltaHeightRight,
                      elem.DeltaHeightHorAlign,
                      elem.RadiusHorAlign,
                      elem.HorDirection,
                      elem.RadiusVertAlign,
                      elem.LateralCanted,
                      elem.DeltaHeightCanted,
                      elem.RailInclinationLeft,
                      elem.RailInclinationRight,
                      elem.SlopePercent,
                      elem.PointType,
                      elem.HeightRefSide,
                      elem.HorRefSide,
                      elem.Timestamp);
        }

        /// <summary>
        /// inits a trafo result point
        /// </summary>
        /// <param name="trafo">trafo the point belongs to</param>
        /// <param name="name">the name</param>
        /// <param name="code">the code</param>
        /// <param name="comment">the comment</param>
        /// <param name="chordName">the chordname</param>
        /// <param name="chainageOnAxis">chainage on axis</param>
        /// <param name="chainageGlobalKmLine">global chainage on kilometer line </param>
        /// <param name="chainageInternalKmLine">internal chainage on kilometer line</param>
        /// <param name="linePointEast">linepoint east</param>
        /// <param name="linePointNorth">linepoint north</param>
        /// <param name="linePointElevation">linepoint height</param>
        /// <param name="measurePointEast">east coordinate of the measurement point</param>
        /// <param name="measurePointNorth">north coordinate of the measurement point</param>
        /// <param name="measurePointElevation">height coordinate of the measurement point</param>
        /// <param name="pointLeftEast">east coordinate of the rail left</param>
        /// <param name="pointLeftNorth">north coordinate of the rail left</param>
        /// <param name="pointLeftElevation">height coordinate of the rail left</param>
        /// <param name="pointRightEast">east coordinate of the rail right</param>
        /// <param name="pointRightNorth">north coordinate of the rail right</param>
        /// <param name="pointRightElevation">height coordinate of the rail right</param>
        /// <param name="refLinePointEast">east coordinate of the reference linepoint</param>
        /// <param name="refLinePointNorth">north coordinate of the reference linepoint</param>
        /// <param name="refLinePointElevation">height coordinate of the reference linepoint</param>
        /// <param name="refPointLeftEast">east coordinate of the computed rail left</param>
        /// <param name="refPointLeftNorth">north coordinate of the computed rail left</param>
        /// <param name="refPointLeftElevation">height coordinate of the computed rail left</param>
        /// <param name="refPointRightEast">east coordinate of the computed rail right</param>
        /// <param name="refPointRightNorth">north coordinate of the computed rail right</param>
        /// <param name="refPointRightElevation">height coordinate of the computed rail right</param>
        /// <param name="measCant">cant from measurement</param>
        /// <param name="refCant">reference height cant</param>
        /// <param name="measGauge">measured gauge</param>
        /// <param name="refGauge">reference gauge</param>
        /// <param name="gaugeExtLeft">gauge extension left</param>
        /// <param name="gaugeExtRight">gauge extension right</param>
        /// <param name="lateral">measured lateral</param>
        /// <param name="refLateral">reference lateral</param>
        /// <param name="deltaHeight">delta height</param>
        /// <param name="deltaLateralLeft">laterall delta left</param>
        /// <param name="deltaHeightLeft">height delta left</param>
        /// <param name="deltaLateralRight">lateral delta right</param>
        /// <param name="deltaHeightRight">height delta right</param>
        /// <param name="deltaHeightHorAlign">delta height of horizontal alignment</param>
        /// <param name="radiusHorAlign">radius of the horizontal Alignment</param>
        /// <param name="horDirection">direction according to horizontal alignment curvatur</param>
        /// <param name="radiusVertAlign">radius of the vertical Alignment</param>
        /// <param name="lateralCanted">lateral cant influenced gauge</param>
        /// <param name="deltaHeightCanted">height cant considered</param>
        /// <param name="railIncLeft">rail inclination left</param>
        /// <param name="railIncRight">rail inclination right</param>
        /// <param name="slopePercent">computed slope</param>
        /// <param name="pointType">the type of the point: measure or reference rail</param>
        /// <param name="heightRefLine">the height reference position</param>
        /// <param name="horRefSide">the hor position reference</param>
        /// <param name="timestamp">the timestamp</param>
        public abstract void Init(TrafoJob trafo, string name, string code, string comment, string chordName, double chainageOnAxis, double chainageGlobalKmLine, double chainageInternalKmLine,
            double linePointEast, double linePointNorth, double linePointElevation,
            double measurePointEast, double measurePointNorth, double measurePointElevation,
            double pointLeftEast, double pointLeftNorth, double pointLeftElevation,
            double pointRightEast, double pointRightNorth, double pointRightElevation,
            double refLinePointEast, double refLinePointNorth, double refLinePointElevation,
            double refPointLeftEast, double refPointLeftNorth, double refPointLeftElevation,
            double refPointRightEast, double refPointRightNorth, double refPointRightElevation,
            double measCant, double refCant, double measGauge, double refGauge, double gaugeExtLeft, double gaugeExtRight,
            double lateral, double refLateral, double deltaHeight,
            double deltaLateralLeft, double deltaHeightLeft,
            double deltaLateralRight, double deltaHeightRight,
            double deltaHeightHorAlign, double radiusHorAlign, double horDirection, double radiusVertAlign,
            double lateralCanted, double deltaHeightCanted,
            double railIncLeft, double railIncRight, double slopePercent,
            RwPointType pointType, Side heightRefLine, Side horRefSide, DateTime timestamp);
        #endregion ctor and init ------------------------------------


        #region properties of the instance ---------------------------------------------

        #region abstract properties ---------------------------------------------
        /// <summary>
        /// Name of the originator of the measure point, e.g a linkpoint number or something else
        /// </summary>
        public abstract string Name { get; set; }

        /// <summary>
        /// Code of the measure point, e.g. used to quickly identify the code
        /// </summary>
        public abstract string Code { get; set; }

        /// <summary>
        /// Comment of the measure point
        /// </summary>
        public abstract string Comment { get; set; }


        /// <summary>
        /// Name of the chord
        /// </summary>
        public abstract string ChordName { get; set; }

        /// <summary>
        /// Measured cant
        /// </summary>
        public abstract double MeasCant { get; set; }

        /// <summary>
        /// Reference cant
        /// </summary>
        public abstract double RefCant { get; set; }

        /// <summary>
        /// Computed height delta
        /// </summary>
        public abstract double DeltaHeight { get; set; }

        /// <summary>
        /// Gets or sets the height ref side.
        /// </summary>
        public abstract Side HeightRefSide { get; set; }

        /// <summary>
        /// Gets or sets the hor ref side.
        /// </summary>
        public abstract Side HorRefSide { get; set; }

        /// <summary>
        /// Measured lateral
        /// </summary>
        public abstract double MeasLateral { get; set; }

        /// <summary>
        /// Reference lateral
        /// </summary>
        public abstract double RefLateral { get; set; }

        /// <summary>
        /// Lineposition zero-point of the linepoint east
        /// </summary>
        public abstract double LinePointEast { get; set; }
        /// <summary>
        /// Lineposition zero-point of the linepoint north
        /// </summary>
        public abstract double LinePointNorth { get; set; }
        /// <summary>
        /// Lineposition zero-point of the linepoint height
        /// </summary>
        public abstract double LinePointElevation { get; set; }

        /// <summary>
        /// The east coordinate of the measured point
        /// </summary>
        public abstract double MeasuredPointEast { get; set; }
        /// <summary>
        /// The north coordinate of the measured point
        /// </summary>
        public abstract double MeasuredPointNorth { get; set; }
        /// <summary>
        /// The height of the measured point
        /// </summary>
        public abstract double MeasuredPointElevation { get; set; }

        /// <summary>
        /// The east coordinate of the measured point 'left' rail side
        /// </summary>
        public abstract double MeasuredPointLeftEast { get; set; }
        /// <summary>
        /// The north coordinate of the measured point 'left' rail side
        /// </summary>
        public abstract double MeasuredPointLeftNorth { get; set; }
        /// <summary>
        /// The height coordinate of the measured point 'left' rail side
        /// </summary>
        public abstract double MeasuredPointLeftElevation { get; set; }

        /// <summary>
        /// The east coordinate of the measured point 'right' rail side
        /// </summary>
        public abstract double MeasuredPointRightEast { get; set; }
        /// <summary>
        /// The north coordinate of the measured point 'right' rail side
        /// </summary>
        public abstract double MeasuredPointRightNorth { get; set; }
        /// <summary>
        /// The height coordinate of the measured point 'right' rail side
        /// </summary>
        public abstract double MeasuredPointRightElevation { get; set; }

        /// <summary>
        /// reference point zero east
        /// </summary>
        public abstract double RefPointEast { get; set; }
        /// <summary>
        /// reference point zero norht
        /// </summary>
        public abstract double RefPointNorth { get; set; }
        /// <summary>
        /// reference point zero height
        /// </summary>
        public abstract double RefPointElevation { get; set; }

        /// <summary>
        /// reference point to rail left east
        /// </summary>
        public abstract double RefPointLeftEast { get; set; }
        /// <summary>
        /// refererence point to rail left north
        /// </summary>
        public abstract double RefPointLeftNorth { get; set; }
        /// <summary>
        /// reference point to rail left height
        /// </summary>
        public abstract double RefPointLeftElevation { get; set; }

        /// <summary>
        /// reference point to rail right east
        /// </summary>
        public abstract double RefPointRightEast { get; set; }
        /// <summary>
        /// reference point to rail right north
        /// </summary>
        public abstract double RefPointRightNorth { get; set; }
        /// <summary>
        /// reference point to rail right height
        /// </summary>
        public abstract double RefPointRightElevation { get; set; }

        /// <summary>
        /// Chainage on axis;
        /// </summary>
        public abstract double ChainageOnAxis { get; set; }

        /// <summary>
        /// Linear Reference chainage insode the kilometer section; chainage since last kilometer point
        /// </summary>
        public abstract double ChainageGlobalKmLine { get; set; }

        /// <summary>
        /// Internal chainage according to the kilometer line
        /// </summary>
        public abstract double ChainageInternalKmLine { get; set; }

        /// <summary>
        /// Identifies the quality of the computed point
        /// </summary>
        public abstract RwPointType PointType { get; set; }

        /// <summary>
        /// measured gauge from rail head to rail head
        /// </summary>
        public abstract double MeasGauge { get; set; }

        /// <summary>
        /// reference gauge from rail head to rail head
        /// </summary>
        public abstract double RefGauge { get; set; }

        /// <summary>
        /// Extension to the gauge left
        /// </summary>
        public abstract double GaugeExtensionLeft { get; set; }

        /// <summary>
        /// Extension to the gauge right
        /// </summary>
        public abstract double GaugeExtensionRight { get; set; }

        /// <summary>
        /// left rail inclination in cant reference plane
        /// </summary>
        public abstract double RailInclinationLeft { get; set; }

        /// <summary>
        /// right rail inclination in cant reference plane
        /// </summary>
        public abstract double RailInclinationRight { get; set; }

        /// <summary>
        /// delta lateral left rail
        /// </summary>
        public abstract double DeltaLateralLeft { get; set; }

        /// <summary>
        /// Delta lateral right
        /// </summary>
        public abstract double DeltaLateralRight { get; set; }

        /// <summary>
        /// delta height left
        /// </summary>
        public abstract double DeltaHeightLeft { get; set; }

        /// <summary>
        /// delta heigt right
        /// </summary>
        public abstract double DeltaHeightRight { get; set; }

        /// <summary>
        /// delta height in horz alignment
        /// </summary>
        public abstract double DeltaHeightHorAlign { get; set; }

        /// <summary>
        /// radius of horizontal alignment
        /// </summary>
        public abstract double RadiusHorAlign { get; set; }

        /// <summary>
        /// horizontal curvature direction
        /// </summary>
        public abstract double HorDirection { get; set; }

        /// <summary>
        /// slope of the computed point
        /// </summary>
        public abstract double SlopePercent { get; set; }

        /// <summary>
        /// radius of the vertical alignment
        /// </summary>
        public abstract double RadiusVertAlign { get; set; }

        /// <summary>
        /// lateral cant
        /// </summary>
        public abstract double LateralCanted { get; set; }

        /// <summary>
        /// heigt cant
        /// </summary>
        public abstract double DeltaHeightCanted { get; set; }

        /// <summary>
        /// Date and Time value of creation/manipulation of this measure point
        /// </summary>
        public abstract DateTime Timestamp { get; set; }
        #endregion abstract properties------------------------------------

        #endregion properties of the instance ---------------------------------------------


        #region methods ---------------------------------------------
        /// <summary>
        /// Deletes the measure point from the assigned data source and the object
        /// </summary>
        public abstract void Delete();
        #endregion methods -----------------------------------------------
    }
}
