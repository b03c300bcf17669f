using System;
using System.Collections.Generic;

namespace Brimeto.Rw.Core.Devices.Tribrachs
{
    /// <summary>
    /// A tribrach with a constant lower height of 0.054 and no tilt correction.
    /// </summary>
    public class FixedTribrach : ITribrach
    {
        private readonly PickUpPoint.CommonPickUpPoint m_pup;
        private PickUpPoint m_pickUpPoint;

        public FixedTribrach()
        {
            this.m_pup = new PickUpPoint.CommonPickUpPoint(this);

            // A fixed height from pick-up point to target. DhLower reads it back.
            m_pup.OffsetZ = 0.054;
        }

        /// <summary>
        /// <para>Offset from 'pick up point' to 'target/sensor'</para>
        /// </summary>
        /// <value>The DH lower.</value>
        public double DhLower
        {
            get
            {
                return m_pup.OffsetZ;
            }
        }

        /// <summary>
        /// <para>Offset from 'pick up point' to 'machine'</para>
        /// </summary>
        /// <value>The DH upper.</value>
        public double DhUpper
        {
            get { return 0; }
        }


        /// <summary>
        /// <para>DHx = PolyA * x^3 + PolyB * x^2 + PolyC * x, where x is the inclination in gons (Gebrauchsanweisung Rev 005, Kapitel 5.3.2)</para>
        /// </summary>
        public double PolyA
        {
            // NaN here means this tribrach has no inclination polynomial. Callers must not
            // evaluate one.
            get { return Double.NaN; }
        }

        /// <summary>
        /// <para>DHx = PolyA * x^3 + PolyB * x^2 + PolyC * x, where x is the inclination in gons (Gebrauchsanweisung Rev 005, Kapitel 5.3.2)</para>
        /// </summary>
        public double PolyB
        {
            get { return Double.NaN; }
        }

        /// <summary>
        /// <para>DHx = PolyA * x^3 + PolyB * x^2 + PolyC * x, where x is the inclination in gons (Gebrauchsanweisung Rev 005, Kapitel 5.3.2)</para>
        /// </summary>
        public double PolyC
        {
            get { return Double.NaN; }
        }


        public PickUpPoint PupExtension
        {
            get { return m_pup; }
        }


        public PickUpPoint PickUpPoint
        {
            get { return m_pickUpPoint; }
            set
            {
                // Assigning the same point again does nothing, which prevents redundant relinking.
                if (m_pickUpPoint != value)
                {
                    PickUpPoint previous = m_pickUpPoint;
                    // The field is cleared before unlinking the old point. If setting PickUpee
                    // calls back into this setter, it then sees null and does not loop.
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
            // A new list is built on each call, so changes to the returned collection do not
            // affect the tribrach.
            get { return new List<PickUpPoint>(new[] { m_pup }); }
        }

    }
}
