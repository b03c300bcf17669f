/*
 * Closes a region of interest at a time stamp and odometer reading and carries no other data.
 * RegionOfInterestSpan uses its time stamp as the end of the interval.
 */
namespace Brimeto.Rw.IO.Trolley.Items
{
   using System.Globalization;

   using Trolley.Items.Base;

   public class TrolleyRegionOfInterestEndTrigger : TrolleyOdometerItemBase
   {
      public TrolleyRegionOfInterestEndTrigger(long timeStamp, double odometer)
         : base(TrolleyDataItemType.RegionOfInterestEnd, timeStamp, odometer)
      {
      }

      /// <inheritdoc />
      public override ITrolleyItem Clone()
      {
         return new TrolleyRegionOfInterestEndTrigger(this.TimeStamp, this.Odometer);
      }

      /// <inheritdoc />
      public override bool Equals(ITrolleyItem other)
      {
         // It equals only another end trigger with the same time stamp and exactly the same
         // odometer.
         return other is TrolleyRegionOfInterestEndTrigger roiEnd 
            && roiEnd.TimeStamp == this.TimeStamp 
            && roiEnd.Odometer.Equals(this.Odometer);
      }

      /// <inheritdoc />
      public override string ToString()
      {
         // Only the time is printed; for example, 30,000,000 gives "ROI END @ [0 min 30 s]".
         double seconds = this.TimeStamp  / 1000000.0; // from us to s
         double minutes = seconds / 60;
         
         return string.Format(
            NumberFormatInfo.InvariantInfo,
            "ROI END @ [{0} min {1} s]",
            (int)minutes,
            seconds % 60);
      }
   }
}
