/*
 * Placement state of a wagon; NotProcessed and NotStable share value 0 with NotPlaced, so all
 * three compare equal and Enum.ToString may return any of those names.
 */
namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Composition.Model
{
   public enum WagonStatus
   {
      NotPlaced = 0,
      OnTrack = 1,
      Extrapolated = 2,
      NotProcessed = NotPlaced,
      NotStable = NotPlaced,
   }
}
