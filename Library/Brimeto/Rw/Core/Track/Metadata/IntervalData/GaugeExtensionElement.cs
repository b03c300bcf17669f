/*
 * Represents a stretch of track, in local chainage, where the gauge is widened or narrowed on the
 * left and right rails. Each side has one offset at the start and one at the end, given in metres.
 * The constructor checks each offset against a fixed range, and the offsets can then change only
 * when a chainage transform reverses direction. Reversing swaps both the ends and the sides.
 * ToString reports the offsets in millimetres together with a slope, and serialization is handed
 * to TrackMetadataSerializer.
 */
namespace Brimeto.Rw.Core.Track.Metadata.IntervalData
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Sealed, so its typed Equals and GetHashCode cover every field that an instance can hold.
    /// </summary>
    public sealed class GaugeExtensionElement : IntervalMetadataItemBase, IEquatable<GaugeExtensionElement>
    {
        /// <summary>
        /// The four offsets are in metres, and after construction each one lies in the range -0.1
        /// to 0.1. Only OnChainageDirectionReversed reassigns them, by way of the private setters.
        /// </summary>
        private double startExtensionLeft;
        private double startExtensionRight;
        private double endExtensionLeft;
        private double endExtensionRight;

        public GaugeExtensionElement(
            double localStartChainage,
            double localEndChainage,
            double startExtensionLeft,
            double startExtensionRight,
            double endExtensionLeft,
            double endExtensionRight)
            : base(localStartChainage, localEndChainage)
        {
            // The base constructor has already rejected an inverted interval. Each offset is then
            // checked in turn, and the first one out of range throws ArgumentOutOfRangeException,
            // so no partly built object is returned.
            this.StartExtensionLeft =
                CheckGaugeExtensionInRange(startExtensionLeft);
            this.StartExtensionRight =
                CheckGaugeExtensionInRange(startExtensionRight);
            this.EndExtensionLeft = CheckGaugeExtensionInRange(endExtensionLeft);
            this.EndExtensionRight = CheckGaugeExtensionInRange(endExtensionRight);
        }

        public double StartExtensionLeft
        {
            get => this.startExtensionLeft;

            private set => this.startExtensionLeft = value;
        }

        public double StartExtensionRight
        {
            get => this.startExtensionRight;

            private set => this.startExtensionRight = value;
        }

        public double EndExtensionLeft
        {
            get => this.endExtensionLeft;

            private set => this.endExtensionLeft = value;
        }

        public double EndExtensionRight
        {
            get => this.endExtensionRight;

            private set => this.endExtensionRight = value;
        }

        /// <summary>
        /// A side counts as extended when either of its two offsets is non-zero. For example, start
        /// 0 and end 0.01 gives true. Because double.Equals treats -0.0 as equal to 0.0, a negated
        /// zero still counts as no extension.
        /// </summary>
        public bool HasLeftExtension =>
            this.StartExtensionLeft.Equals(0.0)
                ? !this.EndExtensionLeft.Equals(0.0)
                : true;

        public bool HasRightExtension =>
            this.StartExtensionRight.Equals(0.0)
                ? !this.EndExtensionRight.Equals(0.0)
                : true;

        /// <summary>
        /// The base Equals compares only the interval, so the four offsets are checked here as
        /// well. double.Equals treats two NaN values as equal, which keeps this consistent with
        /// GetHashCode.
        /// </summary>
        public bool Equals(GaugeExtensionElement other)
        {
            if (other != null
                && base.Equals(other)
                && this.StartExtensionLeft.Equals(other.StartExtensionLeft)
                && this.StartExtensionRight.Equals(other.StartExtensionRight)
                && this.EndExtensionLeft.Equals(other.EndExtensionLeft)
                && this.EndExtensionRight.Equals(other.EndExtensionRight))
            {
                return true;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a GaugeExtensionElement, including other interval items with
            // the same interval, becomes null after the cast and compares unequal.
            return this.Equals(obj as GaugeExtensionElement);
        }

        public override int GetHashCode()
        {
            // The unchecked block lets the multiply-by-397 steps wrap on overflow instead of
            // throwing when the project checks arithmetic.
            unchecked
            {
                int hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ this.StartExtensionLeft.GetHashCode();
                hashCode = (hashCode * 397) ^ this.StartExtensionRight.GetHashCode();
                hashCode = (hashCode * 397) ^ this.EndExtensionLeft.GetHashCode();
                hashCode = (hashCode * 397) ^ this.EndExtensionRight.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString()
        {
            var nf = NumberFormatInfo.InvariantInfo;
            double startL = this.StartExtensionLeft;
            double startR = this.StartExtensionRight;
            double endL = this.EndExtensionLeft;
            double endR = this.EndExtensionRight;
            // The length divides the offset change to give the slope. For example, left offsets of
            // 0 and 0.02 m over 40 m give 0.0005, which is printed as 0.5 after scaling by 1000.
            double length = this.LocalEndChainage - this.LocalStartChainage;

            // Rate of change in mm/m
            double rateOfChangeL = (endL - startL) / length;
            double rateOfChangeR = (endR - startR) / length;

            // A side with no extension prints the fixed text "(0, 0, 0)". Its computed slope is
            // not used in that case.
            string leftExt = this.HasLeftExtension
                ? string.Format(nf, "({0}, {1}, {2})", startL * 1000, endL * 1000, rateOfChangeL * 1000)
                : "(0, 0, 0)";

            string rightExt = this.HasRightExtension
                ? string.Format(nf, "({0}, {1}, {2})", startR * 1000, endR * 1000, rateOfChangeR * 1000)
                : "(0, 0, 0)";
            return string.Format(CultureInfo.InvariantCulture, "LocalStart={0}, LocalEnd={1}, Length={2}, LeftExtension(start, end, slope) (mm) = {3}, RightExtension(start, end, slope) (mm) = {4}", this.LocalStartChainage, this.LocalEndChainage, length, leftExt, rightExt);
        }

        /// <summary>
        /// The bounds are inclusive, so exactly ±0.1 m is accepted. The exception message shows the
        /// rejected value with invariant formatting and a " m" suffix, for example "0.15 m".
        /// </summary>
        private static double CheckGaugeExtensionInRange(double extension)
        {
            double minExtension = -0.1;
            double maxExtension = 0.1;

            if (extension > maxExtension || extension < minExtension)
            {
                var nf = NumberFormatInfo.InvariantInfo;
                string extensionValue = string.Format(nf, "{0} m", extension);
                throw new ArgumentOutOfRangeException(nameof(extension), extensionValue);
            }

            return extension;
        }

        /// <summary>
        /// Seen from the other direction, the old end becomes the start and left and right change
        /// places. So the old end-right offset becomes start-left, and the old end-left becomes
        /// start-right. For example, (startL 0.01, startR 0, endL 0, endR 0.02) becomes (0.02, 0,
        /// 0, 0.01). Two values are saved first because the assignments overwrite them.
        /// </summary>
        protected override void OnChainageDirectionReversed()
        {
            double startLeft = this.StartExtensionLeft;
            double startRight = this.StartExtensionRight;

            this.StartExtensionLeft = this.EndExtensionRight;
            this.StartExtensionRight = this.EndExtensionLeft;
            this.EndExtensionLeft = startRight;
            this.EndExtensionRight = startLeft;
        }

        protected internal override byte[] ToBytes()
        {
            // The byte layout is defined entirely by
            // TrackMetadataSerializer.SerializeGaugeExtension.
            return TrackMetadataSerializer.SerializeGaugeExtension(this);
        }

        internal override IntervalMetadataItemBase Clone()
        {
            // The clone goes through the public constructor, so the interval and range checks run
            // again on values that have already passed them.
            return new GaugeExtensionElement(
                                      this.LocalStartChainage,
                                      this.LocalEndChainage,
                                      this.StartExtensionLeft,
                                      this.StartExtensionRight,
                                      this.EndExtensionLeft,
                                      this.EndExtensionRight);
        }
    }
}
