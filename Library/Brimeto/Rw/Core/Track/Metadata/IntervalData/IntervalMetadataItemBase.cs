/*
 * This is the shared base for metadata that covers a closed interval of local chainage. It keeps
 * the rule that start is never greater than end, both in the constructor and in TransformChainage.
 * When a transform reverses direction, the ends are swapped and derived classes are then told to
 * rearrange their own start and end data. Equality and hashing here cover only the two ends, and
 * derived classes add their own fields on top. Ordering sorts by start and then by end.
 */
namespace Brimeto.Rw.Core.Track.Metadata.IntervalData
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Derived classes must supply the direction-reversal hook, their byte serialization and a
    /// clone.
    /// </summary>
    public abstract class IntervalMetadataItemBase : ITrackIntervalMetadataItem, IEquatable<IntervalMetadataItemBase>, IComparable<IntervalMetadataItemBase>
    {
        private double localStartChainage;
        private double localEndChainage;

        public double LocalStartChainage
        {
            get => this.localStartChainage;

            private set => this.localStartChainage = value;
        }

        public double LocalEndChainage
        {
            get => this.localEndChainage;

            private set => this.localEndChainage = value;
        }

        /// <summary>
        /// The constructor and TransformChainage both keep start ≤ end, so Length is never negative
        /// and is zero for a point interval.
        /// </summary>
        public double Length => this.LocalEndChainage - this.LocalStartChainage;

        /// <summary>
        /// Both ends are inclusive. For example, an interval from 10 to 20 contains both 10 and 20,
        /// and a zero-length interval contains only its single point.
        /// </summary>
        public bool Contains(double localChainage)
        {
            return this.LocalStartChainage <= localChainage && localChainage <= this.LocalEndChainage;
        }

        /// <summary>
        /// A start equal to the end is allowed. Only start greater than end is rejected, with both
        /// values in the message.
        /// </summary>
        protected IntervalMetadataItemBase(double localStartChainage, double localEndChainage)
        {
            if (localStartChainage > localEndChainage)
            {
                string error = string.Format(CultureInfo.InvariantCulture, "Invalid interval. Start = {0}, End = {1}", localStartChainage, localEndChainage);
                throw new ArgumentException(error);
            }

            this.LocalStartChainage = localStartChainage;
            this.LocalEndChainage = localEndChainage;
        }

        /// <summary>
        /// The conversion is applied to each end separately. A decreasing conversion, for example x
        /// =&gt; 100 - x applied to [10, 30], gives 90 and 70. In that case the ends are stored
        /// swapped as [70, 90], and the hook then swaps the derived class's start and end values to
        /// match.
        /// </summary>
        internal void TransformChainage(Func<double, double> chainageConversion)
        {
            double start = chainageConversion(this.LocalStartChainage);
            double end = chainageConversion(this.LocalEndChainage);

            // Converted ends that come out equal take the first branch, so the reversal hook does
            // not run for them.
            if (start <= end)
            {
                this.LocalStartChainage = start;
                this.LocalEndChainage = end;
                return;
            }
            else
            {
                this.LocalStartChainage = end;
                this.LocalEndChainage = start;
            }

            // This runs only after the new ends are stored, so a derived hook sees the interval
            // already in its final orientation.
            this.OnChainageDirectionReversed();
        }

        /// <summary>
        /// Only the two ends are compared. This method is not virtual, so a call through an
        /// IntervalMetadataItemBase reference ignores the fields of derived classes.
        /// </summary>
        public bool Equals(IntervalMetadataItemBase other)
        {
            if (other != null
                && this.LocalStartChainage.Equals(other.LocalStartChainage)
                && this.LocalEndChainage.Equals(other.LocalEndChainage))
            {
                return true;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as IntervalMetadataItemBase);
        }

        public override int GetHashCode()
        {
            // The unchecked block lets the multiply-by-397 step wrap on overflow instead of
            // throwing.
            unchecked
            {
                int hashCode = this.LocalStartChainage.GetHashCode();
                hashCode = (hashCode * 397) ^ this.LocalEndChainage.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// A null other returns -1, so null entries sort after real items. Items are ordered by
        /// start, and ties are broken by end. For example, [0, 5] comes before [0, 8], which comes
        /// before [1, 2].
        /// </summary>
        public int CompareTo(IntervalMetadataItemBase other)
        {
            if (other == null)
            {
                return -1;
            }

            // First compare local start stations
            if (this.LocalStartChainage < other.LocalStartChainage)
            {
                return -1;
            }

            if (this.LocalStartChainage > other.LocalStartChainage)
            {
                return 1;
            }

            // If start local stations are equal, sort by local end station
            if (this.LocalEndChainage < other.LocalEndChainage)
            {
                return -1;
            }

            if (this.LocalEndChainage > other.LocalEndChainage)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// This is called only from TransformChainage after a direction reversal. Implementations
        /// swap, and if needed negate, their start and end data.
        /// </summary>
        protected abstract void OnChainageDirectionReversed();

        protected internal abstract byte[] ToBytes();

        internal abstract IntervalMetadataItemBase Clone();
    }
}
