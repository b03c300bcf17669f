using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Brimeto.Rw.Core.VectorMath;
using Angle = Brimeto.Rw.Core.Units.Angle;

namespace Brimeto.Rw.Core.Track.Merge
{
    /// <summary>Represents the quality of connection of two merged track segments.</summary>
    public sealed class TrackMergeConnectionQuality
    {
        /// <summary>
        ///   Maximum allowed tangential angular deviation (20 deg) to perform a successful track
        ///   segment connection merge.
        /// </summary>
        public const double AngularTolerance = 0.3490658503988659;

        /// <summary>
        ///   Dot product corresponding to the maximum allowed tangential angular deviation.
        /// </summary>
        public static readonly double AngularDotProductThreshold = Math.Cos(AngularTolerance);

        /// <summary>
        /// Ids and reversal flags are copied at construction. Later changes to a segment's
        /// IsSegmentReversed do not alter a created quality.
        /// </summary>
        private readonly string _leftId, _rightId;
        private readonly bool _isLeftReversed, _isRightReversed;
        private readonly double _signedDistance;
        private readonly Vector3D _leftMergeTangent, _rightMergeTangent;
        private readonly CoordinateOffset _offset;
        private readonly double _meanSquaredLocationError;


        /// <summary>
        ///   Gets the best possible connection quality for the specified track segments pair.
        /// </summary>
        /// <param name="master">The master track segment.</param>
        /// <param name="slave">The slave track segment.</param>
        /// <returns>
        ///   The best possible tracak segment connection quality, or <see langword="null" /> if
        ///   none are feasible.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///   <para>
        ///     The <paramref name="master" /> and/or <paramref name="slave" /> parameters are
        ///     <see langword="null" />.
        ///   </para>
        /// </exception>
        /// <exception cref="ArgumentException">
        ///   <para>
        ///     The vertical curvature radii of the two tracks, as well as those of the best
        ///     possible connection quality, are not all equal.
        ///   </para>
        ///   <para>- or -</para>
        ///   <para>The track Ids of the two tracks are the same.</para>
        /// </exception>
        public static TrackMergeConnectionQuality GetBestPossibleConnectionOrNull(TrackSegment master, TrackSegment slave)
        {
            if (master == null)
                throw new ArgumentNullException(nameof(master));
            if (slave == null)
                throw new ArgumentNullException(nameof(slave));

            // The gauge and cant base must match before distances and offsets between the two
            // tracks can be compared.
            if (!master.ReferenceGauge.Equals(slave.ReferenceGauge) || !master.CantBase.Equals(slave.CantBase))
                throw new ArgumentException(Resources.TrackVerticalArceRadiusMismatchMerge);

            if (master.Id.Equals(slave.Id))
                throw new ArgumentException(Resources.TrackMergeSameId);

            // The four candidates are ranked by mean squared location error. OrderBy is stable, so
            // on a tie the earlier candidate wins, and master-then-slave forward comes first.
            var query = from TrackMergeConnectionQuality connectionQuality in GetPossibleConnectionQualities(master, slave)
                        orderby connectionQuality.MeanSquaredLocationError ascending
                        select connectionQuality;
            
            // Ordering enumerates every candidate, which leaves slave.IsSegmentReversed set to
            // true. The following assignment restores the orientation of the winning candidate.
            TrackMergeConnectionQuality bestConnectionQuality = query.FirstOrDefault();

            // no feasible connection
            if (bestConnectionQuality == null)
                return null;

            // check if the slave track has to be reversed to comply with the merge
            slave.IsSegmentReversed = bestConnectionQuality.LeftId == slave.Id
                ? bestConnectionQuality.IsLeftSegmentReversed
                : bestConnectionQuality.IsRightSegmentReversed;

            return bestConnectionQuality;
        }

        /// <summary>
        /// This is a lazy iterator. Each IsSegmentReversed assignment must happen before its two
        /// TryCreateConnection calls, because each constructor reads the flag at the moment it
        /// runs. Only the slave is ever reversed.
        /// </summary>
        private static IEnumerable<TrackMergeConnectionQuality> GetPossibleConnectionQualities(TrackSegment master, TrackSegment slave)
        {
            // check forward first
            slave.IsSegmentReversed = false;
            if (TryCreateConnection(master, slave, out TrackMergeConnectionQuality qualityMasterSlave))
                yield return qualityMasterSlave;
            if (TryCreateConnection(slave, master, out TrackMergeConnectionQuality qualitySlaveMaster))
                yield return qualitySlaveMaster;

            // same thing for reversed track options
            slave.IsSegmentReversed = true;
            if (TryCreateConnection(master, slave, out TrackMergeConnectionQuality qualityMasterSlaveReversed))
                yield return qualityMasterSlaveReversed;
            if (TryCreateConnection(slave, master, out TrackMergeConnectionQuality qualitySlaveMasterReversed))
                yield return qualitySlaveMasterReversed;
        }

        /// <summary>
        /// Left is the segment whose end plane meets the start plane of right. Both planes already
        /// reflect each segment's current reversal flag.
        /// </summary>
        internal static bool TryCreateConnection(TrackSegment left, TrackSegment right, out TrackMergeConnectionQuality connectionQuality)
        {
            if (left == null || right == null)
                throw new ArgumentNullException();

            // check if both plane normals point in a similar direction, if not quit early as this would guarantee a large lateral offset.
            Vector3D normalVectorA = left.EndPlane.NormalVector, normalVectorB = right.StartPlane.NormalVector;
            // The threshold is cos(20°), about 0.94. Normals more than 20° apart are rejected
            // before any projection is done.
            bool arePlaneNormalsOfSimilarDirection = Vector3D.DotProductNormalized(normalVectorA, normalVectorB) > AngularDotProductThreshold;
            if (!arePlaneNormalsOfSimilarDirection)
            {
                connectionQuality = null;
                return false;
            }
            connectionQuality = new TrackMergeConnectionQuality(left, right);
            return true;
        }


        /// <summary>
        /// A negative gap means the segments overlap.
        /// </summary>
        private TrackMergeConnectionQuality(TrackSegment left, TrackSegment right)
        {
            _leftId = left.Id;
            _rightId = right.Id;
            _isLeftReversed = left.IsSegmentReversed;
            _isRightReversed = right.IsSegmentReversed;
            // The signed distance is negative when the segments overlap and positive when they
            // leave a gap.
            _signedDistance = left.GetDominantGap(right);

            // Both segments are projected from the same junction point, so their tangents and
            // centres are compared at one location.
            Point3D midPoint = left.GetJunctionPoint(right);

            var leftProjection = left.UnmodifiedTrack.LocalTrackProjection;
            var rightProjection = right.UnmodifiedTrack.LocalTrackProjection;

            var projAtLeftResult = leftProjection.Project(midPoint, true);
            var projAtRightResult = rightProjection.Project(midPoint, true);

            // compare the detected tangential directions            
            _leftMergeTangent = left.IsSegmentReversed ? -projAtLeftResult.DirectionForward : +projAtLeftResult.DirectionForward;
            // A reversed segment's tangent is negated so that both tangents point along the
            // direction of travel of the joined track.
            _rightMergeTangent = right.IsSegmentReversed ? -projAtRightResult.DirectionForward : +projAtRightResult.DirectionForward;

            // measure the offset of the right track center relative to the left track
            var projiAtLeftResult = leftProjection.Project(projAtRightResult.TrackCenter, true);
            // The right track's centre is projected onto the left track. The resulting lateral and
            // height offsets are therefore expressed in the left track's frame.
            _offset = projiAtLeftResult.MeasureOffsetToCenter(true, true);

            double squaredLocationError = _signedDistance * _signedDistance
                                          + _offset.Lateral * _offset.Lateral
                                          + _offset.Height * _offset.Height;
            // Example: a gap of 0.3, a lateral offset of 0.004 and a height offset of 0.002 give
            // (0.09 + 0.000016 + 0.000004) / 3, which is about 0.030007.
            _meanSquaredLocationError = squaredLocationError / 3.0; // normalize in [m^2], as is the variance
        }

        /// <summary>
        ///   Gets the Id of the tracl segment whose left end is merged with the right end of the
        ///   second segment.
        /// </summary>
        /// <value>The track segment left side Id.</value>
        public string LeftId => _leftId;

        /// <summary>
        ///   Gets the Id of the tracl segment whose right end is merged with the left end of the
        ///   first segment.
        /// </summary>
        /// <value>The track segment right side Id.</value>
        public string RightId => _rightId;

        /// <summary>
        ///   Gets a value determining whether the left track would be reversed (the slave track if
        ///   it was appended to the left; the master track otherwise).
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if the left track would be reversed (the slave track if it
        ///   was appended to the left; the master track otherwise). Otherwise,
        ///   <see langword="false" />.
        /// </value>
        public bool IsLeftSegmentReversed => _isLeftReversed;

        /// <summary>
        ///   Gets a value determining whether the right track would be reversed (the slave track if
        ///   it was appended to the right; the master track otherwise).
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if the right track would be reversed (the slave track if it
        ///   was appended to the right; the master track otherwise). Otherwise,
        ///   <see langword="false" />.
        /// </value>
        public bool IsRightSegmentReversed => _isRightReversed;

        /// <summary>
        ///   Gets the signed track distance to be used when constructing geometric cost functions
        ///   for evaluating the quality of merge.
        /// </summary>
        /// <value>The signed track distance.</value>
        public double SignedDistance => _signedDistance;

        /// <summary>
        ///   Gets the merge tangent vector of the <see cref="LeftId" /> track segment.
        /// </summary>
        /// <value>The merge tangent vector of the left track segment.</value>
        public Vector3D LeftMergeTangent => _leftMergeTangent;

        /// <summary>
        ///   Gets the merge tangent vector of the <see cref="RightId" /> track segment.
        /// </summary>
        /// <value>The merge tangent vector of the right track segment.</value>
        public Vector3D RightMergeTangent => _rightMergeTangent;

        /// <summary>
        ///   Gets the offset correction that should be applied as lateral and height corrections
        ///   to align with the two track segements in order to align them.
        /// </summary>
        /// <value>The 2D offset of an equivalent centerpoint of both segments.</value>
        public CoordinateOffset Offset => _offset;

        /// <summary>
        ///   Gets the angle delta between the tangent vector of both segments in their merging
        ///   interval.
        /// </summary>
        /// <value>The angle delta between merging tangents in radians.</value>
        public double DeltaTangentAngle => Vector3D.Angle(LeftMergeTangent, RightMergeTangent);

        /// <summary>
        ///   Gets the mean squared location error.
        /// </summary>
        /// <value>The mean squared location error.</value>
        public double MeanSquaredLocationError => _meanSquaredLocationError;

        /// <summary>
        ///   Determines whether the track segment merge would promise to successfully an
        ///   gap/overlap operation producing a smooth and accurate enough track.
        /// </summary>
        /// <param name="settings">The settings against which the tests will be performed.</param>
        /// <returns>
        ///   <see langword="true" /> if the track segment merge operation would produce a valid
        ///   gap/overlap track, or <see langword="false" /> otherwise.
        /// </returns>
        public bool IsValid(TrackMergeSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            // try to reject too far-apart or intersecting track segments
            bool isOverlapping = SignedDistance <= 0;
            // A distance of exactly zero counts as an overlap and is checked against
            // MaximumOverlap.
            if (isOverlapping)
            {
                if (-SignedDistance > settings.MaximumOverlap)
                    return false;
            }
            else if (SignedDistance > settings.MaximumGap)
                return false;

            // reject if the angulars tangent angle is too disparate
            double deltaTangentAngle = DeltaTangentAngle;
            // The angle limit grows with the gap and stays fixed for an overlap. See
            // GetMaxDeltaTangentAngle.
            double maxAngleDelta = settings.GetMaxDeltaTangentAngle(SignedDistance);
            if (deltaTangentAngle > maxAngleDelta)
                return false;

            // if the Y'X difference vertical and lateral offsets are no too far apart
            double maxOffsetDelta = settings.GetMaxDqDhThreshold(SignedDistance, deltaTangentAngle);
            // The same limit applies to both the lateral and the height offset, each checked
            // separately by its absolute value.
            if (Math.Abs(Offset.Lateral) > maxOffsetDelta)
                return false;
            if (Math.Abs(Offset.Height) > maxOffsetDelta)
                return false;

            // if we don't fail to reject any setting, then we can perform the merge
            return true;
        }

        /// <summary>
        ///   Gets the connection string between two track segments, in which each segment is
        ///   drawn with a left arrow ⯇ in front of its Id if it is reversed, or with a right
        ///   arrow ⯈ after its Id otherwise.
        /// </summary>
        /// <returns>The string representing the track segment connection.</returns>
        public string ToConnectionString()
        {
            // An example of the output is "──A─⯈  ⯇─B──" for a forward segment A followed by a
            // reversed segment B.
            var sb = new StringBuilder();
            if (IsLeftSegmentReversed)
                sb.Append('⯇').Append('─').Append(LeftId).Append('─').Append('─');
            else
                sb.Append('─').Append('─').Append(LeftId).Append('─').Append('⯈');

            sb.Append(' ').Append(' ');

            if (IsRightSegmentReversed)
                sb.Append('⯇').Append('─').Append(RightId).Append('─').Append('─');
            else
                sb.Append('─').Append('─').Append(RightId).Append('─').Append('⯈');

            return sb.ToString();
        }

        /// <summary>Returns a string representing the track merge result.</summary>
        /// <returns>The string representing the track merge result.</returns>
        public override string ToString()
        {
            // The gap, lateral and height offsets are printed in track units, and the tangent
            // angle is converted from radians to degrees.
            return string.Format(
                CultureInfo.InvariantCulture,
                "Δ = [{0,2:F2}, {1,4:F2}, {2,4:F2}], θ = {3:F2}° | {4}",
                SignedDistance,
                Offset.Lateral,
                Offset.Height,
                DeltaTangentAngle * 180 / Math.PI,
                ToConnectionString());
        }
    }
}
