/*
 * Removes cant from the reference line elevation inside specific cant transitions. At construction
 * it scans the axis for Wiener_Bogen curve elements whose two radii have opposite signs. It keeps
 * those whose span matches a pair of consecutive cant elements that swap a positive value between
 * their ueber1 and ueber2 fields. Align2Cart runs the base chain, keeps a clone for
 * InitialTrafoResult and looks up the rail cants at the station. If the station lies inside a
 * recorded span, it subtracts the reference rail's cant from the elevation.
 */
using System;
using System.Collections.Generic;
using IxmeTix.Berechnung;
using Brimeto.Rw.Core.Track.Metadata.Generic.HeightOffset;
using Brimeto.Rw.JalneLin;
using TortaDex;

internal class TransitionOverrideAlignment : HeightOffsetAlignment
{
    private TrafoResult initialResult;

    private bool hasCantTransition;

    /// <summary>
    /// Parallel to transitionEnds. Index i in both lists describes one span, and
    /// FindCantTransitions adds both entries together.
    /// </summary>
    private List<double> transitionStarts;

    private List<double> transitionEnds;

    public TransitionOverrideAlignment()
    {
    }

    public TransitionOverrideAlignment(bool horOutsideStn, bool up, bool stationOnParallelRefAlign, bool indirectCant, bool stationOnAlign, bool hGFailFlag, string hFile, string cFile, string vFile, string cantFile, string gExtFile, VerticalCurveType es, double alignOffsetTolerance, System.Collections.Generic.List<Brimeto.Rw.JalneLin.Interfaces.IPrecamberRecord> precamberList, TrackHeightOffsetMetadata heightOffsetMetadata)
        : base(horOutsideStn, up, stationOnParallelRefAlign, indirectCant, stationOnAlign, hGFailFlag, hFile, cFile, vFile, cantFile, gExtFile, es, alignOffsetTolerance, precamberList, heightOffsetMetadata)
    {
        FindCantTransitions();
    }

    private void FindCantTransitions()
    {
        transitionStarts = new List<double>();
        transitionEnds = new List<double>();
        CTrasse achse = Calculator.Achse;
        // Without an axis or a curve list, no spans are recorded and both lists stay empty, so
        // Align2Cart returns the base result.
        if (achse?.K == null)
        {
            hasCantTransition = false;
            return;
        }

        int count = Calculator.Achse.K.Count;
        // When UeBezugZuKmtr is set the scan is skipped, which leaves the lists empty and
        // hasCantTransition false.
        if (Calculator.UeBezugZuKmtr)
        {
            return;
        }

        for (int i = 0; i < count; i++)
        {
            CTrasse.ELEMENT_KURVE curve = Calculator.Achse.K[i];
            // Skips elements that are not Wiener_Bogen, that have a radius of magnitude 0.0001 or
            // less, or whose radii have the same sign.
            if (curve.art != (int)AlignmentElement.Wiener_Bogen || !(Math.Abs(curve.radius1) > 0.0001) || !(Math.Abs(curve.radius2) > 0.0001) || Math.Sign(curve.radius1) == Math.Sign(curve.radius2))
            {
                continue;
            }

            double curveEnd = curve.station + curve.laenge;
            int count2 = Calculator.Achse.U.Count;
            for (int j = 1; j < count2; j++)
            {
                CTrasse.ELEMENT_UEBER cantStart = Calculator.Achse.U[j - 1];
                CTrasse.ELEMENT_UEBER cantEnd = Calculator.Achse.U[j];
                // Both cant stations must match the curve's start and end within 0.001. For
                // example, a curve at station 100 with laenge 50 pairs with cant elements at
                // 100.0004 and 149.9995. The ueber values must also go from (positive, near zero)
                // to (near zero, positive), or the reverse.
                if (Math.Abs(cantStart.station - curve.station) < 0.001 && Math.Abs(cantEnd.station - curveEnd) < 0.001 && ((cantStart.ueber1 > 0.0001 && Math.Abs(cantStart.ueber2) < 0.0001 && Math.Abs(cantEnd.ueber1) < 0.0001 && cantEnd.ueber2 > 0.0001) || (Math.Abs(cantStart.ueber1) < 0.0001 && cantStart.ueber2 > 0.0001 && cantEnd.ueber1 > 0.0001 && Math.Abs(cantEnd.ueber2) < 0.0001)))
                {
                    hasCantTransition = true;
                    transitionStarts.Add(cantStart.station);
                    transitionEnds.Add(cantEnd.station);
                }
            }
        }
    }

    public override TrafoResult Align2Cart(double horPosEast, double horPosNorth, double level, double geoidHeight, double vehicleHeight)
    {
        TrafoResult result = base.Align2Cart(horPosEast, horPosNorth, level, geoidHeight, vehicleHeight);
        initialResult = result.Clone();
        CTrasse.CALC_ISOLAGE cALC_ISOLAGE = CTrasse.CALC_ISOLAGE.ERROR;
        double cantRight = 0.0;
        double cantLeft = 0.0;
        double nominalCant = 0.0;
        double lift = 0.0;
        try
        {
            // A failed cant lookup is ignored, so the cant values stay 0 and the elevation correction
            // then has no effect.
            Calculator.Achse.ErmittleUe(result.Station, ref cantRight, ref cantLeft, ref nominalCant, ref lift, ref cALC_ISOLAGE);
        }
        catch
        {
        }

        if (!hasCantTransition)
        {
            return result;
        }

        for (int i = 0; i < transitionStarts.Count; i++)
        {
            // Both span ends are excluded, and only the first span that contains the station is
            // applied.
            if (result.Station > transitionStarts[i] && result.Station < transitionEnds[i])
            {
                // The cant of the height reference rail is subtracted: cantLeft when the reference
                // is LEFT, otherwise cantRight.
                double cant = cantRight;
                if (result.HeightRefLine == Direction.LEFT)
                {
                    cant = cantLeft;
                }

                result.RefLinePoint.Elevation -= cant;
                break;
            }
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
