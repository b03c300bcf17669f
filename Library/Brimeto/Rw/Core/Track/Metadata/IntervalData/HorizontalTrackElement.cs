/*
 * Describes one horizontal alignment element over a local chainage interval. It holds a fixed
 * element type and radii at the start and end of the interval. The radii are turned into
 * curvatures by taking the reciprocal, with a zero radius treated as zero curvature. Two
 * interpolation methods work on curvature rather than radius, passing the results to
 * LinearInterpolation.Interpolate: one converts the result back to a radius, the other returns the
 * curvature. When a chainage transform reverses direction, both radii are negated and swapped,
 * while the type stays the same.
 */
namespace Brimeto.Rw.Core.Track.Metadata.IntervalData
{
    using System;
    using System.Globalization;
    using Interpolation.Functions;

    public class HorizontalTrackElement : IntervalMetadataItemBase, IEquatable<HorizontalTrackElement>
    {
        /// <summary>
        /// The type is readonly and is not changed by direction reversal. Only the radii react to a
        /// reversal.
        /// </summary>
        private readonly HorizontalTrackElementType type;
        private double radiusStart;
        private double radiusEnd;

        public HorizontalTrackElement(
            double localStartChainage,
            double localEndChainage,
            HorizontalTrackElementType type,
            double radiusStart,
            double radiusEnd)
            : base(localStartChainage, localEndChainage)
        {
            this.type = type;
            this.RadiusStart = radiusStart;
            this.RadiusEnd = radiusEnd;
        }

        public HorizontalTrackElementType Type => this.type;

        public double RadiusStart
        {
            get => this.radiusStart;

            private set => this.radiusStart = value;
        }

        public double RadiusEnd
        {
            get => this.radiusEnd;

            private set => this.radiusEnd = value;
        }

        /// <summary>
        /// The curvature is the reciprocal of the radius, and the sign carries over. For example, a
        /// radius of 500 gives 0.002 and a radius of -500 gives -0.002. A zero radius yields 0
        /// instead of infinity.
        /// </summary>
        public double CurvatureStart => 0.0.Equals(this.RadiusStart) ? 0.0 : 1 / this.RadiusStart;

        public double CurvatureEnd => 0.0.Equals(this.RadiusEnd) ? 0.0 : 1 / this.RadiusEnd;

        /// <summary>
        /// The named non-transition kinds return false. Every other value, including enum values
        /// not listed here, reaches the default branch and returns true.
        /// </summary>
        public bool IsTransitionCurve
        {
            get
            {
                switch (this.Type)
                {
                    case HorizontalTrackElementType.None:
                    case HorizontalTrackElementType.StraightLine:
                    case HorizontalTrackElementType.CircularArc:
                    case HorizontalTrackElementType.DirectionChange:
                    case HorizontalTrackElementType.ChainageJump:
                    case HorizontalTrackElementType.End:
                        return false;
                    case HorizontalTrackElementType.Clothoid:
                    case HorizontalTrackElementType.Parabola:
                    case HorizontalTrackElementType.Bloss:
                    case HorizontalTrackElementType.SinusoidalCurve:
                    case HorizontalTrackElementType.CubicParabola:
                    case HorizontalTrackElementType.CosinusoidalCurve:
                    case HorizontalTrackElementType.CubicParabolaGreece:
                    case HorizontalTrackElementType.Schramm1:
                    case HorizontalTrackElementType.Bloss1:
                    case HorizontalTrackElementType.ViennaArc:
                    case HorizontalTrackElementType.CubicParabolaKorea:
                    case HorizontalTrackElementType.CubicParabolaItaly:
                    case HorizontalTrackElementType.CubicParabolaNewSouthWales:
                    case HorizontalTrackElementType.CubicSplineAustralia:
                    case HorizontalTrackElementType.CubicParabolaMx:
                        return true;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// The local names curvatureStart and curvatureEnd hold radii here. Equal radii, including
        /// both zero, are returned directly without interpolating. Otherwise the reciprocals are
        /// interpolated, and the result is turned back into a radius. For example, an interpolated
        /// curvature of 0.0005 comes back as a radius of 2000, and a zero curvature comes back as
        /// 0.
        /// </summary>
        public double InterpolateHorizontalRadius(double localChainage)
        {
            double curvatureStart = this.RadiusStart;
            double curvatureEnd = this.RadiusEnd;

            if (curvatureStart.Equals(curvatureEnd))
            {
                return curvatureStart;
            }

            double curvStart = curvatureStart.Equals(0.0) ? 0.0 : (1.0 / curvatureStart);
            double curvEnd = curvatureEnd.Equals(0.0) ? 0.0 : (1.0 / curvatureEnd);
            double interpolatedCurvature =
                LinearInterpolation.Interpolate(localChainage, this.LocalStartChainage, this.LocalEndChainage, curvStart, curvEnd);

            return interpolatedCurvature.Equals(0.0) ? 0.0 : (1.0 / interpolatedCurvature);
        }

        /// <summary>
        /// Unlike InterpolateHorizontalRadius, this returns a curvature, not a radius. StraightLine
        /// and CircularArc are answered by type alone, and a CircularArc uses only RadiusStart.
        /// Every other type interpolates between the two end curvatures, using zero for a zero
        /// radius.
        /// </summary>
        public double InterpolateCurvature(double localChainage)
        {
            HorizontalTrackElementType type = this.type;

            // Straight line
            if (type == HorizontalTrackElementType.StraightLine)
            {
                return 0.0;
            }

            // Circular arc,
            if (type == HorizontalTrackElementType.CircularArc)
            {
                return 1.0 / this.RadiusStart;
            }

            double curvatureStart = this.RadiusStart;
            double curvatureEnd = this.RadiusEnd;

            double curvStart = curvatureStart.Equals(0.0) ? 0.0 : (1.0 / curvatureStart);
            double curvEnd = curvatureEnd.Equals(0.0) ? 0.0 : (1.0 / curvatureEnd);

            return LinearInterpolation.Interpolate(localChainage, this.LocalStartChainage, this.LocalEndChainage, curvStart, curvEnd);
        }

        /// <summary>
        /// This is virtual so that derived classes can add their own fields to the comparison. The
        /// base Equals contributes only the interval check.
        /// </summary>
        public virtual bool Equals(HorizontalTrackElement other)
        {
            if (other != null
                && base.Equals(other)
                && this.Type == other.Type
                && this.RadiusStart.Equals(other.RadiusStart)
                && this.RadiusEnd.Equals(other.RadiusEnd))
            {
                return true;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as HorizontalTrackElement);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                // The enum's underlying integer value is mixed into the hash, matching the Type
                // check in Equals.
                hashCode = (hashCode * 397) ^ (int)this.Type;
                hashCode = (hashCode * 397) ^ this.RadiusStart.GetHashCode();
                hashCode = (hashCode * 397) ^ this.RadiusEnd.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "LocalStart={0}, LocalEnd={1}, Type={2}, RadStart={3}, RadEnd={4}",
                this.LocalStartChainage,
                this.LocalEndChainage,
                this.Type,
                this.RadiusStart,
                this.RadiusEnd);
        }

        /// <summary>
        /// Reversing direction swaps the ends and flips the sign of each radius. For example, start
        /// 0 and end 800 becomes start -800 and end -0, and -0 still counts as zero in the
        /// curvature checks.
        /// </summary>
        protected override void OnChainageDirectionReversed()
        {
            double start = this.RadiusStart;
            this.RadiusStart = -this.RadiusEnd;
            this.RadiusEnd = -start;
        }

        protected internal override byte[] ToBytes()
        {
            // The byte layout is defined entirely by
            // TrackMetadataSerializer.SerializeHorizontalTrackElement.
            return TrackMetadataSerializer.SerializeHorizontalTrackElement(this);
        }

        internal override IntervalMetadataItemBase Clone()
        {
            // The clone is always built as a HorizontalTrackElement through the public
            // constructor, copying the interval, type and both radii.
            return new HorizontalTrackElement(this.LocalStartChainage,
                                              this.LocalEndChainage,
                                              this.Type,
                                              this.RadiusStart,
                                              this.RadiusEnd);
        }
    }
}
