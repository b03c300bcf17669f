using System;
using System.Globalization;
using Brimeto.Rw.Core.PatternMatching.ColoredShapes;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.PatternMatching.Checkerboard
{
    public class CheckerBoard2D : IColoredShape2D
    {
        /// <summary>
        /// The names are swapped on purpose in effect: the shape's x coordinate is the world Y
        /// component and its y coordinate the world X component.
        /// </summary>
        private static readonly Vector2D XAxisRef = new Vector2D(0, 1).Normalize();
        private static readonly Vector2D YAxisRef = new Vector2D(1, 0).Normalize();

        private readonly double m_SideLength;
        private readonly double m_QuadrantSize;
        // in this documentation, quadrants are shown, as read from top_left to bottom_right. Therefore, if TopLeftIsBlack is set to false, quadrant 1 and 3 will be white and 2 and 4 black.
        private readonly bool m_TopLeftIsBlack;
        private readonly ushort m_ReflectionThreshold;

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckerBoard2D"/> class.
        /// </summary>
        /// <param name="sideLength">The length of each side of the 4 quadrants</param>
        /// <param name="topLeftIsBlack">Is the top left quadrant black (<code>true</code>) or white (<code>false</code>) </param>
        /// <param name="reflectionThreshold">The limit, that determines if this shapes defines a white or black quadrant</param>
        /// <exception cref="ArgumentOutOfRangeException">If given <code>sideLength</code> is zero or negative.</exception>
        public CheckerBoard2D(double sideLength, bool topLeftIsBlack, ushort reflectionThreshold)
        {
            if (sideLength <= 0)
                throw new ArgumentOutOfRangeException();
            this.m_SideLength = sideLength;
            // The board is centred on the origin, so each quadrant spans from 0 to half the side
            // in each direction.
            this.m_QuadrantSize = sideLength/2;
            this.m_TopLeftIsBlack = topLeftIsBlack;
            this.m_ReflectionThreshold = reflectionThreshold;
        }

        /// <summary>
        /// The side length of this shape.
        /// </summary>
        public double SideLength
        {
            get { return this.m_SideLength; }
        }

        /// <summary>
        /// The quadrant size of the checkerboard shape. I.e. half of <see cref="SideLength"/>.
        /// </summary>
        public double QuadrantSize
        {
            get { return this.m_QuadrantSize; }
        }

        /// <summary>
        /// If the top left quadrant of this shape is black the value will be <code>true</code>. If the topleft quadrant is white then the value will be <code>false</code>.
        /// </summary>
        public bool TopLeftIsBlack
        {
            get { return this.m_TopLeftIsBlack; }
        }

        /// <summary>
        /// The minimum reflectance value of this shape that should be considered white and not black.
        /// </summary>
        public ushort ReflectionThreshold
        {
            get { return this.m_ReflectionThreshold; }
        }

        /// <summary>
        /// Implements the <see cref="IColoredShape2D.GetClosestPointOfMatchingIntensity"/> to find the closes given point on the checkerboard
        /// </summary>
        public Point2D GetClosestPointOfMatchingIntensity(Point2D p, ushort reflection, out double weight, out double correspondence)
        {
            var vectorP = new Vector2D(p.X, p.Y);

            // get the coordinates in the shape of p, i.e. communicate what quadrant p might be in
            double xComponent = Vector2D.DotProduct(XAxisRef, vectorP);
            double yComponent = Vector2D.DotProduct(YAxisRef, vectorP);

            // Points exactly on an axis count as the non-negative side.
            var xBool = xComponent >= 0.0;
            var yBool = yComponent >= 0.0;

            // determine if the p point is supposed to be black (then the result of this check must be false)
            bool isOrigTrueQuadrant = TopLeftIsBlack
                                          ? xBool == yBool //  boolean operators ==/!= acts like exclusive NOR gates, and !(x == y) behaves like an XOR).
                                          : !(xBool == yBool);

            // if it should be black and is bright or should be white but is black, we consider the point to not match the shape and return the point itself
            if ((reflection <= ReflectionThreshold) != isOrigTrueQuadrant)
            {
                // A mismatched point keeps a tiny weight so it still counts slightly, and
                // returning p itself gives a zero pull.
                weight = 0.0001*CalcIntensityWeight(xComponent, yComponent);
                correspondence = 1;
                return p;
            }

            correspondence = 0;
            // create all necessary points and vectors to lateron determine the closes of the correct sub quadrant in the shape, proceed with step 2
            var secondaryRefPoint = ((Point2D) (yComponent*YAxisRef));
            var mainRefPoint = ((Point2D) (xComponent*XAxisRef));
            weight = CalcIntensityWeight(xComponent, yComponent);

            // select the nearest sub-quadrant by distance between points to pick one
            var mainDistance = Point2D.SquaredDistance(p, mainRefPoint);
            var secondaryDistance = Point2D.SquaredDistance(p, secondaryRefPoint);
            // Ties go to the secondary point.
            if (mainDistance < secondaryDistance)
                return mainRefPoint;
            return secondaryRefPoint;
        }

        public override string ToString()
        {
            // SideLength is printed times 100 as centimetres, so it is taken as metres; the
            // threshold is also shown as a percentage of 65535.
            return string.Format(NumberFormatInfo.InvariantInfo,
                                              "CheckerBoard {0}cm, Black: {1}, Threshold: {2}/(100% = 65535 = {3})",
                                              this.SideLength * 100,
                                              TopLeftIsBlack ? "Top Left / Bottom right" : "Top Right / Bottom Left",
                                              this.ReflectionThreshold,
                                              100.0 * this.ReflectionThreshold / ushort.MaxValue);
        }

        // weight of the given x, y coords in the shape, falling off smoothly towards the edges of the quadrants
        private double CalcIntensityWeight(double x, double y)
        {
            var absX = Math.Abs(x);
            var absY = Math.Abs(y);
            double high, low;
            if (absX <= absY)
            {
                low = absX;
                high = absY;
            }
            else
            {
                low = absY;
                high = absX;
            }

            // Points on or outside the board's outer edge get zero weight.
            if (high >= this.QuadrantSize)
                return 0.0;
            // For quadrant size 0.5: conditioner 0.1, max 0.3; between 0.3 and 0.5 from centre the
            // distance past 0.3 drives the falloff, e.g. high 0.4 and low 0 gives exp(-1), about
            // 0.37.
            var conditioner = this.QuadrantSize*.2;
            var max = this.QuadrantSize - 2.0*conditioner;
            double diff;
            if (high < max)
                diff = low;
            else
                diff = Math.Max(low, high - max);

            // Gaussian falloff: weight is 1 on the axes and drops with distance from them, or from
            // the plateau edge, on the scale of the conditioner.
            return Math.Exp(-(diff*diff)/(conditioner*conditioner));
        }
    }
}
