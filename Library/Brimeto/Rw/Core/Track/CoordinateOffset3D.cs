using System.Globalization;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track
{
    /// <summary>
    /// Offset of a point in a track frame: lateral (right), station (forward) and height (up).
    /// </summary>
    public readonly struct CoordinateOffset3D
    {
        public readonly double Lateral;

        public readonly double Station;

        public readonly double Height;

        public CoordinateOffset3D(double lateral, double station, double height)
        {
            Lateral = lateral;
            Station = station;
            Height = height;
        }

        /// <summary>
        /// Components of <paramref name="offset"/> along the orthonormal frame right, forward, up.
        /// </summary>
        public static CoordinateOffset3D Calculate(Vector3D right, Vector3D forward, Vector3D up, Vector3D offset)
        {
            return new CoordinateOffset3D(Vector3D.DotProduct(offset, right),
                                          Vector3D.DotProduct(offset, forward),
                                          Vector3D.DotProduct(offset, up));
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "LAT={0:0.####}, STA={1:0.####}, HGT={2:0.###}", Lateral, Station, Height);
        }
    }
}
