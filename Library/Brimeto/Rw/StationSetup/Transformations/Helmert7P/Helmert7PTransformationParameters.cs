/*
 * Estimates a similarity transform (three translations, one scale, three rotations) from pairs of
 * measured and reference points, and reports its accuracy. Create weights each pair by distance,
 * solves for rotation, scale and translation through RigidBodyRegression, and then fills in the
 * residuals and the standard deviations from a linearised Jacobian. After Create returns, the
 * instance maps points both ways and its values no longer change.
 */
namespace Brimeto.Rw.StationSetup.Transformations.Helmert7P
{
	using System;
	using System.Collections.Generic;

	using Brimeto.Rw.Core.VectorMath;
    using Core.Regression.RigidBody;
    using Core.Units;

    public class Helmert7PTransformationParameters : ITransformationParameters
    {
        private readonly Matrix3D	rotation;
        private readonly Vector3D	translation;
        private readonly double		scale;
        /// <summary>
        /// Assigned only in Create, which is the only caller of the private constructor, so an
        /// instance never exposes it unset.
        /// </summary>
        private List<Residual>		residuals;
        private Angle				rotX;
        private Angle				rotY;
        private Angle				rotZ;
        /// <summary>
        /// Square root of the plain sum of squared 3D residuals over all points, not divided by the
        /// point count.
        /// </summary>
        private double				meanErrorRate;
        private double				sigmaX;
        private double				sigmaY;
        private double				sigmaZ;
        private double				sigmaScale;
        private Angle				sigmaRotX;
        private Angle				sigmaRotY;
        private Angle				sigmaRotZ;

        public static Helmert7PTransformationParameters Create(IList<Backsight> backsights)
        {
            var bulletPoints = new List<RigidBodyRotationPointDoublet>();
	        foreach (var bs in backsights)
	        {
		        var targetPoint   = bs.ReferencePoint;
		        var measuredPoint = bs.MeasuredPoint;

		        // Weight rises with the measured point's distance from the origin: at 5 units,
		        // 1/(1+25/25)=0.5; at 50 units, 1/(1+25/2500)≈0.990. A point at the origin gives
		        // 25/0 = infinity, and so a weight of 0.
		        var distanceWeight = 1.0 / (1.0 + 25.0 / (measuredPoint.X * measuredPoint.X + measuredPoint.Y * measuredPoint.Y + measuredPoint.Z * measuredPoint.Z));
		        bulletPoints.Add(new RigidBodyRotationPointDoublet(distanceWeight, measuredPoint, targetPoint));
	        }

	        // Called on the same list that is then passed to the fit, so any weight change it
	        // makes feeds into the solution.
	        RigidBodyRegression.AdjustWeightWithInnerGeometry(bulletPoints);

	        // -----------------------------------------------------------
	        // get weighted transformation
	        // -----------------------------------------------------------
	        RigidBodyRegression.GetTransformation3D(
		        bulletPoints.ToArray(),
		        out var rotation,
		        out var scale,
		        out var translation);

	        // -----------------------------------------------------------
	        // convert to helmert 7P
	        // -----------------------------------------------------------
	        var transformationParameters = new Helmert7PTransformationParameters(rotation, scale, translation);

	        // -----------------------------------------------------------
	        // calculate residuals and ratio
	        // -----------------------------------------------------------
	        var sumOfSquaredWeightedErrors = 0.0;
	        var vTpV = 0.0;
	        var jacobi = new List<double[]>();
	        transformationParameters.residuals = new List<Residual>();
	        // Transforming the origin gives s·R·0 + t, which is just the translation; it is passed
	        // to each Residual as a common reference.
	        var p = transformationParameters.Transform(new Point3D(0, 0, 0));
	        foreach (var bs in backsights)
	        {
		        var targetPoint = transformationParameters.Transform(bs.MeasuredPoint);
		        transformationParameters.residuals.Add(new Residual(bs, targetPoint, p));
	        }

	        foreach (var point in bulletPoints)
	        {
		        // calculate transformed point
		        var transformedPoint = transformationParameters.Transform(point.SourcePoint);

		        // get residuals
		        var diff = new Vector3D(transformedPoint, point.TargetPoint);

		        // sum up squared errors
		        sumOfSquaredWeightedErrors += diff.X * diff.X + diff.Y * diff.Y + diff.Z * diff.Z;
				// Three rows per point, one per coordinate, in the column order tx, ty, tz, scale,
				// rotX, rotY, rotZ. The rotation columns are small-angle derivatives, so the x row
				// gets 0, Z and -Y.
				var measuredPoint = point.SourcePoint;
				jacobi.Add(new[] { 1.0, 0.0, 0.0, measuredPoint.X,  0, measuredPoint.Z, -measuredPoint.Y});
				jacobi.Add(new[] { 0.0, 1.0, 0.0, measuredPoint.Y, -measuredPoint.Z,  0, measuredPoint.X });
				jacobi.Add(new[] { 0.0, 0.0, 1.0, measuredPoint.Z,  measuredPoint.Y, -measuredPoint.X, 0 });
	        }

	        // jacobi erstellen
	        var J = new Matrix(jacobi.ToArray());
	        // J is 3n×7, so JᵀJ is 7×7; the diagonal of its inverse, scaled by the variance
	        // factor, gives each parameter's variance.
	        var tJ = J.Transpose() * J;
			var cov = tJ.Invert();


			// Taken before the division below, so it reflects the total residual size rather than
			// a per-degree-of-freedom value.
			transformationParameters.MeanErrorRate = Math.Sqrt(sumOfSquaredWeightedErrors);
	        // Redundancy is 3n - 7 equations minus unknowns: 2 for 3 backsights, 5 for 4. With 2
	        // backsights it would be -1, and the sigmas below would be NaN.
	        sumOfSquaredWeightedErrors /= 3*backsights.Count - 7;
            vTpV = sumOfSquaredWeightedErrors;

	        // Each sigma is sqrt(s0² · q_ii), with the index following the Jacobian column order;
	        // indices 4 to 6 are rotations in radians.
	        transformationParameters.SigmaX = Math.Sqrt(vTpV * cov[0, 0]);
			transformationParameters.SigmaY = Math.Sqrt(vTpV * cov[1, 1]);
			transformationParameters.SigmaZ = Math.Sqrt(vTpV * cov[2, 2]);
	        transformationParameters.SigmaScale = Math.Sqrt(vTpV * cov[3, 3]);
	        transformationParameters.SigmaRotX = Angle.FromRad(Math.Sqrt(vTpV * cov[4, 4]));
	        transformationParameters.SigmaRotY = Angle.FromRad(Math.Sqrt(vTpV * cov[5, 5]));
	        transformationParameters.SigmaRotZ = Angle.FromRad(Math.Sqrt(vTpV * cov[6, 6]));

	        return transformationParameters;
        }

		private Helmert7PTransformationParameters(Matrix3D Rotation, double Scale, Vector3D Translation)
        {
            this.rotation = Rotation;
            scale = Scale;
            translation = Translation;

            // Euler angles are taken once in ZYX order, and elements 0, 1 and 2 are stored as
            // RotX, RotY and RotZ.
            var euler = Rotation.EulerAnglesFromRotationZyx();
            RotX = Angle.FromRad(euler[0]);
            RotY = Angle.FromRad(euler[1]);
            RotZ = Angle.FromRad(euler[2]);
        }

		public Point3D Transform(Point3D Pt)
		{
			// Applies s·R·p + t; Create relies on this both for the residuals and for the error
			// sum.
			return scale * this.rotation * Pt + this.translation;
		}

		public Point3D InverseTransform(Point3D Pt)
		{
			// The rotation is orthonormal, so its transpose undoes it: p = R^T·(target - t) / s.
			return (1 / scale) * this.rotation.Transpose() * (Pt - this.translation);
		}

        public IEnumerable<Residual> Residuals => residuals;

        /// <summary>
        /// The rotation matrix of the position model.
        /// </summary>
        public Matrix3D Rotation => rotation;

		/// <summary>
		/// Retruns the X value of the translation vector
		/// </summary>
		public double X => translation.X;

		/// <summary>
		/// Retruns the Y value of the translation vector
		/// </summary>
		public double Y => translation.Y;

		/// <summary>
		/// Retruns the Z value of the translation vector
		/// </summary>
		public double Z => translation.Z;

		public double Scale => this.scale;

        /// <summary>
        /// Setters are private and are called only from the constructor and Create, so every
        /// reported value is fixed once Create returns.
        /// </summary>
        public Angle RotX
        {
            get => this.rotX;
            private set => this.rotX = value;
        }

        public Angle RotY
        {
            get => this.rotY;
            private set => this.rotY = value;
        }

        public Angle RotZ
        {
            get => this.rotZ;
            private set => this.rotZ = value;
        }

        public double MeanErrorRate
        {
            get => this.meanErrorRate;
            private set => this.meanErrorRate = value;
        }

        public double SigmaX
        {
            get => this.sigmaX;
            private set => this.sigmaX = value;
        }

        public double SigmaY
        {
            get => this.sigmaY;
            private set => this.sigmaY = value;
        }

        public double SigmaZ
        {
            get => this.sigmaZ;
            private set => this.sigmaZ = value;
        }

        public double SigmaScale
        {
            get => this.sigmaScale;
            private set => this.sigmaScale = value;
        }

        public Angle SigmaRotX
        {
            get => this.sigmaRotX;
            private set => this.sigmaRotX = value;
        }

        public Angle SigmaRotY
        {
            get => this.sigmaRotY;
            private set => this.sigmaRotY = value;
        }

        public Angle SigmaRotZ
        {
            get => this.sigmaRotZ;
            private set => this.sigmaRotZ = value;
        }
    }
}
