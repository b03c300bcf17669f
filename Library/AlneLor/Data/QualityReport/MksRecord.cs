using AlneLor.Data.Basic;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Mks record based on a <see cref="VelreRo"/>
    /// </summary>
    /// <see cref="Mks"/>
    public abstract class MksRecord : VelreRo
    {
        // Not in the code base (TrackPointRecord writes to a hidden table): the names are the
        // constants' owners and own names, in lower case.
        internal const string Table = "mksrecord";
        internal const string ColMksId = "mksid";
        internal const string ColVorsysPointType = "vorsyspointtype";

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
            // Chainage is numeric while Code holds the text chainage, so the two can be sorted or
            // compared independently.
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
        /// Imperical deviation in lateral direction
        /// </summary>
        public abstract double DeltaLateral
        {
            get;
            set;
        }
        
        /// <summary>
        /// Imperical deviation in height direction
        /// </summary>
        public abstract double DeltaHeight
        {
            get;
            set;
        }
        
        /// <summary>
        /// Imperical deviation in cant
        /// </summary>
        public abstract double DeltaCant
        {
            // Unlike IsvProRailRecord, DeltaCant here is stored rather than computed, so it can
            // differ from MeasCant minus RefCant.
            get;
            set;
        }
        
        /// <summary>
        /// Reference gauge computed on the design track in ext. coordinates
        /// </summary>
        public abstract double RefGauge
        {
            get;
            set;
        }

        /// <summary>
        /// Generated gauge values from measured inner rail head lateral measurements and a scaled auxiliary line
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
        /// Measured cant from the sg measurement and a scaled auxiliary line
        /// </summary>
        public abstract double MeasCant
        {
            get;
            set;
        }

        /// <summary>
        /// Peak measured direction
        /// </summary>
        public abstract double PeakDir
        {
            get;
            set;
        }

        /// <summary>
        /// Reference direction on the design track
        /// </summary>
        public abstract double RefDir
        {
            get;
            set;
        }

        /// <summary>
        /// Measured direction
        /// </summary>
        public abstract double MeasDir
        {
            get;
            set;
        }

        /// <summary>
        /// Measured height
        /// </summary>
        public abstract double MeasHeight
        {
            get;
            set;
        }
        
        /// <summary>
        /// Peak measured height
        /// </summary>
        public abstract double PeakHeight
        {
            get;
            set;
        }
        
        /// <summary>
        /// Reference height
        /// </summary>
        public abstract double RefHeight
        {
            get;
            set;
        }
        
        /// <summary>
        /// Which height to use
        /// </summary>
        public abstract Side HeightRefSide
        {
            // These two sides select which rail serves as the reference for height and for
            // direction or cant.
            get;
            set;
        }
        
        /// <summary>
        /// Which direction to use for cant computation
        /// </summary>
        public abstract Side HorRefSide
        {
            get;
            set;
        }
        
        /// <summary>
        /// Visted point or estimated point from table _chaService
        /// </summary>
        public abstract VorsysPointType PointType
        {
            get;
            set;
        }

        /// <summary>
        /// Twist of the measurement train
        /// </summary>
        public abstract double Twist
        {
            get;
            set;
        }

        /// <summary>
        /// Initialize this instance with specified parameters
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="name"></param>
        /// <param name="code"></param>
        /// <param name="chainage"></param>
        /// <param name="globalChainage"></param>
        /// <param name="east"></param>
        /// <param name="north"></param>
        /// <param name="elevation"></param>
        /// <param name="refEast"></param>
        /// <param name="refNorth"></param>
        /// <param name="refElevation"></param>
        /// <param name="measCant"></param>
        /// <param name="measGauge"></param>
        /// <param name="refCant"></param>
        /// <param name="refGauge"></param>
        /// <param name="deltaLateral"></param>
        /// <param name="deltaHeight"></param>
        /// <param name="deltaCant"></param>
        /// <param name="refDir"></param>
        /// <param name="measDir"></param>
        /// <param name="peakDir"></param>
        /// <param name="refHeight"></param>
        /// <param name="measHeight"></param>
        /// <param name="peakHeight"></param>
        /// <param name="twist"></param>
        /// <param name="pointType"></param>
        /// <param name="heightRefSide"></param>
        /// <param name="horRefSide"></param>
        public abstract void Init(
            Mks parent,
            string name,
            string code,
            double chainage,
            double globalChainage,
            double east,
            double north,
            double elevation,
            double refEast,
            double refNorth,
            double refElevation,
            double measCant,
            double measGauge,
            double refCant,
            double refGauge,
            double deltaLateral,
            double deltaHeight,
            double deltaCant,
            double refDir,
            double measDir,
            double peakDir,
            double refHeight,
            double measHeight,
            double peakHeight,
            double twist,
            VorsysPointType pointType,
            Side heightRefSide,
            Side horRefSide
        );

        /// <summary>
        /// Initialize this instance based on another <see cref="MksRecord"/>
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="record"></param>
        public abstract void Init(Mks parent, MksRecord record);
    }
}
