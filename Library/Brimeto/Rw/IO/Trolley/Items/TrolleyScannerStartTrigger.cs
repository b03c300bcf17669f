/*
 * Marks the scanner start by time alone; with no odometer it cannot be sorted by distance or used
 * for velocity.
 */
namespace Brimeto.Rw.IO.Trolley.Items
{
   using System.Globalization;

   using Trolley.Items.Base;

   public class TrolleyScannerStartTrigger : TrolleyItemBase
   {
      public TrolleyScannerStartTrigger(long timeStamp)
         : base(TrolleyDataItemType.ScannerStartTrigger, timeStamp)
      {}

      /// <inheritdoc />
      public override ITrolleyItem Clone()
      {
         return new TrolleyScannerStartTrigger(this.TimeStamp);
      }

      /// <inheritdoc />
      public override bool Equals(ITrolleyItem other)
      {
         // Equality checks the Type value and the time stamp rather than the concrete class, so
         // any item that reports ScannerStartTrigger at the same time matches.
         return other != null 
            && other.Type == TrolleyDataItemType.ScannerStartTrigger
            && other.TimeStamp == this.TimeStamp;
      }

      public override string ToString()
      {
         double seconds = this.TimeStamp / 1000000.0; // from us to s
         double minutes = seconds / 60;
         
         return string.Format(CultureInfo.InvariantCulture, "Scanner START @ [{0} min {1} s]",
            (int)minutes,
            seconds % 60);
      }
   }
}
