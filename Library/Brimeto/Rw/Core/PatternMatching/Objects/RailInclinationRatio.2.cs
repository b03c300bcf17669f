/*
 * Rail inclination as a ratio of one to twenty or one to forty, or None.
 */
namespace Brimeto.Rw.Core.PatternMatching.Objects
{
   public enum RailInclinationRatio
   {
      None = 0,
      OneToTwenty = 1,
      OneToFourty = 2,
   }
}
