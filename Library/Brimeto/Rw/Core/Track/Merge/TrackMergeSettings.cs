using System;
using Brimeto.Rw.Core.Units;

namespace Brimeto.Rw.Core.Track.Merge
{
    /// <summary>
    ///   Configures the process of detecting the merging interval between two track segements.
    /// </summary>
    public sealed class TrackMergeSettings
    {
        /// <summary>
        /// No setter validates its value. Negative limits make every candidate fail the matching
        /// check in IsValid.
        /// </summary>
        private double _maximumOverlap, _maximumGap, _maximumLateralHeightOffset, _overlapMaxDeltaTangentAngle, _gapMaxDeltaTangentAnglePerMeter, _gapSmoothingDistance;

        /// <summary>Initializes a new <see cref="TrackMergeSettings" /> instance.</summary>
        public TrackMergeSettings()
        {
            // The defaults allow an overlap of 10 and a gap of 5. They allow an offset of 0.005,
            // 2° of tangent deviation when overlapping, and 6° per 14 units of gap.
            MaximumOverlap = 10;
            MaximumGap = 5;
            MaximumLateralHeightOffset = 0.005;
            OverlapMaxDeltaTangentAngle = Angle.FromDeg(2).Rad;
            GapMaxDeltaTangentAnglePerMeter = Angle.FromDeg(6).Rad / 14;
            GapSmoothingDistance = 1.0;
        }

        /// <summary>Gets or sets the maximum overlap in station.</summary>
        /// <value>The track overlap, in meters, or a non-negative signed distance.</value>
        /// <remarks>
        ///   <para>
        ///     This settings defines the maximum overlap for which a gap/overlap operation in
        ///     which the two tracks are highly associated (<see cref="OverlapMaxDeltaTangentAngle" />)
        ///     is allowed to operate. Squared joint (and disassociated) arrangements are not
        ///     compatible with this setting, and will be rejected if the distance criterion is
        ///     not met.
        ///   </para>
        /// </remarks>
        public double MaximumOverlap
        {
            get => _maximumOverlap;
            set => _maximumOverlap = value;
        }

        /// <summary>Gets or sets the maximum gap in station.</summary>
        /// <value>The track gap, in meters, or a non-negative signed distance.</value>
        /// <remarks>
        ///   <para>
        ///     This settings defines the maximum gap for which a gap/overlap operation is allowed
        ///     to operate. Squared joint (and disassociated) arrangements are not compatible with
        ///     this setting, and will be rejected if the distance criterion is not met.
        ///   </para>
        /// </remarks>
        public double MaximumGap
        {
            get => _maximumGap;
            set => _maximumGap = value;
        }

        /// <summary>
        ///   Gets or sets the maximum allowed lateral and height offset between the two tracks
        ///   prior to the merge process, in meters.
        /// </summary>
        /// <value>The maximum lateral and height offset.</value>
        /// <remarks>
        ///   <para>
        ///     This settings is taken into account in association with the tangent angle difference.
        ///   </para>
        /// </remarks>
        public double MaximumLateralHeightOffset
        {
            get => _maximumLateralHeightOffset;
            set => _maximumLateralHeightOffset = value;
        }

        /// <summary>
        ///   Gets or sets the maximum tangent angle difference allowed when both tracks are overlapping.
        /// </summary>
        /// <value>The maximum tangent angle if both tracks are overlapping.</value>
        public double OverlapMaxDeltaTangentAngle
        {
            get => _overlapMaxDeltaTangentAngle;
            set => _overlapMaxDeltaTangentAngle = value;
        }

        /// <summary>
        ///   Gets or sets the maximum tangent angle difference allowed when a gap occurs between
        ///   two track segments.
        /// </summary>
        /// <value>The maximum tangent angle if a gap occurs between both tracks.</value>
        /// <remarks>
        ///   <para>
        ///     The effective maximum tangent angle if a gap occurs is given by the maximum of
        ///     <see cref="OverlapMaxDeltaTangentAngle" />, and this value scaled with the track gap
        ///     distance.
        ///   </para>
        /// </remarks>
        public double GapMaxDeltaTangentAnglePerMeter
        {
            get => _gapMaxDeltaTangentAnglePerMeter;
            set => _gapMaxDeltaTangentAnglePerMeter = value;
        }

        /// <summary>
        ///   Gets or sets the maximum track gap distance allow for smoothing, in meters.
        /// </summary>
        /// <value>The smoothing distance.</value>
        /// <remarks>
        ///   <para>
        ///     The actual smoothing distance may be shorter than this value, as determined by the
        ///     track segments geometry.
        ///   </para>
        /// </remarks>
        public double GapSmoothingDistance
        {
            get => _gapSmoothingDistance;
            set => _gapSmoothingDistance = value;
        }

        /// <summary>
        ///   Gets the maximum tangent angle allowed as a function of the signed track distance
        ///   (gap or overlap).
        /// </summary>
        /// <param name="signedTrackDistance">The signed distance.</param>
        /// <returns>The maximum tangent angle for the specified overlap/gap.</returns>
        public double GetMaxDeltaTangentAngle(double signedTrackDistance)
        {
            // Zero distance counts as an overlap, matching the rule in IsValid.
            if (signedTrackDistance <= 0)
                return OverlapMaxDeltaTangentAngle;

            // Example: a gap of 5 gives 6°/14 × 5, about 2.14°, which is above 2°. A gap of 3
            // gives about 1.29°, so the 2° floor applies.
            double deltaTangentAngleGap = GapMaxDeltaTangentAnglePerMeter * signedTrackDistance;
            return Math.Max(OverlapMaxDeltaTangentAngle, deltaTangentAngleGap);
        }

        /// <summary>
        ///   Gets the Delta Q/Delta H threshold as a function of the signed track distance and the angular delta.
        /// </summary>
        /// <param name="signedTrackDistance">The signed distance.</param>
        /// <param name="deltaTangentAngle">The angular difference between tangent vectors.</param>
        /// <returns>The Delta Q/Delta H Y'X threshold.</returns>
        /// <remarks>
        ///   <para>
        ///     Larger track gaps allow for larger tangent angle differences between the two track
        ///     segments.
        ///   </para>
        /// </remarks>
        public double GetMaxDqDhThreshold(double signedTrackDistance, double deltaTangentAngle)
        {
            // Overlaps get the plain offset limit, with no allowance for the tangent angle.
            if (signedTrackDistance <= 0)
                return MaximumLateralHeightOffset;

            // This guard avoids dividing by a near-zero angle. In that limit the extra allowance
            // tends to zero anyway.
            if (deltaTangentAngle <= 1e-10)
                return MaximumLateralHeightOffset;

            // Example: a gap of 2 and an angle of 0.02 rad give (1 − cos 0.02) × 2 / 0.02, about
            // 0.02, plus 0.005, for a total of about 0.025.
            double timesCosineAngle = 1 - Math.Cos(deltaTangentAngle);
            var timesExtraGap = signedTrackDistance / deltaTangentAngle;
            double dqdhThreshold = MaximumLateralHeightOffset + timesCosineAngle * timesExtraGap;
            return dqdhThreshold;
        }

        /// <summary>Gets the default merging settings object.</summary>
        /// <value>The default merging settings object.</value>
        public static readonly TrackMergeSettings Default = new TrackMergeSettings();
    }
}
