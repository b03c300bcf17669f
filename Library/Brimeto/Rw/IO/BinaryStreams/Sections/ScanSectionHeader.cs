/*
 * Keeps the header values as given: the constructor stores each argument without checks, a null
 * name included, and every property is read-only. NumSideTracks and PointCount are counts only;
 * the tracks and points themselves are not part of this object.
 */
using System;

namespace Brimeto.Rw.IO.BinaryStreams.Sections
{
    /// <summary>
    /// The header of a section file, readable without the tracks and points.
    /// </summary>
    public class ScanSectionHeader
    {
        public ScanSectionHeader(string analysis3DName, DateTimeOffset timestamp, double localStation,
            double halfSectionThickness, int numSideTracks, long pointCount)
        {
            Analysis3DName = analysis3DName;
            Timestamp = timestamp;
            LocalStation = localStation;
            HalfSectionThickness = halfSectionThickness;
            NumSideTracks = numSideTracks;
            PointCount = pointCount;
        }

        public string Analysis3DName { get; }

        public DateTimeOffset Timestamp { get; }

        public double LocalStation { get; }

        public double HalfSectionThickness { get; }

        public int NumSideTracks { get; }

        /// <summary>
        /// A long, so a count above int.MaxValue still fits.
        /// </summary>
        public long PointCount { get; }
    }
}
