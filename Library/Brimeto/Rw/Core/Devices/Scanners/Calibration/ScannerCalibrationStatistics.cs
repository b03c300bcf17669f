/*
 * Derives quality statistics from a scanner calibration and grades each one against fixed
 * thresholds. The constructor does all the work once. It keeps one spline track per measurement
 * and collects every sphere position in the trolley system. It then compares each point's own
 * track with every other measurement's track, measures the spacing of reference-spline data
 * points, and finds where and how widely the spheres are spread. The properties only read these
 * stored results and map them to AllFine, Warning or Error, which OverallStatus and ToString
 * combine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Brimeto.Rw.Core.Devices.Scanners.Calibration {
    using Track;
    using Track.TrackComparison;
    using VectorMath;

    public class ScannerCalibrationStatistics {

        /// <summary>
        /// Number of distinct Measurement keys, not the number of calibration points.
        /// </summary>
        private readonly int _trackCount;
        private readonly double _trackMaxLength;
        private readonly double _trackMaxDq;
        private readonly double _trackMaxDh;
        private readonly double _trackMaxDeltaCant;
        private readonly double _trackMaxDeltaGauge;
        /// <summary>
        /// Keyed by measurement; each array holds the gaps between consecutive reference-spline
        /// data points, ordered along the calibration's first track direction.
        /// </summary>
        private readonly IReadOnlyDictionary<string, double[]> _trackPointDistances;
        private readonly bool _spheresLeftRight;
        private readonly double _spheresHeightMin;
        private readonly double _spheresHeightMax;
        private readonly double _spheresDistanceMin;
        private readonly double _spheresDistanceMax;

        public ScannerCalibrationStatistics(ScannerCalibration calib) {
            // Throws a plain ArgumentException with no message for both a null and an invalid
            // calibration.
            if (calib == null || !calib.IsValid) { throw new ArgumentException(); }

            var calibTracks = new Dictionary<string, BSplineTrack>();
            var calibRrp = new List<Point3D>();
            EnumerateControlPoints(calib, calibTracks, calibRrp);

            _trackCount = calibTracks.Count;
            // Length is measured in local stations; LINQ Max throws InvalidOperationException if
            // there are no tracks at all.
            _trackMaxLength = calibTracks.Values.Max(x => x.LocalTrack.LocalEndStation - x.LocalTrack.LocalBeginStation);

            foreach (var calibPt in EnumerateCalibrations(calib)) {
                var trackMeasKey = calibPt.Measurement;
                var trackPreview = calibTracks[trackMeasKey];
                // Every other measurement's track, so each pair of tracks is compared twice, once
                // from the points of each side.
                var opt = calibTracks.Where(p => p.Key != trackMeasKey).Select(x => x.Value);
                // The comparison uses the point's own measurement spline evaluated at its station,
                // not the raw point.
                var calibPtInfo = trackPreview.EvaluateAtLocalStation(calibPt.TrackInfo.LocalStation);
                foreach (var o in opt) {
                    // Pairs where TryCompare fails add nothing. The maxima start from the field
                    // default of 0, so with a single track, or no successful comparison, they stay
                    // 0 and grade AllFine.
                    if (TrackInfoComparison.TryCompare(calibPtInfo, o, true, true, out TrackInfoComparison comparison)) {
                        double dq = Math.Abs(comparison.DeltaTrackCenter.Lateral);
                        double dh = Math.Abs(comparison.DeltaTrackCenter.Height);
                        double dcant = Math.Abs(comparison.DeltaSignedCant);
                        double dgauge = Math.Abs(comparison.DeltaGauge);

                        // The property returns this same field, so each line keeps a running
                        // maximum of absolute deltas.
                        _trackMaxDq = Math.Max(TrackMaxDq, dq);
                        _trackMaxDh = Math.Max(TrackMaxDh, dh);
                        _trackMaxDeltaCant = Math.Max(TrackMaxDeltaCant, dcant);
                        _trackMaxDeltaGauge = Math.Max(TrackMaxDeltaGauge, dgauge);
                    }
                }
            }

            {
                var distances = new Dictionary<string, double[]>();
                // One shared reference direction lets every track's distance array run the same
                // way.
                var calibDirection = calib.FirstTrackDirection;
                foreach (var x in calibTracks) {
                    double[] dd = CalculateDistanceBetweenControlPoints(x.Value, calibDirection);
                    distances.Add(x.Key, dd);
                }

                _trackPointDistances = distances;
            }

            {
                bool leftPt = false, rightPt = false;
                // Sentinels for the running min and max. With no sphere positions they remain
                // unchanged, so both variations come out negative and grade Error.
                _spheresHeightMin = double.MaxValue;
                _spheresHeightMax = double.MinValue;
                _spheresDistanceMin = double.MaxValue;
                _spheresDistanceMax = double.MinValue;
                foreach (var spPosition in calibRrp) {
                    // The side is taken from the sign of X; a sphere at exactly X = 0 sets neither
                    // flag but still counts toward the height and distance ranges.
                    if (spPosition.X < 0) {
                        leftPt = true;
                    }
                    else if (spPosition.X > 0) {
                        rightPt = true;
                    }

                    double spH = spPosition.Z;
                    _spheresHeightMin = Math.Min(SpheresHeightMin, spH);
                    _spheresHeightMax = Math.Max(SpheresHeightMax, spH);
                    // Lateral distance ignores side. Example: X values -3.2 and 4.1 give min 3.2,
                    // max 4.1, variation 0.9, which grades AllFine for both distance checks.
                    double distance = Math.Abs(spPosition.X);
                    _spheresDistanceMin = Math.Min(SpheresDistanceMin, distance);
                    _spheresDistanceMax = Math.Max(SpheresDistanceMax, distance);
                }
                // True only when at least one sphere lies on each side.
                _spheresLeftRight = leftPt && rightPt;
            }
        }

        private static void EnumerateControlPoints(ScannerCalibration self
            , Dictionary<string, BSplineTrack> tracks
            , List<Point3D> rrps) {

            foreach (var d in EnumerateCalibrations(self)) {
                // Only the first point of each measurement, in EnumerateCalibrations order (lowest
                // Id), supplies the track; splines on later points of that measurement are
                // ignored.
                if (!tracks.ContainsKey(d.Measurement)) {
                    tracks.Add(d.Measurement, d.SplineTrack);
                }
                // Every point adds its sphere position, even when several points share a
                // measurement.
                rrps.Add(d.RelativeReferencePointTrolleySystem);
            }
        }

        /// <summary>
        /// Sorting by measurement, then Id, makes the choice of track per measurement and the
        /// comparison order repeatable.
        /// </summary>
        private static IEnumerable<ScannerCalibrationPoint> EnumerateCalibrations(ScannerCalibration calib) {
            return calib.CalibrationData
                .SelectMany(kv => kv.Value)
                .OrderBy(x => x.Measurement)
                .ThenBy(x => x.Id);
        }

        private static double[] CalculateDistanceBetweenControlPoints(BSplineTrack track, Vector3D majorDirection) {
            var evalTrack = track.LocalTrack.ReferenceSpline;
            
            var pDistances = new List<double>(evalTrack.NumDataPoints - 1);
            // The tangent at the first data point decides below whether the track runs with or
            // against majorDirection.
            var prev = evalTrack.EvaluateAtIndex(0, out Vector3D fwd);
            for (int i = 1; i < evalTrack.NumDataPoints; ++i) {
                var next = evalTrack.EvaluateAtIndex(i);
                // One gap per neighbouring pair. Example: 4 data points give 3 distances.
                pDistances.Add(Point3D.Distance(prev, next));
                prev = next;
            }
            // Reversal only reorders the gaps, so index 0 is the first gap met when moving along
            // majorDirection; the values themselves are unchanged.
            if (Vector3D.DotProductNormalized(majorDirection, fwd) < 0) {
                pDistances.Reverse();
            }

            return pDistances.ToArray();
        }

        public StatisticsPropertyErrorState OverallStatus {
            get {
                StatisticsPropertyErrorState ret = StatisticsPropertyErrorState.AllFine;
                foreach (var v in new[] {
                    TrackMaxLengthStatus
                    , TrackMaxDqStatus
                    , TrackMaxDhStatus
                    , TrackMaxDeltaCantStatus
                    , TrackMaxDeltaGaugeStatus
                    , TrackPointsMaxDistanceStatus
                    , SpheresLeftRightStatus
                    , SpheresHeightVariationStatus
                    , SpheresDistanceVariationStatus
                }) {
                    // Keeps the highest state by the enum's ordering. SpheresDistanceMaxStatus is
                    // not in this list; it shows up only in ToString's symbol.
                    ret = v > ret ? v : ret;
                }
                return ret;
            }
        }

        public int TrackCount => _trackCount;

        public double TrackMaxLength => _trackMaxLength;

        public StatisticsPropertyErrorState TrackMaxLengthStatus {
            get {
                // Length can only raise a Warning, above 15.0; it never produces Error.
                return TrackMaxLength > 15.0
                    ? StatisticsPropertyErrorState.Warning
                    : StatisticsPropertyErrorState.AllFine;
            }
        }

        public double TrackMaxDq => _trackMaxDq;

        public StatisticsPropertyErrorState TrackMaxDqStatus {
            get {
                // Values are in metres, as ToString prints them ×1000 as mm. Above 5 mm is Error,
                // above 4 mm is Warning. Example: 0.0045 grades Warning.
                return TrackMaxDq > 0.005
                    ? StatisticsPropertyErrorState.Error
                    : TrackMaxDq > 0.004
                        ? StatisticsPropertyErrorState.Warning
                        : StatisticsPropertyErrorState.AllFine;
            }
        }

        public double TrackMaxDh => _trackMaxDh;

        public StatisticsPropertyErrorState TrackMaxDhStatus {
            get {
                // Same 5 mm error limit, but warns above 3 mm; the cant and gauge checks below use
                // the same limits.
                return TrackMaxDh > 0.005
                    ? StatisticsPropertyErrorState.Error
                    : TrackMaxDh > 0.003
                        ? StatisticsPropertyErrorState.Warning
                        : StatisticsPropertyErrorState.AllFine;
            }
        }

        public double TrackMaxDeltaCant => _trackMaxDeltaCant;

        public StatisticsPropertyErrorState TrackMaxDeltaCantStatus {
            get {
                return TrackMaxDeltaCant > 0.005
                    ? StatisticsPropertyErrorState.Error
                    : TrackMaxDeltaCant > 0.003
                        ? StatisticsPropertyErrorState.Warning
                        : StatisticsPropertyErrorState.AllFine;
            }
        }

        public double TrackMaxDeltaGauge => _trackMaxDeltaGauge;

        public StatisticsPropertyErrorState TrackMaxDeltaGaugeStatus {
            get {
                return TrackMaxDeltaGauge > 0.005
                    ? StatisticsPropertyErrorState.Error
                    : TrackMaxDeltaGauge > 0.003
                        ? StatisticsPropertyErrorState.Warning
                        : StatisticsPropertyErrorState.AllFine;
            }
        }

        public IReadOnlyDictionary<string, double[]> TrackPointDistances => _trackPointDistances;

        /// <summary>
        /// Largest gap over all tracks; LINQ Max throws if every array is empty.
        /// </summary>
        public double TrackPointsMaxDistance => TrackPointDistances
            .SelectMany(x => x.Value)
            .Max();

        public StatisticsPropertyErrorState TrackPointsMaxDistanceStatus {
            get {
                double maxDistance = TrackPointsMaxDistance;
                // Unlike the other checks, the bounds here are inclusive. Example: 6.0 is Warning,
                // 9.99 is Warning, 10.0 is Error.
                return maxDistance >= 10
                    ? StatisticsPropertyErrorState.Error
                    : maxDistance >= 6
                        ? StatisticsPropertyErrorState.Warning
                        : StatisticsPropertyErrorState.AllFine;
            }
        }

        public bool SpheresLeftRight => _spheresLeftRight;

        public StatisticsPropertyErrorState SpheresLeftRightStatus {
            get {
                return SpheresLeftRight
                    ? StatisticsPropertyErrorState.AllFine
                    : StatisticsPropertyErrorState.Error;
            }
        }


        public double SpheresHeightMin => _spheresHeightMin;

        public double SpheresHeightMax => _spheresHeightMax;

        public double SpheresHeightVariation => SpheresHeightMax - SpheresHeightMin;

        public StatisticsPropertyErrorState SpheresHeightVariationStatus {
            get {
                // A small spread is what fails here. Example: heights 1.10 and 1.40 give 0.30,
                // which is below 0.5 but not below 0.25, so Warning.
                return SpheresHeightVariation < 0.25
                        ? StatisticsPropertyErrorState.Error
                        : SpheresHeightVariation < 0.5
                            ? StatisticsPropertyErrorState.Warning
                            : StatisticsPropertyErrorState.AllFine; ;
            }
        }

        public double SpheresDistanceMin => _spheresDistanceMin;

        public double SpheresDistanceMax => _spheresDistanceMax;

        public StatisticsPropertyErrorState SpheresDistanceMaxStatus {
            get {
                // Strict bounds: exactly 9 is Warning, exactly 7 is AllFine.
                return SpheresDistanceMax > 9
                        ? StatisticsPropertyErrorState.Error
                        : SpheresDistanceMax > 7
                            ? StatisticsPropertyErrorState.Warning
                            : StatisticsPropertyErrorState.AllFine; ;
            }
        }

        public double SpheresDistanceVariation => SpheresDistanceMax - SpheresDistanceMin;

        public StatisticsPropertyErrorState SpheresDistanceVariationStatus {
            get {
                // Same spread limits as the height check, applied to lateral distance |X|.
                return SpheresDistanceVariation < 0.25
                        ? StatisticsPropertyErrorState.Error
                        : SpheresDistanceVariation < 0.5
                            ? StatisticsPropertyErrorState.Warning
                            : StatisticsPropertyErrorState.AllFine; ;
            }
        }

        public override string ToString() {
            // The invariant culture keeps the decimal separator a point whatever the machine's
            // locale is.
            var fi = System.Globalization.NumberFormatInfo.InvariantInfo;
            StringBuilder sb = new StringBuilder("Overall status ");
            sb.AppendLine(GetStatusText(OverallStatus));

            {
                // The symbol reflects only the four delta checks; track length and point spacing
                // are not printed on this line.
                sb.AppendLine(string.Format(
                    fi, "{0} Total Track Points={1} MaxDq={2:0.0}mm MaxDh={3:0.0}mm MaxDeltaCant={4:0.0}mm MaxDeltaGauge={5:0.0}mm"
                    , GetStatusSymbol(TrackMaxDqStatus, TrackMaxDhStatus, TrackMaxDeltaCantStatus, TrackMaxDeltaGaugeStatus)
                    , TrackCount
                    , TrackMaxDq * 1000
                    , TrackMaxDh * 1000
                    , TrackMaxDeltaCant * 1000
                    , TrackMaxDeltaGauge * 1000
                ));
            }

            {
                sb.AppendLine(string.Format(
                    fi, "{0} Spheres Left are: {1}"
                    , GetStatusSymbol(SpheresLeftRightStatus)
                    , SpheresLeftRight ? "normal" : "reversed"
                ));
            }

            {
                // Placeholder {1}, the variation, is printed last even though it is the second
                // argument.
                sb.AppendLine(string.Format(
                    fi, "{0} Spheres Height - Min: {2:0.000}m Max: {3:0.000}m Variation: {1:0.000}m"
                    , GetStatusSymbol(SpheresHeightVariationStatus)
                    , SpheresHeightMax - SpheresHeightMin
                    , SpheresHeightMin, SpheresHeightMax
                ));
            }

            {
                // Append rather than AppendLine, so the text ends without a trailing newline.
                sb.Append(string.Format(
                    fi, "{0} Spheres Distance - Min: {2:0.000}m Max: {3:0.000}m Variation: {1:0.000}m"
                    , GetStatusSymbol(SpheresDistanceVariationStatus, SpheresDistanceMaxStatus)
                    , SpheresDistanceMax - SpheresDistanceMin
                    , SpheresDistanceMin, SpheresDistanceMax
                ));
            }

            return sb.ToString();
        }

        internal static char GetStatusSymbol(params StatisticsPropertyErrorState[] states) {
            // The highest state among the arguments picks the symbol. 'E' covers any value other
            // than the three named states.
            switch (states.Max()) {
                default:
                    return 'E';

                case StatisticsPropertyErrorState.AllFine:
                    return ' ';

                case StatisticsPropertyErrorState.Warning:
                    return '?';

                case StatisticsPropertyErrorState.Error:
                    return '!';
            }
        }

        internal static string GetStatusText(StatisticsPropertyErrorState t) {
            switch (t) {
                default:
                    // Any other enum value prints its own name.
                    return t.ToString();

                case StatisticsPropertyErrorState.AllFine:
                    return "good";

                case StatisticsPropertyErrorState.Warning:
                    return "fair";

                case StatisticsPropertyErrorState.Error:
                    return "poor";
            }
        }

    }
}
