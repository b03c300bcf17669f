/*
 * Computes, for element k of the array K, where a point at distance laenge lies relative to the
 * element start, in the element's local frame: dy along the start tangent, dx across it, and dt
 * the turn of the tangent. K[k].art picks the method. A straight and a circular arc use closed
 * forms, the clothoid types go to Gauss, and type 12 goes to the romberg routines. Types 11, 8 and
 * 15 use a cubic y = M·x³ when one end radius is about zero; otherwise they briefly set art to 2
 * and call Gauss. Only the cubic branches write M, and bad radius/length pairs throw
 * CTrasse_Exception with code 1003.
 */
using System;

using static IxmeTix.CCommon;

using System.Numerics;

namespace IxmeTix.Berechnung
{
    public partial class CTrasse
    {

        /// <summary>
        /// Gaussche Quadraturen
        /// </summary>
        public RETURNCODE Gauss1(int k, double laenge, ref double dt, ref double dx, ref double dy, ref double M)
        {
            // The outputs are cleared first, so types 6 and 7 and any art value not listed return
            // zero offsets. M is not cleared here and keeps the caller's value outside the cubic
            // branches.
            dt = 0.0;
            dx = 0.0;
            dy = 0.0;
            switch (K[k].art)
            {
                // Straight: the whole distance lies along the start tangent, with no turn.
                case 0:
                    dt = 0.0;
                    dx = 0.0;
                    dy = laenge;
                    break;
                case 1:  // Kreisbogen
                    // The turn is arc length over radius, and the offsets are the chord components
                    // in the start frame. For radius 100 and laenge 50, dt = 0.5 rad, dx = 100·(1
                    // − cos 0.5) ≈ 12.24 and dy = 100·sin 0.5 ≈ 47.94. A negative radius gives
                    // negative dt and dx while dy stays positive, so the sign of radius1 picks the
                    // side.
                    dt = laenge / K[k].radius1;
                    dx = K[k].radius1 - K[k].radius1 * Math.Cos(dt);
                    dy = K[k].radius1 * Math.Sin(dt);
                    break;
                case 2:  // Klothoide
                case 3:  // extrand. Klothoide
                case 4:  // steilk. Klothoide
                case 5:  // Schmiegungsklothoide
                case 10:  // Parameter Klothoide
                    // Gauss receives only k and laenge, so it works from the data stored in K[k].
                    Gauss(k, laenge, ref dt, ref dx, ref dy);
                    break;
                case 12:  // Riemenwinkelkurve (RiWi)
                    // The third argument selects the quantity: romberg with 1 fills dx, romberg
                    // with 2 fills dy, and rombergRiwi with 0 returns the turn.
                    romberg(k, laenge, 1, ref dx);
                    romberg(k, laenge, 2, ref dy);
                    dt = rombergRiwi(k, laenge, 0);
                    break;
                case 11:
                    // r_e and r_a are declared here in the switch-wide scope, which is why cases 8
                    // and 15 assign them without declaring them. Each holds 1/radius, or 0 when
                    // the radius lies within ±1e-10.
                    double r_e, r_a;
                    if ((K[k].radius1 < 1e-10) && (K[k].radius1 > -1e-10)) r_e = 0.0;
                    else r_e = 1 / K[k].radius1;
                    if ((K[k].radius2 < 1e-10) && (K[k].radius2 > -1e-10)) r_a = 0.0;
                    else r_a = 1 / K[k].radius2;
                    // The cubic model applies only when one end is straight (radius within
                    // ±1e-10). With both radii non-zero, the element goes to Gauss as a clothoid
                    // further down.
                    if ((((K[k].radius1 < 1e-10) && (K[k].radius1 > -1e-10)) ||
                       ((K[k].radius2 < 1e-10) && (K[k].radius2 > -1e-10))))
                    {
                        // A straight at radius2 means the curve runs out straight at its end, so
                        // this branch measures from the end using radius1. The other branch starts
                        // straight and measures from the start using radius2. This inner test uses
                        // the wider ±1e-6 band.
                        if ((K[k].radius2 < 1e-6) && (K[k].radius2 > -1e-6))
                        {
                            double R = K[k].radius1;			//in (m)
                            double L = K[k].laenge;			//in (m)
                            double y, x, alpha, T, tl, sf, rwl, yl, xl;
                            double t_rw, t_x, t_y, rr;
                            double D = double.NaN;
                            // M is NaN from here on, so if the check below throws, the caller's M
                            // is left as NaN.
                            M = double.NaN;

                            // The distance from the start becomes the distance still left to the
                            // element end, where the cubic has its origin. For a 100 m element and
                            // laenge 30, tl becomes 70.
                            laenge = K[k].laenge - laenge;
                            tl = laenge;
                            // Cardano root: y is the real solution of y³ + 40·R²·y = 40·L·R², i.e.
                            // L = y + y³/(40·R²), the abscissa of the full element. For L = 100
                            // and R = 500, y ≈ 99.90.
                            y = 1.0 / 3 * Math.Pow(540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4)), 1.0 / 3) - 40 * R * R / Math.Pow(540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4)), 1.0 / 3);
                            // Math.Acos yields NaN outside [−1, 1], so its argument is checked
                            // first, and an unusable radius/length pair throws code 1003.
                            if (Math.Abs(1.299038106 * y / K[k].radius1) > 1) {
                                throw new CTrasse_Exception("Invalid Argument! Please check radius und length at corresponding element.", 1003);
                            }
                            T = Math.Asin(1.154700539 * Math.Sin(-3.665191429 + 1.0 / 3 * Math.Acos(1.299038106 * y / K[k].radius1)));
                            // M is chosen so that the slope 3·M·y² of the cubic at abscissa y
                            // equals tan T, the tangent at the element start.
                            M = Math.Tan(T) / (3 * y * y);
                            x = M * Math.Pow(y, 3.0);
                            sf = Math.Sqrt(y * y + x * x);
                            // Radius of curvature of y = M·x³ at abscissa y, from (1 +
                            // y′²)^{3/2}/y″ with y′ = 3·M·x² and y″ = 6·M·x.
                            alpha = 1.0 / 6 * Math.Pow(1 + 9 * M * M * Math.Pow(y, 4), 3.0 / 2) / (M * y);	

                            // A truncated series that turns a distance tl along the cubic into its
                            // abscissa. Its leading terms tl − 0.9·M²·tl⁵ invert the arc length x
                            // + 0.9·M²·x⁵ of y = M·x³.
                            rwl = tl - 9.0 / 10 * M * M * Math.Pow(tl, 5) + 5.175 * Math.Pow(M, 4) * Math.Pow(tl, 9) - 43.1948 * Math.Pow(M, 6) * Math.Pow(tl, 13) + 426.0564 * Math.Pow(M, 8) * Math.Pow(tl, 17);
                            // At the element end tl is 0, and this clamp keeps rwl positive so the
                            // later divisions by rwl and by M·rwl stay finite.
                            if (rwl < 1e-10)
                            {
                                rwl = 1e-10;
                            }
                            // yl is the ordinate of the current point, xl its abscissa gap to the
                            // start point at y, and D the lateral gap. rr is therefore the chord
                            // from the element start to the current point.
                            yl = M * Math.Pow(rwl, 3.0);
                            xl = y - rwl;
                            D = yl - x;
                            rr = Math.Sqrt(Math.Pow(xl, 2) + Math.Pow(D, 2));
                            if (!is0(rwl))
                            {
                                // The same curvature radius, re-evaluated at the current abscissa.
                                alpha = 1.0 / 6 * Math.Pow(1 + 9 * M * M * Math.Pow(rwl, 4), 3.0 / 2) / (M * rwl);	
                            }
                            double sft = Math.Sqrt(rwl * rwl + yl * yl);
                            t_rw = 0.0;
                            if (!is0(rwl))
                            {
                                // atan(yl/rwl) is the chord angle atan(M·rwl²). Tripling its
                                // tangent on the next line gives the slope 3·M·rwl², so t_y is the
                                // tangent angle at the current point.
                                t_rw = Math.Atan(yl / rwl);
                            }
                            t_y = Math.Atan(3 * Math.Tan(t_rw));
                            Coo3D p02 = new Coo3D();
                            // fxs = π/2 − asin(xl/rr) is the chord's angle against the cubic axis
                            // and lies in [0, π]. The chord bearing is the start bearing turned by
                            // T and back by fxs.
                            double w_s = Math.Asin(xl / rr);
                            double fxs = Math.PI / 2 - w_s;
                            double t;
                            if (K[k].radius1 >= 0.0)
                            {
                                t = K[k].tStart + T - fxs;
                            }
                            else
                            {
                                // Since fxs ≥ 0, t_ly1 reduces to tStart + 2·T + |T| + fxs. For T
                                // < 0 that is tStart + T + fxs, the positive-radius turn with fxs
                                // mirrored.
                                double t_s1, t_ws, t_ly, t_ly1;
                                t_s1 = K[k].tStart + T - fxs;
                                t_ws = Math.Abs(T) + Math.Abs(fxs);
                                t_ly = T + fxs;
                                t_ly1 = t_s1 + t_ws + t_ly;
                                t = t_ly1;
                            }
                            yl = Math.Sin(t) * rr;
                            rwl = Math.Cos(t) * rr;
                            // The bearing t puts sin on East and cos on North; the current point
                            // is placed in world coordinates from pStart.
                            p02.dEast = K[k].pStart.dEast + yl;
                            p02.dNorth = K[k].pStart.dNorth + rwl;
                            t_x = K[k].tStart;
                            // Rotating the world difference back into the start frame reduces to
                            // dy = rr·cos(t − tStart) along the tangent and dx = rr·sin(t −
                            // tStart) across it.
                            dy = p02.dNorth * Math.Cos(t_x) - K[k].pStart.dNorth * Math.Cos(t_x) + Math.Sin(t_x) * p02.dEast - Math.Sin(t_x) * K[k].pStart.dEast;
                            dx = -1.0 * Math.Sin(t_x) * p02.dNorth + Math.Sin(t_x) * K[k].pStart.dNorth + Math.Cos(t_x) * p02.dEast - Math.Cos(t_x) * K[k].pStart.dEast;
                            // This is the turn from the start tangent T to the tangent at the
                            // current point. If t_y is NaN, the full angle T is returned instead.
                            dt = T - t_y;
                            if (double.IsNaN(t_y))
                            {
                                dt = T;
                            }
                        }
                        else
                        {
                            // Straight at the start: the cubic origin is the element start, so
                            // laenge is used as is and radius2 sizes the cubic.
                            double R = K[k].radius2;			//in (m)
                            double L = K[k].laenge;			//in (m)
                            double x, fpu, alpha, T, tf, sft, rwf, xf;
                            double t_rw, t_x, t_y, rr;
                            double D = double.NaN;
                            M = double.NaN;

                            tf = laenge;
                            // The same Cardano root as above, here with R = radius2, giving the
                            // abscissa x of the element end.
                            x = 1.0 / 3 * Math.Pow(540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4)), 1.0 / 3) - 40 * R * R / Math.Pow(540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4)), 1.0 / 3);
                            if (Math.Abs(1.299038106 * x / K[k].radius2) > 1)
                            {
                                throw new CTrasse_Exception("Invalid Argument! Please check radius und length at corresponding element.", 1003);
                            }
                            T = Math.Asin(1.154700539 * Math.Sin(-3.665191429 + 1.0 / 3 * Math.Acos(1.299038106 * x / K[k].radius2)));
                            M = Math.Tan(T) / (3 * x * x);
                            fpu = M * Math.Pow(x, 3.0);
                            sft = Math.Sqrt(x * x + fpu * fpu);
                            alpha = 1.0 / 6 * Math.Pow(1 + 9 * M * M * Math.Pow(x, 4), 3.0 / 2) / (M * x);	
                            rwf = tf - 9.0 / 10 * M * M * Math.Pow(tf, 5) + 5.175 * Math.Pow(M, 4) * Math.Pow(tf, 9) - 43.1948 * Math.Pow(M, 6) * Math.Pow(tf, 13) + 426.0564 * Math.Pow(M, 8) * Math.Pow(tf, 17);
                            if (rwf < 1e-10)
                            {
                                rwf = 1e-10;
                            }
                            // xf is the ordinate at the clamped abscissa rwf, found from the same
                            // distance-to-abscissa series.
                            xf = M * Math.Pow(rwf, 3.0);
                            D = 0.0;
                            if (!is0(rwf))
                            {
                                // D is the curvature radius at the current abscissa. t_rw then
                                // uses the same asin/acos form with rwf and D, guarded by the same
                                // [−1, 1] check.
                                D = 1.0 / 6 * Math.Pow(1 + 9 * M * M * Math.Pow(rwf, 4), 3.0 / 2) / (M * rwf);
                            }
                            rr = Math.Sqrt(rwf * rwf + xf * xf);
                            t_rw = 0.0;
                            if (!is0(D))
                            {
                                if (Math.Abs(1.299038106 * rwf / D) > 1)
                                {
                                    throw new CTrasse_Exception("Invalid Argument! Please check radius und length at corresponding element.", 1003);
                                }
                                t_rw = Math.Asin(1.154700539 * Math.Sin(-3.665191429 + 1.0 / 3 * Math.Acos(1.299038106 * rwf / D)));
                            }
                            t_y = Math.Atan(Math.Tan(t_rw) / 3);
                            // fus is the chord angle. With t = tStart + fus, the rotation below
                            // yields dy = rr·cos(fus) = rwf and dx = rr·sin(fus) = xf, because rwf
                            // stays positive after the clamp.
                            double fus = Math.Atan(xf / rwf);
                            double t = K[k].tStart + fus;
                            xf = Math.Sin(t) * rr;
                            rwf = Math.Cos(t) * rr;
                            Coo3D p02 = new Coo3D();
                            p02.dEast = K[k].pStart.dEast + xf;
                            p02.dNorth = K[k].pStart.dNorth + rwf;
                            t_x = K[k].tStart;
                            dy = p02.dNorth * Math.Cos(t_x) - K[k].pStart.dNorth * Math.Cos(t_x) + Math.Sin(t_x) * p02.dEast - Math.Sin(t_x) * K[k].pStart.dEast;
                            dx = -1.0 * Math.Sin(t_x) * p02.dNorth + Math.Sin(t_x) * K[k].pStart.dNorth + (Math.Cos(t_x) * p02.dEast - Math.Cos(t_x) * K[k].pStart.dEast);
                            dt = t_y;
                            dt = t_rw;
                        }
                    }
                    else
                    {
                        // Both radii are non-zero here. art is set to 2 so Gauss treats the
                        // element as a plain clothoid, then set to 8, even though this case
                        // entered as 11. K[k] is shared state: if Gauss throws, art stays 2.
                        K[k].art = 2;
                        Gauss(k, laenge, ref dt, ref dx, ref dy);
                        K[k].art = 8;
                    }
                    break;
                case 8:
                    // These are the same zero tests as in case 11; r_e and r_a come from the
                    // declaration there.
                    if ((K[k].radius1 < 1e-10) && (K[k].radius1 > -1e-10))
                    {
                        r_e = 0.0;
                    }
                    else
                    {
                        r_e = 1 / K[k].radius1;
                    }
                    if ((K[k].radius2 < 1e-10) && (K[k].radius2 > -1e-10))
                    {
                        r_a = 0.0;
                    }
                    else
                    {
                        r_a = 1 / K[k].radius2;
                    }
                    if ((((K[k].radius1 < 1e-10) && (K[k].radius1 > -1e-10)) ||
                       ((K[k].radius2 < 1e-10) && (K[k].radius2 > -1e-10))))
                    {
                        if ((K[k].radius2 < 1e-6) && (K[k].radius2 > -1e-6))
                        {
                            double x, y, alpha, T, C, yl, xl, rr, t_x, t_y;
                            double tw, twd, t1, R = K[k].radius1;			//in (m)
                            double L = K[k].laenge;			//in (m)
                            double rlz, rqz;
                            double D = double.NaN;
                            double t;
                            M = double.NaN;

                            laenge = K[k].laenge - laenge;
                            tw = laenge;
                            y = 1.0 / 3 * Math.Pow(540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4)), 1.0 / 3) - 40 * R * R / Math.Pow(540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4)), 1.0 / 3);
                            // Unlike case 11, x = y²/(6·R) and T = atan(y/(2·R)), so M = tan
                            // T/(3·y²) simplifies to 1/(6·R·y) and x equals M·y³. For y ≈ 99.90
                            // and R = 500, T ≈ 0.0996 rad and M ≈ 3.34e-6.
                            x = 1.0 / 6 * y * y / R;
                            rr = Math.Sqrt(y * y + x * x);
                            T = Math.Atan(0.5 * y / R);
                            C = Math.Atan(x / y);
                            M = Math.Tan(T) / (3 * y * y);
                            D = 1.0 / 6 * Math.Pow(1 + 9 * M * M * Math.Pow(y, 4), 3.0 / 2) / (M * y);		//I
                            // This series has no clamp. At the element end tw = 0, so rlz = 0, t_x
                            // and t_y stay 0, and dt comes out as T.
                            rlz = tw - 9.0 / 10 * M * M * Math.Pow(tw, 5) + 5.175 * Math.Pow(M, 4) * Math.Pow(tw, 9) - 43.1948 * Math.Pow(M, 6) * Math.Pow(tw, 13) + 426.0564 * Math.Pow(M, 8) * Math.Pow(tw, 17);
                            rqz = M * Math.Pow(rlz, 3.0);
                            xl = y - rlz;
                            yl = x - rqz;
                            // twd is the chord from the element start, the cubic point (y, x), to
                            // the current point.
                            twd = Math.Sqrt(Math.Pow(xl, 2) + Math.Pow(yl, 2));
                            if (!is0(rlz))
                            {
                                D = 1.0 / 6 * Math.Pow(1 + 9 * M * M * Math.Pow(rlz, 4), 3.0 / 2) / (M * rlz);
                            }
                            double sft = Math.Sqrt(rlz * rlz + rqz * rqz);
                            t_x = 0.0;
                            if (!is0(rlz))
                            {
                                t_x = Math.Atan(rqz / rlz);
                            }
                            // tan t_x = M·rlz², so tripling it gives the tangent angle at the
                            // current point.
                            t_y = Math.Atan(3 * Math.Tan(t_x));
                            t1 = y / K[k].radius1;
                            t1 = rlz / K[k].radius1;
                            Coo3D x_s = new Coo3D();
                            double w_s = Math.Asin(xl / twd);
                            double fxs = Math.PI / 2 - w_s;
                            // Here T = atan(y/(2·R)) is negative for a negative radius1, so the
                            // sum in the else branch reduces to tStart + T + fxs.
                            if (K[k].radius1 >= 0.0)
                            {
                                t = K[k].tStart + T - fxs;
                            }
                            else
                            {
                                double t_s1, t_ws, t_ly, t_ly1;
                                t_s1 = K[k].tStart + T - fxs;
                                t_ws = Math.Abs(T) + Math.Abs(fxs);
                                t_ly = T + fxs;
                                t_ly1 = t_s1 + t_ws + t_ly;
                                t = t_ly1;
                            }
                            rqz = Math.Sin(t) * twd;
                            rlz = Math.Cos(t) * twd;
                            x_s.dEast = K[k].pStart.dEast + rqz;
                            x_s.dNorth = K[k].pStart.dNorth + rlz;
                            t_x = K[k].tStart;
                            // As in case 11, this gives dy = twd·cos(t − tStart) and dx =
                            // twd·sin(t − tStart).
                            dy = x_s.dNorth * Math.Cos(t_x) - K[k].pStart.dNorth * Math.Cos(t_x) + Math.Sin(t_x) * x_s.dEast - Math.Sin(t_x) * K[k].pStart.dEast;
                            dx = -1.0 * Math.Sin(t_x) * x_s.dNorth + Math.Sin(t_x) * K[k].pStart.dNorth + Math.Cos(t_x) * x_s.dEast - Math.Cos(t_x) * K[k].pStart.dEast;
                            dt = T - t_y;
                        }
                        else
                        {
                            // Straight at the start with radius2: the offsets come straight from
                            // the cubic, with dy the abscissa ap and dx the ordinate ae = M·ap³.
                            double x, y, fpu, alpha, T, tf, rr, t_y;
                            double R = K[k].radius2;			//in (m)
                            double L = K[k].laenge;			//in (m)
                            double u;
                            M = double.NaN;

                            tf = laenge;
                            x = 1.0 / 3 * Math.Pow(540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4)), 1.0 / 3) - 40 * R * R / Math.Pow(540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4)), 1.0 / 3);
                            y = 1.0 / 6 * x * x / R;
                            fpu = 0.16666666666666666 * Math.Pow(x, 2.0) / R;
                            rr = Math.Sqrt(x * x + fpu * fpu);
                            T = Math.Atan(0.5 * x / R);
                            M = Math.Tan(T) / (3 * x * x);
                            alpha = 1.0 / 6 * Math.Pow(1 + 9 * M * M * Math.Pow(x, 4), 3.0 / 2) / (M * x);
                            double ap = tf - 0.9 * M * M * Math.Pow(tf, 5) + 5.175 * Math.Pow(M, 4) * Math.Pow(tf, 9) - 43.1948 * Math.Pow(M, 6) * Math.Pow(tf, 13) + 426.0564 * Math.Pow(M, 8) * Math.Pow(tf, 17);
                            double ae = M * Math.Pow(ap, 3);
                            double sf = 0;
                            // With no clamp on ap, sf and u keep their zero defaults when ap is 0.
                            if (!is0(ap))
                            {
                                sf = 1.0 / 6 * Math.Pow(1 + 9 * M * M * Math.Pow(ap, 4), 3.0 / 2) / (M * ap);
                            }
                            double af = Math.Sqrt(ap * ap + ae * ae);
                            u = 0;
                            if (!is0(sf))
                            {
                                u = Math.Atan(ap / (2.0 * sf));
                            }
                            double D = Math.Atan(Math.Tan(u) / 3);
                            Coo3D x_s = new Coo3D();
                            dy = ap;
                            dx = ae;
                            // The offsets are placed in world coordinates (East = dy·sin + dx·cos,
                            // North = dy·cos − dx·sin), which inverts the rotation used in the
                            // other branches, so a bearing from pStart can be taken.
                            x_s.dEast = K[k].pStart.dEast + dy * Math.Sin(K[k].tStart) + dx * Math.Cos(K[k].tStart);
                            x_s.dNorth = K[k].pStart.dNorth + dy * Math.Cos(K[k].tStart) - dx * Math.Sin(K[k].tStart);
                            // t_y is the chord angle relative to the start bearing, from
                            // CCalc.Riwi and CCalc.AnpassungWinkel. Tripling its tangent follows
                            // the cubic, whose tangent slope 3·M·ap² is three times the chord
                            // slope M·ap².
                            t_y = CCalc.AnpassungWinkel(CCalc.Riwi(K[k].pStart, x_s) - K[k].tStart);
                            u = Math.Atan(3 * Math.Tan(t_y));
                            dt = u;
                        }
                    }
                    else
                    {
                        // Both radii are non-zero: Gauss handles the element as art 2, then art is
                        // set back to 8.
                        K[k].art = 2;
                        Gauss(k, laenge, ref dt, ref dx, ref dy);
                        K[k].art = 8;
                    }
                    break;
                case 15:
                    // Same layout as case 8; the differences lie in the series and angle names
                    // below.
                    if ((K[k].radius1 < 1e-10) && (K[k].radius1 > -1e-10))
                        r_e = 0.0;
                    else
                        r_e = 1 / K[k].radius1;
                    if ((K[k].radius2 < 1e-10) && (K[k].radius2 > -1e-10))
                        r_a = 0.0;
                    else
                        r_a = 1 / K[k].radius2;
                    if ((((K[k].radius1 < 1e-10) && (K[k].radius1 > -1e-10)) ||
                       ((K[k].radius2 < 1e-10) && (K[k].radius2 > -1e-10))))
                    {
                        if ((K[k].radius2 < 1e-6) && (K[k].radius2 > -1e-6))
                        {

                            double R = K[k].radius1;			//in (m)
                            double L = K[k].laenge;			//in (m)
                            double y, x, alpha, T, tl, sf, rwl, yl, xl;
                            double t_rw, t_x, t_y, rr;
                            double D = double.NaN;
                            M = double.NaN;

                            laenge = K[k].laenge - laenge;
                            tl = laenge;
                            y = 1.0 / 3 * Math.Pow(540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4)), 1.0 / 3) - 40 * R * R / Math.Pow(540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4)), 1.0 / 3);
                            x = 1.0 / 6 * Math.Pow(y, 2.0) / R;
                            sf = Math.Sqrt(y * y + x * x);
                            // Here t_rw takes the role of T in case 8: the start tangent angle
                            // atan(y/(2·R)).
                            t_rw = Math.Atan(0.5 * y / R);
                            double ad = Math.Atan(x / y);
                            M = Math.Tan(t_rw) / (3 * y * y);
                            alpha = 1.0 / 6 * Math.Pow(1 + 9 * M * M * Math.Pow(y, 4), 3.0 / 2) / (M * y);	
                            double temp = tl - 0.9 * M * M * Math.Pow(tl, 5) + 5.175 * Math.Pow(M, 4) * Math.Pow(tl, 9) - 43.1948 * Math.Pow(M, 6) * Math.Pow(tl, 13) + 426.0564 * Math.Pow(M, 8) * Math.Pow(tl, 17);
                            // The value used is the three-term series with 2.175 as its third
                            // coefficient, replacing the five-term one above.
                            temp = tl - 0.9 * M * M * Math.Pow(tl, 5) + 2.175 * Math.Pow(M, 4) * Math.Pow(tl, 9);
                            yl = M * Math.Pow(temp, 3.0);
                            xl = y - temp;
                            D = x - yl;
                            rr = Math.Sqrt(Math.Pow(xl, 2) + Math.Pow(D, 2));
                            rwl = 0.0;
                            // rwl is the curvature radius at temp. The t_x test below uses it, and
                            // t_x stays 0 when it is zero.
                            if (!is0(temp))
                            {
                                rwl = 1.0 / 6 * Math.Pow(1 + 9 * M * M * Math.Pow(temp, 4), 3.0 / 2) / (M * temp);	
                            }
                            double sft = Math.Sqrt(temp * temp + yl * yl);
                            t_x = 0.0;
                            if (!is0(rwl))
                            {
                                t_x = Math.Atan(yl / temp);
                            }
                            t_y = Math.Atan(3 * Math.Tan(t_x));
                            double t1 = y / K[k].radius1;
                            t1 = temp / K[k].radius1;
                            Coo3D p02 = new Coo3D();
                            double w_s = Math.Asin(xl / rr);
                            double fxs = Math.PI / 2 - w_s;
                            double t;
                            // Same chord-bearing choice as in case 8, with t_rw as the start
                            // angle.
                            if (K[k].radius1 >= 0.0)
                            {
                                t = K[k].tStart + t_rw - fxs;
                            }
                            else
                            {
                                double t_s1, t_ws, t_ly, t_ly1;
                                t_s1 = K[k].tStart + t_rw - fxs;
                                t_ws = Math.Abs(t_rw) + Math.Abs(fxs);
                                t_ly = t_rw + fxs;
                                t_ly1 = t_s1 + t_ws + t_ly;
                                t = t_ly1;
                            }
                            yl = Math.Sin(t) * rr;
                            temp = Math.Cos(t) * rr;
                            p02.dEast = K[k].pStart.dEast + yl;
                            p02.dNorth = K[k].pStart.dNorth + temp;
                            t_x = K[k].tStart;
                            dy = p02.dNorth * Math.Cos(t_x) - K[k].pStart.dNorth * Math.Cos(t_x) + Math.Sin(t_x) * p02.dEast - Math.Sin(t_x) * K[k].pStart.dEast;
                            dx = -1.0 * Math.Sin(t_x) * p02.dNorth + Math.Sin(t_x) * K[k].pStart.dNorth + Math.Cos(t_x) * p02.dEast - Math.Cos(t_x) * K[k].pStart.dEast;
                            // This is the turn from the start tangent to the current one, with
                            // t_rw as the fallback when t_y is NaN.
                            dt = t_rw - t_y;
                            if (double.IsNaN(t_y))
                            {
                                dt = t_rw;
                            }
                        }
                        else
                        {

                            // The start-straight branch as in case 8, but temp comes from the
                            // three-term series.
                            double R = K[k].radius2;			//in (m)
                            double L = K[k].laenge;			//in (m)
                            double x, y, fpu, alpha, T, tf, sft, rwf, xf;
                            double t_rw, t_x, t_y, rr;
                            double D = double.NaN;
                            M = double.NaN;

                            tf = laenge;
                            x = 1.0 / 3 * Math.Pow(540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4)), 1.0 / 3) - 40 * R * R / Math.Pow(540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4)), 1.0 / 3);
                            y = 1.0 / 6 * Math.Pow(x, 2.0) / R;
                            fpu = 0.16666666666666666 * Math.Pow(x, 2.0) / R;
                            sft = Math.Sqrt(x * x + fpu * fpu);
                            t_rw = Math.Atan(0.5 * x / R);
                            M = Math.Tan(t_rw) / (3 * x * x);
                            alpha = 1.0 / 6 * Math.Pow(1 + 9 * M * M * Math.Pow(x, 4), 3.0 / 2) / (M * x);	
                            double temp = tf - 0.9 * M * M * Math.Pow(tf, 5) + 5.175 * Math.Pow(M, 4) * Math.Pow(tf, 9) - 43.1948 * Math.Pow(M, 6) * Math.Pow(tf, 13) + 426.0564 * Math.Pow(M, 8) * Math.Pow(tf, 17);
                            temp = tf - 0.9 * M * M * Math.Pow(tf, 5) + 2.175 * Math.Pow(M, 4) * Math.Pow(tf, 9);
                            rwf = M * Math.Pow(temp, 3.0);
                            D = 0.0;
                            if (!is0(temp))
                            {
                                D = 1.0 / 6 * Math.Pow(1 + 9 * M * M * Math.Pow(temp, 4), 3.0 / 2) / (M * temp);	
                            }
                            rr = Math.Sqrt(temp * temp + rwf * rwf);
                            t_rw = 0.0;
                            if (!is0(D))
                            {
                                t_rw = Math.Atan(temp / (2.0 * D));
                            }
                            t_y = Math.Atan(Math.Tan(t_rw) / 3);
                            dy = temp;
                            dx = rwf;
                            Coo3D p02 = new Coo3D();
                            p02.dEast = K[k].pStart.dEast + dy * Math.Sin(K[k].tStart) + dx * Math.Cos(K[k].tStart);
                            p02.dNorth = K[k].pStart.dNorth + dy * Math.Cos(K[k].tStart) - dx * Math.Sin(K[k].tStart);
                            // dt comes from the chord angle between pStart and p02, as in case 8,
                            // not from the curvature radius D.
                            t_y = CCalc.AnpassungWinkel(CCalc.Riwi(K[k].pStart, p02) - K[k].tStart);
                            t_rw = Math.Atan(3 * Math.Tan(t_y));
                            dt = t_rw;
                        }
                    }
                    else
                    {
                        // As in cases 11 and 8: Gauss computes the clothoid with art 2, then art
                        // is set to 8.
                        K[k].art = 2;
                        Gauss(k, laenge, ref dt, ref dx, ref dy);
                        K[k].art = 8;
                    }
                    break;
                // Types 6 and 7 compute nothing and return the zeros set at the top.
                case 6:
                    // gesch. Bloss
                    break;
                case 7:
                    // erw. Bloss
                    break;
            }

            // Every completed path returns OK; bad radius/length pairs show up only as the
            // exception with code 1003.
            return RETURNCODE.OK;
        }
    }
}
