/*
 * Orders any trolley item by ascending time stamp, including items that have no odometer; equal
 * time stamps return 0.
 */
namespace Brimeto.Rw.IO.Trolley.Sorting
{
   using System.Collections.Generic;

   public class TrolleyItemComparerByTime : IComparer<ITrolleyItem>
   {
      /// <inheritdoc/>
      public int Compare(ITrolleyItem x, ITrolleyItem y)
      {
         if (x.TimeStamp > y.TimeStamp)
            return 1;
         if (x.TimeStamp < y.TimeStamp)
            return -1;

         return 0; // x == y
      }
   }
}
