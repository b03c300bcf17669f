namespace Brimeto.Rw.Core.VectorMath.Geometry
{
    /// <summary>
    /// Infinite straight line through two points.
    /// </summary>
    public static class Line2D
    {
        /// <summary>
        /// Intersection of the line through a1, a2 with the line through b1, b2;
        /// <see cref="Point2D.Undefined"/> when the lines are parallel.
        /// </summary>
        public static Point2D Intersect(Point2D a1, Point2D a2, Point2D b1, Point2D b2)
        {
            var da = new Vector2D(a1, a2);
            var db = new Vector2D(b1, b2);
            double denominator = Vector2D.CrossProduct(da, db);
            if (denominator == 0)
                return Point2D.Undefined;
            double t = Vector2D.CrossProduct(new Vector2D(a1, b1), db) / denominator;
            return a1 + da * t;
        }

        /// <summary>
        /// True when point lies left of the line seen from start towards end (counterclockwise side).
        /// </summary>
        public static bool IsPointLeftFromLine(Point2D start, Point2D end, Point2D point) => Side(start, end, point) > 0;

        /// <summary>
        /// True when point lies right of the line seen from start towards end (clockwise side).
        /// </summary>
        public static bool IsPointRightFromLine(Point2D start, Point2D end, Point2D point) => Side(start, end, point) < 0;

        private static double Side(Point2D start, Point2D end, Point2D point) => Vector2D.CrossProduct(new Vector2D(start, end), new Vector2D(start, point));
    }
}
