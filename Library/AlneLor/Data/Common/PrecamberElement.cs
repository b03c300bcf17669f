/*
 * Abstract precamber entry with local and global chainage, length, midspan and calculation method,
 * exposing a read-only ChainageRange.
 */
using AlneLor.Data.Basic;

namespace AlneLor.Data.Common
{
    public abstract class PrecamberElement
    {
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract double Length { get; set; }
        public abstract double Midspan { get; set; }
        public abstract PrecamberCalcMethod CalcMethod { get; set; }
        public abstract ChainageRange ChainageRange { get; }
        public abstract void Delete();
        public abstract void Init(Precamber parent, double chainage, double globalChainage, double midspan, double length, 
                                                 PrecamberCalcMethod calcMethod);

        /// <summary>
        /// The full Init takes midspan before length, and the copy passes the two values in that
        /// order.
        /// </summary>
        public void Init(Precamber parent, PrecamberElement element)
            { Init(parent, element.Chainage, element.GlobalChainage, element.Midspan, element.Length, element.CalcMethod); }
    }
}
