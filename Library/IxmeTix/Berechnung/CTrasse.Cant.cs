/*
 * Computes geometry along a route held in three arrays: heights with rounding radii in H,
 * horizontal elements in K (bounded by anzK, statMinK and statMaxK) and cant points in U (bounded
 * by anzU, statMinU and statMaxU). A plan position comes from the K element that covers a station.
 * It can then be pushed sideways by dY perpendicular to the tangent, and raised by a profile
 * height and dZ. Left and right rail cant is interpolated between neighbouring U points, with a
 * transition shape chosen by the point's art. UeberhoehungInStation feeds ErmittleUe, which in
 * turn feeds UeberhoehungAnbringen, Ueberhoehungswerte and berechnePunktSenkrechtUe for cant side,
 * lift value, tilt angle and tilted offsets. The static methods convert stations between two
 * CTrasse objects by mapping points through umformung, and the inverse direction works by
 * iteration.
 */
using System;
using Toolbox;

namespace IxmeTix.Berechnung
{
    public partial class CTrasse
    {
        // berechnet die Höhe und die Steigung in der angegebenen Station der Achse
        public RETURNCODE berechneHoeheUndSteigungParabel(double station, ref double hoehe)
        {
            // Walks H to the first vertex pair H[i], H[i+1] that encloses station and writes only
            // the height. When no pair encloses station, hoehe is left unchanged and OK is still
            // returned; this includes anzH below 2. A vertex radius turns the straight grade into
            // a parabola near that vertex, tested first at the segment's start vertex and then at
            // its end vertex.
            int i = 0;
            double g1;
            double g2;
            double g;
            double hE1;
            double stE1;
            double hE2;
            double stE2;
            double hE3;
            double stE3;
            double stP;
            double hP;
            double radius;
            double delta;
            double dNeigung;
            bool bParabel;

            // stP and radius start at zero, but the parabola formula only reads them when bParabel
            // is true, and each path that sets bParabel to true has set both first.
            stP = hP = 0;
            radius = 0;

            int sign1 = 1, sign2 = 1;

            //Suche Aufnahmeelement in dem die Achse trassiert ist.

            for (i = 0; i < anzH - 1; i++)
            {
                // Both ends are inclusive, so a station equal to an inner vertex matches the
                // earlier segment.
                if ((station >= H[i].station) && (station <= H[i + 1].station))
                {
                    hE2 = H[i].hoehe;
                    stE2 = H[i].station;
                    hE3 = H[i + 1].hoehe;
                    stE3 = H[i + 1].station;
                    bParabel = false;

                    // einseitig ausgerundet zur vorigen Station
                    if ((i != 0) && (Math.Abs(H[i].radius) > 0.00001))
                    {
                        // Radius at the start vertex: the rounding reaches delta = |R·Δg|/2 past
                        // H[i]. Example: vertices at 0/0, 100/2 and 200/1 give grades 0.02 and
                        // -0.01, so Δg = 0.03. With R = 2000 that makes delta 30, so stations from
                        // 100 up to 130 lie on the arc.
                        hE1 = H[i - 1].hoehe;
                        stE1 = H[i - 1].station;
                        g1 = (hE2 - hE1) / (stE2 - stE1);
                        g2 = (hE3 - hE2) / (stE3 - stE2);
                        // If the grades have opposite signs, as at a crest or sag, their
                        // magnitudes add. If the signs are equal, the magnitudes subtract and the
                        // result can go negative, which is why delta is taken through Math.Abs.
                        sign1 = 1;
                        sign2 = 1;
                        if (g1 < 0)
                        {
                            sign1 = -1;
                        }
                        if (g2 < 0)
                        {
                            sign2 = -1;
                        }
                        // Änderung des Gradienten
                        if (sign1 != sign2)
                        {
                            dNeigung = Math.Abs(g1) + Math.Abs(g2);
                        }
                        else
                        {
                            dNeigung = Math.Abs(g1) - Math.Abs(g2);
                        }
                        // Tangentenlänge
                        delta = Math.Abs(H[i].radius * dNeigung * 0.5);
                        // Bogenbeginn
                        stP = H[i].station + delta;
                        // radius keeps its sign, and that sign decides whether the squared term
                        // below raises or lowers the straight grade.
                        radius = H[i].radius;
                        if ((station >= H[i].station) && (station < stP))
                        {
                            // dann im Bogen des Vorgängerwechsels
                            bParabel = true;
                        }
                    }

                    // Otherwise the rounding at the end vertex H[i+1] is tested, which reads the
                    // outgoing grade from the vertex after it, H[i+2].
                    if (!bParabel)
                    {
                        // überprüfe ob die Station zur Auswaretung einseitige Ausrundung nach der
                        //erst gefundenen Station hat.
                        if (Math.Abs(H[i + 1].radius) > 0.00001 && i + 1 != anzH)
                        {
                            double dHoehe = H[i + 2].hoehe;
                            double dStation = H[i + 2].station;
                            // g1 and g2 swap roles here: g2 is the grade after H[i+1], g1 is the
                            // current segment's grade, and sign1 follows g2.
                            g2 = (dHoehe - hE3) / (dStation - stE3);
                            g1 = (hE3 - hE2) / (stE3 - stE2);
                            sign1 = 1;
                            sign2 = 1;
                            if (g2 < 0)
                            {
                                sign1 = -1;
                            }
                            if (g1 < 0)
                            {
                                sign2 = -1;
                            }

                            if (sign1 != sign2)
                            {
                                dNeigung = Math.Abs(g2) + Math.Abs(g1);
                            }
                            else
                            {
                                dNeigung = Math.Abs(g1) - Math.Abs(g2);
                            }
                            // Länge der Tangente
                            delta = Math.Abs(H[i + 1].radius * dNeigung * 0.5);
                            // Bogenbeginn
                            stP = H[i + 1].station - delta;
                        }
                        else
                        {
                            // With no radius at H[i+1], delta 0 turns the test below into station
                            // > H[i+1].station. The enclosing check rules that out, so the
                            // straight grade is used.
                            delta = 0;      // ausserhalb einer möglichen Berechnung
                        }

                        // Ist die Station eine Parabelhöhe?
                        radius = H[i + 1].radius;
                        // The arc before H[i+1] starts delta ahead of it. Example: H[i+1] at 200
                        // with delta 30 puts stations above 170 on the parabola.
                        bParabel = station > H[i + 1].station - delta;
                    }

                    // g is always the grade of the current segment, and the parabola is added as
                    // an offset to this straight line.
                    g = (hE3 - hE2) / (stE3 - stE2);
                    if (bParabel)
                    {
                        hP = (station - stE2) * g + hE2;
                        // The height is the straight-grade height plus (station − stP)²/(2R).
                        // Continuing the example at station 110: hP = 2 − 0.1 = 1.9, and (110 −
                        // 130)²/4000 adds 0.1, giving 2.0.
                        hoehe = hP + (((station - stP) * (station - stP)) / (2 * radius));
                    }
                    else
                    {
                        hoehe = (station - stE2) * g + hE2;
                    }
                    // Only the first enclosing segment is evaluated.
                    break;
                }
            }

            return RETURNCODE.OK;
        }

        // rechnet Station mit dY in die Trassenlage
        public RETURNCODE berechnePunkt(double station, CCommon.Coo3D p, ref double t, ref double dRadius)	// in p wird der berechnete Punkt abgelegt, p.dHeight bleibt unverändert
        {
            // Finds the horizontal element containing station, and berechneKleinpunkt fills p, the
            // tangent direction t and dRadius. ABORT is returned when K is empty, when station
            // lies more than 0.0001 outside statMinK..statMaxK, or when no eligible element covers
            // it.
            int i;
            double epsilon = 0.0001;

            if (anzK == 0)
            {
                return RETURNCODE.ABORT;
            }

            // A station within 0.0001 of either route end is snapped to that end, so rounding
            // error still yields a point. Example: statMaxK 500 and station 500.00005 become 500.
            if ((station > statMinK - epsilon) && (station < statMinK + epsilon))
            {
                station = statMinK;

            }
            else
            {
                if ((station > statMaxK - epsilon) && (station < statMaxK + epsilon))
                {
                    station = statMaxK;
                }
            }

            if ((station < statMinK - epsilon) || (station > statMaxK + epsilon))
            {
                return RETURNCODE.ABORT;
            }

            for (i = 0; i < anzK; i++)
            {
                // Picks the first element whose span, widened by 0.00001 at both ends, holds the
                // station. Elements of art 6 or 7 are skipped, and at a shared boundary the
                // earlier eligible element wins.
                if ((station >= K[i].station - 0.00001) &&
                    (station <= K[i].station + K[i].laenge + 0.00001) && K[i].art != 7 && K[i].art != 6)
                {
                    break;
                }
            }

            if (i >= anzK)
            {
                return RETURNCODE.ABORT;
            }

            // Passes the element index and the distance from the element's start. Example: an
            // element starting at 120 gives offset 15 for station 135.
            berechneKleinpunkt(i, station - K[i].station, p, ref t, ref dRadius);

            return RETURNCODE.OK;
        }

        public RETURNCODE berechnePunkt(double station, CCommon.Coo3D p, ref double t)	// in p wird der berechnete Punkt abgelegt, p.dHeight bleibt unverändert
        {
            // The radius output is written into this method's own copy of station, so the caller
            // never receives it.
            return berechnePunkt(station, p, ref t, ref station);
        }

        public RETURNCODE berechnePunkt(double station, double dY, CCommon.Coo3D p, ref double t, ref double Radius)	// dY senkrecht zur Tangente rechtsdrehend positiv
        {
            // The axis point goes into p1, and p is only handed to polarAnhaengen2D once that axis
            // point has succeeded.
            CCommon.Coo3D p1 = new CCommon.Coo3D();

            if (berechnePunkt(station, p1, ref t, ref Radius) != RETURNCODE.OK)
            {
                return RETURNCODE.ABORT;
            }

            // Direction t + π/2 is perpendicular to the axis tangent, and dY is measured along it
            // from the axis point.
            CCalc.polarAnhaengen2D(p1, t + (Math.PI / 2), dY, ref p);

            return RETURNCODE.OK;
        }

        public RETURNCODE berechnePunkt(double station, double dY, CCommon.Coo3D p, ref double t)	// dY senkrecht zur Tangente rechtsdrehend positiv
        {
            // Same pattern as above: the radius lands in the local copy of station.
            return berechnePunkt(station, dY, p, ref t, ref station);
        }

        public RETURNCODE berechnePunkt(double station, double dY, double dZ, CCommon.Coo3D p, ref double t)	// dY senkrecht zur Tangente rechtsdrehend positiv
        {

            // The plan position comes first. berechneHoehe then fills p.dHeight with the profile
            // height at station, and dZ is added on top; for example, 12.40 and dZ 0.35 give
            // 12.75.
            if (berechnePunkt(station, dY, p, ref t) != RETURNCODE.OK)
            {
                return RETURNCODE.ABORT;
            }

            if (berechneHoehe(station, ref p.dHeight) != RETURNCODE.OK)
            {
                return RETURNCODE.ABORT;
            }

            p.dHeight += dZ;

            return RETURNCODE.OK;
        }

        public RETURNCODE berechnePunktSenkGrad(double station, double dY, double dZ, ref double t, CCommon.Coo3D p)
        {    // dY senkrecht zur Tangente rechtsdrehend positiv
            //und dZ senkrecht in Richtung des Gradienten
            CCommon.Coo3D p1 = new CCommon.Coo3D();
            CCommon.Coo3D p2 = new CCommon.Coo3D();
            // NeigungParabel starts as NaN, so it only becomes a number if
            // berechneHoeheUndSteigung writes it.
            double NeigungParabel = double.NaN;

            if (berechnePunkt(station, p1, ref t) != RETURNCODE.OK)
            {
                return RETURNCODE.ABORT;
            }

            // Höhe und Neigungg an der Parabelstelle
            if (berechneHoeheUndSteigung(station, ref p1.dHeight, ref NeigungParabel) != RETURNCODE.OK)
            {
                return RETURNCODE.ABORT;
            }

            // From the axis point at profile height, dZ is attached along t with the gradient
            // angle turned by a quarter turn. The plan offset dY is then attached from that result
            // perpendicular to the tangent.
            CCalc.polarAnhaengen3D(p1, t, dZ, NeigungParabel - (Math.PI / 2), 0, 0, ref p2);
            CCalc.polarAnhaengen2D(p2, t + (Math.PI / 2), dY, ref p);

            // p ends at the height reached by the dZ step, copied from p2.
            p.dHeight = p2.dHeight;

            return RETURNCODE.OK;
        }

        public RETURNCODE interpolateUeberhoehung(int iArt, int i1, int i2, double p, double p1,
            double p2, ref double rUel, ref double rUer)
        {

            // Aufteilung, da u.U. mehrere Progressivitäten
            // 0 := linear
            // 1 := linear
            // 2 := linear VICO v1.6
            // 3 := Wendebogen
            // 4 := HDGK Höwelkurve
            // 5 := inv. HDGK Höwelkurve
            double dDeltaUel, dDeltaUer;
            // Interpolates left and right cant between U[i1] and U[i2] for transition type iArt.
            // As UeberhoehungInStation calls it, p is the fraction along the segment, p1 the
            // segment length and p2 the distance covered. Types missing from the switch leave rUel
            // and rUer untouched but still return OK.
            int comp_i = 0;

            // Deltas are end minus start, so a falling cant gives a negative delta and every
            // formula below descends.
            dDeltaUel = U[i2].ueber1 - U[i1].ueber1;
            dDeltaUer = U[i2].ueber2 - U[i1].ueber2;

            // For the two half-curve types, comp_i records a neighbouring cant point of the same
            // family, preferring the next one over the previous. The value -1 means neither
            // neighbour qualifies. It tells whether this segment is the first or second half of a
            // split ramp; for other types it stays 0 and is not read.
            if ((iArt == SCHRAMM1) || (iArt == BLOSS1FG))
            {
                if ((U[i1 + 1].art == SCHRAMM1) || (U[i1 + 1].art == BLOSS1FG))
                {
                    comp_i = i1 + 1;
                }
                else
                {
                    if (i1 > 0)
                    {
                        if ((U[i1 - 1].art == SCHRAMM1) || (U[i1 - 1].art == BLOSS1FG))
                        {
                            comp_i = i1 - 1;
                        }
                        else
                        {
                            comp_i = -1;
                        }
                    }
                    else
                    {
                        comp_i = -1;
                    }
                }
            }

            switch (iArt)
            {
                case 0:
                case 1:
                case 2:
                case 8:
                case 11:
                case 15:
                    // Linear types: ueber1 going from 0 to 0.1 gives 0.03 at p = 0.3.
                    rUel = U[i1].ueber1 + dDeltaUel * p;
                    rUer = U[i1].ueber2 + dDeltaUer * p;
                    break;

                case 3:
                    // Two parabolas meet at mid-segment. Below the midpoint the rise is 2Δp²,
                    // above it the gap left to U[i2] is 2Δ((p1 − p2)/p1)². With Δ = 0.1, p = 0.25
                    // gives 0.0125, and both sides give 0.05 at the midpoint.
                    if (p2 < p1 / 2)
                    {
                        rUel = U[i1].ueber1 + 2 * dDeltaUel * p * p;
                        rUer = U[i1].ueber2 + 2 * dDeltaUer * p * p;
                    }
                    else
                    {
                        rUel = U[i2].ueber1 - 2 * dDeltaUel * ((p1 - p2) * (p1 - p2)) / (p1 * p1);
                        rUer = U[i2].ueber2 - 2 * dDeltaUer * ((p1 - p2) * (p1 - p2)) / (p1 * p1);
                    }

                    break;

                case SCHRAMM1:	// liefert die abgespeckte Clothoide, Flatter bis Flatter
                    // The rising half equals U[i1] + Δ·p², flat at U[i1]; the arriving half equals
                    // U[i2] − Δ(1 − p)², flat at U[i2]. At p = 0.5 they give 0.25Δ and 0.75Δ. With
                    // no neighbour, a zero cant on either rail at U[i1] selects the rising half.
                    if (comp_i == -1)
                    {
                        if (U[i1].ueber1 == 0 || U[i1].ueber2 == 0)
                        {
                            double dTemp2 = (p2 / (2 * p1));
                            double dTemp1 = dTemp2 * dTemp2;
                            rUel = U[i1].ueber1 + 4 * (dDeltaUel) * dTemp1;
                            rUer = U[i1].ueber2 + 4 * (dDeltaUer) * dTemp1;
                        }
                        else
                        {
                            double dTemp2 = (p2 - p1) / (2 * p1);
                            double dTemp1 = dTemp2 * dTemp2;
                            rUel = U[i2].ueber1 - 4 * (dDeltaUel) * dTemp1;
                            rUer = U[i2].ueber2 - 4 * (dDeltaUer) * dTemp1;
                        }
                    }
                    else
                    {
                        // A neighbour before this point makes this segment the arriving half, and
                        // a neighbour after it makes this segment the rising half.
                        if (comp_i < i1)
                        {
                            double dTemp2 = (p2 - p1) / (2 * p1);
                            double dTemp1 = dTemp2 * dTemp2;
                            rUel = U[i2].ueber1 - 4 * (dDeltaUel) * dTemp1;
                            rUer = U[i2].ueber2 - 4 * (dDeltaUer) * dTemp1;
                        }
                        else
                        {
                            //comp_i > i1
                            double dTemp2 = p2 / (2 * p1);
                            double dTemp1 = dTemp2 * dTemp2;
                            rUel = U[i1].ueber1 + 4 * (dDeltaUel) * dTemp1;
                            rUer = U[i1].ueber2 + 4 * (dDeltaUer) * dTemp1;
                        }
                    }
                    break;

                case 4:
                    // The cubic 3p² − 2p³ has zero slope at both ends and gives 0.5Δ at p = 0.5.
                    rUel = U[i1].ueber1 + dDeltaUel * (3 * p * p - 2 * p * p * p);
                    rUer = U[i1].ueber2 + dDeltaUer * (3 * p * p - 2 * p * p * p);
                    break;

                case BLOSS1FG: // Sinuskurve
                    // Half of a cubic stretched over twice the segment, using f(x) = 3x² − 2x³
                    // scaled by 2Δ. The first half uses f(p/2) and reaches 2Δ·f(0.5) = Δ at p = 1,
                    // with 0.3125Δ at p = 0.5.
                    if (comp_i == -1) // left and right of an SC1 or SC2, respectively
                    {
                        double dTemp2 = 0;
                        double dTemp3 = 0;
                        if (U[i1].ueber1 == 0 || U[i1].ueber2 == 0)
                        {
                            dTemp2 = (p2 / (2 * p1));
                            dTemp3 = 3 * dTemp2 * dTemp2 - (2 * dTemp2 * dTemp2 * dTemp2);
                            rUel = U[i1].ueber1 + 2 * (dDeltaUel) * dTemp3;
                            rUer = U[i1].ueber2 + 2 * (dDeltaUer) * dTemp3;
                        }
                        else
                        {
                            // The second half uses f((1 + p)/2) shifted down by Δ. At p = 0,
                            // f(0.5) = 0.5, so −Δ + 2Δ·0.5 cancels and the curve starts at U[i1].
                            dTemp2 = ((p1 + p2) / (2 * p1));
                            dTemp3 = 3 * dTemp2 * dTemp2 - (2 * dTemp2 * dTemp2 * dTemp2);
                            rUel = U[i1].ueber1 + -(dDeltaUel) + 2 * (dDeltaUel) * dTemp3;
                            rUer = U[i1].ueber2 + -(dDeltaUer) + 2 * (dDeltaUer) * dTemp3;
                        }
                    }
                    else
                    {
                        double dTemp2 = 0;
                        double dTemp3 = 0;
                        if (comp_i < i1)
                        {
                            // left of the element
                            dTemp2 = ((p1 + p2) / (2 * p1));
                            dTemp3 = 3 * dTemp2 * dTemp2 - (2 * dTemp2 * dTemp2 * dTemp2);
                            rUel = U[i1].ueber1 + -(dDeltaUel) + 2 * (dDeltaUel) * dTemp3;
                            rUer = U[i1].ueber2 + -(dDeltaUer) + 2 * (dDeltaUer) * dTemp3;
                        }
                        else
                        {
                            // comp_i > i1
                            // right of the element
                            dTemp2 = (p2 / (2 * p1));
                            dTemp3 = 3 * dTemp2 * dTemp2 - (2 * dTemp2 * dTemp2 * dTemp2);
                            rUel = U[i1].ueber1 + 2 * (dDeltaUel) * dTemp3;
                            rUer = U[i1].ueber2 + 2 * (dDeltaUer) * dTemp3;
                        }
                    }
                    break;

                case 5:
                    // p − sin(2πp)/(2π) equals p at 0, 0.5 and 1 and has zero slope at both ends.
                    rUel = U[i1].ueber1 + dDeltaUel * (p - Math.Sin(p * 2 * Math.PI) / 2 / Math.PI);
                    rUer = U[i1].ueber2 + dDeltaUer * (p - Math.Sin(p * 2 * Math.PI) / 2 / Math.PI);
                    break;

                case 10:
                    // Half cosine (1 − cos πp)/2, which is 0.5 at p = 0.5 and about 0.146 at p =
                    // 0.25.
                    rUel = U[i1].ueber1 + dDeltaUel / 2 * (1 - Math.Cos(p * Math.PI));
                    rUer = U[i1].ueber2 + dDeltaUer / 2 * (1 - Math.Cos(p * Math.PI));
                    break;

                case WIENER_BOGEN:
                    // UeberhoehungInStation computes this type from the horizontal element via
                    // WienerBogen, so this routine only reports IVPARAM.
                    return RETURNCODE.IVPARAM;

            }

            return RETURNCODE.OK;

        }

        public RETURNCODE UeberhoehungInStation(double station, ref double rUel, ref double dYl, ref double rUer, ref double dYr, ref double dNeigung)
        {
            // Finds the cant segment U[i1]..U[i2] around station and returns cant rUel/rUer, the
            // rail offsets dYl/dYr and the cross slope dNeigung. All outputs are zeroed first, so
            // every ABORT path leaves zeros behind.
            int i;
            int comp_i = 0;
            int i1 = 0;
            int i2 = 0;
            double l1 = 0, l2 = 0;

            dYl = 0;
            dYr = 0;
            rUel = 0;
            rUer = 0;
            dNeigung = 0;

            if (station < statMinU - 0.0001 || station > statMaxU + 0.0001)
            { // muž 'statMaxU + 0.0001' sein,
                //sonst gibt es Lšcher zwischen Trasse und Chanaige
                return RETURNCODE.ABORT;
            }

            if (anzU == 0)
            {
                return RETURNCODE.ABORT;
            }
            for (i = 0; i < anzU - 1; i++)
            {
                // Both ends carry a 0.0001 tolerance, and at a shared cant point the earlier
                // segment wins.
                if ((station >= U[i].station - 0.0001) && (station <= U[i + 1].station + 0.0001))
                {
                    i1 = i;
                    i2 = i + 1;
                    l1 = U[i].station;
                    l2 = U[i + 1].station;
                    break;
                }
            }

            // The loop only runs to anzU − 2, so ending at anzU − 1 means no match; a single cant
            // point always ends here.
            if (i == anzU - 1)
            {
                return RETURNCODE.ABORT;
            }

            // If CCommon.isNull flags any of the four rail offsets, the method aborts before
            // interpolating.
            if (CCommon.isNull(U[i1].dy1) || CCommon.isNull(U[i1].dy2) || CCommon.isNull(U[i2].dy1) || CCommon.isNull(U[i2].dy2))
            {
                return RETURNCODE.ABORT;
            }

            double ueberStreckenstation = l2 - l1;
            double ueberStation = station - l1;
            double p;
            // A zero-length segment gets p = 1, which takes the rail offsets from U[i2], while the
            // cant branch below keeps U[i1] for that case.
            if (!CCommon.isNull(ueberStreckenstation))
            {
                p = ueberStation / ueberStreckenstation;
            }
            else
            {
                p = 1;
            }

            double dDeltaUel = U[i2].ueber1 - U[i1].ueber1;
            double dDeltaUer = U[i2].ueber2 - U[i1].ueber2;

            // Same neighbour search as in interpolateUeberhoehung, applied to U[i1].art.
            if ((U[i1].art == SCHRAMM1) || (U[i1].art == BLOSS1FG))
            {
                if ((U[i1 + 1].art == SCHRAMM1) || (U[i1 + 1].art == BLOSS1FG))
                {
                    comp_i = i1 + 1;
                }
                else
                {
                    if (i1 > 0)
                    {
                        if ((U[i1 - 1].art == SCHRAMM1) || (U[i1 - 1].art == BLOSS1FG))
                        {
                            comp_i = i1 - 1;
                        }
                        else
                        {
                            comp_i = -1;
                        }
                    }
                    else
                    {
                        comp_i = -1;
                    }
                }
            }

            WienerBogen.CantDefinition cant = default;
            // Interpolation runs only when some rail's cant changes and the segment has length;
            // otherwise the cant of U[i1] holds.
            if (!CCommon.isNull(dDeltaUel) || !CCommon.isNull(dDeltaUer))
            {
                if (!CCommon.isNull(ueberStreckenstation))
                {
                    // The cases match interpolateUeberhoehung with p1 = ueberStreckenstation and
                    // p2 = ueberStation, so a formula change in one place needs the same change in
                    // the other to keep both results equal.
                    switch (U[i1].art)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 8:
                        case 11:
                        case 15:
                            rUel = U[i1].ueber1 + dDeltaUel * p;
                            rUer = U[i1].ueber2 + dDeltaUer * p;
                            break;

                        case 3:
                            if (ueberStation < ueberStreckenstation / 2)
                            {
                                rUel = U[i1].ueber1 + 2 * dDeltaUel * p * p;
                                rUer = U[i1].ueber2 + 2 * dDeltaUer * p * p;
                            }
                            else
                            {
                                rUel = U[i2].ueber1 - 2 * dDeltaUel *
                                    ((ueberStreckenstation - ueberStation) * (ueberStreckenstation - ueberStation)) /
                                    (ueberStreckenstation * ueberStreckenstation);
                                rUer = U[i2].ueber2 - 2 * dDeltaUer *
                                    ((ueberStreckenstation - ueberStation) * (ueberStreckenstation - ueberStation)) /
                                    (ueberStreckenstation * ueberStreckenstation);
                            }

                            break;

                        case SCHRAMM1:	// liefert die abgespeckte Clothoide, Flatter bis Flatter
                            double dTemp1;
                            double dTemp2;
                            if (comp_i == -1)
                            {
                                if (U[i1].ueber1 == 0 || U[i1].ueber2 == 0)
                                {
                                    dTemp2 = (ueberStation / (2 * ueberStreckenstation));
                                    dTemp1 = dTemp2 * dTemp2;
                                    rUel = U[i1].ueber1 + 4 * (dDeltaUel) * dTemp1;
                                    rUer = U[i1].ueber2 + 4 * (dDeltaUer) * dTemp1;
                                }
                                else
                                {
                                    dTemp2 = (ueberStation - ueberStreckenstation) / (2 * ueberStreckenstation);
                                    dTemp1 = dTemp2 * dTemp2;
                                    rUel = U[i2].ueber1 - 4 * (dDeltaUel) * dTemp1;
                                    rUer = U[i2].ueber2 - 4 * (dDeltaUer) * dTemp1;
                                }
                            }
                            else
                            {
                                if (comp_i < i1)
                                {
                                    dTemp2 = (ueberStation - ueberStreckenstation) / (2 * ueberStreckenstation);
                                    dTemp1 = dTemp2 * dTemp2;
                                    rUel = U[i2].ueber1 - 4 * (dDeltaUel) * dTemp1;
                                    rUer = U[i2].ueber2 - 4 * (dDeltaUer) * dTemp1;
                                }
                                else
                                {
                                    dTemp2 = ueberStation / (2 * ueberStreckenstation);
                                    dTemp1 = dTemp2 * dTemp2;
                                    rUel = U[i1].ueber1 + 4 * (dDeltaUel) * dTemp1;
                                    rUer = U[i1].ueber2 + 4 * (dDeltaUer) * dTemp1;
                                }
                            }
                            break;

                        case 4:
                            rUel = U[i1].ueber1 + dDeltaUel * (3 * p * p - 2 * p * p * p);
                            rUer = U[i1].ueber2 + dDeltaUer * (3 * p * p - 2 * p * p * p);
                            break;

                        case BLOSS1FG:
                            double dTemp3;
                            if (comp_i == -1)
                            {
                                dTemp2 = 0;
                                dTemp3 = 0;
                                if (U[i1].ueber1 == 0 || U[i1].ueber2 == 0)
                                {
                                    dTemp2 = ueberStation / (2 * ueberStreckenstation);
                                    dTemp3 = 3 * dTemp2 * dTemp2 - (2 * dTemp2 * dTemp2 * dTemp2);
                                    rUel = U[i1].ueber1 + 2 * (dDeltaUel) * dTemp3;
                                    rUer = U[i1].ueber2 + 2 * (dDeltaUer) * dTemp3;
                                }
                                else
                                {
                                    dTemp2 = ((ueberStreckenstation + ueberStation) / (2 * ueberStreckenstation));
                                    dTemp3 = 3 * dTemp2 * dTemp2 - (2 * dTemp2 * dTemp2 * dTemp2);
                                    rUel = U[i1].ueber1 + -(dDeltaUel) + 2 * (dDeltaUel) * dTemp3;
                                    rUer = U[i1].ueber2 + -(dDeltaUer) + 2 * (dDeltaUer) * dTemp3;
                                }
                            }
                            else
                            {
                                dTemp2 = 0;
                                dTemp3 = 0;
                                if (comp_i < i1)
                                {
                                    dTemp2 = ((ueberStreckenstation + ueberStation) / (2 * ueberStreckenstation));
                                    dTemp3 = 3 * dTemp2 * dTemp2 - (2 * dTemp2 * dTemp2 * dTemp2);
                                    rUel = U[i1].ueber1 + -(dDeltaUel) + 2 * (dDeltaUel) * dTemp3;
                                    rUer = U[i1].ueber2 + -(dDeltaUer) + 2 * (dDeltaUer) * dTemp3;
                                }
                                else
                                {
                                    dTemp2 = ueberStation / (2 * ueberStreckenstation);
                                    dTemp3 = 3 * dTemp2 * dTemp2 - (2 * dTemp2 * dTemp2 * dTemp2);
                                    rUel = U[i1].ueber1 + 2 * (dDeltaUel) * dTemp3;
                                    rUer = U[i1].ueber2 + 2 * (dDeltaUer) * dTemp3;
                                }
                            }
                            break;

                        case 5:
                            rUel = U[i1].ueber1 + dDeltaUel * (p - Math.Sin(p * 2 * Math.PI) / 2 / Math.PI);
                            rUer = U[i1].ueber2 + dDeltaUer * (p - Math.Sin(p * 2 * Math.PI) / 2 / Math.PI);
                            break;

                        case 10:
                            rUel = U[i1].ueber1 + dDeltaUel / 2 * (1 - Math.Cos(p * Math.PI));
                            rUer = U[i1].ueber2 + dDeltaUer / 2 * (1 - Math.Cos(p * Math.PI));
                            break;

                        case WIENER_BOGEN:
                            station_working = station;
                            // Cant for a Wiener curve comes from the horizontal element at the
                            // station rather than from the U formulas.
                            int idx = FindElement_Kurve(station);
                            ELEMENT_KURVE k = K[idx];

                            // On the exact start of a non-Wiener element, a Wiener element just
                            // before it is used instead. On its exact end, a Wiener element just
                            // after it is used. This keeps boundary stations on the curve.
                            if (K[idx].art != WIENER_BOGEN)
                            {
                                if (isStationIsEqual(station, k.station) && idx > 0)
                                {
                                    if (K[idx - 1].art == WIENER_BOGEN)
                                    {
                                        k = K[idx - 1];
                                    }
                                }
                                else if (isStationIsEqual(station, k.station + k.laenge))
                                {
                                    if (idx < (anzK - 1))
                                    {
                                        if (K[idx + 1].art == WIENER_BOGEN)
                                        {
                                            k = K[idx + 1];
                                        }
                                    }
                                }
                            }

                            // The cant area is looked up at the chosen element's mid-station.
                            UEArea area = GetAreaForStation(k.station + k.laenge / 2);
                            if (k.art != WIENER_BOGEN)
                            {
                                // If no Wiener element was found, the element's art is passed on
                                // as the transition type.
                                interpolateUeberhoehung(k.art, i1, i2, p, ueberStreckenstation, ueberStation, ref rUel, ref rUer);
                            }
                            else
                            {
                                // CalculateCant takes the distance from the element's start, and
                                // its left and right lift values become the cant.
                                WienerBogen clot = new WienerBogen(k.radius1, area.UEStart, k.radius2, area.UEEnd, k.laenge, 0, 0, area.BaseCant, Trassierungshoehe, k.station, k.tStart);
                                cant = clot.CalculateCant(station - k.station);
                                rUel = cant.Hebewert_links;
                                rUer = cant.Hebewert_rechts;
                            }
                            break;
                    }
                }
                else
                {
                    // Zero-length segment: the cant of U[i1] holds.
                    rUel = U[i1].ueber1;
                    rUer = U[i1].ueber2;
                }
            }
            else
            {
                rUel = U[i1].ueber1;
                rUer = U[i1].ueber2;
            }

            // Rail offsets are linear in p whatever the cant shape. Example: dy1 from −0.75 to
            // −0.80 at p = 0.4 gives −0.77.
            dYl = U[i1].dy1 + (U[i2].dy1 - U[i1].dy1) * p;
            dYr = U[i1].dy2 + (U[i2].dy2 - U[i1].dy2) * p;

            if (Math.Abs(dYr - dYl) > 0.00000001)
            {
                // The cross slope is the arcsine of the rail height difference over the rail
                // offset difference. Example: rUel 0.1, rUer 0, dYl −0.75 and dYr 0.75 give
                // asin(0.1/1.5) ≈ 0.0667 rad. A ratio beyond ±1 makes Math.Asin return NaN.
                dNeigung = Math.Asin((rUel - rUer) / (dYr - dYl));
            }
            else
            {
                // Coinciding rail offsets give NaN rather than a division by zero.
                dNeigung = double.NaN;
            }

            return RETURNCODE.OK;
        }

        public RETURNCODE NeigungInStation(double station, ref double dNeigung)
        {
            double rUel = 0, dYl = 0, rUer = 0, dYr = 0;

            // The return code is not checked, so on ABORT dNeigung is the 0 it was reset to and OK
            // still comes back.
            UeberhoehungInStation(station, ref rUel, ref dYl, ref rUer, ref dYr, ref dNeigung);

            return RETURNCODE.OK;
        }

        public RETURNCODE LeseSollUeberhoehung(double station, ref double ueber)
        {
            // Linear interpolation of the left cant ueber1 alone, with no transition shape and no
            // tolerance at the range ends.
            int i;
            double leftStation = 0;
            double leftUeber = 0;
            double rightStation = 0;
            double rightUeber = 0;

            double ret;
            double ueberStreckenstation;
            double ueberstation;

            ueber = 0;
            if (station < statMinU || station > statMaxU)
            {
                return RETURNCODE.ABORT;
            }
            if (anzU == 0)
            {
                return RETURNCODE.ABORT;
            }
            for (i = 0; i < anzU; i++)
            {
                if ((station >= U[i].station) && (station <= U[i + 1].station))
                {
                    leftStation = U[i].station;
                    leftUeber = U[i].ueber1;
                    rightStation = U[i + 1].station;
                    rightUeber = U[i + 1].ueber1;
                    break;
                }
            }
            if (i == anzU)
            {
                return RETURNCODE.ABORT;
            }

            // Equal end values return the left value directly.
            if (CCommon.isNull(leftUeber - rightUeber))
            {
                ret = leftUeber;
            }
            else
            {
                ueberStreckenstation = (leftStation - rightStation);
                ueberstation = (leftStation - station);

                if (CCommon.isNull(ueberStreckenstation))
                {
                    ret = leftUeber;
                }
                else
                {
                    // Both differences are left minus something, so their signs cancel. Example:
                    // left 100/0, right 200/0.1 and station 150 give −50·(0.1/−100) = 0.05.
                    ret = leftUeber + (ueberstation) * ((rightUeber - leftUeber) / ueberStreckenstation);
                }
            }

            ueber = ret;

            return RETURNCODE.OK;
        }

        public RETURNCODE ErmittleUe(double dStation, ref double dSollUeRe, ref double dSollUeLi, ref double dSollUe, ref double dHebewert, ref CALC_ISOLAGE iSOLage)
        {
            double dNeigung = 0;
            // The cross slope is computed into a local and discarded.
            return ErmittleUe(dStation, ref dSollUeRe, ref dSollUeLi, ref dSollUe, ref dHebewert, ref iSOLage, ref dNeigung);
        }

        public RETURNCODE ErmittleUe(double dStation, ref double dSollUe, ref double dHebewert, ref CALC_ISOLAGE iSOLage)
        {
            double dNeigung = 0;
            double dSollUeRe = double.NaN;
            double dSollUeLi = double.NaN;

            // The full overload leaves dSollUe as the difference between the rails. This wrapper
            // replaces it with the higher rail's cant, or with 0 when there is no cant or the call
            // aborted.
            RETURNCODE retCode = ErmittleUe(dStation, ref dSollUeRe, ref dSollUeLi, ref dSollUe, ref dHebewert, ref iSOLage, ref dNeigung);
            switch (iSOLage)
            {
                case CALC_ISOLAGE.LINKS:
                    dSollUe = dSollUeLi;
                    break;
                case CALC_ISOLAGE.RECHTS:
                    dSollUe = dSollUeRe;
                    break;
                case CALC_ISOLAGE.KEINE:
                    dSollUe = 0;
                    break;
            }
            return retCode;
        }

        public RETURNCODE ErmittleUe(double dStation, ref double dSollUeRe, ref double dSollUeLi, ref double dSollUe,
                            ref double dHebewert, ref CALC_ISOLAGE iSOLage, ref double dNeigung)
        {
            double dummy1 = 0, dummy2 = 0;

            // Outputs are reset first, so an aborted lookup leaves zeros and KEINE.
            iSOLage = CALC_ISOLAGE.KEINE;
            dHebewert = 0;
            dSollUeLi = 0;
            dSollUeRe = 0;
            dSollUe = 0;

            if (UeberhoehungInStation(dStation, ref dSollUeLi, ref dummy1, ref dSollUeRe, ref dummy2, ref dNeigung) == RETURNCODE.OK)
            {
                // Cant counts as present only when either rail exceeds 0.0001 in magnitude.
                if (Math.Abs(dSollUeLi) > 0.0001 || Math.Abs(dSollUeRe) > 0.0001)
                {
                    // das Maximum der beiden Überhöhungen im i.-O.-Zustand
                    dSollUe = Math.Abs(dSollUeLi - dSollUeRe);

                    // Ties go to RECHTS. The lift value is the smaller magnitude of the two rails;
                    // for example, Li 0.12 and Re 0.02 give dSollUe 0.10, LINKS and dHebewert
                    // 0.02.
                    if (dSollUeLi > dSollUeRe)
                    {
                        iSOLage = CALC_ISOLAGE.LINKS;
                    }
                    else
                    {
                        iSOLage = CALC_ISOLAGE.RECHTS;
                    }

                    //  Ausgleich der Schienenstützpunkt-höhe im Rahmen der Unterbettung

                    dHebewert = (Math.Abs(dSollUeRe) < Math.Abs(dSollUeLi)) ? Math.Abs(dSollUeRe) : Math.Abs(dSollUeLi);
                }
                else
                {
                    iSOLage = CALC_ISOLAGE.KEINE;
                }

                return RETURNCODE.OK;
            }
            else
            {
                return RETURNCODE.ABORT;
            }
        }

        public RETURNCODE UeberhoehungAnbringen(double dStation, double BasisUE, bool bNegativUeErlaubt,
            ref double dY, ref double dZ, CALC_TRAFO_TYPE eTrafoType)
        {
            double dSollUe = 0;
            double dHebewert = 0;
            double dSollUeRe = 0;
            double dSollUeLi = 0;
            CALC_ISOLAGE iSOLage = CALC_ISOLAGE.KEINE;
            double dSystemUeberhoehungswinkel = 0;
            double dBasisUE = 0;

            if (double.IsNaN(BasisUE))
            {
                // NaN selects a base of 1.5, and half of the base multiplies the sine below.
                dBasisUE = 1.5;
            }
            else
            {
                dBasisUE = BasisUE;
            }

            double basisUeRadius = dBasisUE / 2;

            if (ErmittleUe(dStation, ref dSollUeRe, ref dSollUeLi, ref dSollUe, ref dHebewert, ref iSOLage) == RETURNCODE.ABORT)
            {
                return RETURNCODE.ABORT;
            }

            if (eTrafoType == CALC_TRAFO_TYPE.AD)
            {
                // For AD, the coordinates are only lowered by the lift value and no rotation is
                // applied.
                dZ = dZ - dHebewert;
                return RETURNCODE.OK;

            }
            else
            {

                // Takes the angle whose sine is cant over base, negated when the left rail is
                // higher. Since base/2·sin(asin(x/base)) = x/2, deltaAchsHoch starts as half the
                // cant: 0.15 on base 1.5 gives about 0.1002 rad and 0.075. Cant above the base
                // yields NaN.
                dSystemUeberhoehungswinkel = Math.Abs(Math.Asin(Math.Abs(dSollUe) / dBasisUE));

                if (iSOLage == CALC_ISOLAGE.LINKS)
                {
                    dSystemUeberhoehungswinkel = -1 * dSystemUeberhoehungswinkel;
                }

                double deltaAchsHoch = (basisUeRadius) * Math.Sin(Math.Abs(dSystemUeberhoehungswinkel));

                // With negative cant allowed, the signed smaller rail cant is added; otherwise
                // dHebewert is added. Example: Re −0.02 and Li 0.08 add −0.02 or +0.02
                // respectively.
                if (bNegativUeErlaubt)
                {
                    // das Minimum der beiden Überhöhungen im i.-O.-Zustand
                    deltaAchsHoch = deltaAchsHoch + ((dSollUeRe < dSollUeLi) ? dSollUeRe : dSollUeLi);

                }
                else
                {
                    deltaAchsHoch = deltaAchsHoch + dHebewert;
                }

                // dY and dZ are both input and output of the transform.
                CCalc.Transform_SH_To_AD(dY, dZ, dSystemUeberhoehungswinkel, deltaAchsHoch, ref dY, ref dZ);
                return RETURNCODE.OK;
            }
        }

        public double ReduceHebewert(bool bNegativUeErlaubt, double dHebewert, double dSollUeRe, double dSollUeLi, double dHoehe)
        {
            // Subtracts exactly what AddHebewert adds, so applying both returns the original
            // dHoehe.
            if (bNegativUeErlaubt)
            {
                // das Minimum der beiden Überhöhungen im i.-O.-Zustand
                return dHoehe - ((dSollUeRe < dSollUeLi) ? dSollUeRe : dSollUeLi);
            }
            else
            {
                return dHoehe - dHebewert;
            }
        }

        public double AddHebewert(bool bNegativUeErlaubt, double dHebewert, double dSollUeRe, double dSollUeLi, double dHoehe)
        {
            if (bNegativUeErlaubt)
            {
                // das Minimum der beiden Überhöhungen im i.-O.-Zustand
                return dHoehe + ((dSollUeRe < dSollUeLi) ? dSollUeRe : dSollUeLi);
            }
            else
            {
                return dHoehe + dHebewert;
            }
        }

        public RETURNCODE Ueberhoehungswerte(double dStation, double BasisUE, bool bNegativUeErlaubt, ref double dNeigung,
                            ref double dSollUe, ref double dDeltaAchseHoch, ref double dHebewert)
        {
            double dSollUeRe = 0;
            double dSollUeLi = 0;
            CALC_ISOLAGE iSOLage = CALC_ISOLAGE.KEINE;
            double dSystemUeberhoehungswinkel = 0;

            double dBasisUE = 0;

            // Same base handling and angle as UeberhoehungAnbringen, but the cross slope, cant
            // difference, axis lift and lift value are returned instead of transformed
            // coordinates.
            if (double.IsNaN(BasisUE))
            {
                dBasisUE = 1.5;
            }
            else
            {
                dBasisUE = BasisUE;
            }

            double basisUeRadius = dBasisUE / 2;

            if (ErmittleUe(dStation, ref dSollUeRe, ref dSollUeLi, ref dSollUe, ref dHebewert, ref iSOLage, ref dNeigung) == RETURNCODE.ABORT)
            {
                return RETURNCODE.ABORT;
            }

            dSystemUeberhoehungswinkel = Math.Abs(Math.Asin(Math.Abs(dSollUe) / dBasisUE));

            if (iSOLage < CALC_ISOLAGE.NEG_LINKS)
            {
                dSystemUeberhoehungswinkel = (-1) * dSystemUeberhoehungswinkel;
            }

            dDeltaAchseHoch = basisUeRadius * Math.Sin(Math.Abs(dSystemUeberhoehungswinkel));
            // Adds the lift chosen by bNegativUeErlaubt; for example, 0.075 plus dHebewert 0.02
            // gives 0.095.
            dDeltaAchseHoch = AddHebewert(bNegativUeErlaubt, dHebewert, dSollUeRe, dSollUeLi, dDeltaAchseHoch);
            return RETURNCODE.OK;
        }

        public RETURNCODE berechnePunktSenkrechtUe(double station, double BasisUE, bool bNegativUeErlaubt, double dY,
                           double dZ, CCommon.Coo3D p, ref double t)
        {
            // Tilts the offset pair dY/dZ by the cross slope dNeigung, applies the horizontal part
            // perpendicular to the axis tangent and adds the vertical part to the height p already
            // held. Neither call's return code is checked, so OK always comes back.
            double dSollUe = 0;
            double dDeltaAchseHoch = 0;
            double dNeigung = 0;
            double dHebewert = 0;

            double Y = double.NaN, Z = double.NaN;

            Ueberhoehungswerte(station, BasisUE, bNegativUeErlaubt, ref dNeigung,
                                    ref dSollUe, ref dDeltaAchseHoch, ref dHebewert);

            berechnePunkt(station, p, ref t);

            // Zero shift is passed, so only the rotation by dNeigung is applied.
            CCalc.Transform_SH_To_AD(dY, dZ, dNeigung, 0, ref Y, ref Z);

            CCalc.polarAnhaengen2D(p, t + (Math.PI / 2), Y, ref p);

            p.dHeight = p.dHeight + Z;

            return RETURNCODE.OK;
        }

        public static double GeomStationToChanaigeStation(CTrasse GeomStation, CTrasse ChanaigeStation,
                                                          double dGeomStation, CCommon.Coo3D p,
                                                          CALC_STATION_MODE eCalcStationMode)
        {
            // Maps a station on GeomStation to the station of the same place on ChanaigeStation by
            // passing a point to umformung. DIREKT uses p as given, while INDIREKT ignores p and
            // recomputes the axis point of GeomStation. NaN comes back when the station is outside
            // GeomStation's range or either step fails.
            double dChanaigeStation, dtmp1, dtmp2;

            CCommon.Coo3D Pkt = new CCommon.Coo3D();

            RETURNCODE retCode = RETURNCODE.OK;
            dtmp1 = 0;
            dtmp2 = 0;

            if (GeomStation.isInValidStationRange(dGeomStation) == false)
                return double.NaN;

            // dChanaigeStation starts at the input station before umformung receives it by
            // reference.
            dChanaigeStation = dGeomStation;

            switch (eCalcStationMode)
            {
                case CALC_STATION_MODE.DIREKT:
                    Pkt.dEast = p.dEast;
                    Pkt.dNorth = p.dNorth;
                    Pkt.dHeight = p.dHeight;
                	break;

                case CALC_STATION_MODE.INDIREKT:
                    retCode = GeomStation.berechnePunkt(dChanaigeStation, Pkt, ref dtmp2);
                	break;
            }
            // Because || short-circuits, umformung is only called when the point step succeeded.
            if (retCode != RETURNCODE.OK || ChanaigeStation.umformung(Pkt, ref dChanaigeStation, ref dtmp1) != RETURNCODE.OK )
            {
                dChanaigeStation = double.NaN;
            }

            return dChanaigeStation;
        }

        public static double GeomStationToChanaigeStation(CTrasse GeomStation, CTrasse ChanaigeStation,
                                                          double dGeomStation, CALC_STATION_MODE eCalcStationMode)
        {
            double dChanaigeStation = double.NaN;
            CCommon.Coo3D Pkt = new CCommon.Coo3D();
            // The axis point at dGeomStation is built first and serves as p, so either mode maps
            // that same axis point.
            if (GeomStation.berechnePunkt(dGeomStation, Pkt, ref dChanaigeStation) != RETURNCODE.OK)
            {
                return double.NaN;
            }
            else
            {
                return GeomStationToChanaigeStation(GeomStation, ChanaigeStation, dGeomStation, Pkt, eCalcStationMode);
            }
        }

        public static double ChanaigeStationToGeomStation(CTrasse GeomStation, CTrasse ChanaigeStation,
                                                          double rStation, double rGap, CALC_STATION_MODE eCalcStationMode)
        {
            // Inverse mapping: searches the GeomStation station whose point lands on rStation of
            // ChanaigeStation. A first estimate comes from umformung of the Chanaige point and is
            // then refined by a damped loop. DIREKT evaluates GeomStation at lateral offset rGap,
            // while INDIREKT evaluates it on the axis.
            CCommon.Coo3D p = new CCommon.Coo3D();

            double dSollUe = 0;
            double dtmp1 = 0;
            double dtmp2 = 0;
            double dtmp3 = 0;
            double dtmp4 = 0;
            int maxCounter1 = 0;
            double dGeomStation = double.NaN;

            p.dEast = 0;
            p.dNorth = 0;
            p.dHeight = 0;

            // dSollUe receives the tangent direction of ChanaigeStation at rStation, which is
            // later used as an angle.
            if (ChanaigeStation.berechnePunkt(rStation, p, ref dSollUe) != RETURNCODE.OK)
            {
                // wenn aus der Station kein Punkt berechnet werden kann, dann wird versucht, aus p/NULL p/NULL p/NULL den
                // zugehörigen Punkt zu errechnen. p/NULL p/NULL p/NULL liegt genau in der Anfangsstation und liefert diese richtig
                if ((p.dHeight == 0) && (p.dEast == 0) && (p.dNorth == 0))
                {
                    return double.NaN;
                }
            }

            // dtmp1, umformung's second output for the start point, stays fixed for the whole
            // loop.
            GeomStation.umformung(p, ref dGeomStation, ref dtmp1);

            // A first estimate within 0.00001 of rStation is returned without iterating.
            if (Math.Abs(rStation - dGeomStation) < 0.00001)
            {
                return dGeomStation;
            }

            if (double.IsNaN(dGeomStation))
            {
                // A NaN estimate restarts the search from StatMinK.
                dGeomStation = GeomStation.StatMinK;
            }

            double ddif = 0;
            do
            {
                bool bFirst;
                bFirst = true;

                // Each pass moves the estimate by half of the previous gap; for example, rStation
                // 100 mapped to 99.9 shifts it by 0.05.
                dGeomStation = dGeomStation + ddif;

                while (true)
                {
                    switch (eCalcStationMode)
                    {
                        case CALC_STATION_MODE.DIREKT:
                            GeomStation.berechnePunkt(dGeomStation, rGap, p, ref dtmp2);
                        	break;

                        case CALC_STATION_MODE.INDIREKT:
                            GeomStation.berechnePunkt(dGeomStation, p, ref dtmp2);
                        	break;
                    }

                    // The height is cleared before the point is mapped onto ChanaigeStation.
                    p.dHeight = 0;

                    // A failed umformung triggers one correction of tan(tangent difference)·dtmp1,
                    // and a second failure in the same pass returns NaN.
                    if (ChanaigeStation.umformung(p, ref dtmp3, ref dtmp4) != RETURNCODE.ABORT)
                    {
                        break;
                    }

                    if (!bFirst)
                    {
                        return double.NaN;
                    }

                    dGeomStation = dGeomStation + Math.Tan(dSollUe - dtmp2) * dtmp1;
                    bFirst = false;
                }

                // ddif is computed after the mapping, so on exit dGeomStation is the estimate
                // whose mapped station met the 0.00005 tolerance. After 30 passes the last
                // estimate is returned regardless.
                ddif = 0.5 * (rStation - dtmp3);
                maxCounter1 = maxCounter1 + 1;
            }
            while ((Math.Abs(rStation - dtmp3) > 0.00005) && (maxCounter1 < 30));

            return dGeomStation;
        }
    }
}
