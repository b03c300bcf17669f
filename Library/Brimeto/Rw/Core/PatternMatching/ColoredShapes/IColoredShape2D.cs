/*
 * Finds the closest shape point matching a reflection intensity, reporting weight and
 * correspondence as outputs.
 */
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.PatternMatching.ColoredShapes
{
   public interface IColoredShape2D
   {
      Point2D GetClosestPointOfMatchingIntensity(Point2D p, ushort reflection, out double weight, out double correspondence);
   }
}
