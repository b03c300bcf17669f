/*
 * Models tribrachs whose transformation to the mounted device depends on the inclination and
 * gradient of an attached trolley. The two concrete classes only pass fixed heights and polynomial
 * coefficients to the shared base. The base keeps these in a private CorrectionPickUpPoint, which
 * is its single connector. The base also tracks the pick-up point it is mounted on and keeps the
 * link consistent on both sides. When a transform is requested, the inner point uses explicitly
 * set angles, or else falls back to the first trolley found through PickUper. It then evaluates
 * the cubic correction in gon and chains translations and rotations. The From transform reverses
 * that chain step by step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Devices.Trolleys;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.Tribrachs
{
    public class CYLENIXTribrach20 : CYLENIXTribrach20Base
    {
        /// <summary>
        /// Arguments are ihu, iho, PolyA, PolyB and PolyC in that order. Only PolyC is non-zero, so
        /// the correction is linear: an inclination of 2 gon gives 0.4756 × 2 = 0.9512 gon.
        /// </summary>
        public CYLENIXTribrach20()
            : base(0.048, 0.117,
            0, 0, 0.4756)
        { }
    }

    public class GeoAD12Tribrach : CYLENIXTribrach20Base
    {
        /// <summary>
        /// Only PolyB is non-zero, so the correction is quadratic: an inclination of 2 gon gives
        /// 0.0039 × 4 = 0.0156 gon.
        /// </summary>
        public GeoAD12Tribrach()
            : base(0.162, 0.0586,
            0, 0.0039, 0)
        { }
    }

    public abstract class CYLENIXTribrach20Base : ITribrach
    {
        /// <summary>
        /// The point other devices attach to on top of this tribrach. It is created once with this
        /// tribrach as owner and exposed through both PupExtension and Connectors.
        /// </summary>
        private readonly CorrectionPickUpPoint m_pup;
        /// <summary>
        /// The point this tribrach is mounted on; it is null while the tribrach is detached.
        /// </summary>
        private PickUpPoint m_pickUpPoint;

        public CYLENIXTribrach20Base(double ihu, double iho, double PolyA, double PolyB, double PolyC)
        {
            this.m_pup = new CorrectionPickUpPoint(this, ihu, iho, PolyA, PolyB, PolyC);
        }

        #region ITribrach Members
        public PickUpPoint PupExtension
        {
            get { return m_pup; }
        }

        public PickUpPoint PickUpPoint
        {
            get { return m_pickUpPoint; }
            // Assigning the current value does nothing. The field is cleared before the previous
            // point is detached, so any re-entrant assignment from that point sees null and the
            // equality check ends it. Only then is the new point linked back to this tribrach.
            set
            {
                if (m_pickUpPoint != value)
                {
                    PickUpPoint previous = m_pickUpPoint;
                    m_pickUpPoint = null;
                    if (previous != null)
                        previous.PickUpee = null;
                    m_pickUpPoint = value;
                    if (m_pickUpPoint != null)
                        m_pickUpPoint.PickUpee = this;
                }
            }
        }

        public ICollection<PickUpPoint> Connectors
        {
            // A new list is built on every call, so changes a caller makes to it never reach the
            // tribrach.
            get { return new List<PickUpPoint>(new[] { m_pup }); }
        }

        /// <summary>
        /// Offset vom Stativkopf zum Messpunkt
        /// (Wert bei horizontalem Teiler)
        /// </summary>
        public double DhLower
        {
            get { return m_pup.DhLowerCorrection; }
        }

        /// <summary>
        /// Offset vom Stativkopf zum Maschinenmittelpunkt
        /// (Wert bei horizontalem Teiler
        /// </summary>
        public double DhUpper
        {
            get { return m_pup.DhUpperCorrection; }
        }

        /// <summary>
        /// Setting an angle here overrides the trolley reading. Setting Angle.Undefined restores
        /// the fallback to the trolley.
        /// </summary>
        public Angle Inclination { get { return m_pup.InclinationAngle; } set { m_pup.InclinationAngle = value; } }

        public Angle Gradient { get { return m_pup.GradientAngle; } set { m_pup.GradientAngle = value; } }

        /// <summary>
        /// <para>DHx = PolyA * x^3 + PolyB * x^2 + PolyC * x, where x is the inclination in gons (Gebrauchsanweisung Rev 005, Kapitel 5.3.2</para>
        /// </summary>
        public double PolyA
        {
            get { return m_pup.PolyA2; }
        }

        /// <summary>
        /// <para>DHx = PolyA * x^3 + PolyB * x^2 + PolyC * x, where x is the inclination in gons (Gebrauchsanweisung Rev 005, Kapitel 5.3.2</para>
        /// </summary>
        public double PolyB
        {
            get { return m_pup.PolyB2; }
        }

        /// <summary>
        /// <para>DHx = PolyA * x^3 + PolyB * x^2 + PolyC * x, where x is the inclination in gons (Gebrauchsanweisung Rev 005, Kapitel 5.3.2</para>
        /// </summary>
        public double PolyC
        {
            get { return m_pup.PolyC2; }
        }

        #endregion

        private class CorrectionPickUpPoint : PickUpPoint
        {
            private readonly double _ihu, _iho;
            /// <summary>
            /// Undefined means the angle is not fixed and is read from a trolley each time it is
            /// requested.
            /// </summary>
            private Angle _wh = Angle.Undefined, _wg = Angle.Undefined;
            private readonly double _polyA, _polyB, _polyC;

            internal CorrectionPickUpPoint(
                IPickUper owner,
                double ihu,
                double iho,
                double PolyA,
                double PolyB,
                double PolyC)
                : base(owner)
            {
                this._ihu = ihu;
                this._iho = iho;
                this._polyA = PolyA;
                this._polyB = PolyB;
                this._polyC = PolyC;

                _wh = Angle.Undefined;
                _wg = Angle.Undefined;
            }

            /// <summary>
            /// Gets the inclination from the perspective of the CYLENIX.
            /// </summary>
            private Angle GetCylenixInclination()
            {

                // Takes the first ITrolley the lookup returns. With none, it returns Undefined,
                // which makes both transform methods throw.
                ITrolley trolley = PickUper.FindDevicesByType<ITrolley>().FirstOrDefault();
                if (trolley != null)
                    return trolley.InclinationValue;
                else
                    return Angle.Undefined;
            }

            /// <summary>
            /// Gets the gradient from the perspective of the CYLENIX.
            /// </summary>
            private Angle GetCylenixGradient()
            {
                ITrolley trolley = PickUper.FindDevicesByType<ITrolley>().FirstOrDefault();
                if (trolley != null)
                    return trolley.GradientValue;
                else
                    return Angle.Undefined;
            }

            #region IHU
            public double DhLowerCorrection
            {
                get { return _ihu; }
            }
            #endregion

            #region IHO
            public double DhUpperCorrection
            {
                get { return _iho; }
            }
            #endregion

            #region WH
            public Angle InclinationAngle
            {
                get
                {
                    // An explicitly set angle wins. Only an Undefined field triggers the trolley
                    // lookup, so this can change between calls as trolleys attach and detach.
                    if (_wh.IsUndefined)
                        return this.GetCylenixInclination();
                    else
                        return _wh;
                }
                set { _wh = value; }
            }
            #endregion

            #region WG
            public Angle GradientAngle
            {
                get
                {
                    if (_wg.IsUndefined)
                        return this.GetCylenixGradient();
                    else
                        return _wg;
                }
                set { _wg = value; }
            }
            #endregion

            #region PolyA
            /// <summary>
            /// <para>DHx = PolyA * x^3 + PolyB * x^2 + PolyC * x, where x is the inclination in gons (Gebrauchsanweisung Rev 005, Kapitel 5.3.2</para>
            /// </summary>
            internal double PolyA2
            {
                get { return _polyA; }
            }
            #endregion

            #region PolyB
            /// <summary>
            /// <para>DHx = PolyA * x^3 + PolyB * x^2 + PolyC * x, where x is the inclination in gons (Gebrauchsanweisung Rev 005, Kapitel 5.3.2</para>
            /// </summary>
            internal double PolyB2
            {
                get { return _polyB; }
            }
            #endregion

            #region PolyC
            /// <summary>
            /// <para>DHx = PolyA * x^3 + PolyB * x^2 + PolyC * x, where x is the inclination in gons (Gebrauchsanweisung Rev 005, Kapitel 5.3.2</para>
            /// </summary>
            internal double PolyC2
            {
                get { return _polyC; }
            }
            #endregion

            /// <summary>
            /// Evaluates the cubic on the inclination in gon. There is no constant term, so zero
            /// inclination gives zero correction. Example for CYLENIXTribrach20 at 2 gon: 0×8 + 0×4
            /// + 0.4756×2 = 0.9512 gon.
            /// </summary>
            private Angle CalcCorrection(Angle wh)
            {
                return Angle.FromGon(
                    Math.Pow(wh.Gon, 3) * PolyA2 +
                    Math.Pow(wh.Gon, 2) * PolyB2 +
                    Math.Pow(wh.Gon, 1) * PolyC2
                    );
            }

            /// <summary>
            /// Both angles must resolve to defined values or an ArgumentException is thrown. The
            /// chain lifts by ihu, tilts by the inclination about Y and the negated gradient about
            /// X, lifts by iho along the tilted axis, and finally turns about Z by the negated
            /// correction.
            /// </summary>
            public override AffineTransform3D CreateTransformationMatrixToPickUpPoint()
            {
                Angle wh = this.InclinationAngle;
                if (wh.IsUndefined)
                    throw new ArgumentException("WH is undefined on CYLENIXTribrach");

                Angle wg = this.GradientAngle;
                if (wg.IsUndefined)
                    throw new ArgumentException("WG is undefined on CYLENIXTribrach");

                Angle correction = CalcCorrection(this.InclinationAngle);

                // see 5.3.2
                return
                    new AffineTransform3D(Matrix3D.Identity, new Vector3D(0, 0, 0))
                    *
                    new AffineTransform3D(Matrix3D.Identity, new Vector3D(0, 0, _ihu))
                    *
                    new AffineTransform3D(Matrix3D.Rotate(Vector3D.YAxis, wh.Rad) * Matrix3D.Rotate(Vector3D.XAxis, -wg.Rad), new Vector3D(0, 0, 0))
                    *
                    new AffineTransform3D(Matrix3D.Identity, new Vector3D(0, 0, _iho))
                    *
                    new AffineTransform3D(Matrix3D.Rotate(Vector3D.ZAxis, -correction.Rad), new Vector3D(0, 0, 0));
            }

            /// <summary>
            /// Same preconditions as ToPickUpPoint. Each step is negated and the order is reversed,
            /// so this chain undoes the one built there. If either chain is changed, the other must
            /// be changed to match.
            /// </summary>
            public override AffineTransform3D CreateTransformationMatrixFromPickUpPoint()
            {
                Angle wh = this.InclinationAngle;
                if (wh.IsUndefined)
                    throw new ArgumentException("WH is undefined on CYLENIXTribrach");

                Angle wg = this.GradientAngle;
                if (wg.IsUndefined)
                    throw new ArgumentException("WG is undefined on CYLENIXTribrach");

                Angle correction = CalcCorrection(this.InclinationAngle);

                return
                    new AffineTransform3D(Matrix3D.Identity, new Vector3D(0, 0, 0))
                    *
                    new AffineTransform3D(Matrix3D.Rotate(Vector3D.ZAxis, correction.Rad), new Vector3D(0, 0, 0))
                    *
                    new AffineTransform3D(Matrix3D.Identity, new Vector3D(0, 0, -_iho))
                    *
                    new AffineTransform3D(Matrix3D.Rotate(Vector3D.XAxis, wg.Rad) * Matrix3D.Rotate(Vector3D.YAxis, -wh.Rad), new Vector3D(0, 0, 0))
                    *
                    new AffineTransform3D(Matrix3D.Identity, new Vector3D(0, 0, -_ihu));
            }
        }
    }
}
