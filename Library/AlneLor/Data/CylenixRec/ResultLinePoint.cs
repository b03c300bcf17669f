using AlneLor.Data.Basic;
using AlneLor.Undo;

namespace AlneLor.Data.CylenixRec {
    /// <summary>
    /// A corrected point of a result line
    /// </summary>
    public abstract class ResultLinePoint : VelreRo {

        /// <summary>
        /// Id of the line this point belongs to; read and written through LineId.
        /// </summary>
        protected int    m_LineId;

        /// <summary>
        /// Correction terms kept apart from the raw East/North/Elevation inherited from VelreRo, so
        /// the uncorrected position stays available.
        /// </summary>
        protected double m_NorthCorr;
        protected double m_EastCorr;
        protected double m_ElevationCorr;
        protected double m_Azimuth;

        protected bool   m_Corrected;
        protected bool   m_Used;

        /// <summary>
        /// Two chainages are held: one measured along this line and one along the whole route.
        /// </summary>
        protected double m_InternalChainage;
        protected double m_GlobalChainage;

        protected double m_EdmDistance;
        /// <summary>
        /// Deleted starts false, so a point counts as live until Init or Deleted says otherwise.
        /// </summary>
        protected bool   m_Deleted = false;
        
        public abstract int LineId { get; set; }

        /// <summary>
        /// Returns the name of this point's line
        /// </summary>
        public abstract string LineName { get; }

        /// <summary>
        /// Returns the measure point
        /// </summary>
        public abstract LineMeasurePoint LineMeasPoint { get; }

        /// <summary>
        /// Returns the station this point belongs to
        /// </summary>
        public abstract Station Station { get; }
        
        /// <summary>
        /// Initializes the line point
        /// </summary>

        public abstract void Init(ResultLine line, LineMeasurePoint measurepoint
            , double edmDistance, double internalChainage, double globalChainage
            , double east, double north, double elevation
            , double eastCorr, double northCorr, double elevCorr, double azimuth, bool corrected, int lineId, bool deleted, bool used);

        /// <summary>
        /// Returns the chainage of the line point
        /// </summary>
        public abstract double InternalChainage { get; set; }

        /// <summary>
        /// Returns the chainage of the line point
        /// </summary>
        public abstract double GlobalChainage { get; set; }

        /// <summary>
        /// Returns the edm distance of the line point
        /// </summary>
        public abstract double EdmDistance { get; set; }

        /// <summary>
        /// Delete or undelete the point
        /// </summary>
        public abstract bool Deleted { get; set; }

        /// <summary>
        /// Separate from setting Deleted; what it does beyond the flag is left to the subclass.
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Returns the corrected east coordinate
        /// </summary>
        public abstract double EastCorrected { get; set; }

        /// <summary>
        /// Returns the corrected north coordinate
        /// </summary>
        public abstract double NorthCorrected { get; set; }

        /// <summary>
        /// Returns the corrected elevation
        /// </summary>
        public abstract double ElevationCorrected { get; set; }

        /// <summary>
        /// Azimuth is stored next to the corrections, and Corrected marks whether the correction
        /// values apply.
        /// </summary>
        public abstract double Azimuth { get; set; }

        public abstract bool Corrected { get; set; }

        /// <summary>
        /// Used flags whether this point takes part in the result; it is independent of Deleted.
        /// </summary>
        public abstract bool Used { get; set; }

        /// <summary>
        /// Lets subclasses record edits so they can be undone.
        /// </summary>
        public abstract IUndoContainer UndoContainer { get; }
    }
}
