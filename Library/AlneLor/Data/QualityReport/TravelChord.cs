/*
 * Abstract travelling-chord settings: horizontal and vertical chord lengths with two ratios each,
 * two twist range lengths and a list of TravelChordRecord rows. It is both an
 * IReferenceTrackProvider and an IAlignmentProvider, exposing a read-only Alignment. Concrete
 * subclasses implement Init(name) and the full Init. The short non-abstract Init applies one set
 * of chord values to both directions by forwarding to the full Init.
 */
using System.Collections.Generic;
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;

namespace AlneLor.Data.QualityReport
{
    public abstract class TravelChord : IAlignmentProvider, IReferenceTrackProvider
    {
        #region "Properties"
        public abstract string Name { get; set; }
        public abstract ReferenceTrack ReferenceTrack { get; set; }
        public abstract string DataSource { get; set; }
        public abstract double ShortHorChordLength { get; set; }
        public abstract double LongHorChordLength { get; set; }
        public abstract double ShortHorChordRatio { get; set; }
        public abstract double LongHorChordRatio { get; set; }
        public abstract double ShortHorChordRatio2 { get; set; }
        public abstract double LongHorChordRatio2 { get; set; }
        public abstract double ShortVertChordLength { get; set; }
        public abstract double LongVertChordLength { get; set; }
        public abstract double ShortVertChordRatio { get; set; }
        public abstract double LongVertChordRatio { get; set; }
        public abstract double ShortVertChordRatio2 { get; set; }
        public abstract double LongVertChordRatio2 { get; set; }
        public abstract double TwistRangeLength { get; set; }
        public abstract double Twist2RangeLength { get; set; }
        /// <summary>
        /// Getter only; ClearRecords empties it.
        /// </summary>
        public abstract List<TravelChordRecord> TravelChordRecords { get; }
        #endregion "Properties"

        #region "Init"
        public abstract void Init(string name);

        /// <summary>
        /// One chord length and ratio set serves both horizontal and vertical; use the full Init
        /// when they must differ.
        /// </summary>
        public void Init(
            string name,
            double shortChordLength,
            double longChordLength,
            double shortChordRatio,
            double shortChordRatio2,
            double longChordRatio,
            double longChordRatio2,
            double twistRangeLength,
            double twist2RangeLength)
        {
            // The same six chord arguments are passed twice, first as the horizontal and then as
            // the vertical group; ratio order is short, short2, long, long2, which differs from
            // the property declarations.
            this.Init(name, 
                shortChordLength, 
                longChordLength, 
                shortChordRatio, 
                shortChordRatio2, 
                longChordRatio, 
                longChordRatio2,
                shortChordLength,
                longChordLength,
                shortChordRatio,
                shortChordRatio2,
                longChordRatio,
                longChordRatio2,
                twistRangeLength,
                twist2RangeLength);
        }

        /// <summary>
        /// Each ratio pair comes right after its length, e.g. shortHorChordRatio then
        /// shortHorChordRatio2, so match arguments by this list.
        /// </summary>
        public abstract void Init(
            string name,
            double shortHorChordLength,
            double longHorChordLength,
            double shortHorChordRatio,
            double shortHorChordRatio2,
            double longHorChordRatio,
            double longHorChordRatio2,
            double shortVertChordLength,
            double longVertChordLength,
            double shortVertChordRatio,
            double shortVertChordRatio2,
            double longVertChordRatio,
            double longVertChordRatio2,
            double twistRangeLength,
            double twist2RangeLength);
        #endregion "Init"

        #region "Delete"
        public abstract void Delete();
        public abstract void ClearRecords();
        #endregion"Delete"

        #region "Alignment"
        /// <summary>
        /// Read-only here; IAlignmentProvider is satisfied through this property.
        /// </summary>
        public abstract Alignment Alignment { get; }
        #endregion "Alignment"
    }
}
