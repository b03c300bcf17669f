/*
 * Adds a fixed, validated height offset to the reference line elevation, scaled by the cosine of
 * the cant angle. This runs after the precamber and height-offset corrections of the base chain,
 * and a clone taken before this offset is kept for InitialTrafoResult.
 */
using System;
using System.Globalization;
using TortaDex;
using Brimeto.Rw.Core.Track.Metadata.Generic.HeightOffset;
using Brimeto.Rw.JalneLin;
using Brimeto.Rw.JalneLin.Interfaces;

internal class FinlandRailAlignment : HeightOffsetAlignment
{
    private readonly double heightOffset;

    private TrafoResult initialResult;

    public double FinlandRailHeightOffset => heightOffset;

    public override TrafoResult InitialTrafoResult => initialResult;

    public FinlandRailAlignment(JalneLin.AlignmentFiles afs, AlignmentSettings aligSet, System.Collections.Generic.List<IPrecamberRecord> precamb, TrackHeightOffsetMetadata heightOffsetMetadata)
        : base(afs, aligSet, precamb, heightOffsetMetadata)
    {
        double finnlandRailHeightOffset = aligSet.FinnlandRailHeightOffset;
        // NaN and infinite offsets are rejected here, so they never reach Align2Cart. Any finite
        // value, including zero or a negative value, is accepted.
        if (double.IsNaN(finnlandRailHeightOffset) || double.IsInfinity(finnlandRailHeightOffset))
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.GetString(23219), finnlandRailHeightOffset, finnlandRailHeightOffset.ToString(CultureInfo.InvariantCulture));
        }
        heightOffset = finnlandRailHeightOffset;
    }

    public override TrafoResult Align2Cart(double horPosEast, double horPosNorth, double level, double geoidHeight, double vehicleHeight)
    {
        TrafoResult result = base.Align2Cart(horPosEast, horPosNorth, level, geoidHeight, vehicleHeight);
        initialResult = result.Clone();
        if (!double.IsNaN(result.RefCant))
        {
            // Only a NaN cant skips the correction. With zero cant the cosine is 1, so an offset
            // of 0.2 raises the elevation by exactly 0.2.
            double cantAngle = Math.Asin(result.RefCant / vehicleHeight);
            double elevationOffset = heightOffset * Math.Cos(cantAngle);
            result.RefLinePoint.Elevation += elevationOffset;
        }
        return result;
    }
}
