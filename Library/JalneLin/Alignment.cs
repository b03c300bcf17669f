/*
 * Builds the alignment's calculation once, in the constructor, by passing the band files,
 * settings, precamber records and height offsets to AlignmentDatafactory. After that the file
 * names, precamber list, axis, chainage line and station conversion all forward to that
 * calculation, which cannot be replaced. Only TrackType is kept apart, copied from the settings.
 */
using System.Collections.Generic;
using IxmeTix.Berechnung;
using Brimeto.Rw.Core.Track.Metadata.Generic.HeightOffset;
using Brimeto.Rw.JalneLin;
using Brimeto.Rw.JalneLin.Interfaces;
using Brimeto.Rw.JalneLin.Provider;

namespace JalneLin
{
    /// <summary>
    /// An alignment as the exports, hashes and track factories see it: its files and the
    /// calculation built for them by AlignmentDatafactory, or a B-spline track alignment.
    /// </summary>
    public partial class Alignment
    {
        private readonly IAlignment calculation;

        /// <summary>
        /// Builds an alignment without precamber records or height offsets; both reach the factory
        /// as null.
        /// </summary>
        public Alignment(AlignmentFiles files, AlignmentSettings settings)
            : this(files, settings, null, null)
        { }

        public Alignment(AlignmentFiles files, AlignmentSettings settings, List<IPrecamberRecord> precamber, TrackHeightOffsetMetadata heightOffsets)
        {
            // The track type is taken from the settings before the factory runs, so it does not
            // depend on what the calculation reports.
            TrackType = settings.TrackType;
            calculation = AlignmentDatafactory.CreateAlignment(files, settings, precamber, heightOffsets);
        }

        public TrackType TrackType { get; }

        public string HorAlignmentFile => calculation.HorAlignmentFile;

        public string HorAlignmentKmFile => calculation.HorAlignmentKmFile;

        public string VertAlignmentFile => calculation.VertAlignmentFile;

        public string CantAlignmentFile => calculation.CantAlignmentFile;

        public string GaugeExtensionFile => calculation.GaugeExtensionFile;

        public string PrecamberFile => calculation.PrecamberFile;

        public List<IPrecamberRecord> Precamber => calculation.Precamber;

        public CTrasse Achse => calculation.Axis;

        public CTrasse Kilometer => calculation.Chainage;

        /// <summary>
        /// The conversion is left entirely to the calculation; this class adds no check or caching
        /// of its own.
        /// </summary>
        public double LocalToInternalChainage(double localStation)
        {
            return calculation.LocalToInternalChainage(localStation);
        }
    }
}
