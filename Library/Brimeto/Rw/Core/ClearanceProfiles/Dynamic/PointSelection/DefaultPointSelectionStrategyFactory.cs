/*
 * Chooses a point-selection strategy for each vertex of a closed 2D profile. For a vertex it takes
 * the previous, current and next points and forms a perpendicular for each of the two adjacent
 * edges. Whether those perpendiculars turn clockwise or counterclockwise depends on the profile's
 * winding number around the origin, which the constructor computes once. The signs of the summed
 * perpendicular components then decide which strategy is returned.
 */
namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection
{
    using Brimeto.Rw.Core.VectorMath;
    using System;
    using System.IO;

    public class DefaultPointSelectionStrategyFactory : IPointSelectionStrategyFactory
    {
        /// <summary>
        /// Profile vertices, each passed to a Point2D; they are read as a closed ring, so the last
        /// point is joined to the first.
        /// </summary>
        private readonly double[][] profilePoints;

        /// <summary>
        /// Winding number of the profile around the origin; GetNormals accepts only 1 or -1 and
        /// throws for any other value.
        /// </summary>
        private readonly int windingDirection;

        public DefaultPointSelectionStrategyFactory(double[][] profilePoints)
        {
            this.profilePoints = profilePoints ?? throw new ArgumentNullException();

            var length = profilePoints.Length;

            // A closed profile needs at least three vertices, so arrays of length 0 to 2 are
            // rejected.
            if (length < 3)
                throw new ArgumentException($"{nameof(profilePoints)}.Length > 2 is expected: {length}.");

            // Computed only once here and not checked, so a profile that does not wind once around
            // the origin fails only later, in Create.
            this.windingDirection = ClearanceProfileBase.ComputeOriginWindingNumber(this.profilePoints);
        }

        public virtual IPointSelectionStrategy Create(int index)
        {
            this.GetPoints(index, out var p0, out var p1, out var p2);
            this.GetNormals(p0, p1, p2, out var normal0, out var normal1);

            // Only the sign of each summed component matters. For example, normals (-1, 0) and (0,
            // -1) sum to (-1, -1), which selects MinXMinYStrategy. A zero sum happens only when
            // the two components cancel exactly.
            var x = normal0.X + normal1.X;
            var y = normal0.Y + normal1.Y;

            if (x < 0)
            {
                if (y < 0)
                    return new MinXMinYStrategy();

                if (y > 0)
                    return new MinXMaxYStrategy();

                return new AverageYMinXStrategy();
            }

            if (x > 0)
            {
                if (y < 0)
                    return new MaxXMinYSelection();

                if (y > 0)
                    return new MaxXMaxYSelection();

                return new MaxXMeanYSelection();
            }

            if (y < 0)
                return new MeanXMinYSelection();

            if (y > 0)
                return new MeanXMaxYSelection();

            // Both sums are exactly zero, so the vertex is left as it is.
            return new IdentitySelection();
        }

        protected void GetPoints(int index, out Point2D p0, out Point2D p1, out Point2D p2)
        {
            var count = this.profilePoints.Length;

            if (index < 0 || index >= count)
                throw new ArgumentOutOfRangeException(nameof(index));

            // Adding count before the modulo keeps index 0 from giving -1, so vertex 0 takes the
            // last point as its predecessor and the last vertex takes point 0 as its successor.
            p0 = new(this.profilePoints[(index - 1 + count) % count]);
            p1 = new(this.profilePoints[index]);
            p2 = new(this.profilePoints[(index + 1) % count]);
        }

        protected void GetNormals(Point2D p0, Point2D p1, Point2D p2, out Vector2D normal0, out Vector2D normal1)
        {
            // Tying the turn direction to the winding keeps both normals on the same side of the
            // profile, whichever order the points are stored in.
            switch (this.windingDirection)
            {
                case 1:
                    normal0 = new Vector2D(p0, p1).PerpendicularClockwise();
                    normal1 = new Vector2D(p1, p2).PerpendicularClockwise();

                    return;

                case -1:
                    normal0 = new Vector2D(p0, p1).PerpendicularCounterClockwise();
                    normal1 = new Vector2D(p1, p2).PerpendicularCounterClockwise();

                    return;

                default:
                    throw new InvalidDataException($"{nameof(this.windingDirection)} is {this.windingDirection}, 1 or -1 is expected.");
            }
        }
    }
}
