namespace Brimeto.Rw.Core.Track.Metadata
{
    /// <summary>
    /// Contains includes both ends, so two intervals that share a boundary chainage both contain
    /// that chainage.
    /// </summary>
    public interface ITrackIntervalMetadataItem
    {
        /// <summary>
        /// Gets the local start chainage in meter of the interval metadata.
        /// </summary>
        double LocalStartChainage { get; }

        /// <summary>
        /// Gets the local end chainage in meter of the interval metadata.
        /// </summary>
        double LocalEndChainage { get; }

        /// <summary>
        /// Gets the length of the interval metadata in meter.
        /// </summary>
        double Length { get; }

        /// <summary>
        /// Gets a value indicating whether this interval underneath (Check: LocalStartChainage ≤ x ≤ LocalEndChainage)
        /// contains the given local chainage <paramref name="localChainage"/>
        /// </summary>
        /// <param name="localChainage">The local chainage in meter to be checked against this interval chainages.</param>
        /// <returns>True if the given local chainage <paramref name="localChainage"/> dwells underneath this interval, otherwise false.</returns>
        bool Contains(double localChainage);
    }
}
