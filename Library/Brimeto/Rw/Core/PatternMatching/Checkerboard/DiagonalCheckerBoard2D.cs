using System;
using System.Globalization;
using Brimeto.Rw.Core.PatternMatching.ColoredShapes;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.PatternMatching.Checkerboard
{
    /// <summary>
    ///     A checkerboard rotated by 45° given by four squares of size <see cref="QuadrantSize"/> x <see cref="QuadrantSize"/>, two with high
    ///     and two with low reflectance channel.
    ///     The side length of the checkerboard is <see cref="SideLength"/>.
    /// </summary>
    public class DiagonalCheckerBoard2D : IColoredShape2D
    {
        private readonly double sideLength;
        private readonly double quadrantSize;
        private readonly bool topIsBlack;
        private readonly ushort reflectionThreshold;

        public DiagonalCheckerBoard2D(double sideLength, bool topIsBlack, ushort reflectionThreshold)
        {
            if (sideLength <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            this.sideLength = sideLength;
            quadrantSize = sideLength/2;
            this.topIsBlack = topIsBlack;
            this.reflectionThreshold = reflectionThreshold;
        }

        /// <summary>
        /// Gets the side length in <b>[m]</b> of this checkerboard.
        /// </summary>
        public double SideLength
        {
            get { return sideLength; }
        }

        /// <summary>
        /// Gets the side length in <b>[m]</b> of the quadrants
        /// which make up the inner checkerboard pattern, i.e. without the edge cells.
        /// </summary>
        public double QuadrantSize
        {
            get { return quadrantSize; }
        }

        /// <summary>
        /// Gets a value indicating whether the checkerboard has upper left quadrant black.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the top left color is black;
        /// otherwise, <see langword="false"/> if the top left color is white.
        /// </value>
        public bool TopIsBlack
        {
            get { return topIsBlack; }
        }

        /// <summary>
        /// Gets the reflection threshold used to color the <see cref="IColoredShape2D"/>.
        /// </summary>
        public ushort ReflectionThreshold
        {
            get { return reflectionThreshold; }
        }

        /// <summary>
        /// The diagonal axes at ±45°: a point's sign on each picks its quadrant.
        /// </summary>
        private static readonly Vector2D rightVector = new Vector2D(1, 1).Normalize();
        private static readonly Vector2D upVector = new Vector2D(1, -1).Normalize();

        /// <summary>
        /// Determines the closest point to <paramref name="p"/> which has reflection intensity <paramref name="reflection"/>.
        /// </summary>
        /// <param name="p">
        /// The surveying point in the plane of the shape.
        /// </param>
        /// <param name="reflection">
        /// The reflection intensity of the surveying point <paramref name="p"/>.
        /// </param>
        /// <param name="weight">
        /// The weight of the correspondence.
        /// </param>
        /// <param name="correspondence">
        /// 1 if the reflection matches the color of the shape at <paramref name="p"/>; otherwise, 0.
        /// </param>
        /// <returns>
        /// <paramref name="p"/> if the reflection matches; otherwise, the closer of its projections onto the diagonal axes.
        /// </returns>
        public Point2D GetClosestPointOfMatchingIntensity(Point2D p, ushort reflection, out double weight,
            out double correspondence)
        {
            var x = p.X;
            var y = p.Y;
            var v = new Vector2D(x, y);
            var dotRight = Vector2D.DotProduct(rightVector, v);
            var dotUp = Vector2D.DotProduct(upVector, v);

            var isRight = dotRight >= 0.0;
            var isUp = dotUp >= 0.0;
            // Points on the axes count as positive, so boundaries fall to the right and up sides.
            var isWhite = isRight == isUp;
            isWhite = topIsBlack ? isWhite : !isWhite;

            // A matching point is returned as is with a tiny weight, so it barely pulls on the
            // translation while still counting toward correspondence.
            if (reflection > ReflectionThreshold == isWhite)
            {
                weight = 0.0001 * CalculateWeight(dotRight, dotUp);
                correspondence = 1;
                return p;
            }

            correspondence = 0;
            weight = CalculateWeight(dotRight, dotUp);

            // A mismatched point is pulled onto the nearer axis, the closest edge where the color
            // changes.
            var br = (Point2D)(dotRight*rightVector);
            var bu = (Point2D)(dotUp*upVector);

            var dr = Point2D.SquaredDistance(p, br);
            var du = Point2D.SquaredDistance(p, bu);

            return dr < du ? br : bu;
        }

        /// <summary>
        /// Returns a <see langword="string"/> that represents the current <see langword="object"/>.
        /// </summary>
        /// <returns>
        /// A <see langword="string"/> that represents the current <see langword="object"/>.
        /// </returns>
        public override string ToString()
        {
            // The side length is multiplied by 100 but labelled mm. The threshold is shown as a
            // percentage of 65535.
            return string.Format(NumberFormatInfo.InvariantInfo, "Checkerboard side length {0:N0} mm; Diagonal Bottom Left = {1}; Threshold: {2} = {3:N0} %", SideLength * 100, TopIsBlack ? "Black" : "White", ReflectionThreshold, 100 * ReflectionThreshold / 65535.0);
        }

        /// <summary>
        /// Computes the weight of a correspondence in an iterative closest point algorithm where weights are needed to translate the correspondence error to displacements.
        /// </summary>
        /// <param name="x">
        /// The coordinate of the surveying point along the right axis of the shape.
        /// </param>
        /// <param name="y">
        /// The coordinate of the surveying point along the up axis of the shape.
        /// </param>
        /// <returns>
        /// A number between 0 (not matching at all) and 1 (full matching).
        /// </returns>
        /// <remarks>
        /// The weight decreases with a Gaussian falloff depending on the distances to the axes.
        /// The weights of the edge cells are 0.
        /// </remarks>
        private double CalculateWeight(double x, double y)
        {
            var orthogonalDistanceToClosestEdge = Math.Abs(x);
            var otherOrthogonalDistance = Math.Abs(y);

            double checkeredSetDistanceToQuadrantCenter;

            // The larger of the two axis distances decides whether the point lies outside the
            // board; the smaller one is the distance to the nearest color edge.
            if (orthogonalDistanceToClosestEdge > otherOrthogonalDistance)
            {
                checkeredSetDistanceToQuadrantCenter = otherOrthogonalDistance;
            }
            else
            {
                checkeredSetDistanceToQuadrantCenter = orthogonalDistanceToClosestEdge;
                orthogonalDistanceToClosestEdge = otherOrthogonalDistance;
            }

            // Points at or beyond a quadrant's length from the center along an axis get weight 0,
            // so cells outside the inner pattern have no influence.
            if (orthogonalDistanceToClosestEdge >= QuadrantSize)
            {
                return 0;
            }

            // Example: a 0.2 m board has quadrant size 0.1, offset 0.02 and strip distance 0.06,
            // so the falloff has a scale of 0.02 m.
            var offsetFromQuadrantEdge = QuadrantSize * 0.2;
            var distanceToUnavoidableMatchingStrip = QuadrantSize - 2*offsetFromQuadrantEdge;

            // Note that if orthogonalDistanceToClosestEdge < distanceToUnavoidableMatchingStrip, then 
            // checkeredSetDistanceToQuadrantCenter < distanceToUnavoidableMatchingStrip as well.
            var unavoidableMatchingStripDistance = orthogonalDistanceToClosestEdge < distanceToUnavoidableMatchingStrip
                ? checkeredSetDistanceToQuadrantCenter
                : Math.Max(checkeredSetDistanceToQuadrantCenter, orthogonalDistanceToClosestEdge - distanceToUnavoidableMatchingStrip);

            // The weight is 1 on an axis and about 0.37 one offset away.
            return Math.Exp(-unavoidableMatchingStripDistance*unavoidableMatchingStripDistance/(offsetFromQuadrantEdge*offsetFromQuadrantEdge));
        }
    }
}
