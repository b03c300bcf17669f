using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Regression.RigidBody
{
    /// <summary>
    /// Provides math functions for computing outlier-insensitive rigid body transformations.
    /// </summary>
    public static class RigidBodyRegression
    {
        /// <summary>
        /// Computes the rigid body transformation parameters of a <see cref="RigidBodyRegression"/> algorithm.
        /// </summary>
        public static void GetTransformation3D(IEnumerable<RigidBodyRotationPointDoublet> doublets, out Matrix3D rotation, out double scale, out Vector3D offset)
        {
            if (doublets == null)
                throw new ArgumentNullException("pointSet");

            // Null entries are dropped before counting, so the minimum of 3 applies to non-null
            // doublets only.
            var effectiveDoublets = doublets.Where(a => a != null).ToArray();

            int n = effectiveDoublets.Length;

            if (n <= 2)
                throw new ArgumentException("The input array must contain atleast 3 doublets. Currently: " + n.ToString());

            // approach from "Least-Squares Fitting of Two 3-D Point Sets", Arun, K. S. and Huang, T. S. 
            Point3D c1 = new Point3D(0, 0, 0);
            Point3D c2 = new Point3D(0, 0, 0);
            for (int i = 0; i < n; i++)
            {
                Point3D p1 = effectiveDoublets[i].SourcePoint;
                Point3D p2 = effectiveDoublets[i].TargetPoint;
                c1 += effectiveDoublets[i].Weight * p1;
                c2 += effectiveDoublets[i].Weight * p2;
            }

            // If all weights sum to zero the centroids become NaN or infinite; nothing here guards
            // against that.
            double w = effectiveDoublets.Sum(a => a.Weight);
            c1 /= w;
            c2 /= w;

            // compute covariance matrix
            double[,] m1 = new double[3, n];
            double[,] m2 = new double[3, n];
            double dSquaredLength = 0;
            for (int i = 0; i < n; i++)
            {
                Point3D p1 = effectiveDoublets[i].SourcePoint;
                Point3D p2 = effectiveDoublets[i].TargetPoint;
                // Each centered vector is multiplied by its weight, and both matrices are
                // weighted, so the cross-covariance carries the weight squared, and so does
                // dSquaredLength.
                Vector3D v1 = effectiveDoublets[i].Weight * new Vector3D(c1, p1);
                Vector3D v2 = effectiveDoublets[i].Weight * new Vector3D(c2, p2);
                m1[0, i] = v1.X;
                m1[1, i] = v1.Y;
                m1[2, i] = v1.Z;

                dSquaredLength += v1.SquaredLength();

                m2[0, i] = v2.X;
                m2[1, i] = v2.Y;
                m2[2, i] = v2.Z;
            }

            // compute correlation matrix
            SVD svd = new SVD((new Matrix(m1) * new Matrix(m2).Transpose()).ToArray());

            Matrix mu = new Matrix(svd.U);
            Matrix mv = new Matrix(svd.V);

            // Identity except the last diagonal entry, which becomes the sign of det(U·Vᵀ). That
            // keeps the result a proper rotation instead of a reflection when the points are
            // near-planar or mirrored.
            Matrix Matrix2Reflection = Matrix.Identity(mv.Columns, mu.Columns);
            Matrix2Reflection[2, 2] = (mu * mv.Transpose()).ToMatrix3D().Determinant();

            rotation = (mv * Matrix2Reflection * mu.Transpose()).ToMatrix3D();
            // Scale is the trace of the reflection-corrected singular values over the weighted
            // source spread. Example: singular values 4, 2, 1 with a sign of -1 give (4 + 2 - 1) /
            // dSquaredLength.
            scale = (1 / dSquaredLength) * (Matrix.Diagonal(svd.W) * Matrix2Reflection).Trace();
            // The offset maps the scaled, rotated source centroid onto the target centroid, so
            // target ≈ scale·R·source + offset.
            offset = new Vector3D(scale * rotation * c1, c2);
        }

        /// <summary>
        /// Based on inner geometry of the rigid body with a reference rotation point ajusts the doublet weights to reduce impacton the transformation
        /// </summary>
        public static void AdjustWeightWithInnerGeometry(IEnumerable<RigidBodyRotationPointDoublet> points)
        {
            if (points == null)
                throw new ArgumentNullException("doublets");

            var effectivePoints = points.Where(a => a != null).ToArray();

            IList<RigidBodyRotationPointDoublet> copiedPoints = effectivePoints.ToList();

            double[][] portions = new double[copiedPoints.Count][];
            List<double> everyValue = new List<double>();

            for (int i = 0; i < copiedPoints.Count; i++)
            {
                RigidBodyRotationPointDoublet point = copiedPoints[i];
                // Row i holds, for every doublet, |source distance - target distance| / target
                // distance to point i. The diagonal gives 0/0 = NaN and coincident target points
                // can too; both are mapped to 0. Example: source distance 10, target distance 10.5
                // gives 0.5 / 10.5 ≈ 0.048.
                portions[i] = copiedPoints.Select(a => Math.Abs(new Vector3D(a.SourcePoint, point.SourcePoint).Length() - new Vector3D(a.TargetPoint, point.TargetPoint).Length()) / new Vector3D(a.TargetPoint, point.TargetPoint).Length()).Select(a => double.IsNaN(a) ? 0 : a).ToArray();
                // Only entries above the diagonal are collected, so each unordered pair
                // contributes once to the median.
                everyValue.AddRange(portions[i].Skip(i + 1));
                // Weights shrink smoothly with the squared mismatches of the row: a row sum of
                // squares of 0.0001 gives a factor of 1 / (1 + 1) = 0.5. This multiplies the
                // existing weight, so repeated calls compound.
                point.Weight *= (1 / (1 + 10000 * portions[i].Sum(a => a * a)));
            }

            everyValue = everyValue.OrderBy(a => a).ToList();


            // Stop when every relative length mismatch is below 0.0001, so near-perfect sets keep
            // their reduced weights and nobody is zeroed. An empty input makes Last() throw here.
            if (everyValue.Last() < 0.0001)
                return;

            // compute median
            double medianValue = everyValue[(int)Math.Round(everyValue.Count / 2.0)];

            // bad values are median value greater than 1.5 times of inner median value
            List<int> badIndices = new List<int>();

            for (int i = 0; i < portions.Length; i++)
            {
                // A doublet is flagged when more than half of its row (integer division) exceeds
                // 1.5 times the median, so a point disagreeing with only a few others is not
                // flagged.
                if (portions[i].Select(a => a).Count(a => a > 1.5 * medianValue) > copiedPoints.Count / 2)
                {
                    badIndices.Add(i);
                }
            }

            // Zeroing is skipped entirely when it would leave fewer than 3 usable doublets,
            // matching the minimum GetTransformation3D requires.
            if (copiedPoints.Count - badIndices.Count < 3) return;

            foreach (int badindex in badIndices)
            {
                // The doublets are shared references, so setting Weight here changes the caller's
                // objects.
                copiedPoints[badindex].Weight = 0;
            }
        }

        /// <summary>
        /// Computes the rigid body transformation parameters of a <see cref="RigidBodyRegression"/> algorithm.
        /// </summary>
        public static void GetTransformation2D(IEnumerable<RigidBodyRotationPointDoublet> doublets, out Matrix2D rotation, out double scale, out Vector2D offset)
        {
            if (doublets == null)
                throw new ArgumentNullException("doublets");

            // Unlike the 3D overload, null entries are not filtered here and would throw when
            // dereferenced.
            var effectiveDoublets = doublets.ToArray();

            // approach from "Least-Squares Fitting of Two 3-D Point Sets", Arun, K. S. and Huang, T. S. 
            Point2D[] sourcePoints = effectiveDoublets.Select(a => new Point2D(a.SourcePoint.X, a.SourcePoint.Y)).ToArray();
            Point2D[] targetPoints = effectiveDoublets.Select(a => new Point2D(a.TargetPoint.X, a.TargetPoint.Y)).ToArray();

            // number of samples
            int n = effectiveDoublets.Length;

            // Two doublets suffice in 2D because one pair of centered directions fixes an angle.
            if (n <= 1)
                throw new ArgumentException("The input array must contain atleast 2 doublets. Currently: " + n.ToString());

            Point2D c1 = new Point2D(0, 0);
            Point2D c2 = new Point2D(0, 0);
            //compute transformation matrix

            for (int i = 0; i < n; i++)
            {
                Point2D p1 = sourcePoints[i];
                Point2D p2 = targetPoints[i];
                c1 += effectiveDoublets[i].Weight * p1;
                c2 += effectiveDoublets[i].Weight * p2;
            }

            double w = effectiveDoublets.Sum(a => a.Weight);
            c1 /= w;
            c2 /= w;

            // compute covariance matrix
            double[,] m1 = new double[2, n];
            double[,] m2 = new double[2, n];
            double dSquaredLength = 0;
            for (int i = 0; i < n; i++)
            {
                Point2D p1 = sourcePoints[i];
                Point2D p2 = targetPoints[i];
                Vector2D v1 = effectiveDoublets[i].Weight * new Vector2D(c1, p1);
                Vector2D v2 = effectiveDoublets[i].Weight * new Vector2D(c2, p2);
                m1[0, i] = v1.X;
                m1[1, i] = v1.Y;

                dSquaredLength += v1.SquaredLength();

                m2[0, i] = v2.X;
                m2[1, i] = v2.Y;
            }

            // compute correlation matrix
            SVD svd = new SVD((new Matrix(m1) * new Matrix(m2).Transpose()).ToArray());

            Matrix mu = new Matrix(svd.U);
            Matrix mv = new Matrix(svd.V);

            Matrix Matrix2Reflection = Matrix.Identity(mv.Columns, mu.Columns);
            // Index [1,1] is the last diagonal entry of a 2x2, the 2D form of the reflection
            // correction.
            Matrix2Reflection[1, 1] = (mu * mv.Transpose()).ToMatrix2D().Determinant();

            rotation = (mv * Matrix2Reflection * mu.Transpose()).ToMatrix2D();
            scale = (1 / dSquaredLength) * (Matrix.Diagonal(svd.W) * Matrix2Reflection).Trace();
            offset = new Vector2D(scale * rotation * c1, c2);
        }

        // computes rigid body elevation according to a set of tie points and their weights
        public static double EstimateElevation(RigidBodyRotationPointDoublet[] points, double minLength, int weightExponent)
        {
            if (points == null)
                throw new ArgumentNullException("points");

            double sumOfPosDiff = 0;
            double sumOfWeights = 0;

            foreach (RigidBodyRotationPointDoublet point in points)
            {
                double radialDistInSensor = Math.Sqrt(point.SourcePoint.X * point.SourcePoint.X + point.SourcePoint.Y * point.SourcePoint.Y);
                // Weight falls off as minLength over radial distance to the power weightExponent,
                // capped at 1. Example: minLength 2, distance 4, exponent 1 gives 0.5. A point on
                // the axis gives infinity, which the cap turns into 1.
                double weight = minLength / Math.Pow(radialDistInSensor, weightExponent);
                if (weight > 1)
                    weight = 1.0;
                sumOfPosDiff += weight * (point.TargetPoint.Z - point.SourcePoint.Z);
                sumOfWeights += weight;
            }

            // An empty array gives 0/0 = NaN.
            sumOfPosDiff /= sumOfWeights;

            return sumOfPosDiff;
        }

        public static double EvaluateQuality(Point3D[] pointSet)
        {
            return EvaluateQuality(pointSet.Select(a => (Vector3D)a).ToArray());
        }


        public static double EvaluateQuality(Vector3D[] pointSet)
        {
            int n = pointSet.Length;

            // Fewer than 3 points cannot show any spread off a line, so the rating is 0.
            if (n < 3)
                return 0;

            double dMaxDev = 0;

            for (int i = 0; i < pointSet.Length; i++)
            {
                // Each point in turn becomes the origin, and only X and Y are used.
                var vector2Ds = pointSet.Select(a => new Vector2D(a.X - pointSet[i].X, a.Y - pointSet[i].Y)).ToArray();
                dMaxDev = Math.Max(dMaxDev, MaxDistanceToApproximatedLine(vector2Ds));
            }

            // The largest off-line deviation is divided by 10 to form the rating.
            return dMaxDev / 10.0;
        }


        static double MaxDistanceToApproximatedLine(Vector2D[] a)
        {
            double dMaxDist = 0.0;

            for (int i = 0; i < a.Length; i++)
            {
                for (int j = 0; j < a.Length; j++)
                {
                    double dLenX = a[j].Length();
                    double dLenY = a[i].Length();
                    // Only pairs where a[j] is no longer than a[i] and lies within 90 degrees of
                    // it are measured, so the distance is taken to the segment direction of the
                    // longer vector.
                    if (dLenX > dLenY) 
                         continue;

                    double arg = a[j].InnerAngle(a[i]);
                    double boar = Math.PI / 2;
                    if (arg > boar) 
                        continue;

                    // u = a[i] / |a[i]|², so (a[j]·a[i])·u is the projection of a[j] onto a[i]. A
                    // zero-length a[i] makes u non-finite.
                    Vector2D u = a[i] * 1.0 / a[i].SquaredLength();
                    double dDist = (a[j] - a[j].DotProduct(a[i]) * u).Length();
                    if (dDist > dMaxDist) dMaxDist = dDist;
                }
            }

            return dMaxDist;
        }


        public static void GetTransformation2DWithLinearElevation(IEnumerable<RigidBodyRotationPointDoublet> doublets, Line3D elevationGradientDirection, out Matrix3D rotation, out Vector3D offset)
        {
            if (doublets == null)
                throw new ArgumentNullException("doublets");

            if (elevationGradientDirection == null)
                throw new ArgumentNullException("elevationGradientDirection");

            var effectiveDoublets = doublets.ToArray();

            // number of samples
            int n = effectiveDoublets.Length;
            if (n <= 1)
                throw new ArgumentException("The input array must contain atleast 2 doublets. Currently: " + n.ToString());


            //compute transformation matrix

            // calculate centroids
            Point3D c1 = new Point3D(0, 0, 0);
            Point3D c2 = new Point3D(0, 0, 0);
            double w = 0;
            for (int i = 0; i < n; i++)
            {
                RigidBodyRotationPointDoublet a = effectiveDoublets[i];
                c1 += a.Weight * a.SourcePoint;
                c2 += a.Weight * a.TargetPoint;
                w += a.Weight;
            }
            c1 /= w;
            c2 /= w;


            // compute reduced doublets
            double ax = 0;
            double ay = 0;
            double c = 0;
            for (int i = 0; i < n; i++)
            {
                RigidBodyRotationPointDoublet d = effectiveDoublets[i];
                Point3D m1 = d.SourcePoint - c1;
                Point3D m2 = d.TargetPoint - c2;
                double x1 = m1.X;
                double y1 = m1.Y;
                double x2 = m2.X;
                double y2 = m2.Y;

                // ax and ay are the summed cross and dot products of the centered XY pairs.
                // atan2(ax, ay) is the least-squares rotation angle, and dividing both by c keeps
                // that angle while scaling their size.
                ax += x1 * y2 - y1 * x2;
                ay += x1 * x2 + y1 * y2;
                c += x1 * x1 + y1 * y1;
            }

            ay /= c;
            ax /= c;

            // Normalizing by the magnitude yields a pure rotation with scale 1, unlike
            // GetTransformation2D.
            double md5 = Math.Sqrt(ay * ay + ax * ax);
            Matrix2D rotationMatrix = new Matrix2D(ay / md5, -ax / md5, ax / md5, ay / md5);

            // transform translation vector into 3D
            rotation = new Matrix3D(rotationMatrix.M11, rotationMatrix.M12, 0, rotationMatrix.M21, rotationMatrix.M22, 0, 0, 0, 1);
            // This first offset only feeds ComputeObservationGradients; it is replaced after the
            // tilt terms are added.
            offset = new Vector3D(rotation * c1, c2);
            // translate to place that centroid of the src is set to the centroid of the tgt
            // compute the optimum elevation gradient
            LinearRegression normalizedRegression = ComputeObservationGradients(effectiveDoublets, rotation, offset, elevationGradientDirection);
            Vector2D alpha = normalizedRegression.Slope * elevationGradientDirection.Direction.ToVector2D().Normalize();
            double x = alpha.X;
            double y = alpha.Y;

            double c12 = -x;
            double c21 = -y;

            // c22 is chosen so the full 3x3 matrix has determinant 1 given the tilt terms x, y and
            // their negations c12, c21.
            double c22 = (1 - rotationMatrix.M12 * c21 * x - c12 * rotationMatrix.M21 * y + c12 * rotationMatrix.M22 * x + rotationMatrix.M11 * c21 * y) / (rotationMatrix.M11 * rotationMatrix.M22 - rotationMatrix.M12 * rotationMatrix.M21);

            rotation = new Matrix3D(rotationMatrix.M11, rotationMatrix.M12, c12, rotationMatrix.M21, rotationMatrix.M22, c21, x, y, c22);
            offset = new Vector3D(rotation * c1, c2);
        }

        static LinearRegression ComputeObservationGradients(IList<RigidBodyRotationPointDoublet> doublets, Matrix3D rotation, Vector3D translation, Line3D axis)
        {
            Point3D adAxis = axis.Point;
            Vector3D normAxis = axis.Direction;

            // Ensure that our elevation gradient direction is horizontal!
            Vector3D axisDir = new Vector3D(normAxis.X, normAxis.Y, 0.0).Normalize();

            double[] axisvalue = new double[doublets.Count];
            double[] avgspezeldifferenz = new double[doublets.Count];


            for (int i = 0; i < doublets.Count; i++)
            {
                RigidBodyRotationPointDoublet doublet = doublets[i];
                Point3D x1 = doublet.SourcePoint;
                // The transpose undoes the rotation, which holds only while rotation is
                // orthonormal, as it is when called above.
                Point3D transformedX2 = rotation.Transpose() * (doublet.TargetPoint - translation);

                axisvalue[i] = Vector3D.DotProduct(new Vector3D(adAxis, x1), axisDir);
                // Height differences are weighted before regression, so a zero-weight doublet
                // pulls its sample toward 0 instead of dropping it.
                avgspezeldifferenz[i] = doublet.Weight * (transformedX2.Z - x1.Z);
            }

            return new LinearRegression(axisvalue, avgspezeldifferenz);
        }


        /// <summary>
        /// Computes the optimal 3D affine transform for collections of corresponding points.
        /// </summary>
        /// <param name="sourcePoints">A collection of source points.</param>
        /// <param name="targetPoints">A collection of target points.</param>
        /// <returns>The optimal <see cref="AffineTransform3D"/> that minimizes the transform error between points in one collection to their corresponding points in the other collection.</returns>
        public static AffineTransform3D GetOptimalTransform3D(IList<Point3D> sourcePoints, IList<Point3D> targetPoints)
        {
            if (sourcePoints == null)
                throw new ArgumentNullException("sourcePoints");
            if (targetPoints == null)
                throw new ArgumentNullException("sourcePoints");

            int numPoints = sourcePoints.Count;
            if (numPoints == 0 || targetPoints.Count != numPoints)
                throw new ArgumentException(numPoints.ToString());

            Point3D sourcePointsCentroid = new Point3D(), targetPointsCentroid = new Point3D();

            for (int i = 0; i < numPoints; i++)
            {
                // Dividing each point first keeps the running sum at centroid scale.
                sourcePointsCentroid += sourcePoints[i] / numPoints;
                targetPointsCentroid += targetPoints[i] / numPoints;
            }

            Matrix3D sumSST = new Matrix3D();

            for (int i = 0; i < numPoints; i++)
            {
                Point3D sourceSpread = sourcePoints[i] - sourcePointsCentroid;
                Point3D targetSpread = targetPoints[i] - targetPointsCentroid;

                sumSST += new Matrix3D(targetSpread.X * sourceSpread.X, targetSpread.X * sourceSpread.Y, targetSpread.X * sourceSpread.Z,
                                      targetSpread.Y * sourceSpread.X, targetSpread.Y * sourceSpread.Y, targetSpread.Y * sourceSpread.Z,
                                      targetSpread.Z * sourceSpread.X, targetSpread.Z * sourceSpread.Y, targetSpread.Z * sourceSpread.Z);
            }

            SVD svd = new SVD(sumSST);

            Matrix3D matrixU = new Matrix3D(svd.U);
            Matrix3D matrixV = new Matrix3D(svd.V);

            /*
             * Determine whether a reflection is in the transformation (either rotation or reflection is expected). This is
             * accomplished by setting S (whose diagonal consists solely of 1's in this case) to 1 in its bottom right hand corner
             * if right handed coordinate system is to be transformed into left handed coordinate system, -1 if left handed coordinate
             * system is to be transformed into right handed coordinate system.
             *
             * This step allows us to eliminate the problem of converting a left handed to right handed coordinate system.
             */
            Matrix3D S = new Matrix3D(1, 0, 0, 0, 1, 0, 0, 0, matrixU.Determinant() * matrixV.Determinant());

            Matrix3D transformMatrix = matrixU * S * matrixV.Transpose();
            // Translation brings the rotated source centroid onto the target centroid; no scale is
            // estimated.
            Vector3D translation = new Vector3D(transformMatrix * sourcePointsCentroid, targetPointsCentroid);

            return new AffineTransform3D(transformMatrix, translation);
        }


        public static void GetOptimalTransform2D(IList<Point2D> sourcePoints, IList<Point2D> targetPoints, out Matrix2D rotation, out Vector2D translation)
        {
            if (sourcePoints == null)
                throw new ArgumentNullException("sourcePoints");
            if (targetPoints == null)
                throw new ArgumentNullException("sourcePoints");

            int numPoints = sourcePoints.Count;
            if (numPoints == 0 || targetPoints.Count != numPoints)
                throw new ArgumentException(numPoints.ToString());

            Point2D sourcePointsCentroid = new Point2D(), targetPointsCentroid = new Point2D();

            for (int i = 0; i < numPoints; i++)
            {
                sourcePointsCentroid += sourcePoints[i] / numPoints;
                targetPointsCentroid += targetPoints[i] / numPoints;
            }

            Matrix2D sumSST = new Matrix2D();

            for (int i = 0; i < numPoints; i++)
            {
                Point2D sourceSpread = sourcePoints[i] - sourcePointsCentroid;
                Point2D targetSpread = targetPoints[i] - targetPointsCentroid;

                sumSST += new Matrix2D(targetSpread.X * sourceSpread.X, targetSpread.X * sourceSpread.Y, targetSpread.Y * sourceSpread.X, targetSpread.Y * sourceSpread.Y);
            }

            SVD svd = new SVD(sumSST.ToArray());

            Matrix2D matrixU = new Matrix2D(svd.U);
            Matrix2D matrixV = new Matrix2D(svd.V);

            /*
             * Determine whether a reflection is in the transformation (either rotation or reflection is expected). This is
             * accomplished by setting S (whose diagonal consists solely of 1's in this case) to 1 in its bottom right hand corner
             * if right handed coordinate system is to be transformed into left handed coordinate system, -1 if left handed coordinate
             * system is to be transformed into right handed coordinate system.
             *
             * This step allows us to eliminate the problem of converting a left handed to right handed coordinate system.
             */
            Matrix2D S = new Matrix2D(1, 0, 0, matrixU.Determinant() * matrixV.Determinant());

            rotation = matrixU * S * matrixV.Transpose();
            translation = new Vector2D(rotation * sourcePointsCentroid, targetPointsCentroid);
        }
    }
}
