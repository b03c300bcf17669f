using System;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track;

namespace Brimeto.Rw.IO.BinaryStreams.Sections
{
    /// <summary>
    /// A cross section of scan points around a local chainage of a track, with the side tracks
    /// seen in it. Points hold their lateral, height and chainage offset from the section centre.
    /// </summary>
    public class ScanSection
    {
        /// <summary>
        /// A section to be written: stamped now, its points are handed to the writer one by one.
        /// </summary>
        public ScanSection(string analysis3DName, BSplineTrack track, double localChainage, double halfSectionThickness,
            BSplineTrack[] sideTracks)
            : this(analysis3DName, DateTimeOffset.Now, track, localChainage, halfSectionThickness, sideTracks,
                Array.Empty<ScanSectionPoint>())
        {
        }

        public ScanSection(string analysis3DName, DateTimeOffset timestamp, BSplineTrack track, double localChainage,
            double halfSectionThickness, BSplineTrack[] sideTracks, ScanSectionPoint[] points)
        {
            Analysis3DName = analysis3DName ?? throw new ArgumentNullException(nameof(analysis3DName));
            Track = track ?? throw new ArgumentNullException(nameof(track));
            SideTracks = sideTracks ?? throw new ArgumentNullException(nameof(sideTracks));
            Points = points ?? throw new ArgumentNullException(nameof(points));
            Timestamp = timestamp;
            LocalChainage = localChainage;
            HalfSectionThickness = halfSectionThickness;
        }

        public string Analysis3DName { get; }

        public DateTimeOffset Timestamp { get; }

        public BSplineTrack Track { get; }

        public double LocalChainage { get; }

        public double HalfSectionThickness { get; }

        public BSplineTrack[] SideTracks { get; }

        public ScanSectionPoint[] Points { get; }
    }
}
