/*
 * Line-plane intersection, handed to Plane3D.Intersect with this line.
 */
namespace Brimeto.Rw.Core.VectorMath.Geometry
{
    public partial class Line3D
    {
        public Point3D Intersect(Plane3D plane)
        {
            return plane.Intersect(this);
        }
    }
}
