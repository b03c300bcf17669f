using System;
using System.Collections.Generic;
using System.Linq;

using Brimeto.Rw.Core.Trees;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.PatternMatching
{
    /// <summary>
    /// <para>Class implementing the base rigid 3D point-to-point ICP algorithm.</para>
    /// </summary>
    public class IterativeClosestPoint3D
    {
        /// <summary>
        /// Point-to-point ICP in 3D. Each step transforms the source points, pairs them with their
        /// nearest reference points, and applies a weighted rigid increment to the pose.
        /// </summary>
        private readonly Point3D[] sourcePoints;
        private readonly BalancedKdTree<Point3D> kdTree;
        private Func<Point3D, Point3D, double> weightingFunction;
        private int iterationCount;
        private double correspondenceDelta = 0;
        private Matrix3D rotation;
        private bool rotationIsFixed;
        private Vector3D translation;
        private static readonly Matrix3D reflectionAlongZAxis = new Matrix3D(1, 0, 0, 0, 1, 0, 0, 0, -1);

        #region Constructor

        /// <summary>
        /// Initialises a new instance of the <see cref="IterativeClosestPoint3D" /> class.
        /// </summary>
        /// <param name="sourcePoints">The source points.</param>
        /// <param name="referencePoints">The reference points.</param>
        /// <param name="rotationEstimate">The rotation estimate.</param>
        /// <param name="translationEstimate">The translation estimate.</param>
        public IterativeClosestPoint3D(Point3D[] sourcePoints, IEnumerable<Point3D> referencePoints, Matrix3D rotationEstimate, Vector3D translationEstimate)
        {
            // At least 3 source points and 3 reference points are needed so that the 3×3
            // cross-covariance can carry rotation information.
            if (sourcePoints == null || sourcePoints.Length <3)
                throw new ArgumentException("Source point list must have at least 3 points.");

            this.sourcePoints = sourcePoints;
            
            //convert referencePoints sequence to array - this is relatively safely than using IEnumerable
            var nodeDatas = referencePoints.Select(o => new NodeData<Point3D>(o.ToArray(), o)).ToArray();

            if (nodeDatas.Length < 3)
                throw new ArgumentException("Reference point list must have at least 3 points.");

            if (rotationEstimate.IsUndefined || translationEstimate.IsUndefined)
                throw new ArgumentException("A valid rough rotation and translation estimate must be provided. " + rotationEstimate + "..." + translationEstimate);

            kdTree = new BalancedKdTree<Point3D>(nodeDatas, 3);

            Rotation = rotationEstimate;
            Translation = translationEstimate;

            // The default sigma of 0.007 gives pairs 0.007 apart a weight of about 0.37 and
            // rapidly smaller weights beyond that. The starting estimate therefore needs to be
            // close.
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
        public Func<Point3D, Point3D, double> WeightingFunction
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
        public Matrix3D Rotation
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
        public Vector3D Translation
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
            if (correspondenceDelta <= 0)
                throw new ArgumentException();

            if (maxIterations <= 1)
                throw new ArgumentException();

            // Starting from 0 guarantees that the first step passes the improvement test.
            // IterationCount is not reset and continues counting across calls.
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
            var pqw = ComputeCorrespondences(out var lengthMetric);

            // A total weight below 1e-10 means no usable pairs. The pose is kept and false is
            // returned, and the centroid division by zero is avoided.
            if (lengthMetric < 1e-10) return false;

            if (RotationIsFixed)
                UpdateTranslationOnly(pqw, lengthMetric);
            else
                UpdateRotationAndTranslation(pqw, lengthMetric);

            return true;
        }
        #endregion

        #region Implementation

        internal WeightedCorrespondence3D[] ComputeCorrespondences(out double totalWeight)
        {
            int srcSize = sourcePoints.Length;

            var correspondences = new WeightedCorrespondence3D[srcSize];

            totalWeight = 0.0;

            for (int i = 0; i < srcSize; ++i)
            {
                // Pairs are formed in the currently transformed frame, so the update computes an
                // increment on top of the existing pose.
                var srcPoint = Rotation * sourcePoints[i] + Translation;
                var refPoint = kdTree.NearestNeighbor(srcPoint.ToArray());
                var weight = WeightingFunction(srcPoint, refPoint);
                totalWeight += weight;
                correspondences[i] = new WeightedCorrespondence3D(srcPoint, refPoint, weight);
            }

            return correspondences;
        }

        internal void UpdateRotationAndTranslation(WeightedCorrespondence3D[] correspondences, double totalWeight)
        {
            Point3D srcPointCentroid = new Point3D(), refPointCentroid = new Point3D();
            
            int correspondenceSize = correspondences.Length;

            for (int i = 0; i < correspondenceSize; ++i)
            {
                var corr = correspondences[i];
                // The normalised weights sum to 1, which yields weighted centroids.
                var weight = corr.Weight / totalWeight;

                srcPointCentroid += corr.P * weight;
                refPointCentroid += corr.Q * weight;
            }

            // Weighted 3×3 cross-covariance H = Σ w·p·qᵀ of the centred pairs. Its overall scale
            // does not affect the rotation.
            double sxx = 0.0, sxy = 0.0, sxz = 0.0, syx = 0.0, syy = 0.0, syz = 0.0, szx = 0.0, szy = 0.0, szz = 0.0;

            for (int i = 0; i < correspondenceSize; ++i)
            {
                var corr = correspondences[i];
                var weight = corr.Weight;
                var p = corr.P - srcPointCentroid;
                var q = corr.Q - refPointCentroid;
                sxx += p.X * weight * q.X;
                sxy += p.X * weight * q.Y;
                sxz += p.X * weight * q.Z;

                syx += p.Y * weight * q.X;
                syy += p.Y * weight * q.Y;
                syz += p.Y * weight * q.Z;

                szx += p.Z * weight * q.X;
                szy += p.Z * weight * q.Y;
                szz += p.Z * weight * q.Z;
            }

            var svd = new SVD(new[] { new[] { sxx, sxy, sxz }, new[] { syx, syy, syz }, new[] { szx, szy, szz } });

            var v = new Matrix3D(svd.V);
            var u = new Matrix3D(svd.U);
            var ut = u.Transpose();

            // Kabsch rotation R = V·Uᵀ taken from the SVD of H.
            Matrix3D r = v * ut;

            // The rotation found can be a reflection matrix as well. Since we do not want to reflect the 
            // tunnel profile, we adjust for it.
            if (r.Determinant() < 0)
                r = v * reflectionAlongZAxis * ut;

            // Moves the rotated source centroid onto the reference centroid.
            var t = (Vector3D)(refPointCentroid - r * srcPointCentroid);

            Rotation = r * Rotation;
            Translation = (Vector3D)(r * (new Point3D() + Translation) - new Point3D()) + t;

            IterationCount += 1;

            // The mean weight per source point is the quality measure that IterateUntilConverged
            // compares between steps.
            Correspondence = totalWeight / correspondenceSize;
        }

        internal void UpdateTranslationOnly(WeightedCorrespondence3D[] correspondences, double totalWeight)
        {
            Point3D srcPointCentroid = new Point3D(), refPointCentroid = new Point3D();

            int correspondenceSize = correspondences.Length;

            for (int i = 0; i < correspondenceSize; ++i)
            {
                var corr = correspondences[i];
                var weight = corr.Weight / totalWeight;

                srcPointCentroid += corr.P * weight;
                refPointCentroid += corr.Q * weight;
            }

            // When rotation is fixed, only the centroid offset is applied.
            var t = (Vector3D)(refPointCentroid - srcPointCentroid);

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
        public static Func<Point3D, Point3D, double> LinearDistanceWeightingFunc(double maxDistance)
        {
            if (maxDistance <= 0.0)
                throw new ArgumentOutOfRangeException();

            // Linear ramp from 1 at distance 0 down to 0 at maxDistance, and 0 beyond.
            return (a, b) => Math.Max(0.0, 1.0 - Point3D.Distance(a, b) / maxDistance);
        }

        /// <summary>
        /// Creates a normal distribution weighting function from the specified sigma.
        /// </summary>
        /// <param name="sigma">The sigma.</param>
        public static Func<Point3D, Point3D, double> GaussianWeightingFunc(double sigma)
        {
            if (sigma <= 0.0)
                throw new ArgumentOutOfRangeException();

            // The weight is exp(-d²/σ²). It equals 1 for coincident points and decays quickly once
            // d exceeds σ.
            return (a, b) => Math.Exp(-Point3D.SquaredDistance(a, b) / (sigma * sigma));
        }
        #endregion
    }
}
