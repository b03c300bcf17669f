/*
 * Fits a seven-parameter transformation for a station setup from the backsights that are enabled,
 * have observations and include height. All three methods apply this same filter, so the set
 * CanTransform counts is the set Calculate fits and EvaluateQuality scores.
 */
namespace Brimeto.Rw.StationSetup.Transformations.Helmert7P
{
	using System;
	using System.Linq;
    using Brimeto.Rw.Core.VectorMath;
    using Core.Regression.RigidBody;

    [DefaultDimension(DimensionsForPoint.Height)]
    [UsableDimensions(DimensionsForPoint.Height)]
    public class Helmert7PTransformation : ITransformation
    {
        /// <summary>
        /// Three backsights is the minimum: each gives three coordinate equations, nine in all,
        /// against seven unknowns.
        /// </summary>
        public bool CanTransform(StationSetup StationSetup, object[] Parameters)
        {
	        return StationSetup.Backsights.Where(x => x.Enabled)
				        .Where(x => x.Observations.Any())
				        .Where(x => x.Dimensions.HasFlag(DimensionsForPoint.Height)).Count() >= 3;
        }

		public ITransformationParameters Calculate(StationSetup StationSetup, object[] Parameters)
		{
			if (!CanTransform(StationSetup, Parameters))
			{
				throw new TransformationException();
			}

			try
			{
				return Helmert7PTransformationParameters.Create(StationSetup.Backsights.Where(x => x.Enabled)
																							.Where(x => x.Observations.Any())
																							.Where(x => x.Dimensions.HasFlag(DimensionsForPoint.Height))
																							.ToArray());
			}
			catch (Exception e)
			{
				// Any failure inside Create reaches callers only as a TransformationException
				// wrapping the original exception.
				throw new TransformationException(e);
			}
		}

		/// <summary>
		/// Scores only the reference points of the filtered backsights and, unlike Calculate, does
		/// not check the three-point minimum first.
		/// </summary>
		public double EvaluateQuality(StationSetup StationSetup, object[] Parameters)
        {
			return RigidBodyRegression.EvaluateQuality(
				StationSetup.Backsights.Where(x => x.Enabled && x.Observations.Any() && x.Dimensions.HasFlag(DimensionsForPoint.Height))
										.Select(x => x.ReferencePoint)
										.ToArray());
        }
	}
}
