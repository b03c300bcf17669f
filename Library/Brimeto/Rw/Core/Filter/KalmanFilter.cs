/*
 * Runs a linear Kalman filter whose state is the current estimate and its covariance, changed only
 * by Propagate and Estimate. Propagate predicts the next state from the propagation matrix and the
 * process parameters, and grows the covariance by the process noise. Estimate folds in one
 * measurement with its noise covariance and shrinks the covariance. A caller alternates the two
 * calls. Subclasses supply the model matrices through the constructor or the protected setters.
 */
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Filter
{
	public abstract class KalmanFilter
	{
		private Matrix processNoise;

		private Matrix propagation;

		private Matrix parameterTransform;

		private Matrix measurementTransform;

		private Vector processParameters;

		private Vector currentEstimate;

		private Matrix covarianceMatrix;

		public Matrix ProcessNoise
		{
			get
			{
				return processNoise;
			}
			protected set
			{
				processNoise = value;
			}
		}

		public Matrix Propagation
		{
			get
			{
				return propagation;
			}
			protected set
			{
				propagation = value;
			}
		}

		public Matrix ParameterTransform
		{
			get
			{
				return parameterTransform;
			}
			protected set
			{
				parameterTransform = value;
			}
		}

		public Matrix MeasurementTransform
		{
			get
			{
				return measurementTransform;
			}
			protected set
			{
				measurementTransform = value;
			}
		}

		public Vector ProcessParameters
		{
			get
			{
				return processParameters;
			}
			protected set
			{
				processParameters = value;
			}
		}

		public Vector CurrentEstimate
		{
			get
			{
				return currentEstimate;
			}
			protected set
			{
				currentEstimate = value;
			}
		}

		public Matrix CovarianceMatrix
		{
			get
			{
				return covarianceMatrix;
			}
			protected set
			{
				covarianceMatrix = value;
			}
		}

		protected KalmanFilter(Matrix propagation, Matrix parameterTransform, Matrix measurementTransform, Vector processParameters, Vector startEstimate, Matrix startCovariances, Matrix processNoise)
		{
			Propagation = propagation;
			ParameterTransform = parameterTransform;
			MeasurementTransform = measurementTransform;
			ProcessParameters = processParameters;
			ProcessNoise = processNoise;
			CurrentEstimate = startEstimate;
			CovarianceMatrix = startCovariances;
		}

		/// <summary>
		/// Update is an empty hook for subclasses; neither Estimate nor Propagate calls it.
		/// </summary>
		public virtual void Update()
		{
		}

		public void Estimate(Vector measurement, Matrix measurementNoise)
		{
			// S = H·P·Hᵀ + R is the innovation covariance; the gain is K = P·Hᵀ·S⁻¹. Both use the
			// covariance from before this measurement, so they must be computed before
			// CovarianceMatrix is replaced below.
			Matrix innovationCovariance = MeasurementTransform * CovarianceMatrix * MeasurementTransform.Transpose() + measurementNoise;
			Matrix gain = CovarianceMatrix * MeasurementTransform.Transpose() * innovationCovariance.Invert();
			// The estimate moves by the gain times the residual between the measurement and the
			// predicted measurement H·x.
			CurrentEstimate += gain * (measurement - MeasurementTransform * CurrentEstimate);
			// P becomes (I - K·H)·P, with the identity sized from P itself.
			CovarianceMatrix = (Matrix.Identity(CovarianceMatrix.Lines, CovarianceMatrix.Columns) - gain * MeasurementTransform) * CovarianceMatrix;
		}

		public void Propagate()
		{
			// x becomes F·x + G·u. The covariance becomes F·P·Fᵀ + G·Q·Gᵀ: ProcessNoise lives in
			// parameter space and is mapped into state space by ParameterTransform, just as the
			// process parameters are.
			CurrentEstimate = Propagation * CurrentEstimate + ParameterTransform * ProcessParameters;
			CovarianceMatrix = Propagation * CovarianceMatrix * Propagation.Transpose() + ParameterTransform * ProcessNoise * ParameterTransform.Transpose();
		}
	}
}
