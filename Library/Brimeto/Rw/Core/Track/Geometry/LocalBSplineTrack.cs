/*
 * Represents a track as a B-spline reference line in easting, northing and elevation, plus tables
 * keyed by the spline parameter t. These tables hold inclination and gauge (linear), height and
 * position reference rail sides (step function), and track base height and local chainage, both
 * aligned entry for entry with the spline knots. A chainage query is mapped to t through the knot
 * and chainage tables; the spline and every table are then evaluated at t and packed into an
 * ILocalTrackInfo. LoadMetadata can attach a tangent correction and a wrapping factory that later
 * evaluations use. Linearized parameter lists are cached lazily, and ReverseInPlace flips all
 * state together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Brimeto.Rw.Core.Exceptions;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Metadata;
using Brimeto.Rw.Core.Track.Metadata.Generic.HeightOffset;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track.Geometry
{
    public sealed class LocalBSplineTrack : IEquatable<LocalBSplineTrack>
    {
        #region constants

        /// <summary>
        /// Minimum length of two consecutive control points that is allowed when
        /// calculating line tangent values or line curvature values.
        /// </summary>
        public const double MinimumCurvatureArcLength = 0.1;

        /// <summary>
        /// Maximum allowed gauge deviation.
        /// </summary>
        internal const double GaugeTolerance = 0.15;

        #endregion

        #region fields

        /// <summary>
        /// Reference line of the track; its Knots array is the x axis for _localChainage and
        /// _trackBaseHeight, which must have the same length as it.
        /// </summary>
        private readonly BSpline _spline;
        /// <summary>
        /// Two columns, inclination then gauge, sampled at the spline parameter of each control
        /// point; ReverseInPlace negates only the inclination column.
        /// </summary>
        private readonly LinearInterpolation _inclinationAndGaugeInterpolation;
        /// <summary>
        /// Step function whose rows hold a parameter location, the height reference rail and the
        /// position reference rail, each side converted with TrackInterpolationFactory.ToSide when
        /// read.
        /// </summary>
        private readonly StepFunctionInterpolation _referenceRailInterpolation;
        /// <summary>
        /// Local chainage values of spline control points.
        /// </summary>
        private readonly double[] _localChainage;   
        /// <summary>
        /// Track base height values at spline control points.
        /// </summary>
        private readonly double[] _trackBaseHeight; 
        /// <summary>
        /// Cached high precision linearization parameter values.
        /// </summary>
        private double[] _parametricSplinePositions;
        /// <summary>
        /// Cached linearization parameter values considering the track inclination.
        /// </summary>
        private double[] _parametricSplinePositionsWithCurve;
        /// <summary>
        /// Design gauge in metres (ToString prints it times 1000 as mm); in the data-point
        /// constructor every point's gauge must lie within GaugeTolerance of it.
        /// </summary>
        private readonly double _referenceGauge;
        /// <summary>
        /// Copied into every ILocalTrackInfo and used by GetMaximumCantRampRatio to turn an
        /// inclination change into a height difference.
        /// </summary>
        private readonly double _baseCant;
        /// <summary>
        /// Set when the chainage table holds design chainage, either from TrackDesignDataPoint
        /// input or from BSplineTrackExtensionData taken over in LoadMetadata, instead of distance
        /// measured along the spline.
        /// </summary>
        private bool _usesDesignChainage;
        /// <summary>
        /// The constructors read this default before any caller can change it, so a freshly built
        /// reference rail step function starts without snap-to-next; the property setter keeps it
        /// in sync with SnapToNext.
        /// </summary>
        private ReferenceRailCalculationMode _referenceRailInterpolationMode =
            ReferenceRailCalculationMode.StepFunctionStayAtValue;
        /// <summary>
        /// Associated horizontal track element calculator.
        /// </summary>
        private ProjectionCorrection _horizontalElementCalculator;
        /// <summary>
        /// Associated track info factory taken from metadata.
        /// </summary>
        private LocalTrackInfoFactory _metadataCalculator;
        /// <summary>
        /// Tag written by ToBytes and checked, together with its version byte, by the byte-array
        /// constructor.
        /// </summary>
        private const string _typeTag = "LocalBSplineTrack";
        private static readonly byte[] _typeTagBytes = ByteConverter.ConvertSerializerTag(_typeTag);

        #endregion

        #region constructors

        /// <summary>
        /// LoadMetadata uses this to choose the direction of the chainage transfer: push the table
        /// into the metadata when true, or try to take one from extension data when false.
        /// </summary>
        internal bool UsesDesignChainage
        {
            get => _usesDesignChainage;
            private set => _usesDesignChainage = value;
        }

        /// <summary>
        /// Clone constructor
        /// </summary>
        private LocalBSplineTrack(LocalBSplineTrack other)
        {            
            // Every array and interpolation that ReverseInPlace changes is duplicated here, so
            // GetReversedCopy can reverse the copy without touching this instance.
            Source = other.Source;
            _spline = other.ReferenceSpline.Copy();
            _inclinationAndGaugeInterpolation = other._inclinationAndGaugeInterpolation.Copy();
            _referenceRailInterpolation = other._referenceRailInterpolation.Copy();
            _referenceGauge = other.ReferenceGauge;
            _baseCant = other.BaseCant;
            _localChainage = (double[])other._localChainage.Clone();
            _trackBaseHeight = (double[])other._trackBaseHeight.Clone();
            _referenceRailInterpolationMode = other.ReferenceRailInterpolationMode;
            // A linearization cache that was never requested is still null; it stays null and is
            // computed lazily on the copy.
            if (other._parametricSplinePositionsWithCurve != null)
                _parametricSplinePositionsWithCurve = (double[])other._parametricSplinePositionsWithCurve.Clone();
            if (other._parametricSplinePositions != null)
                _parametricSplinePositions = (double[])other._parametricSplinePositions.Clone();
            UsesDesignChainage = other.UsesDesignChainage;
        }

        public LocalBSplineTrack(LocalBSplineTrack other,
                                 IList<LocalReferenceRailInfo> referenceRailInfos,
                                 ReferenceRailCalculationMode mode)
        {
            // Builds a track that shares everything with other except the reference rail step
            // function, which is rebuilt from referenceRailInfos with the given mode; a null
            // argument throws without a parameter name.
            if (other == null || referenceRailInfos == null)
                throw new ArgumentNullException();
            // These are reference assignments, so the spline, tables and caches are the same
            // objects as in other; changing them in place through either track, for example with
            // ReverseInPlace, affects the other as well.
            Source = other.Source;
            _spline = other._spline;
            _inclinationAndGaugeInterpolation = other._inclinationAndGaugeInterpolation;
            _referenceGauge = other._referenceGauge;
            _baseCant = other._baseCant;
            _localChainage = other._localChainage;
            _trackBaseHeight = other._trackBaseHeight;
            _parametricSplinePositionsWithCurve = other._parametricSplinePositionsWithCurve;
            _parametricSplinePositions = other._parametricSplinePositions;
            _horizontalElementCalculator = other._horizontalElementCalculator;
            _metadataCalculator = other._metadataCalculator;
            UsesDesignChainage = other.UsesDesignChainage;
            // The field is written directly rather than through the setter, since the
            // interpolation built on the next line already receives the mode.
            _referenceRailInterpolationMode = mode;
            _referenceRailInterpolation = TrackInterpolationFactory.CreateReferenceRailInterpolation(referenceRailInfos, mode);
        }

        /// <summary>
        /// Constructor that is used when an existing track is transformed, e.g. reversed.
        /// </summary>
        public LocalBSplineTrack(BSpline spline,
                                 List<InclinationAndGauge> inclinationAndGaugeValues,
                                 List<LocalReferenceRailInfo> referenceRailInfos,
                                 BSplineTrackSource source,
                                 double referenceGauge,
                                 double baseCant,
                                 double localBeginChainage,
                                 double localEndChainage)
        {
            // Gauge and cant are validated before any table is built, so invalid values fail
            // before any work is done.
            if (InvalidRefGaugeAndCantBaseException.IsInvalid(referenceGauge, baseCant, out var reason))
                throw new InvalidRefGaugeAndCantBaseException(referenceGauge, baseCant, reason);
            _inclinationAndGaugeInterpolation = TrackInterpolationFactory.CreateInclinationAndGaugeInterpolation(
                                                    inclinationAndGaugeValues, referenceGauge);
            // Without reference rail data, a two-row step function over t = 0 and t = 1 with
            // all-zero values is used, which keeps Evaluate defined over the whole track.
            if (referenceRailInfos == null || referenceRailInfos.Count == 0)
                _referenceRailInterpolation = new StepFunctionInterpolation(new double[] {0, 1},
                                                                            new double[2, 2], false);
            else
                _referenceRailInterpolation = TrackInterpolationFactory.CreateReferenceRailInterpolation(
                                                  referenceRailInfos, ReferenceRailInterpolationMode);
            _spline = spline;
            _referenceGauge = referenceGauge;
            _baseCant = baseCant;
            Source = source;
            // Chainage is measured along the given spline from localBeginChainage and, unless
            // localEndChainage is NaN or infinite, rescaled so that it ends exactly at
            // localEndChainage.
            _localChainage = CreateLocalChainageKnotValues(localBeginChainage, localEndChainage);
            // No base height data exists on this path, so every knot gets zero height.
            _trackBaseHeight = new double[spline.Knots.Length];
            UsesDesignChainage = false;
        }

        /// <summary>
        /// Uses a minimum point spacing of 3 and starts chainage at 0.
        /// </summary>
        public LocalBSplineTrack(IEnumerable<TrackDataPoint> trackData, BSplineTrackSource source,
                                 double referenceGauge, double baseCant)
            : this(trackData, 3, source, referenceGauge, baseCant, 0) { }

        /// <summary>
        /// Thins the input with FilterMinDistance on each point's position and passes NaN as end
        /// station, so the chainage is the plan length measured from localBeginStation.
        /// </summary>
        public LocalBSplineTrack(IEnumerable<TrackDataPoint> trackData, double minDistance,
                                 BSplineTrackSource source, double referenceGauge, double baseCant,
                                 double localBeginStation)
            : this(
                EnumerableExtensions.FilterMinDistance(trackData, elem => elem.GetPoint(), minDistance)
                    .ToList(),
                source, referenceGauge, baseCant, localBeginStation, double.NaN) {}

        /// <summary>
        /// Construct the track from track data.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="trackData"/> was <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">less than two control data points were given.</exception>
        public LocalBSplineTrack(List<TrackDataPoint> trackData, BSplineTrackSource source,
                                 double referenceGauge, double baseCant,
                                 double localBeginStation, double localEndStation)
        {
            // Checks run in this order: null list, non-finite begin station, fewer than two
            // points, invalid gauge or cant; each point's gauge is then checked inside the loop.
            if (trackData == null)
                throw new ArgumentNullException(nameof(trackData));
            if (double.IsNaN(localBeginStation) || double.IsInfinity(localBeginStation))
                throw new ArgumentException(localBeginStation.ToString(NumberFormatInfo.InvariantInfo),
                                            nameof(localBeginStation));
            int num = trackData.Count;
            if (num < 2) throw new ArgumentException(
                $"There must be at least 2 points to define a track. Number of trackDataPoints given: {num}");
            if (InvalidRefGaugeAndCantBaseException.IsInvalid(referenceGauge, baseCant, out var reason))
                throw new InvalidRefGaugeAndCantBaseException(referenceGauge, baseCant, reason);
            var points = new Point3D[num];
            var inclinationAndGauge = new double[num,2];
            // Base heights get three extra slots at each end; index 3 + i belongs to data point i,
            // matching the knot offset of 3 used when the knots are copied below.
            var offsets = new double[3 + num + 3];
            var heightReferenceRail = new Side[num];
            var positionReferenceRail = new Side[num];
            for (int i = 0; i < num; i++)
            {
                var trackDataPoint = trackData[i];
                // Example: referenceGauge 1.435 and a point gauge of 1.600 differ by 0.165, more
                // than 0.15, so a GaugeMismatchException is thrown.
                if (Math.Abs(referenceGauge - trackDataPoint.Gauge) > GaugeTolerance)
                    throw new GaugeMismatchException(trackDataPoint.Gauge, referenceGauge, GaugeTolerance);
                points[i] = new Point3D(trackDataPoint.Easting, trackDataPoint.Northing, trackDataPoint.Elevation);
                inclinationAndGauge[i, 0] = trackDataPoint.Inclination;
                inclinationAndGauge[i, 1] = trackDataPoint.Gauge;
                // Only design data carries a cant offset; other point types leave their slot at
                // zero.
                if (trackDataPoint is TrackDesignDataPoint designDataPoint)
                    offsets[3 + i] = designDataPoint.CantOffset;
                heightReferenceRail[i] = trackDataPoint.HeightReferenceRail;
                positionReferenceRail[i] = trackDataPoint.PositionReferenceRail;
            }

            try
            {
                // Spline construction can reject a point. The catch rethrows a failure at a design
                // point with that point's local chainage added to the message, and lets every
                // other failure through unchanged.
                _spline = new BSpline(points);
            }
            catch (InvalidPointException e)
            {
                // only track design data has chainage values
                if (e.PointIndex >= 0 && trackData.Count > e.PointIndex &&
                    trackData[e.PointIndex] is TrackDesignDataPoint dataPoint)
                {
                    // The original cause, index and point are kept; only the message is rebuilt
                    // from the localized template.
                    string msg = string.Format(NumberFormatInfo.InvariantInfo, Tsd.FineTuning.KnotInsertion,
                                               dataPoint.LocalChainage, e.Message);
                    throw new InvalidPointException(e.Cause, e.PointIndex, e.Point, msg);
                }
                throw;
            }

            // The knots from index 3 onward, one per data point, are the spline parameters of the
            // control points and become the x values of the inclination, gauge and reference rail
            // tables.
            var knots = new double[num];
            Array.Copy(_spline.Knots, 3, knots, 0, num);
            _inclinationAndGaugeInterpolation = new LinearInterpolation(knots, inclinationAndGauge);
            // The snap flag comes from the current mode, which inside a constructor is still the
            // field default, so it is false here.
            _referenceRailInterpolation = TrackInterpolationFactory.CreateReferenceRailInterpolation(
                                              knots, heightReferenceRail, positionReferenceRail, 
                                              ReferenceRailInterpolationMode == ReferenceRailCalculationMode.StepFunctionSnapToNext);
            _referenceGauge = referenceGauge;
            _baseCant = baseCant;
            Source = source;
            // The type of the first point decides for the whole list: design data supplies its own
            // chainage values, while other data gets chainage measured along the spline.
            if (trackData[0] is TrackDesignDataPoint)
            {
                _localChainage = CreateLocalChainageKnotValues(trackData.Cast<TrackDesignDataPoint>());
                UsesDesignChainage = true;
            }
            else
            {
                // With the four-argument public constructor, localEndStation is NaN, so the
                // measured plan length is kept unscaled.
                _localChainage = CreateLocalChainageKnotValues(localBeginStation, localEndStation);
                UsesDesignChainage = false;
            }
            // Expand offset control values to the additional knots at both ends
            for (int i = 0; i < 3; i++)
                offsets[i] = offsets[3 + i];
            // The three trailing slots repeat the last data point's offset.
            offsets[3 + num + 0] = offsets[3 + num - 1];
            offsets[3 + num + 1] = offsets[3 + num - 1];
            offsets[3 + num + 2] = offsets[3 + num - 1];
            _trackBaseHeight = offsets;
        }

        #endregion

        #region properties

        /// <summary>
        /// Source of the track control points.
        /// </summary>
        public BSplineTrackSource Source { get; }
        /// <summary>
        /// B-Spline for the track reference spline.
        /// </summary>
        public BSpline ReferenceSpline => _spline;
        /// <summary>
        /// Approach method for calculation of reference rail position and elevation.
        /// </summary>
        public ReferenceRailCalculationMode ReferenceRailInterpolationMode
        {
            get => _referenceRailInterpolationMode;
            set
            {
                // Changing the mode flips SnapToNext on the existing step function at once, so
                // later evaluations use the new rule; a value other than the two step-function
                // modes throws NotSupportedException.
                _referenceRailInterpolationMode = value;
                switch (value)
                {
                    case ReferenceRailCalculationMode.StepFunctionStayAtValue:
                        _referenceRailInterpolation.SnapToNext = false;
                        break;
                    case ReferenceRailCalculationMode.StepFunctionSnapToNext:
                        _referenceRailInterpolation.SnapToNext = true;
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
        }
        /// <summary>
        /// The design gauge over the whole track.
        /// </summary>
        public double ReferenceGauge => _referenceGauge;
        /// <summary>
        /// Default cant, this is the difference in elevation of the track reference spline and the
        /// top of the reference rail.
        /// </summary>
        public double BaseCant => _baseCant;
        /// <summary>
        /// The local chainage at the beginning of the track.
        /// </summary>
        public double LocalBeginStation => _localChainage[0];
        /// <summary>
        /// The local chainage at the end of the track.
        /// </summary>
        public double LocalEndStation => _localChainage[_localChainage.Length - 1];

        #endregion

        #region methods

        /// <summary>
        /// Retrieve a <see cref="ILocalTrackInfo"/> object that contains track information like
        /// the track inclination, gauge, amount of cant or slewing at the origin of a given track
        /// spline parameter value.
        /// </summary>
        /// <param name="t">The track spline parameter.</param>
        public ILocalTrackInfo EvaluateAtParametric(double t)
        {
            // The spline supplies the point and first derivative. Inclination, gauge, base height,
            // reference rails and chainage all come from tables sampled at the same t, so they
            // stay consistent with one another.
            Point3D point = _spline.EvaluateAtParametric(t, out Vector3D firstDerivative);
            double[] p = _inclinationAndGaugeInterpolation.Evaluate(t);
            double inclination = p[0], gauge = p[1];
            // Base height is interpolated over the full knot array, including the padded end
            // entries.
            double trackBaseCant = LinearInterpolation.Interpolate(t, _spline.Knots, _trackBaseHeight);
            double[] r = _referenceRailInterpolation.Evaluate(t);
            var heightReferenceRail = TrackInterpolationFactory.ToSide(r[0]);
            var positionReferenceRail = TrackInterpolationFactory.ToSide(r[1]);
            double chainage = ParametricToChainage(t);
            // When horizontal elements were loaded and the projection correction applies at this
            // point and chainage, its tangent replaces the spline derivative; the point itself is
            // kept.
            if (_horizontalElementCalculator != null
                && _horizontalElementCalculator.TryGetCorrectedPoint(point, chainage,
                                                                     out Vector3D tangent))
                firstDerivative = tangent;
            ILocalTrackInfo info = new StandardGaugeTrackInfo(t, chainage, point, firstDerivative, inclination, gauge,
                                                              trackBaseCant, heightReferenceRail, positionReferenceRail,
                                                              _referenceGauge, _baseCant);
            // A factory attached by LoadMetadata wraps the standard info to add height offsets or
            // gauge extensions; without one, the plain info is returned.
            return _metadataCalculator != null ? _metadataCalculator.Create(info) : info;
        }

        /// <summary>
        /// Retrieve a <see cref="ILocalTrackInfo"/> object that contains track information like
        /// the track inclination, gauge, amount of cant or slewing at the origin of a given track
        /// spline parameter value.
        /// </summary>
        /// <param name="localChainage">The local chainage.</param>
        /// <exception cref="ArgumentOutOfRangeException">The given <paramref name="localChainage"/> was out of range.</exception>
        public ILocalTrackInfo EvaluateAtLocalStation(double localChainage)
        {
            // The bounds are inclusive, so the exact begin and end stations can be evaluated.
            if (localChainage < LocalBeginStation || localChainage > LocalEndStation)
            {
                string msg = string.Format(Localization.Strings.ChainageOutsideValidRange,
                                           localChainage, LocalBeginStation, LocalEndStation);
                throw new ArgumentOutOfRangeException(nameof(localChainage), msg);
            }
            double t = ChainageToParametric(localChainage);
            return EvaluateAtParametric(t);
        }

        /// <summary>
        /// Retrieve a <see cref="ILocalTrackInfo"/> object that contains track information like
        /// the track inclination, gauge, amount of cant or slewing from outside the track control points.
        /// </summary>
        /// <param name="t">Spline parameter.
        /// Can be negative for extrapolating from the start or greater than 1 for extrapolating from the end.</param>
        public ILocalTrackInfo ExtrapolateAtParametric(double t)
        {
            // The spline is extended beyond its ends, chainage comes from the same
            // knot-to-chainage mapping, and inclination and gauge come from
            // ExtrapolateInclinationAndGauge.
            Point3D point = _spline.ExtrapolateAtParametric(t, out Vector3D firstDerivative);
            double chainage = ParametricToChainage(t);
            ExtrapolateInclinationAndGauge(t,
                                           out double inclination, 
                                           out double trackBaseCant, 
                                           out double gauge);
            // Reference rails are not extrapolated: t is clamped to the range 0 to 1. For example,
            // t = -0.2 reads the rail sides valid at 0, and t = 1.3 reads those at 1.
            double tRef = t < 0 ? 0 : (t > 1 ? 1 : t);
            double[] r = _referenceRailInterpolation.Evaluate(tRef);
            var heightReferenceRail = TrackInterpolationFactory.ToSide(r[0]);
            var positionReferenceRail = TrackInterpolationFactory.ToSide(r[1]);
            if (_horizontalElementCalculator != null
                && _horizontalElementCalculator.TryGetCorrectedPoint(point, chainage,
                                                                     out Vector3D tangent))
                firstDerivative = tangent;
            ILocalTrackInfo info = new StandardGaugeTrackInfo(t, chainage, point, firstDerivative,
                                                              inclination, gauge, trackBaseCant,
                                                              heightReferenceRail, positionReferenceRail,
                                                              _referenceGauge, _baseCant);
            return _metadataCalculator != null ? _metadataCalculator.Create(info) : info;
        }

        /// <summary>
        /// Get track inclination and gauge outside the range of valid values.
        /// </summary>
        /// <param name="t">The track spline parameter.</param>
        /// <param name="inclination">The returned track inclination.</param>
        /// <param name="offset">The returned track base height.</param>
        /// <param name="gauge">The returned track gauge.</param>
        private void ExtrapolateInclinationAndGauge(double t, out double inclination, out double offset,
                                                    out double gauge)
        {
            // Outside the table range, the inclination follows the line through the boundary value
            // and the value one metre of chainage further inside; gauge is held at the boundary
            // value.
            var interpolation = _inclinationAndGaugeInterpolation;
            if (t < interpolation.MinX)
            {
                double x = interpolation.MinX;
                // x1 is the parameter one metre of chainage after the start, found by a round trip
                // through the chainage table. Example: if MinX maps to chainage 100, x1 is the
                // parameter at chainage 101.
                double x1 = ChainageToParametric(ParametricToChainage(x) + 1);
                double[] y0 = interpolation.Evaluate(x);
                double[] y1 = interpolation.Evaluate(x1);
                inclination = LinearInterpolation.Interpolate(t, x, x1, y0[0], y1[0]);
                gauge = y0[1];
            }
            else if (t > interpolation.MaxX)
            {
                double x = interpolation.MaxX;
                // Mirror of the start case, using the parameter one metre of chainage before the
                // end.
                double x0 = ChainageToParametric(ParametricToChainage(x) - 1);
                double[] y0 = interpolation.Evaluate(x0);
                double[] y1 = interpolation.Evaluate(x);
                inclination = LinearInterpolation.Interpolate(t, x0, x, y0[0], y1[0]);
                gauge = y1[1];
            }
            else
            {
                double[] y = interpolation.Evaluate(t);
                inclination = y[0];
                gauge = y[1];
            }

            // Base height is always read from the knot-aligned table, whether t is inside or
            // outside the range.
            offset = LinearInterpolation.Interpolate(
                         t, _spline.Knots, _trackBaseHeight);
        }

        /// <summary>
        /// Create track linearization control values.
        /// </summary>
        /// <param name="mode">Linearization creation mode.</param>
        /// <returns>The calculated linearization values.</returns>
        public double[] ComputeLinearizedKnotValues(LinearizationMode mode)
        {
            // Simple results are recomputed on every call. The other two modes are cached and
            // return the same array instance on later calls, so callers must not modify it.
            switch (mode)
            {
                case LinearizationMode.Simple:
                    return _spline.ComputeLinearizedKnotValues();
                case LinearizationMode.ConsiderInclination:
                    if (_parametricSplinePositionsWithCurve != null)
                        return _parametricSplinePositionsWithCurve;
                    // double.MaxValue disables the distance limit, so only inclination changes add
                    // extra positions.
                    _parametricSplinePositionsWithCurve =
                        CreateLinearizedParametricPositionValues(
                            _spline.ComputeLinearizedKnotValues(), double.MaxValue);
                    return _parametricSplinePositionsWithCurve;
                case LinearizationMode.HighPrecision:
                    if (_parametricSplinePositions != null)
                        return _parametricSplinePositions;
                    // A step of 1 adds positions so that consecutive track centres are at most 1
                    // apart, on top of the inclination refinement.
                    _parametricSplinePositions =
                        CreateLinearizedParametricPositionValues(
                            _spline.ComputeLinearizedKnotValues(), 1);
                    return _parametricSplinePositions;
                default:
                    throw new NotSupportedException(@"Unsupported linearization mode: " + mode);
            }
        }

        /// <summary>
        /// Create track linearization control values limited to interval <paramref name="tStart"/>, <paramref name="tEnd"/>.
        /// </summary>
        /// <param name="mode">Linearization creation mode.</param>
        /// <param name="tStart">Start spline parameter of the interval.</param>
        /// <param name="tEnd">End spline parameter of the interval.</param>
        /// <returns>The calculated linearization values.</returns>
        public double[] ComputeLinearizedKnotValues(LinearizationMode mode, double tStart, double tEnd)
        {
            // tStart must lie in [0, tEnd), and tEnd must not exceed 1.
            if (tStart < 0 || tStart >= tEnd)
                throw new ArgumentOutOfRangeException(nameof(tStart),
                                                      string.Format(@"should be larger than 0 and smaller than tEnd ({1}), but is {0}",
                                                                    tStart, tEnd));
            if (tEnd > 1)
                throw new ArgumentOutOfRangeException(nameof(tEnd),
                                                      @"should be smaller than 1, but is " + tEnd);
            // The full parameter list for the mode is searched for the entries inside the
            // interval. tStart and tEnd are added as first and last entries unless the boundary
            // entries already equal them exactly.
            var parameters = ComputeLinearizedKnotValues(mode);
            int indexStart = ArrayUtils.BinarySearchIndexAfter(parameters, tStart);
            int indexEnd = ArrayUtils.BinarySearchIndexBefore(parameters, tEnd);
            int numParams = indexEnd - indexStart + 1;
            bool eqStart = parameters[indexStart].Equals(tStart), 
                 eqEnd = parameters[indexEnd].Equals(tEnd);
            if (eqStart && eqEnd)
            {
                var result1 = new double[numParams];
                Array.Copy(parameters, indexStart, result1, 0, numParams);
                return result1;
            }
            if (eqStart)
            {
                var result2 = new double[numParams + 1];
                Array.Copy(parameters, indexStart, result2, 0, numParams);
                result2[numParams] = tEnd;
                return result2;
            }
            if (eqEnd)
            {
                var result3 = new double[numParams + 1];
                Array.Copy(parameters, indexStart, result3, 1, numParams);
                result3[0] = tStart;
                return result3;
            }
            // Example: if the copied inner entries are 0.2 and 0.5, tStart 0.1 and tEnd 0.6 give
            // {0.1, 0.2, 0.5, 0.6}.
            var result4 = new double[numParams + 2];
            Array.Copy(parameters, indexStart, result4, 1, numParams);
            result4[0] = tStart;
            result4[numParams + 1] = tEnd;
            return result4;
        }

        /// <summary>
        /// Estimates the signed curvature in plan (positive turning left) at a local chainage from
        /// the change of the track direction over <paramref name="arcLength"/> around it, kept
        /// within the track.
        /// </summary>
        public double EstimateCurvatureAtLocalChainage(double localChainage, double arcLength)
        {
            // The arc is at least MinimumCurvatureArcLength long, centred on localChainage, then
            // shifted to lie within the track. Example on a track from 0 to 100 with arcLength 10:
            // at 99 the window becomes 94 to 100 and is moved back to 90 to 100.
            arcLength = Math.Max(arcLength, MinimumCurvatureArcLength);
            double from = Math.Max(LocalBeginStation, localChainage - arcLength / 2);
            double to = Math.Min(LocalEndStation, from + arcLength);
            from = Math.Max(LocalBeginStation, to - arcLength);
            Vector3D d0 = EvaluateAtLocalStation(from).DirectionForward;
            Vector3D d1 = EvaluateAtLocalStation(to).DirectionForward;
            // Headings come from atan2 of the plan components of the forward direction, so
            // counterclockwise turns are positive; the difference is wrapped into the range -pi to
            // pi.
            double angle = Math.Atan2(d1.Y, d1.X) - Math.Atan2(d0.Y, d0.X);
            if (angle > Math.PI) angle -= 2 * Math.PI;
            if (angle < -Math.PI) angle += 2 * Math.PI;
            // Example: headings 0.10 and 0.12 rad over a 10 m window give 0.002 per metre, a left
            // curve of radius 500 m. If the track is shorter than the arc, the divisor is the
            // track length.
            return angle / (to - from);
        }

        public IEnumerable<InclinationAndGauge> EnumerateInclinationAndGaugeValues()
        {
            // Each data row holds the parameter location followed by inclination and gauge, and is
            // passed to InclinationAndGauge in that order.
            foreach (double[] row in _inclinationAndGaugeInterpolation.EnumerateData())
                yield return new InclinationAndGauge(row[0], row[1], row[2]);
        }

        /// <summary>
        /// Calculates the biggest cant ramp within given local station range.
        /// </summary>
        /// <param name="localStation0">The beginning of track station range to calculate cant ramps.</param>
        /// <param name="localStation1">The end of track station range to calculate cant ramps.</param>
        /// <returns>Difference of elevation in width of track gauge of the largest cant ramp.</returns>
        /// <exception cref="ArgumentException"><paramref name="localStation0"/> is not smaller than <paramref name="localStation1"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">A station is outside the track.</exception>
        public double GetMaximumCantRampRatio(double localStation0, double localStation1)
        {
            // A NaN localStation1 is rejected here; a NaN or infinite localStation0 is caught by
            // the next check.
            if (localStation0 >= localStation1 || double.IsNaN(localStation1)) throw new ArgumentException(
                $"localStation0 ({localStation0}) must be smaller than localStation1 ({localStation1})");
            if (localStation0 < LocalBeginStation || double.IsNaN(localStation0) || double.IsInfinity(localStation0))
                throw new ArgumentOutOfRangeException(nameof(localStation0));
            if (localStation1 > LocalEndStation || double.IsNaN(localStation1) || double.IsInfinity(localStation1))
                throw new ArgumentOutOfRangeException(nameof(localStation1));
            double t0 = ChainageToParametric(localStation0),
                   t1 = ChainageToParametric(localStation1);
            // Column 0 is inclination; as used here, GetLargestDelta returns the parameter
            // interval of the largest change between t0 and t1 and the inclinations before and
            // after it.
            var (tFrom, tTo, beforeSlope, afterSlope) = _inclinationAndGaugeInterpolation.GetLargestDelta(0, t0, t1);
            double deltaLocalChainage = ParametricToChainage(tTo) - ParametricToChainage(tFrom);
            // The cant height change is BaseCant times the change in the sine of the inclination.
            // Example: BaseCant 1.5 with inclinations 0 and 0.004 over 30 m of chainage gives
            // about 0.006 / 30 = 0.0002.
            double deltaHeight = BaseCant * Math.Sin(afterSlope) - BaseCant * Math.Sin(beforeSlope);
            // The sign flips when the height reference rail at the start of the ramp is the right
            // rail.
            return TrackInterpolationFactory.ToSide(_referenceRailInterpolation.Evaluate(tFrom)[0]) == Side.Right
                       ? -deltaHeight / deltaLocalChainage
                       : deltaHeight / deltaLocalChainage;
        }

        public IEnumerable<LocalReferenceRailInfo> EnumerateReferenceRailData()
        {
            // Rows before parameter 0 are remembered but not yielded; the last of them is yielded
            // just before the first row at or after 0, so the value in effect at the track start
            // is included.
            double prevLocation = double.NaN;
            Side prevHeightRail = Side.Unknown;
            Side prevPositionRail = Side.Unknown;
            foreach (double[] info in _referenceRailInterpolation.EnumerateData())
            {
                double location = info[0];
                Side heightRail = TrackInterpolationFactory.ToSide(info[1]);
                Side positionRail = TrackInterpolationFactory.ToSide(info[2]);
                if (location < 0)
                {
                    prevLocation = location;
                    prevHeightRail = heightRail;
                    prevPositionRail = positionRail;
                    continue;
                }

                if (!double.IsNaN(prevLocation) && prevLocation < 0 && location >= 0)
                    yield return new LocalReferenceRailInfo(prevLocation, prevHeightRail, prevPositionRail);

                yield return new LocalReferenceRailInfo(location, heightRail, positionRail);
                prevLocation = location;
                prevHeightRail = heightRail;
                prevPositionRail = positionRail;
                // Enumeration ends after the first row at or beyond 1. Example: rows at -0.1, 0.3,
                // 0.7, 1.2 and 1.5 yield -0.1, 0.3, 0.7 and 1.2.
                if (location >= 1) break;
            }
        }

        /// <summary>
        /// Returns <see langword="true"/> when the height and position reference rails
        /// are valid in the whole parametric range of the track.
        /// </summary>
        public bool HasReferenceRailData()
        {
            // Every enumerated row, including the one carried over from before 0 and the one past
            // 1, must have both sides Left or Right; an empty enumeration returns true.
            foreach (var trackRef in EnumerateReferenceRailData())
            {
                switch (trackRef.HeightReferenceRail)
                {
                    case Side.Left:
                    case Side.Right:
                        break;
                    default:
                        return false;
                }
                switch (trackRef.PositionReferenceRail)
                {
                    case Side.Left:
                    case Side.Right:
                        break;
                    default:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a <see cref="LocalBSplineTrack"/> instance that is reversed in track direction, 
        /// all control data like cant, gauge and chainage are reversed as well.
        /// </summary>
        public LocalBSplineTrack GetReversedCopy()
        {
            // Copy duplicates all the state that reversal changes, so reversing the copy leaves
            // this track untouched.
            var copy = Copy();
            copy.ReverseInPlace();
            return copy;
        }

        public bool Equals(LocalBSplineTrack other)
        {
            // Compares source, spline, mode, gauge, cant, projection correction, and begin and end
            // chainage. The inclination, gauge, reference rail and base height tables and the
            // interior chainage values are not compared.
            if (other == null)
                return false;
            if (Source != other.Source) return false;
            if (!ReferenceSpline.Equals(other.ReferenceSpline))
                return false;
            if (ReferenceRailInterpolationMode != other.ReferenceRailInterpolationMode) return false;
            if (!ReferenceGauge.Equals(other.ReferenceGauge) || !BaseCant.Equals(other.BaseCant))
                return false;
            if (!ProjectionCorrection.AreEqual(_horizontalElementCalculator, other._horizontalElementCalculator))
                return false;
            return LocalBeginStation.Equals(other.LocalBeginStation)
                      && LocalEndStation.Equals(other.LocalEndStation);
        }

        public override string ToString()
        {
            // Gauge and base cant are stored in metres and printed in millimetres.
            return string.Format(CultureInfo.InvariantCulture,
                                 @"BSplineTrack: {0} m long, gauge: {1} mm, base cant: {2} mm, nr of control points: {3}",
                                 ReferenceSpline.Length(), ReferenceGauge * 1000, BaseCant * 1000,
                                 ReferenceSpline.NumDataPoints);
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Take over the track metadata. Height offsets, gauge extensions and horizontal elements
        /// configured in the track metadata are considered by <see cref="EvaluateAtParametric"/>.
        /// </summary>
        /// <param name="metadata">Metadata reference.</param>
        internal void LoadMetadata(TrackMetadata metadata)
        {
            // Attach height offset
            _metadataCalculator = metadata.GenericItems.OfType<TrackHeightOffsetMetadata>().FirstOrDefault();
            // Attach gauge extension metadata
            bool useGaugeExtension = metadata.GaugeExtensionElements.Any();
            // Gauge extension elements form one linear interpolation: the first element
            // contributes its start and every element its end. So n elements give n + 1 samples,
            // at parameters converted from their chainage.
            if (useGaugeExtension)
            {
                bool isFirst = true;
                var chainages = new List<double>();
                var values = new List<double[]>();
                foreach (var item in metadata.GaugeExtensionElements)
                {
                    if (isFirst)
                    {
                        chainages.Add(ChainageToParametric(item.LocalStartChainage));
                        values.Add(new double[] { item.StartExtensionLeft, item.StartExtensionRight });
                        isFirst = false;
                    }
                    chainages.Add(ChainageToParametric(item.LocalEndChainage));
                    values.Add(new double[] { item.EndExtensionLeft, item.EndExtensionRight });
                }
                if (chainages.Count >= 2)
                {
                    IInterpolation gaugeFunction = new LinearInterpolation(chainages.ToArray(), values.ToArray());
                    // _metadataCalculator was reset to the first height offset item, possibly
                    // null, at the top of this method. The gauge extension factory wraps it, and
                    // repeated calls replace the factories instead of stacking them.
                    _metadataCalculator = new InterpolatedTrackInfoFactory(gaugeFunction, _metadataCalculator);
                }
            }
            // The correction receives ChainageToParametric as a delegate bound to this track, so
            // it maps chainage through the current table; without horizontal elements, any earlier
            // correction is dropped.
            if (metadata.HorizontalElements.Any())
                _horizontalElementCalculator = new ProjectionCorrection(_spline, ChainageToParametric,
                                                                        metadata.HorizontalElements);
            else
                _horizontalElementCalculator = null;
            // With design chainage, the table and base heights are pushed to the metadata and
            // nothing is taken over.
            if (UsesDesignChainage)
            {
                metadata.SetLocalChainages(_localChainage, _trackBaseHeight);
                return;
            }
            // Take over chainage if given
            var extensionData = metadata.GenericItems.OfType<BSplineTrackExtensionData>().FirstOrDefault();
            int numChainages = _localChainage.Length;
            // Extension data is used only when both of its arrays match the knot-aligned table
            // length; otherwise the current tables stay as they are.
            if (extensionData != null && extensionData.coefficients.Length == numChainages
                && extensionData.weights.Length == numChainages)
            {
                // Array.Copy writes into the existing arrays, so the ChainageToParametric delegate
                // held by the projection correction sees the new values.
                Array.Copy(extensionData.coefficients, _localChainage, numChainages);
                Array.Copy(extensionData.weights, _trackBaseHeight, numChainages);
                UsesDesignChainage = true;
            }
        }

        internal ProjectionCorrection GetHorizontalTrackData()
        {
            return _horizontalElementCalculator;
        }

        /// <summary>
        /// Calculates the chainage at given track spline parameter value.
        /// </summary>
        /// <param name="t">Track spline parameter.</param>
        /// <returns>Chainage.</returns>
        internal double ParametricToChainage(double t)
        {
            // Piecewise linear mapping from knot values to chainage, limited to the entries
            // between index 4 and knots.Length - 4. ChainageToParametric uses the same range in
            // the opposite direction, so the two are inverse wherever the chainage table
            // increases.
            double[] knots = ReferenceSpline.Knots;
            return LinearInterpolation.Interpolate(t, knots, _localChainage, 4, knots.Length - 4);
        }

        /// <summary>
        /// Calculates the track spline parameter value at given chainage.
        /// </summary>
        /// <param name="chainage">Chainage.</param>
        /// <returns>Track spline parameter value.</returns>
        internal double ChainageToParametric(double chainage)
        {
            double[] knots = ReferenceSpline.Knots;
            return LinearInterpolation.Interpolate(chainage, _localChainage, knots, 4, knots.Length - 4);
        }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public LocalBSplineTrack Copy()
        {
            return new LocalBSplineTrack(this);
        }

        /// <summary>
        /// Reverse the complete track.
        /// </summary>
        internal void ReverseInPlace()
        {
            // Every parameter-keyed part is reversed together so that t, chainage and the tables
            // still line up. Inclination changes sign while gauge keeps it, both reference rail
            // columns are negated, and base heights are simply reversed.
            _spline.Reverse();
            _inclinationAndGaugeInterpolation.ReverseAndNegate(new[] { true, false });
            _referenceRailInterpolation.ReverseAndNegate(new[] { true, true });
            CurveMath.ReverseAndReflect(_localChainage);
            Array.Reverse(_trackBaseHeight);
            // The step rule is swapped along with the data, through the property so that
            // SnapToNext on the step function follows.
            switch (ReferenceRailInterpolationMode)
            {
                case ReferenceRailCalculationMode.StepFunctionSnapToNext:
                    ReferenceRailInterpolationMode = ReferenceRailCalculationMode.StepFunctionStayAtValue;
                    break;
                case ReferenceRailCalculationMode.StepFunctionStayAtValue:
                    ReferenceRailInterpolationMode = ReferenceRailCalculationMode.StepFunctionSnapToNext;
                    break;
                default:
                    throw new NotSupportedException();
            }
            // Cached linearizations are transformed in place rather than recomputed.
            if (_parametricSplinePositionsWithCurve != null)
                CurveMath.ReverseAndComplement(_parametricSplinePositionsWithCurve);
            if (_parametricSplinePositions != null)
                CurveMath.ReverseAndComplement(_parametricSplinePositions);
        }

        /// <summary>
        /// Enumerate reference rail infos within the track parameter range [0, 1] at which
        /// the height or position reference rail changes.
        /// </summary>
        internal IEnumerable<LocalReferenceRailInfo> EnumerateDistinctReferenceRail()
        {
            // This sentinel has location -1 and sides cast from -123; the first enumerated row is
            // compared against it.
            var previous = new LocalReferenceRailInfo(-1, (Side)(-123), (Side)(-123));
            foreach (var info in EnumerateReferenceRailData())
            {
                if (info.HeightReferenceRail == previous.HeightReferenceRail
                    && info.PositionReferenceRail == previous.PositionReferenceRail)
                    continue;
                // Rows outside 0 to 1 are not yielded but still become previous. Example: rows
                // -0.1 (Left, Left), 0.3 (Left, Left) and 0.7 (Right, Left) yield only 0.7,
                // because 0.3 repeats the sides of -0.1.
                if (0 <= info.ParametricLocation && info.ParametricLocation <= 1)
                    yield return info;
                previous = info;
            }
        }
        
        #endregion

        #region private methods

        /// <summary>
        /// Create local chainage values of control points for given track data points.
        /// </summary>
        private static double[] CreateLocalChainageKnotValues(IEnumerable<TrackDesignDataPoint> trackData)
        {
            // Pads the design chainage list with three copies of the first and last value, giving
            // count + 6 entries, the same layout as the base height table.
            var items = trackData.Select(item => item.LocalChainage).ToList();
            double firstChainage = items[0], lastChainage = items[items.Count - 1];
            for (int i = 0; i < 3; i++)
            {
                items.Insert(0, firstChainage);
                items.Add(lastChainage);
            }
            return items.ToArray();
        }

        /// <summary>
        /// Create local chainage values of control points for given begin
        /// track local chainage, measured along the reference spline.
        /// </summary>
        private double[] CreateLocalChainageKnotValues(double localBeginChainage)
        {
            // Walks the spline's linearized parameters, adding the plan (2D) distance between
            // successive evaluated points. Each knot gets a chainage by linear interpolation
            // between the two samples around it, so elevation changes do not add to chainage.
            var knots = _spline.Knots;
            int n = knots.Length;
            double[] result = new double[n];
            double[] parameters = _spline.ComputeLinearizedKnotValues();
            int idx = 0;
            double localChainage = localBeginChainage;
            // The first knot receives the begin chainage directly; idx then points at the next
            // knot to fill.
            result[idx++] = localBeginChainage;
            double previousT = parameters[0];
            Point3D previous = _spline.EvaluateAtParametric(previousT);
            double value = localBeginChainage;
            for (int i = 1; i < parameters.Length; i++)
            {
                double t = parameters[i];
                Point3D pos = _spline.EvaluateAtParametric(t);
                localChainage += Point3D.Distance2D(previous, pos);
                // Every knot not beyond the current sample is filled. Example: samples at t = 0.1
                // and t = 0.2 with chainage 10 and 13 give a knot at 0.15 the value 11.5.
                while (knots[idx] <= t)
                {
                    // A near-zero step between samples would divide by almost zero, so the knot
                    // takes the previous sample's chainage instead.
                    if ((t - previousT) > 1e-10)
                    {
                        result[idx] = LinearInterpolation.Interpolate(knots[idx], previousT, t, value, localChainage);
                        idx++;
                    }
                    else
                        result[idx++] = value;
                    // Returns as soon as all n knots are filled.
                    if (idx >= n)
                        return result;
                }
                previousT = t;
                previous = pos;
                value = localChainage;
            }
            return result;
        }

        /// <summary>
        /// Create local chainage values of control points for given begin and
        /// end track local chainage.
        /// </summary>
        private double[] CreateLocalChainageKnotValues(double localBeginChainage, double localEndChainage)
        {
            double[] result = CreateLocalChainageKnotValues(localBeginChainage);
            // A NaN or infinite end keeps the measured chainage unscaled.
            if (double.IsNaN(localEndChainage))
                return result;
            if (double.IsInfinity(localEndChainage))
                return result;
            if (localEndChainage <= localBeginChainage)
                throw new ArgumentOutOfRangeException(nameof(localEndChainage),
                                                      string.Format(NumberFormatInfo.InvariantInfo,
                                                                    @"should be larger than localBeginChainage but is: {0} <= {1}",
                                                                    localEndChainage, localBeginChainage));
            int count = result.Length;
            double chainageSpan = result[count - 1] - localBeginChainage;
            double chainageSpan2 = localEndChainage - localBeginChainage;
            // Example: a measured span of 100 and a given span of 105 give a ratio of 1.05, so a
            // knot at begin + 50 moves to begin + 52.5.
            double relResult = chainageSpan2 / chainageSpan;
            // The given span may differ from the measured one by at most 10 percent either way.
            if (relResult < 0.9 || relResult > 1.1)
            {
                var msg =
                    string.Format(
                        NumberFormatInfo.InvariantInfo,
                        Localization.Strings.TrackLocalChainagesAreNotPlausible,
                        chainageSpan2, chainageSpan, relResult);
                throw new ArgumentOutOfRangeException(nameof(localEndChainage), msg);
            }
            // Adapt chainage span to the implied values
            for (int k = 1; k < count; k++)
                result[k] = (result[k] - localBeginChainage) * relResult + localBeginChainage;
            // The last four entries are set to the exact end chainage, so LocalEndStation equals
            // localEndChainage despite rounding in the scaling.
            for (int k = count - 1; k >= count - 4; k--)
                result[k] = localEndChainage;
            return result;
        }

        /// <summary>
        /// Linearize parameters of track reference spline according to the
        /// inclination and gauge value linear interpolations of this track.
        /// </summary>
        /// <param name="parameterValues">Parameter values.</param>
        /// <param name="chainageStep">Maximum distance that is allowed
        /// between two returned positions. Can be
        /// <see cref="double.MaxValue"/> to indicate no such restriction.</param>
        private double[] CreateLinearizedParametricPositionValues(double[] parameterValues, double chainageStep)
        {
            // The inclination change allowed between consecutive positions is
            // sinh(MaxLinearizationError) / 2. Refinement stops at a parameter span worth about 1
            // mm of chainage, taking chainage as spread evenly over t.
            double maxErrorLength = Math.Sinh(_spline.MaxLinearizationError) / 2;
            const double minLength = 0.001;
            double minParamSpan = minLength / (LocalEndStation - LocalBeginStation);
            List<double> result = new List<double>(parameterValues.Length);
            result.Add(parameterValues[0]);
            var prevTrackInfo = EvaluateAtParametric(parameterValues[0]);
            for (int i = 1; i < parameterValues.Length; i++)
            {
                double curT = parameterValues[i];
                var curTrackInfo = EvaluateAtParametric(curT);
                double slopeDelta = Math.Abs(curTrackInfo.Inclination - prevTrackInfo.Inclination);
                // While the inclination change to the current position is too large, the interval
                // is bisected toward the previous position until the change is small enough or the
                // span drops below minParamSpan. Example with inclination linear in t: a change of
                // 0.01 against a limit of 0.004 first adds the quarter point (0.0025).
                while (slopeDelta > maxErrorLength)
                {
                    double halfLength = curTrackInfo.ParametricSplineLocation
                                        - prevTrackInfo.ParametricSplineLocation;
                    double t1;
                    ILocalTrackInfo inner;
                    double innerSlope;

                    do
                    {
                        halfLength /= 2;
                        t1 = prevTrackInfo.ParametricSplineLocation + halfLength;
                        inner = EvaluateAtParametric(t1);
                        innerSlope = Math.Abs(inner.Inclination - prevTrackInfo.Inclination);
                    } while ((innerSlope > maxErrorLength) && (halfLength > minParamSpan));

                    result.Add(t1);
                    prevTrackInfo = inner;
                    slopeDelta = Math.Abs(curTrackInfo.Inclination - prevTrackInfo.Inclination);
                }
                double testDist = prevTrackInfo.TrackCenter.Distance(curTrackInfo.TrackCenter);
                // If the straight 3D distance between track centres exceeds chainageStep, numMore
                // - 1 evenly spaced parameters are inserted. Example: a distance of 3.4 with step
                // 1 gives numMore 4 and three points at 1/4, 2/4 and 3/4 of the parameter span.
                if (testDist > chainageStep)
                {
                    double deltaT = curTrackInfo.ParametricSplineLocation
                                    - prevTrackInfo.ParametricSplineLocation;
                    int numMore = (int)Math.Ceiling(testDist / chainageStep);
                    for (int i1 = 1; i1 < numMore; i1++)
                    {
                        double t = prevTrackInfo.ParametricSplineLocation + i1 * deltaT / numMore;
                        result.Add(t);
                    }
                }
                result.Add(parameterValues[i]);
                prevTrackInfo = curTrackInfo;
            }
            // Distinct drops exactly repeated parameter values.
            return result.Distinct().ToArray();
        }

        #endregion

        #region byte array serialization for V2 Track Engine

        internal LocalBSplineTrack(byte[] buffer, int offset, out int numBytes)
        {
            // Accepts versions 1 and 2; the fields are read in the same order that ToBytes writes
            // them.
            offset = ByteConverter.ReadSerializerTag(buffer, offset, _typeTagBytes, out byte version);
            if (version < 1 || version > 2)
                throw new ArgumentException(
                    $"Unsupported version number: {version}, at input data: {Encoding.UTF8.GetString(_typeTagBytes, 0, _typeTagBytes.Length)}",
                    nameof(version));
            offset = ByteConverter.Read(buffer, offset, out int desSource);
            Source = (BSplineTrackSource)desSource;
            offset = ByteConverter.Read(buffer, offset, out _referenceGauge);
            offset = ByteConverter.Read(buffer, offset, out _baseCant);
            // Track start and end placement chainage
            offset = ByteConverter.Read(buffer, offset, out double placementStartChainage);
            offset = ByteConverter.Read(buffer, offset, out double placementEndChainage);
            offset = ByteConverter.Read(buffer, offset, out int referenceRailMode);
            // This integer is read and discarded; ToBytes writes 1 here.
            offset = ByteConverter.Read(buffer, offset, out int _);
            offset = BSpline.FromBytes(buffer, offset, out _spline);
            // Inclination and gauge values
            offset = LinearInterpolation.FromBytes(buffer, offset, out _inclinationAndGaugeInterpolation);
            // Reference rail values
            offset = StepFunctionInterpolation.FromBytes(buffer, offset, out _referenceRailInterpolation);
            // Base heights are not stored, so they come back as zeros, and chainage is rebuilt
            // from the spline rather than read.
            _trackBaseHeight = new double[_spline.Knots.Length];
            UsesDesignChainage = false;
            // Assigned through the property so that the deserialized step function's SnapToNext
            // matches; an unknown mode value throws NotSupportedException.
            ReferenceRailInterpolationMode = (ReferenceRailCalculationMode)referenceRailMode;
            // Version 1 measures chainage from the start only. Version 2 also rescales to the
            // stored end chainage, which must lie within 10 percent of the measured span.
            _localChainage = (version == 1)
                                 ? CreateLocalChainageKnotValues(placementStartChainage)
                                 : CreateLocalChainageKnotValues(placementStartChainage, placementEndChainage);
            // numBytes is the buffer index after the last byte read; it equals the byte count only
            // when reading started at 0.
            numBytes = offset;
        }


        /// <summary>
        /// Byte array serialization of a <see cref="LocalBSplineTrack"/> object.
        /// </summary>
        /// <param name="track">The track to be serialized.</param>
        public static byte[] ToBytes(LocalBSplineTrack track)
        {
            if (track == null)
                throw new ArgumentNullException(nameof(track));
            // Each nested object is serialized first, so the outer buffer can be sized exactly.
            byte[] spline = BSpline.ToBytes(track._spline);
            byte[] interpol = LinearInterpolation.ToBytes(track._inclinationAndGaugeInterpolation);
            byte[] refRail = StepFunctionInterpolation.ToBytes(track._referenceRailInterpolation);
            // TrackSource = int    4
            // ReferenceGauge = double    8
            // BaseCant = double    8
            // LocalBeginStation = double    8
            // LocalEndStation = double    8
            // ReferenceRailInterpolationMode = int    4
            // 1 x int = version    4
            // 3x serialized objects
            byte[] buffer = new byte[_typeTagBytes.Length + 1 + 8 + 8 + 8 + 8 + 4 + 4 + 4 +
                                     spline.Length + interpol.Length + refRail.Length];
            int offset = 0;
            // The buffer size covers the tag bytes, one version byte, four doubles, three ints
            // (source, mode, spare) and the three payloads; the version written is 2.
            offset = ByteConverter.WriteSerializerTag(buffer, offset, _typeTagBytes, 2);
            offset = ByteConverter.Write(buffer, offset, (int)track.Source);
            offset = ByteConverter.Write(buffer, offset, track._referenceGauge);
            offset = ByteConverter.Write(buffer, offset, track._baseCant);
            // Only begin and end chainage are written. Interior chainage and base heights are not,
            // so a round trip rebuilds chainage from the spline and resets UsesDesignChainage.
            offset = ByteConverter.Write(buffer, offset, track.LocalBeginStation);
            offset = ByteConverter.Write(buffer, offset, track.LocalEndStation);
            offset = ByteConverter.Write(buffer, offset, (int)track.ReferenceRailInterpolationMode);
            // Fills the spare int that the reader discards.
            offset = ByteConverter.Write(buffer, offset, 1);
            offset = ByteConverter.Write(buffer, offset, spline);
            offset = ByteConverter.Write(buffer, offset, interpol);
            offset = ByteConverter.Write(buffer, offset, refRail);
            return buffer;
        }

        /// <summary>
        /// Byte array deserialization of a <see cref="LocalBSplineTrack"/> object.
        /// </summary>
        /// <param name="buffer">The buffer from which the binary object will be read.</param>
        /// <param name="offset">Start index within the buffer.</param>
        /// <param name="track">Read item.</param>
        /// <returns>The next free buffer index after all data was read.</returns>
        public static int FromBytes(byte[] buffer, int offset, out LocalBSplineTrack track)
        {
            // Returns the next free index reported by the constructor, not the number of bytes
            // read.
            track = new LocalBSplineTrack(buffer, offset, out int bytesFound);
            return bytesFound;
        }

        #endregion
    }
}
