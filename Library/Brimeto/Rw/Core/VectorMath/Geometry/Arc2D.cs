using System;
using System.Collections.Generic;

namespace Brimeto.Rw.Core.VectorMath.Geometry
{
    /// <summary>
    /// Circular arc from a start to an end point about a centre, turning in the given direction;
    /// the radius is the distance of the start point from the centre.
    /// </summary>
    public sealed class Arc2D : ISegment2D, IEquatable<ISegment2D>
    {
        /// <summary>
        /// Largest angle between two points of <see cref="GetPoints"/>, radians (2°).
        /// </summary>
        private const double MaxStepAngle = Math.PI / 90;

        private readonly Point2D center;
        private readonly Point2D startPoint;
        private readonly Point2D endPoint;
        private readonly RotationDirection rotation;
        private readonly double radius;
        private readonly double startAngle;
        private readonly double sweep;

        public Arc2D(Point2D center, Point2D startPoint, Point2D endPoint, RotationDirection rotation)
        {
            this.center = center;
            this.startPoint = startPoint;
            this.endPoint = endPoint;
            this.rotation = rotation;
            radius = Point2D.Distance(center, startPoint);
            startAngle = Math.Atan2(startPoint.Y - center.Y, startPoint.X - center.X);
            double endAngle = Math.Atan2(endPoint.Y - center.Y, endPoint.X - center.X);
            // Signed sweep, positive counterclockwise; equal start and end angles make a full circle.
            double ccw = endAngle - startAngle;
            while (ccw <= 0) ccw += 2 * Math.PI;
            while (ccw > 2 * Math.PI) ccw -= 2 * Math.PI;
            sweep = rotation == RotationDirection.Counterclockwise ? ccw : ccw - 2 * Math.PI;
            if (sweep == 0) sweep = -2 * Math.PI;
        }

        public SegmentType SegmentType => SegmentType.Arc2D;
        public Point2D StartPoint => startPoint;
        public Point2D EndPoint => endPoint;

        /// <summary>
        /// tan(sweep / 4), positive counterclockwise.
        /// </summary>
        public double Bulge => Math.Tan(sweep / 4);

        public double Length => radius * Math.Abs(sweep);

        public Point2D GetClosestPoint(Point2D p)
        {
            double angle = Math.Atan2(p.Y - center.Y, p.X - center.X);
            if (!(p.SquaredDistance(center) > 0) || !IsOnArc(angle))
                return p.SquaredDistance(startPoint) <= p.SquaredDistance(endPoint) ? startPoint : endPoint;
            return PointAt(angle);
        }

        /// <summary>
        /// The arc as a polyline from start to end point.
        /// </summary>
        public IEnumerable<Point2D> GetPoints()
        {
            int steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(sweep) / MaxStepAngle));
            yield return startPoint;
            for (int i = 1; i < steps; i++)
                yield return PointAt(startAngle + sweep * i / steps);
            yield return endPoint;
        }

        /// <summary>
        /// Bounds of the arc, including the extreme points it passes.
        /// </summary>
        public Bounds2D GetBounds()
        {
            var points = new List<Point2D> { startPoint, endPoint };
            for (int quadrant = 0; quadrant < 4; quadrant++)
            {
                double angle = quadrant * Math.PI / 2;
                if (IsOnArc(angle))
                    points.Add(PointAt(angle));
            }
            return new Bounds2D(points);
        }

        private bool IsOnArc(double angle)
        {
            // Angle travelled from the start in the arc's direction, 0..2π.
            double travelled = sweep >= 0 ? angle - startAngle : startAngle - angle;
            while (travelled < 0) travelled += 2 * Math.PI;
            while (travelled >= 2 * Math.PI) travelled -= 2 * Math.PI;
            return travelled <= Math.Abs(sweep);
        }

        private Point2D PointAt(double angle) => new Point2D(center.X + radius * Math.Cos(angle), center.Y + radius * Math.Sin(angle));

        public bool Equals(ISegment2D other)
        {
            return other is Arc2D arc && center.Equals(arc.center) && startPoint.Equals(arc.startPoint)
                   && endPoint.Equals(arc.endPoint) && rotation == arc.rotation;
        }

        public override bool Equals(object obj) => Equals(obj as Arc2D);

        public override int GetHashCode() => (center.GetHashCode() * 397 ^ startPoint.GetHashCode()) * 397 ^ endPoint.GetHashCode();
    }
}
