/*
 * An alignment main point at a local chainage, identified by its class and type. Equality adds
 * Class and Type to the base check of exact type and chainage. Serialization goes through
 * TrackMetadataSerializer, and Clone gives an independent copy for chainage transforms.
 */
namespace Brimeto.Rw.Core.Track.Metadata.ChainageData
{
    using System.Globalization;

    /// <summary>
    /// A main point of the alignment (e.g. start of a transition) at a local chainage.
    /// </summary>
    public sealed class TrackMainPoint : ChainageMetadataItemBase
    {
        public TrackMainPoint(double localChainage, TrackMainPointClass pointClass, TrackMainPointType type)
            : base(localChainage)
        {
            this.Class = pointClass;
            this.Type = type;
        }

        public TrackMainPointClass Class { get; }

        public TrackMainPointType Type { get; }

        public override bool Equals(ChainageMetadataItemBase other)
        {
            // The base check already demands the exact type, so the pattern match only gives
            // access to Class and Type.
            return base.Equals(other) && other is TrackMainPoint point && point.Class == this.Class && point.Type == this.Type;
        }

        /// <summary>
        /// Mixes in the enum number of Type but not Class; equal points still share a hash code
        /// because they share Type.
        /// </summary>
        public override int GetHashCode() => base.GetHashCode() ^ (int)this.Type;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0} {1} at {2}", this.Class, this.Type, this.LocalChainage);

        protected internal override byte[] ToBytes() => TrackMetadataSerializer.SerializeTrackMainPoint(this);

        /// <summary>
        /// A new instance, so a later TransformChainage on the copy leaves this point unchanged.
        /// </summary>
        internal override ChainageMetadataItemBase Clone() => new TrackMainPoint(this.LocalChainage, this.Class, this.Type);
    }
}
