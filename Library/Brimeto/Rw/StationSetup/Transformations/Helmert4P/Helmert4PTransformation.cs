/*
 * Checks whether a station's backsights allow a four-parameter Helmert setup and, if so, hands the
 * enabled, observed backsights to Helmert4PTransformationParameters.Create. Calculate repeats that
 * check first and reads optional height-averaging settings from Parameters. EvaluateQuality
 * reports the check as 1 or 0.
 */
using System.Linq;
using Brimeto.Rw.Core.Regression.RigidBody;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.StationSetup.Transformations.Helmert4P
{
    [DefaultDimension(DimensionsForPoint.AllComponents)]
    [UsableDimensions(DimensionsForPoint.AllComponents | DimensionsForPoint.Horizontal | DimensionsForPoint.LevelHeight)]
    public class Helmert4PTransformation : ITransformation
    {
        /// <summary>
        /// A backsight counts when it is enabled, has an observation, and its flags include
        /// Horizontal or AllComponents. At least two are needed because each point gives two
        /// equations for the four horizontal unknowns.
        /// </summary>
        public bool CanTransform(Brimeto.Rw.StationSetup.StationSetup StationSetup, object[] Parameters)
        {
            return StationSetup.Backsights.Where(b => b.Enabled).Where(b => b.Observations.Any()).Where(b => b.Dimensions.HasFlag(DimensionsForPoint.Horizontal) || b.Dimensions.HasFlag(DimensionsForPoint.AllComponents)).Count() >= 2;
        }

        public ITransformationParameters Calculate(Brimeto.Rw.StationSetup.StationSetup StationSetup, object[] Parameters)
        {
            if (!CanTransform(StationSetup, Parameters)) throw new TransformationException();

            try
            {
                // NaN and -10 mark a setting as not supplied. Parameters[0] counts only as a boxed
                // double, and Parameters[1] only as a boxed int.
                double minrange = double.NaN;
                int zpower = -10;
                if (Parameters != null)
                {
                    if (Parameters.Any())
                    {
                        if (Parameters[0] is double) minrange = (double)Parameters[0];
                        if (Parameters.Length > 1 && Parameters[1] is int) zpower = (int)Parameters[1];
                    }
                }

                // Custom settings are used only when both are given; if either is missing, or
                // zpower is passed as -10, Create falls back to 30.0 and 2. Height-only backsights
                // are passed along as well.
                if (zpower != -10 && !double.IsNaN(minrange)) return Helmert4PTransformationParameters.Create(StationSetup.Backsights.Where(b => b.Enabled).Where(b => b.Observations.Any()).ToArray(), minrange, zpower);

                return Helmert4PTransformationParameters.Create(StationSetup.Backsights.Where(b => b.Enabled).Where(b => b.Observations.Any()).ToArray());
            }
            catch (System.Exception ex)
            {
                // Failures inside Create reach callers only as TransformationException; the check
                // above throws outside the try.
                throw new TransformationException(ex);
            }
        }

        public double EvaluateQuality(Brimeto.Rw.StationSetup.StationSetup StationSetup, object[] Parameters)
        {
            return CanTransform(StationSetup, Parameters) ? 1 : 0;
        }
    }
}
