using System.Globalization;
using System.Runtime.Serialization;

namespace Brimeto.Rw.Core.Track
{
    /// <summary>
    /// Contains an offset to apply to the coordinates in the local coordinate system.
    /// </summary>
    [DataContract(Name = "CoordinateOffset", Namespace = @"urn:Brimeto.Rw.Core")]
    public readonly struct CoordinateOffset
    {
        /// <summary>
        /// Offset in track local lateral direction.
        /// </summary>
        [DataMember(IsRequired = true, Order = 0)]
        public readonly double Lateral;

        /// <summary>
        /// Offset in track local height direction.
        /// </summary>
        [DataMember(IsRequired = true, Order = 1)]
        public readonly double Height;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lateral">Lateral offset.</param>
        /// <param name="height">Height offset.</param>
        public CoordinateOffset(double lateral, double height)
        {
            // Both fields are readonly, so an offset never changes after construction; a changed
            // offset means building a new struct.
            Lateral = lateral;
            Height = height;
        }

        /// <summary>
        /// For debugging. 
        /// </summary>
        public override string ToString()
        {
            // Lateral is printed to four decimals and height to three, and the invariant culture
            // keeps the point as the decimal separator on every machine locale, so log output
            // stays comparable across hosts.
            return string.Format(CultureInfo.InvariantCulture, "LAT={0:0.####}, HGT={1:0.###}", Lateral, Height);
        }
    }
}
