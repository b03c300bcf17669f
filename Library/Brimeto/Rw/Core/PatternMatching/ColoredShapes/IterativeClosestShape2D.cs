using System;
using System.Globalization;
using System.IO;
using Brimeto.Rw.Core.Devices.Scanners;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.PatternMatching.ColoredShapes
{
    /// <summary>
    /// Tries to find the best fit orientation new <see cref="IColoredShape2D"/> towards a given colored point cloud.
    /// </summary>
    public class IterativeClosestShape2D
    {
        private static readonly Matrix2D FlipY = new Matrix2D(1, 0, 0, -1);

        private readonly ScanPoint2D[] m_SourcePoints;
        private readonly IColoredShape2D m_Shape;
        private readonly bool m_ShouldRotate;

        /// <summary>
        /// Initializes a new instance of the <see cref="IterativeClosestShape2D"/> class.
        /// </summary>
        /// <param name="shape">The shape to try to orient in the same direction towards the given point cloud</param>
        /// <param name="sourcePoints">The point cloud to orient towards</param>
        /// <param name="shouldRotate">Should the shape only be translated (<code>false</code>) or both translated and rotated (<code>true</code>)</param>
        public IterativeClosestShape2D(IColoredShape2D shape, ScanPoint2D[] sourcePoints, bool shouldRotate)
        {
            if (sourcePoints == null || sourcePoints.Length < 3)
                throw new ArgumentException("Minimum 3 points must be provided");
            this.m_Shape = shape;
            this.m_ShouldRotate = shouldRotate;
            this.m_SourcePoints = sourcePoints;
            this.Rotation = Matrix2D.Identity;
            this.Translation = new Vector2D(0, 0);
        }

        /// <summary>
        /// The shape that is to be oriented in the pointcloud
        /// </summary>
        public IColoredShape2D Shape
        {
            get { return this.m_Shape; }
        }

        /// <summary>
        /// Indicates if the source points should only be translated (<code>false</code>) or both translated and rotated (<code>true</code>)
        /// </summary>
        public bool ShouldRotate
        {
            get { return this.m_ShouldRotate; }
        }

        /// <summary>
        /// A value counting the number of individual iterations has run.
        /// </summary>
        public int IterationCount { get; private set; }

        /// <summary>
        /// The correspondence value calculated in the last iteration step.
        /// </summary>
        public double Correspondence { get; private set; }

        /// <summary>
        /// The rotation matrix to use for rotating towards the pointcloud in the current iteration state.
        /// </summary>
        public Matrix2D Rotation { get; private set; }

        /// <summary>
        /// The translation vector to use for translating towards the pointcloud in the current iteration state.
        /// </summary>
        public Vector2D Translation { get; private set; }

        /// <summary>
        /// Runs a single iteration step of the attempt to orient <see cref="Shape"/> in the same direction as the pointcloud.
        /// </summary>
        /// <returns>True if the last iteration changed the state, false if the last iteration had no effect</returns>
        public bool SingleStep()
        {
            double weightSquaredSum;
            double correspondenceSum;
            var closestPointAndCorrespondence = this.FindClosestPairs(out weightSquaredSum,
                                                                      out correspondenceSum);

            // Mean over all source points; a point falls into the sum with 1 when its reflectance
            // does not match the quadrant's colour and 0 otherwise, so 0 means every point
            // matched.
            this.Correspondence = correspondenceSum / closestPointAndCorrespondence.Length;

            // A near-zero total weight would make the normalized weights blow up, so no fit is
            // applied and the step reports no change.
            if (weightSquaredSum <= 1e-10)
            {
                // if the weight is zero we cannot move closer, so we mark the entire state as convergeized
                this.IterationCount = Math.Max(this.IterationCount, 1);
                return false;
            }

            if (this.ShouldRotate)
                this.ApplyWeightedRigidFit(closestPointAndCorrespondence, weightSquaredSum);
            else
                this.ApplyWeightedTranslation(closestPointAndCorrespondence, weightSquaredSum);

            return true;
        }

        internal WeightedCorrespondence2D[] FindClosestPairs(out double weightSquaredSum,
                                                             out double correspondenceSum)
        {
            int count = this.m_SourcePoints.Length;
            var fittedPoints = new WeightedCorrespondence2D[count];
            correspondenceSum = 0;
            weightSquaredSum = 0;
            for (int i = 0; i < count; ++i)
            {
                var sourcePoint = this.m_SourcePoints[i];
                // Source points are always mapped through the accumulated rotation and
                // translation, so each step refines the current pose instead of starting over.
                var rotatedPoint = this.Rotation*sourcePoint.Point2D + this.Translation;
                double weight;
                double correspondence;
                var closestPoint = this.Shape.GetClosestPointOfMatchingIntensity(rotatedPoint,
                                                                                 sourcePoint.Reflection,
                                                                                 out weight,
                                                                                 out correspondence);
                // Despite the name this sums the raw weights, not their squares; the fit methods
                // divide by it to get weights summing to 1.
                weightSquaredSum += weight;
                correspondenceSum += correspondence;
                fittedPoints[i] = new WeightedCorrespondence2D(rotatedPoint, closestPoint, weight);
            }
            return fittedPoints;
        }

        internal void SaveCorrespondences(string path)
        {
            using (var outFile = new StreamWriter(path))
            {
                double weightSquaredSum;
                double correspondence;
                var closestPointAndCorrespondence = this.FindClosestPairs(out weightSquaredSum, out correspondence);
                for (int i = 0; i < closestPointAndCorrespondence.Length; i++)
                {
                    var brot = closestPointAndCorrespondence[i];
                    var rotPoint = brot.RotatedSourcePoint;

                    // Weight is normalized by the total so the exported vectors are scaled
                    // relative to each other.
                    var normalizedWeight = brot.QuadrantWeight / weightSquaredSum;
                    var vectorBetween = new Vector2D(brot.RotatedSourcePoint, brot.PointInTargetShape);
                    // Negligible weights or zero-length vectors are skipped to keep the file to
                    // meaningful correspondences and avoid normalizing a zero vector.
                    if (normalizedWeight < 0.0001 || vectorBetween.Length() < 0.0001) continue;
                    vectorBetween = vectorBetween*normalizedWeight;
                    // The cosine against the X axis in [-1, 1] is mapped by (angle + 1) / 2 to [0,
                    // 1], e.g. -1 gives 0 and 1 gives 1.
                    var angle = Vector2D.DotProductNormalized(Vector2D.XAxis, vectorBetween);
                    var line = string.Format(NumberFormatInfo.InvariantInfo,
                                             "{0};{1};{2};{3};{4}",
                                             rotPoint.X,
                                             rotPoint.Y,
                                             vectorBetween.X,
                                             vectorBetween.Y,
                                             (angle + 1)/2);
                    outFile.WriteLine(line);
                }
            }

        }

        internal void ApplyWeightedRigidFit(WeightedCorrespondence2D[] closestPointAndCorrespondence, double weightSquaredSum)
        {
            // Step 1: Get the translation of the point cloud. We're essentially taking the sum of all source points
            // and the sum of all closest points, and take the vector between them. This is the translation of the pointcloud
            var sumOfSource = Point2D.Zero;
            // With normalized weights these sums are weighted centroids, not plain sums, e.g.
            // weights 0.25 and 0.75 on x = 0 and x = 4 give 3.
            var sumOfTarget = Point2D.Zero;
            int count = closestPointAndCorrespondence.Length;
            for (int i = 0; i < count; ++i)
            {
                var point = closestPointAndCorrespondence[i];
                var normalizedWeight = point.QuadrantWeight / weightSquaredSum;
                sumOfSource += point.RotatedSourcePoint * normalizedWeight;
                sumOfTarget += point.PointInTargetShape * normalizedWeight;
            }

            // Step 2: find the matrix rotating the point clouds towards each other
            double sumOfD11 = 0, sumOfD12 = 0, sumOfD21 = 0, sumOfD22 = 0;
            for (int i = 0; i < count; ++i)
            {
                var point = closestPointAndCorrespondence[i];
                // Both sets are centred on their weighted centroids before the cross-covariance is
                // built, so the rotation is found independent of translation.
                var d = point.RotatedSourcePoint - sumOfSource;
                var dp = point.PointInTargetShape - sumOfTarget;
                // The raw weight is used here; scaling all weights by one constant scales the
                // matrix without changing the rotation from the SVD.
                var wi = point.QuadrantWeight;
                sumOfD11 += d.X * wi * dp.X;
                sumOfD12 += d.X * wi * dp.Y;
                sumOfD21 += d.Y * wi * dp.X;
                sumOfD22 += d.Y * wi * dp.Y;
            }
            // SVD := singular value decomposition. I.e. get the matrix that will rotate the D matrix so we can rotate everything
            var svd = new SVD(new[]
            {
                new[] {sumOfD11, sumOfD12},
                new[] {sumOfD21, sumOfD22}
            });

            var matrixVSVD = new Matrix2D(svd.V);
            var matrixU = new Matrix2D(svd.U);
            var transposeMatrixU = matrixU.Transpose();
             
            // multiplying the two matrices yield a matrix, that, when rotating the point cloud and translating it to origo,
            // will rotate it towards the other point cloud
            var R = matrixVSVD * transposeMatrixU;
    
            // A negative determinant means a reflection; flipping the sign of the last singular
            // direction forces a proper rotation.
            if (R.Determinant() < 0)
                R = matrixVSVD * FlipY * transposeMatrixU;

            // The new rotation is applied about the origin, so the translation moves the rotated
            // source centroid onto the target centroid, and the accumulated translation is rotated too.
            var translation = new Vector2D(R * sumOfSource, sumOfTarget);

            // store our local changes in the main ICP algorithm
            this.Rotation *= R;
            this.Translation = new Vector2D(Point2D.Zero, R * (Point2D.Zero + this.Translation)) + translation;
            ++this.IterationCount;
        }

        /// <summary>
        /// Same weighted centroid shift as the rigid fit, with the rotation left unchanged.
        /// </summary>
        internal void ApplyWeightedTranslation(WeightedCorrespondence2D[] closestPointAndCorrespondence, double weightSquaredSum)
        {
            // get translation, see previous method for further details
            var sumOfSource = Point2D.Zero;
            var sumOfTarget = Point2D.Zero;
            int count = closestPointAndCorrespondence.Length;
            for (int i = 0; i < count; ++i)
            {
                var point = closestPointAndCorrespondence[i];
                var normalizedWeight = point.QuadrantWeight / weightSquaredSum;
                sumOfSource += point.RotatedSourcePoint * normalizedWeight;
                sumOfTarget += point.PointInTargetShape * normalizedWeight;
            }

            var translation = new Vector2D(sumOfSource, sumOfTarget);

            this.Translation += translation;
            ++this.IterationCount;
        }
    }
}
