using System.Globalization;

namespace Brimeto.Rw.Core.VectorMath.Geometry
{
    /// <summary>
    /// An infinite line: Point + t * Direction.
    /// </summary>
    public partial class Line3D
    {
        public static readonly Line3D Undefined = new Line3D(Point3D.Undefined, Vector3D.Undefined);

        public Line3D(Point3D point, Vector3D direction)
        {
            Point = point;
            Direction = direction;
        }

        /// <summary>
        /// The line through both points, directed from the first to the second.
        /// </summary>
        public Line3D(Point3D point, Point3D point2) : this(point, new Vector3D(point, point2))
        {
        }

        public Point3D Point { get; }

        public Vector3D Direction { get; }

        public bool IsUndefined
        {
            get { return Point.IsUndefined || Direction.IsUndefined; }
        }

        /// <summary>
        /// Signed distance from Point to the foot of p on the line, in the sense of Direction.
        /// </summary>
        public double ProjectedDistance(Point3D p)
        {
            return Direction.DotProduct(new Vector3D(Point, p)) / Direction.Length();
        }

        public Point3D ClosestPoint(Point3D p)
        {
            return Point + Direction.DotProduct(new Vector3D(Point, p)) / Direction.SquaredLength() * Direction;
        }

        public override string ToString()
        {
            return IsUndefined ? "Undefined" : string.Format(CultureInfo.InvariantCulture, "Point {0} direction {1}", Point, Direction);
        }
    }
}
