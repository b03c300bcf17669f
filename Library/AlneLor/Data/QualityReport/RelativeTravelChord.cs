/*
 * Declares abstract contracts for a relative travel-chord quality report and its per-chainage
 * rows, with no implementation here. A report holds the chord and ratio settings and exposes its
 * rows through Records. Each row's Init receives the owning report along with its values, so rows
 * are set up against a report.
 */
using System.Collections.Generic;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Settings of one relative travel-chord report (chord lengths, ratios at start and end, twist
    /// range) and its records.
    /// </summary>
    public abstract class RelativeTravelChord
    {
        public abstract string Name { get; set; }
        public abstract string DataSource { get; set; }
        public abstract double ShortChordLength { get; set; }
        public abstract double LongChordLength { get; set; }
        public abstract double ShortChordRatioStart { get; set; }
        public abstract double ShortChordRatioEnd { get; set; }
        public abstract double LongChordRatioStart { get; set; }
        public abstract double LongChordRatioEnd { get; set; }
        public abstract double TwistRangeLength { get; set; }
        /// <summary>
        /// Read-only property: callers cannot swap in another list, so rows are changed through the
        /// returned list itself or emptied with ClearRecords.
        /// </summary>
        public abstract List<RelativeTravelChordRecord> Records { get; }

        public abstract void Init(string name);
        /// <summary>
        /// The arguments follow the property order: name first, then short and long chord lengths,
        /// short start and end ratios, long start and end ratios, and twist range length.
        /// </summary>
        public abstract void Init(string name, double shortC, double longC, double shortStart, double shortEnd, double longStart, double longEnd, double twist);
        public abstract void Delete();
        public abstract void ClearRecords();
    }

    /// <summary>
    /// One row of a relative travel-chord report: versines of both chords, radius, curvature,
    /// twist, cant, gauge and slope at one chainage.
    /// </summary>
    public abstract class RelativeTravelChordRecord
    {
        public abstract string Name { get; set; }
        public abstract string Code { get; set; }
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract double HorVersineLongChord { get; set; }
        public abstract double HorVersineShortChord { get; set; }
        public abstract double VertVersineLongChord { get; set; }
        public abstract double VertVersineShortChord { get; set; }
        public abstract double Radius { get; set; }
        public abstract double Curvature { get; set; }
        public abstract double Twist { get; set; }
        public abstract double MeasCant { get; set; }
        public abstract double MeasGauge { get; set; }
        public abstract double Slope { get; set; }
        public abstract Side HRef { get; set; }

        /// <summary>
        /// Takes the owning report as its first argument, then one value per property in
        /// declaration order, ending with HRef.
        /// </summary>
        public abstract void Init(RelativeTravelChord relativeTravelChord, string name, string code, double chainage, double globalChainage,
            double horVersLongChord, double horVersShortChord, double vertVersLongChord, double vertVersShortChord, double radius, double curvature,
            double twist, double measCant, double measGauge, double slope, Side hRef);
    }
}
