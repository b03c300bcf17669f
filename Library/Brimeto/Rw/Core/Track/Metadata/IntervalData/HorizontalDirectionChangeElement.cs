/*
 * Represents a horizontal track element at a single chainage, since the start chainage is passed
 * as both start and end, and it carries one direction-change value. Equality, hashing, text
 * output, byte serialization through TrackMetadataSerializer and cloning all take that value into
 * account along with the base data.
 */
using System.Globalization;
using Brimeto.Rw.Core.Units;

namespace Brimeto.Rw.Core.Track.Metadata.IntervalData
{
    public class HorizontalDirectionChangeElement : HorizontalTrackElement
    {
        private readonly double directionChange;
        public HorizontalDirectionChangeElement(
            double localStartChainage,
            double directionChange)
            : base(
                localStartChainage,
                localStartChainage,
                HorizontalTrackElementType.DirectionChange,
                0, 0)
        {
            this.directionChange = directionChange;
        }

        public double DirectionChange => this.directionChange;

        public override bool Equals(HorizontalTrackElement other)
        {
            // Base equality is checked first; the type test then stops an element of another type
            // that has equal base data from counting as equal.
            return base.Equals(other)
                && other is HorizontalDirectionChangeElement element
                && element.directionChange.Equals(this.directionChange);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ this.directionChange.GetHashCode();
        }

        public override string ToString()
        {
            // For display, the stored value is multiplied by the degree conversion factor and
            // printed with four decimals in the invariant culture.
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}: DIR {1:F4}",
                this.LocalStartChainage,
                this.DirectionChange * Unit.Degree.ConversionFactor());
        }

        protected internal override byte[] ToBytes()
        {
            return TrackMetadataSerializer.SerializeDirectionChange(this);
        }

        internal override IntervalMetadataItemBase Clone()
        {
            return new HorizontalDirectionChangeElement(this.LocalStartChainage, this.directionChange);
        }
    }
}
