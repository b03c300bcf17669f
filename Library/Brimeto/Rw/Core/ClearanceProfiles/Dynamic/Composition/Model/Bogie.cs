/*
 * Positions a two-axle bogie on a local B-spline track and derives its center pin from where its
 * axles land. Both axles follow the track, and the front axle is searched for so that the
 * straight-line distance between the axle track centers equals the bogie length. The center pin
 * lies on that chord. ForceSetRadius repeats this placement, shifting the rear axle until the
 * center pin lies a given distance from a fixed point, which is how a wagon chains one bogie to
 * another. The axle infos and the center pin are undefined until the first placement.
 */
using System;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Composition.Model
{
    public sealed class Bogie
    {
        /// <summary>
        /// Distance tolerance shared by both iterative searches: the chord length in
        /// ForceSetDistance and the center-pin radius in ForceSetRadius.
        /// </summary>
        public const double BogiePrecision = 1E-3;

        /// <summary>
        /// Distance from the center pin back to the rear axle; the front field below is the same
        /// distance forward, and their sum is the wheelbase.
        /// </summary>
        private readonly double rearAxleOffset;
        private readonly double frontAxleOffset;
        private readonly double length;
        private ILocalTrackInfo rearAxleInfo;
        private ILocalTrackInfo frontAxleInfo;
        private Point3D centerPin;

        public Bogie(double rearAxleOffset, double frontAxleOffset)
        {
            // Zero offsets are allowed; CenterPinPosition handles the resulting zero length.
            if (frontAxleOffset < 0.0)
            {
                throw new ArgumentOutOfRangeException(nameof(frontAxleOffset), CPResources.ExceptionText_InvalidSubArgument);
            }

            if (rearAxleOffset < 0.0)
            {
                throw new ArgumentOutOfRangeException(nameof(rearAxleOffset), CPResources.ExceptionText_InvalidSubArgument);
            }

            this.rearAxleOffset = rearAxleOffset;
            this.frontAxleOffset = frontAxleOffset;
            length = frontAxleOffset + rearAxleOffset;
            centerPin = Point3D.Undefined;
        }

        /// <summary>
        /// Symmetric bogie with the pin midway between the axles, e.g. length 2.5 gives offsets of
        /// 1.25 each.
        /// </summary>
        public Bogie(double length)
            : this((length / 2.0), (length / 2.0))
        {
        }

        public double RearAxleOffset => rearAxleOffset;

        public double FrontAxleOffset => frontAxleOffset;

        public double Length => length;

        public ILocalTrackInfo RearAxleInfo
        {
            get => rearAxleInfo;
            private set => rearAxleInfo = value;
        }

        public ILocalTrackInfo FrontAxleInfo
        {
            get => frontAxleInfo;
            private set => frontAxleInfo = value;
        }

        public Point3D CenterPin
        {
            get => centerPin;
            private set => centerPin = value;
        }

        /// <summary>
        /// Places the rear axle exactly at the given chainage, then solves for the front axle. The
        /// result reports only whether that front search stayed on the track; the rear axle may be
        /// extrapolated.
        /// </summary>
        public bool SetRearAxleToLocalChainage(LocalBSplineTrack localTrack, double rearLocalChainage)
        {
            double frontStation;
            if (FrontAxleInfo != null && RearAxleInfo != null)
            {
                var shift = rearLocalChainage - RearAxleInfo.LocalStation;
                // A shift below 1E-5 reuses the stored placement, and success is judged by the
                // existing front parametric location lying within 0..1.
                if (Math.Abs(shift) < 1E-5)
                {
                    var parametric = FrontAxleInfo.ParametricSplineLocation;
                    return 0.0 <= parametric && parametric <= 1.0;
                }

                // Moving both axles by the same shift is a close first guess on a smooth track.
                frontStation = FrontAxleInfo.LocalStation + shift;
            }
            else
            {
                // On the first placement the guess assumes straight track, with the front axle
                // Length ahead.
                frontStation = rearLocalChainage + Length;
            }

            // Extrapolation yields a position even when the chainage lies beyond the track ends.
            var rearParametric = localTrack.ChainageToParametric(rearLocalChainage);
            var newRearInfo = localTrack.ExtrapolateAtParametric(rearParametric);
            var success = ForceSetDistance(localTrack, newRearInfo, Length, frontStation, out var newFrontInfo);
            RearAxleInfo = newRearInfo;
            FrontAxleInfo = newFrontInfo;
            CenterPin = CenterPinPosition(newRearInfo, newFrontInfo, RearAxleOffset, FrontAxleOffset);
            return success;
        }

        public bool PushBogieToRadius(LocalBSplineTrack localTrack, Point3D circleCenter, double radius, double rearLocalChainageGuess)
            => ForceSetRadius(localTrack, circleCenter, radius, rearLocalChainageGuess, pushing: true);

        public bool PullBogieToRadius(LocalBSplineTrack localTrack, Point3D circleCenter, double radius, double rearLocalChainageGuess)
            => ForceSetRadius(localTrack, circleCenter, radius, rearLocalChainageGuess, pushing: false);

        /// <summary>
        /// Moves the rear-axle chainage guess until the center pin lies radius away from
        /// circleCenter. When pushing, the point is expected behind the bogie, so a too-short
        /// distance moves it forward; when pulling, the point is ahead and the sign flips. The loop
        /// stops early once a placement runs off the track.
        /// </summary>
        private bool ForceSetRadius(LocalBSplineTrack localTrack, Point3D circleCenter, double radius, double rearLocalChainageGuess, bool pushing)
        {
            bool success = true;
            var attempt = 0;
            double error;
            do
            {
                if (!SetRearAxleToLocalChainage(localTrack, rearLocalChainageGuess))
                {
                    // When forcing a bogie to the track, we allow local chainage to go outside of the track range.
                    success = false;
                }

                var newDistance = Point3D.Distance(circleCenter, CenterPin);
                error = radius - newDistance;
                if (pushing)
                {
                    rearLocalChainageGuess += error;
                }
                else
                {
                    rearLocalChainageGuess -= error;
                }

                attempt++;
            }
            while (success && Math.Abs(error) > BogiePrecision && attempt < 100);

            // Off-track results get a looser tolerance, e.g. radius 14 allows an error of up to
            // 0.7 instead of 0.01; beyond that the placement throws.
            var precision = success ? 1E-2 : 0.05 * radius;

            if (Math.Abs(error) > precision)
            {
                throw new InvalidOperationException(string.Format(CPResources.ExceptionText_InvalidOperation_BogiePositioningFailed, attempt, error, radius, success ? 'i' : 'e'));
            }

            return success;
        }

        /// <summary>
        /// Fixed-point search for a station whose track center is distance away, in a straight
        /// line, from the other axle. Each step adds the chord error to the station. The returned
        /// info belongs to the last evaluated station, not the corrected one.
        /// </summary>
        private static bool ForceSetDistance(LocalBSplineTrack track, ILocalTrackInfo otherAxleInfo, double distance, double localStationGuess, out ILocalTrackInfo newInfo)
        {
            var iterations = 0;
            while (localStationGuess >= track.LocalBeginStation && localStationGuess <= track.LocalEndStation)
            {
                newInfo = track.EvaluateAtLocalStation(localStationGuess);
                var actual = Point3D.Distance(newInfo.TrackCenter, otherAxleInfo.TrackCenter);
                var error = distance - actual;
                localStationGuess += error;
                // Also reports success when the iteration cap is reached, whatever the remaining
                // error.
                if (Math.Abs(error) <= BogiePrecision || iterations++ >= 100)
                {
                    return true;
                }
            }

            // Once the guess leaves the track range, it is extrapolated once without further
            // correction and reported as failure.
            var parametricGuess = track.ChainageToParametric(localStationGuess);
            newInfo = track.ExtrapolateAtParametric(parametricGuess);
            return false;
        }

        /// <summary>
        /// Interpolates along the axle chord. For example, rear offset 1 and front offset 3 put the
        /// pin a quarter of the way from the rear axle. A zero-length bogie puts the pin on the
        /// rear axle.
        /// </summary>
        private static Point3D CenterPinPosition(ILocalTrackInfo rear, ILocalTrackInfo front, double rearAxleOffset, double frontAxleOffset)
        {
            var overallLength = frontAxleOffset + rearAxleOffset;
            if (overallLength <= 0)
            {
                return rear.TrackCenter;
            }

            return Point3D.Lerp(rear.TrackCenter, front.TrackCenter, rearAxleOffset / overallLength);
        }
    }
}
