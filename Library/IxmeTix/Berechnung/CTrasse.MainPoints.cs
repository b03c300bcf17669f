/*
 * Works out the main points of a route from the class's element arrays K, H and U, and reads those
 * arrays and their counters without writing to them. For H, parameterTS derives the slopes and
 * tangent lengths at a vertex. berechneIndexGradHptPkt and getListOfGradHauptpunkte call it for
 * each vertex in turn to lay out the zones and the AA/NW/AE points, and getGradHauptpunkt rebuilds
 * that list on each call and hands it to getIndexOfHptPkt to pick the nearest entry in the search
 * direction. For K, getAchsHauptpunkt uses berechneIndexAchseHptPkt to find the element that holds
 * a station, then labels the junction with its neighbour from the two art codes and, for some
 * pairs, their radii. getListOfUeHauptpunkte walks U and labels each interior element as an RA- or
 * RE-type point by comparing ueber1 and ueber2 with the neighbouring relevant elements.
 */
using System;
using System.Collections.Generic;
using static IxmeTix.Berechnung.CTrasse;

namespace IxmeTix.Berechnung
{
    public partial class CTrasse
    {
        /// <summary>
        /// Fills the ref outputs for vertex index of H. H0 gets a copy of the vertex with a radius
        /// sign taken from the change of slope. s1 and l1 describe the grade coming in and s2 and
        /// l2 the grade going out, while lt1/lt2 and lht1/lht2 give the rounding lengths along the
        /// grades and along the station axis. Any output still NaN at the end was reached by no
        /// branch, and callers treat NaN as "not present". ABORT is returned only when anzH is 0.
        /// </summary>
        public RETURNCODE parameterTS(int index, ref ELEMENT_HOEHE H0, ref double lt1, ref double lt2, ref double s1, ref double l1, ref double lht1, ref double s2, ref double l2, ref double lht2)
        {
            // Reset every output to NaN first. getListOfGradHauptpunkte and
            // berechneIndexGradHptPkt rely on NaN to mean that no rounding length exists for this
            // vertex.
            H0.station = double.NaN;
            H0.hoehe = double.NaN;
            H0.radius = double.NaN;
            lt1 = double.NaN;
            lt2 = double.NaN;
            s1 = double.NaN;
            l1 = double.NaN;
            lht1 = double.NaN;
            s2 = double.NaN;
            l2 = double.NaN;
            lht2 = double.NaN;

            // With no vertices, H0 keeps NaN station, height and radius, and H0.art is left as the
            // caller passed it.
            if (this.anzH == 0)
            {
                return RETURNCODE.ABORT;
            }
            else
            {
                // Copy the vertex fields into H0 and only read H here, so the sign change of the
                // radius below affects only the caller's H0.
                H0.hoehe = H[index].hoehe;
                H0.radius = H[index].radius;
                H0.station = H[index].station;
                H0.art = H[index].art;

                // The first vertex has no incoming grade, so s1 and l1 stay NaN for index 0.
                if (index > 0)
                {
                    // l1 is the station distance back to the previous vertex, and s1 is the
                    // incoming slope times 1000. When CCommon.isNull reports l1, the slope is set
                    // to 0 and no division takes place. Example: previous vertex at station 100,
                    // height 10, and this one at 200, height 12, give l1 = 100 and s1 = 1000 * 2 /
                    // 100 = 20.
                    l1 = H[index].station - H[index - 1].station;
                    if (!CCommon.isNull(l1))
                        s1 = 1000 * (H[index].hoehe - H[index - 1].hoehe) / l1;
                    else
                        s1 = 0;
                }

                // Only vertices before the last one have an outgoing grade, so on the last vertex
                // s2 and l2 stay NaN.
                if ((index < anzH - 1))
                {
                    // l2 is this station minus the next one and the height difference is also this
                    // minus next, so their quotient is still the outgoing slope even though l2 is
                    // negative for rising stations. Continuing the example, a next vertex at
                    // station 300, height 11, gives l2 = -100 and s2 = 1000 * (12 - 11) / -100 =
                    // -10.
                    l2 = H[index].station - H[index + 1].station;
                    if (!CCommon.isNull(l2))
                        s2 = 1000 * (H[index].hoehe - H[index + 1].hoehe) / l2;
                    else
                        s2 = 0;
                }

                // The sign of the radius follows the change of slope: s1 - s2 < 0, a rising grade
                // change, gives a positive radius, and anything else gives a negative one. In the
                // example s1 - s2 = 20 - (-10) = 30, so H0.radius = -|radius|. If s1 or s2 is NaN
                // the comparison is false, which also yields a negative radius.
                if (s1 - s2 < 0)
                {
                    H0.radius = Math.Abs(H[index].radius);
                }
                else
                {
                    H0.radius = -Math.Abs(H[index].radius);
                }
                if (s1 - s2 < 0)
                {
                    H0.radius = Math.Abs(H[index].radius);
                }
                else
                {
                    H0.radius = -Math.Abs(H[index].radius);
                }

                // a, b and c are angles in radians, used only by the arc case below.
                double a;
                double b;
                double c;

                // The tangent lengths are computed only for vertices after the first, so at index
                // 0 lt1, lt2, lht1 and lht2 stay NaN.
                if (index > 0 & index <= anzH)
                {
                    // art selects how the vertex is rounded. Arts not listed here leave all four
                    // tangent lengths NaN, and getListOfGradHauptpunkte then emits no AA or AE for
                    // that vertex.
                    switch (H[index].art)
                    {
                        case (0): // Tangentenstation oder keine Parabeln
                            // No rounding: every length is 0, so the AA and AE stations equal the
                            // vertex station and getListOfGradHauptpunkte later drops them as
                            // duplicates of the NW point.
                            lht1 = 0;
                            lht2 = 0;
                            lt1 = 0;
                            lt2 = 0;
                            break;
                        case (1): // Bogenstation
                            // b and c are the inclination angles of the incoming and outgoing
                            // grade, and a is half of the interior angle between them. |radius /
                            // tan(a)| is therefore the tangent length along each grade, and the
                            // cosines project it onto the station axis. With slopes 20 and -10 and
                            // radius 5000: b ≈ 0.02, c ≈ 0.01, a = (π - 0.03) / 2, tan(a) ≈ 66.7,
                            // so lt1 = lt2 ≈ 75 and lht1, lht2 ≈ 75.
                            b = Math.Atan(s1 / 1000);
                            c = Math.Atan(-s2 / 1000);
                            a = (Math.PI - (b + c)) / 2;
                            lt1 = lt2 = Math.Abs((H[index].radius) / Math.Tan(a));
                            lht1 = Math.Abs((lt1 * Math.Cos(b)));
                            lht2 = Math.Abs((lt2 * Math.Cos(c)));
                            break;
                        case (3): // Klothoidenstation
                            // For art 3 the station-axis length is -radius / 2 times the slope
                            // change as a ratio, and lt1/lt2 add the height component through
                            // Pythagoras. This uses the unsigned-by-code H[index].radius, so its
                            // sign sets the sign of lht. Example: radius -5000 and s1 - s2 = 30
                            // give lht1 = 5000 / 2 * 0.03 = 75 and lt1 = sqrt(75² + (75 * 0.02)²)
                            // ≈ 75.015.
                            lht1 = lht2 = -(H[index].radius) / 2 * (s1 - s2) / 1000;
                            lt1 = Math.Sqrt(lht1 * lht1 + Math.Pow(lht1 * Math.Abs(s1) / 1000, 2));
                            lt2 = Math.Sqrt(lht2 * lht2 + Math.Pow(lht2 * Math.Abs(s2) / 1000, 2));
                            break;
                    }
                }
            }
            // OK is returned for any non-empty H, even when some outputs stayed NaN.
            return RETURNCODE.OK;
        }


        // Berechnet den Index des Elementes K, der dem Parameter 'station' am nächsten liegt
        public RETURNCODE berechneIndexAchseHptPkt(double station, ref int iIndex)
        {
            // The loop finds the element i whose interval (K[i].station, K[i+1].station] contains
            // station, and it passes over elements of art 6 and 7. The first interval also accepts
            // stations down to 0.0001 before K[0].station, and the last one up to 0.0001 beyond
            // its end. On success iIndex holds i; in every other case iIndex is -1 and ABORT is
            // returned.
            int i = -1;
            iIndex = -1;

            // Kein Kurvenelement vorhanden
            if (this.anzK == 0)
            {
                return RETURNCODE.ABORT;
            }

            // Station liegt außerhalb des Achsbereichs
            if (station < (this.statMinK - 0.0001) | station > (this.statMaxK + 0.0001))
            {
                // statMinK and statMaxK bound the axis, with the same 0.0001 tolerance the loop
                // applies at the first and last element.
                return RETURNCODE.ABORT;
            }

            // Keine Kopien aus PARSER übernehmen
            for (i = 0; i < anzK; i++)
            {
                // A station that lies exactly on a boundary belongs to the element that ends
                // there. Example: with K stations 0, 100, 250 and station 100, i = 0 matches
                // because 100 <= K[1].station, and getAchsHauptpunkt then works from element 0.
                if (i == 0)
                {
                    if (station > (K[i].station - 0.0001) && station <= K[i + 1].station
                        && K[i].art != 7 && K[i].art != 6)
                    {
                        break;
                    }
                }
                else if (i == anzK - 1)
                {
                    if (station > K[i].station && station <= (K[i + 1].station + 0.0001)
                        && K[i].art != 7 && K[i].art != 6)
                    {
                        break;
                    }
                }
                else
                {
                    if (station > K[i].station && station <= K[i + 1].station
                        && K[i].art != 7 && K[i].art != 6)
                    {
                        break;
                    }
                }
            }

            // The loop finished without a break, so no element of an eligible art contains the
            // station. This also happens when the only containing element has art 6 or 7.
            if (i >= anzK)
            {
                return RETURNCODE.ABORT;
            }

            // Index zurückgeben
            iIndex = i;
            return RETURNCODE.OK;
        }

        // Berechnet den Index des Elementes K, der dem Parameter 'station' am nächsten liegt
        public int berechneIndexAchseHptPkt(double station)
        {
            // This overload drops the return code and yields the index or -1, so -1 is the only
            // sign of failure.
            int tmp = -1;
            this.berechneIndexAchseHptPkt(station, ref tmp);
            return tmp;
        }

        // Berechnet den Index des Elementes H, der dem Parameter 'station' am nächsten liegt
        public RETURNCODE berechneIndexGradHptPkt(double station, ref int iIndex)
        {
            // Walks the H vertices in order and returns in iIndex the first vertex whose zone
            // contains station. The zone is either the straight stretch from the end of the
            // previous rounding (dRestmeter) up to the start of this vertex's rounding, or the
            // rounding itself from H.station - l1_i_sGesamt up to H.station + l2_i_sGesamt. Unlike
            // the K search, the range check has no tolerance. If no zone matches, iIndex stays -1
            // while OK is still returned.
            int i = 0;

            iIndex = -1;

            // Kein Kurvenelement vorhanden
            if (this.anzH == 0)
            {
                return RETURNCODE.ABORT;
            }

            // Station liegt außerhalb des Höhenbereichs
            if (station < (this.statMinH) | station > (this.statMaxH))
            {
                return RETURNCODE.ABORT;
            }

            ELEMENT_HOEHE H_i;
            double s1 = double.NaN;
            double s2 = double.NaN;
            double l1 = double.NaN;
            double l2 = double.NaN;
            double lht1 = double.NaN;
            double lht2 = double.NaN;

            double l1_i_sGesamt = double.NaN;
            double l2_i_sGesamt = double.NaN;

            // dRestmeter marks where the current straight stretch begins. It starts at the first
            // vertex and moves to the end of each rounding once a vertex has been checked.
            double dRestmeter = H[0].station;

            H_i = new ELEMENT_HOEHE(0, 0, 0);
            for (i = 0; i < (this.anzH); i++)
            {
                // The arguments fill parameterTS's slots in its own order. The locals lht1 and
                // lht2 here receive lt1 and lt2, and l1_i_sGesamt and l2_i_sGesamt receive
                // parameterTS's lht1 and lht2, the rounding lengths along the station axis.
                parameterTS(i, ref H_i, ref lht1, ref lht2, ref s1, ref l1, ref l1_i_sGesamt, ref s2, ref l2, ref l2_i_sGesamt);
                // A NaN length, as at the first vertex or for an art without tangent lengths,
                // counts as no rounding, so that vertex's rounding zone shrinks to nothing.
                if (double.IsNaN(l1_i_sGesamt))
                {
                    l1_i_sGesamt = 0;
                }
                if (double.IsNaN(l2_i_sGesamt))
                {
                    l2_i_sGesamt = 0;
                }

                // Übergangsbereich
                if (station >= dRestmeter && station < H_i.station - l1_i_sGesamt)
                {
                    // Station lies on the straight part before this vertex's rounding. Example:
                    // with dRestmeter 100, a vertex at 300 and both lengths 75, stations in [100,
                    // 225) match here and [225, 375) match the rounding branch below.
                    iIndex = i;
                    break;
                }
                else if (station >= H_i.station - l1_i_sGesamt && station < H_i.station + l2_i_sGesamt)
                {
                    iIndex = i;
                    break;
                }

                // The next straight stretch starts where this rounding ends, which for the example
                // above is 375.
                dRestmeter = H_i.station + l2_i_sGesamt;
            }

            return RETURNCODE.OK;
        }

        // Berechnet die dazugehörige Station eines Hauptpunktes
        public RETURNCODE getAchsHauptpunkt(double dStation, CALC_STATION_DIRECTION iStatDir, ref double dStationHptPkt, ref HAUPTPKTBEZ typ)
        {
            // Finds the axis main point next to dStation in the given direction and labels it.
            // berechneIndexAchseHptPkt supplies the element that holds dStation. The neighbour is
            // the next element when ASCENDING and the previous one otherwise, and their art codes,
            // plus for some pairs their radii, pick typ. Searching backwards from the first
            // element, or forwards from the last one, returns the axis begin or end instead.
            int iIndexAchseHptPkt = -1;
            int b_sNeu = -1;
            int iIndexOtherAchseHptPkt = -1;

            // These defaults are what an ABORT returns. UNBEKANNT also remains as typ when the art
            // pair matches none of the cases below.
            typ = HAUPTPKTBEZ.UNBEKANNT;
            dStationHptPkt = double.NaN;


            // Index des Achshauptpunktes, der am nächsten an der Station liegt, bestimmen
            if (this.berechneIndexAchseHptPkt(dStation, ref iIndexAchseHptPkt) != RETURNCODE.OK)
            {
                return RETURNCODE.ABORT;
            }

            // Going backwards from the first element there is no neighbour, so the axis start is
            // the answer. On bools the & evaluates both sides and acts as a logical and.
            if (iIndexAchseHptPkt == 0 & iStatDir == CALC_STATION_DIRECTION.DESCENDING)
            {
                // Startpunkt (1)
                typ = HAUPTPKTBEZ.ACHSBEGINN;
                dStationHptPkt = K[iIndexAchseHptPkt].station;
                return RETURNCODE.OK;
            }
            else if (iIndexAchseHptPkt == this.anzK - 1 && iStatDir == CALC_STATION_DIRECTION.ASCENDING)
            {
                // Endpunkt (2)
                typ = HAUPTPKTBEZ.ACHSENDE;
                // The axis end is the last element's station plus its length, because no following
                // element has a station to mark it.
                dStationHptPkt = this.K[iIndexAchseHptPkt].station + this.K[iIndexAchseHptPkt].laenge;
                return RETURNCODE.OK;
            }


            // Anderen Index bestimmen je nach dem welches Ende des Elementes
            // am nächsten zur gegebenen Station liegt

            if (iStatDir == CALC_STATION_DIRECTION.ASCENDING)
            {
                // b_sNeu holds the step from the found element to the other one, +1 or -1.
                // Subtracting it from iIndexOtherAchseHptPkt leads back to the found element,
                // which the transition-curve branch uses.
                iIndexOtherAchseHptPkt = iIndexAchseHptPkt + 1;
                b_sNeu = 1;
            }
            else
            {
                iIndexOtherAchseHptPkt = iIndexAchseHptPkt - 1;
                b_sNeu = -1;
            }

            double radiusAbsIndex;
            double radiusAbsOtherIndex;

            // Only radius1 of each element is compared. A magnitude below 0.00001 marks a
            // straight, per the existing comment, and becomes double.MaxValue, so in the default
            // branches a straight always counts as the larger radius. Example: found radius 0
            // against other radius 400 gives MaxValue > 400, which selects the end-type label of
            // that family.
            radiusAbsIndex = Math.Abs(K[iIndexAchseHptPkt].radius1);
            radiusAbsOtherIndex = Math.Abs(this.K[iIndexOtherAchseHptPkt].radius1);

            // wenn null wird vom parser eine Tangente erwartet
            if (radiusAbsIndex > -(0.00001) && radiusAbsIndex < 0.00001)
                radiusAbsIndex = double.MaxValue;

            if (radiusAbsOtherIndex > -(0.00001) && radiusAbsOtherIndex < 0.00001)
                radiusAbsOtherIndex = double.MaxValue;

            // The outer switch is on the found element's art and the inner switch on the
            // neighbour's art. The found element is never art 6 or 7, because the index search
            // skips them. In every branch a neighbour of art 6 yields RP and a neighbour of art 7
            // yields KS.
            switch (K[iIndexAchseHptPkt].art)
            {
                // Tangente
                case 0:
                    // Straight as the found element: the neighbour's art alone sets the label,
                    // except next to an arc, where the search direction decides.
                    switch (K[iIndexOtherAchseHptPkt].art)
                    {
                        // Bogen
                        case 1:
                            // Beginn Bogen
                            if (iIndexAchseHptPkt > iIndexOtherAchseHptPkt)
                            {
                                typ = HAUPTPKTBEZ.BE;

                            }
                            // Ende Bogen
                            else
                            {
                                typ = HAUPTPKTBEZ.BA;
                            }
                            break;

                        // Each art of this transition group gives UA next to a straight, whatever
                        // the direction.
                        case 2: // Übergangsbogen
                        case 8:
                        case 11:
                        case 15: // Spiegelklothoide
                        case 16: // asymmetrische Klothoide
                        case 17: // Doppelclothoide
                            // Anfang Übergangsbogen
                            typ = HAUPTPKTBEZ.UA;
                            break;

                        case 4: // Übergangsparabel
                            // Anfang Übergangsparabel
                            typ = HAUPTPKTBEZ.UAB;
                            break;

                        case 13: // Übergangsblossbogen
                            // UAbs
                            typ = HAUPTPKTBEZ.UAbs;
                            break;

                        case 6: // Radienpunkt
                            // Radienpunkt
                            typ = HAUPTPKTBEZ.RP;
                            break;
                        case 7:// sonstiger Knick
                               // KS
                            typ = HAUPTPKTBEZ.KS;
                            break;
                        case 5: // Übergangssinus
                                // Anfang Übergangssinus
                            typ = HAUPTPKTBEZ.UAS;
                            break;

                        case 10: // Übergangscosinus
                                 // Anfang Übergangscosinus
                            typ = HAUPTPKTBEZ.UAC;
                            break;

                        case 12: // Übergangsschramm
                                 // Anfang Übergangsschramm
                            typ = HAUPTPKTBEZ.UAss;
                            break;

                        case 3: // Übergangssinus klassisch
                                // Anfang Übergangssinus
                            typ = HAUPTPKTBEZ.UAs;
                            break;
                        case WIENER_BOGEN: // Wiener Bogen
                                           // Anfang Wiener Bogen
                            typ = HAUPTPKTBEZ.UAwb;
                            break;

                    }

                    break;
                // Bogen
                case 1:
                    // Arc as the found element: the label depends on what kind of element meets
                    // it.
                    switch (K[iIndexOtherAchseHptPkt].art)
                    {
                        // Tangente
                        case 0:
                            // BE
                            if (iIndexAchseHptPkt < iIndexOtherAchseHptPkt)
                            {
                                // This branch is true only when ASCENDING, so going forward from
                                // an arc onto a straight gives BE and going backward gives BA.
                                typ = HAUPTPKTBEZ.BE;
                            }
                            // BA
                            else
                            {
                                typ = HAUPTPKTBEZ.BA;
                            }

                            break;
                        // Bogen
                        case 1:
                            // BW
                            typ = HAUPTPKTBEZ.BW;

                            break;
                        case 2: // Übergangsbogen
                        case 8:
                        case 11:
                        case 15: // Spiegelklothoide
                        case 16: // asymmetrische Klothoide
                        case 17: // Doppelclothoide
                            // Next to a transition curve the label is UA only if the element after
                            // that curve (index other + 1, whatever the direction) is also an arc
                            // and the curve's |radius1| exceeds its |radius2|. A zero radius1, or
                            // any exception while reading the element after, gives UE. Example:
                            // radius1 800 and radius2 400 followed by an arc give UA.
                            try
                            {
                                if (K[iIndexOtherAchseHptPkt].radius1 != 0 && K[iIndexOtherAchseHptPkt].radius1 != 0)
                                {
                                    if (K[iIndexOtherAchseHptPkt + 1].art == 1)
                                    {
                                        if (Math.Abs(K[iIndexOtherAchseHptPkt].radius1) > Math.Abs(K[iIndexOtherAchseHptPkt].radius2))
                                        {
                                            typ = HAUPTPKTBEZ.UA;
                                        }
                                        else
                                        {
                                            typ = HAUPTPKTBEZ.UE;
                                        }
                                    }
                                    else
                                    {
                                        typ = HAUPTPKTBEZ.UE;
                                    }
                                }
                                else
                                {
                                    typ = HAUPTPKTBEZ.UE;
                                }
                            }
                            catch
                            {
                                typ = HAUPTPKTBEZ.UE;
                            }
                            break;

                        case 4: // Übergangsparabel
                                // Ende Übergangsparabel
                            typ = HAUPTPKTBEZ.UEB;
                            break;

                        case 13: // Übergangsblossbogen
                                 // Ende Übergangsblossbogen
                            typ = HAUPTPKTBEZ.UEbs;
                            break;

                        case 6:
                            // Radienpunkt
                            typ = HAUPTPKTBEZ.RP;
                            break;

                        case 7: // sonstiger Knick
                                // KS
                            typ = HAUPTPKTBEZ.KS;
                            break;

                        case 12: // Übergangsschramm
                                 // Ende Übergangsschramm
                            typ = HAUPTPKTBEZ.UEss;
                            break;

                        case 3: // Übergangssinus klassisch
                                // Ende Übergangssinus
                            typ = HAUPTPKTBEZ.UEs;
                            break;

                        case WIENER_BOGEN: // Wiener Bogen
                                           // Ende Wiener Bogen
                            typ = HAUPTPKTBEZ.UEwb;
                            break;
                    }

                    break;
                // Übergangsbogen
                case 2:
                case 8:
                case 11:
                case 15: // Spiegelklothoide
                case 16: // asymmetrische Klothoide
                case 17: // Doppelclothoide
                    // Transition curve as the found element: the neighbour's art decides, and the
                    // radius comparison settles any art not listed.
                    switch (K[iIndexOtherAchseHptPkt].art)
                    {
                        // Tangente
                        case 0:
                            // UA
                            typ = HAUPTPKTBEZ.UA;

                            break;
                        // Bogen
                        case 1:
                            // ist die andere Krümmung 0 ? -> UE

                            if (K[iIndexOtherAchseHptPkt - b_sNeu].radius1 < 0.000001 && K[iIndexOtherAchseHptPkt - b_sNeu].radius1 > -(0.000001))
                            {
                                // iIndexOtherAchseHptPkt - b_sNeu is the found element again in
                                // both directions; for example, ascending from index 4 gives 5 - 1
                                // = 4. A near-zero radius1 on it gives UE. Otherwise the result is
                                // UA when the arc's |radius1| exceeds the transition's |radius1|,
                                // else UE. Example: arc 600 against transition 900 gives UE.
                                typ = HAUPTPKTBEZ.UE;
                            }
                            else
                            {

                                if (Math.Abs(K[iIndexOtherAchseHptPkt].radius1) > Math.Abs(K[iIndexOtherAchseHptPkt - b_sNeu].radius1))
                                {
                                    typ = HAUPTPKTBEZ.UA;

                                }
                                else
                                {
                                    typ = HAUPTPKTBEZ.UE;

                                }

                            }
                            break;
                        case 2: // Übergangsbogen
                        case 8:
                        case 11:
                        case 15: // Spiegelklothoide
                        case 16: // asymmetrische Klothoide
                        case 17: // Doppelclothoide
                            // Two transition curves of this group meeting each other always give
                            // UA.
                            typ = HAUPTPKTBEZ.UA;
                            break;

                        case 6:
                            // Radienpunkt
                            typ = HAUPTPKTBEZ.RP;
                            break;

                        case 13: // Übergangsblossbogen
                                 // UAbs
                            typ = HAUPTPKTBEZ.UAbs;
                            break;

                        case WIENER_BOGEN: // Wiener Bogen
                                           // UAwb
                            typ = HAUPTPKTBEZ.UAwb;
                            break;

                        case 7: // sonstiger Knick
                                // KS
                            typ = HAUPTPKTBEZ.KS;
                            break;

                        // Other neighbour arts, such as 3, 4, 5, 10 or 12, are settled by radius.
                        // A larger |radius1| on the found element gives UE, otherwise UA, with
                        // near-zero radii counted as double.MaxValue.
                        default:
                            if ((radiusAbsIndex > radiusAbsOtherIndex))
                            {
                                typ = HAUPTPKTBEZ.UE;

                            }
                            else
                            {
                                typ = HAUPTPKTBEZ.UA;

                            }

                            break;
                    }

                    break;
                // Übergangsparabel
                case 4:
                    // Found element of art 4: a straight neighbour gives UAB, an arc gives UEB,
                    // and any other art goes to the radius comparison.
                    switch (K[iIndexOtherAchseHptPkt].art)
                    {
                        // Tangente
                        case 0:
                            // Anfang Übergangsparabel
                            typ = HAUPTPKTBEZ.UAB;

                            break;
                        // Bogen
                        case 1:
                            // Ende Übergangsparabel
                            typ = HAUPTPKTBEZ.UEB;

                            break;

                        case 6:
                            // Radienpunkt
                            typ = HAUPTPKTBEZ.RP;
                            break;

                        case 7:// sonstiger Knick
                               // KS
                            typ = HAUPTPKTBEZ.KS;
                            break;

                        default:
                            // Example: found radius1 300 against a neighbour radius1 of 0, which
                            // counts as MaxValue. 300 > MaxValue is false, so the label is UAB.
                            if ((radiusAbsIndex > radiusAbsOtherIndex))
                            {
                                typ = HAUPTPKTBEZ.UEB;

                            }
                            else
                            {
                                typ = HAUPTPKTBEZ.UAB;

                            }

                            break;
                    }

                    break;
                // Übergangsblossbogen
                case 13:
                    // Found element of art 13: same pattern with the bs labels, UAbs next to a
                    // straight and UEbs next to an arc.
                    switch (K[iIndexOtherAchseHptPkt].art)
                    {
                        // Tangente
                        case 0:
                            // Anfang Übergangsblossbogen
                            typ = HAUPTPKTBEZ.UAbs;

                            break;
                        // Bogen
                        case 1:
                            // Ende Übergangsblossbogen
                            typ = HAUPTPKTBEZ.UEbs;

                            break;

                        case 6:
                            // Radienpunkt
                            typ = HAUPTPKTBEZ.RP;
                            break;

                        case 7: // sonstiger Knick
                                // KS
                            typ = HAUPTPKTBEZ.KS;
                            break;

                        default:
                            if ((radiusAbsIndex > radiusAbsOtherIndex))
                            {
                                typ = HAUPTPKTBEZ.UEbs;

                            }
                            else
                            {
                                typ = HAUPTPKTBEZ.UAbs;

                            }

                            break;
                    }

                    break;

                // Übergangssinus
                case 5:
                    // Found element of art 5: same pattern with UAS and UES, and equal radii fall
                    // to UAS because the test is strictly greater.
                    switch (K[iIndexOtherAchseHptPkt].art)
                    {
                        // Tangente
                        case 0:
                            // Anfang Übergangssinus
                            typ = HAUPTPKTBEZ.UAS;

                            break;
                        // Bogen
                        case 1:
                            // Ende Übergangssinus
                            typ = HAUPTPKTBEZ.UES;

                            break;

                        case 6:
                            // Radienpunkt
                            typ = HAUPTPKTBEZ.RP;
                            break;
                        case 7: // sonstiger Knick
                                // KS
                            typ = HAUPTPKTBEZ.KS;
                            break;

                        default:
                            if ((radiusAbsIndex > radiusAbsOtherIndex))
                            {
                                typ = HAUPTPKTBEZ.UES;

                            }
                            else
                            {
                                typ = HAUPTPKTBEZ.UAS;

                            }

                            break;
                    }

                    break;
                // Übergangscosinus
                case 10:
                    // Found element of art 10: same pattern with UAC and UEC.
                    switch (K[iIndexOtherAchseHptPkt].art)
                    {
                        // Tangente
                        case 0:
                            // Anfang Übergangscosinus
                            typ = HAUPTPKTBEZ.UAC;

                            break;
                        // Bogen
                        case 1:
                            // Ende Übergangscosinus
                            typ = HAUPTPKTBEZ.UEC;

                            break;

                        case 6:
                            // Radienpunkt
                            typ = HAUPTPKTBEZ.RP;
                            break;
                        case 7: // sonstiger Knick
                                // KS
                            typ = HAUPTPKTBEZ.KS;
                            break;

                        default:
                            if ((radiusAbsIndex > radiusAbsOtherIndex))
                            {
                                typ = HAUPTPKTBEZ.UEC;

                            }
                            else
                            {
                                typ = HAUPTPKTBEZ.UAC;

                            }

                            break;
                    }

                    break;

                // Übergangssinus
                case 3:
                    // Found element of art 3: same pattern with the lower-case UAs and UEs labels,
                    // which are distinct from UAS and UES used for art 5.
                    switch (K[iIndexOtherAchseHptPkt].art)
                    {
                        // Tangente
                        case 0:
                            // Anfang Übergangssinus
                            typ = HAUPTPKTBEZ.UAs;

                            break;
                        // Bogen
                        case 1:
                            // Ende Übergangssinus
                            typ = HAUPTPKTBEZ.UEs;

                            break;

                        case 6:
                            // Radienpunkt
                            typ = HAUPTPKTBEZ.RP;
                            break;
                        case 7: // sonstiger Knick
                                // KS
                            typ = HAUPTPKTBEZ.KS;
                            break;

                        default:
                            if ((radiusAbsIndex > radiusAbsOtherIndex))
                            {
                                typ = HAUPTPKTBEZ.UEs;

                            }
                            else
                            {
                                typ = HAUPTPKTBEZ.UAs;

                            }

                            break;
                    }

                    break;
                // Schramm
                case 12:
                    // Found element of art 12: same pattern with UAss and UEss.
                    switch (K[iIndexOtherAchseHptPkt].art)
                    {
                        // Tangente
                        case 0:
                            // Anfang Übergangsschramm
                            typ = HAUPTPKTBEZ.UAss;

                            break;
                        // Bogen
                        case 1:
                            // Ende Übergangsschramm
                            typ = HAUPTPKTBEZ.UEss;

                            break;

                        case 6:
                            // Radienpunkt
                            typ = HAUPTPKTBEZ.RP;
                            break;
                        case 7: // sonstiger Knick
                                // KS
                            typ = HAUPTPKTBEZ.KS;
                            break;

                        default:
                            if ((radiusAbsIndex > radiusAbsOtherIndex))
                            {
                                typ = HAUPTPKTBEZ.UEss;

                            }
                            else
                            {
                                typ = HAUPTPKTBEZ.UAss;

                            }

                            break;
                    }

                    break;

                case WIENER_BOGEN: // Wiener Bogen
                    // Found element of art WIENER_BOGEN: same pattern with UAwb and UEwb.
                    switch (K[iIndexOtherAchseHptPkt].art)
                    {
                        // Tangente
                        case 0:
                            // Anfang Wiener Bogen
                            typ = HAUPTPKTBEZ.UAwb;
                            break;
                        // Bogen
                        case 1:
                            // Ende Wiener Bogen
                            typ = HAUPTPKTBEZ.UEwb;
                            break;

                        case 6:
                            // Radienpunkt
                            typ = HAUPTPKTBEZ.RP;
                            break;

                        case 7: // sonstiger Knick
                                // KS
                            typ = HAUPTPKTBEZ.KS;
                            break;

                        default:
                            if ((radiusAbsIndex > radiusAbsOtherIndex))
                            {
                                typ = HAUPTPKTBEZ.UEwb;
                            }
                            else
                            {
                                typ = HAUPTPKTBEZ.UAwb;
                            }
                            break;
                    }
                    break;


            }



            // Ascending returns the start station of the following element, and descending returns
            // the start station of the found element itself.
            if (iStatDir == CALC_STATION_DIRECTION.ASCENDING)
            {
                dStationHptPkt = K[iIndexOtherAchseHptPkt].station;
            }
            else
            {
                dStationHptPkt = K[iIndexAchseHptPkt].station;
            }

            return RETURNCODE.OK;
        }

        /// <summary>
        /// Returns the index in listHptPkt of the point nearest to dStation in the search
        /// direction. It returns -1 when no point lies that way, or when iStatDir is neither
        /// ASCENDING nor DESCENDING. Ascending accepts points at or after dStation; descending
        /// accepts only points strictly before it. Ties use &lt;=, so of two equally distant points
        /// the later list entry wins. Example: stations 0, 50, 100 and dStation 60 give index 2
        /// ascending and index 1 descending.
        /// </summary>
        public int getIndexOfHptPkt(CALC_STATION_DIRECTION iStatDir, double dStation, List<ELEMENT_HPTPKT> listHptPkt)
        {
            int iIndex = -1;
            double diff = double.NaN;
            double kleinsteDiff = double.MaxValue;

            // Each entry is checked, so the list does not need to be sorted by station.
            for (int j = 0; j < listHptPkt.Count; j++)
            {
                // aufsteigend
                if (iStatDir == CALC_STATION_DIRECTION.ASCENDING)
                {
                    diff = dStation - listHptPkt[j].station;

                    // nur führende Hauptpunkte
                    if (diff > 0)
                    {
                        continue;
                    }

                    diff = Math.Abs(diff);

                    // Wenn betragsmäßig kleiner oder gleich, dann wird übernommen
                    if (diff <= kleinsteDiff)
                    {
                        kleinsteDiff = diff;
                        iIndex = j;
                    }
                }
                // absteigend
                else if (iStatDir == CALC_STATION_DIRECTION.DESCENDING)
                {
                    diff = dStation - listHptPkt[j].station;

                    // nur folgende Hauptpunkte
                    if (diff <= 0)
                    {
                        continue;
                    }

                    diff = Math.Abs(diff);

                    // Wenn betragsmäßig kleiner oder gleich, dann wird übernommen
                    if (diff <= kleinsteDiff)
                    {
                        kleinsteDiff = diff;
                        iIndex = j;
                    }
                }
            }
            return iIndex;
        }

        /// <summary>
        /// Builds the gradient main points in vertex order. The first vertex gives GRADBEGINN and
        /// the last GRADENDE. Each vertex between them gives an AA at the start of its rounding, an
        /// NW at the vertex and an AE at the end of its rounding, using the station-axis lengths
        /// from parameterTS. A second pass then removes any AA or AE that sits exactly on its NW.
        /// H[0] is read before the loop, so at least one vertex is needed.
        /// </summary>
        public List<ELEMENT_HPTPKT> getListOfGradHauptpunkte()
        {
            int i;
            ELEMENT_HOEHE H_i;

            double l1 = double.NaN;
            double l2 = double.NaN;
            double lht1 = double.NaN;
            double lht2 = double.NaN;

            double l1_i_sGesamt = double.NaN;
            double l2_i_sGesamt = double.NaN;
            double s1 = double.NaN;
            double s2 = double.NaN;


            H_i = new ELEMENT_HOEHE(0, 0, 0);

            List<ELEMENT_HPTPKT> listHptPkt = new List<ELEMENT_HPTPKT>();
            List<ELEMENT_HPTPKT> listHptPkt_neu = new List<ELEMENT_HPTPKT>();

            ELEMENT_HPTPKT hptpkt;

            double dRestmeter = this.H[0].station;

            for (i = 0; i < (this.anzH); i++)
            {
                // Same argument order as in berechneIndexGradHptPkt: l1_i_sGesamt and l2_i_sGesamt
                // receive the station-axis lengths lht1 and lht2.
                this.parameterTS(i, ref H_i, ref lht1, ref lht2, ref s1, ref l1, ref l1_i_sGesamt, ref s2, ref l2, ref l2_i_sGesamt);

                // The first and last vertices get only a begin or end point; their rounding
                // lengths are not used.
                if (i == 0)
                {
                    hptpkt = new ELEMENT_HPTPKT();
                    hptpkt.typ = HAUPTPKTBEZ.GRADBEGINN;
                    hptpkt.station = H_i.station;

                    listHptPkt.Add(hptpkt);
                }
                else if (i == anzH - 1)
                {
                    hptpkt = new ELEMENT_HPTPKT();
                    hptpkt.typ = HAUPTPKTBEZ.GRADENDE;
                    hptpkt.station = H_i.station;

                    listHptPkt.Add(hptpkt);
                }
                else
                {
                    // A NaN length means parameterTS computed no rounding for this art, so no AA
                    // or AE is emitted and only the NW remains. Example: a vertex at 200 with
                    // length 75 on both sides gives AA at 125, NW at 200 and AE at 275.
                    if (!double.IsNaN(l1_i_sGesamt))
                    {
                        hptpkt = new ELEMENT_HPTPKT();
                        hptpkt.typ = HAUPTPKTBEZ.AA;
                        hptpkt.station = H_i.station - l1_i_sGesamt;

                        listHptPkt.Add(hptpkt);
                    }

                    hptpkt = new ELEMENT_HPTPKT();
                    hptpkt.typ = HAUPTPKTBEZ.NW;
                    hptpkt.station = H_i.station;

                    listHptPkt.Add(hptpkt);

                    if (i < (anzH))
                    {
                        if (!double.IsNaN(l2_i_sGesamt))
                        {
                            hptpkt = new ELEMENT_HPTPKT();
                            hptpkt.typ = HAUPTPKTBEZ.AE;
                            hptpkt.station = H_i.station + l2_i_sGesamt;

                            listHptPkt.Add(hptpkt);
                        }
                    }
                }
            }

            // Doppelte AA und AE in nur ein NW umwandeln
            for (i = 0; i < listHptPkt.Count; i++)
            {
                // The second pass copies entries into listHptPkt_neu in their existing order,
                // leaving out only duplicates.
                double station = double.NaN;

                // AA
                if (listHptPkt[i].typ == HAUPTPKTBEZ.AA)
                {
                    station = listHptPkt[i].station;

                    // danach NW => AA löschen
                    if (i <= listHptPkt.Count - 1 && listHptPkt[i + 1].typ == HAUPTPKTBEZ.NW)
                    {
                        // Equality is exact, so an AA is dropped only when its station matches the
                        // following NW's station exactly, as happens with the zero lengths of art
                        // 0.
                        if (station != listHptPkt[i + 1].station)
                        {
                            listHptPkt_neu.Add(listHptPkt[i]);
                        }
                    }
                    // nicht danach NW => stehen lassen (übernehmen)
                    else
                    {
                        listHptPkt_neu.Add(listHptPkt[i]);
                    }
                }
                // AE
                else if (listHptPkt[i].typ == HAUPTPKTBEZ.AE)
                {
                    station = listHptPkt[i].station;

                    // vorher NW => AE löschen
                    if (i > 0 && listHptPkt[i - 1].typ == HAUPTPKTBEZ.NW)
                    {
                        // This mirrors the AA rule: an AE whose station equals that of the NW just
                        // before it is dropped. GRADBEGINN, GRADENDE and NW entries always pass
                        // through.
                        if (station != listHptPkt[i - 1].station)
                        {
                            listHptPkt_neu.Add(listHptPkt[i]);
                        }
                    }
                    // nicht vorher NW => stehen lassen (übernehmen)
                    else
                    {
                        listHptPkt_neu.Add(listHptPkt[i]);
                    }
                }
                // sonstige stehen lassen (übernehmen)
                else
                {
                    listHptPkt_neu.Add(listHptPkt[i]);
                }
            }

            // The returned list keeps the order of the first pass.
            return listHptPkt_neu;
        }

        // Berechnet die dazugehörige Station eines in der Höhe wichtigen Hauptpunktes
        public RETURNCODE getGradHauptpunkt(double dStation, CALC_STATION_DIRECTION iStatDir, ref double dStationHptPkt, ref HAUPTPKTBEZ typ)
        {
            // Returns the next gradient main point from dStation in iStatDir. It first checks that
            // H is not empty and that dStation lies within statMinH..statMaxH, with a 0.0001
            // tolerance. Each call rebuilds the whole list through getListOfGradHauptpunkte and
            // picks the entry with getIndexOfHptPkt. When no point lies in that direction the
            // result is still OK, with typ UNBEKANNT and station NaN.
            int iIndexHptPkt = -1;

            typ = HAUPTPKTBEZ.UNBEKANNT;
            dStationHptPkt = double.NaN;

            // Kein Kurvenelement vorhanden
            if (this.anzH == 0)
            {
                return RETURNCODE.ABORT;
            }

            // Station liegt außerhalb des Höhenbereichs
            if (dStation < (this.statMinH - 0.0001) | dStation > (this.statMaxH + 0.0001))
            {
                return RETURNCODE.ABORT;
            }


            List<ELEMENT_HPTPKT> listHptPkt = new List<ELEMENT_HPTPKT>();
            listHptPkt = this.getListOfGradHauptpunkte();

            // Ascending also returns a point lying exactly on dStation, while descending returns
            // only points strictly before it.
            iIndexHptPkt = this.getIndexOfHptPkt(iStatDir, dStation, listHptPkt);

            if (iIndexHptPkt > -1)
            {
                typ = listHptPkt[iIndexHptPkt].typ;
                dStationHptPkt = listHptPkt[iIndexHptPkt].station;
            }

            return RETURNCODE.OK;
        }
        public List<ELEMENT_HPTPKT> getListOfUeHauptpunkte()
        {
            // Lists the main points of U in element order. The first element gives UEBEGINN and
            // the last UEENDE. Each element between gets an RA- or RE-family point, decided by how
            // ueber1 and ueber2 change towards the next relevant element, or from the previous one
            // when they do not change. Elements of art 6 and 7 produce no point and are also
            // skipped when neighbours are looked up.
            List<ELEMENT_HPTPKT> listUebHptPkt = new List<ELEMENT_HPTPKT>();
            ELEMENT_HPTPKT hptpkt;

            // reverseEnd is set when a direction is found and cleared again in step 4 of the same
            // iteration; only step 4 reads it.
            bool reverseEnd = false;

            for (int i = 0; i <= anzU - 1; i++)
            {
                //* 1. Sonstiger Knick und Radiuspkt. ueberspringen
                if (U[i].art != 6 && U[i].art != 7)
                {
                    // Beginn
                    if ((i == 0))
                    {
                        // UEBEGINN
                        hptpkt = new ELEMENT_HPTPKT();
                        // UEBEGINN is added only if U[0] itself is not art 6 or 7, since the outer
                        // test applies to index 0 too.
                        hptpkt.station = U[i].station;
                        hptpkt.typ = HAUPTPKTBEZ.UEBEGINN;

                        listUebHptPkt.Add(hptpkt);
                    }

                    // Ende 
                    else if ((i == anzU - 1))
                    {
                        // UEENDE
                        hptpkt = new ELEMENT_HPTPKT();
                        hptpkt.station = U[i].station;
                        hptpkt.typ = HAUPTPKTBEZ.UEENDE;

                        listUebHptPkt.Add(hptpkt);
                    }
                    else
                    {
                        // 2. kein Knick > vorher suchen
                        int i_sp = i + 1;
                        // i_sp walks forward and i_vor backward past elements of art 6 and 7. They
                        // stop at U.Count - 1 and at 0 even when those elements are themselves art
                        // 6 or 7, and the clamps after the loops keep both inside U.
                        int i_vor = i - 1;

                        while (i_sp < U.Count - 1 && (U[i_sp].art == 6 || U[i_sp].art == 7))
                            i_sp += 1;
                        while (i_vor > 0 && (U[i_vor].art == 6 || U[i_vor].art == 7))
                            i_vor -= 1;
                        if (i_vor < 0)
                            i_vor = 0;
                        if (i_sp > U.Count - 1)
                            i_sp = U.Count - 1;

                        hptpkt = new ELEMENT_HPTPKT();
                        hptpkt.station = U[i].station;

                        double diff1 = double.MaxValue;
                        double diff2 = double.MaxValue;
                        double diff = double.MaxValue;

                        //* 3. Akt. und Davor vergleich => RA/RE
                        double ueberDiff1 = (U[i].ueber1 - U[i_sp].ueber1);
                        diff2 = (U[i].ueber2 - U[i_sp].ueber2);

                        diff1 = ueberDiff1;
                        if (diff2 < -0.00001 || diff2 > 0.00001)
                            diff1 = diff2;

                        diff = diff1;
                        // Only an exact 0 triggers the fallback to the previous element, which
                        // uses the same ueber2-before-ueber1 rule; a tiny nonzero ueber1
                        // difference does not.
                        if (diff1 == 0.0)
                        {
                            // dann einmal die Ueberhoehungen vom Letzten vergleichen
                            double d1 = (U[i].ueber1 - U[i_vor].ueber1);
                            double d2 = (U[i].ueber2 - U[i_vor].ueber2);

                            diff = d1;
                            if (d2 < -0.00001 || d2 > 0.00001)
                                diff = d2;
                        }

                        // Durchgehende Ueberhoehung
                        if (diff < 0)
                        {
                            reverseEnd = true;
                            if (U[i].art == 4 || U[i_vor].art == 4)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.RAB;
                            }
                            else if (U[i].art == 3 || U[i_vor].art == 3)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.RAs;
                            }
                            else if (U[i].art == SCHRAMM1 || U[i_vor].art == SCHRAMM1)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.RAss;
                            }
                            else if (U[i].art == BLOSS1FG || U[i_vor].art == BLOSS1FG)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.RAbs;
                            }
                            else if (U[i].art == WIENER_BOGEN || U[i_vor].art == WIENER_BOGEN)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.RAwb;
                            }
                            else if (U[i].art == 5 || U[i_vor].art == 5)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.RAsins;
                            }
                            else if (U[i].art == COSINUSOIDE || U[i_vor].art == COSINUSOIDE)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.RAcoss;
                            }
                            else
                            {
                                hptpkt.typ = HAUPTPKTBEZ.RA;
                            }
                        }
                        else if (diff > 0)
                        {
                            // A positive diff gives the RE family, with the suffix chosen in the
                            // same order as for RA.
                            reverseEnd = true;
                            if (U[i].art == 4 || U[i_vor].art == 4)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.REB;
                            }
                            else if (U[i].art == 3 || U[i_vor].art == 3)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.REs;
                            }
                            else if (U[i].art == SCHRAMM1 || U[i_vor].art == SCHRAMM1)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.REss;
                            }
                            else if (U[i].art == BLOSS1FG || U[i_vor].art == BLOSS1FG)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.REbs;
                            }
                            else if (U[i].art == WIENER_BOGEN || U[i_vor].art == WIENER_BOGEN)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.REwb;
                            }
                            else if (U[i].art == 5 || U[i_vor].art == 5)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.REsins;
                            }
                            else if (U[i].art == COSINUSOIDE || U[i_vor].art == COSINUSOIDE)
                            {
                                hptpkt.typ = HAUPTPKTBEZ.REcoss;
                            }
                            else
                            {
                                hptpkt.typ = HAUPTPKTBEZ.RE;
                            }
                        }

                        // 4. reverseEnd gesetzt
                        if (reverseEnd)
                        {
                            // This step assigns the type again from the same diff and the same art
                            // tests, then clears reverseEnd, so the resulting typ matches the one
                            // set in step 3.
                            if (diff < 0)
                            {
                                // diese Hptpkt (RA) ist beendet
                                reverseEnd = false;

                                if (U[i].art == 4 || U[i_vor].art == 4)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAB;
                                }
                                else if (U[i].art == 3 || U[i_vor].art == 3)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAs;
                                }
                                else if (U[i].art == SCHRAMM1 || U[i_vor].art == SCHRAMM1)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAss;
                                }
                                else if (U[i].art == BLOSS1FG || U[i_vor].art == BLOSS1FG)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAbs;
                                }
                                else if (U[i].art == WIENER_BOGEN || U[i_vor].art == WIENER_BOGEN)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAwb;
                                }
                                else if (U[i].art == 5 || U[i_vor].art == 5)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAsins;
                                }
                                else if (U[i].art == COSINUSOIDE || U[i_vor].art == COSINUSOIDE)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAcoss;
                                }
                                else
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RA;
                                }
                                // Durchgehenden UH-Bereich beendet
                            }
                            else if (diff > 0)
                            {
                                // diese Hptpkt (RE) ist beendet
                                reverseEnd = false;

                                if (U[i].art == 4 || U[i_vor].art == 4)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.REB;
                                }
                                else if (U[i].art == 3 || U[i_vor].art == 3)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.REs;
                                }
                                else if (U[i].art == SCHRAMM1 || U[i_vor].art == SCHRAMM1)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.REss;
                                }
                                else if (U[i].art == BLOSS1FG || U[i_vor].art == BLOSS1FG)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.REbs;
                                }
                                else if (U[i].art == WIENER_BOGEN || U[i_vor].art == WIENER_BOGEN)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.REwb;
                                }
                                else if (U[i].art == 5 || U[i_vor].art == 5)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.REsins;
                                }
                                else if (U[i].art == COSINUSOIDE || U[i_vor].art == COSINUSOIDE)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.REcoss;
                                }
                                else
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RE;
                                }
                                // Durchgehenden UH-Bereich beendet
                            }
                        }

                        // 5. Ueberhoehung besteht im gesamten Parameterintervall weiterhin nicht (0.0) = NONE
                        if (hptpkt.typ != HAUPTPKTBEZ.UNBEKANNT)
                        {
                            // A type other than UNBEKANNT is present only if diff was nonzero;
                            // with diff exactly 0 neither branch ran and typ keeps the value
                            // ELEMENT_HPTPKT starts with. For elements past index 1 and before the
                            // last, the gap |ueber1 - ueber2| is tested against the neighbouring
                            // gaps scaled by distance. Within ±1e-12 the point becomes NONE and is
                            // skipped without being added. Example: previous gap 0.06 at station
                            // 0, next gap 0.02 at 100 and this gap 0.04 at 50 give 0.04 * 50 / 100
                            // = 0.02 and 0.04 - |0.06 - 0.02| = 0, so the point is dropped.
                            if (i > 1 && i < U.Count - 1)
                            {
                                double davorStation = U[i_vor].station;
                                double aktStation = U[i].station;
                                double nachStation = U[i_sp].station;

                                double davorDiffAbs = Math.Abs(U[i_vor].ueber1 - U[i_vor].ueber2);
                                double aktDiffAbs = Math.Abs(U[i].ueber1 - U[i].ueber2);
                                double nachDiffAbs = Math.Abs(U[i_sp].ueber1 - U[i_sp].ueber2);

                                double deltaStation = Math.Abs(nachStation - davorStation);
                                double deltaStationAkt = Math.Abs(davorStation - aktStation);

                                double deltaDiffNullPruef = (Math.Abs(davorDiffAbs - nachDiffAbs) * deltaStationAkt / deltaStation);
                                double tmp_result = aktDiffAbs - Math.Abs(davorDiffAbs - deltaDiffNullPruef);

                                if (tmp_result < 0.000000000001 && tmp_result > -(0.000000000001))
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.NONE;
                                    // continue skips the Add below, so a NONE point never reaches
                                    // the list.
                                    continue;
                                }
                            }

                            // Aenderung von RE nach RA
                            if (i > 1)
                            {
                                // From the third element on, an RE-family type becomes its RA
                                // counterpart when the previous relevant element has a larger,
                                // nonzero gap |ueber1 - ueber2| than this one. Example: a previous
                                // gap of 0.05 and a current gap of 0.03 turn RE into RA. The eight
                                // families are each checked the same way, one after another.
                                double davorDiff = Math.Abs(U[i_vor].ueber1 - U[i_vor].ueber2);
                                double aktDiff = Math.Abs(U[i].ueber1 - U[i].ueber2);
                                // Aenderung von RE nach RA
                                if (hptpkt.typ == HAUPTPKTBEZ.RE && davorDiff > aktDiff && davorDiff != 0.0)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RA;
                                }

                                // Aenderung von REB nach RAB
                                if (hptpkt.typ == HAUPTPKTBEZ.REB && davorDiff > aktDiff && davorDiff != 0.0)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAB;
                                }

                                // Aenderung von REs nach RAs
                                if (hptpkt.typ == HAUPTPKTBEZ.REs && davorDiff > aktDiff && davorDiff != 0.0)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAs;
                                }

                                // Aenderung von REwb nach RAwb
                                if (hptpkt.typ == HAUPTPKTBEZ.REwb && davorDiff > aktDiff && davorDiff != 0.0)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAwb;
                                }

                                // Aenderung von REss nach RAss
                                if (hptpkt.typ == HAUPTPKTBEZ.REss && davorDiff > aktDiff && davorDiff != 0.0)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAss;
                                }

                                // Aenderung von REbs nach RAbs
                                if (hptpkt.typ == HAUPTPKTBEZ.REbs && davorDiff > aktDiff && davorDiff != 0.0)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAbs;
                                }

                                // Aenderung von REsins nach RAsins
                                if (hptpkt.typ == HAUPTPKTBEZ.REsins && davorDiff > aktDiff && davorDiff != 0.0)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAsins;
                                }

                                // Aenderung von REcoss nach RAcoss
                                if (hptpkt.typ == HAUPTPKTBEZ.REcoss && davorDiff > aktDiff && davorDiff != 0.0)
                                {
                                    hptpkt.typ = HAUPTPKTBEZ.RAcoss;
                                }
                            }


                            // Hptpkt anfuegen
                            listUebHptPkt.Add(hptpkt);

                        }
                    }
                }
            }

            // The order follows U. UEBEGINN and UEENDE are added unconditionally for eligible end
            // elements, while interior points are added only if they got a type and were not
            // dropped as NONE.
            return listUebHptPkt;

        }

    }
}
