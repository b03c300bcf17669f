/*
 * Computes the local position, tangent direction and curvature radius at a given distance along a
 * transition-curve element whose curvature runs between a straight and a circle. The public entry
 * point copies the element, may replace a curve-to-curve element by a longer helper element that
 * starts or ends straight, and then branches on the element's art value. Each branch yields an
 * along-tangent offset dx, a lateral offset dy and a tangent deflection phi_dx, measured from the
 * element's start point and start direction. The entry point turns these into east and north
 * coordinates, normalises the tangent with CCalc.AnpassungWinkel and adds a height. The
 * cubic-parabola evaluator in this file is also reached through that dispatch.
 */
namespace IxmeTix.Berechnung;

using System;

public partial class CTrasse
{
    /// <summary>
    /// Evaluates the CUBIC_PARABOLA_MX variant at distance laenge. The caller passes its
    /// along-tangent offset as dy and its lateral offset as dx, so inside this method dy runs along
    /// the start tangent and dx is the sideways offset. dt receives the tangent deflection and
    /// Radius the local radius; dt keeps its incoming value when the position lands on the origin.
    /// </summary>
    public RETURNCODE berechneParabelKleinpunktCubicParabolaMX(CTrasse.ELEMENT_KURVE kurvEle, double laenge, ref double dt, ref double dx, ref double dy, ref double Radius)
    {
        // A radius that is0 accepts as zero stands for a straight end and becomes curvature 0
        // instead of a division by zero.
        double r1, r2;
        double k = 0.0;
        if (is0(kurvEle.radius1)) 
            r1 = 0.0;
        else 
            r1 = 1.0 / kurvEle.radius1;
        if (is0(kurvEle.radius2)) 
            r2 = 0.0;
        else 
            r2 = 1.0 / kurvEle.radius2;
        // k is the total change in curvature across the element; with radius1 = 0 and radius2 =
        // 500 it is 0.002.
        k = r2 - r1;
    
        // A zero-length element has no shape, so every offset is zeroed and Radius is left as
        // passed in.
        if (is0(kurvEle.laenge)) 
            dx = dy = dt = 0.0;
        else
        {
            // When the element ends straight, the formula is evaluated from the far end, where the
            // curvature is zero; with length 100 a request for 30 becomes 70.
            if (is0(kurvEle.radius2)) 
                laenge = kurvEle.laenge - laenge;
        
            // K is the curvature gradient per unit length. For length 100 and k = 0.002, K = 2e-5
            // and K_Sqr = 4e-10.
            double K = k / kurvEle.laenge;
            double K_Sqr = K * K;
            // Abscissa of the element end: 100 · (1 − 1e8/40 · 4e-10) = 100 · 0.999 = 99.9, and
            // its ordinate on the next line is 99.9²/6 · 0.002 ≈ 3.327.
            double xspiral_tilde1 = kurvEle.laenge * (1.0 - (kurvEle.laenge * kurvEle.laenge * kurvEle.laenge * kurvEle.laenge) / 40.0 * K_Sqr);
            double yspiral_tilde1 = (xspiral_tilde1 * xspiral_tilde1) / 6.0 * k;
            // A NaN ordinate means the radius and length inputs are inconsistent, so the method
            // throws with code 1003 instead of returning NaN coordinates.
            if (Double.IsNaN(yspiral_tilde1)) 
            {
                throw new CTrasse_Exception("Invalid Argument! Please check radius und length at corresponding element.", 1003);
            }
            // Along-tangent offset for the requested distance, using the same correction as the
            // end abscissa; at 50 it gives about 49.997.
            dy = laenge * (1.0 - (laenge * laenge * laenge * laenge) / 40.0 * K_Sqr);
            // Lateral offset of the cubic scaled by the end abscissa: 49.997³/6/99.9 · 0.002 ≈
            // 0.417.
            dx = dy*dy*dy / 6.0 / xspiral_tilde1 * k;   
            double Radius_i = 0.0;
            // At the origin both the radius and the tangent formula would divide by zero, so
            // Radius_i stays 0 and dt is not touched.
            if (!is0(dy)) 
            {
                // Local radius falls with distance: 99.9/0.002/49.997 ≈ 999 at mid-element, which
                // is twice the end radius of 500.
                Radius_i = xspiral_tilde1/k/dy;
                dt = Math.Atan(dy*dy / 2.0 / xspiral_tilde1 * k);
            }

            // For an element that ends straight, the point was computed from the far end and must
            // be mapped back into the frame of the element start.
            if (is0(kurvEle.radius2)) 
            {
                // phispiral_0 is the tangent angle at the curved end; angle is the direction of
                // the chord to the end point, and their difference turns the chord into the start
                // frame.
                double phispiral_0 = Math.Atan(xspiral_tilde1*k/2.0);
                double hyposen = _hypot( yspiral_tilde1,xspiral_tilde1 );
                double angle = Math.Atan(yspiral_tilde1/xspiral_tilde1);
                double angle_gauss = phispiral_0 - angle;
                double dx_center0 = Math.Cos(angle_gauss) * hyposen;
                double dy_center0 = Math.Sin(angle_gauss) * hyposen;
                double dy_ = dy;
                double dx_= dx;
                // Transforms the local point through CCalc.clcLinearTrans, with the spiral end
                // point and the rotated chord point as the control pair; the result is written
                // back into dy and dx.
                CCalc.clcLinearTrans(0.0,0.0, xspiral_tilde1,yspiral_tilde1, dx_center0,-dy_center0, 0.0,0.0, dy_,dx_, ref dy,ref dx);
                // The deflection is reversed relative to the curved end's tangent, and the radius
                // sign flips because the element is run in the opposite direction.
                dt = -(phispiral_0 - dt);
                Radius = -Radius_i;
            }
            else 
            {
                Radius = Radius_i;
            }
        }
        // This variant throws on bad input instead of returning an error code.
        return RETURNCODE.OK;
    }

    /// <summary>
    /// Main entry: fills p with the coordinates and t with the tangent at distance laenge from the
    /// start of kurvEleOrg. Radius is reset to 0 and is set only by branches that compute it, so
    /// clothoid elements and straight-based branches without a radius formula return 0.
    /// </summary>
    public RETURNCODE berechneParabelKleinpunkt(CTrasse.ELEMENT_KURVE kurvEleOrg, double laenge, CCommon.Coo3D p, ref double t, ref double Radius)
    {
        double phi_dx = 0.0;
        double dx = 0.0;
        double dy = 0.0;
        double laenge1 = laenge;
        Radius = 0.0;

        // Works on a copy, because the helper construction below replaces and shifts the element,
        // and kurvEleOrg.station is still needed for the height.
        CTrasse.ELEMENT_KURVE kurvEle = new CTrasse.ELEMENT_KURVE( kurvEleOrg);

        // Only these curve types support the helper construction for elements that run from one
        // circle to another.
        if (kurvEle.art == (int)CCommon.ART_KURVELE.ART_CubS ||
            kurvEle.art == KPARABEL_KOREA ||
            kurvEle.art == KPARABEL_Gr ||
            kurvEle.art == KPARABEL_ITALIEN ||
            kurvEle.art == KPARABEL_NEWSOUTHWALES ||
            kurvEle.art == CUBIC_SPIRAL ||
            kurvEle.art == CUBIC_PARABOLA_MX)
        {
            // Both radii non-zero means curvature neither starts nor ends at zero. The element is
            // then treated as a section of a longer element that does start or end straight.
            if (!is0(kurvEle.radius1) && !is0(kurvEle.radius2)) 
            {
                double r = kurvEle.radius2 - kurvEle.radius1;
                // First estimate of the helper length under linear curvature. With radius1 = 1000,
                // radius2 = 500 and length 100: r = −500 and laenge_h = 100/500 · 1000 = 200, so
                // curvature 0 at 0 reaches 1/1000 at 100 and 1/500 at 200.
                double laenge_h = (-kurvEle.laenge/r)*kurvEle.radius1;
                double laenge_last = 0.0;
                double radius_Laenge = kurvEle.radius1;
                bool isReverse = false;

                // If the start radius is the smaller one, the helper begins at the start circle
                // and runs out to a straight end instead. With radius1 = 500 and radius2 = 1000,
                // laenge_h = 100/500 · 1000 = 200.
                if (Math.Abs(kurvEle.radius1) < Math.Abs(kurvEle.radius2)) 
                {
                    isReverse = true;
                    laenge_h = (kurvEle.laenge/r)*kurvEle.radius2;
                    radius_Laenge = kurvEle.radius2;
                }
                // The helper copies the element and keeps only the radius at the sharper end. Its
                // zero radius stops the recursive calls below from entering this block again.
                CTrasse.ELEMENT_KURVE kurvEle_h = new CTrasse.ELEMENT_KURVE(kurvEle);
                kurvEle_h.laenge = laenge_h;
                if (isReverse) 
                    kurvEle_h.radius2 = 0;
                else 
                    kurvEle_h.radius1 = 0;
        
                CCommon.Coo3D p_h = new CCommon.Coo3D();
                double phi_h = 0.0, phi_h_last = 0.0, radius_Laenge_h_last = 0.0, radius_Laenge_h = 0.0;
                // Evaluates the helper at the point where the original element's flatter end
                // should sit: at kurvEle.laenge from the start in the reverse case, or laenge_h −
                // kurvEle.laenge in from the straight start otherwise. The radius there is
                // returned in radius_Laenge_h.
                if (isReverse) 
                    berechneParabelKleinpunkt(kurvEle_h, kurvEle.laenge, p_h, ref phi_h, ref radius_Laenge_h);     
                else 
                    berechneParabelKleinpunkt(kurvEle_h, laenge_h-kurvEle.laenge, p_h, ref phi_h, ref radius_Laenge_h);
                // Refines laenge_h until the helper's radius at that point matches the flatter
                // radius of the original element within the is0 tolerance. The loop has no
                // iteration limit and ends only on convergence.
                while (!is0(radius_Laenge_h - radius_Laenge)) 
                {
                    kurvEle_h = new CTrasse.ELEMENT_KURVE(kurvEle);
                    if (isReverse) 
                        kurvEle_h.radius2 = 0;
                    else 
                        kurvEle_h.radius1 = 0;
            
                    // On the first pass no earlier pair exists, so the radius difference is
                    // applied directly to r and the linear-curvature length formula is used again.
                    if (laenge_last == 0.0) 
                    {
                        if (isReverse) 
                        {
                            r -= radius_Laenge_h - radius_Laenge;
                            kurvEle_h.laenge = kurvEle.laenge/r*radius_Laenge;
                        }
                        else 
                        {
                            r += radius_Laenge_h - radius_Laenge;
                            kurvEle_h.laenge = -kurvEle.laenge/r*radius_Laenge;
                        }
                    }
                    else 
                    {
                        // On later passes a secant step is taken through the last two (length,
                        // radius) pairs toward the target radius.
                        double delRadius = radius_Laenge_h - radius_Laenge_h_last;
                        double lengthDel = laenge_h - laenge_last;
                        kurvEle_h.laenge = laenge_last + ((lengthDel/delRadius)*(radius_Laenge-radius_Laenge_h_last));
                    }
                    // Keeps the previous pair for the next secant step before laenge_h takes the
                    // new estimate.
                    radius_Laenge_h_last = radius_Laenge_h;
                    laenge_last = laenge_h;
                    laenge_h = kurvEle_h.laenge;
                    if (isReverse) 
                        berechneParabelKleinpunkt(kurvEle_h, kurvEle.laenge, p_h, ref phi_h, ref radius_Laenge_h);
                    else 
                        berechneParabelKleinpunkt(kurvEle_h, laenge_h-kurvEle.laenge, p_h, ref phi_h, ref radius_Laenge_h);
                }
                // In the reverse case the helper already shares the original start point and
                // direction, so no shift is needed. Otherwise the original start lies laenge_h −
                // kurvEle.laenge into the helper, and the helper must be moved so that this point
                // lands on the original start.
                if (!isReverse) 
                {
                    // Sets tStart to 2·tStart − phi_h. This rotates the helper so that its tangent
                    // at the junction equals kurvEle.tStart.
                    kurvEle_h.tStart += -phi_h + kurvEle_h.tStart;
                    berechneParabelKleinpunkt(kurvEle_h, laenge_h - kurvEle.laenge, p_h, ref phi_h, ref radius_Laenge_h);
                    // After the rotation, the difference between the helper's junction point and
                    // the original start point is subtracted from the helper's start point.
                    kurvEle_h.pStart.dEast -= p_h.dEast - kurvEle.pStart.dEast;
                    kurvEle_h.pStart.dNorth -= p_h.dNorth - kurvEle.pStart.dNorth;
                    // Moves the helper's station back by the offset, so stations along the helper
                    // match those of the original element.
                    kurvEle_h.station -= laenge_h - kurvEle.laenge;

                    berechneParabelKleinpunkt(kurvEle_h, laenge_h-kurvEle.laenge, p_h, ref phi_h_last, ref radius_Laenge_h);
                    // The requested distance is moved into helper coordinates by the same offset.
                    // With laenge_h = 200 and length 100, a request for 30 becomes 130.
                    laenge1 = laenge1 + laenge_h-kurvEle.laenge;
                }
                // From here on every branch evaluates the helper instead of the copy.
                kurvEle = kurvEle_h;
            }
        }
        // Each branch leaves dx along the start tangent, dy to the side and phi_dx as the
        // deflection from tStart. Art values without a case leave all three at 0, so p equals
        // pStart and t equals tStart.
        switch (kurvEle.art) 
        {
            case KPARABEL_Gr: 
                // Requires one radius within 1e-10 of zero; the next test then uses a wider 1e-6
                // band to decide which end is the straight one.
                if (kurvEle.radius1 < 1.0E-10 && kurvEle.radius1 > -1.0E-10 || kurvEle.radius2 < 1.0E-10 && kurvEle.radius2 > -1.0E-10) 
                {
                    // Curved start and straight end: the cubic is anchored at its straight end,
                    // and the point is measured from there.
                    if (kurvEle.radius2 < 1.0E-6 && kurvEle.radius2 > -1.0E-6) 
                    {
                        double xr = kurvEle.radius1;
                        double yl = kurvEle.laenge;
                        double xs1 = Double.NaN;
                        double ys1 = Double.NaN;
                        double omega = Double.NaN;
                        double c0 = Double.NaN;
                        double dLaenge = laenge1;
                        double xall = Double.NaN;
                        double yall = Double.NaN;
                        double t0 = Double.NaN;
                        double phi_c = Double.NaN;
                        double tau_c = Double.NaN;
                        double dx2 = Double.NaN;
                        double dy2 = Double.NaN;
                        double dlen = Double.NaN;

                        // Converts the distance from the start into the distance back from the
                        // straight end.
                        laenge1 = kurvEle.laenge - laenge1;
                        dLaenge = laenge1;

                        // Closed-form root built from length yl and end radius xr, used as the end
                        // abscissa of the cubic. For yl = 100 and xr = 500 it gives about 99.9.
                        xs1 = 1.0  /  3.0 * Math.Pow( 540.0 * yl * xr*xr + 60.0 * Math.Sqrt(480.0 * Math.Pow(xr, 6.0) + 81.0 * yl*yl * Math.Pow(xr, 4.0)), 1.0 / 3.0)
                            - 40.0  *  xr * xr  /  Math.Pow( 540.0 * yl*xr*xr + 60.0*Math.Sqrt(480.0 * Math.Pow(xr,6.0) + 81.0*yl*yl*Math.Pow(xr, 4.0)), 1.0/3.0);
                        // The Asin/Acos chain below needs its argument within [−1, 1], so larger
                        // ratios are rejected with code 1003.
                        if (Math.Abs(1.299038106 * xs1 / xr) > 1.0) 
                        {
                            throw new CTrasse_Exception("Invalid Argument! Please check radius und length at corresponding element.", 1003);
                        }
                        // omega is the end tangent angle from the trigonometric solution, and c0
                        // is chosen so that the cubic y = c0·x³ has slope tan(omega) at xs1.
                        omega = Math.Asin(1.154700539 * Math.Sin(-3.665191429 + 1.0 / 3.0 * Math.Acos(1.299038106 * xs1 / xr)));
                        c0 = Math.Tan(omega) / (3.0*xs1*xs1);
                        ys1 = c0 * Math.Pow(xs1, 3.0);

                        // Series that turns the arc length from the straight end into an abscissa
                        // on the cubic.
                        xall = dLaenge - 0.9*c0*c0*Math.Pow(dLaenge,5.0) + 5.175*Math.Pow(c0,4.0)*Math.Pow(dLaenge,9.0) - 43.1948*Math.Pow(c0,6.0)*Math.Pow(dLaenge,13.0) + 426.0564*Math.Pow(c0,8.0)*Math.Pow(dLaenge, 17.0);
                        // The abscissa is floored at 1e-10 so that the radius and chord formulas
                        // below never divide by zero.
                        if (xall<0.0000000001)
                            xall = 0.0000000001;
                        yall = c0 * Math.Pow(xall,3.0);
                        // The point is located by its chord from the curved start (xs1, ys1) to
                        // the point on the cubic.
                        dx2 = xs1 - xall;
                        dy2 = ys1 - yall;
                        dlen = Math.Sqrt(Math.Pow(dx2,2.0)+Math.Pow(dy2,2.0));
                        t0 = 0.0;
                        if (!is0(xall)) 
                            t0 = 1.0/6.0 * Math.Pow(1.0 + 9.0 * c0 * c0 * Math.Pow(xall,4.0), 1.5)/(c0*xall);
                        phi_c = 0.0;
                        if (!is0(xall))
                            phi_c = Math.Atan(yall/xall);
                        // On a cubic, the tangent slope 3c0x² is three times the chord slope c0x²,
                        // so the tangent angle is atan(3·tan(phi_c)).
                        tau_c = Math.Atan(3.0*Math.Tan(phi_c));
                        CCommon.Coo3D p0 = new CCommon.Coo3D();
                        // f0 is the angle of the chord against the cubic's axis, and phi is the
                        // chord's direction in the map frame.
                        double d0 = Math.Asin(dx2/dlen);
                        double f0 = Math.PI / 2.0 - d0;
                        double phi;
                        if (kurvEle.radius1 >= 0) 
                            phi = kurvEle.tStart + omega - f0;
                        else 
                            phi = kurvEle.tStart + omega - f0 + (Math.Abs(omega) + Math.Abs(f0)) + (omega + f0);
                        yall = Math.Sin(phi)*dlen;
                        xall = Math.Cos(phi)*dlen;
                        p0.dEast = kurvEle.pStart.dEast + yall;
                        p0.dNorth = kurvEle.pStart.dNorth + xall;
                        double theta0 = kurvEle.tStart;
                        // Rotates the chord vector p0 − pStart into the start frame: dx along
                        // tStart, dy across it. The final lines of the method reverse this
                        // rotation, so p comes out as p0.
                        dx = p0.dNorth *Math.Cos(theta0) - kurvEle.pStart.dNorth*Math.Cos(theta0) + Math.Sin(theta0)*p0.dEast - Math.Sin(theta0)*kurvEle.pStart.dEast;
                        dy = (-1.0)*Math.Sin(theta0)*p0.dNorth + Math.Sin(theta0)*kurvEle.pStart.dNorth + Math.Cos(theta0)*p0.dEast - Math.Cos(theta0)*kurvEle.pStart.dEast;
                        // The deflection is the end tangent minus the local tangent; a NaN local
                        // tangent falls back to omega alone.
                        phi_dx = omega - tau_c;
                        if (Double.IsNaN(tau_c)) 
                            phi_dx = omega;
                        Radius = t0;
                    }
                    else 
                    {
                        // Straight start and curved end: the cubic is anchored at the element
                        // start, so the distance is used unchanged.
                        double xr = kurvEle.radius2;
                        double yl = kurvEle.laenge;
                        double xs1 = Double.NaN;
                        double c0 = Double.NaN;
                        double xall =  Double.NaN;
                        double yall =  Double.NaN;
                        double t0 =  Double.NaN;
                        double dlen =  Double.NaN;
                        double omega = Double.NaN;
                        double dLaenge = laenge1;

                        xs1 = 1.0  /  3.0 * Math.Pow( 540.0 * yl * xr*xr + 60.0 * Math.Sqrt(480.0 * Math.Pow(xr, 6.0) + 81.0 * yl*yl * Math.Pow(xr, 4.0)), 1.0 / 3.0)
                            - 40.0  *  xr * xr  /  Math.Pow( 540.0 * yl*xr*xr + 60.0*Math.Sqrt(480.0 * Math.Pow(xr,6.0) + 81.0*yl*yl*Math.Pow(xr, 4.0)), 1.0/3.0);
                        if (Math.Abs(1.299038106 * xs1 / xr) > 1.0) 
                        {
                            throw new CTrasse_Exception("Invalid Argument! Please check radius und length at corresponding element.", 1003);
                        }
                        // Same construction as the other end case, but c0 is computed in one
                        // expression without keeping omega.
                        c0 = Math.Tan(Math.Asin(1.154700539 * Math.Sin(-3.665191429 + 1.0 / 3.0 * Math.Acos(1.299038106 * xs1 / xr)))) / (3.0*xs1*xs1);

                        xall = dLaenge - 0.9 * c0 * c0 * Math.Pow(dLaenge, 5.0) + 5.175 * Math.Pow(c0, 4.0) * Math.Pow(dLaenge, 9.0) - 43.1948 * Math.Pow(c0, 6.0) * Math.Pow(dLaenge, 13.0) + 426.0564 * Math.Pow(c0, 8.0) * Math.Pow(dLaenge, 17.0);
                        if (xall<0.0000000001)
                            xall = 0.0000000001;

                        yall = c0 * Math.Pow(xall, 3.0);
                        t0 = 0.0;
                        if (!is0(xall))
                            t0 = 1.0 / 6.0 * Math.Pow(1.0 + 9.0 * c0 * c0 * Math.Pow(xall, 4.0), 1.5) / (c0 * xall);

                        // dlen is the chord length from the start to the point.
                        dlen = Math.Sqrt(xall*xall+yall*yall);
                        omega = 0.0;
                        // omega is found by running the same trigonometric solution on the local
                        // abscissa and radius. If t0 is zero, omega stays 0; a ratio outside [−1,
                        // 1] throws code 1003.
                        if (!is0(t0)) 
                        {
                            if (Math.Abs(1.299038106 * xall / t0) > 1.0) 
                            {
                                throw new CTrasse_Exception("Invalid Argument! Please check radius und length at corresponding element.", 1003);
                            }
                            omega = Math.Asin(1.154700539 * Math.Sin(-3.665191429 + 1.0 / 3.0 * Math.Acos(1.299038106 * xall / t0)));
                        }
                        // Chord direction in the map frame. The rotation below converts the chord
                        // back into dx and dy in the start frame.
                        double phi = kurvEle.tStart + Math.Atan(yall / xall);
                        CCommon.Coo3D p0 = new CCommon.Coo3D();
                        yall = Math.Sin(phi)*dlen;
                        xall = Math.Cos(phi)*dlen;
                        p0.dEast = kurvEle.pStart.dEast + yall;
                        p0.dNorth = kurvEle.pStart.dNorth + xall;
                        double theta0 = kurvEle.tStart;
                        dx = p0.dNorth *Math.Cos(theta0) - kurvEle.pStart.dNorth*Math.Cos(theta0) + Math.Sin(theta0)*p0.dEast - Math.Sin(theta0)*kurvEle.pStart.dEast;
                        dy = (-1.0)*Math.Sin(theta0)*p0.dNorth + Math.Sin(theta0)*kurvEle.pStart.dNorth + Math.Cos(theta0)*p0.dEast - Math.Cos(theta0)*kurvEle.pStart.dEast;
                        // The deflection here is the solved angle itself, not the
                        // tangent-minus-chord difference used for the other end.
                        phi_dx = omega;
                        Radius = t0;
                    }
                }
                else 
                {
                    // Cases the outer test does not cover are evaluated by GaussEle with art set
                    // to ART_Sin. Afterwards art is set to ART_CubS.
                    kurvEle.art = (int)CCommon.ART_KURVELE.ART_Sin;
                    GaussEle(kurvEle, laenge1, ref phi_dx, ref dy, ref dx);
                    kurvEle.art = (int)CCommon.ART_KURVELE.ART_CubS;
                }
                break;

            // Same end-case layout as KPARABEL_Gr, but the end tangent comes from atan(xs1 /
            // (2·xr)) instead of the trigonometric solution.
            case (int)CCommon.ART_KURVELE.ART_CubS:
                if (kurvEle.radius1 < 1.0E-10 && kurvEle.radius1 > -1.0E-10 || kurvEle.radius2 < 1.0E-10 && kurvEle.radius2 > -1.0E-10) 
                {
                    if (kurvEle.radius2 < 1.0E-6 && kurvEle.radius2 > -1.0E-6) 
                    {
                        double xr = kurvEle.radius1;
                        double yl = kurvEle.laenge;
                        double xs1 = Double.NaN;
                        double ys1 = Double.NaN;
                        double dLaenge = laenge1;
                        double xall = Double.NaN;
                        double yall = Double.NaN;
                        double phi_c = Double.NaN;
                        double tau_c = Double.NaN;
                        double dx2 = Double.NaN;
                        double dy2 = Double.NaN;
                        double dlen = Double.NaN;
                        // Keeps the caller's distance; it is restored after laenge1 is turned into
                        // a distance from the end.
                        double laenge2 = laenge1;

                        laenge1 = kurvEle.laenge - laenge1;
                        dLaenge = laenge1;

                        xs1 = 1.0  /  3.0 * Math.Pow( 540.0 * yl * xr*xr + 60.0 * Math.Sqrt(480.0 * Math.Pow(xr, 6.0) + 81.0 * yl*yl * Math.Pow(xr, 4.0)), 1.0 / 3.0)
                            - 40.0  *  xr * xr  /  Math.Pow( 540.0 * yl*xr*xr + 60.0*Math.Sqrt(480.0 * Math.Pow(xr,6.0) + 81.0*yl*yl*Math.Pow(xr, 4.0)), 1.0/3.0);
                        // End ordinate xs1²/(6·xr) of a cubic parabola with radius xr at abscissa
                        // xs1.
                        ys1 = 1.0 / 6.0 * Math.Pow(xs1, 2.0) / xr;

                        // End tangent angle; c0 gives the cubic y = c0·x³ the slope tan(tau1) at
                        // xs1.
                        double tau1 = Math.Atan(0.5 * xs1 / xr);
                        double c0 = Math.Tan(tau1) / (3.0 * xs1 * xs1);
                        xall = dLaenge - 0.9 * c0 * c0 * Math.Pow(dLaenge, 5.0) + 5.175 * Math.Pow(c0, 4.0) * Math.Pow(dLaenge, 9.0) - 43.1948 * Math.Pow(c0, 6.0) * Math.Pow(dLaenge, 13.0) + 426.0564 * Math.Pow(c0, 8.0) * Math.Pow(dLaenge, 17.0);
                        yall = c0 * Math.Pow(xall, 3.0);
                        // Radius is written only for a non-zero abscissa; otherwise it keeps the 0
                        // set at entry.
                        if (!is0(xall))
                            Radius = 1.0 / 6.0 * Math.Pow(1.0 + 9.0 * c0 * c0 * Math.Pow(xall, 4.0), 1.5) / (c0 * xall);
                        dx2 = xs1 - xall;
                        dy2 = ys1 - yall;
                        dlen = Math.Sqrt(Math.Pow(dx2,2.0)+Math.Pow(dy2,2.0));
                        phi_c = 0.0;
                        if (!is0(xall)) 
                        {
                            phi_c = Math.Atan(yall/xall);
                        }
                        tau_c = Math.Atan(3.0*Math.Tan(phi_c));

                        CCommon.Coo3D p0 = new CCommon.Coo3D();
                        // The chord from the curved start to the point fixes the point's
                        // direction, as in the KPARABEL_Gr branch.
                        double d0 = Math.Asin(dx2/dlen);
                        double f0 = Math.PI / 2.0 - d0;
                        double phi;
                        if (kurvEle.radius1 >= 0) 
                            phi = kurvEle.tStart + tau1 - f0;
                        else 
                            phi = kurvEle.tStart + tau1 - f0 + (Math.Abs(tau1) + Math.Abs(f0)) + (tau1 + f0);
                        yall = Math.Sin(phi)*dlen;
                        xall = Math.Cos(phi)*dlen;
                        p0.dEast = kurvEle.pStart.dEast + yall;
                        p0.dNorth = kurvEle.pStart.dNorth + xall;
                        double theta0 = kurvEle.tStart;
                        dx = p0.dNorth *Math.Cos(theta0) - kurvEle.pStart.dNorth*Math.Cos(theta0) + Math.Sin(theta0)*p0.dEast - Math.Sin(theta0)*kurvEle.pStart.dEast;
                        dy = (-1.0) * Math.Sin(theta0)*p0.dNorth + Math.Sin(theta0)*kurvEle.pStart.dNorth + Math.Cos(theta0)*p0.dEast - Math.Cos(theta0)*kurvEle.pStart.dEast;
                        // Deflection is the end tangent minus the local tangent angle from the
                        // chord.
                        phi_dx = tau1 - tau_c;
                        laenge1 = laenge2;
                    }
                    else 
                    {
                        double xr = kurvEle.radius2;
                        double yl = kurvEle.laenge;
                        double xs1 = Double.NaN;
                        double xall = Double.NaN;
                        double yall = Double.NaN;
                        double t2 = Double.NaN;
                        double dLaenge = laenge1;

                        xs1 = 1.0  /  3.0 * Math.Pow( 540.0 * yl * xr*xr + 60.0 * Math.Sqrt(480.0 * Math.Pow(xr, 6.0) + 81.0 * yl*yl * Math.Pow(xr, 4.0)), 1.0 / 3.0)
                            - 40.0  *  xr * xr  /  Math.Pow( 540.0 * yl*xr*xr + 60.0*Math.Sqrt(480.0 * Math.Pow(xr,6.0) + 81.0*yl*yl*Math.Pow(xr, 4.0)), 1.0/3.0);

                        double c0 = Math.Tan(Math.Atan(0.5 * xs1 / xr)) / (3.0 * xs1 * xs1);
                        xall = dLaenge - 0.9 * c0 * c0 * Math.Pow(dLaenge, 5.0) + 5.175 * Math.Pow(c0, 4.0) * Math.Pow(dLaenge, 9.0) - 43.1948 * Math.Pow(c0, 6.0) * Math.Pow(dLaenge, 13.0) + 426.0564 * Math.Pow(c0, 8.0) * Math.Pow(dLaenge, 17.0);
                        yall = c0 * Math.Pow(xall, 3.0);
                        if (!is0(xall))
                            Radius = 1.0 / 6.0 * Math.Pow(1.0 + 9.0 * c0 * c0 * Math.Pow(xall, 4.0), 1.5) / (c0 * xall);
                        CCommon.Coo3D p0 = new CCommon.Coo3D();
                        // With a straight start the local cubic coordinates are the offsets
                        // themselves.
                        dx = xall;
                        dy = yall;
                        p0.dEast = kurvEle.pStart.dEast + dx*Math.Sin(kurvEle.tStart)+dy*Math.Cos(kurvEle.tStart);
                        p0.dNorth = kurvEle.pStart.dNorth + dx*Math.Cos(kurvEle.tStart) - dy *Math.Sin(kurvEle.tStart);
                        // The deflection is recovered from the map chord direction, normalised by
                        // CCalc.AnpassungWinkel, and then converted by the triple-slope rule.
                        double tau2 = CCalc.AnpassungWinkel(CCalc.Riwi(kurvEle.pStart, p0) - kurvEle.tStart);
                        t2 = Math.Atan(3.0*Math.Tan(tau2));
                        phi_dx = t2;
                    }
                }
                else 
                {
                    kurvEle.art = (int)CCommon.ART_KURVELE.ART_Sin;
                    GaussEle(kurvEle, laenge1, ref phi_dx, ref dy, ref dx);
                    kurvEle.art = (int)CCommon.ART_KURVELE.ART_CubS;
                }
                break;

            // Same structure as ART_CubS, but with a shorter series from arc length to abscissa.
            case KPARABEL_KOREA:
                if (kurvEle.radius1 < 1.0E-10 && kurvEle.radius1 > -1.0E-10 || kurvEle.radius2 < 1.0E-10 && kurvEle.radius2 > -1.0E-10) 
                {
                    if (kurvEle.radius2 < 1.0E-6 && kurvEle.radius2 > -1.0E-6) 
                    {
                        double xr = kurvEle.radius1;
                        double yl = kurvEle.laenge;
                        double xs1 = Double.NaN;
                        double ys1 = Double.NaN;
                        double dLaenge = laenge1;
                        double xall = Double.NaN;
                        double yall = Double.NaN;
                        double phi_c = Double.NaN;
                        double tau_c = Double.NaN;
                        double dx2 = Double.NaN;
                        double dy2 = Double.NaN;
                        double dlen = Double.NaN;

                        // Only the local dLaenge is measured from the end, so laenge1 itself stays
                        // unchanged.
                        dLaenge = kurvEle.laenge - laenge1;

                        xs1 = 1.0  /  3.0 * Math.Pow( 540.0 * yl * xr*xr + 60.0 * Math.Sqrt(480.0 * Math.Pow(xr, 6.0) + 81.0 * yl*yl * Math.Pow(xr, 4.0)), 1.0 / 3.0)
                            - 40.0  *  xr * xr  /  Math.Pow( 540.0 * yl*xr*xr + 60.0*Math.Sqrt(480.0 * Math.Pow(xr,6.0) + 81.0*yl*yl*Math.Pow(xr, 4.0)), 1.0/3.0);
                        ys1 = 1.0 / 6.0 * Math.Pow(xs1, 2.0) / xr;

                        double tau1 = Math.Atan(0.5 * xs1 / xr);
                        double c0 = Math.Tan(tau1) / (3.0 * xs1 * xs1);
                        // The series stops after the ninth-power term.
                        xall = dLaenge - 0.9 * c0 * c0 * Math.Pow(dLaenge, 5.0) + 2.175 * Math.Pow(c0, 4.0) * Math.Pow(dLaenge, 9.0);
                        yall = c0 * Math.Pow(xall, 3.0);
                        if (!is0(xall))
                            Radius = 1.0 / 6.0 * Math.Pow(1.0 + 9.0 * c0 * c0 * Math.Pow(xall, 4.0), 1.5) / (c0 * xall);
                        dx2 = xs1 - xall;
                        dy2 = ys1 - yall;
                        dlen = Math.Sqrt(Math.Pow(dx2,2.0)+Math.Pow(dy2,2.0));
                        phi_c = 0.0;
                        // tau_c is set only for a non-zero abscissa; otherwise it stays NaN, and
                        // the fallback below uses tau1 alone.
                        if (!is0(xall)) 
                        {
                            phi_c = Math.Atan(yall / xall);
                            tau_c = Math.Atan(3.0*Math.Tan(phi_c));
                        }
                        CCommon.Coo3D p0 = new CCommon.Coo3D();
                        double d0 = Math.Asin(dx2/dlen);
                        double f0 = Math.PI / 2.0 - d0;
                        double phi;
                        if (kurvEle.radius1 >= 0) 
                            phi = kurvEle.tStart + tau1 - f0;
                        else 
                            phi = kurvEle.tStart + tau1 - f0 + (Math.Abs(tau1) + Math.Abs(f0)) + (tau1 + f0);
                        yall = Math.Sin(phi)*dlen;
                        xall = Math.Cos(phi)*dlen;
                        p0.dEast = kurvEle.pStart.dEast + yall;
                        p0.dNorth = kurvEle.pStart.dNorth + xall;
                        double theta0 = kurvEle.tStart;
                        dx = p0.dNorth *Math.Cos(theta0) - kurvEle.pStart.dNorth*Math.Cos(theta0) + Math.Sin(theta0)*p0.dEast - Math.Sin(theta0)*kurvEle.pStart.dEast;
                        dy = (-1.0) * Math.Sin(theta0)*p0.dNorth + Math.Sin(theta0)*kurvEle.pStart.dNorth + Math.Cos(theta0)*p0.dEast - Math.Cos(theta0)*kurvEle.pStart.dEast;
                        phi_dx = tau1 - tau_c;
                        if (double.IsNaN(tau_c)) 
                            phi_dx = tau1;
                    }
                    else 
                    {
                        double xr = kurvEle.radius2;
                        double yl = kurvEle.laenge;
                        double xs1 = Double.NaN;
                        double xall = Double.NaN;
                        double yall = Double.NaN;
                        double t1 = Double.NaN;
                        double dLaenge = laenge1;

                        xs1 = 1.0  /  3.0 * Math.Pow( 540.0 * yl * xr*xr + 60.0 * Math.Sqrt(480.0 * Math.Pow(xr, 6.0) + 81.0 * yl*yl * Math.Pow(xr, 4.0)), 1.0 / 3.0)
                            - 40.0  *  xr * xr  /  Math.Pow( 540.0 * yl*xr*xr + 60.0*Math.Sqrt(480.0 * Math.Pow(xr,6.0) + 81.0*yl*yl*Math.Pow(xr, 4.0)), 1.0/3.0);

                        // Straight start: the cubic is anchored at the element start, and offsets
                        // come straight from the local coordinates.
                        double c0 = Math.Tan(Math.Atan(0.5 * xs1 / xr)) / (3.0 * xs1 * xs1);
                        xall = dLaenge - 0.9 * c0 * c0 * Math.Pow(dLaenge, 5.0) + 2.175 * Math.Pow(c0, 4.0) * Math.Pow(dLaenge, 9.0);
                        yall = c0 * Math.Pow(xall, 3.0);
                        if (!is0(xall))
                            Radius = 1.0 / 6.0 * Math.Pow(1.0 + 9.0 * c0 * c0 * Math.Pow(xall, 4.0), 1.5) / (c0 * xall);
                        CCommon.Coo3D p0 = new CCommon.Coo3D();
                        dx = xall;
                        dy = yall;
                        p0.dEast = kurvEle.pStart.dEast + dx*Math.Sin(kurvEle.tStart)+dy*Math.Cos(kurvEle.tStart);
                        p0.dNorth = kurvEle.pStart.dNorth + dx*Math.Cos(kurvEle.tStart) - dy *Math.Sin(kurvEle.tStart);
                        // Deflection from the chord direction, as in the matching ART_CubS branch.
                        double tau2 = CCalc.AnpassungWinkel(CCalc.Riwi(kurvEle.pStart, p0)-kurvEle.tStart);
                        t1 = Math.Atan(3.0*Math.Tan(tau2));
                        phi_dx = t1 ;
                    }
                }
                else 
                {
                    kurvEle.art = (int)CCommon.ART_KURVELE.ART_Sin; 
                    GaussEle(kurvEle, laenge1, ref phi_dx, ref dy, ref dx);
                    kurvEle.art = (int)CCommon.ART_KURVELE.ART_CubS;
                }
                break;
            case KPARABEL_ITALIEN:
                // The remaining curve types are delegated. Each fills the deflection, offsets and
                // radius through the same argument order, with dy passed before dx.
                berechneParabelKleinpunktItalien(kurvEle, laenge1, ref phi_dx, ref dy, ref dx, ref Radius);
                break;

            case KPARABEL_NEWSOUTHWALES:
                berechneParabelKleinpunktNewSouthWales(kurvEle, laenge1, ref phi_dx, ref dy, ref dx, ref Radius);
                break;

            case CUBIC_SPIRAL:
                berechneParabelKleinpunktCubicSpiral(kurvEle, laenge1, ref phi_dx, ref dy, ref dx, ref Radius);
                break;

            case CUBIC_PARABOLA_MX:
                berechneParabelKleinpunktCubicParabolaMX(kurvEle, laenge1, ref phi_dx, ref dy, ref dx, ref Radius);
                break;

            // Clothoid types return at once, so p and t keep the values passed in.
            case (int)CCommon.ART_KURVELE.ART_ClotN: 
            case (int)CCommon.ART_KURVELE.ART_ClotP: 
                return RETURNCODE.OK;
        }
        // Rotates the local offsets into map coordinates: dx along tStart (east via sine, north
        // via cosine), dy perpendicular to it.
        p.dEast = kurvEle.pStart.dEast + dx * Math.Sin(kurvEle.tStart) + dy * Math.Cos(kurvEle.tStart);
        p.dNorth = kurvEle.pStart.dNorth + dx * Math.Cos(kurvEle.tStart) - dy * Math.Sin(kurvEle.tStart);
        // The map tangent is the start direction plus the deflection, normalised by
        // CCalc.AnpassungWinkel.
        t = kurvEle.tStart + phi_dx;
        t = CCalc.AnpassungWinkel(t);

        // Height is looked up at the original station plus the caller's distance, not at the
        // shifted helper station. Without height data it is 0.
        if (anzH != 0) 
            berechneHoehe(kurvEleOrg.station + laenge, ref p.dHeight);
        else 
            p.dHeight = 0.0;

        return RETURNCODE.OK;
    }
}
