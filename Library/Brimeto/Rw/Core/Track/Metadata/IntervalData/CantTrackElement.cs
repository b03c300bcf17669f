/*
 * Holds the cant values of one track interval: left and right cant at the interval's start and
 * end, plus a ramp type. The chainage bounds live in IntervalMetadataItemBase. The derived side
 * properties and the Is…Canted checks classify which rails carry cant. ToString uses those checks
 * to choose its format. Equality and hashing cover every stored value, and the reversal hook keeps
 * the values consistent when the base flips chainage direction.
 */
using System;
using System.Globalization;

namespace Brimeto.Rw.Core.Track.Metadata.IntervalData
{
    public sealed class CantTrackElement : IntervalMetadataItemBase, IEquatable<CantTrackElement>
    {
        public CantTrackElement(double localStartChainage, double localEndChainage, double startCantLeft,
            double startCantRight, CantTrackElementRampType rampType, double endCantLeft, double endCantRight)
            : base(localStartChainage, localEndChainage)
        {
            StartCantLeft = startCantLeft;
            StartCantRight = startCantRight;
            RampType = rampType;
            EndCantLeft = endCantLeft;
            EndCantRight = endCantRight;
        }

        public double StartCantLeft { get; private set; }
        public double StartCantRight { get; private set; }

        /// <summary>
        /// Two non-zero values count as Both, even when one is negative. Otherwise the larger value
        /// wins, so left 0 and right −0.02 gives Left.
        /// </summary>
        public CantSide StartCantedSide
        {
            get
            {
                if (!StartCantLeft.Equals(0d) && !StartCantRight.Equals(0d))
                    return CantSide.Both;
                if (StartCantLeft > StartCantRight)
                    return CantSide.Left;
                if (StartCantLeft < StartCantRight)
                    return CantSide.Right;
                return CantSide.None;
            }
        }

        public CantTrackElementRampType RampType { get; }

        public double EndCantLeft { get; private set; }
        public double EndCantRight { get; private set; }

        public CantSide EndCantedSide
        {
            get
            {
                if (!EndCantLeft.Equals(0d) && !EndCantRight.Equals(0d))
                    return CantSide.Both;
                if (EndCantLeft > EndCantRight)
                    return CantSide.Left;
                if (EndCantLeft < EndCantRight)
                    return CantSide.Right;
                return CantSide.None;
            }
        }

        /// <summary>
        /// These two ramp types always count as canted on both sides, whatever the stored values.
        /// For any other ramp type, a side is canted when its start or its end value is non-zero.
        /// </summary>
        public bool IsLeftSideCanted()
        {
            if ((RampType == CantTrackElementRampType.VFC_LinearAdjacentFixedRampBegin) ||
                (RampType == CantTrackElementRampType.VFC_ThirdOrderAdjacentFixedRampEnd))
                return true;

            if (StartCantLeft.Equals(0d)) return !EndCantLeft.Equals(0d);
            return true;
        }

        public bool IsRightSideCanted()
        {
            if ((RampType == CantTrackElementRampType.VFC_LinearAdjacentFixedRampBegin) ||
                (RampType == CantTrackElementRampType.VFC_ThirdOrderAdjacentFixedRampEnd))
                return true;

            if (StartCantRight.Equals(0d)) return !EndCantRight.Equals(0d);
            return true;
        }

        public bool IsCantedOnBothSides()
        {
            return IsLeftSideCanted() && IsRightSideCanted();
        }

        /// <summary>
        /// Compares the doubles exactly, with no tolerance, so values that differ only by rounding
        /// are not equal. The base class's own comparison must also pass.
        /// </summary>
        public bool Equals(CantTrackElement other)
        {
            if (other == null)
                return false;

            return base.Equals(other) && RampType == other.RampType &&
                   StartCantLeft.Equals(other.StartCantLeft) &&
                   StartCantRight.Equals(other.StartCantRight) &&
                   EndCantLeft.Equals(other.EndCantLeft) &&
                   EndCantRight.Equals(other.EndCantRight);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as CantTrackElement);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiply-and-xor steps wrap on overflow instead of throwing when
            // the build enables overflow checking.
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ StartCantLeft.GetHashCode();
                hashCode = (hashCode * 397) ^ StartCantRight.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)RampType;
                hashCode = (hashCode * 397) ^ EndCantLeft.GetHashCode();
                hashCode = (hashCode * 397) ^ EndCantRight.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString()
        {
            // When both sides are canted, each side shows start -> end in mm, with an arrow for
            // rising, falling or constant (~). Otherwise only the start side is described. Stored
            // values are multiplied by 1000 before being printed as mm.
            var cantDifference = IsCantedOnBothSides() ? string.Format(CultureInfo.InvariantCulture,
                "{0}{1:0.00} -> {2:0.00} mm, {3:0.00} -> {4:0.00} mm, {5}",
                StartCantLeft < EndCantLeft ? '↗' : StartCantLeft > EndCantLeft ? '↘' : '~',
                StartCantLeft * 1000, EndCantLeft * 1000, StartCantRight * 1000, EndCantRight * 1000,
                StartCantRight < EndCantRight ? '↗' : StartCantRight > EndCantRight ? '↘' : '~') : StartCantedSide switch
            {
                CantSide.None => "NoCant",
                CantSide.Left => string.Format(CultureInfo.InvariantCulture, "Left: {0:0.00} mm", StartCantLeft * 1000),
                CantSide.Right => string.Format(CultureInfo.InvariantCulture, "Right {0:0.00} mm", StartCantRight * 1000),
                _ => StartCantedSide.ToString()
            };

            return string.Format(CultureInfo.InvariantCulture,
                "[{0:0.0000} to {1:0.0000}]: RampType: {2}; Cant: {3}", LocalStartChainage, LocalEndChainage,
                RampType, cantDifference);
        }

        /// <summary>
        /// Reversing the chainage direction swaps start with end and also left with right, since a
        /// rail on the left becomes the rail on the right. The temporaries are needed because the
        /// start values are overwritten first. For example, start (L10, R0) and end (L20, R5)
        /// become start (L5, R20) and end (L0, R10).
        /// </summary>
        protected override void OnChainageDirectionReversed()
        {
            var startLeft = StartCantLeft;
            var startRight = StartCantRight;

            StartCantLeft = EndCantRight;
            StartCantRight = EndCantLeft;

            EndCantLeft = startRight;
            EndCantRight = startLeft;
        }

        protected internal override byte[] ToBytes()
        {
            return TrackMetadataSerializer.SerializeCantTrackElement(this);
        }

        /// <summary>
        /// Builds a new element from the current values, so a reversed element clones in its
        /// reversed state.
        /// </summary>
        internal override IntervalMetadataItemBase Clone()
        {
            return new CantTrackElement(LocalStartChainage, LocalEndChainage, StartCantLeft, StartCantRight, RampType,
                EndCantLeft, EndCantRight);
        }
    }
}
