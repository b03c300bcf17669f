using AlneLor.Data.Basic;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// A ProRail isv record based on <see cref="VelreRo"/>
    /// </summary>
    /// <see cref="IsvProRailJob"/>
    public abstract class IsvProRailRecord : VelreRo
    {
        /// <summary>
        /// The chainage from _chaService table
        /// </summary>
        public abstract string Code
        {
            get;
            set;
        }
        
        /// <summary>
        /// Metered chainage of the point
        /// </summary>
        public abstract double Chainage
        {
            get;
            set;
        }
        
        /// <summary>
        /// Global chainage attribute table from _chaService
        /// </summary>
        public abstract double GlobalChainage
        {
            get;
            set;
        }
        
        /// <summary>
        /// Reference easting
        /// </summary>
        public abstract double RefEast
        {
            get;
            set;
        }

        /// <summary>
        /// Reference northing
        /// </summary>
        public abstract double RefNorth
        {
            get;
            set;
        }

        /// <summary>
        /// Reference elevation
        /// </summary>
        public abstract double RefElevation
        {
            get;
            set;
        }

        /// <summary>
        /// Deviation in lateral direction
        /// </summary>
        public abstract double DeltaLateral
        {
            get;
            set;
        }
        
        /// <summary>
        /// Deviation in height direction
        /// </summary>
        public abstract double DeltaHeight
        {
            get;
            set;
        }
        
        /// <summary>
        /// Computed deviation in cant based on the measured cant and the reference cant
        /// </summary>
        public double DeltaCant
        {
            get
            {
                // If either cant value is NaN the result is 1e8 rather than NaN, so callers must
                // treat 1e8 as "no value". For example, a measured cant of 0.105 and a reference
                // of 0.100 give 0.005.
                if (Values.IsNan(MeasCant) || Values.IsNan(RefCant))
                    return 1e8;
                return MeasCant - RefCant;
            }
        }
        
        /// <summary>
        /// Reference gague
        /// </summary>
        public abstract double RefGauge
        {
            get;
            set;
        }        
        
        /// <summary>
        /// Measured gauge
        /// </summary>
        public abstract double MeasGauge
        {
            get;
            set;
        }
        
        /// <summary>
        /// Reference cant
        /// </summary>
        public abstract double RefCant
        {
            get;
            set;
        }
        
        /// <summary>
        /// Measured cant
        /// </summary>
        public abstract double MeasCant
        {
            get;
            set;
        }
        
        /// <summary>
        /// Reference direction |h| is always used
        /// </summary>
        public abstract Side HRef
        {
            get;
            set;
        }
        
       /// <summary>
       /// Reference chord height
       /// </summary>
        public abstract double RefChordHorizontal
        {
            get;
            set;
        }
       
       /// <summary>
       /// Reference chord height
       /// </summary>
        public abstract double RefChordVertical
        {
            get;
            set;
        }
        
        /// <summary>
        /// Computed deviation in horizontal chord height based on the measured chord height and the reference chord height
        /// </summary>
        public double DeltaChordHorizontal
        {
            get
            {
                // The 1e8 result when either chord height is NaN has the same meaning as in
                // DeltaCant.
                if (Values.IsNan(MeasChordHorizontal) || Values.IsNan(RefChordHorizontal))
                    return 1e8;
                return MeasChordHorizontal - RefChordHorizontal;
            }
        }
        
        /// <summary>
        /// Computed deviation in vertical chord height based on the measured chord height and the reference chord height
        /// </summary>
        public double DeltaChordVertical
        {
            get
            {
                // The same 1e8 result is returned when either vertical chord height is NaN.
                if (Values.IsNan(MeasChordVertical) || Values.IsNan(RefChordVertical))
                    return 1e8;
                return MeasChordVertical - RefChordVertical;
            }
        }
        
       /// <summary>
       /// Measured horizontal chord height
       /// </summary>
        public abstract double MeasChordHorizontal
        {
            get;
            set;
        }
        
       /// <summary>
       /// Measured vertical chord height
       /// </summary>
        public abstract double MeasChordVertical
        {
            get;
            set;
        }
        
       /// <summary>
       /// Horizontal radius
       /// </summary>
        public abstract double RadiusHorizontal
        {
            get;
            set;
        }

       /// <summary>
       /// Vertical radius
       /// </summary>
        public abstract double RadiusVertical
        {
            get;
            set;
        }
        
       /// <summary>
       /// Design speed
       /// </summary>
        public abstract double DesignSpeed
        {
            get;
            set;
        }
        
       /// <summary>
       /// Measured twist
       /// </summary>
        public abstract double Twist
        {
            get;
            set;
        }
        
       /// <summary>
       /// Whether this point is on a transition curve
       /// </summary>
        public abstract bool IsTransisionCurve
        {
            get;
            set;
        }
        
       /// <summary>
       /// Initialize this instance
       /// </summary>
       /// <param name="job"></param>
       /// <param name="name"></param>
       /// <param name="code"></param>
       /// <param name="chainage"></param>
       /// <param name="globalChainage"></param>
       /// <param name="refEast"></param>
       /// <param name="refNorth"></param>
       /// <param name="refElevation"></param>
       /// <param name="measEast"></param>
       /// <param name="measNorth"></param>
       /// <param name="measElevation"></param>
       /// <param name="deltaLateral"></param>
       /// <param name="deltaHeight"></param>
       /// <param name="refGauge"></param>
       /// <param name="measGauge"></param>
       /// <param name="refCant"></param>
       /// <param name="measCant"></param>
       /// <param name="refChordHorizontal"></param>
       /// <param name="measChordHorizontal"></param>
       /// <param name="refChordVertical"></param>
       /// <param name="measChordVertical"></param>
       /// <param name="radiusHorizontal"></param>
       /// <param name="radiusVertical"></param>
       /// <param name="designSpeed"></param>
       /// <param name="twist"></param>
       /// <param name="isTransisionCurve"></param>
       /// <param name="hRef"></param>
        public abstract void Init(
            IsvProRailJob job,
            string name,
            string code,
            double chainage,
            double globalChainage,
            double refEast,
            double refNorth,
            double refElevation,
            double measEast,
            double measNorth,
            double measElevation,
            double deltaLateral,
            double deltaHeight,
            double refGauge,
            double measGauge,
            double refCant,
            double measCant,
            double refChordHorizontal,
            double measChordHorizontal,
            double refChordVertical,
            double measChordVertical,
            double radiusHorizontal,
            double radiusVertical,
            double designSpeed,
            double twist,
            bool isTransisionCurve,
            Side hRef
        );

       /// <summary>
       /// Initializes this instance
       /// </summary>
       /// <param name="job"></param>
       /// <param name="record"></param>
        public void Init(IsvProRailJob job, IsvProRailRecord record)
        {
            // The measured coordinates come from the inherited East, North and Elevation of the
            // source record. The delta values are not passed because they are computed from the
            // measured and reference values.
            Init(
                job,
                record.Name,
                record.Code,
                record.Chainage,
                record.GlobalChainage,
                record.RefEast,
                record.RefNorth,
                record.RefElevation,
                record.East,
                record.North,
                record.Elevation,
                record.DeltaLateral,
                record.DeltaHeight,
                record.RefGauge,
                record.MeasGauge,
                record.RefCant,
                record.MeasCant,
                record.RefChordHorizontal,
                record.MeasChordHorizontal,
                record.RefChordVertical,
                record.MeasChordVertical,
                record.RadiusHorizontal,
                record.RadiusVertical,
                record.DesignSpeed,
                record.Twist,
                record.IsTransisionCurve,
                record.HRef
            );
        }
    }
}
