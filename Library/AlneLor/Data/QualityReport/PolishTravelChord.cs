/*
 * Abstract model of a travel-chord job and its result rows. The job carries its settings, and
 * GetRecords, ClearRecords and Delete manage the rows that belong to it. Each record is bound to a
 * job and filled through a single internal Init. The copy overload reads every property of another
 * record and routes them through that Init, so the concrete store sees one call whether a record
 * is new or copied.
 */
using System;
using System.Collections.Generic;
using AlneLor.Data.Common;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Settings of one Polish travel-chord job: line, section, track, chord lengths, twist base,
    /// thresholds, chainage range and which reports to print.
    /// </summary>
    public abstract class PolishTravelChordJob
    {
        public abstract string Name { get; set; }
        public abstract string Line { get; set; }
        public abstract string Section { get; set; }
        public abstract int TrackNumber { get; set; }
        public abstract double TwistBase { get; set; }
        public abstract double DesignSpeed { get; set; }
        public abstract double ChordLengthFwdHorizontal { get; set; }
        public abstract double ChordLengthBwdHorizontal { get; set; }
        public abstract double ChordLengthFwdVertical { get; set; }
        public abstract double ChordLengthBwdVertical { get; set; }
        public abstract DateTime Date { get; set; }
        public abstract double StartChainage { get; set; }
        public abstract double EndChainage { get; set; }
        public abstract PolishTravelChordThresholdType ThresholdType { get; set; }
        public abstract TrafoGridInterpolationMethod GridInterpolationMethod { get; set; }
        public abstract bool ReportNumerical { get; set; }
        public abstract bool ReportGraphical { get; set; }
        public abstract bool ReportSynthetic { get; set; }
        /// <summary>
        /// Not among Init's parameters, so it keeps its prior value unless it is set separately.
        /// </summary>
        public abstract bool ForceRecalculation { get; set; }
        /// <summary>
        /// MeasureTrack and ReferenceTrack are not passed to Init either; they have to be assigned
        /// after Init for a job to refer to its tracks.
        /// </summary>
        public abstract SplineTrack MeasureTrack { get; set; }
        public abstract ReferenceTrack ReferenceTrack { get; set; }

        public abstract void ClearRecords();
        public abstract void Delete();
        /// <summary>
        /// The parameter order differs from the property order: the four chord lengths come before
        /// twistBase and designSpeed, and thresholdType comes before date, so positional calls must
        /// follow this list rather than the properties above.
        /// </summary>
        public abstract void Init(string name, string line, string section, int trackNumber, double chordLengthFwdHorizontal, double chordLengthBwdHorizontal,
            double chordLengthFwdVertical, double chordLengthBwdVertical, double twistBase, double designSpeed, PolishTravelChordThresholdType thresholdType,
            DateTime date, double startChainage, double endChainage, TrafoGridInterpolationMethod gridInterpolationMethod,
            bool reportNumerical, bool reportGraphical, bool reportSynthetic);
        /// <summary>
        /// The job's rows; ClearRecords removes them as a group and leaves the job's own settings
        /// in place.
        /// </summary>
        public abstract List<PolishTravelChordRecord> GetRecords();
    }

    /// <summary>
    /// One row of a Polish travel-chord job: design and measured cant, gauge and versines per side,
    /// twist and gradient at one chainage.
    /// </summary>
    public abstract class PolishTravelChordRecord
    {
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract string Code { get; set; }
        public abstract double RefCant { get; set; }
        public abstract double MeasCant { get; set; }
        public abstract double RefGauge { get; set; }
        public abstract double MeasGauge { get; set; }
        public abstract double HorizontalVersaineLeftMeas { get; set; }
        public abstract double HorizontalVersaineRightMeas { get; set; }
        public abstract double HorizontalVersaineLeftDesign { get; set; }
        public abstract double HorizontalVersaineRightDesign { get; set; }
        public abstract double VerticalVersaineLeftMeas { get; set; }
        public abstract double VerticalVersaineRightMeas { get; set; }
        public abstract double VerticalVersaineLeftDesign { get; set; }
        public abstract double VerticalVersaineRightDesign { get; set; }
        public abstract double Twist { get; set; }
        public abstract double Gradient { get; set; }
        /// <summary>
        /// Internal; the copy Init passes it in the slot of Init's printableHashCode parameter, so
        /// the Label travels with a copied record.
        /// </summary>
        internal abstract string Label { get; set; }
        public abstract Side HRef { get; set; }

        /// <summary>
        /// The versine arguments are grouped per side, left measured, left design, right measured,
        /// right design, then the same for vertical. The properties above list measured left and
        /// right before design, so the two orders differ.
        /// </summary>
        internal abstract void Init(PolishTravelChordJob job, double chainage, double globalChainage, string code, double refCant, double measCant,
            double refGauge, double measGauge, double horizontalVersaineLeftMeas, double horizontalVersaineLeftDesign, double horizontalVersaineRightMeas,
            double horizontalVersaineRightDesign, double verticalVersaineLeftMeas, double verticalVersaineLeftDesign, double verticalVersaineRightMeas,
            double verticalVersaineRightDesign, double twist, double gradient, string printableHashCode, Side hRef);

        /// <summary>
        /// Copies every value of another record, Label included, through the abstract Init.
        /// </summary>
        internal void Init(PolishTravelChordJob job, PolishTravelChordRecord record)
        {
            // The source record's job is never read; the copy belongs to the job passed in, so a
            // record can be moved into another job this way.
            Init(job, record.Chainage, record.GlobalChainage, record.Code, record.RefCant, record.MeasCant, record.RefGauge, record.MeasGauge,
                record.HorizontalVersaineLeftMeas, record.HorizontalVersaineLeftDesign, record.HorizontalVersaineRightMeas, record.HorizontalVersaineRightDesign,
                record.VerticalVersaineLeftMeas, record.VerticalVersaineLeftDesign, record.VerticalVersaineRightMeas, record.VerticalVersaineRightDesign,
                record.Twist, record.Gradient, record.Label, record.HRef);
        }
    }
}
