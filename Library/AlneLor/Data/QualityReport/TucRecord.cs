using System.Data.SQLite;
using AlneLor.Data.Basic;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Implements a <see cref="Tuc"/> measurement data record.
    /// </summary>
    public abstract class TucRecord
    {
        #region Public methods

        /// <summary>
        /// Initializes this <see cref="TucRecord"/> instance with the passed values.
        /// </summary>
        /// <param name="parent">Tuc instance that is the parent of this <see cref="TucRecord"/> instance.</param>
        public abstract void Init(Tuc parent, double chainage, double globalChainage, 
            string name, string code, string elemInfoType, string elemTypeHor, string elemTypeVert, double trackEast, double trackNorth, 
            double trackElevation, double trackCant, double measEast, double measNorth, double measElevationLeft, 
            double measElevationRight, double measCant, double lateral, double deltaElevationLeft,
            double deltaElevationRight, double twist2_5m, double twist3m, double twist5m, double twist10m, 
            double measHorVersine10m, double designedHorVersine10m, double measHorVersine20m, 
            double designedHorVersine20m, double diffToPrevHorVersine, double measVertVersine,
            double designedVertVersine, double gauge, double averageGauge, Side hRef);

        
        /// <summary>
        /// Initializes this <see cref="TucRecord"/> instance with the data from another passed <see cref="TucRecord"/>.
        /// </summary>
        /// <param name="parent">Tuc instance that is the parent of this <see cref="TucRecord"/> instance.</param>
        /// <param name="record">Instance of <see cref="TucRecord"/> to be copied from</param>
        public void Init(Tuc parent, TucRecord record)
        {
            // Name and Code come after the two chainages here, unlike in the other record types
            // where the name comes first. This matches the abstract signature, so a reorder must
            // change both places. The getter ElemTypeInfo feeds the parameter elemInfoType. The 10
            // m horizontal versines are passed before the 20 m ones even though the properties are
            // declared the other way round. The four twist values go in order by base length: 2.5
            // m, 3 m, 5 m, 10 m. All of these are doubles or strings, so a swap compiles and only
            // shows up as wrong values. HRef is the only non-string, non-double value. A null
            // record throws NullReferenceException, and a null parent is passed on unchecked.
            Init(parent, record.Chainage, record.GlobalChainage, record.Name, record.Code, record.ElemTypeInfo, record.ElemTypeHor, record.ElemTypeVert,
                record.TrackEast, record.TrackNorth, record.TrackElevation, record.TrackCant,
                record.MeasEast, record.MeasNorth, record.MeasElevationLeft, record.MeasElevationRight,
                record.MeasCant, record.Lateral, record.DeltaElevationLeft, record.DeltaElevationRight,
                record.Twist2_5m, record.Twist3m, record.Twist5m, record.Twist10m, record.MeasHorVersine10m,
                record.DesignedHorVersine10m, record.MeasHorVersine20m, record.DesignedHorVersine20m,
                record.DiffToPrevHorVersine, record.MeasVertVersine, record.DesignedVertVersine, record.Gauge,
                record.AverageGauge, record.HRef);
        }

        #endregion


        #region Public properties

        /// <summary>
        /// Gets/sets the name.
        /// </summary>
        public abstract string Name { get; set; }


        /// <summary>
        /// Gets/sets the code.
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
        /// Gets/sets the element type information.
        /// </summary>
        public abstract string ElemTypeInfo { get; set; }


        /// <summary>
        ///  Gets/sets the element type horizontal.
        /// </summary>
        public abstract string ElemTypeHor { get; set; }


        /// <summary>
        /// Gets/sets the element type vertical.
        /// </summary>
        public abstract string ElemTypeVert { get; set; }


        /// <summary>
        /// Gets/sets the track easting (in m).
        /// </summary>
        public abstract double TrackEast { get; set; }


        /// <summary>
        /// Gets/sets the track northing (in m).
        /// </summary>
        public abstract double TrackNorth { get; set; }


        /// <summary>
        /// Gets/sets the track elevation (in m).
        /// </summary>
        public abstract double TrackElevation { get; set; }


        /// <summary>
        /// Gets/sets the track cant (in mm).
        /// </summary>
        public abstract double TrackCant { get; set; }


        /// <summary>
        /// Gets/sets the measured easting (in m).
        /// </summary>
        public abstract double MeasEast { get; set; }


        /// <summary>
        /// Gets/sets the measured northing (in m).
        /// </summary>
        public abstract double MeasNorth { get; set; }


        /// <summary>
        /// Gets/sets the measured elevation left (in m).
        /// </summary>
        public abstract double MeasElevationLeft { get; set; }


        /// <summary>
        /// Gets/sets the measured elevation right (in m).
        /// </summary>
        public abstract double MeasElevationRight { get; set; }


        /// <summary>
        /// Gets/sets the measured cant (in mm).
        /// </summary>
        public abstract double MeasCant { get; set; }


        /// <summary>
        /// Gets/sets the lateral difference (in mm).
        /// </summary>
        public abstract double Lateral { get; set; }


        /// <summary>
        /// Gets/sets the delta elevation left (in mm).
        /// </summary>
        public abstract double DeltaElevationLeft { get; set; }


        /// <summary>
        /// Gets/sets the delta elevation right (in mm).
        /// </summary>
        public abstract double DeltaElevationRight { get; set; }


        /// <summary>
        /// Gets/sets the Twist2.5m (in rad).
        /// </summary>
        public abstract double Twist2_5m { get; set; }


        /// <summary>
        /// Gets/sets the Twist3m (in rad).
        /// </summary>
        public abstract double Twist3m { get; set; }


        /// <summary>
        /// Gets/sets the Twist5m (in rad).
        /// </summary>
        public abstract double Twist5m { get; set; }


        /// <summary>
        /// Gets/sets the Twist10m (in rad).
        /// </summary>
        public abstract double Twist10m { get; set; }


        /// <summary>
        /// Gets/sets the measured horizontal versine 20.0m (in mm).
        /// </summary>
        public abstract double MeasHorVersine20m { get; set; }


        /// <summary>
        /// Gets/sets the designed horizontal versine 20.0m (in mm).
        /// </summary>
        public abstract double DesignedHorVersine20m { get; set; }


        /// <summary>
        /// Gets/sets the measured horizontal versine 10.0m (in mm).
        /// </summary>
        public abstract double MeasHorVersine10m { get; set; }


        /// <summary>
        /// Gets/sets the designed horizontal versine 10.0m (in mm).
        /// </summary>
        public abstract double DesignedHorVersine10m { get; set; }


        /// <summary>
        /// Gets/sets the difference to previous horizontal versine (in mm).
        /// </summary>
        public abstract double DiffToPrevHorVersine { get; set; }


        /// <summary>
        /// Gets/sets the measured vertical versine (in mm).
        /// </summary>
        public abstract double MeasVertVersine { get; set; }


        /// <summary>
        /// Gets/sets the designed vertical versine (in mm).
        /// </summary>
        public abstract double DesignedVertVersine { get; set; }


        /// <summary>
        /// Gets/sets the gauge (in mm).
        /// </summary>
        public abstract double Gauge { get; set; }


        /// <summary>
        /// Gets/sets the average gauge (over 3.33 m) (in mm).
        /// </summary>
        public abstract double AverageGauge { get; set; }


        /// <summary>
        /// Gets/sets the horizontal reference rail.
        /// </summary>
        public abstract Side HRef { get; set; }

        #endregion
    }
}
