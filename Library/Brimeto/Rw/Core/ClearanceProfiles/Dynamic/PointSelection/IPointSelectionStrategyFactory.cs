/*
 * Factory that returns a point selection strategy for an integer index.
 */
namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection
{
   public interface IPointSelectionStrategyFactory
   {
      IPointSelectionStrategy Create(int index);
   }
}
