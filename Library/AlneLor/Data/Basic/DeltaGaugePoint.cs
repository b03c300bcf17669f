/*
 * Extends DeltaPoint with a gauge and a height-reference side. Gauge defaults to Values.UNSET and
 * the side to Side.NONE. The side can be set only through the full constructor, because HRefSide
 * has no setter.
 */
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    public class DeltaGaugePoint : DeltaPoint, IDeltaGaugePoint     // Delta point with gauge from actual height to rail head
    {
        private double m_Gauge;
        private Side m_HRefSide;

        public DeltaGaugePoint() : base()
        {
            Gauge = Values.UNSET;
            m_HRefSide = Side.NONE;
        }

        /// <summary>
        /// The three delta values are passed to the base in cant, lateral, height order, which
        /// matches DeltaPoint's constructor.
        /// </summary>
        public DeltaGaugePoint(string name,
                                 double east,
                                 double north,
                                 double elevation,
                                 double chainage,
                                 double globalChainage,
                                 double deltaCant,
                                 double deltaLateral,
                                 double deltaHeight,
                                 double gauge,
                                 Side hRef) : base(name, east, north, elevation, chainage, globalChainage, deltaCant, deltaLateral, deltaHeight)
        {
            Gauge = gauge;
            m_HRefSide = hRef;

        }//DeltaGaugePoint


        public double Gauge
        {
            get
            {
                return m_Gauge;
            }
            set
            {
                m_Gauge = value;
            }
        }// Gauge

        /// <summary>
        /// Read-only, so the value is fixed at construction.
        /// </summary>
        public Side HRefSide
        {
            get
            {
                return m_HRefSide;
            }
        }// HRefSide
    }//DeltaGaugePoint
}
