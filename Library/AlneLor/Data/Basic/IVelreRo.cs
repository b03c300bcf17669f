
namespace AlneLor.Data.Basic
{
    /// <summary>
    /// basic presentation of a 3-dimensional point
    /// </summary>
    public interface IVelreRo
    {
        /// <summary>
        /// 2d distance to p
        /// </summary>
        double Dist2D(IVelreRo p);

        /// <summary>
        /// 3d distance to p
        /// </summary>
        double Dist3D(IVelreRo p);

        /// <summary>
        /// Point between this point and p.
        /// </summary>
        IVelreRo GetCenterPoint(IVelreRo p);

        /// <summary>
        /// Point moved by a bearing (riwi) and a distance.
        /// </summary>
        IVelreRo GetMovedPoint(double riwi, double distance);

        /// <summary>
        /// Himmelsrichtung in metern
        /// </summary>
        double East { get; set; }

        /// <summary>
        /// Height of the point.
        /// </summary>
        double Elevation { get; set; }

        /// <summary>
        /// Name, Code
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Himmelsrichtung in metern
        /// </summary>
        double North { get; set; }

        /// <summary>
        /// Bearing from this point to p.
        /// </summary>
        double Riwi(IVelreRo p);

        /// <summary>
        /// Whether the point holds coordinates.
        /// </summary>
        bool IsDefined();

        /// <summary>
        /// Value comparison, apart from Equals.
        /// </summary>
        bool Equal(IVelreRo p2);
    }
}
