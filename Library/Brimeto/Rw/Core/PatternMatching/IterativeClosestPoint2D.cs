using System;
using System.Collections.Generic;
using System.Linq;

using Brimeto.Rw.Core.Trees;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.PatternMatching
{
    /// <summary>
    /// <para>Class implementing the base 2D rigid point-to-point ICP algorithm.</para>
    /// </summary>
    public class IterativeClosestPoint2D
    {
        /// <summary>
        /// Point-to-point ICP in 2D. Each step moves the source points with the current Rotation
        /// and Translation, pairs each one with its nearest reference point, and folds a weighted
        /// rigid correction into the pose.
        /// </summary>
        private readonly Point2D[] sourcePoints;
        private readonly BalancedKdTree<Point2D> kdTree;
        private Func<Point2D, Point2D, double> weightingFunction;
        private int iterationCount;
        private double correspondenceDelta = 0;
        private Matrix2D rotation;
        private bool rotationIsFixed;
        private Vector2D translation;
        private static readonly Matrix2D reflectionAlongXAxis = new Matrix2D(1, 0, 0, -1);

        #region Constructor

        /// <summary>
        /// Initialises a new instance of the <see cref="IterativeClosestPoint2D" /> class.
        /// </summary>
        /// <param name="sourcePoints">The source points.</param>
        /// <param name="referencePoints">The reference points.</param>
        /// <param name="rotationEstimate">The rotation estimate.</param>
        /// <param name="translationEstimate">The translation estimate.</param>
        public IterativeClosestPoint2D(Point2D[] sourcePoints, IEnumerable<Point2D> referencePoints, Matrix2D rotationEstimate, Vector2D translationEstimate)
        {
            // At least 3 points are required on each side before the cross-covariance fit is
            // attempted.
            if (sourcePoints == null || sourcePoints.Length < 3)
                throw new ArgumentException("Source point list must have at least 3 points.");

            this.sourcePoints = sourcePoints;

            //convert referencePoints sequence to array - this is relatively safer than using IEnumerable
            var nodeDatas = referencePoints.Select(o => new NodeData<Point2D>(o.ToArray(), o)).ToArray();

            if (nodeDatas.Length < 3)
                throw new ArgumentException("Reference point list must have at least 3 points.");

            if (rotationEstimate.IsUndefined || translationEstimate.IsUndefined)
                throw new ArgumentException("Valid rough rotation and translation estimates must be mentioned. " + rotationEstimate + "..." + translationEstimate);

            kdTree = new BalancedKdTree<Point2D>(nodeDatas, 2);

            Rotation = rotationEstimate;
            Translation = translationEstimate;

            // The default Gaussian has sigma 0.007 in the point units. Pairs 0.007 apart get a
            // weight of e^-1 ≈ 0.37, and pairs 0.02 apart get about 0.0003. This means the
            // estimate must already be close for the weights to be meaningful.
            WeightingFunction = GaussianWeightingFunc(0.007);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the weight function.
        /// </summary>
        /// <value>
        /// The weight function.
        /// </value>
        public Func<Point2D, Point2D, double> WeightingFunction
        {
            get => weightingFunction;
            set => weightingFunction = value;
        }

        /// <summary>
        /// Gets the iteration count.
        /// </summary>
        /// <value>
        /// The iteration count.
        /// </value>
        public int IterationCount
        {
            get => iterationCount;
            private set => iterationCount = value;
        }

        /// <summary>
        /// Gets the correspondence value.
        /// </summary>
        /// <value>
        /// The correspondence.
        /// </value>
        public double Correspondence
        {
            get => correspondenceDelta;
            private set => correspondenceDelta = value;
        }

        /// <summary>
        /// Gets the rotation.
        /// </summary>
        /// <value>
        /// The rotation.
        /// </value>
        public Matrix2D Rotation
        {
            get => rotation;
            private set => rotation = value;
        }

        /// <summary>
        /// Gets a value indicating whether rotation is fixed.
        /// </summary>
        /// <value>
        /// <c>true</c> if rotation is fixed; otherwise, <c>false</c>.
        /// </value>
        public bool RotationIsFixed
        {
            get => rotationIsFixed;
            set => rotationIsFixed = value;
        }

        /// <summary>
        /// Gets the translation.
        /// </summary>
        /// <value>
        /// The translation.
        /// </value>
        public Vector2D Translation
        {
            get => translation;
            private set => translation = value;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Iterate alignment steps until convergence is acheived.
        /// </summary>
        /// <param name="maxIterations">The maximum iterations.</param>
        /// <param name="correspondenceDelta">The delta value for controlling correspondence. This should be a low value nearing 0.</param>
        public bool IterateUntilConverged(int maxIterations, double correspondenceDelta)
        {
            // The loop keeps going only while the mean weight improves by more than
            // correspondenceDelta. A drop or a stall therefore stops it after that step.
            if (correspondenceDelta <= 0)
                throw new ArgumentException();

            if (maxIterations <= 1)
                throw new ArgumentException();

            // Resetting to 0 makes the first step always count as an improvement. IterationCount
            // is not reset, so it keeps counting across calls and the maxIterations check includes
            // earlier steps.
            Correspondence = 0.0;

            double correspondeceOld;

            do
            {
                correspondeceOld = Correspondence;
                if (!SingleStep()) return false;
            }
            while (Correspondence - correspondeceOld > correspondenceDelta && IterationCount <= maxIterations);

            return true;
        }

        /// <summary>
        /// Iterate alignment steps a fixed number of times.
        /// </summary>
        /// <param name="iterations">The iterations.</param>
        public bool IterateFixed(int iterations)
        {
            if (iterations <= 1)
                throw new ArgumentException();

            for (int i = 0; i < iterations; i++)
                if (!SingleStep()) return false;

            return true;
        }

        /// <summary>
        /// Perform one step of alignment.
        /// </summary>
        public bool SingleStep()
        {
            // The total weight is the sum of the weights of all pairs. A total below 1e-10 means
            // practically no pair lies within reach of the weighting function. In that case the
            // pose is left unchanged and false is returned, and dividing by the total is avoided.
            var pqw = ComputeCorrespondences(out var lenghtMetrics);

            if (lenghtMetrics < 1e-10) return false;

            if (RotationIsFixed)
                UpdateTranslationOnly(pqw, lenghtMetrics);
            else
                UpdateRotationAndTranslation(pqw, lenghtMetrics);

            return true;
        }

        #endregion

        #region Implementation

        internal WeightedCorrespondence2D[] ComputeCorrespondences(out double totalWeight)
        {
            int srcSize = sourcePoints.Length;

            var correspondences = new WeightedCorrespondence2D[srcSize];

            totalWeight = 0.0;

            for (int i = 0; i < srcSize; ++i)
            {
                // Correspondences are built from the transformed points, so the resulting r and t
                // are increments on top of the current pose rather than a full pose.
                var srcPoint = Rotation * sourcePoints[i] + Translation;
                var refPoint = kdTree.NearestNeighbor(srcPoint.ToArray());
                var weight = WeightingFunction(srcPoint, refPoint);
                totalWeight += weight;
                correspondences[i] = new WeightedCorrespondence2D(srcPoint, refPoint, weight);
            }

            return correspondences;
        }

        internal void UpdateRotationAndTranslation(WeightedCorrespondence2D[] correspondences, double totalWeight)
        {
            Point2D srcPointCentroid = new Point2D(), refPointCentroid = new Point2D();

            int correspondenceSize = correspondences.Length;

            for (int i = 0; i < correspondenceSize; ++i)
            {
                var corr = correspondences[i];
                // Normalised weights sum to 1, so these accumulations give weighted centroids
                // directly.
                var weight = corr.Weight / totalWeight;

                srcPointCentroid += corr.P * weight;
                refPointCentroid += corr.Q * weight;
            }

            // Unnormalised weighted cross-covariance of the centred pairs. Scaling it does not
            // change the rotation the SVD produces.
            double sxx = 0.0, sxy = 0.0, syx = 0.0, syy = 0.0;

            for (int i = 0; i < correspondenceSize; ++i)
            {
                var corr = correspondences[i];
                var weight = corr.Weight;
                var p = corr.P - srcPointCentroid;
                var q = corr.Q - refPointCentroid;
                sxx += p.X * weight * q.X;
                sxy += p.X * weight * q.Y;

                syx += p.Y * weight * q.X;
                syy += p.Y * weight * q.Y;
            }

            var svd = new SVD(new[] { new[] { sxx, sxy }, new[] { syx, syy } });

            var v = new Matrix2D(svd.V);
            var u = new Matrix2D(svd.U);
            var ut = u.Transpose();

            // The Kabsch solution: the rotation that best maps the centred source points onto the
            // centred reference points is R = V·Uᵀ.
            Matrix2D r = v * ut;

            // The rotation found can be a reflection matrix as well. Since we do not want to reflect the 
            // tunnel profile, we adjust for it.
            if (r.Determinant() < 0)
                r = v * reflectionAlongXAxis * ut;

            // Chosen so that the rotated source centroid lands on the reference centroid.
            var t = (Vector2D)(refPointCentroid - r * srcPointCentroid);

            // The pose is composed from the increment here. The order of this multiplication must
            // match the order in which the increment was derived relative to the
            // already-transformed points.
            Rotation *= r;
            Translation = (Vector2D)(r * (new Point2D() + Translation) - new Point2D()) + t;

            IterationCount += 1;

            // The mean weight per source point lies in 0..1 for the built-in weighting functions.
            // IterateUntilConverged uses it as its measure of alignment quality.
            Correspondence = totalWeight / correspondenceSize;
        }

        internal void UpdateTranslationOnly(WeightedCorrespondence2D[] correspondences, double totalWeight)
        {
            Point2D srcPointCentroid = new Point2D(), refPointCentroid = new Point2D();

            int correspondenceSize = correspondences.Length;

            for (int i = 0; i < correspondenceSize; ++i)
            {
                var corr = correspondences[i];
                var weight = corr.Weight / totalWeight;

                srcPointCentroid += corr.P * weight;
                refPointCentroid += corr.Q * weight;
            }

            // With the rotation held, the optimal shift is simply the difference between the
            // weighted centroids.
            var t = (Vector2D)(refPointCentroid - srcPointCentroid);

            Translation += t;

            IterationCount += 1;

            Correspondence = totalWeight / correspondenceSize;
        }

        #endregion

        #region Weight Function Factory

        /// <summary>
        /// <para>Creates a linear distance weighting function from the specified maximum distance.</para>
        /// <para>Max distance is the distance above which a 0 weighting is given and below which 
        /// a linearly increasing weighting is given up to a maximum of 1.</para>
        /// </summary>
        /// <param name="maxDistance">The maximum distance.</param>
        public static Func<Point2D, Point2D, double> LinearDistanceWeightingFunc(double maxDistance)
        {
            if (maxDistance <= 0.0)
                throw new ArgumentOutOfRangeException();

            // Weight falls linearly from 1 at distance 0 to 0 at maxDistance and stays 0 beyond.
            // For example, with max 0.1, pairs 0.05 apart get 0.5.
            return (a, b) => Math.Max(0.0, 1.0 - Point2D.Distance(a, b) / maxDistance);
        }

        /// <summary>
        /// Creates a normal distribution weighting function from the specified sigma.
        /// </summary>
        /// <param name="sigma">The sigma.</param>
        public static Func<Point2D, Point2D, double> GaussianWeightingFunc(double sigma)
        {
            if (sigma <= 0.0)
                throw new ArgumentOutOfRangeException();

            // The weight is exp(-d²/σ²). It is 1 at distance 0 and never reaches 0 exactly,
            // although it underflows for very distant pairs.
            return (a, b) => Math.Exp(-Point2D.SquaredDistance(a, b) / (sigma * sigma));
        }

        #endregion
    }
}
