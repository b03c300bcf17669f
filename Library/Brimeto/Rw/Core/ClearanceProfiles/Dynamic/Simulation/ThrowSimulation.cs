/*
 * Steps a wagon composition along a local track in StepSize increments and, at each step, measures
 * how far the profile bounds would reach past themselves laterally and vertically. For every wagon
 * whose status is not NotStable, the four corners of the bounds are placed at its rear connection
 * point, connection midpoint and front connection point. Each corner is offset along the wagon's
 * right and up directions and projected onto the track. The excess beyond the bounds is stored per
 * wagon and reference point in ClearanceSamples, one list per profile edge. After the run, those
 * samples become linear interpolations, and CreateInterpolation takes their maximum at each step.
 * Simulate then widens Bounds by the largest values into ExtendedBounds, which stays at its
 * default until a run finishes without cancellation.
 */
#pragma warning disable IDE0130
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Composition.Model;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Projections;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Simulation
{
    public sealed class ThrowSimulation
    {
        /// <summary>
        /// Index of the rear connection point in each wagon's three-element series array; center is
        /// 1 and front is 2.
        /// </summary>
        private const int rearSeries = 0;
        private const int centerSeries = 1;
        private const int frontSeries = 2;
        /// <summary>
        /// One entry per wagon, in the order of WagonComposition.Wagons as counted in the
        /// constructor; each entry holds the rear, center and front series.
        /// </summary>
        private readonly ClearanceSamples[][] dataSeries;
        /// <summary>
        /// Built once from the track in the constructor and used for every corner projection.
        /// </summary>
        private readonly LocalTrackProjection extrapolation;
        private readonly WagonComposition wagonComposition;
        private readonly LocalBSplineTrack track;
        private readonly Bounds2D bounds;
        private Bounds2D extendedBounds;

        /// <summary>
        /// Provides access to the <see cref="Simulation"/>'s basic logic.
        /// </summary>
        /// <param name="wagonComposition"> The <see cref="WagonComposition"/> including the actual <see cref="WagonComposition.Status"/>. </param>
        /// <param name="track"> A track containing distance relevant for presentation. </param>
        /// <param name="bounds"> The size of the profile consisting of <see cref="Bounds2D.MinY"/>, <see cref="Bounds2D.MinX"/>, <see cref="Bounds2D.MaxY"/> and <see cref="Bounds2D.MaxX"/>. </param>
        /// <exception cref="ArgumentNullException"> <paramref name="wagonComposition"/> is <see langword="null"/>.
        /// <para/>   - OR  - <para/>   <paramref name="track"/> is <see langword="null"/>. </exception>
        /// <exception cref="ArgumentException"> <paramref name="wagonComposition"/> is invalid due to <see cref="WagonComposition.IsValid"/>. </exception>
        public ThrowSimulation(WagonComposition wagonComposition, LocalBSplineTrack track, Bounds2D bounds)
        {
            this.wagonComposition = wagonComposition ?? throw new ArgumentNullException($"{nameof(wagonComposition)} != null");
            this.track = track ?? throw new ArgumentNullException($"{nameof(track)} != null");
            this.bounds = bounds;

            if (!wagonComposition.IsValid)
                throw new ArgumentException($"{nameof(wagonComposition)} is valid due to {nameof(WagonComposition)}.{nameof(WagonComposition.IsValid)}.");

            var wagonCount = wagonComposition.Wagons.Length;

            this.dataSeries = new ClearanceSamples[wagonCount][];

            for (int i = 0; i < wagonCount; ++i)
                this.dataSeries[i] = new[] { new ClearanceSamples($"{i}.R"), new ClearanceSamples($"{i}.L"), new ClearanceSamples($"{i}.v") };

            this.extrapolation = new(track);
        }

        /// <summary>
        /// Gets the <see cref="Composition.Model.WagonComposition"/> including the actual <see cref="WagonComposition.Status"/>.
        /// </summary>
        public WagonComposition WagonComposition
            => this.wagonComposition;

        /// <summary>
        /// Gets the <see cref="LocalBSplineTrack"/> containing the required parameters for presentation.
        /// </summary>
        public LocalBSplineTrack Track
            => this.track;

        /// <summary>
        /// Gets the size of the profile consisting of <see cref="Bounds2D.MinY"/>, <see cref="Bounds2D.MinX"/>, <see cref="Bounds2D.MaxY"/> and <see cref="Bounds2D.MaxX"/>.
        /// </summary>
        public Bounds2D Bounds
            => this.bounds;

        /// <summary>
        /// Gets the bounds extended by the maximum extensions of the last simulation.
        /// </summary>
        /// <value>The extended bounds.</value>
        public Bounds2D ExtendedBounds { get => this.extendedBounds; private set => this.extendedBounds = value; }

        /// <summary>
        /// The default step size.
        /// </summary>
        public const double StepSize = 0.25; // m

        /// <summary>
        /// Run the simulation using <see cref="StepSize"/>.
        /// </summary>
        /// <param name="localBeginChainage"> Simulation from. </param>
        /// <param name="localEndChainage"> Simulation to. </param>
        /// <param name="progressCallback"> Retrieving the actual progress after moving the given distance. </param>
        /// <param name="ct"> <see cref="CancellationToken"/> to cancel. </param>
        /// <returns><see langword="null"/> if <paramref name="ct"/> was canceled, otherwise the interpolation of the four extensions.</returns>
        /// <exception cref="ArgumentOutOfRangeException"> The simulation range is shorter than 1. </exception>
        public IInterpolation? Simulate(double localBeginChainage, double localEndChainage, IProgress<int> progressCallback, CancellationToken ct)
        {
            (var beginLocalStationChainage, var endLocalStationChainage) = this.WagonComposition.GetSimulationRange(this.Track, localBeginChainage, localEndChainage);

            // The distance is taken from the range returned by GetSimulationRange, not from the
            // caller's chainages, so the stepping range can differ from the requested one.
            var distance = endLocalStationChainage - beginLocalStationChainage;

            if (distance < 1)
                throw new ArgumentOutOfRangeException(nameof(distance), $"{nameof(distance)} >= 1 is expected: {distance}.");

            // Starting at -1 means the first step, at 0 percent, is always reported.
            var percent = -1;

            // The end is included when a step lands on it; for example, 10 to 11 steps through 10,
            // 10.25, 10.5, 10.75 and 11.
            for (var localStationChainage = beginLocalStationChainage; localStationChainage <= endLocalStationChainage; localStationChainage += StepSize)
            {
                if (ct.IsCancellationRequested)
                    return null;

                // Worked example: with a start of 10 and a distance of 4, station 11 gives
                // (int)(100 * 1 / 4) = 25.
                var newPercent = (int)(100 * (localStationChainage - beginLocalStationChainage) / distance);

                // Progress is reported only when the whole-number percentage grows, so there are
                // at most 101 reports per run.
                if (newPercent > percent)
                {
                    percent = newPercent;
                    progressCallback.Report(percent);
                }

                this.CalculateAndWriteClearances(localStationChainage);
            }

            // Checked again after the loop, so a cancellation during the last step still returns
            // null and leaves ExtendedBounds unchanged.
            if (ct.IsCancellationRequested)
                return null;

            // The interpolation is keyed over the caller's chainages, while the sampling above
            // used the station range from GetSimulationRange.
            var interpolation = this.CreateInterpolation(localBeginChainage, localEndChainage, out var extensions);

            // Extension indices map to the edges as follows: 0 is MinX, 1 is MaxX, 2 is MaxY and 3
            // is MinY. For example, MinX -1.6 with extensions[0] = 0.1 becomes -1.7.
            this.ExtendedBounds = new Bounds2D(this.Bounds.MinX - extensions[0], this.Bounds.MinY - extensions[3], this.Bounds.MaxX + extensions[1], this.Bounds.MaxY + extensions[2]);

            return interpolation;
        }

        /// <summary>
        /// Moves the wagons to the given chainage and records the clearances of all placed wagons.
        /// </summary>
        /// <param name="localStationChainage">The chainage on the <see cref="Track"/>.</param>
        private void CalculateAndWriteClearances(double localStationChainage)
        {
            // This call may change the wagons' Status, so the status is read only after it.
            this.WagonComposition.SetWagonsToSimulationChainage(localStationChainage, this.Track);

            // Retrieve the coordinates of all connectors of all Wagons.
            // The Status of Wagons may have changed here.

            for (var wagonId = 0; wagonId < this.WagonComposition.Wagons.Length; ++wagonId)
                if (this.WagonComposition.Status[wagonId] != WagonStatus.NotStable)
                    this.CalculateAndWriteClearances(this.WagonComposition.Wagons[wagonId], this.dataSeries[wagonId]);
        }

        /// <summary>
        /// Records the clearances at the rear connection, the midpoint and the front connection of a <see cref="Wagon"/>.
        /// </summary>
        /// <param name="wagon">A <see cref="Wagon"/> for the actual track chainage.</param>
        /// <param name="seriesOfWagon">The <see cref="Wagon"/>'s recorded series [ rear, center, front ].</param>
        private void CalculateAndWriteClearances(Wagon wagon, ClearanceSamples[] seriesOfWagon)
        {
            // All three reference points share the wagon's right and up directions; only the
            // origin of the four corners changes.
            var bounds = this.Bounds;
            this.CalculateAndWriteClearances(wagon.RearConnectionPoint, seriesOfWagon[ThrowSimulation.rearSeries], bounds, wagon.DirectionRight, wagon.DirectionUp);
            var centerPin = ThrowSimulation.GetConnectionMidpoint(wagon);
            this.CalculateAndWriteClearances(centerPin, seriesOfWagon[ThrowSimulation.centerSeries], bounds, wagon.DirectionRight, wagon.DirectionUp);
            this.CalculateAndWriteClearances(wagon.FrontConnectionPoint, seriesOfWagon[ThrowSimulation.frontSeries], bounds, wagon.DirectionRight, wagon.DirectionUp);
        }

        /// <summary>
        /// For each corner of the bounds, the method projects the point and records the track
        /// station and the excess beyond the matching bound, clamped at 0. A corner whose
        /// projection fails keeps NaN as its station and -1 as its offsets.
        /// </summary>
        private void CalculateAndWriteClearances(Point3D referencePoint, ClearanceSamples series, Bounds2D bounds, Vector3D directionRight, Vector3D directionUp)
        {
            // NaN marks a failed corner for WriteExtensions, and -1 loses to any successful
            // clamped value, which is at least 0.
            var trackStationMinYMinX = double.NaN;
            var trackHeightMinYMinX = -1d;
            var trackLateralMinYMinX = -1d;
            var trackStationMinYMaxX = double.NaN;
            var trackHeightMinYMaxX = -1d;
            var trackLateralMinYMaxX = -1d;
            var trackStationMaxYMinX = double.NaN;
            var trackHeightMaxYMinX = -1d;
            var trackLateralMaxYMinX = -1d;
            var trackStationMaxYMaxX = double.NaN;
            var trackHeightMaxYMaxX = -1d;
            var trackLateralMaxYMaxX = -1d;

            if (this.TryCalculateStationAndOffsetMaxX(referencePoint + (bounds.MinY * directionUp) + (bounds.MinX * directionRight), out var trackStation, out var trackOffset))
            {
                trackStationMinYMinX = trackStation;
                // Height excess below the lower bound. For example, MinY 0 and a measured height
                // of -0.02 give 0.02; a measured height above MinY gives 0.
                trackHeightMinYMinX = Math.Max(0, bounds.MinY - trackOffset.Height);
                // Lateral excess past the left bound. For example, MinX -1.7 and a lateral offset
                // of -1.75 give 0.05.
                trackLateralMinYMinX = Math.Max(0, bounds.MinX - trackOffset.Lateral);
            }

            if (this.TryCalculateStationAndOffsetMaxX(referencePoint + (bounds.MinY * directionUp) + (bounds.MaxX * directionRight), out trackStation, out trackOffset))
            {
                trackStationMinYMaxX = trackStation;
                trackHeightMinYMaxX = Math.Max(0, bounds.MinY - trackOffset.Height);
                // On the MaxX side the subtraction is reversed, so only offsets greater than MaxX
                // count.
                trackLateralMinYMaxX = Math.Max(0, trackOffset.Lateral - bounds.MaxX);
            }

            if (this.TryCalculateStationAndOffsetMaxX(referencePoint + (bounds.MaxY * directionUp) + (bounds.MinX * directionRight), out trackStation, out trackOffset))
            {
                trackStationMaxYMinX = trackStation;
                trackHeightMaxYMinX = Math.Max(0, trackOffset.Height - bounds.MaxY);
                trackLateralMaxYMinX = Math.Max(0, bounds.MinX - trackOffset.Lateral);
            }

            if (this.TryCalculateStationAndOffsetMaxX(referencePoint + (bounds.MaxY * directionUp) + (bounds.MaxX * directionRight), out trackStation, out trackOffset))
            {
                trackStationMaxYMaxX = trackStation;
                trackHeightMaxYMaxX = Math.Max(0, trackOffset.Height - bounds.MaxY);
                trackLateralMaxYMaxX = Math.Max(0, trackOffset.Lateral - bounds.MaxX);
            }

            // Edges are filled as follows: first from the two MinX corners' lateral excess, second
            // from the MaxX corners, third from the MaxY corners' height excess and fourth from
            // the MinY corners. Each edge gets at most one sample per step.
            ThrowSimulation.WriteExtensions(trackStationMinYMinX, trackLateralMinYMinX, trackStationMaxYMinX, trackLateralMaxYMinX, series.AddFirstEdgePoint);
            ThrowSimulation.WriteExtensions(trackStationMinYMaxX, trackLateralMinYMaxX, trackStationMaxYMaxX, trackLateralMaxYMaxX, series.AddSecondEdgePoint);
            ThrowSimulation.WriteExtensions(trackStationMaxYMinX, trackHeightMaxYMinX, trackStationMaxYMaxX, trackHeightMaxYMaxX, series.AddThirdEdgePoint);
            ThrowSimulation.WriteExtensions(trackStationMinYMinX, trackHeightMinYMinX, trackStationMinYMaxX, trackHeightMinYMaxX, series.AddFourthEdgePoint);
        }

        /// <summary>
        /// Writes the larger of the two offsets with its station. A tie goes to the first corner if
        /// its projection worked, otherwise to the second. When both projections failed, both
        /// values are -1 with NaN stations and nothing is written, so no negative clearance reaches
        /// SamplePoint.
        /// </summary>
        private static void WriteExtensions(double trackStation0, double trackOffset0, double trackStation1, double trackOffset1, Action<double, double> write)
        {
            if (trackOffset0 > trackOffset1)
            {
                write(trackStation0, trackOffset0); return;
            }

            if (trackOffset1 > trackOffset0)
            {
                write(trackStation1, trackOffset1); return;
            }

            if (!double.IsNaN(trackStation0))
            {
                write(trackStation0, trackOffset0); return;
            }

            if (!double.IsNaN(trackStation1))
            {
                write(trackStation1, trackOffset1); return;
            }
        }

        private bool TryCalculateStationAndOffsetMaxX(Point3D scannedPoint, out double trackStation, out CoordinateOffset trackOffset)
        {
            var projectionResult = this.extrapolation.ProjectAndExtrapolate(scannedPoint, true);

            if (projectionResult.IsValid())
            {
                trackStation = projectionResult.LocalStation;
                trackOffset = projectionResult.MeasureOffsetToCenter(true, true);
                return true;
            }

            // The -1 station on failure is not used by the caller, which keeps its own NaN marker
            // instead.
            trackStation = -1;
            trackOffset = default;

            return false;
        }

        /// <summary>
        /// The midpoint depends on the wagon type: Stable uses both bogie center pins, PushOnly
        /// pairs the rear connection point with the front pin, and PullOnly pairs the rear pin with
        /// the front connection point. Any other type throws.
        /// </summary>
        internal static Point3D GetConnectionMidpoint(Wagon wagon)
            => wagon.WagonType switch
            {
                Wagon.Type.Stable => (wagon.RearBogie.CenterPin + wagon.FrontBogie.CenterPin) / 2,
                Wagon.Type.PushOnly => (wagon.RearConnectionPoint + wagon.FrontBogie.CenterPin) / 2,
                Wagon.Type.PullOnly => (wagon.RearBogie.CenterPin + wagon.FrontConnectionPoint) / 2,
                _ => throw new ArgumentOutOfRangeException(nameof(wagon), wagon.WagonType.ToString()),
            };

        private IInterpolation CreateInterpolation(double localBeginChainage, double localEndChainage, out double[] extensions)
        {
            // Flattens every wagon's three series into one list of four-edge interpolation arrays;
            // BuildInterpolations throws if any edge holds fewer than two samples.
            var interpolations = this.dataSeries.SelectMany((series) => series).Select((series) => series.BuildInterpolations()).ToList();

            // Create the extension interpolation

            var extensionCount = (int)Math.Ceiling((localEndChainage - localBeginChainage) / ThrowSimulation.StepSize) + 1;

            var extensionKeys = new double[extensionCount];

            var extensionValues = new double[extensionCount, 4];

            extensions = new double[4];

            for (var i = 0; i < extensionCount; ++i)
            {
                var localChainage = localBeginChainage + (i * ThrowSimulation.StepSize);

                extensionKeys[i] = localChainage;

                for (int j = 0; j < 4; ++j)
                {
                    // Takes the worst excess of all series at this chainage and clamps it at 0.
                    var extension = Math.Max(interpolations.Max((series) => series[j].EvaluateSingle(localChainage)), 0);

                    // Running maximum over all keys; it starts at 0, so extensions are never
                    // negative.
                    extensions[j] = Math.Max(extensions[j], extension);

                    extensionValues[i, j] = extension;
                }
            }

            // One row per key, with four columns in the same edge order as extensions.
            return new LinearInterpolation(extensionKeys, extensionValues);
        }
    }
}

/// <summary>
/// Collects the chainage and clearance samples of one reference point, in four lists, one per
/// profile edge. Samples may arrive in any order; BuildInterpolations sorts each list in place
/// before interpolating.
/// </summary>
internal sealed class ClearanceSamples
{
    private readonly List<SamplePoint> firstEdgePoints;
    private readonly List<SamplePoint> secondEdgePoints;
    private readonly List<SamplePoint> thirdEdgePoints;
    private readonly List<SamplePoint> fourthEdgePoints;
    private readonly string label;

    public ClearanceSamples(string label)
    {
        this.label = label;
        this.firstEdgePoints = new List<SamplePoint>(64);
        this.secondEdgePoints = new List<SamplePoint>(64);
        this.thirdEdgePoints = new List<SamplePoint>(64);
        this.fourthEdgePoints = new List<SamplePoint>(64);
    }

    public string Label
        => this.label;

    public void AddFirstEdgePoint(double localChainage, double clearance)
        => this.firstEdgePoints.Add(new SamplePoint(localChainage, clearance));

    public void AddSecondEdgePoint(double localChainage, double clearance)
        => this.secondEdgePoints.Add(new SamplePoint(localChainage, clearance));

    public void AddThirdEdgePoint(double localChainage, double clearance)
        => this.thirdEdgePoints.Add(new SamplePoint(localChainage, clearance));

    public void AddFourthEdgePoint(double localChainage, double clearance)
        => this.fourthEdgePoints.Add(new SamplePoint(localChainage, clearance));

    public IInterpolation[] BuildInterpolations()
        => new[] { ClearanceSamples.CreateInterpolation(this.firstEdgePoints), ClearanceSamples.CreateInterpolation(this.secondEdgePoints), ClearanceSamples.CreateInterpolation(this.thirdEdgePoints), ClearanceSamples.CreateInterpolation(this.fourthEdgePoints) };

    private static IInterpolation CreateInterpolation(List<SamplePoint> values)
    {
        // Sorting mutates the stored list; samples with equal positions are kept, and their
        // relative order is not fixed.
        values.Sort((a, b) => a.Position.CompareTo(b.Position));

        var count = values.Count;

        // An edge with fewer than two samples throws, for example when a wagon was NotStable at
        // every step or all projections failed. This aborts the whole interpolation.
        if (count < 2)
            throw new InvalidOperationException("Unable to retrieve extension");

        // Pads one key on each side, 1 m beyond the outer samples, holding the end values. Samples
        // at 10 and 12 become keys 9, 10, 12 and 13 with values v1, v1, v2 and v2.
        var localChainage = new double[count + 2];
        var v = new double[count + 2, 1];

        for (var i = 0; i < count; i++)
        {
            localChainage[i + 1] = values[i].Position;
            v[i + 1, 0] = values[i].Clearance;
        }

        localChainage[0] = localChainage[1] - 1;
        localChainage[count + 1] = localChainage[count] + 1;

        v[0, 0] = v[1, 0];
        v[count + 1, 0] = v[count, 0];

        return new LinearInterpolation(localChainage, v);
    }

    /// <summary>
    /// Shows the label and the distinct sample counts of the four edges in ascending order, such as
    /// "0.R -&gt; 40" when all counts match or "0.R -&gt; 38,40" when they differ.
    /// </summary>
    public override string ToString()
        => this.Label + " -> " + string.Join(",", new[] { this.firstEdgePoints, this.secondEdgePoints, this.thirdEdgePoints, this.fourthEdgePoints }.Select((l) => l.Count).Distinct().OrderBy((i) => i).ToArray()) + string.Empty;
}

/// <summary>
/// An immutable chainage and clearance pair; the constructor rejects negative clearances.
/// </summary>
internal readonly struct SamplePoint
{
    private readonly double position;

    private readonly double clearance;

    internal SamplePoint(double position, double clearance)
    {
        if (clearance < 0)
            throw new ArgumentOutOfRangeException(nameof(clearance), $"{nameof(clearance)} >= 0 is expected: " + clearance.ToString());

        this.position = position;
        this.clearance = clearance;
    }

    internal double Position
        => this.position;

    internal double Clearance
        => this.clearance;

    /// <summary>
    /// Position is shown in metres with three decimals and clearance in whole millimetres, using
    /// the invariant culture; 12.5 and 0.0234 give "12.500 m: 23 mm".
    /// </summary>
    public override string ToString()
        => string.Format(NumberFormatInfo.InvariantInfo, "{0:N3} m: {1:N0} mm", this.Position, this.Clearance * 1000);
}
