/*
 * Result record for locating a point against an alignment line. It holds the chainage, the
 * lateral, elevation and cant deltas, the gauge, a reference cant, an inclination value, and
 * whether the point lies inside the line. AlignmentLineList.Cart2Align reads IsInside and Chainage
 * to steer its search.
 */
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    public class LinePoint
    {
        public double Chainage = Values.UNSET;
        public double DeltaLateral = Values.UNSET;
        public double DeltaElevation = Values.UNSET;
        public double DeltaCant = Values.UNSET;
        /// <summary>
        /// This default holds for every constructor except those that take a gauge.
        /// </summary>
        public double Gauge = 1.435;//default gauge 
        public double RefCant = Values.UNSET;
        /// <summary>
        /// Inc is 0 and IsInside is false unless set; only the six-argument constructor sets Inc,
        /// and no constructor sets IsInside.
        /// </summary>
        public double Inc;
        public bool IsInside;

        public LinePoint() { }
        public LinePoint(double refGauge) { Gauge = refGauge; }
        /// <summary>
        /// Cant, reference cant and gauge keep their defaults.
        /// </summary>
        public LinePoint(double chainage, double deltalateral, double deltaelevation)// Basic constructor with chainage, deltalateral, deltaelevation
        {
            Chainage = chainage;
            DeltaLateral = deltalateral;
            DeltaElevation = deltaelevation;
        }

        public LinePoint(double chainage, double deltalateral, double deltaelevation, double deltacant)// constructor with chainage, deltalateral, deltaelevation, deltacant
        {
            Chainage = chainage;
            DeltaLateral = deltalateral;
            DeltaElevation = deltaelevation;
            DeltaCant = deltacant;
        }

        public LinePoint(double chainage, double deltalateral, double deltaelevation, double deltacant, double gauge, double inc)// constructor with chainage, deltalateral, deltaelevation, deltacant, gauge, inc
        {
            Chainage = chainage;
            DeltaLateral = deltalateral;
            DeltaElevation = deltaelevation;
            DeltaCant = deltacant;
            Gauge = gauge;
            Inc = inc;
        }
    }
}
