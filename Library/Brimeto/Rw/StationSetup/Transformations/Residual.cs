using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.StationSetup.Transformations
{
    /// <summary>
    /// The misfit of one backsight after a transformation: its reference point minus its
    /// transformed measured point, and the horizontal part of that along and across the sight
    /// from the transformed instrument position (origin).
    /// </summary>
    public class Residual
    {
        public Residual(Backsight Backsight, Point3D Transformed, Point3D Origin)
        {
            this.Backsight = Backsight;
            Difference = new Vector3D(Transformed, Backsight.ReferencePoint);
            Vector2D sight = new Vector2D(Transformed.X - Origin.X, Transformed.Y - Origin.Y).Normalize();
            Along = Difference.X * sight.X + Difference.Y * sight.Y;
            Across = Difference.Y * sight.X - Difference.X * sight.Y;
        }

        public Backsight Backsight { get; }

        public Vector3D Difference { get; }

        public double Along { get; }

        public double Across { get; }
    }
}
