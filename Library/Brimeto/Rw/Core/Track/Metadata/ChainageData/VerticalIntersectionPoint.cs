/*
 * A point of the gradient polygon at a local chainage, with the radius of its vertical curve and
 * its elevation. Equality compares both values exactly, on top of the base check. The point
 * serializes through TrackMetadataSerializer and clones for chainage transforms.
 */
namespace Brimeto.Rw.Core.Track.Metadata.ChainageData
{
    using System.Globalization;

    /// <summary>
    /// A vertical intersection point (point of the gradient polygon) with the radius of its vertical
    /// curve and its elevation.
    /// </summary>
    public sealed class VerticalIntersectionPoint : ChainageMetadataItemBase
    {
        public VerticalIntersectionPoint(double localChainage, double radius, double virtualElevation)
            : base(localChainage)
        {
            this.Radius = radius;
            this.VirtualElevation = virtualElevation;
        }

        public double Radius { get; }

        public double VirtualElevation { get; }

        public override bool Equals(ChainageMetadataItemBase other)
        {
            // double.Equals compares exactly, with no tolerance, so elevations that differ by
            // rounding make the points unequal; NaN does equal NaN here.
            return base.Equals(other) && other is VerticalIntersectionPoint point && point.Radius.Equals(this.Radius)
                   && point.VirtualElevation.Equals(this.VirtualElevation);
        }

        /// <summary>
        /// Leaves out VirtualElevation; equal points still hash alike because they share chainage
        /// and radius.
        /// </summary>
        public override int GetHashCode() => base.GetHashCode() ^ this.Radius.GetHashCode();

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "VIP at {0}, R={1}, H={2}", this.LocalChainage, this.Radius, this.VirtualElevation);

        protected internal override byte[] ToBytes() => TrackMetadataSerializer.SerializeVerticalIntersection(this);

        /// <summary>
        /// A new instance, so chainage transforms on the copy do not touch the original.
        /// </summary>
        internal override ChainageMetadataItemBase Clone() => new VerticalIntersectionPoint(this.LocalChainage, this.Radius, this.VirtualElevation);
    }
}
