namespace Brimeto.Rw.Core.Track.Metadata.IntervalData
{
    using System;
    using System.Globalization;

    /// <summary>
    /// An element of the vertical alignment between two vertical intersection points.
    /// </summary>
    public sealed class VerticalTrackElement : IntervalMetadataItemBase
    {
        public VerticalTrackElement(double localStartChainage, double startVirtualElevation, double startRadius,
                                    double localEndChainage, double endVirtualElevation, double endRadius,
                                    VerticalCurveType verticalCurveType)
            : base(localStartChainage, localEndChainage)
        {
            this.StartVirtualElevation = startVirtualElevation;
            this.StartRadius = startRadius;
            this.EndVirtualElevation = endVirtualElevation;
            this.EndRadius = endRadius;
            this.VerticalCurveType = verticalCurveType;
        }

        public double StartVirtualElevation { get; private set; }

        public double EndVirtualElevation { get; private set; }

        public double StartRadius { get; private set; }

        public double EndRadius { get; private set; }

        public VerticalCurveType VerticalCurveType { get; }

        /// <summary>
        /// The element that follows this one, set by <see cref="ConnectTo"/>.
        /// </summary>
        public VerticalTrackElement Next { get; private set; }

        /// <summary>
        /// The element before this one, set by <see cref="ConnectTo"/>.
        /// </summary>
        public VerticalTrackElement Previous { get; private set; }

        /// <summary>
        /// Links <paramref name="next"/> as the element that follows this one.
        /// </summary>
        public void ConnectTo(VerticalTrackElement next)
        {
            this.Next = next;
            if (next != null)
                next.Previous = this;
        }

        /// <summary>
        /// The vertical radius at a local chainage: the radius of the vertical curve at the start or
        /// end intersection point where the chainage lies within that curve (tangent length
        /// R * |grade change| / 2 to the connected neighbour), otherwise 0 (constant gradient).
        /// </summary>
        public double VerticalRadiusAt(double localChainage)
        {
            double grade = this.Grade;
            if (this.Previous != null && !this.StartRadius.Equals(0d)
                && localChainage - this.LocalStartChainage <= Math.Abs(this.StartRadius * (grade - this.Previous.Grade)) / 2)
                return this.StartRadius;
            if (this.Next != null && !this.EndRadius.Equals(0d)
                && this.LocalEndChainage - localChainage <= Math.Abs(this.EndRadius * (this.Next.Grade - grade)) / 2)
                return this.EndRadius;
            return 0d;
        }

        private double Grade => this.Length > 0 ? (this.EndVirtualElevation - this.StartVirtualElevation) / this.Length : 0d;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0} {1}..{2}, H={3}..{4}, R={5}..{6}",
            this.VerticalCurveType, this.LocalStartChainage, this.LocalEndChainage, this.StartVirtualElevation, this.EndVirtualElevation, this.StartRadius, this.EndRadius);

        protected override void OnChainageDirectionReversed()
        {
            double elevation = this.StartVirtualElevation, radius = this.StartRadius;
            this.StartVirtualElevation = this.EndVirtualElevation;
            this.StartRadius = this.EndRadius;
            this.EndVirtualElevation = elevation;
            this.EndRadius = radius;
        }

        protected internal override byte[] ToBytes() => TrackMetadataSerializer.SerializeVerticalTrackElement(this);

        internal override IntervalMetadataItemBase Clone() => new VerticalTrackElement(this.LocalStartChainage, this.StartVirtualElevation,
            this.StartRadius, this.LocalEndChainage, this.EndVirtualElevation, this.EndRadius, this.VerticalCurveType);
    }
}
