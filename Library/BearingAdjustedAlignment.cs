/*
 * Extends the height-offset alignment by shifting the reference line point sideways when the
 * reference cant is positive. Align2Cart first runs the full base chain, which applies precamber
 * and then the height offset. It keeps a clone of that result for InitialTrafoResult. It then
 * moves the point horizontally, at a quarter turn from the bearing at the result's station. The
 * reverse Cart2Align transforms are not supported.
 */
using System;
using Brimeto.Rw.Core.Track.Metadata.Generic.HeightOffset;
using Brimeto.Rw.JalneLin;
using TortaDex;

internal class BearingAdjustedAlignment : HeightOffsetAlignment
{
    /// <summary>
    /// Snapshot taken after the base corrections but before the sideways shift. InitialTrafoResult
    /// returns it, and every Align2Cart call replaces it.
    /// </summary>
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
        // Cants of 1E-05 or less, negative cants and NaN cants all leave the base result
        // unchanged.
        if (!double.IsNaN(result.RefCant) && result.RefCant > 1E-05)
        {
            double cantAngle = Math.Asin(result.RefCant / vehicleHeight);
            double bearing = Bearing(result.Station);
            // Because sin(asin(x)) is x, the shift equals 1.6 times RefCant divided by
            // vehicleHeight; for RefCant 0.08 and vehicleHeight 1.5 it is about 0.0853.
            double shift = 1.6 * Math.Sin(cantAngle);
            // Scales the bearing by π/200, so a bearing of 100 becomes π/2. The branches below
            // turn it a quarter turn toward the height reference side and wrap it back into the
            // range 0 to 2π once.
            double direction = bearing * (System.Math.PI / 200.0);
            if (result.HeightRefLine == Direction.LEFT)
            {
                direction += 0.5 * System.Math.PI;
                if (direction > 2.0 * System.Math.PI)
                {
                    direction -= 2.0 * System.Math.PI;
                }
            }
            else
            {
                direction -= 0.5 * System.Math.PI;
                if (direction < 0.0)
                {
                    direction += 2.0 * System.Math.PI;
                }
            }
            // East uses the sine and North the cosine of the direction. With bearing 100 and a
            // LEFT height reference the direction is π, so deltaEast is 0 and deltaNorth is minus
            // the shift.
            double deltaEast = shift * Math.Sin(direction);
            double deltaNorth = shift * Math.Cos(direction);
            result.RefLinePoint.East += deltaEast;
            result.RefLinePoint.North += deltaNorth;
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
