/*
 * Fits a horizontal rotation, scale and translation plus a separate height shift from backsights,
 * then derives residuals and standard deviations. Create sorts each backsight into a horizontal
 * list and a height list. It calls RigidBodyRegression for the plane fit and the height estimate,
 * builds the instance, and computes sigma Z. The other sigmas come from the horizontal residuals
 * and a least-squares design matrix. Transform and InverseTransform apply the stored parameters;
 * rotations about X and Y are always zero.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.Regression.RigidBody;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.StationSetup.Transformations.Helmert4P
{
    public class Helmert4PTransformationParameters : ITransformationParameters
    {
        private readonly Matrix2D _helmert2D;
        private readonly Vector2D _translation2D;
        private readonly double _translation1D;
        private readonly double _scale2D;
        private List<Residual> _residuals;
        private Angle _rotz;
        private double _meanErrorRate;
        private double _sigmaX;
        private double _sigmaY;
        private double _sigmaZ;
        private double _sigmaScale;
        private Angle _sigmaRotZ;

        /// <summary>
        /// Create the transformation.
        /// </summary>
        /// <param name="backsights">The backsights to use as control points.</param>
        /// <returns>the transformation parameters</returns>
        public static Helmert4PTransformationParameters Create(IList<Backsight> backsights)
        {
            return Create(backsights, 30.0, 2);
        }

        /// <summary>
        /// Create the transformation.
        /// </summary>
        /// <param name="backsights">The backsights to use as control points.</param>
        /// <param name="zAveragingMinLength">The length used for weighting each observation in vertical averaging.</param>
        /// <param name="zAveragingPower">The power of the distance used for weighting each observation in vertical averaging.</param>
        /// <returns>the transformation parameters</returns>
        public static Helmert4PTransformationParameters Create(IList<Backsight> backsights, double zAveragingMinLength, int zAveragingPower)
        {
            List<RigidBodyRotationPointDoublet> doublets2D = new List<RigidBodyRotationPointDoublet>();
            List<RigidBodyRotationPointDoublet> doublets1D = new List<RigidBodyRotationPointDoublet>();
            foreach (Backsight backsight in backsights)
            {
                Point3D source = backsight.ReferencePoint;
                Point3D target = backsight.MeasuredPoint;
                // The weight 1/(1 + 25/r²), with r the measured point's distance from the origin,
                // damps near points: r = 5 gives 0.5, and r = 50 gives about 0.99.
                RigidBodyRotationPointDoublet doublet = new RigidBodyRotationPointDoublet(1 / (1 + 25 / (target.X * target.X + target.Y * target.Y + target.Z * target.Z)), target, source);
                // Exact equality is used, so one AllComponents doublet object goes into both
                // lists.
                if (backsight.Dimensions == DimensionsForPoint.Horizontal || backsight.Dimensions == DimensionsForPoint.AllComponents)
                {
                    doublets2D.Add(doublet);
                }

                if (backsight.Dimensions == DimensionsForPoint.AllComponents || backsight.Dimensions == DimensionsForPoint.Vertical || backsight.Dimensions == DimensionsForPoint.GPSHeight || backsight.Dimensions == DimensionsForPoint.LevelHeight)
                {
                    doublets1D.Add(doublet);
                }
            }

            RigidBodyRegression.GetTransformation2D(doublets2D.ToArray(), out Matrix2D helmert2D, out double scale2D, out Vector2D translation2D);

            double translationZ = RigidBodyRegression.EstimateElevation(doublets1D.ToArray(), zAveragingMinLength, zAveragingPower);

            Helmert4PTransformationParameters helmert4PTransformationParameters = new Helmert4PTransformationParameters(helmert2D, scale2D, translation2D, translationZ);
            helmert4PTransformationParameters.SigmaZ = GetSigmaZ(zAveragingMinLength, zAveragingPower, doublets1D, translationZ);
            double sqrSum = 0;
            List<double[]> coefmatrices = new List<double[]>();
            helmert4PTransformationParameters._residuals = new List<Residual>();
            // Transforming the origin yields the pure translation (X, Y, Z), which each Residual
            // receives.
            Point3D pt0 = helmert4PTransformationParameters.Transform(new Point3D(0, 0, 0));
            foreach (Backsight fix in backsights)
            {
                Point3D mpt = helmert4PTransformationParameters.Transform(fix.MeasuredPoint);
                // The vector runs from the transformed measured point to the reference point.
                // Every backsight gets a Residual, but only Horizontal or AllComponents ones add
                // to the squared sum and the design matrix.
                Vector3D residual = new Vector3D(mpt, fix.ReferencePoint);
                helmert4PTransformationParameters._residuals.Add(new Residual(fix, mpt, pt0));
                if (fix.Dimensions != DimensionsForPoint.Horizontal && fix.Dimensions != DimensionsForPoint.AllComponents) continue;
                sqrSum = sqrSum + residual.X * residual.X + residual.Y * residual.Y;
                // Each point gives two rows for the unknowns (tx, ty, a, b) of X = tx + a·x − b·y,
                // Y = ty + a·y + b·x.
                coefmatrices.Add(new[] { 1.0, 0.0, +(fix.MeasuredPoint.X), -(fix.MeasuredPoint.Y) });
                coefmatrices.Add(new[] { 0.0, 1.0, +(fix.MeasuredPoint.Y), +(fix.MeasuredPoint.X) });
            }

            Matrix Q_residuals = new Matrix(coefmatrices.ToArray());
            // Inverting AᵀA gives the cofactor matrix; its diagonal, scaled by the variance
            // factor, gives the variances of tx, ty, a and b in that order. The variances of a and
            // b are reported as scale and as rotation in radians.
            Matrix Qddot = (Q_residuals.Transpose() * Q_residuals).Invert();
            // This is taken before the division below: the root of the plain sum of squared
            // horizontal residuals.
            helmert4PTransformationParameters.MeanErrorRate = Math.Sqrt(sqrSum);
            // The redundancy is 2n − 4 for n horizontal points. With n = 2 the divisor is zero,
            // and the sigmas become NaN for an exact fit and infinity otherwise; n = 3 divides by
            // 2.
            sqrSum = sqrSum / (2 * doublets2D.Count - 4);
            helmert4PTransformationParameters.SigmaX = Math.Sqrt(sqrSum * Qddot[0, 0]);
            helmert4PTransformationParameters.SigmaY = Math.Sqrt(sqrSum * Qddot[1, 1]);
            helmert4PTransformationParameters.SigmaScale = Math.Sqrt(sqrSum * Qddot[2, 2]);
            helmert4PTransformationParameters.SigmaRotZ = Angle.FromRad(Math.Sqrt(sqrSum * Qddot[3, 3]));
            return helmert4PTransformationParameters;
        }

        /// <summary>
        /// Each weight is zAveragingMinLength / d^power, capped at 1, where d is the horizontal
        /// distance of the doublet's SourcePoint from the origin. With 30 and 2, d = 10 gives 0.3,
        /// while d = 5 gives 1.2, which is capped to 1. d = 0 gives infinity, also capped to 1.
        /// </summary>
        private static double GetSigmaZ(double zAveragingMinLength, int zAveragingPower, List<RigidBodyRotationPointDoublet> doublets1D, double translationZ)
        {
            double sqrSum = 0;
            double sumWeightSqr = 0;
            foreach (RigidBodyRotationPointDoublet doublet in doublets1D)
            {
                double nearness = Math.Sqrt(doublet.SourcePoint.X * doublet.SourcePoint.X + doublet.SourcePoint.Y * doublet.SourcePoint.Y);
                double weight = zAveragingMinLength / Math.Pow(nearness, zAveragingPower);
                if (weight > 1) weight = 1;
                double residual = weight * (translationZ - (doublet.TargetPoint.Z - doublet.SourcePoint.Z));
                sqrSum = sqrSum + residual * residual;
                // This accumulates the plain weights, so the result is sqrt(Σ(w·r)²) / Σw; with no
                // height doublets it is 0/0, which is NaN.
                sumWeightSqr += weight;
            }

            return Math.Sqrt(sqrSum / (sumWeightSqr * sumWeightSqr));
        }

        private Helmert4PTransformationParameters(Matrix2D helmert2D, double scale2D, Vector2D translation2D, double translation1D)
        {
            this._helmert2D = helmert2D;
            // RotZ is derived once here; Rotation rebuilds a Z-axis matrix from it.
            RotZ = Angle.FromRad(helmert2D.RotationAngle());
            this._translation2D = translation2D;
            this._scale2D = scale2D;
            this._translation1D = translation1D;
        }

        public Point3D Transform(Point3D pt)
        {
            double x = pt.X;
            double y = pt.Y;
            Point2D source = new Point2D(x, y);
            // Rotate, scale, then translate in the plane; height is only shifted.
            Point2D centroidTargetPoint = _scale2D * _helmert2D * source + _translation2D;
            return new Point3D(centroidTargetPoint.X, centroidTargetPoint.Y, pt.Z + _translation1D);
        }

        public Point3D InverseTransform(Point3D pt)
        {
            // Undoes Transform in reverse: remove the translation, apply the inverse rotation,
            // then divide by the scale.
            Point2D source = _helmert2D.Invert() * (new Point2D(pt.X, pt.Y) - _translation2D) / _scale2D;
            return new Point3D(source.X, source.Y, pt.Z - _translation1D);
        }

        /// <summary>
        /// This is set by Create, the only shown caller of the private constructor.
        /// </summary>
        public IEnumerable<Residual> Residuals => _residuals;

        public Matrix3D Rotation => Matrix3D.Rotate(Vector3D.ZAxis, RotZ.Rad);

        public double X => _translation2D.X;

        public double Y => _translation2D.Y;

        public double Z => _translation1D;

        public double Scale => _scale2D;

        public Angle RotX => Angle.Zero;

        public Angle RotY => Angle.Zero;

        public Angle RotZ
        {
            get => _rotz;
            private set => _rotz = value;
        }

        public double MeanErrorRate
        {
            get => _meanErrorRate;
            private set => _meanErrorRate = value;
        }

        public double SigmaX
        {
            get => _sigmaX;
            private set => _sigmaX = value;
        }

        public double SigmaY
        {
            get => _sigmaY;
            private set => _sigmaY = value;
        }

        public double SigmaZ
        {
            get => _sigmaZ;
            private set => _sigmaZ = value;
        }

        public double SigmaScale
        {
            get => _sigmaScale;
            private set => _sigmaScale = value;
        }

        public Angle SigmaRotX => Angle.Zero;

        public Angle SigmaRotY => Angle.Zero;

        public Angle SigmaRotZ
        {
            get => _sigmaRotZ;
            private set => _sigmaRotZ = value;
        }
    }
}
