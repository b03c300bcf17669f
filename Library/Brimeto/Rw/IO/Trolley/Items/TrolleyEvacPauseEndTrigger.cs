/*
 * Marks the end of a pause at a time stamp and odometer reading, and carries an Id and an offset.
 * It gets odometer sorting and velocity from its base but takes no part in the synchronization
 * duplicate check.
 */
namespace Brimeto.Rw.IO.Trolley.Items
{
   using System.Globalization;

   using Trolley.Items.Base;

   public class TrolleyEvacPauseEndTrigger : TrolleyOdometerItemBase
   {
      private readonly int mId;
      private readonly double mOffset;

      public TrolleyEvacPauseEndTrigger(int id, long timeStamp, double odometer, double offset)
         : base(TrolleyDataItemType.EvacPauseEnd, timeStamp, odometer)
      {
         this.mId = id;
         this.mOffset = offset;
      }

      public int Id
      {
         get { return this.mId; }
      }

      public double Offset
      {
         get { return this.mOffset; }
      }

      /// <inheritdoc />
      public override ITrolleyItem Clone()
      {
         return new TrolleyEvacPauseEndTrigger(this.Id, this.TimeStamp, this.Odometer, this.Offset);
      }

      /// <inheritdoc />
      public override bool Equals(ITrolleyItem other)
      {
         // Id, time stamp, odometer and offset must all match; the doubles are compared exactly,
         // with no tolerance.
         if (other is TrolleyEvacPauseEndTrigger pauseEnd
            && pauseEnd.Id == this.Id
            && pauseEnd.TimeStamp == this.TimeStamp
            && pauseEnd.Odometer.Equals(this.Odometer))
         {
            return pauseEnd.Offset.Equals(this.Offset);
         }

         return false;
      }

      /// <inheritdoc />
      public override string ToString()
      {
         // Only the time is printed, and Id, offset and odometer are left out: 125,500,000 gives
         // "Pause End @ [2 min 5.5 s]".
         double seconds = this.TimeStamp / 1000000.0; // from us to s
         double minutes = seconds / 60; 
         
         return string.Format(
            CultureInfo.InvariantCulture,
            "Pause End @ [{0} min {1} s]",
            (int)minutes,
            seconds % 60);
      }
   }
}
