/*
 * Models precamber over a chainage interval as a parabola that is zero at both ends and equals the
 * mid-span value at the midpoint, which GetSpanAt evaluates. Equality and hashing combine the base
 * interval with the mid-span value. Reversing the chainage direction does nothing here.
 */
using System;
using System.Globalization;

namespace Brimeto.Rw.Core.Track.Metadata.IntervalData
{
    public sealed class PrecamberElement : IntervalMetadataItemBase, IEquatable<PrecamberElement>
    {
        private readonly double midSpan;
        public PrecamberElement(
            double localStartChainage,
            double localEndChainage,
            double midSpan)
            : base(
                localStartChainage,
                localEndChainage)
        {
            this.midSpan = midSpan;
        }

        public double MidSpan => this.midSpan;

        public double MidChainage => (this.LocalEndChainage + this.LocalStartChainage) / 2;

        public double GetSpanAt(double localChainage)
        {
            double start = this.LocalStartChainage;
            double end = this.LocalEndChainage;
            // Chainages outside the closed interval have no precamber; both ends count as inside
            // and give 0 below.
            if (localChainage < start || localChainage > end)
            {
                return 0.0;
            }

            double mid = (0.5 * start) + (0.5 * end);
            // This is the quadratic through the two ends (value 0) and the midpoint (value
            // MidSpan). For example, start 0, end 10 and MidSpan 0.02 give mid 5, and x = 2 yields
            // 0.02 * 2 * (-8) / (5 * -5) = 0.0128.
            return this.MidSpan * (localChainage - start) * (localChainage - end) / ((mid - start) * (mid - end));
        }

        public bool Equals(PrecamberElement other)
        {
            return null != other && base.Equals(other) && this.MidSpan.Equals(other.MidSpan);
        }

        public override bool Equals(object obj)
        {
            return null != obj && (ReferenceEquals(this, obj) || (obj.GetType() == this.GetType() && this.Equals((PrecamberElement)obj)));
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Here unchecked makes the multiply by 397 wrap on overflow instead of throwing.
                // Multiplication binds tighter than XOR.
                return base.GetHashCode() * 397 ^ this.MidSpan.GetHashCode();
            }
        }

        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0} - {1}: PRE {2:F4}",
                this.LocalStartChainage,
                this.LocalEndChainage,
                this.MidSpan * 1000.0);
        }

        protected override void OnChainageDirectionReversed()
        {
        }

        protected internal override byte[] ToBytes()
        {
            return TrackMetadataSerializer.SerializePrecamber(this);
        }

        internal override IntervalMetadataItemBase Clone()
        {
            return new PrecamberElement(this.LocalStartChainage, this.LocalEndChainage, this.MidSpan);
        }
    }
}
