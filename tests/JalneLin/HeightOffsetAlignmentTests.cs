/*
 * Checks that height offsets given to the alignment factory shift the reference line elevation.
 * The same chainage is evaluated on one alignment built with offset metadata and one built
 * without, and the difference is compared with the offset tilted by the gradient.
 */
using System;
using System.IO;
using Brimeto.Rw.Core.Track.Metadata.Generic.HeightOffset;
using Brimeto.Rw.JalneLin;
using Brimeto.Rw.JalneLin.Interfaces;
using Brimeto.Rw.JalneLin.Provider;
using JalneLin;
using TortaDex;
using Xunit;

namespace Tests.JalneLin
{
    public class HeightOffsetAlignmentTests
    {
        private static IAlignment Create(TrackHeightOffsetMetadata heightOffsets)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "align-kernel");
            var files = new AlignmentFiles(Path.Combine(dir, "axis.tdt"), Path.Combine(dir, "gradient.hdt"), Path.Combine(dir, "cant.udt"));
            // Both alignments in the test come from this helper, so they read the same three band
            // files and differ only in the offset metadata; null means no offsets.
            return AlignmentDatafactory.CreateAlignment(files, new AlignmentSettings(TrackType.DBNorm, VerticalCurveType.PARABOLA), null, heightOffsets);
        }

        // At 50 the track rises 3 in 130; an offset of 0.1 on both rails moves the point 0.1 along
        // the axis normal to the track, which is 0.1·cos(atan(3/130)) down.
        [Fact]
        public void HeightOffsetMovesTheElevation()
        {
            var offsets = new TrackHeightOffsetMetadata(new[] { new TrackHeightOffsetMetadataItem(50.0, 0.1, 0.1, "p", "") });

            AIPoint shifted = Create(offsets).Align2Cart(50.0, 0, 0, 1.435, 1.5).RefLinePoint;
            AIPoint plain = Create(null).Align2Cart(50.0, 0, 0, 1.435, 1.5).RefLinePoint;

            // The expected value is −0.1·cos(atan(0.023077)) ≈ −0.09997, only slightly smaller
            // than the plain offset because the gradient is shallow.
            Assert.Equal(-0.1 * Math.Cos(Math.Atan(3.0 / 130)), shifted.Elevation - plain.Elevation, 6);
        }
    }
}
