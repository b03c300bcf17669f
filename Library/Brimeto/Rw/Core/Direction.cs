/*
 * Direction of travel along chainage; Forwards is an alias of Ascending (1).
 */
namespace Brimeto.Rw.Core
{
   public enum Direction
   {
      Unknown = 0,
      Ascending = 1,
      Descending = 2,
      Forwards = Ascending,
      NotSet = 3,
   }
}
