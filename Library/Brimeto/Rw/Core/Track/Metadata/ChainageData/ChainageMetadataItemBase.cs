/*
 * A metadata item placed at one local chainage, with chainage-only ordering and hashing and
 * type-strict equality. Subclasses add their own values to Equals and GetHashCode, serialize
 * through ToBytes and copy themselves through Clone. TrackMetadata clones items and then changes
 * their chainage in place with TransformChainage.
 */
namespace Brimeto.Rw.Core.Track.Metadata.ChainageData
{
    using System;

    /// <summary>
    /// A metadata item at one local chainage. Subclasses hold the values that apply there.
    /// </summary>
    public abstract class ChainageMetadataItemBase : ITrackChainageMetadataItem, IEquatable<ChainageMetadataItemBase>, IComparable<ChainageMetadataItemBase>
    {
        protected ChainageMetadataItemBase(double localChainage)
        {
            this.LocalChainage = localChainage;
        }

        public double LocalChainage { get; private set; }

        /// <summary>
        /// Changes this item in place; TrackMetadata calls it only on fresh clones, so the source
        /// items keep their chainage.
        /// </summary>
        internal void TransformChainage(Func<double, double> chainageConversion)
        {
            this.LocalChainage = chainageConversion(this.LocalChainage);
        }

        public virtual bool Equals(ChainageMetadataItemBase other)
        {
            // The exact type check keeps, say, a main point and a vertical intersection point at
            // the same chainage unequal.
            return other != null && other.GetType() == this.GetType() && this.LocalChainage.Equals(other.LocalChainage);
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as ChainageMetadataItemBase);
        }

        public override int GetHashCode()
        {
            // Built from chainage alone, so items that are Equal always share a hash code.
            return this.LocalChainage.GetHashCode();
        }

        /// <summary>
        /// Sorts by chainage; a null other sorts after this item.
        /// </summary>
        public int CompareTo(ChainageMetadataItemBase other)
        {
            // Compares only chainage, so two items at the same chainage compare as 0 even when
            // Equals is false.
            return other == null ? -1 : this.LocalChainage.CompareTo(other.LocalChainage);
        }

        protected internal abstract byte[] ToBytes();

        internal abstract ChainageMetadataItemBase Clone();
    }
}
