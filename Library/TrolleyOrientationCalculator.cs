/*
 * Derives trolley orientations and track geometry values for the survey records of each station
 * group. Records are sorted by survey time, and each gets a four-sided orientation, LEFT or RIGHT
 * depending on which of its two points lies nearer a line built from the previous record, so every
 * record needs its predecessor oriented first. PropagateOrientation can then copy the first
 * orientation to the whole group. Separately, inclination and gauge are recomputed from the two
 * points and target heights, and Tilt is derived from the new inclination.
 */
using AlneLor;
using AlneLor.Data;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.TalvoDor.Util;
using Constants = AlneLor.TalvoDor.Constants;
using System;

internal class TrolleyOrientationCalculator
{
    /// <summary>
    /// Gon per radian, about 63.662; dividing a gon angle by it gives radians, e.g. 100 gon /
    /// 63.662 = π/2.
    /// </summary>
    private const double RHO_GON = 200d / Math.PI;

    public static void ApplyOrientations(SurveyExporter exporter, DataFactory dataFactory, bool propagate)
    {
        if (exporter != null)
        {
            foreach (StationGroup group in exporter.GetGroups())
            {
                AssignOrientations(group, dataFactory);
                // Propagation follows assignment in each group, so the orientation copied is the
                // one just assigned to the earliest record.
                if (propagate) PropagateOrientation(group);
            }
        }
    }

    public static void AssignOrientations(StationGroup group, DataFactory dataFactory)
    {
        if (group != null)
        {
            var measurementsList = group.Records;
            // Sorting the list returned by Records puts the earliest survey first, which the chain
            // below relies on.
            measurementsList.Sort(new SurveyTimeComparer());
            SgLine nextOrientationBaseLine = null;
            int cnt = measurementsList.Count;
            if (cnt == 1) //Nur ein Punkt vorhanden
            {
                var oneTrolleyOrientation = dataFactory.Cylenix.CreateTrolleyOrientation();
                //Trolleyorientierung auf LEFT/LEFT/LEFT/LEFT setzen
                oneTrolleyOrientation.Init(Side.LEFT, Side.LEFT, Side.LEFT, Side.LEFT, ChainageOrder.UNDEFINED);
                measurementsList[0].Orientation = oneTrolleyOrientation;
            }
            else if (cnt >= 2)
            {
                var measurement1 = measurementsList[0];
                var measurement2 = measurementsList[1];

                var center1 = measurement1.FirstPoint.GetCenterPoint(measurement1.SecondPoint);
                var center2 = measurement2.FirstPoint.GetCenterPoint(measurement2.SecondPoint);
                // With two or more records, the first one has no predecessor, so it is measured
                // against the line joining the centres of the first two records.
                nextOrientationBaseLine = new SgLine(center1, center2);

                SetOrientationFromLine(measurement1, nextOrientationBaseLine, dataFactory);
            }

            // Record i is oriented from a line built from record i-1, which was oriented by the
            // step above or by the previous iteration, so the loop must run in ascending order.
            for (var i = 1; i < cnt; i++)
            {
                var measurement0 = measurementsList[i - 1];
                var measurement1 = measurementsList[i];
                var line = CreateOrientationLine(measurement0);
                SetOrientationFromLine(measurement1, line, dataFactory);
                measurement0 = measurement1;
            }
        }
    }

    private static void SetOrientationFromLine(SurveyRecord record, SgLine line, DataFactory dataFactory)
    {
        double da = line.DistanceToPoint(record.FirstPoint);
        double db = line.DistanceToPoint(record.SecondPoint);
        // The side whose point lies nearer the line wins, and equal distances give RIGHT. Example:
        // da 0.4 and db 1.9 give LEFT on all four sides.
        Side side = (da < db) ? Side.LEFT : Side.RIGHT;

        var trolleyOrientationTopOfRail = dataFactory.Cylenix.CreateTrolleyOrientation();
        trolleyOrientationTopOfRail.Init(side, side, side, side, ChainageOrder.UNDEFINED);

        record.Orientation = trolleyOrientationTopOfRail;
    }

    private static SgLine CreateOrientationLine(SurveyRecord record)
    {
        if (record != null && record.Orientation != null)
        {
            var basisLine = new SgLine(record.FirstPoint, record.SecondPoint);
            // Riwi from the first to the second point plus 100 gon turns the direction a quarter
            // circle, so the new line runs perpendicular to the record's segment from its
            // midpoint; e.g. 390 + 100 = 490 is normalised to 90 before moving 20 along it.
            var azim = basisLine.StartPoint.Riwi(basisLine.EndPoint);
            azim += 100d;
            var startPoint = basisLine.StartPoint.GetCenterPoint(basisLine.EndPoint);
            var endPoint = startPoint.GetMovedPoint(Angels.FitAngle0to400Gon(azim), 20);
            var orientationBaselLineWithLongerLine = new SgLine(startPoint, endPoint);
            // If the record's first point lies on a different side than its FixSide, the line is
            // reversed so the next record's side test is made relative to this record's
            // orientation.
            if (orientationBaselLineWithLongerLine.SideOfLine(record.FirstPoint) != record.Orientation.FixSide)
            {
                orientationBaselLineWithLongerLine = new SgLine(endPoint, startPoint);
            }
            return orientationBaselLineWithLongerLine;
        }

        return null;
    }

    public static void PropagateOrientation(StationGroup group)
    {
        if (group != null)
        {
            var measurementsList = group.Records;
            if (measurementsList.Count > 0)
            {
                // The first record's orientation, in the list's current order, is applied to every
                // record, including the first itself.
                var lastTrolleyOrientation = measurementsList[0].Orientation;
                foreach (var measurement in measurementsList)
                {
                    measurement.ApplyOrientation(lastTrolleyOrientation);
                }
            }
        }
    }

    public static void UpdateInclinations(SurveyExporter exporter, double gauge)
    {
        if (exporter != null)
        {
            foreach (StationGroup group in exporter.GetGroups())
            {
                UpdateSectionInclinations(group, gauge);
            }
        }
    }

    public static void UpdateSectionInclinations(StationGroup group, double gauge)
    {
        if (group != null)
        {
            foreach (SurveyRecord record in group.Records)
            {
                UpdateGaugeInclination(record);
                // Inclination is updated first because UpdateHeightOffset reads the new
                // LateralOffset.
                UpdateHeightOffset(record, gauge);
            }
        }
    }

    public static void UpdateGaugeInclination(SurveyRecord record)
    {
        if (record.FirstPoint != null && record.FirstPoint.IsDefined())
        {
            if (record.SecondPoint != null && record.SecondPoint.IsDefined())
            {
                TrackBarCalculations.CalcInclinationGauge(record.FirstPoint, record.SecondPoint, record.FrontTarget.Height, record.RearTarget.Height, out var calcInclination, out var calcGauge);
                // Differences above 0.01 in inclination only break into an attached debugger; the
                // calculated value still replaces the stored one.
                if (System.Diagnostics.Debugger.IsAttached && Math.Abs(Math.Abs(record.LateralOffset) - Math.Abs(calcInclination)) > 0.01)
                {
                    System.Diagnostics.Debugger.Break();
                }

                record.LateralOffset = calcInclination;

                // For a fixed trackbar trolley only the inclination is replaced, and
                // VerticalOffset keeps its stored value.
                if (Constants.Trackbar.IsTrackbarFix(record.Trolley))
                {
                    return;
                }

                if (System.Diagnostics.Debugger.IsAttached && Math.Abs(record.VerticalOffset - calcGauge) > 0.001)
                {
                    System.Diagnostics.Debugger.Break();
                }
                record.VerticalOffset = calcGauge;
            }
        }
    }


    public static void UpdateHeightOffset(SurveyRecord record, double gauge)
    {
        // Tilt is the gauge times the sine of the inclination in gon; e.g. 0.5 gon with gauge 1.5
        // gives sin(0.007854) × 1.5 ≈ 0.01178.
        var frontRadiusCalced = Math.Sin((record.LateralOffset) / RHO_GON) * gauge;

        // The sign flips when the orientation's FixSide differs from its HeightRefSide; without an
        // orientation it stays as computed.
        frontRadiusCalced = record.Orientation == null ? frontRadiusCalced : record.Orientation.FixSide == record.Orientation.HeightRefSide ? frontRadiusCalced : -frontRadiusCalced;

        record.Tilt = frontRadiusCalced;
    }
}
