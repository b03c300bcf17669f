using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Track
{
    /// <summary>
    /// Track Superelevation at left or right.
    /// </summary>
    public readonly struct CantDetails
    {
        /// <summary>
        /// Track Superelevation at left. (rad)
        /// </summary>
        public readonly double CantL;

        /// <summary>
        /// Track Superelevation at right. (rad)
        /// </summary>
        public readonly double CantR;

        /// <summary>
        /// Track Superelevation offset.
        /// </summary>
        public readonly double CantOffset;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="cantL">Track Superelevation at left.</param>
        /// <param name="cantR">Track Superelevation at right.</param>
        /// <param name="cantOffset">Track Superelevation offset.</param>
        public CantDetails(double cantL, double cantR, double cantOffset)
        {
            // All three values are stored unchanged, with no check that left and right agree with
            // the offset. Because the fields are readonly, a new set of cant values always
            // requires building a new struct.
            this.CantL = cantL;
            this.CantR = cantR;
            this.CantOffset = cantOffset;
        }
    } //struct CantDetails
}
