/*
 * Abstract measure line that adds an identifier, a sort index, a chainage and index range with a
 * fit status at each end, and fit settings for the low and high ends, all as abstract properties.
 * The protected fields give implementations storage for these values. The class holds no logic, so
 * nothing here checks that MinChainage stays below MaxChainage or that MinIndex stays below
 * MaxIndex.
 */
using AlneLor.Undo;

namespace AlneLor.Data.CylenixRec {
    /// <summary>
    /// A measure line of a cant
    /// </summary>
    public abstract class ResultMeasureLine : MeasureLine {

        /// <summary>
        /// Low-end and high-end fields come in matching pairs of the same type, so both ends of the
        /// line carry the same set of fit parameters.
        /// </summary>
        protected int   m_LowEndCorMaxIndex;
        protected double m_LowEndFitLength;
        protected int    m_HighEndCorMaxIndex;
        protected double m_HighEndFitLength;
        protected double m_LowEndFitLengthFactor;
        protected double m_HighEndFitLengthFactor;
        protected LineFitWeighting m_HighEndWeighting;
        protected LineFitWeighting m_LowEndWeighting;
        
        protected int          m_LineId;
        protected int          m_SortIndex;
        protected double       m_MinChainage;
        protected double       m_MaxChainage;
        protected int          m_MinIndex;
        protected int          m_MaxIndex;
        protected FitStatus    m_MinFitStatus;
        protected FitStatus    m_MaxFitStatus;

        public abstract int LineId { get; set; }
        public abstract int SortIndex { get; set; }
        public abstract double MinChainage { get; set; }
        public abstract double MaxChainage { get; set; }
        public abstract int MinIndex { get; set; }
        public abstract int MaxIndex { get; set; }
        public abstract FitStatus MinFitStatus { get; set; }
        public abstract FitStatus MaxFitStatus { get; set; }

        public abstract int    LowEndCorMaxIndex { get; set; }
        public abstract double LowEndFitLength { get; set; }
        public abstract int HighEndCorMaxIndex { get; set; }
        public abstract double HighEndFitLength { get; set; }
        public abstract double LowEndFitLengthFactor { get; set; }
        public abstract double HighEndFitLengthFactor { get; set; }        
        public abstract LineFitWeighting LowEndWeighting { get; set; }
        public abstract LineFitWeighting HighEndWeighting { get; set; }
        public abstract IUndoContainer UndoContainer { get; }


    }
}
