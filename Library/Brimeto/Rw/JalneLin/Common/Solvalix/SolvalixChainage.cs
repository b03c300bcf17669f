/*
 * Rebuilds a track's chainage line so that chainage follows driving edge stations measured along a
 * reference rail instead of the centerline. CreateSolvalixDrivingEdgeChainageLine validates the
 * reference points and prunes them to the track range. CreateChainagePoints then walks the track
 * in spans: before the first point, between each pair of consecutive points, and after the last
 * point. Each span is sampled at 1 m along the centerline, while the distance along the chosen
 * rail is summed in 0.04 m steps. AddInterpolatedChainages maps those summed distances linearly
 * onto the span's driving edge stations, and the resulting center points and chainages become a
 * new ChainageLine wrapped in a cloned track or Alignment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using JalneLin;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.JalneLin.Common.Solvalix
{
    public static class SolvalixChainage
    {
        const double NaturalBackChainageResolution = 1;
        const double OffsetResolution = 0.04;
        const double MinStationDivision = 0.001;

        public static Alignment ConvertToSolvalixChainage(Alignment alignment, IList<SolvalixReferenceRailData> solvalixLandXmlRefPointData)
        {
            // Only manually defined alignments with no km file are converted; any other alignment
            // raises ApplicationException before any work is done.
            if (alignment.TrackType != TrackType.Manually || !string.IsNullOrEmpty(alignment.HorAlignmentKmFile))
            {
                throw new ApplicationException();
            }

            return new Alignment(ConvertToSolvalixChainage(alignment.GetBSplineTrack(), solvalixLandXmlRefPointData), TrackType.Manually, alignment.HorAlignmentFile, alignment.HorAlignmentKmFile,
                alignment.VertAlignmentFile, false, alignment.CantAlignmentFile, false, alignment.GaugeExtensionFile, false, alignment.PrecamberFile, alignment.Precamber);
        }

        /// <summary>
        /// Returns a clone of specified track with altered chainage according to SOLVALIX standard.
        /// </summary>
        public static BSplineTrack ConvertToSolvalixChainage(BSplineTrack track, IList<SolvalixReferenceRailData> solvalixLandXmlRefPointData)
        {
            var chainageLine = CreateSolvalixDrivingEdgeChainageLine(track, solvalixLandXmlRefPointData);
            // The local geometry and metadata of the source track are passed on unchanged; only
            // the chainage line differs.
            return new BSplineTrack(track.LocalTrack, chainageLine, track.Metadata);
        }

        /// <summary>
        /// Returns a new chainage line for the specified track which follows the SOLVALIX standard,
        /// separating driving edge station and position chainage.
        /// </summary>
        public static ChainageLine CreateSolvalixDrivingEdgeChainageLine(BSplineTrack track, IList<SolvalixReferenceRailData> solvalixLandXmlRefPointData)
        {
            if (track == null)
            {
                throw new ArgumentNullException(nameof(track));
            }
            if (solvalixLandXmlRefPointData == null)
            {
                throw new ArgumentNullException(nameof(solvalixLandXmlRefPointData));
            }
            // The new line is built as one continuous chainage sequence, so a source track with
            // station equations is refused.
            if (track.ChainageLine.HasStationEquations)
            {
                throw new NotSupportedException(track.ChainageLine.ToString());
            }

            // Create a new chainage line from the specified data.
            var localTrack = track.LocalTrack;
            var localBeginStation = localTrack.LocalBeginStation;
            var localEndStation = localTrack.LocalEndStation;

            // Verify the order of the points and keep only those within the track's station range.
            var prunedPointsData = new List<SolvalixReferenceRailData>(solvalixLandXmlRefPointData.Count);
            // Each point is compared with the last kept point, not the last input point. A point
            // dropped for lying outside the range is therefore never used in later order checks.
            foreach (var p in solvalixLandXmlRefPointData)
            {
                var lastPoint = prunedPointsData.Count > 0 ? prunedPointsData[prunedPointsData.Count-1] : null;
                p.ValidateSuccessor(lastPoint);
                if (p.TryCreateSampleWithin(localBeginStation, localEndStation, out SolvalixReferenceRailData pointData))
                {
                    prunedPointsData.Add(pointData);
                }
            }
            if (prunedPointsData.Count == 0)
            {
                // An empty result means no reference point fell within the track's stations or
                // their tolerance, so no chainage can be anchored.
                throw new InvalidDataException(Strings.TrackDataNotMatchTrackResult);
            }
            CreateChainagePoints(localTrack, prunedPointsData, out var trackCenterPoints, out var chainages);
            // The bounds are simply the first and last computed chainages, with both bound offsets
            // left at zero.
            var chainageBounds = new[] { chainages[0], chainages[(chainages.Count - 1)] };
            var boundOffsets = new double[2];
            return new ChainageLine(trackCenterPoints, chainages, chainageBounds, boundOffsets);
        }

        static void CreateChainagePoints(LocalBSplineTrack localTrack, List<SolvalixReferenceRailData> referencePoints, 
            out List<Point3D> trackCenterPoints, out List<double> chainages)
        {
            
            var samples = new List<ChainageSample>();
            trackCenterPoints = new List<Point3D>();
            chainages = new List<double>();
            var localStation = localTrack.LocalBeginStation;
            var firstPoint = referencePoints[0];
            // With tolerance to avoid adding many points very close together. This may occur e.g. when
            // the first reference point lies just slightly after the local begin station.
            if (firstPoint.LocalStation > localStation + MinStationDivision)
            {
                var localTrackOffsetFunc = GetReferenceRailPoint(firstPoint);
                samples.AddRange(SampleTrackCenter(localTrack, localStation, firstPoint.LocalStation, localTrackOffsetFunc));
                var lastKm = samples[samples.Count - 1].Chainage;
                var referenceKm = firstPoint.DrivingEdgeStation - lastKm;
                AddInterpolatedChainages(samples, referenceKm, firstPoint.DrivingEdgeStation, trackCenterPoints, chainages);
            }
            SolvalixReferenceRailData lastReferencePoint = null;
            // The first point only seeds lastReferencePoint. Each later span is measured along the
            // rail side given by the point that starts it.
            foreach (var p in referencePoints)
            {
                if (lastReferencePoint == null)
                {
                    lastReferencePoint = p;
                    continue;
                }

                var func = GetReferenceRailPoint(lastReferencePoint);
                samples.Clear();
                samples.AddRange(SampleTrackCenter(localTrack, lastReferencePoint.LocalStation, p.LocalStation, func));
                AddInterpolatedChainages(samples, lastReferencePoint.DrivingEdgeStation, p.DrivingEdgeStation, trackCenterPoints, chainages);

                lastReferencePoint = p;
            }
            var localEndStation = localTrack.LocalEndStation;
            // prunedPointsData is never empty here, so lastReferencePoint is set. The end chainage
            // is the last driving edge station plus the rail length from that point to the track
            // end.
            if (lastReferencePoint.LocalStation < localEndStation - MinStationDivision)
            {
                var endFunc = GetReferenceRailPoint(lastReferencePoint);
                samples.Clear();
                samples.AddRange(SampleTrackCenter(localTrack, lastReferencePoint.LocalStation, localEndStation, endFunc));
                var lastKm = samples[samples.Count - 1].Chainage;
                var referenceBackChainage = lastReferencePoint.DrivingEdgeStation + lastKm;
                AddInterpolatedChainages(samples, lastReferencePoint.DrivingEdgeStation, referenceBackChainage, trackCenterPoints, chainages);
            }
        }

        static IEnumerable<ChainageSample> SampleTrackCenter(LocalBSplineTrack localTrack, double localBeginStation, double localEndStation, Func<ILocalTrackInfo, Point3D> func)
        {
            ILocalTrackInfo previousTrackInfo = null;
            var km = 0.0;
            // km restarts at zero for each span, and each 1 m centerline step adds the rail
            // distance between its two stations. Sample chainages are therefore cumulative rail
            // length, while the stored points are centerline points.
            foreach (var localStation in DoubleRange.Uniform(localBeginStation, localEndStation, NaturalBackChainageResolution))
            {
                var next = localTrack.EvaluateAtLocalStation(localStation);

                if (previousTrackInfo != null)
                {
                    km += Distance(localTrack, previousTrackInfo.LocalStation, next.LocalStation, func);
                }

                yield return new ChainageSample(km, next.TrackCenter);

                previousTrackInfo = next;
            }
        }

        /// <summary>
        /// Each sample is mapped linearly from the span's first-to-last cumulative rail length onto
        /// the given chainage range. For example, with samples spanning 0 to 20 and a target of 100
        /// to 120, a sample at 5 maps to 105.
        /// </summary>
        static void AddInterpolatedChainages(List<ChainageSample> samples, double displacementToReferenceRailKm, double referenceRailKm, List<Point3D> intersectionPoints, List<double> chainages)
        {
            double previousKm = samples[0].Chainage;
            double km = samples[samples.Count - 1].Chainage;
            // Skip the first sample when it coincides with the last point already added.
            var start = intersectionPoints.Count != 0 ? 1 : 0;
            for (var j = start; j < samples.Count; ++j)
            {
                ChainageSample sample = samples[j];
                // Interpolate the road km.
                var interpolatedKm = Brimeto.Rw.Core.Interpolation.Functions.LinearInterpolation.Interpolate(sample.Chainage, previousKm, km, displacementToReferenceRailKm, referenceRailKm);
                intersectionPoints.Add(sample.TrackCenter);
                chainages.Add(interpolatedKm);
            }
        }

        static Func<ILocalTrackInfo, Point3D> GetReferenceRailPoint(SolvalixReferenceRailData referencePoint)
        {
            // The returned selector decides which rail point is used for distance measurement, and
            // it is chosen by the position reference rail of the span's starting point. Any other
            // side value is rejected as invalid data.
            switch (referencePoint.PositionReferenceRail)
            {
                // A reference rail of RailLeft corresponds to measuring from the middle of the left rail's head.
                case Side.Left:
                    return info => info.LeftRailAtMidOfRailHead;
                // A reference rail of RailRight corresponds to measuring from the inner side of the right rail.
                case Side.Right:
                    return info => info.RightRailAtInnerEdge;
                default:
                    throw new InvalidDataException(referencePoint.ToString());
            }
        }

        /// <summary>
        /// Estimates the distance between the two local track offset points in between the
        /// specified stations using a <see cref="OffsetResolution">high resolution</see> piecewise linear approach.
        /// </summary>
        static double Distance(LocalBSplineTrack localTrack, double localBeginStation, double localEndStation, Func<ILocalTrackInfo, Point3D> func)
        {
            var distance = 0.0;
            ILocalTrackInfo localTrackInfo = null;

            // Distance2D ignores height, so the result is the horizontal length of the rail
            // polyline sampled at OffsetResolution.
            foreach (var localStation in DoubleRange.Uniform(localBeginStation, localEndStation, OffsetResolution))
            {
                var next = localTrack.EvaluateAtLocalStation(localStation);

                if (localTrackInfo != null)
                {
                    distance += Point3D.Distance2D(func(localTrackInfo), func(next));
                }

                localTrackInfo = next;
            }

            return distance;
        }
    }
}

/// <summary>
/// An immutable pair of cumulative rail distance within a span and the centerline point at that
/// station.
/// </summary>
internal struct ChainageSample
{
    internal readonly double Chainage;
    internal readonly Point3D TrackCenter;

    public ChainageSample(double chainage, Point3D trackCenter)
    {
        Chainage = chainage;
        TrackCenter = trackCenter;
    }
}
