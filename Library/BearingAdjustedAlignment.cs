using System;
using Brimeto.Rw.Core.Track.Metadata.Generic.HeightOffset;
using Brimeto.Rw.JalneLin;
using TortaDex;

/// <summary>
/// Shifts the reference line point sideways, perpendicular to the bearing at the station, by 1.6
/// times the sine of the cant angle.
/// </summary>
internal class BearingAdjustedAlignment : HeightOffsetAlignment
{
    private TrafoResult initialResult;

    public BearingAdjustedAlignment()
    {
    }

    public BearingAdjustedAlignment(bool horOutsideStn, bool up, bool stationOnParallelRefAlign, bool indirectCant, bool stationOnAlign, bool hGFailFlag, string hFile, string cFile, string vFile, string cantFile, string gExtFile, VerticalCurveType es, double alignOffsetTolerance, System.Collections.Generic.List<Brimeto.Rw.JalneLin.Interfaces.IPrecamberRecord> precamberList, TrackHeightOffsetMetadata heightOffsetMetadata)
        : base(horOutsideStn, up, stationOnParallelRefAlign, indirectCant, stationOnAlign, hGFailFlag, hFile, cFile, vFile, cantFile, gExtFile, es, alignOffsetTolerance, precamberList, heightOffsetMetadata)
    {
    }

    public override TrafoResult Align2Cart(double horPosEast, double horPosNorth, double level, double geoidHeight, double vehicleHeight)
    {
        TrafoResult result = base.Align2Cart(horPosEast, horPosNorth, level, geoidHeight, vehicleHeight);
        initialResult = result.Clone();
        // Only positive cant above 1E-05 triggers the shift; NaN, zero and negative cant leave the
        // point as it is.
        if (!double.IsNaN(result.RefCant) && result.RefCant > 1E-05)
        {
            double num = Math.Asin(result.RefCant / vehicleHeight);
            double num2 = Bearing(result.Station);
            // Cant 0.15 over vehicle height 1.5 gives sin 0.1, a shift of 0.16.
            double num3 = 1.6 * Math.Sin(num);
            // Bearing in gon turned to radians: 100 gon gives pi/2.
            double num4 = num2 * (System.Math.PI / 200.0);
            if (result.HeightRefLine == Direction.LEFT)
            {
                // Quarter turn toward the reference rail side, wrapped back into 0 to 2pi.
                num4 += 0.5 * System.Math.PI;
                if (num4 > 2.0 * System.Math.PI)
                {
                    num4 -= 2.0 * System.Math.PI;
                }
            }
            else
            {
                num4 -= 0.5 * System.Math.PI;
                if (num4 < 0.0)
                {
                    num4 += 2.0 * System.Math.PI;
                }
            }
            // East takes the sine and north the cosine because the bearing is measured from north.
            double num5 = num3 * Math.Sin(num4);
            double num6 = num3 * Math.Cos(num4);
            result.RefLinePoint.East += num5;
            result.RefLinePoint.North += num6;
        }

        return result;
    }

    public override TrafoResult Cart2Align(Measurement meas, Parameter param)
    {
        throw new NotSupportedException();
    }

    public override TrafoResult Cart2Align(Measurement meas, double quality, double relCL)
    {
        throw new NotSupportedException();
    }

    public override TrafoResult InitialTrafoResult => initialResult;
}
