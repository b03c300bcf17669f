/*
 * Defines an abstract field between two masts that provides a reference track, with grid, gap,
 * orientation and correction values plus the equipment used for measuring. Several Init overloads
 * fill in defaults and chain down to the single full abstract Init. Along the way they build a
 * name from the masts, take the length from the chainage difference, create a new Guid, and read
 * the scale, grid, gap and correction defaults from the protected fields. Cart2Align passes
 * coordinate conversion on to the alignment line list and falls back to an empty LinePoint.
 */
using System;
using System.Collections.Generic;
using AlneLor.Data.Basic;
using AlneLor.Data.Common;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Interfaces.Common;
using AlneLor.Undo;

namespace AlneLor.Data.Vorsys
{
    public abstract class MastField : IReferenceTrackProvider
    {
        public abstract string Name { get; set; }
        public abstract string Guid { get; set; }
        public abstract ReferenceTrack ReferenceTrack { get; set; }
        public abstract Mast MastA { get; set; }
        public abstract Mast MastB { get; set; }
        public abstract double Distance { get; set; }
        public abstract double Azimuth { get; set; }
        public abstract double ObservationScale { get; set; }
        public abstract double InitGap { get; set; }
        public abstract double EndGap { get; set; }
        public abstract double GridWidth { get; set; }
        public abstract bool Inverted { get; set; }
        public abstract double Length { get; set; }
        public abstract GlobalChainagePoint StartPoint { get; set; }
        public abstract GlobalChainagePoint EndPoint { get; set; }
        public abstract SgLine GlobalLine { get; set; }
        public abstract double Orientation { get; set; }
        public abstract double HzAngleCorr { get; set; }
        public abstract double VAngleCorr { get; set; }
        public abstract double HCorr { get; set; }
        /// <summary>
        /// HeightCorr is only an alias: reading or writing it goes through the abstract HCorr
        /// property.
        /// </summary>
        public double HeightCorr{get => HCorr;set=> HCorr = value;}
        /// <summary>
        /// A null mast adds an empty name. For example, mast A named M1 with b null gives M1
        /// followed by the StringTable separator and nothing after it.
        /// </summary>
        public static string CreateFieldName(Mast a, Mast b)
        {
            string mastNameA = "";                                                                  
            if (a != null) mastNameA = a.Name;

            string mastNameB = "";                                                                  
            if (b != null) mastNameB = b.Name;

            return mastNameA + StringTable.pao(19074) + mastNameB;
        }

        /// <summary>
        /// Ori is an alias that reads and writes the abstract Orientation property.
        /// </summary>
        public double Ori
        {
            get => Orientation;
            set => Orientation = value;
        }
        
        public abstract bool Delete();

        public abstract Tribrach Tribrach { get; set; }
        public abstract Trolley PrismTrolley { get; set; }
        public abstract Trolley TachyTrolley { get; set; }
        public abstract TrolleyOrientation PrismTrolleyOri { get; set; }
        public abstract TrolleyCalibration TachyTrolleyCalibration { get; set; }
        public abstract TrolleyCalibration PrismTrolleyCalibration { get; set; }
        public abstract BackSight BackSight { get; set; }
        public abstract AlignmentLineList AlignmentLinesList { get; set; }
        
        public abstract List<VorsysPoint> MeasurePoints(VorsysPointType type);
        public abstract List<VorsysPoint> MeasurePoints();
        public abstract List<VorsysPoint> MeasurePointsTrack();

        public abstract List<VorsysProfilerPoint> VorsysProfilerPoints();
        public abstract List<VorsysProfilerPoint> VorsysProfilerPoints(ProfilerPointType pointType);

        public abstract bool Deleted { get; set; }
        
        /// <summary>
        /// This overload is the common point where the shorter overloads meet before the full
        /// abstract Init is called.
        /// </summary>
        public virtual void Init(Job job,string name, Mast mastA, Mast mastB, double gridwidth, double initgap, double endgap,
            bool inverted, Trolley tachyTrolley, Tribrach tribrach, Trolley prismTrolley,
            TrolleyOrientation prismTrolleyOri, TrolleyCalibration tachyTrolleyCalibration,
            TrolleyCalibration prismTrolleyCalibration, BackSight backSight)
        {
            // The orientation is not worked out from the masts; this overload always passes 1e8 to
            // the full Init.
            double orientation = 1e8;
            double length = 0.0;
            if (mastA != null && mastB != null)
            {
                // Length is the absolute chainage difference, so mast order does not matter. For
                // example, A at 120.0 and B at 95.5 gives 24.5. The length stays 0 when either
                // mast is null.
                length = Math.Abs(mastB.Chainage - mastA.Chainage);
            }

            // One GlobalChainagePoint instance is passed as both startPoint and endPoint.
            GlobalChainagePoint gcp = new GlobalChainagePoint();
            // Each call creates a new Guid string, so calling Init again gives the field a new
            // identity. The scale and the three corrections come from the protected fields as they
            // stand, which start at 1.0 and 0.
            Init(job, name, System.Guid.NewGuid().ToString(), mastA, mastB, gcp, gcp, gridwidth, initgap, endgap, orientation, inverted, length,
                m_Scale, m_HCorr, m_HzAngleCorr, m_VAngleCorr, tachyTrolley, tribrach, prismTrolley, prismTrolleyOri, tachyTrolleyCalibration, prismTrolleyCalibration, backSight);
        }

        public virtual void Init(Job job, Mast mastA, Mast mastB, double gridwidth, double initgap, double endgap,
            bool inverted, Trolley tachyTrolley, Tribrach tribrach, Trolley prismTrolley,
            TrolleyOrientation prismTrolleyOri, TrolleyCalibration tachyTrolleyCalibration,
            TrolleyCalibration prismTrolleyCalibration, BackSight backSight)
        {
            // The name is built from the two masts, and then the call continues through the
            // overload that takes an explicit name.
            Init(job, CreateFieldName(mastA, mastB), mastA, mastB, gridwidth, initgap, endgap, inverted,
                tachyTrolley, tribrach, prismTrolley, prismTrolleyOri, tachyTrolleyCalibration, prismTrolleyCalibration, backSight);
        }

        public virtual void Init(Job job, Mast mastA, Mast mastB,
            bool inverted, Trolley tachyTrolley, Tribrach tribrach, Trolley prismTrolley,
            TrolleyOrientation prismTrolleyOri, TrolleyCalibration tachyTrolleyCalibration,
            TrolleyCalibration prismTrolleyCalibration, BackSight backSight)
        {
            // The name is built from the masts, and then the call goes on to the overload below,
            // which adds the grid and gap defaults.
            Init(job, CreateFieldName(mastA, mastB), mastA, mastB, inverted,
                tachyTrolley, tribrach, prismTrolley, prismTrolleyOri, tachyTrolleyCalibration, prismTrolleyCalibration, backSight);
        }

        public virtual void Init(Job job, string name, Mast mastA, Mast mastB,
            bool inverted, Trolley tachyTrolley, Tribrach tribrach, Trolley prismTrolley,
            TrolleyOrientation prismTrolleyOri, TrolleyCalibration tachyTrolleyCalibration,
            TrolleyCalibration prismTrolleyCalibration, BackSight backSight)
        {
            // The grid width and gaps come from m_GridWidth, m_InitGap and m_EndGap as they stand,
            // which start at 5.0, 0 and 0.
            Init(job, name, mastA, mastB, m_GridWidth, m_InitGap, m_EndGap, inverted,
                tachyTrolley, tribrach, prismTrolley, prismTrolleyOri, tachyTrolleyCalibration, prismTrolleyCalibration, backSight);
        }


        public abstract void Init(Job job, string name, string guid, Mast mastA, Mast mastB, GlobalChainagePoint startPoint,
                GlobalChainagePoint endPoint, double gridwidth, double initgap, double endgap, double orientation, bool inverted, double length,
                double scale, double hCorr, double hzAngleCorr, double vzAngleCorr, Trolley tachyTrolley, Tribrach tribrach, Trolley prismTrolley,
                TrolleyOrientation prismTrolleyOri, TrolleyCalibration tachyTrolleyCalibration, TrolleyCalibration prismTrolleyCalibration, BackSight backSight);

        public abstract void Init(Job job, MastField mf);
        public abstract MastField Clone(Job job);

        /// <summary>
        /// The protected backing values are read by the convenience Init overloads as defaults.
        /// Scale starts at 1.0, grid width at 5.0, and the others at 0, false or null.
        /// </summary>
        protected double m_Scale = 1.0;
        protected double m_GridWidth = 5.0;
        protected double m_Distance;
        protected double m_Azimuth;
        protected double m_InitGap;
        protected double m_EndGap;
        protected bool m_Inverted;
        protected double m_Length;
        protected GlobalChainagePoint m_StartPoint;
        protected GlobalChainagePoint m_EndPoint;
        protected SgLine m_GlobalLine;
        protected double m_Orientation;
        protected double m_HzAngleCorr;
        protected double m_VAngleCorr;
        protected double m_HCorr;
        /// <summary>
        /// The error status starts as OK until the implementing class changes it.
        /// </summary>
        protected ErrorStatus m_ErrorStatus = ErrorStatus.OK;
        protected bool m_Deleted;

        public abstract ErrorStatus ErrorStatus { get; set; }
        
        /// <summary>
        /// Returns the list's own Cart2Align result only when the list exists, holds at least one
        /// line and returns a non-null point. Otherwise it returns a new default LinePoint, so this
        /// method never returns null.
        /// </summary>
        public LinePoint Cart2Align(VelreRo mp)
        {
            LinePoint foundLp = new LinePoint();
            
            if (AlignmentLinesList != null)
            {
                int nrAlignments = AlignmentLinesList.Count;

                if (nrAlignments > 0)
                {
                    LinePoint lp = AlignmentLinesList.Cart2Align(mp);

                    if (lp != null)
                    {
                        return lp;
                    }                   
                }              
            }
            return foundLp;
        }

        public override string ToString()
        {
            // The StringTable text stands in for the reference track name when the field has no
            // reference track.
            string referenceTrackName = StringTable.pao(19103);
            if (ReferenceTrack != null) referenceTrackName = ReferenceTrack.Name;

            // The field name and the track name are inserted into a format string taken from
            // StringTable.
            return string.Format(StringTable.pao(19101), Name, referenceTrackName);
        }

        public abstract IUndoContainer UndoContainer { get; }
        protected MastField()
        {
        }
    }
}
