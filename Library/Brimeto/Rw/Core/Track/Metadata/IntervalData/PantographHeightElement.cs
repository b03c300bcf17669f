/*
 * Gives the pantograph height at the start and end of a local chainage interval, with no range
 * check on either value. GetPantographHeightAt passes a station, the interval ends and the two
 * heights to LinearInterpolation.Interpolate. When a chainage transform reverses direction, the
 * base class calls the reversal hook, which swaps the two heights. Serialization is handed to
 * TrackMetadataSerializer.
 */
namespace Brimeto.Rw.Core.Track.Metadata.IntervalData
{
    using System;
    using System.Globalization;
    using Interpolation.Functions;

    public sealed class PantographHeightElement : IntervalMetadataItemBase, IEquatable<PantographHeightElement>
    {
        /// <summary>
        /// Unlike the gauge offsets, these heights are stored as given, with no range validation.
        /// </summary>
        private double pantographStartHeight;
        private double pantographEndHeight;

        public PantographHeightElement(
            double localStartChainage,
            double localEndChainage,
            double pantographStartHeight,
            double pantographEndHeight)
            : base(localStartChainage, localEndChainage)
        {
            this.PantographStartHeight = pantographStartHeight;
            this.PantographEndHeight = pantographEndHeight;
        }

        public double PantographStartHeight
        {
            get => this.pantographStartHeight;

            private set => this.pantographStartHeight = value;
        }

        public double PantographEndHeight
        {
            get => this.pantographEndHeight;

            private set => this.pantographEndHeight = value;
        }

        /// <summary>
        /// No Contains check is made here. The result for a station outside the interval is
        /// whatever LinearInterpolation.Interpolate returns for it.
        /// </summary>
        public double GetPantographHeightAt(double localStation)
        {
            return LinearInterpolation.Interpolate(
                                                   localStation,
                                                   this.LocalStartChainage,
                                                   this.LocalEndChainage,
                                                   this.PantographStartHeight,
                                                   this.PantographEndHeight);
        }

        /// <summary>
        /// The interval is compared through the base, and then both heights are compared with
        /// double.Equals, which counts two NaN values as equal.
        /// </summary>
        public bool Equals(PantographHeightElement other)
        {
            if (other != null
                && base.Equals(other)
                && this.PantographStartHeight.Equals(other.PantographStartHeight)
                && this.PantographEndHeight.Equals(other.PantographEndHeight))
            {
                return true;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as PantographHeightElement);
        }

        /// <summary>
        /// This mixes the base interval hash with both heights using the same wrapping
        /// multiply-by-397 scheme as the base class.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ this.PantographStartHeight.GetHashCode();
                hashCode = (hashCode * 397) ^ this.PantographEndHeight.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString()
        {
            return string.Format(
                                 CultureInfo.InvariantCulture,
                                 "LocalStart={0}, LocalEnd={1}, PantHeightStart={2}, PantHeightEnd={3}",
                                 this.LocalStartChainage,
                                 this.LocalEndChainage,
                                 this.PantographStartHeight,
                                 this.PantographEndHeight);
        }

        /// <summary>
        /// After a reversal the old end height becomes the start height. For example, heights 5.2
        /// and 5.8 become 5.8 and 5.2. The start value is saved first because it is overwritten.
        /// </summary>
        protected override void OnChainageDirectionReversed()
        {
            double start = this.PantographStartHeight;
            this.PantographStartHeight = this.PantographEndHeight;
            this.PantographEndHeight = start;
        }

        protected internal override byte[] ToBytes()
        {
            // The byte layout is defined entirely by
            // TrackMetadataSerializer.SerializePantographHeight.
            return TrackMetadataSerializer.SerializePantographHeight(this);
        }

        internal override IntervalMetadataItemBase Clone()
        {
            // The clone goes through the public constructor, copying the interval and both
            // heights, so the interval check runs again.
            return new PantographHeightElement(
                                        this.LocalStartChainage,
                                        this.LocalEndChainage,
                                        this.PantographStartHeight,
                                        this.PantographEndHeight);
        }
    }
}
