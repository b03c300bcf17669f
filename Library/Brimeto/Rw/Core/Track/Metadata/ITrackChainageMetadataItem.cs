using Brimeto.Rw.Core.Track.Metadata.ChainageData;

namespace Brimeto.Rw.Core.Track.Metadata
{
    /// <summary>
    /// Items are positioned by one local chainage in meters, unlike interval items, which carry a
    /// start and an end.
    /// </summary>
    public interface ITrackChainageMetadataItem
    {
        /// <summary>
        /// Gets the local chainage in meter of the chainage metadata.
        /// </summary>
        double LocalChainage { get; }
      
    }
}
