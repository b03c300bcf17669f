/*
 * Models an infinite plane as a stored point plus a unit normal, and offers signed distance,
 * plane–plane and plane–line intersection, and fitting a plane to a point cloud. Both fields are
 * readonly and set once by the main constructor, which every other constructor chains into.
 * Intersections return Undefined values instead of throwing when inputs are undefined or parallel.
 * Each fitting overload ends up in the six-out-parameter TryFitPlaneTo3DPoints, which centres the
 * points, decomposes them with SVD and reads the axes from U; the throwing variants turn its false
 * result into exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Brimeto.Rw.Core.VectorMath.Geometry
{
    public class Plane3D
    {
        #region Fields

        /// <summary>
        /// Smallest accepted ratio w[1]/w[2] in a fit: with w = (10, 4, 1) the ratio is 4 and the
        /// fit is kept, with w = (10, 3, 2) it is 1.5 and the fit is rejected as not flat enough.
        /// </summary>
        private const double MinimumPlaneRatio = 2;

        private readonly Point3D _point;
        private readonly Vector3D _normalVector;

        #endregion
        #region Public methods

        #region Constructors

        /// <summary>
        /// A normal whose squared length is at most 1e-15 cannot be normalized meaningfully, so
        /// both fields become undefined instead; otherwise the normal is stored at unit length,
        /// which SignedDistance relies on.
        /// </summary>
        public Plane3D(Point3D point,  Vector3D normalVector)
        {
            if (normalVector.SquaredLength() > 1e-15)
            {
                _point = point;
                _normalVector = normalVector.Normalize();
            }
            else
            {
                _point = Point3D.Undefined;
                _normalVector = Vector3D.Undefined;
            }
        }

        /// <summary>
        /// The normal is the cross product of the two directions, so parallel directions give a
        /// zero vector and an undefined plane.
        /// </summary>
        public Plane3D(Point3D point, Vector3D directionVector1, Vector3D directionVector2)
            : this(point, Vector3D.CrossProduct(directionVector1, directionVector2))
        {
        }

        /// <summary>
        /// Three collinear points span parallel edge vectors, giving a zero cross product and
        /// therefore an undefined plane.
        /// </summary>
        public Plane3D(Point3D point1, Point3D point2, Point3D point3)
            : this(point1, new Vector3D(point1, point2), new Vector3D(point1, point3))
        {
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// In both constructor branches Point ends up as Point3D.Undefined, so IsUndefined here
        /// depends on that value's own flag.
        /// </summary>
        public static readonly Plane3D Undefined = new Plane3D(Point3D.Undefined, Vector3D.Undefined);

        #region Public Properties

        /// <summary>
        /// Position vector of the plane
        /// </summary>
        public Point3D Point { get { return _point; } }

        /// <summary>
        /// normal vector of the plane
        /// </summary>
        public Vector3D NormalVector { get { return _normalVector; } }

        /// <summary>
        /// This Plane3D is undefined if either is Undefined.
        /// </summary>
        public bool IsUndefined { get { return (Point.IsUndefined || NormalVector.IsUndefined); } }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Because the normal is unit length, the dot product is a true distance, positive on the
        /// side the normal points to: a plane through the origin with normal (0,0,2) stores
        /// (0,0,1), and point (3,4,5) gives 5.
        /// </summary>
        public double SignedDistance(Point3D point)
        {
            return NormalVector.DotProduct(new Vector3D(Point, point));
        }

        /// <summary>
        /// 求两平面相交线。
        /// </summary>
        /// <param name="plane"></param>
        /// <returns></returns>
        public Line3D Intersect(Plane3D plane)
        {
            if (IsUndefined || plane.IsUndefined)
            {
                return Line3D.Undefined;
            }
            // The line direction is perpendicular to both normals; it is not normalized.
            Vector3D intersectionDirection = NormalVector.CrossProduct(plane.NormalVector);
            // Parallel or coincident planes give a zero or near-zero cross product, and no single line exists.
            if (intersectionDirection.SquaredLength() <= 1e-15)
            {
                return Line3D.Undefined;
            }
            // d1 and d2 rewrite each plane as n·x + d = 0, using d = -n·P.
            Vector3D zCorrespoindDirection = (Vector3D)Point;
            double d1 = -zCorrespoindDirection.DotProduct(NormalVector);
            zCorrespoindDirection = (Vector3D)plane.Point;
            double d2 = -zCorrespoindDirection.DotProduct(plane.NormalVector);
            double dx = Math.Abs(intersectionDirection.X);
            double dy = Math.Abs(intersectionDirection.Y);
            double dz = Math.Abs(intersectionDirection.Z);
            // The coordinate where the direction has its largest magnitude is set to zero and the
            // other two are solved by Cramer's rule; each denominator equals that cross-product
            // component up to sign, so it is the largest available and nonzero. Example: z = 0 and
            // x = 1 give direction (0,1,0), the Y branch, d1 = 0, d2 = -1, denominator -1, and
            // point (1,0,0).
            if (dx <= dz && dy <= dz)
            {
                double x = (NormalVector.Y * d2 - plane.NormalVector.Y * d1) / (NormalVector.X * plane.NormalVector.Y - plane.NormalVector.X * NormalVector.Y);
                double y = (plane.NormalVector.X * d1 - NormalVector.X * d2) / (NormalVector.X * plane.NormalVector.Y - plane.NormalVector.X* NormalVector.Y);
                return new Line3D(new Point3D(x, y, 0), intersectionDirection);
            }
            if (dy <= dx && dz <= dx)
            {
                double y2 = (NormalVector.Z * d2 - plane.NormalVector.Z * d1) / (NormalVector.Y * plane.NormalVector.Z - NormalVector.Z * plane.NormalVector.Y);
                double z2 = (plane.NormalVector.Y * d1 - NormalVector.Y * d2) / (NormalVector.Y * plane.NormalVector.Z - NormalVector.Z * plane.NormalVector.Y);
                return new Line3D(new Point3D(0, y2, z2), intersectionDirection);
            }
            if (dz <= dy && dx <= dy)
            {
                double x2 = (NormalVector.Z * d2 - plane.NormalVector.Z * d1) / (NormalVector.X * plane.NormalVector.Z - NormalVector.Z * plane.NormalVector.X);
                double z2 = (plane.NormalVector.X * d1 - NormalVector.X * d2) / (NormalVector.X * plane.NormalVector.Z - NormalVector.Z * plane.NormalVector.X);
                return new Line3D(new Point3D(x2, 0, z2), intersectionDirection);
            }
            return Line3D.Undefined;
        }

        public Point3D Intersect(Line3D line)
        {
            if (IsUndefined || line.IsUndefined)
            {
                return Point3D.Undefined;
            }
            // The line direction is used unnormalized, so the 1e-10 parallel test scales with its
            // length.
            double directionProduct = NormalVector.DotProduct(line.Direction);
            if (Math.Abs(directionProduct) < 1E-10)
            {
                return Point3D.Undefined;
            }
            // Solves t = n·(plane point − line point) / (n·d) and steps t along the direction.
            // Example: plane z = 0, line from (0,0,5) with direction (0,0,-2) gives t = -5 / -2 =
            // 2.5 and the point (0,0,0).
            Vector3D newVector = NormalVector.DotProduct(new Vector3D(line.Point, Point)) / directionProduct * line.Direction;
            return line.Point + newVector;
        }
        #endregion Public Methods

        #region Object Overrides

        public override string ToString()
        {
            return IsUndefined ? "Undefined" : string.Format(CultureInfo.InvariantCulture, "Point {0} normal vector {1}", Point, NormalVector);
        }
        #endregion
        #endregion

        #endregion
        #region Static public methods

        /// <summary>
        /// Fit a plane to point cloud.
        /// </summary>
        /// <param name="points">List of points to fit plane too.</param>
        /// <exception cref="System.ArgumentNullException">points is null.</exception>
        /// <exception cref="System.ArgumentException">Points must
        /// contain at least three points.</exception>
        /// <exception cref="System.InvalidOperationException">
        /// Points are degenerate. Likely all on a line.</exception>
        /// <returns>The fitted Plane3D instance.</returns>
        public static Plane3D FitPlaneTo3DPoints(IList<Point3D> points)
        {
            if (points == null)
            {
                throw new ArgumentNullException();
            }
            int count;
            if ((count = points.Count) < 3)
            {
                throw new ArgumentException("Points must contain at least three points. Input was " + count + " points.");
            }
            Point3D centroid;
            Vector3D normalVector;
            Vector3D axis1;
            Vector3D axis2;
            double planeRatio;
            // A false result covers both a rank below 2 and a plane ratio under MinimumPlaneRatio,
            // so the exception message does not separate the two causes.
            if (!TryFitPlaneTo3DPoints(points, out centroid, out normalVector, out axis1, out axis2, out planeRatio))
            {
                throw new InvalidOperationException("SVD failure fitting a plane.");
            }
            return new Plane3D(centroid, normalVector);
        }

        /// <summary>
        /// Same checks as the overload above, but it returns the centre and all three axes through
        /// out parameters instead of building a plane.
        /// </summary>
        public static void FitPlaneTo3DPoints(IList<Point3D> points, out Point3D center, out Vector3D normal, out Vector3D axis1, out Vector3D axis2)
        {
            if (points == null)
            {
                throw new ArgumentNullException();
            }
            int count;
            if ((count = points.Count) < 3)
            {
                throw new ArgumentException("Points must contain at least three points. Input was " + count + " points.");
            }
            double planeRatio;
            if (!TryFitPlaneTo3DPoints(points, out center, out normal, out axis1, out axis2, out planeRatio))
            {
                throw new InvalidOperationException("SVD failure fitting a plane.");
            }
        }

        public static bool TryFitPlaneTo3DPoints(IList<Point3D> points, out Plane3D plane)
        {
            double planeRatio;
            return TryFitPlaneTo3DPoints(points, out plane, out planeRatio);
        }

        /// <summary>
        /// On failure plane is null, while planeRatio still holds whatever the core fit computed,
        /// which is 0 on a rank or input failure.
        /// </summary>
        public static bool TryFitPlaneTo3DPoints(IList<Point3D> points, out Plane3D plane, out double planeRatio)
        {
            Point3D center;
            Vector3D normal;
            Vector3D axis1;
            Vector3D axis2;
            if (!TryFitPlaneTo3DPoints(points, out center, out normal, out axis1, out axis2, out planeRatio))
            {
                plane = null;
                return false;
            }
            plane = new Plane3D(center, normal);
            return true;
        }

        /// <summary>
        /// On any false return every out vector is a zero vector, and callers must not use them as
        /// a normal.
        /// </summary>
        public static bool TryFitPlaneTo3DPoints(IList<Point3D> points, out Point3D center, out Vector3D normal, out Vector3D axis1, out Vector3D axis2, out double planeRatio)
        {
            if (points == null || points.Count < 3)
            {
                center = new Point3D();
                normal = new Vector3D();
                axis1 = new Vector3D();
                axis2 = new Vector3D();
                planeRatio = 0;
                return false;
            }
            int count = points.Count;
            // Coordinates are copied into three row arrays while being summed, so the centroid is
            // known before centring. Example: (0,0,0), (2,0,0), (0,2,0) give centre (2/3, 2/3, 0).
            double centerX = 0, centerY = 0, centerZ = 0;
            double[] dx = new double[count];
            double[] dy = new double[count];
            double[] dz = new double[count];
            for (int i = 0; i < count; i++)
            {
                Point3D point = points[i];
                double px = point.X;
                double py = point.Y;
                double pz = point.Z;
                centerX += px;
                centerY += py;
                centerZ += pz;
                dx[i] = px;
                dy[i] = py;
                dz[i] = pz;
            }
            centerX /= count;
            centerY /= count;
            centerZ /= count;
            center = new Point3D(centerX, centerY, centerZ);
            // Centring moves the data onto the origin, so the decomposition describes spread
            // around the centroid and not distance from the world origin.
            for (int i = 0; i < count; i++)
            {
                dx[i] -= centerX;
                dy[i] -= centerY;
                dz[i] -= centerZ;
            }
            // The matrix has three rows (x, y, z) and one column per point.
            SVD svd = new SVD(new double[][] { dx, dy, dz });
            // Rank below 2 means the centred points are all the same point or lie on one line, so
            // no unique plane exists.
            if (svd.Rank() < 2)
            {
                planeRatio = 0;
                normal = axis2 = axis1 = new Vector3D();
                return false;
            }
            double[] w = svd.W;
            // A zero w[2] means the points lie exactly on a plane; the ratio is then set to
            // infinity rather than dividing by zero.
            if (w[2] > 0)
            {
                planeRatio = w[1] / w[2];
                if (planeRatio < MinimumPlaneRatio)
                {
                    normal = axis2 = axis1 = new Vector3D();
                    return false;
                }
            }
            else
            {
                planeRatio = double.PositiveInfinity;
            }
            double[][] u = svd.U;
            // The columns of U are read as axes: the first two span the plane and the third is
            // taken as the normal.
            axis1 = new Vector3D(u[0][0], u[1][0], u[2][0]);
            axis2 = new Vector3D(u[0][1], u[1][1], u[2][1]);
            normal = new Vector3D(u[0][2], u[1][2], u[2][2]);
            return true;
        }
        #endregion
    }
}
