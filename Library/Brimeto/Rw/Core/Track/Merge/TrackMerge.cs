using System;
using System.Linq;
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Metadata;
using Brimeto.Rw.Core.Track.Metadata.ChainageData;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.Core.VectorMath;
using ChainageLine = Brimeto.Rw.Core.Track.Chainage.ChainageLine;

namespace Brimeto.Rw.Core.Track.Merge
{
    /// <summary>Merges the two track segments into a new track segment.</summary>
    public sealed class TrackMerge
    {
        /// <summary>
        /// All geometry and validation lives in the local merge. This class adds chainage and
        /// metadata on top of it.
        /// </summary>
        private readonly LocalTrackMerge _localTrackMerge;

        /// <summary>Tries to create a track merge using the specified parameters.</summary>
        /// <param name="master">The master track.</param>
        /// <param name="slave">The slave track.</param>
        /// <param name="settings">The settings for the merge process.</param>
        /// <param name="result">The track merge, or <see langword="null" /> if the operation fails.</param>
        /// <returns>
        ///   <see langword="true" /> if the track merge could be created; otherwise
        ///   <see langword="false" />.
        /// </returns>
        public static bool TryCreate(TrackSegment master, TrackSegment slave, TrackMergeSettings settings, out TrackMerge result)
        {
            // Any rejection from the local merge, including invalid settings or an unfit geometry,
            // becomes a plain false here.
            if (LocalTrackMerge.TryCreate(master, slave, settings, out LocalTrackMerge trackMerge))
            {
                result = new TrackMerge(trackMerge);
                return true;
            }
            else
            {
                result = null;
                return false;
            }
        }

        private TrackMerge(LocalTrackMerge localTrackMerge)
        {
            _localTrackMerge = localTrackMerge ?? throw new ArgumentNullException(nameof(localTrackMerge));
        }

        /// <summary>Gets the local track merge object.</summary>
        /// <value>The local track merge object.</value>
        public LocalTrackMerge LocalTrackMerge => _localTrackMerge;

        /// <summary>Gets the master track segment.</summary>
        /// <value>The master track segment.</value>
        public TrackSegment Master => LocalTrackMerge.Master;

        /// <summary>Gets the slave track segment.</summary>
        /// <value>The slave track segment.</value>
        public TrackSegment Slave => LocalTrackMerge.Slave;

        /// <summary>Gets the settings for the merge process.</summary>
        /// <value>The settings for the merge process.</value>
        public TrackMergeSettings Settings => LocalTrackMerge.Settings;

        /// <summary>
        ///   Gets a value determining whether the two segments belong to a design dataset, or
        ///   <see langword="false" /> if they belong to a survey dataset.
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if the two segments belong to a design dataset; otherwise,
        ///   <see langword="false" /> if they belong to a survey dataset.
        /// </value>
        public bool IsDesignData => LocalTrackMerge.IsDesignData;

        /// <summary>
        ///   Gets a value determining whether none of the two segments have been reversed by,
        ///   e.g., preceding backwards merge operations.
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if none of the two segments have been reversed; otherwise
        ///   <see langword="false" />.
        /// </value>
        public bool IsNoneReversed => LocalTrackMerge.IsNoneReversed;

        /// <summary>
        ///   Creates a track merge object using the specified parameters.
        /// </summary>
        /// <param name="strategy">The strategy to be applied in the merge operation.</param>
        /// <returns>The resulting merged track.</returns>
        public BSplineTrack CreateTrack(TrackMergeStrategy strategy)
        {
            LocalBSplineTrack localTrack = LocalTrackMerge.CreateTrack(strategy);

            // When both segments carry an equal chainage line, the master's line is copied
            // unchanged. Otherwise a new line is rebuilt from the merged spline.
            ChainageLine chainageLine = IsChainageRedundant()
                ? Master.UnmodifiedTrack.ChainageLine.Copy()
                : GetChainageLine(localTrack);

            // Survey data carries no metadata into the merged track. Only design data goes on to
            // the metadata merge.
            if (!IsDesignData)
                return new BSplineTrack(localTrack, chainageLine);

            // This may still return empty metadata when the stations of the segments do not line
            // up with the merged track.
            TrackMetadata metadata = GetMetadata(localTrack);
            return new BSplineTrack(localTrack, chainageLine, metadata);
        }

        /// <summary>
        ///   Obtains information generated as part of the merge process, and only valid for the
        ///   resulting merged track.
        /// </summary>
        /// <param name="mergedTrack">The merged track.</param>
        /// <param name="strategy">
        ///   The strategy to be applied in the merge operation.
        /// </param>
        /// <returns>
        ///   A configured <see cref="ITrackInfo" /> object, or <see langword="null" /> if the
        ///   operation fails.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///   <paramref name="mergedTrack" /> is <see langword="null" />.
        /// </exception>
        /// <remarks>
        ///   <para>This method is valid only for the <paramref name="mergedTrack" />.</para>
        /// </remarks>
        public ITrackInfo GetMergeInfo(BSplineTrack mergedTrack, TrackMergeStrategy strategy)
        {
            if (mergedTrack == null)
                throw new ArgumentNullException(nameof(mergedTrack));

            // The merge point depends on the strategy, so the strategy passed here must match the
            // one used for CreateTrack.
            Point3D mergePoint = GetMergePoint(strategy);

            // The merge point is projected onto the merged track. A failed projection gives null
            // rather than an exception.
            return mergedTrack.TryProject(true, mergePoint, true, out ITrackProjectionResult projectionResult)
                ? projectionResult
                : null;
        }

        /// <summary>
        /// With the symmetric strategy the junction lies between the two ends. The preferring
        /// strategies keep the preferred segment intact, so the merge point is that segment's own
        /// end or start.
        /// </summary>
        private Point3D GetMergePoint(TrackMergeStrategy strategy)
        {
            TrackSegment priorityLeftTrack = LocalTrackMerge.GetPrecedingSegment();
            TrackSegment priorityRightTrack = LocalTrackMerge.GetFollowingSegment();

            switch (strategy)
            {
                case TrackMergeStrategy.StandardSymmetric:
                    return priorityLeftTrack.GetJunctionPoint(priorityRightTrack);
                case TrackMergeStrategy.PreferLeftTrack:
                    return priorityLeftTrack.EndPlane.Point;
                case TrackMergeStrategy.PreferRightTrack:
                    return priorityRightTrack.StartPlane.Point;
                default:
                    throw new ArgumentOutOfRangeException(nameof(strategy), strategy, null);
            }
        }

        private bool IsChainageRedundant()
        {
            ChainageLine chainageLine1 = Master.UnmodifiedTrack.ChainageLine, chainageLine2 = Slave.UnmodifiedTrack.ChainageLine;
            return chainageLine1.Equals(chainageLine2);
        }

        private TrackMetadata GetMetadata(LocalBSplineTrack mergedTrack)
        {
            // Station ranges of reversed segments do not match their stored metadata, so no
            // metadata is carried over for them.
            if (!IsNoneReversed)
                return TrackMetadata.Empty;

            BSplineTrack left = LocalTrackMerge.GetPrecedingSegment().UnmodifiedTrack, right = LocalTrackMerge.GetFollowingSegment().UnmodifiedTrack;
            // Metadata is kept only when the merged track spans exactly from the left begin
            // station to the right end station, within 0.001. Otherwise stored items could fall
            // outside the new range.
            if (Math.Abs(left.LocalBeginStation - mergedTrack.LocalBeginStation) > 0.001 || Math.Abs(right.LocalEndStation - mergedTrack.LocalEndStation) > 0.001)
                return TrackMetadata.Empty;

            TrackMetadata leftMeta = left.Metadata, rightMeta = right.Metadata;

            // Union removes items that compare equal, so an item present on both segments appears
            // once.
            var chainageData = leftMeta.ChainageItems.Union(rightMeta.ChainageItems).OfType<ChainageMetadataItemBase>();
            var intervalData = leftMeta.IntervalItems.Union(rightMeta.IntervalItems).OfType<IntervalMetadataItemBase>();
            var genericData = leftMeta.GenericItems.Union(rightMeta.GenericItems);

            return new TrackMetadata(chainageData, intervalData, genericData);
        }

        /// <summary>
        /// The chainage line passes through the spline's data points. The end station is the begin
        /// station plus the 2D length, so a begin of 100 and a length of 250 give an end of 350.
        /// </summary>
        private static ChainageLine GetChainageLine(LocalBSplineTrack mergedTrack)
        {
            BSpline spline = mergedTrack.ReferenceSpline;

            int numDataPoints = spline.NumDataPoints;

            var mergedVertices = new System.Collections.Generic.List<Point3D>(numDataPoints);
            for (int i = 0; i < numDataPoints; i++)
                mergedVertices.Add(spline.EvaluateAtIndex(i));

            double beginStation = mergedTrack.LocalBeginStation;
            double endStation = beginStation + spline.Length2D();

            return new ChainageLine(mergedVertices, beginStation, endStation);
        }
    }
}
