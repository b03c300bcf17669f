/*
 * Orders odometer items by ascending odometer, so 2.5 comes before 3.0; equal readings return 0.
 */
namespace Brimeto.Rw.IO.Trolley.Sorting
{
   using System.Collections.Generic;

   public class TrolleyItemComparerByOdometer : IComparer<ITrolleyOdometerItem>
   {
      public int Compare(ITrolleyOdometerItem x, ITrolleyOdometerItem y)
      {
         if (x.Odometer > y.Odometer)
            return 1;
         if (x.Odometer < y.Odometer)
            return -1;

         return 0; // x == y
      }
   }
}
