using System;
using System.Globalization;
using Brimeto.Rw.Core.VectorMath;

/// <summary>
/// Pairs one measured point with its closest point on the shape and the weight that pairing gets in
/// the next fit step.
/// </summary>
internal readonly struct WeightedCorrespondence2D
{
    public readonly Point2D targetPoint;
    public readonly Point2D closestPointOnShape;
    public readonly double weight;

    public WeightedCorrespondence2D(Point2D targetPoint, Point2D closestPointOnShape, double weight) {
        this.targetPoint = targetPoint;
        this.closestPointOnShape = closestPointOnShape;
        this.weight = weight;
    }
    public Point2D P => targetPoint;
    public Point2D RotatedSourcePoint => targetPoint;
    public Point2D Q => closestPointOnShape;
    public Point2D PointInTargetShape => closestPointOnShape;
    public double Weight => weight;
    public double QuadrantWeight => weight;
    public override string ToString() {
        // Offset runs from the measured point to the shape, so it is the move that would put the
        // point on the surface.
        Vector2D offset = new Vector2D(targetPoint, closestPointOnShape);
        return string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(50666), new object[] { targetPoint.X, targetPoint.Y, offset.X, offset.Y, weight });
    }
}

/// <summary>
/// Pairs one transformed source point with its closest point on the shape and its weight; the rigid
/// fit averages and correlates these pairs.
/// </summary>
internal readonly struct WeightedCorrespondence3D
{
    public readonly Point3D targetPoint;
    public readonly Point3D closestPointOnShape;
    public readonly double weight;

    public WeightedCorrespondence3D(Point3D targetPoint, Point3D closestPointOnShape, double weight) {
        this.targetPoint = targetPoint;
        this.closestPointOnShape = closestPointOnShape;
        this.weight = weight;
    }
    public Point3D P => targetPoint;
    public Point3D Q => closestPointOnShape;
    public double Weight => weight;
    public override string ToString() {
        Vector3D offset = new Vector3D(targetPoint, closestPointOnShape);
        return string.Format(NumberFormatInfo.InvariantInfo, "P={{{0:F3}, {1:F3}, {2:F3}}}, N={{{3:F3}, {4:F3}, {5:F3}}}, w={6:F3}", new object[] { targetPoint.X, targetPoint.Y, targetPoint.Z, offset.X, offset.Y, offset.Z, weight });
    }
}

namespace Brimeto.Rw.Core.PatternMatching.Shape3D
{
    /// <summary>
    /// An abstraction of the Iterative Closest Geometry algorithm,
    /// see https://en.wikipedia.org/wiki/Iterative_closest_point
    /// In this algorithm, the source is a set of n-Dimensional points and the 
    /// target is a shape in n-Dimensional space. The shape can be any hyper-surface
    /// in Euclidean space, such as line, circle, plane, sphere etc.
    /// By subclassing the shape for a specific shape, we can reuse the
    /// basic alignment and fitting routine with the new shape.
    /// </summary>
    public abstract class IterativeClosestShape3D
    {
        /// <summary>
        /// Reflection applied to the fitted rotation when the solution has a negative determinant.
        /// </summary>
        static readonly Matrix3D ReflectionMatrix = new Matrix3D(1, 0, 0, 0, 1, 0, 0, 0, -1);
        /// <summary>
        /// The points that should be fitted to the callers geometry through this iterative algorithm
        /// </summary>
        readonly Point3D[] sourcePoints;
        /// <summary>
        /// A weighting function that defines what points according to distance from the 
        /// transformed point in the target geometry.
        /// </summary>
        Func<Point3D, Point3D, double> weightingFunction;
        /// <summary>
        /// The number of iterations that this fitting algorithm has run for
        /// </summary>
        int iterationCount;
        /// <summary>
        /// Defines the weighted percentage matches between the generic source geometry and the
        /// target geometry. 100% is defined as a 1:1 correspondence towards every source point
        /// in the target geometry. 90% is defined as a 0.9:1 correspondence.
        /// </summary>
        double correspondence;

        /// <summary>
        /// Constructs a new iterative closest geometry algorithm with the generic set 
        /// of points as the source dataset and a gaussian weighting function for the 
        /// target correspondence percentage.
        /// </summary>
        protected IterativeClosestShape3D(Point3D[] sourcePoints, Matrix3D rotationEstimate, Vector3D translationEstimate) {
            // At least three points are required before any fitting can start.
            if (sourcePoints == null || sourcePoints.Length < 3) {
                throw new ArgumentException("Invalid Detection Template: The source point array must have at least 3 elements");
            }
            this.sourcePoints = sourcePoints;
            // Undefined estimates would carry through every transformed point, so they are
            // rejected up front instead of producing silent garbage.
            if (rotationEstimate.IsUndefined || translationEstimate.IsUndefined) {
                throw new ArgumentException("Invalid Transformation Estimates: Values must be initialized, got: "
                    + rotationEstimate.ToString() + " and " + translationEstimate.ToString());
            }
            Rotation = rotationEstimate;
            Translation = translationEstimate;

            // Default weight is exp(-d^2 / 0.007^2): a point 0.007 off the shape gets about 0.37,
            // and one 0.014 off gets about 0.018.
            WeightingFunction = GaussianWeightingFunc(0.007);
        }

        /// <summary>
        /// A weighting function that defines what points in the target correspondence is most important according to distance from the 
        /// transformed point in the target geometry.
        /// </summary>
        public Func<Point3D, Point3D, double> WeightingFunction
        {
            get => weightingFunction;
            set => weightingFunction = value;
        }

        /// <summary>
        /// The number of iterations that the current fitting operation has ran. 
        /// </summary>
        public int IterationCount {
            get => iterationCount;
            private set => iterationCount = value;
        }

        /// <summary>
        /// Defines the weighted percentage matches between the generic source geometry and the
        /// target geometry. 100% is defined as a 1:1 correspondence towards every source point
        /// in the target geometry. 90% is defined as a 0.9:1 correspondence.
        /// </summary>
        public double Correspondence {
            get => correspondence;
            private set => correspondence = value;
        }

        /// <summary>
        /// Current estimate for the geometric rotation required to fit the geometry.
        /// </summary>
        public Matrix3D Rotation { get; private set; }

        /// <summary>
        /// Flag to fix the rotation, or to treat it as variable during the fitting process.
        /// </summary>
        public bool RotationIsFixed { get; set; }

        /// <summary>
        /// Current estimate for the geometric translation required to fit the geometry.
        /// </summary>
        public Vector3D Translation { get; private set; }

        /// <summary>
        /// Iterates the Iterative Closest Geometry algorithm n times, where each iteration will
        /// bring the initial source points closer and closer to the target geometry.
        /// </summary>
        public bool IterateFixed(int iterations) {
            // Only counts of 2 or more are accepted; a single step can be run with SingleStep.
            if (iterations <= 1) {
                throw new ArgumentException();
            }
            // Stops at the first step whose total weight collapses; the transform keeps whatever
            // earlier steps produced.
            for (int i = 0; i < iterations; i++) {
                if (!SingleStep()) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Iterates the Iterative Closest Geometry algorithm until the correspondence
        /// delta between the previous iteration state and the current iterate state is within bounds. 
        /// This ensures the fitting operation is aggressive to a point but also takes up very little time at the end.
        /// </summary>
        public bool IterateUntilConverged(int maxIterations, double correspondenceDelta) {
            if (correspondenceDelta <= 0.0) {
                throw new ArgumentException();
            }
            if (maxIterations <= 1) {
                throw new ArgumentException();
            }
            // Correspondence is reset so the first step's gain is measured from zero.
            double lastCorrespondence = 0.0;
            Correspondence = lastCorrespondence;
            do {
                double previous = Correspondence;
                if (!SingleStep()) {
                    return false;
                }
                // Stops once the gain in mean weight is no larger than the delta; a drop in
                // correspondence also stops the loop.
                if (Correspondence - previous <= correspondenceDelta) {
                    break;
                }
            } while (IterationCount <= maxIterations);
            return true;
        }

        /// <summary>
        /// Single step iteration of the Iterative Closest Geometry algorithm:
        /// 1) Find pair offsets by brute-forcing the best matching set of candidates
        /// 2) Calculate weights for target candidates detected
        /// 3) If rotation can be calculated
        ///    a) Fit shape to points handling rotation
        ///    b) Else just translate the shape such that mean distances == 0.0 
        /// 4) Increase iteration counter for single iterate
        /// 5) Calculate target percentage
        /// </summary>
        public bool SingleStep() {
            // Correspondences are taken at the current Rotation and Translation; the update below
            // is composed onto them.
            WeightedCorrespondence3D[] stepResult = ComputeCorrespondences(out double weightTotal);
            // When nearly every point weighs about zero, the weighted centroids would divide by a
            // near-zero total, so the step is skipped and Rotation and Translation stay as they
            // were.
            if (weightTotal < 1e-10) { //Too small to be representative of the geometry
                return false;
            }
            if (RotationIsFixed) {
                UpdateTranslationOnly(stepResult, weightTotal);
            }
            else {
                UpdateRotationAndTranslation(stepResult, weightTotal);
            }
            return true;
        }

        /// <summary>
        /// Iterates the source points and tries to find the closest equivalent point on the geometry.
        /// Errors here are expected to propagate within the shape via translate and rotate iterations.
        /// </summary>
        internal WeightedCorrespondence3D[] ComputeCorrespondences(out double totalWeight) {
            int size = sourcePoints.Length;
            WeightedCorrespondence3D[] steps = new WeightedCorrespondence3D[size];
            totalWeight = 0.0;
            for (int i = 0; i < size; i++) {
                // Source points stay untouched; the current estimate is applied to them fresh on
                // every step.
                Point3D transformedPoint = Rotation * sourcePoints[i] + Translation;
                Point3D closestPoint = GetClosestPointOnShape(transformedPoint);
                double weight = WeightingFunction(transformedPoint, closestPoint);
                totalWeight += weight;
                steps[i] = new WeightedCorrespondence3D(transformedPoint, closestPoint, weight);
            }
            return steps;
        }

        /// <summary>
        /// Fits the acquired set of point-shape pairs into single-iterate rigid transformation and applies that to the current estimate.
        /// For more detail, see Kabsch algorithm for point set fitting
        /// </summary>
        internal void UpdateRotationAndTranslation(WeightedCorrespondence3D[] steps, double totalWeight) {
            int size = steps.Length;
            Point3D iterateShapeCenter = default;
            Point3D iterateGeometryCenter = default;
            for (int i = 0; i < size; i++) {
                WeightedCorrespondence3D rigidStep = steps[i];
                // Normalized weights sum to 1, so the sums below are weighted centroids.
                double percentage = rigidStep.weight / totalWeight;
                iterateShapeCenter += rigidStep.targetPoint * percentage;
                iterateGeometryCenter += rigidStep.closestPointOnShape * percentage;
            }
            double Sxx = 0.0;
            double Sxy = 0.0;
            double Sxz = 0.0;
            double Syx = 0.0;
            double Syy = 0.0;
            double Syz = 0.0;
            double Szx = 0.0;
            double Szy = 0.0;
            double Szz = 0.0;
            // Builds the weighted cross-covariance of the centred point pairs, rows from the
            // transformed points and columns from the shape points.
            for (int i = 0; i < size; i++) {
                WeightedCorrespondence3D rigidStep = steps[i];
                Point3D translateSource = rigidStep.targetPoint - iterateShapeCenter;
                Point3D translateGeometry = rigidStep.closestPointOnShape - iterateGeometryCenter;
                double weight = rigidStep.weight;
                Sxx += translateSource.X * weight * translateGeometry.X;
                Sxy += translateSource.X * weight * translateGeometry.Y;
                Sxz += translateSource.X * weight * translateGeometry.Z;
                Syx += translateSource.Y * weight * translateGeometry.X;
                Syy += translateSource.Y * weight * translateGeometry.Y;
                Syz += translateSource.Y * weight * translateGeometry.Z;
                Szx += translateSource.Z * weight * translateGeometry.X;
                Szy += translateSource.Z * weight * translateGeometry.Y;
                Szz += translateSource.Z * weight * translateGeometry.Z;
            }
            SVD svd = new SVD(new[] { new[] { Sxx, Sxy, Sxz }, new[] { Syx, Syy, Syz }, new[] { Szx, Szy, Szz } });
            // The SVD factors are swapped and transposed here to form R = V * U^T for this
            // covariance layout.
            Matrix3D u = new Matrix3D(svd.V);
            Matrix3D temp = new Matrix3D(svd.U);
            Matrix3D v = temp.Transpose();
            Matrix3D R = u * v;
            // A negative determinant means u * v is a reflection; flipping the last singular
            // direction turns it into a proper rotation.
            if (R.Determinant() < 0.0) {
                R = u * ReflectionMatrix * v;
            }
            // Chosen so that R applied to the point centroid lands on the shape centroid.
            Vector3D translation = (Vector3D)(iterateGeometryCenter - R * iterateShapeCenter);
            // This step's R is composed with the accumulated rotation, so each step's R only has
            // to correct what remains.
            Rotation = R * Rotation;
            Translation = (Vector3D)(R * (default(Point3D) + Translation)) + translation;
            IterationCount++;
            // Mean weight per point; with Gaussian or linear weights it lies in [0, 1], and 1
            // means every point sits on the shape.
            Correspondence = totalWeight / size;
        }

        /// <summary>
        /// Fits the acquired set of point-shape pairs into a single-iterate translation and applies that to the current estimate.
        /// This essentially "flexes" the original point cloud to the target shape which can be quite imprecise.
        /// It is highly recommended to calculate the rigid rotation alongside the translation for more accurate interpretation of the target geometry.
        /// </summary>
        internal void UpdateTranslationOnly(WeightedCorrespondence3D[] steps, double totalWeight) {
            int size = steps.Length;
            Point3D source = default;
            Point3D shape = default;
            for (int i = 0; i < size; i++) {
                WeightedCorrespondence3D flexStep = steps[i];
                double percentage = flexStep.weight / totalWeight;
                source += flexStep.targetPoint * percentage;
                shape += flexStep.closestPointOnShape * percentage;
            }
            // Moves the weighted point centroid onto the weighted shape centroid, e.g. centroids
            // (0,0,1) and (0,0,0.9) give a shift of (0,0,-0.1).
            Vector3D translation = (Vector3D)(shape - source);
            Translation += translation;
            IterationCount++;
            Correspondence = totalWeight / size;
        }

        /// <summary>
        /// Provides a generic function for calculating the closest point on target shape, if it exists.
        /// </summary>
        protected abstract Point3D GetClosestPointOnShape(Point3D srcPoint);

        /// <summary>
        /// Simple linear distance function for a point like [0, maxDistance]
        /// </summary>
        public static Func<Point3D, Point3D, double> LinearDistanceWeightingFunc(double maxDistance) {
            if (maxDistance <= 0) {
                throw new ArgumentOutOfRangeException();
            }
            return (a, b) =>
            {
                // Weight falls linearly from 1 at distance 0 to 0 at maxDistance and is clamped to
                // 0 beyond that.
                return Math.Max(0.0, 1.0 - Point3D.Distance(a, b) / maxDistance);
            };
        }

        /// <summary>
        /// Uses a the Gaussian function at center sigma d = e^(-(a - b)^2 / sigma^2)
        /// to get a decay following the bell curve function when calculating the wheights of different points.
        /// </summary>
        public static Func<Point3D, Point3D, double> GaussianWeightingFunc(double sigma) {
            if (sigma <= 0) {
                throw new ArgumentOutOfRangeException();
            }
            return (a, b) =>
            {
                // The full sigma squared divides here, with no factor of 2, so the weight is 1/e
                // at distance sigma.
                return Math.Exp(-Point3D.SquaredDistance(a, b) / (sigma * sigma));
            };
        }
    }
    /// <summary>
    /// ICS fitter for a 3D sphere.
    /// </summary>
    public class IterativeClosestSphere3D : IterativeClosestShape3D
    {
        /// <summary>
        /// The center in this context is an estimate for the sphere and will always be limited
        /// to transaltion only fitter.
        ///
        /// The Translation and Center of a sphere is the same thing in here.
        /// </summary>
        readonly Point3D centerEstimate;
        /// <summary>
        /// The fit does not change the radius; only the offset between points and centre is fitted.
        /// </summary>
        readonly double SphereRadius;

        public IterativeClosestSphere3D(Point3D[] sourcePoints, double radius, Point3D centerEstimate)
            : base(sourcePoints, Matrix3D.Identity, new Vector3D(0.0, 0.0, 0.0)) {
            // A sphere looks the same under any rotation, so only translation is fitted.
            RotationIsFixed = true;
            SphereRadius = radius;
            this.centerEstimate = centerEstimate;
        }

        public double Radius => SphereRadius;

        /// <summary>
        /// The shape stays at centerEstimate while the points move by Translation, so the fitted
        /// centre is that estimate shifted by the opposite amount.
        /// </summary>
        public Point3D Center => centerEstimate - Translation;

        protected override Point3D GetClosestPointOnShape(Point3D srcPoint) {
            Point3D center = centerEstimate;
            Point3D target = srcPoint;
            Vector3D direction = new Vector3D(center, target);
            // A point at the centre has no direction, and normalizing a near-zero vector would be
            // unstable.
            if (direction.SquaredLength() > 1e-10) {
                return centerEstimate + direction.ScaleToLength(Radius);
            }
            //Default to pointing at +Z if the values are undefined
            return centerEstimate + Vector3D.ZAxis.ScaleToLength(Radius);
        }
    }
}
