/*
 * Which part of a rail is visible; Left is 0, the default.
 */
namespace Brimeto.Rw.Core.PatternMatching.Objects
{
   public enum VisibleRailPart
   {
      Left = 0,
      Right = 1,
      Inside = 2,
      Complete = 3,
   }
}
