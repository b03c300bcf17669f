using System.Runtime.CompilerServices;
using System;

namespace Brimeto.Rw.Core.VectorMath.Geometry
{
    public static class Triangle2D
    {
        /// <summary>
        /// Returns true if the triangle ABC is counterclockwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsCcw(Point2D a, Point2D b, Point2D c)
        {
            // This sign test is the negation of SignedArea's numerator; example a(0,0), b(1,0),
            // c(0,1) gives -1 < 0, so true.
            return (b.Y - a.Y) * (c.X - b.X) - (b.X - a.X) * (c.Y - b.Y) < 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static double Circumradius(Point2D a, Point2D b, Point2D c)
        {
            // All values are relative to a, so the result is the offset from a to the
            // circumcenter.
            double d = b.X - a.X;
            double e = b.Y - a.Y;
            double i = c.X - a.X;
            double j = c.Y - a.Y;
            double k = d * d + e * e;
            double m = i * i + j * j;
            // Collinear points make the denominator zero, giving infinite or NaN results. Note the
            // 0.5f float literal.
            double n = 0.5f / (d * j - e * i);
            double x = (j * k - e * m) * n;
            double y = (d * m - i * k) * n;
            // Returns the squared distance from a to the circumcenter, that is, the radius
            // squared.
            return x * x + y * y;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Point2D Circumcenter(Point2D a, Point2D b, Point2D c)
        {
            double d = b.X - a.X;
            double e = b.Y - a.Y;
            double i = c.X - a.X;
            double j = c.Y - a.Y;
            double k = d * d + e * e;
            double m = i * i + j * j;
            // Same offset as Circumradius, with a then added back. Example a(0,0), b(2,0), c(0,2)
            // gives (1,1).
            double n = 0.5f / (d * j - e * i);
            double x = a.X + (j * k - e * m) * n;
            double y = a.Y + (d * m - i * k) * n;
            return new Point2D(x, y);
        }

        /// <summary>
        /// Returns the signed Area of the triangle ABC.
        /// The sign is positive when ABC is counterclockwise.
        /// The sign is negative when ABC is clockwise.
        ///
        /// In a left handed coordinate system (such as WPF) this returns a positive value
        /// for a clockwise triangle and a negative value for a counterclockwise triangle.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static double SignedArea(Point2D a, Point2D b, Point2D c)
        {
            // Half the cross product of AB and AC. Example (0,0),(1,0),(0,1) gives 0.5.
            return ((b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X)) / 2.0;
        }

        /// <summary>
        /// Returns true if the point lies on or to the right of each of the edges BC, CA and AB.
        /// If the point is left of any edge it is outside the triangle ABC.
        ///
        /// In a right handed coordinate system (OpenGL) the three points must be supplied in clockwise order.
        /// In a left handed coordinate system (Direct3D) the three points must be supplied in counterclockwise order.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool ContainsPoint(
            double X,
            double Y,
            Point2D a,
            Point2D b,
            Point2D c)
        {
            // Zero counts as inside, so points on an edge or a vertex are contained.
            const double OriginTriangleArea = 0;
            // Cross product per edge; a positive value means the point is left of that edge, and
            // the test then fails.
            double DT = (c.X - b.X) * (Y - b.Y) - (c.Y - b.Y) * (X - b.X);

            if (DT > OriginTriangleArea)
            {
                return false;
            }

            if ((b.X - a.X) * (Y - a.Y) - (b.Y - a.Y) * (X - a.X) > OriginTriangleArea)
            {
                return false;
            }

            if ((a.X - c.X) * (Y - c.Y) - (a.Y - c.Y) * (X - c.X) > OriginTriangleArea)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check if the triangle is degenerate collinear. It is degenerate if all its points are on a straight line
        /// </summary>
        /// <param name="a">Point a</param>
        /// <param name="b">Point b</param>
        /// <param name="c">Point c</param>
        /// <param name="epsilon">The threshold value of check tringle area, it is close to 0 if the triangle is degenrate collinear</param>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IsDegenerateCollinear(Point2D a, Point2D b, Point2D c, double epsilon = 1e-15)
        {
            double lineParam1 = (b.Y - a.Y) * (c.X - b.X);
            double lineParam2 = (c.Y - b.Y) * (b.X - a.X);
            // This is twice the triangle area without halving, so epsilon is compared against the
            // doubled area.
            double area = Math.Abs(lineParam1 - lineParam2);
            return area < epsilon;
        }
    }
}
