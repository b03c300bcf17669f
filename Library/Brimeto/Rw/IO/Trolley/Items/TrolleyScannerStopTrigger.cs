/*
 * Marks the scanner stop by time alone; with no odometer it cannot be sorted by distance or used
 * for velocity.
 */
namespace Brimeto.Rw.IO.Trolley.Items
{
   using System.Globalization;

   using Trolley.Items.Base;

   public class TrolleyScannerStopTrigger : TrolleyItemBase
   {
      public TrolleyScannerStopTrigger(long timeStamp)
         : base(TrolleyDataItemType.ScannerStopTrigger, timeStamp)
      {}

      /// <inheritdoc />
      public override ITrolleyItem Clone()
      {
         return new TrolleyScannerStopTrigger(this.TimeStamp);
      }
      
      /// <inheritdoc />
      public override bool Equals(ITrolleyItem other)
      {
         // Equality checks the Type value and the time stamp rather than the concrete class, so
         // any item that reports ScannerStopTrigger at the same time matches.
         return other != null 
            && other.Type == TrolleyDataItemType.ScannerStopTrigger
            && other.TimeStamp == this.TimeStamp;
      }

      public override string ToString()
      {
         double seconds = this.TimeStamp / 1000000.0; // from us to s
         double minutes = seconds / 60;
         
         return string.Format(CultureInfo.InvariantCulture, "Scanner STOP @ [{0} min {1} s]",
            (int)minutes,
            seconds % 60);
      }
   }
}
