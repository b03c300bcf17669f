using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.VectorMath;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace Brimeto.Rw.Core.Devices.IMU
{
    /// <summary>
    /// A measured IMU track with local (scaled) coordinates and Bspline-interpolated coordinates.
    /// Represents a <see cref="LocalBSplineTrack"/> with additional IMU specific information.
    /// </summary>
    /// <remarks>
    /// It contains:
    /// * the B-spline curve of the local track: <see cref="BSplineTrack.LocalTrack"/>
    /// * the mapping between chainage and parametric values of the local track: <see cref="BSplineTrack.ChainageLine"/>
    /// * the mapping between odometer and parametric values of the local track: <see cref="ConvertOdometerToParametricLocation"/>
    /// * the measured IMU points: <see cref="MeasuredPoints"/>
    /// * the fixed side: <see cref="FixedSide"/>
    /// </remarks>
    public class IMUTrack : BSplineTrack
    {
        private readonly double[] odometerToTediSplineLocation;
        private readonly double[] odometerToParametricSplineLocationValues;
        private readonly MeasuredImuPoint[] measuredPoints;
        private readonly double minOdometer;
        private readonly double maxOdometer;
        private readonly Side fixedSide;
        /// <summary>
        /// Helper structure for parameter-odometer mapping using <see cref="LinearInterpolation"/> for evaluation
        /// </summary>
        [DebuggerDisplay("odo = {Odometer} t = {Knot}")]
        private struct OdometerKnot
        {
            public readonly double Odometer;
            public readonly double Knot;

            public OdometerKnot(double odometer, double knot)
            {
                Odometer = odometer;
                Knot = knot;
            }
        }

        #region IMUTrack.Factory

        /// <summary>
        /// Initializes a new instance of the <see cref="IMUTrack"/> class.
        /// The track represents the measured 3d track of the IMU.
        /// The start and end measured points are created from the first and last data points.
        /// </summary>
        /// <param name="data">The data points measured by the IMU.</param>
        /// <param name="minDistance">Minimum distance between consecutive track points.</param>
        /// <param name="referenceGauge">Reference track gauge of the calculated IMU track. Recommended is 1.435m</param>
        /// <param name="cantBase">
        /// Length of the cant base.
        /// This base is used to interpolate the cant from the <see cref="ReferenceRailInfo"/>.
        /// Use 0 if you do not want to interpolate the cant.
        /// Also, give the interpolated cant to <see cref="ReferenceRailInfo"/> by reading the per default interpolated IMU Track
        /// from a database and calling <see cref="BSplineTrack.CalculateInterpolatedReferenceRails(double)"/>.
        /// </param>
        /// <exception cref="ArgumentException">Thrown if there are not enough valid measured points (well formed <see cref="MeasuredImuPoint"/>).</exception>
        /// <exception cref="ArgumentOutOfRangeException">If the measured points contain odometers outside of the valid range defined by the min and max odometer values.</exception>
        public static IMUTrack Create(IList<TrolleyIMUDataPoint> data, double minDistance, double referenceGauge, double cantBase)
        {
            var firstPoint = data[0];
            var lastPoint = data[data.Count - 1];
            // Seconds are converted to whole milliseconds, truncated toward zero.
            int start = (int)(firstPoint.TimeStamp * 1000);
            int end = (int)(lastPoint.TimeStamp * 1000);
            int oStart = (int)(firstPoint.UnmodifiedOdometer * 2984.16);
            int oEnd = (int)(lastPoint.UnmodifiedOdometer * 2984.16);

            // Only a start and an end point are created, which is the minimum the constructor
            // accepts.
            var points = new[]
            {
                new MeasuredImuPoint(MeasurementPointType.StartPoint, "1", start, oStart, firstPoint),
                new MeasuredImuPoint(MeasurementPointType.EndPoint, "2", end, oEnd, lastPoint),
            };
            return Create(data, points, minDistance, referenceGauge, cantBase);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IMUTrack"/> class.
        /// The track represents the measured 3d track of the IMU.
        /// The measured points are associated to positions in the given track.
        /// </summary>
        /// <param name="data">The data points measured by the IMU.</param>
        /// <param name="points">The points that had a rail height reference.</param>
        /// <param name="minDistance">Minimum distance between consecutive track points.</param>
        /// <param name="referenceGauge">Reference track gauge of the calculated IMU track. Recommended is 1.435m</param>
        /// <param name="cantBase">
        /// Length of the cant base.
        /// This base is used to interpolate the cant from the <see cref="ReferenceRailInfo"/>.
        /// Use 0 if you do not want to interpolate the cant.
        /// Also, give the interpolated cant to <see cref="ReferenceRailInfo"/> by reading the per default interpolated IMU Track
        /// from a database and calling <see cref="BSplineTrack.CalculateInterpolatedReferenceRails(double)"/>.
        /// </param>
        /// <exception cref="ArgumentException">Thrown if there are not enough valid measured points (well formed <see cref="MeasuredImuPoint"/>).</exception>
        /// <exception cref="ArgumentOutOfRangeException">If the measured points contain odometers outside of the valid range defined by the min and max odometer values.</exception>
        public static IMUTrack Create(IList<TrolleyIMUDataPoint> data, MeasuredImuPoint[] points, double minDistance, double referenceGauge, double cantBase)
        {
            // No start station offset, a progress sink that discards reports, and no cancellation.
            return Create(data, points, minDistance, referenceGauge, cantBase, 0, new Progress<int>(), CancellationToken.None);
        }

        public static IMUTrack Create(IList<TrolleyIMUDataPoint> data, MeasuredImuPoint[] points, double minDistance, double referenceGauge, double cantBase, double startStation,  IProgress<int> progressCallback, CancellationToken ct)
        {
            bool reverse = false;
            progressCallback.Report(0);
            // CheckReverse returns true for increasing odometers. The track is treated as reversed
            // only when the odometer decreases along the data.
            if (!CheckReverse(data.Select(x => x.ModifiedOdometer)))
            {
                reverse = true;
            }
            if (ct.IsCancellationRequested)
                return null;
         
            progressCallback.Report(5);
            var track = new List<TrackDataPoint>();
            track.AddRange(data
                .FilterMinDistance(p => p.Position, minDistance)
                .Select(p => p.GetTrackDataPoint(reverse)));

            if (ct.IsCancellationRequested)
                return null;
            progressCallback.Report(10);
            var localTrack = new LocalBSplineTrack(track, minDistance, BSplineTrackSource.IMUTrajectory, referenceGauge, cantBase, startStation);
            if (ct.IsCancellationRequested)
                return null;
            progressCallback.Report(15);
            // The end station is the start station plus the horizontal (2D) length of the
            // reference spline.
            var endStation = startStation + localTrack.ReferenceSpline.Length2D();
            var chainageLine = new ChainageLine(track.Select(p => p.GetPoint()), startStation, endStation);

            if (ct.IsCancellationRequested)
                return null;
            int progress = 20;
            progressCallback.Report(progress);
            var projection = BSplineProjection.CreateProjection(localTrack.ReferenceSpline, true);
            // The projection precision is tight so that neighbouring samples project to distinct,
            // ordered t values.
            projection.ProjectionPrecision = 0.00001;
            var tkMappings = new List<OdometerKnot>(track.Count);
            // Negative infinity lets the first projected point always be accepted.
            double t = double.NegativeInfinity;
            // fill the odometer mapping with intersected t-values on the b-spline
            foreach (var p in data
                .FilterMinDistance(p => p.Position, 0.1))
            {
                double tPos = projection.Project(p.Position).ParametricSplineLocation;
                // Only strictly increasing t values are kept, so the knot array stays monotonic
                // for LinearInterpolation. Projections that fall back onto or behind the previous
                // knot are skipped, and their odometer readings are dropped.
                if (tPos <= t)
                    continue;
                t = tPos;
                tkMappings.Add(new OdometerKnot(p.UnmodifiedOdometer, tPos));
                // Projection progress spans 20 to 95 as t runs from 0 to 1; for example, t = 0.4
                // reports 50. Reports and cancellation checks happen only when the integer value
                // rises.
                int newProgress = (int)(20 + 75 * tPos);
                if (newProgress <= progress)
                    continue;
                if (ct.IsCancellationRequested)
                    return null;
                progress = newProgress;
                progressCallback.Report(progress);
            }
            // With decreasing odometers the mappings were collected in ascending t, so odometers
            // descend. Reversing makes the odometer column ascend, which the constructor requires,
            // while the knots then descend from near 1 to near 0.
            if (reverse)
                tkMappings.Reverse();

            // The fixed side follows the travel direction: Right for a reversed run, Left
            // otherwise.
            var side = reverse ? Side.Right : Side.Left;
            // The constructor validates the mapping and the measured points before Cache adds
            // reference rails.
            var cachedTrack = new IMUTrack(localTrack, chainageLine, tkMappings, points, side).Cache();
            progressCallback.Report(100);
            // A cancellation arriving after construction still yields null, even though progress
            // already reported 100.
            return ct.IsCancellationRequested ? null : cachedTrack;
        }

        #endregion

        #region IMUTrack
        private IMUTrack(LocalBSplineTrack localTrack, ChainageLine chainageLine,
            List<OdometerKnot> tkMap, MeasuredImuPoint[] measuredPoints, Side fixedSide)
            : base(localTrack, chainageLine)
        {
            if (tkMap == null)
                throw new ArgumentNullException();
            if (measuredPoints == null)
                throw new ArgumentNullException();
            if (measuredPoints.Length < 2)
                throw new ArgumentException(ResourceStrings.GetString(63336));
            if (fixedSide == Side.None)
                throw new ArgumentException(ResourceStrings.GetString(63114));
            this.fixedSide = fixedSide;
            // Points are sorted by timestamp, so MeasuredStartPoint and MeasuredEndPoint are the
            // earliest and latest in time, not necessarily the lowest and highest odometer.
            this.measuredPoints = measuredPoints.OrderBy(p => p.TimestampMs).ToArray();
            int count = tkMap.Count;

            if (count < 2)
                throw new ArgumentException(ResourceStrings.GetString(63145));
            odometerToParametricSplineLocationValues = new double[count];
            odometerToTediSplineLocation = new double[count];

            // Odometers must be non-decreasing, and equal consecutive values are accepted.
            double prevOdo = tkMap[0].Odometer;
            for (int i = 0; i < count; i++)
            {
                double odo = tkMap[i].Odometer;
                if (odo < prevOdo)
                    throw new ArgumentException(ResourceStrings.GetString(63169));
                prevOdo = odo;
                odometerToTediSplineLocation[i] = odo;
                odometerToParametricSplineLocationValues[i] = tkMap[i].Knot;

                if (i == 0)
                {
                    minOdometer = maxOdometer = odo;
                }
                else
                {
                    // The properties read the fields assigned on the first iteration, so this
                    // tracks the running minimum and maximum.
                    minOdometer = Math.Min(OdometerMin, odo);
                    maxOdometer = Math.Max(OdometerMax, odo);
                }
            }

            // Make sure the odometers of the measured points fits the current track
            for (int pointNum = 0; pointNum < measuredPoints.Length; pointNum++)
            {
                var point = measuredPoints[pointNum];
                double odo = point.Odometer;
                if (odo >= OdometerMin && odo <= OdometerMax)
                    continue;
                // The delta is negative below the range and positive above it, giving the distance
                // outside the range.
                double delta = odo < OdometerMin ? odo - OdometerMin : odo - OdometerMax;
                throw new ArgumentOutOfRangeException(
                    ResourceStrings.GetString(63211) + pointNum + ResourceStrings.GetString(63219),
                    string.Format(CultureInfo.InvariantCulture.NumberFormat, ResourceStrings.GetString(63217),
                        point, OdometerMin, OdometerMax, delta));
            }
        }

        /// <summary>
        /// Returns a copy of this track with reference rail information added at each start, stop or
        /// reference mark point that has at least one reference rail.
        /// </summary>
        /// <returns></returns>
        private IMUTrack Cache()
        {
            var referenceRails = new List<LocalReferenceRailInfo>();
            foreach (MeasuredImuPoint point in MeasuredPoints
                .Where(p => p.Type == MeasurementPointType.StartPoint || p.Type == MeasurementPointType.StopPoint || p.Type == MeasurementPointType.HeightReferenceAutoMark || p.Type == MeasurementPointType.HeightReferenceManualMark).OrderBy(p => p.TimestampMs))
            {
                var heightReferenceRail = point.HeightReference;
                var positionReferenceRail = point.PositionReference;
                if (heightReferenceRail == Side.None && positionReferenceRail == Side.None)
                    continue;
                double t = ConvertOdometerToParametricLocation(point.Odometer);

                // remove any existing points at or beyond the t-location
                referenceRails.RemoveAll(lr => lr.ParametricLocation - t > -0.0001);

                referenceRails.Add(new LocalReferenceRailInfo(t, heightReferenceRail, positionReferenceRail));
            }
            // With no reference rails, the track is returned unchanged instead of building a new
            // local track.
            if (referenceRails.Count == 0)
                return this;
            // In case we have only one point, add a second one at the mirrored location.
            if (referenceRails.Count == 1)
            {
                var lastRefRail = referenceRails[0];
                // A single reference rail is mirrored about the middle of the track so that the
                // step function has two entries. For example, t = 0.2 gives 0.8, which is appended
                // after it, and t = 0.7 gives 0.3, which is inserted before it. Either way
                // ascending order is kept. At t = 0.5 the mirror coincides and a second entry at
                // 0.5 is appended.
                var otherEnd = 1.0 - lastRefRail.ParametricLocation;
                if (otherEnd < 0.5)
                {
                    referenceRails.Insert(0, new LocalReferenceRailInfo(otherEnd, lastRefRail.HeightReferenceRail, lastRefRail.PositionReferenceRail));
                }
                else
                {
                    referenceRails.Add(new LocalReferenceRailInfo(otherEnd, lastRefRail.HeightReferenceRail, lastRefRail.PositionReferenceRail));
                }
            }

            // Each rail side holds its value from one entry until the next entry.
            var newLocalTrack = new LocalBSplineTrack(LocalTrack, referenceRails, ReferenceRailCalculationMode.StepFunctionStayAtValue);
            return new IMUTrack(this, newLocalTrack);
        }

        /// <summary>
        /// This constructor copies the fields without validation; it is used only by Cache on an
        /// instance that has already been validated.
        /// </summary>
        private IMUTrack(IMUTrack original, LocalBSplineTrack newTrack)
          : base(newTrack, original.ChainageLine)
        {
            // Copy only selected fields from original
            odometerToTediSplineLocation = original.odometerToTediSplineLocation;
            odometerToParametricSplineLocationValues = original.odometerToParametricSplineLocationValues;
            minOdometer = original.OdometerMin;
            maxOdometer = original.OdometerMax;
            measuredPoints = original.MeasuredPoints;
            fixedSide = original.FixedSide;
        }
        #endregion

        #region Public methods and properties
        public MeasuredImuPoint[] MeasuredPoints => measuredPoints;
        /// <summary>
        /// This is the earliest point by timestamp; at least two points always exist.
        /// </summary>
        public MeasuredImuPoint MeasuredStartPoint => MeasuredPoints[0];

        public MeasuredImuPoint MeasuredEndPoint => MeasuredPoints[MeasuredPoints.Length - 1];

        /// <summary>
        /// Gets the minimum odometer of the track.
        /// </summary>
        public double OdometerMin => minOdometer;

        /// <summary>
        /// Gets the maximum odometer of the track.
        /// </summary>
        public double OdometerMax => maxOdometer;
        public Side FixedSide => fixedSide;

        /// <summary>
        /// Returns local track information at given IMU measured point.
        /// </summary>
        /// <param name="point">IMU measured point.</param>
        /// <returns>Track info at given IMU point.</returns>
        public ITrackInfo EvaluateAtMeasuredPoint(MeasuredImuPoint point)
        {
            double odometer = point.Odometer;
            return EvaluateAtOdometer(odometer);
        }

        /// <summary>
        /// Returns local track information at given IMU odometer.
        /// </summary>
        /// <param name="odometer">Odometer in meters.</param>
        /// <returns>Track info at given odometer.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the given odometer is out of the supported range.</exception>
        public ITrackInfo EvaluateAtOdometer(double odometer)
        {
            if (odometer < OdometerMin)
            {
                // Values up to 1 mm below the range are clamped to the minimum rather than
                // rejected.
                if (Math.Abs(OdometerMin - odometer) <= 0.001)
                {
                    odometer = OdometerMin;
                }
                else
                {
                    string errMsg = string.Format(CultureInfo.InvariantCulture,
                        "Specified odometer ({0} m) falls outside the supported range [{1} m, {2} m].",
                        odometer, OdometerMin, OdometerMax);
                    throw new ArgumentOutOfRangeException("odometer must be between 0.000m and 1200.000m.", errMsg);
                }

            }
            else if (odometer > OdometerMax)
            {
                // Values up to 1 mm above the range are clamped to the maximum.
                if (Math.Abs(OdometerMax - odometer) <= 0.001)
                {
                    odometer = OdometerMax;
                }
                else
                {
                    string errMsg = string.Format(CultureInfo.InvariantCulture,
                        "Specified odometer ({0} m) falls outside the supported range [{1} m, {2} m].",
                        odometer, OdometerMin, OdometerMax);
                    throw new ArgumentOutOfRangeException("odometer must be between 0.000m and 1200.000m.", errMsg);
                }
            }

            // t is interpolated linearly between neighbouring odometer knots.
            double t = LinearInterpolation.Interpolate(odometer, odometerToTediSplineLocation, odometerToParametricSplineLocationValues);
            return EvaluateAtParametric(t);
        }

        /// <summary>
        /// Maps knots to odometers.
        /// </summary>
        /// <param name="t">Knot</param>
        /// <returns>odometer</returns>
        /// <exception cref="ArgumentOutOfRangeException">If the parameter is outside the domain.</exception>
        public double ConvertParametricLocationToOdometer(double t)
        {
            // A tolerance of 0.001 outside [0, 1] is allowed for rounding in the parametric
            // location.
            if (t < -0.001 || t > 1.001)
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(63068), t.ToString(NumberFormatInfo.InvariantInfo));
            return LinearInterpolation.Interpolate(t, odometerToParametricSplineLocationValues, odometerToTediSplineLocation);
        }

        /// <summary>
        /// Maps odometers to knots.
        /// </summary>
        /// <param name="odometer">odometer</param>
        /// <returns>t</returns>
        /// <exception cref="ArgumentOutOfRangeException">If the parameter is outside the domain.</exception>
        public double ConvertOdometerToParametricLocation(double odometer)
        {
            // A 1 mm tolerance outside the range is allowed; unlike EvaluateAtOdometer, the value
            // is passed on without clamping.
            if (odometer < OdometerMin - 0.001 || odometer > OdometerMax + 0.001)
                throw new ArgumentOutOfRangeException(ResourceStrings.GetString(63074), odometer.ToString(NumberFormatInfo.InvariantInfo));
            return LinearInterpolation.Interpolate(odometer, odometerToTediSplineLocation, odometerToParametricSplineLocationValues);
        }

        public override string ToString()
        {
            // The text uses the point numbers of the earliest and latest measured points.
            string prev = MeasuredStartPoint.PointNo, next = MeasuredEndPoint.PointNo;
            switch (FixedSide)
            {
                case Side.Left:
                    return ResourceStrings.GetString(63081) + prev + ResourceStrings.GetString(63094) + next + ResourceStrings.GetString(63103);
                case Side.Right:
                    return ResourceStrings.GetString(63101) + prev + ResourceStrings.GetString(63094) + next + ResourceStrings.GetString(63103);
                default:
                    return string.Format(ResourceStrings.GetString(62864), FixedSide, prev, next);
            }
        }
        #endregion

        #region double tools
        /// <summary>
        /// Checks that the sequence moves in one direction and returns true if it increases.
        /// Leading equal values are ignored until the first change sets the direction, and equal
        /// steps are allowed afterwards. A step against the set direction throws, with the counter
        /// indicating roughly where it occurred. If no change is ever found, including for an empty
        /// or single value sequence, InvalidDataException is thrown.
        /// </summary>
        private static bool CheckReverse(IEnumerable<double> array)
        {
            double previous = double.NaN;
            int lastDiff = 0;
            int counter = 0;
            foreach (double val in array)
            {
                // The first value only seeds the comparison.
                if (double.IsNaN(previous))
                {
                    previous = val;
                    continue;
                }
                double diff = val - previous;
                if (lastDiff == 0)
                {
                    if (diff > 0)
                        lastDiff = 1;
                    else if (diff < 0)
                        lastDiff = -1;
                }
                else
                {
                    if (lastDiff > 0)
                    {
                        if (diff < 0)
                            throw new ArgumentException(ResourceStrings.GetString(62903) + counter);
                    }
                    else if (lastDiff < 0)
                    {
                        if (diff > 0)
                            throw new ArgumentException(ResourceStrings.GetString(62942) + counter);
                    }
                }
                previous = val;
                counter++;
            }
            // A constant sequence has no direction, so it cannot decide whether the track is
            // reversed.
            if (lastDiff == 0)
                throw new InvalidDataException(ResourceStrings.GetString(62724));
            return lastDiff > 0;
        }
        #endregion
    }
}
