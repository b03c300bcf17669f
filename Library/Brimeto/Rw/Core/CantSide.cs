/*
 * Names which rails carry cant; Both (3) equals Left|Right numerically, though the enum is not
 * marked as flags.
 */
namespace Brimeto.Rw.Core
{
   public enum CantSide
   {
      None = 0,
      Left = 1,
      Right = 2,
      Both = 3,
   }
}
