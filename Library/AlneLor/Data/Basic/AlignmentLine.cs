/*
 * Maps plan points onto a straight segment between two AlignmentPoint ends. The constructor turns
 * the cant and chainage differences of the ends into per-unit rates. Cart2Align uses those rates
 * with the base line's direction t, Length and Slope to give a point's chainage, lateral offset,
 * elevation difference and reference cant.
 */
using System;

using Constants = AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    /// <summary>
    /// alignmentline
    /// </summary>
    public class AlignmentLine : SgLine
    {
        /// <summary>
        /// cant slope between points
        /// </summary>
        public double CantSlope;

        /// <summary>
        /// chainage scale between points
        /// </summary>
        public double ChainageScale = 1;

        /// <summary>
        /// start point with its chainage
        /// </summary>
        public new AlignmentPoint StartPoint { get { return (AlignmentPoint)p1; } }

        #region constructors

        /// <summary>
        /// constructor using points
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        public AlignmentLine(AlignmentPoint point1, AlignmentPoint point2) :
            base(point1, point2)
        {
            // Both rates are spread over the plan Length: cant change in percent per unit length,
            // and chainage change per unit length. Example: chainages 100 and 130 over a Length of
            // 25 give a ChainageScale of 1.2.
            CantSlope = (point2.Cant - point1.Cant) / Length * 100.0;
            ChainageScale = (point2.Chainage - point1.Chainage) / Length;

            // 0/0, as with equal chainages on a zero-length line, gives NaN; the scale then falls
            // back to 1 so that distance maps to chainage unchanged.
            if (Constants.Values.IsNan(ChainageScale))
            {
                ChainageScale = 1;
            }
        }
        #endregion

        #region Converters
        /// <summary>
        /// convert cartessian point to line point
        /// </summary>
        /// <param name="mp"></param>
        /// <returns></returns>
        public LinePoint Cart2Align(VelreRo mp)
        {
            AlignmentPoint p1 = (AlignmentPoint)this.p1;
            LinePoint out_p = new LinePoint();
            // The point is projected onto the line. The angle (Riwi of mp from p1 minus t),
            // divided by RHO, goes to Math.Cos and Math.Sin, which take radians. x is the distance
            // along the line and the sine term is the offset across it.
            double angle = this.p1.Riwi(mp) - this.t;
            double length = this.p1.Dist2D(mp);
            double x;
            x = length * Math.Cos(angle / Constants.Geometry.RHO);
            out_p.Chainage = p1.Chainage + x * ChainageScale;
            out_p.DeltaLateral = length * Math.Sin(angle / Constants.Geometry.RHO);
            double z1 = this.p1.Elevation + x * Slope / 100.0;
            out_p.DeltaElevation = mp.Elevation - z1;
            if (!Constants.Values.IsNan(p1.Cant))
            {
                out_p.RefCant = p1.Cant + x * CantSlope / 100.0;
            }

            if (x >= 0 && x <= this.Length)
            {
                out_p.IsInside = true;
            }
            return out_p;
        }

        #endregion

        #region override functions
        /// <summary>
        /// tostring
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ((AlignmentPoint)this.p1).ToString() + "," +
                ((AlignmentPoint)this.p2).ToString() + "," +
                this.t.ToString() + "," +
                this.p1.Dist2D(this.p2).ToString() + "," +
                ChainageScale.ToString("E15;-E15");
        } // string

        public bool Equal(AlignmentLine line)
        {
            return base.Equal(line) && Constants.Values.IsEqual(CantSlope, line.CantSlope);
        }
        #endregion
    } // class AlignmentLine
}
