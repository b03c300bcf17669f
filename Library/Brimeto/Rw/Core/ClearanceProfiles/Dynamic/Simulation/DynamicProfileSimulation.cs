/*
 * Sweeps a fixed 2D profile along the track by driving a wagon composition over a range of
 * chainages. It records where each profile vertex lands relative to the track centre. The
 * constructor copies the profile, creates one point selection strategy per vertex and builds a
 * projection onto the track. Simulate steps the composition along and calls Sweep for three
 * reference points of every stable wagon; Sweep files each projected vertex into a grid of output
 * chainage by vertex. Finally each strategy reduces its grid cells to one vertex per chainage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Composition.Model;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Projections;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Simulation
{
    /// <summary>
    /// Drives a wagon composition along the track and sweeps the clearance profile, carried at the
    /// wagon's connection points and centre, through the track's cross sections. For every profile
    /// vertex and local chainage the swept positions (lateral, height to the track centre) are
    /// reduced to one vertex by the vertex's point selection strategy.
    /// </summary>
    public sealed class DynamicProfileSimulation
    {
        /// <summary>
        /// Shared with ThrowSimulation, so both simulations step with the same spacing.
        /// </summary>
        public const double StepSize = ThrowSimulation.StepSize;

        private readonly LocalBSplineTrack track;
        private readonly WagonComposition wagonComposition;
        /// <summary>
        /// Profile and strategies are parallel arrays: strategies[i] reduces the swept positions of
        /// profile[i].
        /// </summary>
        private readonly Point2D[] profile;
        private readonly IPointSelectionStrategy[] strategies;
        /// <summary>
        /// Built once over the track and reused for every swept point.
        /// </summary>
        private readonly LocalTrackProjection projection;

        public DynamicProfileSimulation(LocalBSplineTrack track, WagonComposition wagonComposition, IClearanceProfile clearanceProfile, IPointSelectionStrategyFactory strategyFactory)
        {
            this.track = track ?? throw new ArgumentNullException(nameof(track));
            this.wagonComposition = wagonComposition ?? throw new ArgumentNullException(nameof(wagonComposition));
            if (clearanceProfile == null) throw new ArgumentNullException(nameof(clearanceProfile));
            if (strategyFactory == null) throw new ArgumentNullException(nameof(strategyFactory));
            if (!wagonComposition.IsValid)
                throw new ArgumentException(nameof(WagonComposition.IsValid), nameof(wagonComposition));
            profile = clearanceProfile.Points.Select(p => new Point2D(p)).ToArray();
            // One strategy per vertex, created from the vertex index 0 to n-1.
            strategies = Enumerable.Range(0, profile.Length).Select(strategyFactory.Create).ToArray();
            projection = new LocalTrackProjection(track);
        }

        /// <summary>
        /// The swept profile every <see cref="StepSize"/> from begin to end (local chainages);
        /// null when cancelled.
        /// </summary>
        public LinearVerticesInterpolation Simulate(double localBeginChainage, double localEndChainage, IProgress<int> progressCallback, CancellationToken ct)
        {
            // The composition supplies the range it is driven over, and that range can differ from
            // the output range; Sweep keeps only points that land on the output grid.
            var (begin, end) = wagonComposition.GetSimulationRange(track, localBeginChainage, localEndChainage);
            // Output grid: with a step of 0.5, the range 0 to 1.2 gives ceil(2.4) + 1 = 4
            // chainages, 0, 0.5, 1.0 and 1.2, the last one clamped to the end by Math.Min.
            int count = (int)Math.Ceiling((localEndChainage - localBeginChainage) / StepSize) + 1;
            var chainages = Enumerable.Range(0, count).Select(k => Math.Min(localBeginChainage + k * StepSize, localEndChainage)).ToArray();
            // One bucket per output chainage and vertex, filled by Sweep and reduced after the
            // loop.
            var swept = new List<Point2D>[count, profile.Length];
            for (int k = 0; k < count; k++)
                for (int i = 0; i < profile.Length; i++)
                    swept[k, i] = new List<Point2D>();

            // Starts below zero so the first step reports 0; later steps report only when the
            // whole percent rises.
            int percent = -1;
            for (var chainage = begin; chainage <= end; chainage += StepSize)
            {
                if (ct.IsCancellationRequested)
                    return null;
                var newPercent = (int)(100 * (chainage - begin) / (end - begin));
                if (newPercent > percent)
                {
                    percent = newPercent;
                    progressCallback?.Report(percent);
                }

                // Positions the whole composition at this chainage; the wagon statuses, points and
                // directions are read after this call.
                wagonComposition.SetWagonsToSimulationChainage(chainage, track);
                for (int w = 0; w < wagonComposition.Wagons.Length; w++)
                {
                    if (wagonComposition.Status[w] == WagonStatus.NotStable)
                        continue;
                    var wagon = wagonComposition.Wagons[w];
                    // The profile is carried at the rear connection point, at the midpoint between
                    // the connections and at the front connection point, each oriented by the
                    // wagon's right and up vectors.
                    foreach (var reference in new[] { wagon.RearConnectionPoint, ThrowSimulation.GetConnectionMidpoint(wagon), wagon.FrontConnectionPoint })
                        Sweep(reference, wagon.DirectionRight, wagon.DirectionUp, localBeginChainage, swept);
                }
            }
            // Checked again so that a cancellation during the last step still returns null rather
            // than a result.
            if (ct.IsCancellationRequested)
                return null;

            var vertices = new Point2D[count][];
            for (int k = 0; k < count; k++)
            {
                vertices[k] = new Point2D[profile.Length];
                for (int i = 0; i < profile.Length; i++)
                    vertices[k][i] = strategies[i].Select(swept[k, i], profile[i]);
            }
            return new LinearVerticesInterpolation(chainages, vertices);
        }

        /// <summary>
        /// Places every profile vertex in 3D at the reference point and files its projection under
        /// the nearest output chainage.
        /// </summary>
        private void Sweep(Point3D reference, Vector3D right, Vector3D up, double localBeginChainage, List<Point2D>[,] swept)
        {
            for (int i = 0; i < profile.Length; i++)
            {
                // The vertex in 3D is reference + X·right + Y·up; projections that come back
                // invalid are dropped.
                var result = projection.ProjectAndExtrapolate(reference + profile[i].X * right + profile[i].Y * up, true);
                if (!result.IsValid())
                    continue;
                // Nearest grid index, where Math.Round sends ties to even: with begin 0 and step
                // 0.5, station 0.7 gives 1.4 and index 1, while station 0.75 gives 1.5 and index
                // 2. Indices outside the grid are skipped.
                int k = (int)Math.Round((result.LocalStation - localBeginChainage) / StepSize);
                if (k < 0 || k >= swept.GetLength(0))
                    continue;
                // The bucket stores the lateral and height offsets to the track centre.
                var offset = result.MeasureOffsetToCenter(true, true);
                swept[k, i].Add(new Point2D(offset.Lateral, offset.Height));
            }
        }
    }
}
