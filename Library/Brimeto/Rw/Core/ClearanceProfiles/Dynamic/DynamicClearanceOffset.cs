using System;
using System.Globalization;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic
{
    /// <summary>
    /// Clearance offsets in meters at one chainage, with none negative.
    /// </summary>
    public readonly struct DynamicClearanceOffset
    {
        /// <summary>
        ///     The chainage to which these offsets are applied.
        /// </summary>
        public readonly double LocalChainage;

        /// <summary>
        ///     Offset on the left hand side of the centered local center line in meters.
        /// </summary>
        public readonly double Left;

        /// <summary>
        ///     Offset on the right hand side of the centered local center line in meters.
        /// </summary>
        public readonly double Right;

        /// <summary>
        ///     Offset above the top of the center line in meters.
        /// </summary>
        public readonly double Top;

        /// <summary>
        ///     Offset below the bottom of the center line in meters.
        /// </summary>
        public readonly double Bottom;

        /// <summary>
        /// A negative offset throws. NaN passes these checks because NaN &lt; 0 is false.
        /// </summary>
        public DynamicClearanceOffset(double localChainage, double left, double right, double top, double bottom)
        {
            if(left < 0) throw new ArgumentOutOfRangeException(nameof(left), $"Value of {nameof(left)} must not be negative: {left}");
            if(right < 0) throw new ArgumentOutOfRangeException(nameof(right), $"Value of {nameof(right)} must not be negative: {right}");
            if(top < 0) throw new ArgumentOutOfRangeException(nameof(top), $"Value of {nameof(top)} must not be negative: {top}");
            if(bottom < 0) throw new ArgumentOutOfRangeException(nameof(bottom), $"Value of {nameof(bottom)} must not be negative: {bottom}");

            LocalChainage = localChainage;
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        /// <summary>
        /// Offsets are printed in millimetres with the invariant culture, so a Left of 0.0125 m
        /// shows as "l = 12.5mm". The chainage is printed as it is.
        /// </summary>
        public override string ToString()
        {
            return string.Format(NumberFormatInfo.InvariantInfo, "[ s = {0}, l = {1:F1}mm, r = {2:F1}mm, t= {3:F1}mm, b = {4:F1}mm ]",
                LocalChainage, Left * 1000, Right * 1000, Top * 1000, Bottom * 1000);
        }
    }
}
