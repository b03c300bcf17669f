/*
 * Collects measured points of one cross-section profile against a B-spline track and writes them
 * as a scan section stream. Each Append overload turns its input into a lateral value, a height
 * and an internal station. One does it by projecting a 3D point onto the track, the other by
 * converting a profiler reading through the trolley into track coordinates. Both widen the running
 * station range through UpdateChainage. ProfileChainage and ProfileThickness are derived from that
 * range, so they change with every append. Save needs at least one point; it writes a header built
 * from the track and those two values, then every point in append order with its station made
 * relative to ProfileChainage.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Devices.Prisms;
using Brimeto.Rw.Core.Devices.Profilers;
using Brimeto.Rw.Core.Devices.Trolleys;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.IO.BinaryStreams.Sections
{
    public class ProfilerSectionWriter
    {
        /// <summary>
        /// If a point is outside the track, extrapolate up to this fraction of the track length.
        /// </summary>
        private const double FractionOfTrackLengthForExtrapolation = 0.25;

        /// <summary>
        /// Fixed intensity, the largest ushort value, given to every point this writer produces.
        /// </summary>
        private const ushort ProfilerIntensity = 65535;

        /// <summary>
        /// One stored measurement; x holds the lateral value and y the height, as both Append
        /// overloads fill them, and chainage is the absolute internal station.
        /// </summary>
        private readonly struct ProfilePoint
        {
            private readonly double x;
            private readonly double y;
            private readonly double chainage;

            public ProfilePoint(double x, double y, double chainage)
            {
                this.x = x;
                this.y = y;
                this.chainage = chainage;
            }

            public ScanSectionPoint ToScanSectionPoint(double averageChainage)
            {
                // Coordinates are narrowed to float and the station becomes relative to the
                // section center, e.g. chainage 100.3 with average 100.0 gives about 0.3.
                return new ScanSectionPoint((float)x, (float)y, (float)(chainage - averageChainage), ProfilerIntensity);
            }
        }

        /// <summary>
        /// Kept in append order; Save writes them in this order.
        /// </summary>
        private readonly List<ProfilePoint> points = new List<ProfilePoint>();

        /// <summary>
        /// Copied from the track at construction; every station check and the center clamp compare
        /// against these cached bounds.
        /// </summary>
        private readonly double internalBeginStation;
        private readonly double internalEndStation;

        /// <summary>
        /// Sentinels so the first UpdateChainage replaces both; the properties only read them once
        /// points exist, because they check the count first.
        /// </summary>
        private double minChainage = double.MaxValue;
        private double maxChainage = double.MinValue;

        private readonly string analysisName;
        private readonly BSplineTrack track;

        public ProfilerSectionWriter(string analysisName, BSplineTrack track)
        {
            if (string.IsNullOrEmpty(analysisName)) throw new ArgumentException("The analysis name is null or empty", nameof(analysisName));

            this.analysisName = analysisName;
            this.track = track ?? throw new ArgumentNullException(nameof(track));

            internalBeginStation = track.InternalBeginStation;
            internalEndStation = track.InternalEndStation;
        }

        public string AnalysisName => analysisName;

        public BSplineTrack Track => track;

        public int PointCount => points.Count;

        public double ProfileChainage
        {
            get
            {
                // An empty writer has no center; Save rejects that case before it gets here.
                if (points.Count == 0) return double.NaN;

                var profileChainage = (minChainage + maxChainage)/2;

                // Sanity check: keep chainage synchronized with begin/end stations
                if (profileChainage < internalBeginStation) return internalBeginStation;
                if (profileChainage > internalEndStation) return internalEndStation;
                return profileChainage;
            }
        }

        public double ProfileThickness
        {
            get
            {
                if (points.Count == 0) return double.NaN;
                // The floor at double.Epsilon keeps the thickness positive when all points share
                // one station, e.g. a single in-track point gives max minus min of zero.
                return Math.Max(double.Epsilon, maxChainage - minChainage);
            }
        }

        public void Append(Point3D point)
        {
            // Projection may reach beyond the track ends by the constant fraction of track length;
            // a point it can't place raises ArgumentOutOfRangeException and nothing is stored.
            if (!Track.TryProjectAndExtrapolate(true, point, true,
                FractionOfTrackLengthForExtrapolation, out var res))
            {
                throw new ArgumentOutOfRangeException(nameof(point), 
                    string.Format(System.Globalization.NumberFormatInfo.InvariantInfo,
                    "The point is outside the track extrapolated by {0}", FractionOfTrackLengthForExtrapolation));
            }

            var chainage = res.InternalStation;
            // The lateral and height offsets from the track center become the profile x and y.
            var offset = res.MeasureOffsetToCenter(true, true);

            UpdateChainage(chainage);
            points.Add(new ProfilePoint(offset.Lateral, offset.Height, chainage));
        }

        public void Append(double internalStation, ITrolley trolley, CYLENIXProfiler20 profiler, Prism prism,
            double distanceInMeter, Angle theta)
        {
            if (trolley == null) throw new ArgumentNullException();
            if (profiler == null) throw new ArgumentNullException();

            // This window adds the constant directly to the station bounds, e.g. begin 100 and end
            // 200 accept stations from 99.75 to 200.25.
            var minStation = internalBeginStation - FractionOfTrackLengthForExtrapolation;
            var maxStation = internalEndStation + FractionOfTrackLengthForExtrapolation;
            if (internalStation < minStation || internalStation > maxStation)
            {
                var msg = string.Format(System.Globalization.NumberFormatInfo.InvariantInfo,
                    "The station {0} is outside the track [{1}, {2}] extrapolated by {3}",
                    internalStation, internalBeginStation, internalEndStation, FractionOfTrackLengthForExtrapolation);

                throw new ArgumentOutOfRangeException(nameof(internalStation), msg);
            }

            // With a prism the prism-aware overload is used, otherwise the two-argument one.
            var originPoint = (prism != null) ? profiler.CalculateToOrigin(distanceInMeter, theta, prism) : 
                profiler.CalculateToOrigin(distanceInMeter, theta);

            // Converts into track coordinates; X is stored as the lateral value and Z as the
            // height.
            var trolleyPoint = trolley.ConvertFromOrigin(originPoint, 
                Abscissa.Horizontal, Ordinate.Height, CoordinateSystem.Track);

            UpdateChainage(internalStation);
            var point = new ProfilePoint(trolleyPoint.X, trolleyPoint.Z, internalStation);
            points.Add(point);
        }

        public void Save(string filename)
        {
            // File.Create creates or truncates the file, and the using closes it once the section
            // is written.
            using (var stream = File.Create(filename))
            {
                Save(stream);
            }
        }

        public void Save(Stream stream)
        {
            // Without points there is no center or thickness to put in the header.
            if (PointCount == 0) throw new InvalidOperationException("No points in the section");
            // The header needs a local station, so the clamped internal center is evaluated on the
            // track.
            var localChainage = Track.EvaluateAtInternalStation(ProfileChainage).LocalStation;

            // No side tracks are written for a profiler section.
            var section = new ScanSection(AnalysisName, Track, localChainage, ProfileThickness, Array.Empty<BSplineTrack>());
            using (var writer = new ScanSectionWriter(stream, section))
            {
                foreach (var point in EnumeratePoints())
                {
                    writer.Write(point);
                }
            }
        }

        /// <summary>
        /// Widens the station range; a station outside the track is mirrored across the nearest
        /// end, so the range stays balanced around that end. E.g. begin 100 and a single point at
        /// 98: min 98, max 102, center 100, thickness 4.
        /// </summary>
        private void UpdateChainage(double chainage)
        {
            if (chainage < internalBeginStation)
            {
                var maxChainageOnTheOtherSide = internalBeginStation + (internalBeginStation - chainage);
                minChainage = Math.Min(minChainage, chainage);
                maxChainage = Math.Max(maxChainage, maxChainageOnTheOtherSide);
            }
            else if (chainage > internalEndStation)
            {
                var maxChainageOnTheOtherSide = internalEndStation - (chainage - internalEndStation);
                minChainage = Math.Min(minChainage, maxChainageOnTheOtherSide);
                maxChainage = Math.Max(maxChainage, chainage);
            }
            else
            {
                minChainage = Math.Min(minChainage, chainage);
                maxChainage = Math.Max(maxChainage, chainage);
            }
        }

        internal IEnumerable<ScanSectionPoint> EnumeratePoints()
        {
            // Read once when enumeration starts, so all points share one reference station.
            var averageChainage = ProfileChainage;
            foreach (var point in points)
            {
                yield return point.ToScanSectionPoint(averageChainage);
            }
        }
    }
}
