/*
 * Interpolating function over MinX to MaxX, returning Dim values or a single value per x.
 */
namespace Brimeto.Rw.Core.Interpolation.Functions
{
   public interface IInterpolation
   {
      int NumDataPoints { get; }
      int Dim { get; }
      double MinX { get; }
      double MaxX { get; }

      double[] Evaluate(double x);
      double EvaluateSingle(double x);
   }
}
