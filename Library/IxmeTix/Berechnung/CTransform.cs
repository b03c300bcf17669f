/*
 * Converts between route coordinates (station, lateral offset, height) and 3D points on a
 * horizontal axis, optionally tied to a second stationing route. The constructor loads achse from
 * HorAlignmentFile and, if given, kilometer from HorAlignmentKmFile, and attaches the vertical and
 * cant files to one of them according to GradBezugZuKmtr and UeBezugZuKmtr. berechnePunkt maps a
 * route station to an axis station and builds the axis point. It applies the
 * gradient-perpendicular or cant-perpendicular variant chosen by BerSenkGrad and BerSenkZurUe,
 * takes height and cant from the route where configured, and adds the cant height last. Umformung
 * runs the reverse through one of four private routines.
 */
using System;
using static System.Math;
using static IxmeTix.Berechnung.CCalc;
using static IxmeTix.CCommon;
using static IxmeTix.Berechnung.CTransform;

namespace IxmeTix.Berechnung
{
    /// <summary>Klasse zur Berechnung der geometrischen Achse für Gelände, Ebene, und Straße</summary>
    public class CTransform
    {
        /// <summary>Datenstruktur für die Transformationsparameter</summary>
        public struct transformationsparameterachse
        {
            /// <summary>lage der Geometrie</summary>
            public String HorAlignmentFile;
            /// <summary>Achse auf die hochgerechnet i.d.R. die Kilometrierung</summary>
            public String HorAlignmentKmFile;
            /// <summary>vertikales Achsenelement für Höhenberechnung (.h)</summary>
            public String VertAlignmentFile;
            /// <summary>vertikales Achsenelement für Überhöhungsberechnung</summary>
            public String CantAlignmentFile;
            /// <summary>die Station bezieht sich auf die indirekte Station der Kilometrierungsachse</summary>
            public Boolean IndBerKmtr;
            /// <summary>so gerechnet als ob auf einer schiefen Ebene gebaut wird</summary>
            public Boolean BerSenkGrad;
            /// <summary>senkrecht zur Geländeoberfläche</summary>
            public Boolean BerSenkZurUe;
            /// <summary>Negative Überhöhung vorhanden</summary>
            public Boolean NegativUeErlaubt;
            /// <summary>Höhen und Steigungsverhältnisse beziehen sich auf die Kilometrierungsachse</summary>
            public Boolean GradBezugZuKmtr;
            /// <summary>Überhöhungsverhältnisse auf die Kilometrierungsachse des Geländes</summary>
            public Boolean UeBezugZuKmtr;
        }

        /// <summary>Defaultinitialisierungsfunktion</summary>
        public static transformationsparameterachse initTransformationsParameterAchse()
        {
            // The file names start as empty strings rather than null, because the constructor
            // calls Trim() on them; a struct created with new alone holds null strings and would
            // fail there.
            transformationsparameterachse trafoparam = new transformationsparameterachse();
            trafoparam.HorAlignmentFile = String.Empty;
            trafoparam.HorAlignmentKmFile = String.Empty;
            trafoparam.VertAlignmentFile = String.Empty;
            trafoparam.CantAlignmentFile = String.Empty;
            trafoparam.IndBerKmtr = false;
            trafoparam.BerSenkGrad = false;
            trafoparam.BerSenkZurUe = false;
            trafoparam.NegativUeErlaubt = false;
            trafoparam.GradBezugZuKmtr = false;
            trafoparam.UeBezugZuKmtr = false;
            return trafoparam;
        }

        /// <summary>Referenz auf die Trafoparatmer</summary>
        public transformationsparameterachse trafoparam = initTransformationsParameterAchse();
        /// <summary>die Referenzachse zur Trafoberechnung</summary>
        public CTrasse achse = new CTrasse();
        /// <summary>Kilometrierungsachse von der Achs zu err.</summary>
        public CTrasse kilometer = new CTrasse();

        /// <summary>Konstruktor mit den Parametern</summary>
        public CTransform(transformationsparameterachse trafoparam)
            // Aufbau bzw. Einlesen der 3D-Trasse und führt die Berechnungsgrundlagen dafür
        {
            // Parametersatz der Trasse initialisieren

            this.trafoparam.HorAlignmentFile = trafoparam.HorAlignmentFile;
            this.trafoparam.HorAlignmentKmFile = trafoparam.HorAlignmentKmFile;
            this.trafoparam.VertAlignmentFile = trafoparam.VertAlignmentFile;
            this.trafoparam.CantAlignmentFile = trafoparam.CantAlignmentFile;
            this.trafoparam.IndBerKmtr = trafoparam.IndBerKmtr;
            this.trafoparam.BerSenkGrad = trafoparam.BerSenkGrad;
            this.trafoparam.BerSenkZurUe = trafoparam.BerSenkZurUe;
            this.trafoparam.GradBezugZuKmtr = trafoparam.GradBezugZuKmtr;
            this.trafoparam.UeBezugZuKmtr = trafoparam.UeBezugZuKmtr;
            this.trafoparam.NegativUeErlaubt = trafoparam.NegativUeErlaubt;
            // The axis is loaded unconditionally, and an empty achse.K makes the constructor
            // throw, since both berechnePunkt and Umformung start every calculation from achse.
            achse = new CTrasse(trafoparam.HorAlignmentFile);
            if (achse.K.Count == 0)
            {
                throw new ApplicationException();
            }
            // The vertical alignment is read into achse only when heights are not referenced to
            // the stationing route; with GradBezugZuKmtr it is read into kilometer further down
            // instead. A blank or whitespace-only name skips it, and a failed read throws.
            if (trafoparam.VertAlignmentFile.Trim().Length > 0 && !trafoparam.GradBezugZuKmtr)
            {
                if (achse.lesenHoehenband(trafoparam.VertAlignmentFile) != CTrasse.ResultCode.RESULT_SUCCESS)
                {
                    throw new ApplicationException();
                }
            }
            // Same split for the cant file: it goes to achse unless UeBezugZuKmtr moves it onto
            // kilometer.
            if (trafoparam.CantAlignmentFile.Trim().Length > 0 && !trafoparam.UeBezugZuKmtr)
            {
                if (achse.lesenUeberhoehung(trafoparam.CantAlignmentFile) != CTrasse.ResultCode.RESULT_SUCCESS)
                {
                    throw new ApplicationException();
                }
            }

            // Without a stationing route, kilometer stays the empty CTrasse from its field
            // initializer. A vertical or cant file flagged for the route is then read nowhere at
            // all.
            if (trafoparam.HorAlignmentKmFile.Trim().Length > 0)
            {
                kilometer = new CTrasse(trafoparam.HorAlignmentKmFile);
                if (kilometer.K.Count == 0)
                {
                    throw new ApplicationException();
                }
                // Only reached with a stationing route, so GradBezugZuKmtr and UeBezugZuKmtr place
                // their files on kilometer here and never on both alignments.
                if (trafoparam.VertAlignmentFile.Trim().Length > 0 && trafoparam.GradBezugZuKmtr)
                {
                    if (kilometer.lesenHoehenband(trafoparam.VertAlignmentFile) != CTrasse.ResultCode.RESULT_SUCCESS)
                    {
                        throw new ApplicationException();
                    }
                }
                if (trafoparam.CantAlignmentFile.Trim().Length > 0 && trafoparam.UeBezugZuKmtr)
                {
                    if (kilometer.lesenUeberhoehung(trafoparam.CantAlignmentFile) != CTrasse.ResultCode.RESULT_SUCCESS)
                    {
                        throw new ApplicationException();
                    }
                }
            }
        }

        /// <summary>Richtungswinkel berechnen</summary>
        public Double getRichtungswinkel(Double chainage, Double lateral, Double height)
        {

          // Returns the direction angle that achse.berechnePunkt reports at the axis station; it
          // starts as NaN and is returned as whatever that call leaves in dRichtung.
          Double dRichtung = Double.NaN;
          Coo3D achsPkt = new Coo3D();

          // A configured stationing route means the caller's chainage is a route station, so it is
          // first mapped to the axis station. IndBerKmtr selects the INDIREKT or DIREKT mapping
          // mode, and the lateral offset is passed along to that mapping.
          if (trafoparam.HorAlignmentKmFile.Length > 0)
          {
            if (trafoparam.IndBerKmtr == true)
            {
              chainage = CTrasse.ChanaigeStationToGeomStation(achse, kilometer, chainage, lateral,
                        CTrasse.CALC_STATION_MODE.INDIREKT);
            }
            else 
            {
              chainage = CTrasse.ChanaigeStationToGeomStation(achse, kilometer, chainage, lateral,
                        CTrasse.CALC_STATION_MODE.DIREKT);
            }
          }

          // The direction is taken from the axis, at the already converted station value when a
          // stationing route is configured.
          if (trafoparam.HorAlignmentKmFile.Length > 0)
          {
            achse.berechnePunkt(chainage, lateral, height, achsPkt, ref dRichtung);
          }
          else
          {
            achse.berechnePunkt(chainage, lateral, height, achsPkt, ref dRichtung);
          }
          return (dRichtung);
        }

        /// <summary>Transformationsfunktion</summary>
        public Coo3D berechnePunkt(Double chainage, Double lateral, Double height)

        {
            // dUeberhoehung starts at 0.0 instead of NaN, so the final height addition leaves the
            // point unchanged when no cant data exists on either alignment.
            Coo3D achsPkt = new Coo3D();
            Coo3D kmtrPkt = new Coo3D();
            Double dRichtung = Double.NaN;
            Double dRichtungKmtr = Double.NaN;
            Double dUeberhoehung = 0.0;
            Double dUeberhoehungWert = Double.NaN;
            Double dUeberhoehungWertKmtr = Double.NaN;
            Double dUeberhoehungAchse = Double.NaN;
            // chainageOrig keeps the route station, because chainage is overwritten with the axis
            // station below; every lookup on kilometer by route station uses chainageOrig.
            Double chainageOrig = chainage;
            Double dSteigung = Double.NaN;
            // Set by whichever height or cant branch produces the final point, so that later
            // branches and the closing correction block do not replace it.
            Boolean bPunktakzeptieren = false;

             // Same route-to-axis station mapping as in getRichtungswinkel, done before any axis
             // evaluation.
             if (trafoparam.HorAlignmentKmFile.Length > 0)
            {
                if (trafoparam.IndBerKmtr == true)
                {
                    chainage = CTrasse.ChanaigeStationToGeomStation(achse, kilometer, chainage, lateral,
                        CTrasse.CALC_STATION_MODE.INDIREKT);
                }
                else
                {
                    chainage = CTrasse.ChanaigeStationToGeomStation(achse, kilometer, chainage, lateral,
                        CTrasse.CALC_STATION_MODE.DIREKT);
                }
            }

            // Berechnung des Achspunktes
            achse.berechnePunkt(chainage, lateral, height, achsPkt, ref dRichtung);

            // The three branches are mutually exclusive flag combinations: gradient-perpendicular
            // alone needs achse.H, cant-perpendicular alone needs achse.U, and both need both. If
            // the required data is missing, the plain axis point from the line above is kept.
            if (trafoparam.BerSenkGrad && !trafoparam.BerSenkZurUe && achse.H.Count > 0)
            {
                Double DUeWert = Double.NaN;
                achse.berechnePunktSenkGrad(chainage, lateral, height, ref DUeWert, achsPkt);
            }
            else if (!trafoparam.BerSenkGrad && trafoparam.BerSenkZurUe && achse.U.Count > 0)
            {
                // The same fixed base value 1.5 is written as a literal in the other
                // Ueberhoehungswerte and GetPointOnChainageVerticalToCant calls, so changing it
                // here alone would make the calculations disagree.
                const Double dBaseCant = 1.5;// zur Zeit festgelegt
                Double DUeWert = Double.NaN;
                achse.berechnePunktSenkrechtUe(chainage, dBaseCant, trafoparam.NegativUeErlaubt, lateral, height, achsPkt, ref DUeWert);
            }
            else if (trafoparam.BerSenkGrad && trafoparam.BerSenkZurUe && achse.H.Count > 0 && achse.U.Count > 0)
            {
                const Double dBaseCant = 1.5;// zur Zeit festgelegt
                Double dUeWert = Double.NaN, dUeWert1 = Double.NaN, dUeWert2 = Double.NaN, dUeWert3 = Double.NaN, dUeWert4 = Double.NaN, Richtung = Double.NaN;
                Double dDSchrKoord = Double.NaN, dRechtsKoord = Double.NaN, dHochWert = Double.NaN, dRiWi = Double.NaN;
                Double dKreisbogen = Double.NaN, dAbstand = Double.NaN, dUebergangsbogen = Double.NaN;
                Double dHochWertRot = Double.NaN, dGradHoehe = Double.NaN;
                Double dAchsDist = Double.NaN;
                // Combined mode: the point is first placed perpendicular to the cant, then
                // converted back to its own axis station dAchsDist, so that the gradient can be
                // taken where the point actually lies rather than at the requested station.
                achse.berechnePunktSenkrechtUe(chainage, dBaseCant, trafoparam.NegativUeErlaubt, lateral, height, achsPkt, ref dUeWert);

                // umformung supplies the axis station and offsets of the cant-displaced point, and
                // berechneHoeheUndSteigung gives dSteigung at that station, which drives the
                // rotation in the next steps.
                achse.umformung(achsPkt, ref dAchsDist, ref dRechtsKoord, ref dDSchrKoord, ref Richtung);
                achse.berechneHoeheUndSteigung(dAchsDist, ref dHochWert, ref dSteigung);
                achse.Ueberhoehungswerte(dAchsDist, dBaseCant, trafoparam.NegativUeErlaubt, ref dUeWert1, ref dUeberhoehungAchse, ref dUeWert2, ref dUeWert3);
                achse.UeberhoehungInStation(dAchsDist, ref dUebergangsbogen, ref dRiWi, ref dKreisbogen, ref dRiWi, ref dUeWert1);
                // jetzt waagerecht auf den Punkt Rotieren der die Ueberhöhung bestimmt
                Transform_SH_To_AD(0,dDSchrKoord, dSteigung, 0,ref dAbstand, ref dHochWertRot);
                // Shifts the point in plan by -dHochWertRot along the angle returned as dUeWert,
                // then recomputes its axis station for the height correction below.
                polarAnhaengen2D(achsPkt, dUeWert, -dHochWertRot,ref achsPkt);
                achse.umformung(achsPkt, ref dAchsDist);
                achse.Ueberhoehungswerte(dAchsDist, dBaseCant, trafoparam.NegativUeErlaubt, ref dUeWert1, ref dUeberhoehungAchse, ref dUeWert2, ref dUeWert4);
                // Height correction from the station shift: for dSteigung 0.02 rad, chainage 100.0
                // and dAchsDist 99.8, Cos(0.02) · 0.2 ≈ 0.19996, and half of it, about 0.09998, is
                // subtracted from the height.
                dGradHoehe = Cos(dSteigung)*(chainage - dAchsDist);
                achsPkt.dHeight = achsPkt.dHeight - (dGradHoehe / 2);
                }

               // With cant data on the axis, dUeberhoehung is filled here at the axis station; the
               // UeBezugZuKmtr block below overwrites it with values from the stationing route.
               if (achse.U.Count > 0)
            {
                achse.Ueberhoehungswerte(chainage, 1.5, trafoparam.NegativUeErlaubt, ref dUeberhoehungWert, ref dUeberhoehungAchse, ref dUeberhoehungWertKmtr, ref dUeberhoehung);
            }

            // Heights referenced to the stationing route need H data on kilometer. Whatever
            // sub-branch runs, its kmtrPkt.dHeight replaces the axis height at the end of this
            // block.
            if (trafoparam.GradBezugZuKmtr && (kilometer.H.Count > 0))
            {

                // kmtrPkt starts as the axis point at zero lateral offset; the sub-branches then
                // replace its height.
                achse.berechnePunkt(chainage, 0, height, kmtrPkt, ref dRichtungKmtr);
                if (trafoparam.BerSenkGrad && !trafoparam.BerSenkZurUe)
                {
                    // Senkrechtlage  - Höhenbezug zur kmtr-Achse
                    // Berechnung des Kilometerpunktes durch Schnitt bzw. Senkrechtstellung zum Lagebezug
                    Coo3D tmpPkt = new Coo3D();
                    // Gradient-perpendicular on the route: height and gradient come from kilometer
                    // at the original route station. The point is set off by height at dSteigung -
                    // PI/2 and then by lateral at right angles to the axis direction.
                    kilometer.berechneHoeheUndSteigung(chainageOrig, ref kmtrPkt.dHeight, ref dSteigung);
                    polarAnhaengen3D(kmtrPkt, dRichtung, height, dSteigung - (PI / 2.0), 0, 0, ref tmpPkt);
                    polarAnhaengen2D(tmpPkt, dRichtung + (PI / 2.0), lateral, ref achsPkt);
                    kmtrPkt.dHeight = tmpPkt.dHeight;
                    bPunktakzeptieren = true;
                }
                // Cant-perpendicular without route cant: the route height at the original station
                // is added to the height already computed on the axis.
                if (!trafoparam.BerSenkGrad && trafoparam.BerSenkZurUe && !trafoparam.UeBezugZuKmtr)
                {
                   Coo3D tmpPkt1 = new Coo3D();
                   double height1 = double.NaN;
                   kilometer.berechnePunkt(chainageOrig, tmpPkt1, ref height1);
                   kmtrPkt.dHeight = achsPkt.dHeight + tmpPkt1.dHeight;
                    bPunktakzeptieren = true;
                }
                // The else of this if also follows the two ifs above, so bPunktakzeptieren is what
                // keeps it from replacing their result.
                if (trafoparam.BerSenkGrad && trafoparam.BerSenkZurUe)
                {
                    const Double dBaseCant = 1.5;// zur Zeit festgelegt
                    Double dIntersectionChainage, dUeWert = Double.NaN, dUeWert1 = Double.NaN, dUeWert2 = Double.NaN, dUeWert3 = Double.NaN, dUSchrKoord = Double.NaN, dHochWert = Double.NaN;
                    Double dAbstand = Double.NaN, dHochWertRot = Double.NaN, dKmtrUeWert = Double.NaN, dKmtrUeWert1 = Double.NaN, dKmtrUeWert2 = Double.NaN;
                    Double dKreisbogen = Double.NaN, tmpHeight = Double.NaN, dRefUcant = Double.NaN, dRechtsKoord = Double.NaN, Richtung = Double.NaN;
                    if (trafoparam.IndBerKmtr)
                    {
                        // Maps the axis station back to the route station at the same position,
                        // using the mode chosen by IndBerKmtr.
                        dIntersectionChainage = CTrasse.GeomStationToChanaigeStation(achse, kilometer, chainage, CTrasse.CALC_STATION_MODE.INDIREKT);
                    }
                    else
                    {
                        dIntersectionChainage = CTrasse.GeomStationToChanaigeStation(achse, kilometer, chainage, CTrasse.CALC_STATION_MODE.DIREKT);
                    }
                    Coo3D vertPkt = new Coo3D();
                    Coo3D kmtrPointDopy = new Coo3D();
                    achse.berechnePunktSenkrechtUe(chainage, dBaseCant, trafoparam.NegativUeErlaubt, lateral, height, vertPkt, ref dUeWert); //Calc point Ucant
                    kilometer.berechnePunkt(dIntersectionChainage, kmtrPointDopy, ref Richtung); //calc Kmtr
                    // The cant-perpendicular point gets the route height added, then is projected
                    // onto kilometer to find its route station dKreisbogen and the gradient there.
                    vertPkt.dHeight = vertPkt.dHeight + kmtrPointDopy.dHeight;
                    kilometer.umformung(vertPkt, ref dKreisbogen, ref dRechtsKoord, ref dUSchrKoord, ref Richtung);
                    kilometer.berechneHoeheUndSteigung(dKreisbogen, ref dHochWert, ref dSteigung);
                    achse.Ueberhoehungswerte(chainage, dBaseCant, trafoparam.NegativUeErlaubt, ref dRefUcant, ref dUeberhoehungAchse, ref dUeWert1, ref dUeWert2);
                    achse.UeberhoehungInStation(chainage, ref dKmtrUeWert2, ref dKmtrUeWert1, ref dKmtrUeWert, ref dKmtrUeWert1, ref dRefUcant);
                    Transform_SH_To_AD(0,dUSchrKoord,dSteigung, 0, ref dHochWertRot, ref dAbstand);
                    polarAnhaengen2D(vertPkt, dUeWert, -dAbstand, ref achsPkt);//calc UcantRotate Point
                    kilometer.umformung(achsPkt, ref dKreisbogen);
                    kilometer.Ueberhoehungswerte(dKreisbogen, dBaseCant, trafoparam.NegativUeErlaubt, ref dRefUcant, ref dUeberhoehungAchse, ref dUeWert1, ref dUeWert3);
                    //Pseudo GaussDistance
                    tmpHeight = Cos(dSteigung) * (dIntersectionChainage - dKreisbogen);
                    // Same half-correction as in the axis case, but using the difference between
                    // the intersection route station and the route station of the rotated point.
                    kmtrPkt.dHeight = achsPkt.dHeight - tmpHeight / 2;
                }
                else
                {
                    if (bPunktakzeptieren == false)
                    {
                        Double dIntersectionChainage;
                        double dHoehe = Double.NaN;
                        if (trafoparam.IndBerKmtr)
                        {
                            dIntersectionChainage = CTrasse.GeomStationToChanaigeStation(achse, kilometer, chainage, CTrasse.CALC_STATION_MODE.INDIREKT);
                        }
                        else
                        {
                            dIntersectionChainage = CTrasse.GeomStationToChanaigeStation(achse, kilometer, chainage, CTrasse.CALC_STATION_MODE.DIREKT);
                        }

                        // Fallback when no sub-branch above accepted a point: the route point at
                        // the intersection station with zero lateral offset supplies the height.
                        kilometer.berechnePunkt(dIntersectionChainage, 0, height, kmtrPkt, ref dHoehe);                     // Berechnung des Kilometerpunktes durch Schnitt bzw. Senkrechtstellung zum Lagebezug            
                    }
                }
                // The route height overrides the axis height for every case in this block.
                achsPkt.dHeight = kmtrPkt.dHeight;
            }


            // Cant referenced to the route: dUeberhoehung and its companions are recomputed from
            // kilometer at the original route station, replacing the axis values. The flag
            // combination then picks how the point is rebuilt.
            if (trafoparam.UeBezugZuKmtr && (kilometer.U.Count > 0))
            {
                kilometer.Ueberhoehungswerte(chainageOrig, 1.5, trafoparam.NegativUeErlaubt, ref dUeberhoehungWert, ref dUeberhoehungAchse, ref dUeberhoehungWertKmtr, ref dUeberhoehung);
                if (!trafoparam.BerSenkGrad && trafoparam.BerSenkZurUe && !trafoparam.GradBezugZuKmtr)
                {
                    if (bPunktakzeptieren == false)
                    {

                    //Für den Fall das die Ueberhöhung Lotrecht auf der Achse steht aber die Höhenunterschiede 
                    //auf den Kmtr bezogen sind,
                    //errechnet sich der Achs(Y)punkt aus dem senkrecht stehnden Ueberhöhungspunkt vom Kmetr(X) -> nVertikale Distanz X-Y_Achse = Wert Z
                    //Y_Punkt ist demnach ein Abstand sowohl auf der Y_Achse als auch Senkrecht zu der "gekrümmten/parallelen Ueberhöhungsachse" -> nVertikale Distanz X-Y_Ueberhöhungg = Wert Z1
                    //Umso größer die höhe im Höhendifferenz der Y (Achs) sind zur Ueberhöhung konzentriert sich die Ueberhöhung rund um die Y_Achse.
                    Coo3D tmpPkt = new Coo3D();
                    Double dAbstand = Double.NaN;
                    Double DdHoehe = Double.NaN;
                kilometer.Ueberhoehungswerte(chainageOrig, 1.5, trafoparam.NegativUeErlaubt, ref dUeberhoehungWert, ref dUeberhoehungAchse, ref dUeberhoehungWertKmtr, ref dUeberhoehung);
                    achse.berechnePunkt(chainage, tmpPkt, ref dRichtung);
                    Transform_SH_To_AD(lateral, height, dUeberhoehungWert, 0, ref dAbstand, ref DdHoehe);//Ucant + Height im AD System
                    polarAnhaengen2D(tmpPkt, dRichtung + (Math.PI / 2.0), dAbstand, ref tmpPkt);//rotate PKT by 90°(Theorie Punkt
                    // Because dUeberhoehung is added again at the end, the net height is the axis
                    // height plus DdHoehe plus dUeberhoehungWertKmtr.
                    tmpPkt.dHeight = tmpPkt.dHeight + DdHoehe + dUeberhoehungWertKmtr - dUeberhoehung;
                     achsPkt = tmpPkt;
                           bPunktakzeptieren = true;
                    }
                }
                else if (!trafoparam.BerSenkGrad && trafoparam.BerSenkZurUe && trafoparam.GradBezugZuKmtr)//Ground wanted -> ground Height
                {
                        if (bPunktakzeptieren == false)
                        {
                            Double height1 = Double.NaN;
                            Double dAbstand = Double.NaN;
                            Double dRichtung1 = Double.NaN;
                            Coo3D tmpPkt = new Coo3D();//accumulates Ucant and Height
                            Coo3D tmpPkt1 = new Coo3D();
                            kilometer.Ueberhoehungswerte(chainageOrig, 1.5, trafoparam.NegativUeErlaubt, ref dUeberhoehungWert, ref dUeberhoehungAchse, ref dUeberhoehungWertKmtr, ref dUeberhoehung);// getUcantLeftRight
                            achse.berechnePunkt(chainage, tmpPkt, ref dRichtung);//calc via Kmtr station the axis point

                            Transform_SH_To_AD(lateral, height, dUeberhoehungWert, 0, ref dAbstand, ref height1);//Ucant + Height im AD System
                            polarAnhaengen2D(tmpPkt, dRichtung + (PI / 2.0), dAbstand, ref tmpPkt);//rotate PKT by 90°(Theorie Punkt
                            // The height base comes from kilometer at the original route station
                            // rather than from the axis point; as above, the final addition leaves
                            // tmpPkt1 height plus height1 plus dUeberhoehungWertKmtr.
                            kilometer.berechnePunkt(chainageOrig, tmpPkt1, ref dRichtung1);

                                tmpPkt.dHeight = tmpPkt1.dHeight + height1 + dUeberhoehungWertKmtr - dUeberhoehung;
                            achsPkt = tmpPkt;
                            bPunktakzeptieren = true;
                            }

                }
                else if (!trafoparam.BerSenkGrad && !trafoparam.BerSenkZurUe && trafoparam.GradBezugZuKmtr)
                {
                    //Für den Fall das die Ueberhöhung zur Achse Lotrecht ist aber die Höhenverhältnisse auf den Kmtr bezogen sind
                    if (bPunktakzeptieren == false)
                    {
                        Coo3D GiVoPtTicket = new Coo3D();
                        Coo3D kmtrPktLef = new Coo3D();
                        double dUeberhoehungWert1 = double.NaN;
                        double dUeberhoehungWert2 = double.NaN;
                        // Plan position from the axis at the mapped station and height from the
                        // route at the original station, both evaluated with the same lateral
                        // offset and height.
                        achse.berechnePunkt(chainage, lateral, height, GiVoPtTicket, ref dUeberhoehungWert1);
                        kilometer.berechnePunkt(chainageOrig, lateral, height, kmtrPktLef, ref dUeberhoehungWert2);
                        GiVoPtTicket.dHeight = kmtrPktLef.dHeight;
                        achsPkt = GiVoPtTicket;

                        bPunktakzeptieren = true;
                    }
                }
                else if (trafoparam.BerSenkGrad && !trafoparam.BerSenkZurUe && !trafoparam.GradBezugZuKmtr)
                {
                    if (bPunktakzeptieren == false)
                    {
                        Double dIntersectionChainage, dHochWert = Double.NaN;
                        Double dKmtrUeWert = Double.NaN, dKmtrUeWert1 = Double.NaN, dKmtrUeWert2 = Double.NaN, dRiWi = Double.NaN;
                        Double dKreisbogen = Double.NaN, dKmtrphi = Double.NaN, dKmtrSteigung = Double.NaN, dRechtsKoord = double.NaN;
                        
                        if (trafoparam.IndBerKmtr)
                        {
                            dIntersectionChainage = CTrasse.GeomStationToChanaigeStation(achse, kilometer, chainage, CTrasse.CALC_STATION_MODE.INDIREKT);
                        }
                        else
                        {
                            dIntersectionChainage = CTrasse.GeomStationToChanaigeStation(achse, kilometer, chainage, CTrasse.CALC_STATION_MODE.DIREKT);
                        }

                        // GradBezugZuKmtr is false in this branch, so the helper takes its
                        // axis-height path.
                        Coo3D GiVoPtTicket = GetPointOnChainageVerticalToCant(dIntersectionChainage, chainage, lateral, height, trafoparam.GradBezugZuKmtr, 1.5);

                        achse.umformung(GiVoPtTicket, ref dKreisbogen, ref dRechtsKoord, ref dKmtrphi, ref dKmtrSteigung);
                        achse.berechneHoeheUndSteigung(chainage, ref dHochWert, ref dSteigung);
                        kilometer.Ueberhoehungswerte(chainageOrig, 1.5, trafoparam.NegativUeErlaubt, ref dKmtrUeWert, ref dUeberhoehungAchse, ref dKmtrUeWert1, ref dKmtrUeWert2);
                        // The helper's point is converted to its own axis station dKreisbogen, and
                        // the gradient-perpendicular point is recomputed there, replacing the
                        // helper's coordinates in GiVoPtTicket.
                        achse.berechnePunktSenkGrad(dKreisbogen, lateral, height, ref dRiWi, GiVoPtTicket);
                        achsPkt = GiVoPtTicket;

                        bPunktakzeptieren = true;
                    }
                }
                else if (!trafoparam.BerSenkGrad && !trafoparam.BerSenkZurUe && !trafoparam.GradBezugZuKmtr) //nothing is wanted so it does not appear..
                {
                    // With neither perpendicular mode nor route heights, the point from the
                    // earlier steps stands and only the route cant height is added at the end.
                    bPunktakzeptieren = true;
                }
                else
                {
                    // Reached when BerSenkGrad is set together with BerSenkZurUe or
                    // GradBezugZuKmtr. This branch does not set bPunktakzeptieren, so the final
                    // block may still run and replace achsPkt.
                    if (bPunktakzeptieren == false)
                    {
                        Double dIntersectionChainage, dScatterVertical = Double.NaN, dHochWert = Double.NaN;
                        Double DKmeridianKonv = Double.NaN , dAbstand = Double.NaN, dDistToZero = Double.NaN
                             ,  dKmtrUeWert2 = Double.NaN, dKmtrUeWert1 = Double.NaN, dKmtrUeWert = Double.NaN, dHoehunginStation = Double.NaN;

                        Double dKreisbogen =Double.NaN, dKmtrphi = Double.NaN, dKmtrSteigung = Double.NaN, dDhoeheUeStat = Double.NaN, dDifference = Double.NaN;
                                
                        if (trafoparam.IndBerKmtr)
                        {
                            dIntersectionChainage = CTrasse.GeomStationToChanaigeStation(achse, kilometer, chainage, CTrasse.CALC_STATION_MODE.INDIREKT);
                        }
                        else
                        {
                            dIntersectionChainage = CTrasse.GeomStationToChanaigeStation(achse, kilometer, chainage, CTrasse.CALC_STATION_MODE.DIREKT);
                        }

                        Coo3D GiVoPtTicket = GetPointOnChainageVerticalToCant(dIntersectionChainage, chainage, lateral, height, trafoparam.GradBezugZuKmtr, 1.5);
                        // The helper point is projected onto the axis, giving its axis station
                        // dKreisbogen and offsets. The gradient is then taken at the requested
                        // axis station, and the route cant is taken at dKreisbogen.
                        achse.umformung(GiVoPtTicket, ref dKreisbogen, ref dDistToZero, ref dKmtrphi, ref dKmtrSteigung);
                        achse.berechneHoeheUndSteigung(chainage, ref dHochWert, ref dSteigung);
                        kilometer.Ueberhoehungswerte(dKreisbogen, 1.5, trafoparam.NegativUeErlaubt, ref dKmtrUeWert, ref dUeberhoehungAchse, ref dKmtrUeWert1, ref dKmtrUeWert2);
                        kilometer.UeberhoehungInStation(dKreisbogen, ref dDhoeheUeStat, ref dHoehunginStation, ref DKmeridianKonv, ref dHoehunginStation, ref dKmtrUeWert);

                        Transform_SH_To_AD(0, dKmtrphi, dSteigung, 0, ref dScatterVertical, ref dAbstand); //calc axis distance
                        // Moves the point by -dAbstand along dKmtrSteigung and recomputes its axis
                        // station for the correction below.
                        polarAnhaengen2D(GiVoPtTicket, dKmtrSteigung, -dAbstand,ref achsPkt);
                        achse.umformung(achsPkt, ref dKreisbogen);

                        // Same half-of-Cos(gradient)-times-station-shift height correction as in
                        // the combined axis case.
                        dDifference = Cos(dSteigung) * (chainage - dKreisbogen);

                        achsPkt.dHeight = achsPkt.dHeight - dDifference/2;
                    }
                }
            }

            // Runs only when both height and cant refer to the route and no branch has accepted a
            // point yet. It rebuilds achsPkt entirely from route quantities.
            if (trafoparam.UeBezugZuKmtr && (kilometer.U.Count > 0) && trafoparam.GradBezugZuKmtr && (kilometer.H.Count > 0) && bPunktakzeptieren == false)
            {
                Double dIntersectionChainage, dHochWert = Double.NaN, dHochWertRot = Double.NaN, dAbstand = Double.NaN;
                Double dKmtrUeWert = Double.NaN, dKmtrUeWert1 = Double.NaN, dKmtrUeWert2 = Double.NaN, dKmtrUeWert3 = Double.NaN;
                Double dKreisbogen = Double.NaN, dRechtsKoord = Double.NaN, dUSchrKoord = Double.NaN, dKmtrRichtung = Double.NaN;
                Double dHoehunginStation = Double.NaN, dDhoeheUeStat = Double.NaN, DKmeridianKonv = Double.NaN, dDifference = Double.NaN;

                if (trafoparam.IndBerKmtr)
                {
                    dIntersectionChainage = CTrasse.GeomStationToChanaigeStation(achse, kilometer, chainage, CTrasse.CALC_STATION_MODE.INDIREKT);
                }
                else
                {
                    dIntersectionChainage = CTrasse.GeomStationToChanaigeStation(achse, kilometer, chainage, CTrasse.CALC_STATION_MODE.DIREKT);
                }

                Coo3D GiVoPtTicket = GetPointOnChainageVerticalToCant(dIntersectionChainage, chainage, lateral, height, trafoparam.GradBezugZuKmtr, 1.5);
                kilometer.umformung(GiVoPtTicket, ref dKreisbogen, ref dRechtsKoord, ref dUSchrKoord, ref dKmtrRichtung);
                kilometer.berechneHoeheUndSteigung(dKreisbogen, ref dHochWert, ref dSteigung);
                kilometer.Ueberhoehungswerte(dKreisbogen, 1.5, trafoparam.NegativUeErlaubt, ref dKmtrUeWert, ref dUeberhoehungAchse, ref dKmtrUeWert1, ref dKmtrUeWert2);
                kilometer.UeberhoehungInStation(dKreisbogen, ref dDhoeheUeStat, ref dHoehunginStation, ref DKmeridianKonv, ref dHoehunginStation, ref dKmtrUeWert);

                Transform_SH_To_AD(0, dUSchrKoord, dSteigung, 0, ref dHochWertRot, ref dAbstand);
                // Unlike the similar step above, the shift here uses the axis direction dRichtung
                // from the first berechnePunkt call.
                polarAnhaengen2D(GiVoPtTicket, dRichtung, -dAbstand, ref achsPkt);
                kilometer.umformung(achsPkt, ref dKreisbogen);
                kilometer.Ueberhoehungswerte(dKreisbogen, 1.5, trafoparam.NegativUeErlaubt, ref dKmtrUeWert, ref dUeberhoehungAchse, ref dKmtrUeWert1, ref dKmtrUeWert3);

                // Here the station shift is measured along the route, from the intersection
                // station to the rotated point's route station.
                dDifference = Cos(dSteigung) * (dIntersectionChainage - dKreisbogen);

                achsPkt.dHeight = achsPkt.dHeight - dDifference / 2;
            }
            // Applied on every path: the cant height from the axis or route branch, or 0.0 when no
            // cant data exists.
            achsPkt.dHeight = achsPkt.dHeight + dUeberhoehung;
            return achsPkt;
        }

        /// <summary>
        /// Builds a point from the axis plan position at the axis station, set off at right angles
        /// to the axis direction by the horizontal distance from Transform_SH_To_AD. That distance
        /// uses the cant value of the route at dChainageKM. With bGradientToKM the height comes
        /// from the route's cant-perpendicular calculation; otherwise it is the axis height plus
        /// the rotated height plus dUeWert1 minus dUeWert2.
        /// </summary>
        private Coo3D GetPointOnChainageVerticalToCant(double dChainageKM,double chainage, double lateral, double height, bool bGradientToKM,double BaseCant)
        {

            Coo3D AchsPkt = new Coo3D();
            Coo3D GiVoPtTicket = new Coo3D();
            Double dRichtung = double.NaN;
            Double dAchsUcant = double.NaN;
            Double dUeWert1 = double.NaN;
            Double dUeWert2 = double.NaN;
            Double dKmtrUeWert2 = double.NaN;
            Double dKmtrUeWert = double.NaN;
            Double dHoeheAD = double.NaN;

            kilometer.Ueberhoehungswerte(dChainageKM, BaseCant, trafoparam.NegativUeErlaubt,ref dAchsUcant, ref dKmtrUeWert2, ref dUeWert1, ref dUeWert2);
            achse.berechnePunkt(chainage, AchsPkt, ref dRichtung);

            Transform_SH_To_AD(lateral, height,dAchsUcant, 0,ref dKmtrUeWert, ref dHoeheAD); //Ucant + Höhe im AD System zusammenrechnen
            polarAnhaengen2D(AchsPkt, dRichtung + (PI / 2.0), dKmtrUeWert,ref AchsPkt);

            if (bGradientToKM)
            {
                kilometer.berechnePunktSenkrechtUe(dChainageKM, BaseCant, trafoparam.NegativUeErlaubt, lateral, height, GiVoPtTicket, ref dRichtung);
                AchsPkt.dHeight = GiVoPtTicket.dHeight;
            }
            else
            {
                AchsPkt.dHeight = AchsPkt.dHeight + dHoeheAD + dUeWert1 - dUeWert2;
            }
            return AchsPkt;
        }
        /// <summary>Umformungsroutine (3D->1D,2D)</summary>
        public RETURNCODE Umformung(Coo3D P, ref Double station, ref Double offsetS, ref Double offsetH, ref Double t)
        {
            // achse must exist. With GradBezugZuKmtr, a missing or empty stationing route throws;
            // without it, a missing route only means stations stay axis stations.
            if ((achse == null) || (achse.K.Count < 0))    // Sicherheitscheck ob Element vorhanden ist
                throw new ApplicationException();

            if ((kilometer == null) || (kilometer.K.Count <= 0))    // Sicherheitscheck ob Element vorhanden ist
            {
                if (trafoparam.GradBezugZuKmtr)   // bei Steigungen und Gefälle der KM-Achse kann keine kmtr-Achse angegeben werden
                {
                    throw new ApplicationException();
                }
            }
            // Dispatches on BerSenkGrad and GradBezugZuKmtr to one of four routines, which all
            // fill station, offsetS, offsetH and t and return RETURNCODE.OK.
            if (trafoparam.BerSenkGrad)
            {
                if (trafoparam.GradBezugZuKmtr)
                {
                    return (UmformungBerSenkGradGradZuKmtr(P, ref station, ref offsetS, ref offsetH, ref t));
                }
                else
                {
                    return (UmformungBerSenkGradGradZuAchse(P, ref station, ref offsetS, ref offsetH, ref t));
                }
            }
            else
            {
                if (trafoparam.GradBezugZuKmtr)
                {
                    return (UmformungBerLotGradGradZuKmtr(P, ref station, ref offsetS, ref offsetH, ref t));
                }
                else
                {
                    return UmformungBerLotGradGradZuAchse(P, ref station, ref offsetS, ref offsetH, ref t);
                }
            }
        }

        /// <summary>
        /// Plumb case with heights on the axis: all four outputs come from the axis, and only the
        /// station is re-expressed on the route. The INDIREKT mapping converts the axis station,
        /// while the other path projects P directly onto kilometer.
        /// </summary>
        private RETURNCODE UmformungBerLotGradGradZuAchse(Coo3D P, ref Double station, ref Double offsetS, ref Double offsetH, ref Double t)
        {
            achse.umformung(P, ref station, ref offsetS, ref offsetH, ref t);
            if ((kilometer != null) && (kilometer.K.Count > 0))
            {
                if (trafoparam.IndBerKmtr)                    // Betrachtungsweise der indirekten Station
                {
                    station = CTrasse.GeomStationToChanaigeStation(achse, kilometer, station, CTrasse.CALC_STATION_MODE.INDIREKT);

                }
                else
                {
                    kilometer.umformung(P, ref station);
                }

            }
            return RETURNCODE.OK;
        }

        /// <summary>
        /// Heights on the route: offsetH is reset to NaN, so an axis-based height offset is never
        /// returned. For example, P.dHeight 250.40 over a route height of 248.15 at the converted
        /// station gives offsetH 2.25.
        /// </summary>
        private RETURNCODE UmformungBerLotGradGradZuKmtr(Coo3D P, ref Double station, ref Double offsetS, ref Double offsetH, ref Double t)
        {
            achse.umformung(P, ref station, ref offsetS, ref offsetH, ref t);
            offsetH = Double.NaN;
            if ((kilometer != null) && (kilometer.K.Count > 0))
            {
                if (trafoparam.IndBerKmtr)                    // Betrachtungsweise der indirekten Station
                {
                    station = CTrasse.GeomStationToChanaigeStation(achse, kilometer, station, CTrasse.CALC_STATION_MODE.INDIREKT);
                    Double dEbeneHoehe = Double.NaN;
                    kilometer.berechneHoehe(station, ref dEbeneHoehe);
                    offsetH = P.dHeight - dEbeneHoehe;
                }
                else
                {
                    Double tmpOffsetS = Double.NaN;
                    // Direct mode takes station, offsetH and t from projecting P onto the route;
                    // the route's lateral offset is discarded, so offsetS remains the axis value.
                    kilometer.umformung(P, ref station, ref tmpOffsetS, ref offsetH, ref t);
               }

            }
            return RETURNCODE.OK;
        }

        /// <summary>
        /// Gradient-perpendicular on the axis. In direct mode the plan point is rebuilt from
        /// station and offsetS on the axis and then projected onto the route, so the route station
        /// belongs to that rebuilt point and not to P itself.
        /// </summary>
        private RETURNCODE UmformungBerSenkGradGradZuAchse(Coo3D P, ref Double station, ref Double offsetS, ref Double offsetH, ref Double t)
        {
            achse.umformungSenkGrad(P, ref station, ref offsetS, ref offsetH, ref t);
            if ((kilometer != null) && (kilometer.K.Count > 0))
            {
                if (trafoparam.IndBerKmtr)                    // Betrachtungsweise der indirekten Station
                {
                    station = CTrasse.GeomStationToChanaigeStation(achse, kilometer, station, CTrasse.CALC_STATION_MODE.INDIREKT);
                }
                else
                {
                    Coo3D tmpP = new Coo3D();
                    achse.berechnePunkt(station, offsetS, tmpP, ref t);
                    kilometer.umformung(tmpP, ref station);
                }
            }
            return RETURNCODE.OK;
        }

        /// <summary>
        /// Only station and offsetS come from the axis. With a route, station, offsetH and t come
        /// from the route's gradient-perpendicular projection of P, and the route's lateral result
        /// in dstation is discarded.
        /// </summary>
        private RETURNCODE UmformungBerSenkGradGradZuKmtr(Coo3D P, ref Double station, ref Double offsetS, ref Double offsetH, ref Double t)
        {
            //real point must be back calculated
            achse.umformung(P, ref station, ref offsetS);
            offsetH = Double.NaN;
            if ((kilometer != null) && (kilometer.K.Count > 0))
            {
                if (trafoparam.IndBerKmtr)                    // Betrachtungsweise der indirekten Station
                {
                    Double dstation = Double.NaN;
                    kilometer.umformungSenkGrad(P, ref station, ref dstation, ref offsetH, ref t);
                    Coo3D tmpPkt = new Coo3D();

                    // Indirect mode: the route station and the axis offsetS give a point, whose
                    // axis station is then mapped back to a route station with INDIREKT.
                    kilometer.berechnePunkt(station, offsetS, tmpPkt, ref t);
                    achse.umformung(tmpPkt, ref station, ref dstation);
                    station = CTrasse.GeomStationToChanaigeStation(achse, kilometer, station, CTrasse.CALC_STATION_MODE.INDIREKT);
                }
                else
                {
                   Double dstation = Double.NaN;
                    kilometer.umformungSenkGrad(P, ref station, ref dstation, ref offsetH, ref t);
                }

            }
            return RETURNCODE.OK;
        }
    }
}
