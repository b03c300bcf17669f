/*
 * Turns an alignment built from band files into one that carries a sampled B-spline track, and
 * wraps such a track in an alignment. The constructor stores the track inside a TrackAlignment
 * calculation, and GetBSplineTrack can only return a track when the calculation is of that kind.
 * ConvertToBSplineTrackAlignment first fixes the internal start and end, then samples reference
 * line points and stations. It then builds the chainage line and the metadata from the same
 * calculation, and returns a new Alignment. The current object is not changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Metadata;
using Brimeto.Rw.Core.Track.Metadata.ChainageData;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.JalneLin;
using Brimeto.Rw.JalneLin.Interfaces;
using TortaDex;
using Direction = TortaDex.Direction;
using VerticalCurveType = Brimeto.Rw.JalneLin.VerticalCurveType;

namespace JalneLin
{
    /// <summary>
    /// The B-spline side of the alignment: a track alignment, and the conversion of a band-file
    /// alignment into one.
    /// </summary>
    public partial class Alignment
    {
        /// <summary>
        /// Distance in local chainage between the sampled track points.
        /// </summary>
        private const double SampleInterval = 1.0;

        /// <summary>
        /// Every band file name and reference flag is passed on unchanged, so the new alignment
        /// points to the same source files as the one it was made from.
        /// </summary>
        public Alignment(BSplineTrack track, TrackType trackType, string horAlignmentFile, string horAlignmentKmFile, string vertAlignmentFile,
            bool vertAlignRef2Chainage, string cantAlignmentFile, bool cantRef2Chainage, string gaugeExtensionFile, bool gaugeExt2Chainage,
            string precamberFile, List<IPrecamberRecord> precamber)
        {
            TrackType = trackType;
            calculation = new TrackAlignment(track, trackType, horAlignmentFile, horAlignmentKmFile, vertAlignmentFile, vertAlignRef2Chainage,
                cantAlignmentFile, cantRef2Chainage, gaugeExtensionFile, gaugeExt2Chainage, precamberFile, precamber);
        }

        /// <summary>
        /// The track of a track alignment; an alignment from band files has none.
        /// </summary>
        public BSplineTrack GetBSplineTrack()
        {
            if (calculation is TrackAlignment trackAlignment)
            {
                return trackAlignment.Track;
            }
            // Any calculation that is not a TrackAlignment ends here, with the track type as the
            // exception message.
            throw new InvalidOperationException(TrackType.ToString());
        }

        /// <summary>
        /// Samples the alignment every metre of local chainage between the project start and end
        /// (narrowed to the given global stations) into a B-spline track with the alignment's
        /// chainage, reference rails and metadata. A progress callback (0–100) that returns true
        /// cancels the conversion.
        /// </summary>
        public Alignment ConvertToBSplineTrackAlignment(double referenceGauge, double baseCant, double? importGlobalStartStation,
            double? importGlobalEndStation, Func<int, bool> progressCallback)
        {
            IAlignment a = calculation;
            double start = double.NaN, end = double.NaN;
            // The project range must be found before anything else can be sampled; if it fails,
            // the exception message is the horizontal alignment file name.
            if (!a.GenerateProjectStartAndEnd(ref start, ref end))
            {
                throw new InvalidOperationException(HorAlignmentFile);
            }
            if (importGlobalStartStation.HasValue)
            {
                // The import limits can only narrow the project range, never widen it: start takes
                // the larger value and end the smaller.
                start = Math.Max(start, a.GlobalToInternalChainage(importGlobalStartStation.Value, true));
            }
            if (importGlobalEndStation.HasValue)
            {
                end = Math.Min(end, a.GlobalToInternalChainage(importGlobalEndStation.Value, false));
            }
            double localStart = a.InternalToLocalChainage(start);
            double localEnd = a.InternalToLocalChainage(end);

            List<ChainageSpan> jumps = (a as AlignmentCalculator)?.GetChainageJumps().ToList() ?? new List<ChainageSpan>();
            var points = new List<TrackDataPoint>();
            var stations = new List<double>();
            // The small offset keeps rounding noise from adding one more sample. Example: local
            // 100 to 102.5 gives ceil(2.5 − 1e-9) = 3, so samples are taken at 100, 101, 102 and
            // 102.5. A span of 2.0000000001 gives 2, not 3.
            int count = (int)Math.Ceiling((localEnd - localStart) / SampleInterval - 1e-9);
            for (int i = 0; i <= count; i++)
            {
                // The last step is clamped, so the final sample lies exactly on localEnd even when
                // the span is not a whole number of metres.
                double local = Math.Min(localStart + i * SampleInterval, localEnd);
                double chainage = a.LocalToInternalChainage(local);
                TrafoResult r = a.Align2Cart(chainage, 0, 0, referenceGauge, baseCant);
                AIPoint p = r.RefLinePoint;
                // A sample whose easting or elevation is NaN is skipped. Points and stations are
                // only added inside this branch, so the two lists stay the same length.
                if (!double.IsNaN(p.East) && !double.IsNaN(p.Elevation))
                {
                    double cant = a.GetCant(local, Direction.RIGHT) - a.GetCant(local, Direction.LEFT);
                    // A NaN cant gives a level inclination. Otherwise the right-minus-left cant
                    // difference, divided by baseCant, is the sine of the inclination.
                    double inclination = double.IsNaN(cant) ? 0.0 : Math.Asin(cant / baseCant);
                    points.Add(new TrackDesignDataPoint(p.East, p.North, p.Elevation, inclination, referenceGauge,
                        r.HeightRefLine.ToSide(), r.PositionRefLine.ToSide(), local, 0.0));
                    // Internal stations of the chainage line run on without the jumps.
                    stations.Add(chainage + jumps.Where(j => j.End <= chainage).Sum(j => j.Start - j.End));
                }
                // Progress is reported for skipped samples as well. It uses integer percent, and
                // Math.Max(count, 1) avoids dividing by zero when start equals end.
                if (progressCallback != null && progressCallback(100 * i / Math.Max(count, 1)))
                {
                    throw new OperationCanceledException();
                }
            }

            var localTrack = new LocalBSplineTrack(points, BSplineTrackSource.AlignmentGenerated, referenceGauge, baseCant, localStart, localEnd);
            // Only jumps that end strictly inside the range become equations. Both lists are
            // framed by start and end with a delta of 0, so their entries match index for index.
            var equationStations = new[] { start }.Concat(jumps.Where(j => start < j.End && j.End < end).Select(j => j.End)).Concat(new[] { end }).ToArray();
            var equationDeltas = new[] { 0.0 }.Concat(jumps.Where(j => start < j.End && j.End < end).Select(j => j.Start - j.End)).Concat(new[] { 0.0 }).ToArray();
            var chainageLine = new ChainageLine(points.Select(x => x.GetPoint()), stations, equationStations, equationDeltas);
            // Calculations other than AlignmentCalculator fall back to parabolic vertical curves.
            VerticalCurveType verticalCurveType = (a as AlignmentCalculator)?.VerticalCurveType ?? VerticalCurveType.PARABOLA;
            var chainageItems = new List<ChainageMetadataItemBase>();
            chainageItems.AddRange(a.GetTrackMainPoints(verticalCurveType.ToCoreVerticalCurveType()));
            var intervalItems = new List<IntervalMetadataItemBase>();
            intervalItems.AddRange(a.GetAxisHorizontalElements());
            intervalItems.AddRange(a.BuildVerticalTrackElements(verticalCurveType.ToCoreVerticalCurveType()));
            intervalItems.AddRange(a.GetCantTrackElements());
            intervalItems.AddRange(a.GetGaugeExtensionElements());
            // Precamber elements are only added when precamber data is present.
            if (a.Precamber != null)
            {
                intervalItems.AddRange(a.GetPrecamberElements());
            }
            var track = new BSplineTrack(localTrack, chainageLine, new TrackMetadata(chainageItems, intervalItems, null));

            return new Alignment(track, TrackType, HorAlignmentFile, HorAlignmentKmFile, VertAlignmentFile, a.VertAlignRef2Chainage,
                CantAlignmentFile, a.CantRef2Chainage, GaugeExtensionFile, a.GaugeExt2Chainage, PrecamberFile, Precamber);
        }
    }
}
