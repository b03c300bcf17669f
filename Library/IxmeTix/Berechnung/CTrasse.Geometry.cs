/*
 * Turns a position on an alignment into coordinates, a direction and a radius, and finds the
 * station on the alignment that lies perpendicular to a given point. The alignment is the element
 * list K; each element has a start station, a length, a type code art, two radii, a start point
 * and a start direction. berechneKleinpunkt picks a method by art and gets a local offset (dx
 * across, dy along) and a turning angle dt. It then rotates that offset by the element's start
 * direction. GaussEle supplies the offsets for most curve types by numeric integration, and
 * Senkrecht2kurve refines a station step by step until the perpendicular condition holds. The
 * remaining members share K, U, anzK, anzH and the static station_working, and handle cant lookup,
 * angle normalisation, distances and bearings.
 */
using System;

namespace IxmeTix.Berechnung
{
  public partial class CTrasse
  {
    /// <summary>
    /// Computes point p, direction t and Radius at distance laenge past the start of element k.
    /// Every branch that doesn't return early fills dx, dy and dt, and the common code after the
    /// switch places the point. Parabola-like types (11, 16–19) are handed to
    /// berechneParabelKleinpunkt, which returns its own result. Types 6 and 7 return OK without
    /// touching p. Any art not listed falls through with zero offsets, so p becomes the element's
    /// start point and t its start direction. Radius is only written by branches that assign it.
    /// </summary>
    public RETURNCODE berechneKleinpunkt(
      int k,
      double laenge,
      CCommon.Coo3D p,
      ref double t,
      ref double Radius)
    {
      double dt = 0.0;
      double dx = 0.0;
      double dy = 0.0;
      double kruemmung1 = 0.0;
      double kruemmung2 = 0.0;
      double laengeOriginal = laenge;
      // t is preset before the range check, so a call that returns ABORT leaves t at this value
      // and p unchanged.
      t = 111.111;
      double stationEnde = this.K[this.K.Count - 1].station;
      double stationAnfang = this.K[0].station;
      // The station is rounded to six decimals so that a point exactly at a boundary isn't
      // rejected because of floating-point noise in station + laenge.
      double stationPunkt = Math.Round(this.K[k].station + laenge, 6);
      // The upper bound is the start station of the last element K[Count-1], not the end of its
      // length.
      if (stationPunkt > stationEnde || stationPunkt < stationAnfang)
        return RETURNCODE.ABORT;
      switch (this.K[k].art)
      {
        // Straight line: the point lies purely along the start tangent, with no lateral offset and
        // no turn.
        case 0:
          dt = 0.0;
          dx = 0.0;
          dy = laenge;
          break;
        case 1:
          // Circular arc: the turning angle is arc length over radius. For example, laenge 100 and
          // radius1 500 give dt 0.2 rad, dx = 500(1−cos 0.2) ≈ 9.967 and dy = 500·sin 0.2 ≈
          // 99.335. A negative radius turns to the other side.
          dt = laenge / this.K[k].radius1;
          dx = this.K[k].radius1 - this.K[k].radius1 * Math.Cos(dt);
          dy = this.K[k].radius1 * Math.Sin(dt);
          Radius = this.K[k].radius1;
          break;
        case 2:
        case 3:
        case 4:
        case 5:
        case 10:
          // These curvature laws are integrated by GaussEle via Gauss. That call leaves Radius
          // untouched.
          this.Gauss(k, laenge, ref dt, ref dx, ref dy);
          break;
        case 11:
          return this.berechneParabelKleinpunkt(this.K[k], laenge, p, ref t, ref Radius);
        case 12:
          // Types 12 and 13 take dx and dy from two romberg runs (selector 1 and 2) and take the
          // turn and Radius from rombergRiwi.
          this.romberg(k, laenge, 1, ref dx);
          this.romberg(k, laenge, 2, ref dy);
          dt = this.rombergRiwi(k, laenge, ref Radius);
          break;
        case 13:
          this.romberg(k, laenge, 1, ref dx);
          this.romberg(k, laenge, 2, ref dy);
          dt = this.rombergRiwi(k, laenge, ref Radius);
          break;
        case 14:
          // The cant list U must be non-empty, because the curve is built from the cant transition
          // around the element.
          if (this.U.Count < 1)
            throw new Exception("Wiener Bogen needs cant values for calculation!");
          // The cant area is looked up at the element's midpoint, so a single area describes the
          // whole element.
          double Station = this.K[k].station + this.K[k].laenge / 2.0;
          CTrasse.UEArea areaForStation = this.GetAreaForStation(Station);
          WienerBogen wienerBogen = new WienerBogen(this.K[k].radius1, areaForStation.UEStart, this.K[k].radius2, areaForStation.UEEnd, this.K[k].laenge, this.K[k].pStart.dEast, this.K[k].pStart.dNorth, areaForStation.BaseCant, 1.8, this.K[k].station, this.K[k].tStart);
          WienerBogen.PointDefinition pointDefinition = wienerBogen.CalculatePoint(laenge);
          wienerBogen.CalculateCant(laenge);
          // The curve returns global X/Y. These two lines rotate the offset from pStart back into
          // the local frame by tStart. The denominator sin²+cos² is 1, so the shared code after
          // the switch reproduces the same global point.
          dx = -((pointDefinition.Y - this.K[k].pStart.dNorth) * Math.Sin(this.K[k].tStart) + (this.K[k].pStart.dEast - pointDefinition.X) * Math.Cos(this.K[k].tStart)) / (Math.Pow(Math.Sin(this.K[k].tStart), 2.0) + Math.Pow(Math.Cos(this.K[k].tStart), 2.0));
          dy = ((pointDefinition.X - this.K[k].pStart.dEast) * Math.Sin(this.K[k].tStart) + (pointDefinition.Y - this.K[k].pStart.dNorth) * Math.Cos(this.K[k].tStart)) / (Math.Pow(Math.Sin(this.K[k].tStart), 2.0) + Math.Pow(Math.Cos(this.K[k].tStart), 2.0));
          dt = pointDefinition.dt;
          break;
        case 15:
          // Radii within ±1e-10 of zero mean a straight end, where curvature is zero.
          if (this.K[k].radius1 < 1E-10 && this.K[k].radius1 > -1E-10)
          {
            kruemmung1 = 0.0;
          }
          else
          {
            kruemmung1 = 1.0 / this.K[k].radius1;
          }
          if (this.K[k].radius2 < 1E-10 && this.K[k].radius2 > -1E-10)
          {
            kruemmung2 = 0.0;
          }
          else
          {
            kruemmung2 = 1.0 / this.K[k].radius2;
          }
          // If either end is straight, a cubic curve is evaluated in closed form. Otherwise the
          // element falls through to the Gauss path below.
          if (this.K[k].radius1 < 1E-10 && this.K[k].radius1 > -1E-10 || this.K[k].radius2 < 1E-10 && this.K[k].radius2 > -1E-10)
          {
            // Straight end at radius2: the cubic starts from the curved end, so the point is
            // measured back from the element end using the remaining length.
            if (this.K[k].radius2 < 1E-06 && this.K[k].radius2 > -1E-06)
            {
              double radius1 = this.K[k].radius1;
              double laenge1 = this.K[k].laenge;
              double restLaenge = this.K[k].laenge - laenge;
              // xEnde is the abscissa of the element end, obtained from a closed-form expression
              // in the element length and radius1.
              double xEnde = 1.0 / 3.0 * Math.Pow(540.0 * laenge1 * radius1 * radius1 + 60.0 * Math.Sqrt(480.0 * Math.Pow(radius1, 6.0) + 81.0 * laenge1 * laenge1 * Math.Pow(radius1, 4.0)), 1.0 / 3.0) - 40.0 * radius1 * radius1 / Math.Pow(540.0 * laenge1 * radius1 * radius1 + 60.0 * Math.Sqrt(480.0 * Math.Pow(radius1, 6.0) + 81.0 * laenge1 * laenge1 * Math.Pow(radius1, 4.0)), 1.0 / 3.0);
              double yEnde = 1.0 / 6.0 * Math.Pow(xEnde, 2.0) / radius1;
              // tauEnde is the tangent angle at xEnde. With faktor = tan(tauEnde)/(3·xEnde²), the
              // curve y = faktor·x³ has slope 3·faktor·xEnde² = tan(tauEnde) there. Because
              // tan(tauEnde) = xEnde/(2R), this reduces to faktor = 1/(6·R·xEnde), which gives
              // y(xEnde) = xEnde²/(6R) and matches yEnde.
              double tauEnde = Math.Atan(0.5 * xEnde / radius1);
              double faktor = Math.Tan(tauEnde) / (3.0 * xEnde * xEnde);
              // A series in the remaining arc length gives the abscissa xPunkt of the point on the
              // cubic.
              double xPunkt = restLaenge - 0.9 * faktor * faktor * Math.Pow(restLaenge, 5.0) + 2.175 * Math.Pow(faktor, 4.0) * Math.Pow(restLaenge, 9.0);
              double yPunkt = faktor * Math.Pow(xPunkt, 3.0);
              double abstand = Math.Sqrt(Math.Pow(xEnde - xPunkt, 2.0) + Math.Pow(yEnde - yPunkt, 2.0));
              double radiusPunkt = 0.0;
              // This is the curvature radius (1+y'²)^1.5 / y'' with y' = 3·faktor·x² and y'' =
              // 6·faktor·x. At x = 0 it is skipped and Radius stays 0, which avoids a division by
              // zero.
              if (!CCommon.isNull(xPunkt))
                radiusPunkt = 1.0 / 6.0 * Math.Pow(1.0 + 9.0 * faktor * faktor * Math.Pow(xPunkt, 4.0), 1.5) / (faktor * xPunkt);
              double winkelSehne = 0.0;
              if (!CCommon.isNull(xPunkt))
                winkelSehne = Math.Atan(yPunkt / xPunkt);
              // On y = faktor·x³ the tangent slope 3·faktor·x² is three times the chord slope y/x.
              // That is why the tangent angle is atan(3·tan(chord angle)).
              double tauPunkt = Math.Atan(3.0 * Math.Tan(winkelSehne));
              // The chord from the point to the element end sets the bearing richtung, measured
              // from pStart and used to place the point by the distance abstand.
              double winkelAsin = Math.Asin((xEnde - xPunkt) / abstand);
              double winkelKomplement = 1.5707963267948966 - winkelAsin;
              double richtung;
              if (this.K[k].radius1 >= 0.0)
              {
                richtung = this.K[k].tStart + tauEnde - winkelKomplement;
              }
              else
              {
                double richtungBasis = this.K[k].tStart + tauEnde - winkelKomplement;
                double summeBetraege = Math.Abs(tauEnde) + Math.Abs(winkelKomplement);
                double summeWinkel = tauEnde + winkelKomplement;
                richtung = richtungBasis + summeBetraege + summeWinkel;
              }
              double deltaEast = Math.Sin(richtung) * abstand;
              double deltaNorth = Math.Cos(richtung) * abstand;
              double dEast = this.K[k].pStart.dEast + deltaEast;
              double dNorth = this.K[k].pStart.dNorth + deltaNorth;
              double tStart = this.K[k].tStart;
              // These lines rotate the global offset from pStart back into the local frame by
              // tStart, so the common placement after the switch returns the same dEast/dNorth.
              dy = Math.Sin(tStart) * dEast - Math.Sin(tStart) * this.K[k].pStart.dEast + dNorth * Math.Cos(tStart) - this.K[k].pStart.dNorth * Math.Cos(tStart);
              dx = -1.0 * Math.Sin(tStart) * dNorth + Math.Sin(tStart) * this.K[k].pStart.dNorth + Math.Cos(tStart) * dEast - Math.Cos(tStart) * this.K[k].pStart.dEast;
              dt = tauEnde - tauPunkt;
              // When xPunkt is zero, winkelSehne stays 0 and tauPunkt is 0; a NaN tauPunkt falls
              // back to the full end angle.
              if (double.IsNaN(tauPunkt))
                dt = tauEnde;
              Radius = radiusPunkt;
              break;
            }
            else
            {
              // Straight start (radius1 near zero): the cubic runs from the element start, with
              // its x axis along the start tangent.
              double radius2 = this.K[k].radius2;
              double laenge2 = this.K[k].laenge;
              double laengeAktuell = laenge;
              double xEnde = 1.0 / 3.0 * Math.Pow(540.0 * laenge2 * radius2 * radius2 + 60.0 * Math.Sqrt(480.0 * Math.Pow(radius2, 6.0) + 81.0 * laenge2 * laenge2 * Math.Pow(radius2, 4.0)), 1.0 / 3.0) - 40.0 * radius2 * radius2 / Math.Pow(540.0 * laenge2 * radius2 * radius2 + 60.0 * Math.Sqrt(480.0 * Math.Pow(radius2, 6.0) + 81.0 * laenge2 * laenge2 * Math.Pow(radius2, 4.0)), 1.0 / 3.0);
              double tauEnde = Math.Atan(0.5 * xEnde / radius2);
              double faktor = Math.Tan(tauEnde) / (3.0 * xEnde * xEnde);
              double xPunkt = laengeAktuell - 0.9 * faktor * faktor * Math.Pow(laengeAktuell, 5.0) + 2.175 * Math.Pow(faktor, 4.0) * Math.Pow(laengeAktuell, 9.0);
              double yPunkt = faktor * Math.Pow(xPunkt, 3.0);
              double radiusPunkt = 0.0;
              if (!CCommon.isNull(xPunkt))
                radiusPunkt = 1.0 / 6.0 * Math.Pow(1.0 + 9.0 * faktor * faktor * Math.Pow(xPunkt, 4.0), 1.5) / (faktor * xPunkt);
              CCommon.Coo3D punkt = new CCommon.Coo3D();
              // The cubic's abscissa becomes the along-track offset and its ordinate the lateral
              // offset.
              dy = xPunkt;
              dx = yPunkt;
              double dEast = this.K[k].pStart.dEast + dy * Math.Sin(this.K[k].tStart) + dx * Math.Cos(this.K[k].tStart);
              double dNorth = this.K[k].pStart.dNorth + dy * Math.Cos(this.K[k].tStart) - dx * Math.Sin(this.K[k].tStart);
              punkt.dEast = dEast;
              punkt.dNorth = dNorth;
              // The chord direction from pStart to the point, relative to tStart and normalised,
              // gives the chord angle from which the tangent angle follows via the factor 3.
              double richtungDifferenz = CCalc.Riwi(this.K[k].pStart, punkt) - this.K[k].tStart;
              double richtungPunkt = CCalc.AnpassungWinkel(richtungDifferenz);
              double tauPunkt = Math.Atan(3.0 * Math.Tan(richtungPunkt));
              dt = tauPunkt;
              Radius = radiusPunkt;
              break;
            }
          }
          // art is changed to 2 only for the call to Gauss, then written back to 15.
          this.K[k].art = 2;
          this.Gauss(k, laenge, ref dt, ref dx, ref dy);
          this.K[k].art = 15;
          break;
        case 16:
          return this.berechneParabelKleinpunkt(this.K[k], laenge, p, ref t, ref Radius);
        case 17:
          return this.berechneParabelKleinpunkt(this.K[k], laenge, p, ref t, ref Radius);
        case 18:
          return this.berechneParabelKleinpunkt(this.K[k], laenge, p, ref t, ref Radius);
        case 19:
          return this.berechneParabelKleinpunkt(this.K[k], laenge, p, ref t, ref Radius);
        case 6:
        case 7:
          return RETURNCODE.OK;
      }
      // The local offset is rotated by the start direction tStart, measured from north toward
      // east. dy runs along the tangent and dx to its right. For example, tStart = π/2 with dy =
      // 10, dx = 0 moves the point 10 east.
      p.dEast = this.K[k].pStart.dEast + dy * Math.Sin(this.K[k].tStart) + dx * Math.Cos(this.K[k].tStart);
      p.dNorth = this.K[k].pStart.dNorth + dy * Math.Cos(this.K[k].tStart) - dx * Math.Sin(this.K[k].tStart);
      t = this.K[k].tStart + dt;
      t = CCalc.AnpassungWinkel(t);
      // Height is only computed when height data exists (anzH ≠ 0); otherwise it is forced to
      // zero.
      if (this.anzH != 0)
        this.berechneHoehe(this.K[k].station + laengeOriginal, ref p.dHeight);
      else
        p.dHeight = 0.0;
      return RETURNCODE.OK;
    }

    /// <summary>
    /// Returns sqrt(a² + b²), for example 3 and 4 give 5.
    /// </summary>
    public static double _hypot(double a, double b)
    {
      return Math.Sqrt(Math.Pow(a, 2.0) + Math.Pow(b, 2.0));
    }

    /// <summary>
    /// Finds the pair of consecutive U entries whose interval (previous station, current station]
    /// contains Station. It returns the cant difference at each end (absolute ueber1−ueber2), the
    /// base cant and the art of the lower entry. With fewer than two entries, or a Station at or
    /// before U[0], the default UEArea is returned.
    /// </summary>
    private CTrasse.UEArea GetAreaForStation(double Station)
    {
      CTrasse.UEArea result = new CTrasse.UEArea();
      for (int index = 1; index < this.U.Count; ++index)
      {
        if (Station > this.U[index - 1].station && Station <= this.U[index].station)
        {
          result.startStation = this.U[index - 1].station;
          result.endStation = this.U[index].station;
          result.UEStart = Math.Abs(this.U[index - 1].ueber1 - this.U[index - 1].ueber2);
          result.UEEnd = Math.Abs(this.U[index].ueber1 - this.U[index].ueber2);
          result.BaseCant = Math.Abs(this.U[index - 1].dy1 - this.U[index - 1].dy2);
          result.Art = this.U[index - 1].art;
          break;
        }
        // A Station at or beyond the last U entry uses that entry for both ends, with an infinite
        // end station. The check runs inside the loop, so it only has an effect when no earlier
        // interval matched.
        if (Station >= this.U[this.U.Count - 1].station)
        {
          result.startStation = this.U[this.U.Count - 1].station;
          result.endStation = double.PositiveInfinity;
          result.UEStart = Math.Abs(this.U[this.U.Count - 1].ueber1 - this.U[this.U.Count - 1].ueber2);
          result.UEEnd = Math.Abs(this.U[this.U.Count - 1].ueber1 - this.U[this.U.Count - 1].ueber2);
          result.BaseCant = Math.Abs(this.U[this.U.Count - 1].dy1 - this.U[this.U.Count - 1].dy2);
          result.Art = this.U[this.U.Count - 1].art;
        }
      }
      return result;
    }

    /// <summary>
    /// Predicate for list searches that compares against the static station_working. That field
    /// must be set before the search runs, and it is shared by all instances.
    /// </summary>
    private static bool FindElement_Kurve_By_Station(CTrasse.ELEMENT_KURVE element)
    {
      return element.station <= CTrasse.station_working;
    }

    private bool is0(double Value)
    {
      return CCommon.isNull(Value);
    }

    private bool isStationIsEqual(double dStation1, double dStation2)
    {
      // Two stations count as equal within 0.1 mm (1e-4).
      return Math.Abs(dStation2 - dStation1) < 1E-4;
    }

    /// <summary>
    /// Returns the first element among the anzK elements whose station range, widened by 1e-4 on
    /// both sides, contains station, or −1 if none does. At a joint both neighbours match, and the
    /// earlier element wins.
    /// </summary>
    private int FindElement_Kurve(double station)
    {
      for (int index = 0; index < this.anzK; ++index)
      {
        if (station > this.K[index].station - 1E-4 && station < this.K[index].station + this.K[index].laenge + 1E-4)
          return index;
      }
      return -1;
    }

    /// <summary>
    /// Repeats the single Newton-style step below, starting from station a, until two successive
    /// stations differ by at most genau. After 35 unconverged steps it sets rc2 = 1 and returns the
    /// last estimate. rc2 is left unchanged when the loop converges.
    /// </summary>
    public double Senkrecht2kurve(
      int m,
      double a,
      double b,
      double cc,
      double dK,
      double genau,
      ref int rc2)
    {
      int anzahl = 1;
      double stationAlt = a;
      double stationNeu;
      while (true)
      {
        stationNeu = this.Senkrecht2kurve(m, stationAlt, a, b, cc, dK);
        if (!(Math.Abs(stationNeu - stationAlt) > genau))
          break;
        ++anzahl;
        if (anzahl > 35)
        {
          rc2 = 1;
          break;
        }
        stationAlt = stationNeu;
      }
      return stationNeu;
    }

    /// <summary>
    /// Performs one update C − zaehler/nenner toward the station on element m where the offset from
    /// point (a, b) is perpendicular to the curve. zaehler projects that offset onto the tangent,
    /// and nenner is its change with station. cc and dK describe the start curvature and the
    /// curvature change over the element. For an art not handled here, zaehler is 0 and nenner is
    /// 1, so C is returned unchanged and the loop above stops at once.
    /// </summary>
    public double Senkrecht2kurve(int m, double C, double a, double b, double cc, double dK)
    {
      double kurveY = 0.0;
      double kurveX = 0.0;
      double dx = 0.0;
      double laengeElement = this.K[m].laenge;
      double kruemmungEnde = dK + cc;
      double dt = 0.0;
      double zaehler = 0.0;
      double nenner = 1.0;
      switch (this.K[m].art)
      {
        case 2:
          this.Gauss1(m, C, ref dx, ref kurveY, ref kurveX, ref dt);
          // The angle Gauss1 returns in dx serves as the tangent direction, and the bracket is the
          // linear curvature law at C. For example, cc = 0, dK = 1/500, length 100 and C = 50 give
          // curvature 0.001.
          zaehler = (kurveX - a) * Math.Cos(dx) - (b - kurveY) * Math.Sin(dx);
          nenner = 1.0 - (kurveX - a) * Math.Sin(dx) * (cc + C * dK / laengeElement) - (b - kurveY) * Math.Cos(dx) * (cc + C * dK / laengeElement);
          break;
        case 3:
          this.Gauss1(m, C, ref dx, ref kurveY, ref kurveX, ref dt);
          // Type 3 has a different curvature law on each half. The second half is written from the
          // end curvature kruemmungEnde = cc + dK.
          if (C > laengeElement / 2.0)
          {
            zaehler = (kurveX - a) * Math.Cos(dx) - (b - kurveY) * Math.Sin(dx);
            nenner = 1.0 - (kurveX - a) * Math.Sin(dx) * (kruemmungEnde - 2.0 * dK / laengeElement / laengeElement * (laengeElement - C) * (laengeElement - C)) - (b - kurveY) * Math.Cos(dx) * (kruemmungEnde - 2.0 * dK / laengeElement / laengeElement * (laengeElement - C) * (laengeElement - C));
            break;
          }
          zaehler = (kurveX - a) * Math.Cos(dx) - (b - kurveY) * Math.Sin(dx);
          nenner = 1.0 - (kurveX - a) * Math.Sin(dx) * (cc + 2.0 * dK / laengeElement / laengeElement * C * C) - (b - kurveY) * Math.Cos(dx) * (cc + 2.0 * dK / laengeElement / laengeElement * C * C);
          break;
        case 4:
          this.Gauss1(m, C, ref dx, ref kurveY, ref kurveX, ref dt);
          zaehler = (kurveX - a) * Math.Cos(dx) - (b - kurveY) * Math.Sin(dx);
          nenner = 1.0 - (kurveX - a) * Math.Sin(dx) * (cc + 3.0 * C * C * dK / laengeElement / laengeElement - 2.0 * C * C * C * dK / laengeElement / laengeElement / laengeElement) - (b - kurveY) * Math.Cos(dx) * (cc + 3.0 * C * C * dK / laengeElement / laengeElement - 2.0 * C * C * C * dK / laengeElement / laengeElement / laengeElement);
          break;
        case 5:
          this.Gauss1(m, C, ref dx, ref kurveY, ref kurveX, ref dt);
          zaehler = (kurveX - a) * Math.Cos(dx) - (b - kurveY) * Math.Sin(dx);
          nenner = 1.0 - (kurveX - a) * Math.Sin(dx) * (cc + C * dK / laengeElement + dK * laengeElement / 4.0 / Math.PI / Math.PI * (-Math.Sin(2.0 * Math.PI * C / laengeElement) * 2.0 * Math.PI / laengeElement)) - (b - kurveY) * Math.Cos(dx) * (cc + C * dK / laengeElement + dK * laengeElement / 4.0 / Math.PI / Math.PI * (-Math.Sin(2.0 * Math.PI * C / laengeElement) * 2.0 * Math.PI / laengeElement));
          break;
        // Types 8, 11 and 15 use the cubic forms when an end is straight and the linear curvature
        // law otherwise.
        case 8:
        case 11:
        case 15:
          double kruemmung1;
          if (this.K[m].radius1 < 1E-10 && this.K[m].radius1 > -1E-10)
            kruemmung1 = 0.0;
          else
            kruemmung1 = 1.0 / this.K[m].radius1;
          double kruemmung2;
          if (this.K[m].radius2 < 1E-10 && this.K[m].radius2 > -1E-10)
            kruemmung2 = 0.0;
          else
            kruemmung2 = 1.0 / this.K[m].radius2;
          if (this.K[m].radius1 < 1E-10 && this.K[m].radius1 > -1E-10 || this.K[m].radius2 < 1E-10 && this.K[m].radius2 > -1E-10)
          {
            if (this.K[m].radius2 < 1E-06 && this.K[m].radius2 > -1E-06)
            {
              dt = 0.0;
              kurveX = 0.0;
              kurveY = 0.0;
              dx = 0.0;
              double xEnde = 0.0;
              double yEnde = 0.0;
              double curv = 0.0;
              // Gauss2 supplies the end coordinates xEnde/yEnde, the angle curv and, in dt, the
              // coefficient of the cubic y = dt·x³ used below.
              this.Gauss2(m, C, ref dx, ref kurveY, ref kurveX, ref dt, ref xEnde, ref yEnde, ref curv);
              double restLaenge = laengeElement - C;
              // The cubic is evaluated from the element end back over the remaining length, with
              // first and second derivatives taken term by term for the tangent and its change.
              double xKlothoide = restLaenge - 0.9 * dt * dt * Math.Pow(restLaenge, 5.0) + 5.175 * Math.Pow(dt, 4.0) * Math.Pow(restLaenge, 9.0) - 43.1948 * Math.Pow(dt, 6.0) * Math.Pow(restLaenge, 13.0) + 426.0564 * Math.Pow(dt, 8.0) * Math.Pow(restLaenge, 17.0);
              double yKlothoide = dt * xKlothoide * xKlothoide * xKlothoide;
              double dxKlothoide = -(1.0 - 0.9 * dt * dt * 5.0 * Math.Pow(restLaenge, 4.0) + 5.175 * Math.Pow(dt, 4.0) * 9.0 * Math.Pow(restLaenge, 8.0) - 43.1948 * Math.Pow(dt, 6.0) * 13.0 * Math.Pow(restLaenge, 12.0) + 426.0564 * Math.Pow(dt, 8.0) * 17.0 * Math.Pow(restLaenge, 16.0));
              double ddxKlothoide = -0.9 * dt * dt * 5.0 * 4.0 * Math.Pow(restLaenge, 3.0) + 5.175 * Math.Pow(dt, 4.0) * 9.0 * 8.0 * Math.Pow(restLaenge, 7.0) - 43.1948 * Math.Pow(dt, 6.0) * 13.0 * 12.0 * Math.Pow(restLaenge, 11.0) + 426.0564 * Math.Pow(dt, 8.0) * 17.0 * 16.0 * Math.Pow(restLaenge, 15.0);
              double dyKlothoide = 3.0 * dt * xKlothoide * xKlothoide * dxKlothoide;
              double ddyKlothoide = 6.0 * dt * xKlothoide * dxKlothoide * dxKlothoide + 3.0 * dt * xKlothoide * xKlothoide * ddxKlothoide;
              double deltaX = xEnde - xKlothoide;
              double deltaY = yEnde - yKlothoide;
              double dWinkel = -dxKlothoide * deltaY + deltaX * dyKlothoide;
              double ddWinkel = -(ddxKlothoide * deltaY - dxKlothoide * dyKlothoide) + (-dxKlothoide * dyKlothoide + deltaX * ddyKlothoide);
              double winkelSehne = Math.Atan((xEnde - xKlothoide) / (yEnde - yKlothoide));
              // For a negative radius1, the chord angle and the rotation derivatives change sign,
              // which mirrors the curve to the other side.
              if (this.K[m].radius1 < 0.0)
              {
                winkelSehne = -Math.Atan((xEnde - xKlothoide) / (yEnde - yKlothoide));
                dWinkel = -dWinkel;
                ddWinkel = -ddWinkel;
              }
              double drehwinkel = Math.Abs(curv) - Math.Abs(1.5707963267948966 - winkelSehne);
              double tangenteX = Math.Pow(deltaX * deltaX + deltaY * deltaY, -0.5) * (deltaX * -dxKlothoide + deltaY * -dyKlothoide) * Math.Cos(drehwinkel) + -Math.Sin(drehwinkel) * dWinkel * Math.Pow(deltaX * deltaX + deltaY * deltaY, -0.5);
              double tangenteY = Math.Pow(deltaX * deltaX + deltaY * deltaY, -0.5) * (deltaX * -dxKlothoide + deltaY * -dyKlothoide) * Math.Sin(drehwinkel) + Math.Cos(drehwinkel) * dWinkel * Math.Pow(deltaX * deltaX + deltaY * deltaY, -0.5);
              double ableitungX = -Math.Pow(deltaX * deltaX + deltaY * deltaY, -1.5) * Math.Pow(deltaX * -dxKlothoide + deltaY * -dyKlothoide, 2.0) * Math.Cos(drehwinkel) + Math.Pow(deltaX * deltaX + deltaY * deltaY, -0.5) * (dxKlothoide * dxKlothoide + deltaX * -ddxKlothoide + dyKlothoide * dyKlothoide + deltaY * -ddyKlothoide) * Math.Cos(drehwinkel) + Math.Pow(deltaX * deltaX + deltaY * deltaY, -0.5) * (deltaX * -dxKlothoide + deltaY * -dyKlothoide) * -Math.Sin(drehwinkel) * dWinkel / (deltaX * deltaX + deltaY * deltaY) - Math.Pow(deltaX * deltaX + deltaY * deltaY, -1.5) * (deltaX * -dxKlothoide + deltaY * -dyKlothoide) * -Math.Sin(drehwinkel) * dWinkel + Math.Pow(deltaX * deltaX + deltaY * deltaY, -0.5) * -Math.Cos(drehwinkel) * dWinkel / (deltaX * deltaX + deltaY * deltaY) * dWinkel + Math.Pow(deltaX * deltaX + deltaY * deltaY, -0.5) * -Math.Sin(drehwinkel) * ddWinkel;
              double ableitungY = -Math.Pow(deltaX * deltaX + deltaY * deltaY, -1.5) * Math.Pow(deltaX * -dxKlothoide + deltaY * -dyKlothoide, 2.0) * Math.Sin(drehwinkel) + Math.Pow(deltaX * deltaX + deltaY * deltaY, -0.5) * (dxKlothoide * dxKlothoide + deltaX * -ddxKlothoide + dyKlothoide * dyKlothoide + deltaY * -ddyKlothoide) * Math.Sin(drehwinkel) + Math.Pow(deltaX * deltaX + deltaY * deltaY, -0.5) * (deltaX * -dxKlothoide + deltaY * -dyKlothoide) * Math.Cos(drehwinkel) * dWinkel / (deltaX * deltaX + deltaY * deltaY) - Math.Pow(deltaX * deltaX + deltaY * deltaY, -1.5) * (deltaX * -dxKlothoide + deltaY * -dyKlothoide) * Math.Cos(drehwinkel) * dWinkel + Math.Pow(deltaX * deltaX + deltaY * deltaY, -0.5) * -Math.Sin(drehwinkel) * dWinkel / (deltaX * deltaX + deltaY * deltaY) * dWinkel + Math.Pow(deltaX * deltaX + deltaY * deltaY, -0.5) * Math.Cos(drehwinkel) * ddWinkel;
              if (this.K[m].radius1 < 0.0)
              {
                tangenteY = -tangenteY;
                ableitungY = -ableitungY;
              }
              // The general form projects the offset onto the tangent (tangenteX, tangenteY) and
              // combines the squared tangent length with second-derivative terms for the step
              // size.
              zaehler = (kurveX - a) * tangenteX - (b - kurveY) * tangenteY;
              nenner = tangenteX * tangenteX + tangenteY * tangenteY - (kurveX - a) * ableitungX - (kurveY - b) * ableitungY;
              break;
            }
            // Straight start: the cubic runs from the element start with coefficient dt, and its
            // derivatives with respect to C give the tangent and curvature terms.
            this.Gauss1(m, C, ref dx, ref kurveY, ref kurveX, ref dt);
            double xPunkt = kurveX;
            double dxPunkt = 1.0 - 0.9 * dt * dt * 5.0 * Math.Pow(C, 4.0) + 5.175 * Math.Pow(dt, 4.0) * 9.0 * Math.Pow(C, 8.0) - 43.1948 * Math.Pow(dt, 6.0) * 13.0 * Math.Pow(C, 12.0) + 426.0564 * Math.Pow(dt, 8.0) * 17.0 * Math.Pow(C, 16.0);
            double ddxPunkt = -0.9 * dt * dt * 5.0 * 4.0 * Math.Pow(C, 3.0) + 5.175 * Math.Pow(dt, 4.0) * 9.0 * 8.0 * Math.Pow(C, 7.0) - 43.1948 * Math.Pow(dt, 6.0) * 13.0 * 12.0 * Math.Pow(C, 11.0) + 426.0564 * Math.Pow(dt, 8.0) * 17.0 * 16.0 * Math.Pow(C, 15.0);
            double yPunkt = dt * xPunkt * xPunkt * xPunkt;
            double dyPunkt = 3.0 * dt * xPunkt * xPunkt * dxPunkt;
            double ddyPunkt = 6.0 * dt * xPunkt * dxPunkt * dxPunkt + 3.0 * dt * xPunkt * xPunkt * ddxPunkt;
            zaehler = (xPunkt - a) * dxPunkt - (b - yPunkt) * dyPunkt;
            nenner = dxPunkt * dxPunkt + dyPunkt * dyPunkt - (xPunkt - a) * ddxPunkt - ((yPunkt - b) * ddyPunkt);
            break;
          }
          this.Gauss1(m, C, ref dx, ref kurveY, ref kurveX, ref dt);
          zaehler = (kurveX - a) * Math.Cos(dx) - (b - kurveY) * Math.Sin(dx);
          nenner = 1.0 - (kurveX - a) * Math.Sin(dx) * (cc + C * dK / laengeElement) - (b - kurveY) * Math.Cos(dx) * (cc + C * dK / laengeElement);
          break;
        case 10:
          this.Gauss1(m, C, ref dx, ref kurveY, ref kurveX, ref dt);
          zaehler = (kurveX - a) * Math.Cos(dx) - (b - kurveY) * Math.Sin(dx);
          nenner = 1.0 - (kurveX - a) * Math.Sin(dx) * (cc + dK / 2.0 - dK / 2.0 * laengeElement / Math.PI * (Math.Cos(Math.PI * C / laengeElement) * Math.PI / laengeElement)) - (b - kurveY) * Math.Cos(dx) * (cc + dK / 2.0 - dK / 2.0 * laengeElement / Math.PI * (Math.Cos(Math.PI * C / laengeElement) * Math.PI / laengeElement));
          break;
      }
      return C - zaehler / nenner;
    }

    /// <summary>
    /// Looks up element k and forwards to GaussEle.
    /// </summary>
    public RETURNCODE Gauss(int k, double l, ref double dt, ref double dx, ref double dy)
    {
      return this.GaussEle(this.K[k], l, ref dt, ref dx, ref dy);
    }

    /// <summary>
    /// Integrates the tangent direction along element kurvEle up to distance l. The heading θ(s)
    /// comes from each type's curvature law, and the offsets are dy = ∫cos θ and dx = ∫sin θ,
    /// computed as l·Σ wᵢ·cos/sin θ(sᵢ·l). The element length must be non-zero, because the
    /// curvature laws divide by it. Radii within ±1e-6 of zero count as curvature 0. For any art
    /// without a case, dx and dy are 0 and dt is not written.
    /// </summary>
    public RETURNCODE GaussEle(
      CTrasse.ELEMENT_KURVE kurvEle,
      double l,
      ref double dt,
      ref double dx,
      ref double dy)
    {
      double kruemmung1 = 0.0;
      double kruemmung2 = 0.0;
      double laenge = kurvEle.laenge;
      if (Math.Abs(kurvEle.radius1) <= 1E-06)
        kruemmung1 = 0.0;
      else
        kruemmung1 = 1.0 / kurvEle.radius1;
      if (Math.Abs(kurvEle.radius2) <= 1E-06)
        kruemmung2 = 0.0;
      else
        kruemmung2 = 1.0 / kurvEle.radius2;
      double kruemmungDelta = kruemmung2 - kruemmung1;
      double kruemmungStart = kruemmung1;
      double summeCos = 0.0;
      double summeSin = 0.0;
      // These are six symmetric weights summing to 1. With the nodes below, in (0, 1), they form
      // the quadrature rule over [0, l].
      double[] gewichte = new double[6]
      {
        0.0856622462,
        0.1803807865,
        0.2339569673,
        0.2339569673,
        0.1803807865,
        0.0856622462
      };
      double[] stuetzstellen = new double[6]
      {
        0.03376524289999999,
        0.16939530674999997,
        0.38069040695,
        1.0 - 0.38069040695,
        1.0 - 0.16939530674999997,
        1.0 - 0.03376524289999999
      };
      switch (kurvEle.art)
      {
        case 2:
          summeCos = 0.0;
          summeSin = 0.0;
          for (int index = 0; index < 6; ++index)
          {
            // Curvature grows linearly from kruemmungStart. For example, with a straight start,
            // radius2 = 500, length 100 and l = 100, the code gives dt = 100·(100·0.002/100/2) =
            // 0.1 rad.
            double winkel = stuetzstellen[index] * l * (kruemmungStart + stuetzstellen[index] * l * kruemmungDelta / laenge / 2.0);
            summeCos += gewichte[index] * Math.Cos(winkel);
            summeSin += gewichte[index] * Math.Sin(winkel);
          }
          dt = l * (kruemmungStart + l * kruemmungDelta / laenge / 2.0);
          break;
        case 3:
          // Type 3 splits at the midpoint. Up to half length one quadratic law applies, and beyond
          // it the first half is integrated in full first.
          if (l <= laenge / 2.0)
          {
            summeCos = 0.0;
            summeSin = 0.0;
            for (int index = 0; index < 6; ++index)
            {
              double winkel = stuetzstellen[index] * l * (kruemmungStart + 2.0 / 3.0 * kruemmungDelta / laenge / laenge * stuetzstellen[index] * l * stuetzstellen[index] * l);
              summeCos += gewichte[index] * Math.Cos(winkel);
              summeSin += gewichte[index] * Math.Sin(winkel);
            }
            dt = l * (kruemmungStart + 2.0 / 3.0 * kruemmungDelta / laenge / laenge * l * l);
            break;
          }
          summeCos = 0.0;
          summeSin = 0.0;
          for (int index = 0; index < 6; ++index)
          {
            double winkel = stuetzstellen[index] * laenge / 2.0 * (kruemmungStart + 2.0 / 3.0 * kruemmungDelta / laenge / laenge * stuetzstellen[index] * laenge / 2.0 * stuetzstellen[index] * laenge / 2.0);
            summeCos += gewichte[index] * Math.Cos(winkel);
            summeSin += gewichte[index] * Math.Sin(winkel);
          }
          dy = laenge / 2.0 * summeCos;
          dx = laenge / 2.0 * summeSin;
          summeCos = 0.0;
          summeSin = 0.0;
          for (int index = 0; index < 6; ++index)
          {
            // The second half is integrated from laenge/2 to l, with the heading written relative
            // to the end curvature kruemmung2. The method returns here because dx and dy were
            // accumulated across both halves.
            double winkel = laenge * (kruemmung1 + kruemmung2) / 2.0 - (kruemmung2 * (laenge - (laenge / 2.0 + stuetzstellen[index] * (l - laenge / 2.0))) - 2.0 / 3.0 * kruemmungDelta / laenge / laenge * Math.Pow(laenge - (laenge / 2.0 + stuetzstellen[index] * (l - laenge / 2.0)), 3.0));
            summeCos += gewichte[index] * Math.Cos(winkel);
            summeSin += gewichte[index] * Math.Sin(winkel);
          }
          dt = laenge * (kruemmung1 + kruemmung2) / 2.0 - (kruemmung2 * (laenge - l) - 2.0 / 3.0 * kruemmungDelta / laenge / laenge * Math.Pow(laenge - l, 3.0));
          dy += (l - laenge / 2.0) * summeCos;
          dx += (l - laenge / 2.0) * summeSin;
          return RETURNCODE.OK;
        case 4:
          summeCos = 0.0;
          summeSin = 0.0;
          for (int index = 0; index < 6; ++index)
          {
            double winkel = stuetzstellen[index] * l * (kruemmungStart + stuetzstellen[index] * l * stuetzstellen[index] * l * (kruemmungDelta / laenge / laenge - stuetzstellen[index] * l * kruemmungDelta / 2.0 / laenge / laenge / laenge));
            summeCos += gewichte[index] * Math.Cos(winkel);
            summeSin += gewichte[index] * Math.Sin(winkel);
          }
          dt = l * (kruemmungStart + l * l * (kruemmungDelta / laenge / laenge - kruemmungDelta * l / 2.0 / laenge / laenge / laenge));
          break;
        case 5:
          summeCos = 0.0;
          summeSin = 0.0;
          for (int index = 0; index < 6; ++index)
          {
            // Type 5 adds a cosine term to the linear curvature change. The term is zero at both
            // ends, so the turn over the full length equals the linear law.
            double winkel = kruemmung1 * stuetzstellen[index] * l + kruemmungDelta * (stuetzstellen[index] * l * stuetzstellen[index] * l / 2.0 / laenge + laenge / 4.0 / Math.PI / Math.PI * (Math.Cos(2.0 * Math.PI * stuetzstellen[index] * l / laenge) - 1.0));
            summeCos += gewichte[index] * Math.Cos(winkel);
            summeSin += gewichte[index] * Math.Sin(winkel);
          }
          dt = kruemmung1 * l + kruemmungDelta * (l * l / 2.0 / laenge + laenge / 4.0 / Math.PI / Math.PI * (Math.Cos(2.0 * Math.PI * l / laenge) - 1.0));
          break;
        case 10:
          summeCos = 0.0;
          summeSin = 0.0;
          for (int index = 0; index < 6; ++index)
          {
            // For type 10 the curvature change follows a half-sine shape, with the heading being
            // its integral.
            double winkel = kruemmung1 * stuetzstellen[index] * l + kruemmungDelta / 2.0 * stuetzstellen[index] * l - kruemmungDelta / 2.0 * laenge / Math.PI * Math.Sin(Math.PI * stuetzstellen[index] * l / laenge);
            summeCos += gewichte[index] * Math.Cos(winkel);
            summeSin += gewichte[index] * Math.Sin(winkel);
          }
          dt = kruemmung1 * l + kruemmungDelta / 2.0 * l - kruemmungDelta / 2.0 * laenge / Math.PI * Math.Sin(Math.PI * l / laenge);
          break;
        default:
          dy = l * summeCos;
          dx = l * summeSin;
          return RETURNCODE.OK;
      }
      dy = l * summeCos;
      dx = l * summeSin;
      return RETURNCODE.OK;
    }

    /// <summary>
    /// Splits the vector from PG to PS into components relative to direction dT: dX along dT and dY
    /// across it, using bearing and distance.
    /// </summary>
    public void diffPunktGerade2D(
      CTrasse.Coo2D PG,
      double dT,
      CTrasse.Coo2D PS,
      ref double dY,
      ref double dX)
    {
      double winkel = CTrasse.AnpassungWinkel(this.Riwi2D(PG, PS) - dT);
      double abstand = this.Abstand2D(PG, PS);
      dY = abstand * Math.Sin(winkel);
      dX = abstand * Math.Cos(winkel);
    }

    public double Abstand2D(CTrasse.Coo2D p1, CTrasse.Coo2D p2)
    {
      double deltaNorth = p2.dNorth - p1.dNorth;
      double deltaEast = p2.dEast - p1.dEast;
      return Math.Sqrt(deltaNorth * deltaNorth + deltaEast * deltaEast);
    }

    /// <summary>
    /// Adds 2π until the angle is non-negative, then subtracts 2π while it lies within 1e-6 of 2π
    /// or above. For example, −0.5 becomes 5.7832 and 7.0 becomes 0.7168.
    /// </summary>
    public static double AnpassungWinkel(double dWinkel)
    {
      for (; dWinkel < 0.0; dWinkel += 2.0 * Math.PI)
      {
      }
      while (2.0 * Math.PI - dWinkel < 1E-06)
        dWinkel -= 2.0 * Math.PI;
      return dWinkel;
    }

    /// <summary>
    /// Returns the bearing from P1 to P2, measured clockwise from north (east over north), in [0,
    /// 2π). Points closer than 1e-6 give 0. For example, dE = 1 and dN = −1 give π + atan(−1) =
    /// 3π/4. With dN = 0 and dE &lt; 0, atan(−∞) = −π/2 gives 3π/2.
    /// </summary>
    public double Riwi2D(CTrasse.Coo2D P1, CTrasse.Coo2D P2)
    {
      double richtung = 0.0;
      double deltaEast = P2.dEast - P1.dEast;
      double deltaNorth = P2.dNorth - P1.dNorth;
      if (Math.Abs(Math.Sqrt(deltaNorth * deltaNorth + deltaEast * deltaEast)) <= 1E-06)
        richtung = 0.0;
      else if (deltaNorth >= 0.0)
        richtung = deltaEast >= 0.0 ? Math.Atan(deltaEast / deltaNorth) : Math.PI * 2.0 + Math.Atan(deltaEast / deltaNorth);
      else
        richtung = Math.PI + Math.Atan(deltaEast / deltaNorth);
      return richtung;
    }
  }
}
