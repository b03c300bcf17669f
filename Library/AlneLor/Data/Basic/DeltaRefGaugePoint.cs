/*
 * Extends the gauge delta point with a reference gauge, passing all other values up the
 * DeltaGaugePoint constructor chain.
 */
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    /// <summary>
    /// The reference gauge is 1e+08, meaning unset, in the default constructor.
    /// </summary>
    public class DeltaRefGaugePoint : DeltaGaugePoint, IDeltaRefGaugePoint  // Point with reference gauge 
    {
        private double m_RefGauge;

        public DeltaRefGaugePoint() : base()
        {
            RefGauge = Values.UNSET;
        }

        /// <summary>
        /// Reference gauge sits between gauge and hRef here, while the base call takes hRef
        /// straight after gauge, so positional callers must keep this order.
        /// </summary>
        public DeltaRefGaugePoint(string name,
                                    double east,
                                    double north,
                                    double elevation,
                                    double chainage,
                                    double globalChainage,
                                    double deltaCant,
                                    double deltaLateral,
                                    double deltaHeight,
                                    double gauge,
                                    double refGauge,
                                    Side hRef) : base(name, east, north, elevation, chainage, globalChainage, deltaCant, deltaLateral, deltaHeight, gauge, hRef)
        {
            // Writing the field directly matches the RefGauge setter, which only stores the value.
            this.m_RefGauge = refGauge;
        }//DeltaRefGaugePoint

        /// <summary>
        /// Stays writable after construction, unlike the base HRefSide.
        /// </summary>
        public double RefGauge
        {
            get
            {
                return m_RefGauge;
            }
            set
            {
                m_RefGauge = value;
            }
        }
    } //DeltaRefGaugePoint
}
