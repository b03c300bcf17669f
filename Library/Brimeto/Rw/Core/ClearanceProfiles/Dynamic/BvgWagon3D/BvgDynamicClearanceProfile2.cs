using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Composition.Model;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Simulation;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.BvgWagon3D
{
    /// <summary>
    ///     A <see cref="IDynamicClearanceProfile"/> implementation taking an <see cref="IClearanceProfile"/> and a wagon definition
    ///     taken into regard in clearance area calculations.
    ///     <para/>
    ///     This wagon definition is given by a corresponding <see cref="BvgDynamicClearanceParameters"/> instance. This type
    ///     specifies parameters for inner and outer wagons and the underlying clearance profile generation uses parameters suited
    ///     for left-side simulations (i.e. inner is left, outer is right).
    /// </summary>
    public class BvgDynamicClearanceProfile2 : DynamicClearanceProfileBase2
    {
        /// <summary>
        ///     Describes a standard "Kraftraum" area in meters when calling a static CreateShort* instance.
        /// </summary>
        public const double Kraftraum = 0.5;

        /// <summary>
        /// These parameters are kept so the source wagon definition can be read back through
        /// Parameters.
        /// </summary>
        private readonly BvgDynamicClearanceParameters parameters;

        private BvgDynamicClearanceProfile2(IClearanceProfile clearanceProfile, BvgDynamicClearanceParameters parameters, LinearVerticesInterpolation points, Bounds2D bounds, string filename, string name)
            : base(clearanceProfile, points, bounds, filename, name)
        {
            this.parameters = parameters;
        }

        /// <summary>
        ///     Triggers the calculation of a new instance of <see cref="IDynamicClearanceProfile"/> from user input.
        /// </summary>
        /// <param name="track">The track with regards to which the new area shall be calculated over its whole range.</param>
        /// <param name="wagon">A <see cref="BvgDynamicClearanceParameters"/> instance that determines the inner and outer borders of a wagon.</param>
        /// <param name="clearanceProfile">An instance of <see cref="IClearanceProfile"/> implementing the limit of the calculated border areas.</param>
        /// <param name="progressCallback">An object to receive reports on how far this process is from completion.</param>
        /// <param name="ct">A CancellationToken which allows to stop calculations inside the simulation process.</param>
        /// <returns>The newly created <see cref="BvgDynamicClearanceProfile2"/></returns>
        /// <exception cref="ArgumentException">
        ///     Thrown if <paramref name="track"/> is <see langword="null"/> or if the track cannot be simulated in full with regards
        ///     to <paramref name="clearanceProfile"/>.
        ///     <seealso cref="TooSmallSimulationRangeException"/>
        /// </exception>
        public static Task<IDynamicClearanceProfile> CreateAsync(BSplineTrack track, BvgDynamicClearanceParameters wagon, IClearanceProfile clearanceProfile, IProgress<int> progressCallback, CancellationToken ct)
        {
            // This overload simulates the whole local range of the track.
            double localStart = track.LocalBeginStation;
            double localEnd = track.LocalEndStation;
            return CreateAsync(track, localStart, localEnd, wagon, clearanceProfile, progressCallback, ct);
        }

        /// <summary>
        ///     Triggers the calculation of a new instance of <see cref="IDynamicClearanceProfile"/> from user input.
        /// </summary>
        /// <param name="track">The track with regards to which the new area shall be calculated.</param>
        /// <param name="localStart">The 'begin' chainage of the area in local track space.</param>
        /// <param name="localEnd">The 'end' chainage of the area in local track space.</param>
        /// <param name="wagon">A <see cref="BvgDynamicClearanceParameters"/> instance that determines the inner and outer borders of a wagon.</param>
        /// <param name="clearanceProfile">An instance of <see cref="IClearanceProfile"/> implementing the limit of the calculated border areas.</param>
        /// <param name="progressCallback">An object to receive reports on how far this process is from completion.</param>
        /// <param name="ct">A CancellationToken which allows to stop calculations inside the simulation process.</param>
        /// <returns>The newly created <see cref="BvgDynamicClearanceProfile2"/></returns>
        /// <exception cref="ArgumentException">
        ///     Thrown if <paramref name="track"/> is <see langword="null"/> or if the track cannot be simulated in full with regards
        ///     to <paramref name="clearanceProfile"/>.
        ///     <seealso cref="TooSmallSimulationRangeException"/>
        /// </exception>
        public static async Task<IDynamicClearanceProfile> CreateAsync(BSplineTrack track, double localStart, double localEnd, BvgDynamicClearanceParameters wagon, IClearanceProfile clearanceProfile, IProgress<int> progressCallback, CancellationToken ct)
        {
            if (localStart < track.LocalBeginStation || localStart >= localEnd || localEnd > track.LocalEndStation)
                throw new ArgumentException($"{nameof(localStart)}=={localStart} not less than {nameof(localEnd)}=={localEnd} or either out of range of {nameof(track.LocalBeginStation)}=={track.LocalBeginStation} and {nameof(track.LocalEndStation)}=={track.LocalEndStation}");

            // One factory instance is shared by both simulations, which run concurrently.
            var strategyFactory = GetPointSelectionStrategyFactory(clearanceProfile);

            // The latest value of each simulation is kept and the integer mean is reported. For
            // example, inner 60 and outer 41 report 50. The Progress handlers are created here so
            // they post to the caller's synchronization context, or to the thread pool if there is
            // none. They may then run concurrently, which is why Interlocked is used.
            int innerProgress = 0;
            int outerProgress = 0;
            IProgress<int> innerProgressCallback = new Progress<int>((i) =>
            {
                Interlocked.Exchange(ref innerProgress, i);
                int main = Interlocked.CompareExchange(ref outerProgress, 0, 0);
                progressCallback.Report((i + main) / 2);
            });
            IProgress<int> outerProgressCallback = new Progress<int>((i) =>
            {
                int main = Interlocked.CompareExchange(ref innerProgress, 0, 0);
                Interlocked.Exchange(ref outerProgress, i);
                progressCallback.Report((main + i) / 2);
            });
            // LongRunning hints that each blocking simulation should get its own thread rather
            // than occupy a pool thread.
            var innerStaticTrainTask = Task.Factory.StartNew(() =>
            {
                var innertrain = new WagonComposition(new[] { wagon.CreateWagon(true) });
                var innersimu = new DynamicProfileSimulation(track.LocalTrack, innertrain, clearanceProfile, strategyFactory);
                return innersimu.Simulate(localStart, localEnd, innerProgressCallback, ct);
            }, TaskCreationOptions.LongRunning);
            var outerStaticTrainTask = Task.Factory.StartNew(() =>
            {
                var outertrain = new WagonComposition(new[] { wagon.CreateWagon(false) });
                var outersimu = new DynamicProfileSimulation(track.LocalTrack, outertrain, clearanceProfile, strategyFactory);
                return outersimu.Simulate(localStart, localEnd, outerProgressCallback, ct);
            }, TaskCreationOptions.LongRunning);

            // Both tasks are already running, so awaiting them in turn does not serialize the
            // simulations.
            var innerStaticTrain = await innerStaticTrainTask.ConfigureAwait(false);
            var outerStaticTrain = await outerStaticTrainTask.ConfigureAwait(false);

            // Cancellation, or a simulation that produced no result, returns null instead of
            // throwing, so callers must handle null.
            if (ct.IsCancellationRequested || innerStaticTrain == null || outerStaticTrain == null)
                return null;

            var interpolation = CreateFrom(innerStaticTrain, outerStaticTrain, clearanceProfile, out var bounds);

            return new BvgDynamicClearanceProfile2(clearanceProfile, wagon, interpolation, bounds, wagon.Filename, wagon.Name);
        }

        /// <summary>
        ///     Triggers the calculation of a new instance of <see cref="DynamicClearanceProfile"/> and has a small 'Kraftraum' area, too.
        /// </summary>
        /// <param name="track">The track with regards to which the new area shall be calculated. Must not be <see langword="null"/>.</param>
        /// <param name="localChainage">The position in local chainage for which the new profile is constructed.</param>
        /// <param name="wagon">A <see cref="BvgDynamicClearanceParameters"/> instance that determines the inner and outer borders of a wagon.</param>
        /// <param name="clearanceProfile">An instance of <see cref="IClearanceProfile"/> implementing the limit of the calculated border areas.</param>
        public static IDynamicClearanceProfile CreateShort(BSplineTrack track, double localChainage, BvgDynamicClearanceParameters wagon, IClearanceProfile clearanceProfile)
        {
            // The window is the Kraftraum centred on the chainage, clamped to the track. For
            // example, chainage 10 gives 9.75..10.25. Near an end the window shrinks. It throws if
            // the chainage lies so far outside the track that start is not below end.
            var localStart = Math.Max(localChainage - Kraftraum / 2, track.LocalBeginStation);
            var localEnd = Math.Min(localChainage + Kraftraum / 2, track.LocalEndStation);

            if (localStart < track.LocalBeginStation || localStart >= localEnd || localEnd > track.LocalEndStation)
            {
                throw new ArgumentException($"{nameof(localStart)}=={localStart} not less than {nameof(localEnd)}=={localEnd} or either out of range of {nameof(track.LocalBeginStation)}=={track.LocalBeginStation} and {nameof(track.LocalEndStation)}=={track.LocalEndStation}");
            }

            // This Progress has no handler, so reports are discarded. Both simulations run one
            // after the other on the caller's thread and cannot be cancelled.
            var progress = new Progress<int>();
            var strategyFactory = GetPointSelectionStrategyFactory(clearanceProfile);
            var innertrain = new WagonComposition(new[] { wagon.CreateWagon(true) });
            var innersimu = new DynamicProfileSimulation(track.LocalTrack, innertrain, clearanceProfile, strategyFactory);
            var innerStaticTrain = innersimu.Simulate(localStart, localEnd, progress, CancellationToken.None);

            var outertrain = new WagonComposition(new[] { wagon.CreateWagon(false) });
            var outersimu = new DynamicProfileSimulation(track.LocalTrack, outertrain, clearanceProfile, strategyFactory);
            var outerStaticTrain = outersimu.Simulate(localStart, localEnd, progress, CancellationToken.None);

            var innerInterpolation = CreateFrom(innerStaticTrain, outerStaticTrain, clearanceProfile, out var innerBounds);

            return new BvgDynamicClearanceProfile2(clearanceProfile, wagon, innerInterpolation, innerBounds, wagon.Filename, wagon.Name);
        }

        /// <summary>
        ///     Returns an instance that can be used to create <see cref="PointSelectionStrategyWorkPack"/>s in order to transpose
        ///     <see cref="Contact3DPoint"/>s on the inner border of a <see cref="IClearanceProfile"/>.
        /// </summary>
        /// <param name="clearanceProfile">The clearance profile with regards to which the use case shall be created.</param>
        /// <returns>An instance that can be used to create <see cref="PointSelectionStrategyWorkPack"/>s in order to transpose
        /// <see cref="Contact3DPoint"/>s on the inner border of a <see cref="IClearanceProfile"/>.</returns>
        public static IPointSelectionStrategyFactory GetPointSelectionStrategyFactory(IClearanceProfile clearanceProfile)
        {
            return new ClearancePointStrategyFactory(clearanceProfile.Points);
        }

        private static LinearVerticesInterpolation CreateFrom(LinearVerticesInterpolation staticTrainInner, LinearVerticesInterpolation staticTrainOuter, IClearanceProfile clearanceProfile, out Bounds2D outBounds)
        {
            // Index i of every interpolated vertex array corresponds to edge[i]; the merge below
            // depends on this.
            var edge = clearanceProfile.Points.Select(p => new Point2D(p)).ToArray();
            var n = edge.Length;

            var areBehindSplit = GetAreBehindSplit(edge);

            var X = new List<double>(staticTrainInner.NumDataPoints);
            var Y = new List<Point2D[]>(staticTrainInner.NumDataPoints);
            var bounds = clearanceProfile.Bounds;

            // The inner simulation's X positions are the sample grid. Positions outside the outer
            // simulation's range are skipped, so the result covers only the overlap of both
            // ranges.
            foreach (var currX in staticTrainInner.EnumerateXs())
            {
                if (currX < staticTrainOuter.MinX || currX > staticTrainOuter.MaxX)
                    continue;

                var currYInner = staticTrainInner.InterpolatePoints(currX);
                var currYOuter = staticTrainOuter.InterpolatePoints(currX);
                var currY = new Point2D[n];

                // Vertices at the top height of the profile are taken from the outer simulation;
                // all others are taken from the inner one.
                for (int i = 0; i < n; i++)
                    currY[i] = areBehindSplit[i] ? currYOuter[i] : currYInner[i];

                // The bounds start from the static profile and grow to include every merged vertex
                // set.
                bounds = bounds.Including(currY);

                X.Add(currX);
                Y.Add(currY);
            }

            outBounds = bounds;
            return new LinearVerticesInterpolation(X.ToArray(), Y.ToArray());
        }

        private static bool[] GetAreBehindSplit(Point2D[] edge)
        {
            int n = edge.Length;
            // The profile must have at least one point, because Max throws on an empty sequence.
            // Since splitZ is the maximum, only vertices at exactly that height, ties included,
            // are flagged.
            var splitZ = edge.Max(p => p.Y);

            bool[] areBehindSplit = new bool[n];

            for (int i = 0; i < n; i++)
            {
                if (edge[i].Y >= splitZ)
                    areBehindSplit[i] = true;
                else
                    areBehindSplit[i] = false;
            }

            return areBehindSplit;
        }

        public BvgDynamicClearanceParameters Parameters => parameters;
    }
}
