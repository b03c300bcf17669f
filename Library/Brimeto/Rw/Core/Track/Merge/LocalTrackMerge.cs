using System;
using Brimeto.Rw.Core.Track.Geometry;

namespace Brimeto.Rw.Core.Track.Merge
{
    /// <summary>Represents the merge of two track segments, using local datums.</summary>
    public class LocalTrackMerge
    {
        /// <summary>
        /// The master and slave roles come from the caller. Which one precedes the other in the
        /// joined track is decided by the connection quality, not by these roles.
        /// </summary>
        private readonly TrackSegment _master, _slave;
        private readonly BSplineTrackSource _trackSource;
        private readonly TrackMergeConnectionQuality _connectionQuality;
        private readonly TrackMergeSettings _settings;
        private readonly bool _isSlaveAppended;


        /// <summary>Tries to create a track merge using the specified parameters.</summary>
        /// <param name="master">The master track.</param>
        /// <param name="slave">The slave track.</param>
        /// <param name="settings">The settings for the merge process.</param>
        /// <param name="result">The track merge, or <see langword="null" /> if the operation fails.</param>
        /// <returns>
        ///   <see langword="true" /> if the track merge could be created; otherwise
        ///   <see langword="false" />.
        /// </returns>
        public static bool TryCreate(TrackSegment master, TrackSegment slave, TrackMergeSettings settings, out LocalTrackMerge result)
        {
            if (master == null || slave == null || settings == null)
            {
                result = null;
                return false;
            }

            // These are the same conditions under which GetBestPossibleConnectionOrNull throws.
            // Checking them here first lets TryCreate return false instead of throwing.
            if (!master.ReferenceGauge.Equals(slave.ReferenceGauge) || !master.CantBase.Equals(slave.CantBase) || master.Id.Equals(slave.Id))
            {
                result = null;
                return false;
            }

            // This call sets slave.IsSegmentReversed to the orientation of the chosen pairing. The
            // slave segment is therefore changed even when TryCreate later returns false because
            // of the settings.
            TrackMergeConnectionQuality connectionQuality = TrackMergeConnectionQuality.GetBestPossibleConnectionOrNull(master, slave);
            if (connectionQuality == null || !connectionQuality.IsValid(settings))
            {
                result = null;
                return false;
            }

            // Reaching here means the pairing exists and has passed the gap, overlap, angle and
            // offset limits in the settings.
            result = new LocalTrackMerge(master, slave, settings, connectionQuality);
            return true;
        }

        private LocalTrackMerge(TrackSegment master, TrackSegment slave, TrackMergeSettings settings, TrackMergeConnectionQuality connectionQuality)
        {
            // TryCreate has already rejected nulls, so these guards only protect against other
            // callers inside this class.
            _master = master ?? throw new ArgumentNullException(nameof(master));
            _slave = slave ?? throw new ArgumentNullException(nameof(slave));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            _connectionQuality = connectionQuality ?? throw new ArgumentNullException(nameof(connectionQuality));
            // When the slave is on the right of the best pairing, it follows the master. Otherwise
            // the master follows the slave.
            _isSlaveAppended = connectionQuality.RightId.Equals(slave.Id);
            // Tracks from one common source keep that source. Mixed sources are labelled
            // CorrectableTrackMerge, which also makes IsDesignData false for the merged track.
            _trackSource = master.UnmodifiedTrack.TrackSource == slave.UnmodifiedTrack.TrackSource
                ? master.UnmodifiedTrack.TrackSource
                : BSplineTrackSource.CorrectableTrackMerge;
        }

        /// <summary>Gets the master track segment.</summary>
        /// <value>The master track segment.</value>
        public TrackSegment Master => _master;

        /// <summary>Gets the slave track segment.</summary>
        /// <value>The slave track segment.</value>
        public TrackSegment Slave => _slave;

        /// <summary>Gets the Track Source of the new merged BSpline Track.</summary>
        /// <value>The Track Source of the new merged BSpline Track.</value>
        /// <remarks>
        ///   <para>
        ///     This value corresponds to the common Track Source of all the BSplines, or
        ///     <see cref="BSplineTrackSource.CorrectableTrackMerge" /> if they are not identical.
        ///   </para>
        /// </remarks>
        public BSplineTrackSource TrackSource => _trackSource;

        /// <summary>Gets the connection quality of the track segments.</summary>
        /// <value>The track segment connection quality.</value>
        public TrackMergeConnectionQuality ConnectionQuality => _connectionQuality;

        /// <summary>Gets the settings for the merge process.</summary>
        /// <value>The settings for the merge process.</value>
        public TrackMergeSettings Settings => _settings;

        /// <summary>
        ///   Gets a value indicating whether the Slave segment was appended to the Master one; or
        ///   <see langword="false" /> if the Master track was appended to the Slave one.
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if the Slave segment was appended to the Master one; or
        ///   <see langword="false" /> if the Master track was appended to the Slave one.
        /// </value>
        public bool IsSlaveAppended => _isSlaveAppended;

        /// <summary>
        ///   Gets a value determining whether the two segments belong to a design dataset, or
        ///   <see langword="false" /> if they belong to a survey dataset.
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if the two segments belong to a design dataset; otherwise,
        ///   <see langword="false" /> if they belong to a survey dataset.
        /// </value>
        public bool IsDesignData => TrackSource == BSplineTrackSource.CylenixDesignData;

        /// <summary>
        ///   Gets a value determining whether none of the two segments have been reversed by,
        ///   e.g., preceding backwards merge operations.
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if none of the two segments have been reversed; otherwise
        ///   <see langword="false" />.
        /// </value>
        public bool IsNoneReversed => !_master.IsSegmentReversed && !_slave.IsSegmentReversed;

        /// <summary>Creates a local track merge object according to the specified strategy.</summary>
        /// <param name="mergeStrategy">The strategy to be applied in the merge operation.</param>
        /// <returns>The merged track resulting from the merge operation.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///   <paramref name="mergeStrategy" /> specifies an invalid strategy.
        /// </exception>
        public LocalBSplineTrack CreateTrack(TrackMergeStrategy mergeStrategy)
        {
            // A new strategy object is built on every call, so repeated calls with different
            // strategies do not share state here.
            return GetStrategy(mergeStrategy, this).GetLocalBSplineTrack();
        }

        /// <summary>
        /// Each strategy receives this merge and can read its preceding and following segments,
        /// settings and connection quality.
        /// </summary>
        private static TrackMergerImpl GetStrategy(TrackMergeStrategy strategyType, LocalTrackMerge localTrackMerge)
        {
            switch (strategyType)
            {
                case TrackMergeStrategy.StandardSymmetric:
                    return new StandardSymmetricTrackMerger(localTrackMerge);
                case TrackMergeStrategy.PreferLeftTrack:
                    return new PreferLeftTrackMerger(localTrackMerge);
                case TrackMergeStrategy.PreferRightTrack:
                    return new PreferRightTrackMerger(localTrackMerge);
                default:
                    throw new ArgumentOutOfRangeException(nameof(strategyType), strategyType, null);
            }
        }

        /// <summary>
        /// Left and right here mean the order along the joined track, not the master and slave
        /// roles.
        /// </summary>
        internal TrackSegment GetPrecedingSegment()
        {
            return !IsSlaveAppended ? _slave : _master;
        }

        /// <summary>
        /// This is always the segment that GetPrecedingSegment does not return.
        /// </summary>
        internal TrackSegment GetFollowingSegment()
        {
            return !IsSlaveAppended ? _master : _slave;
        }
    }
}
