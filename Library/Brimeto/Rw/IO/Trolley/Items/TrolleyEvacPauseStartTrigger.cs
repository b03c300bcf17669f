/*
 * Marks the start of a pause by Id at a time stamp and odometer reading. It has no offset, unlike
 * the pause end trigger.
 */
namespace Brimeto.Rw.IO.Trolley.Items
{
   using System.Globalization;

   using Trolley.Items.Base;

   public class TrolleyEvacPauseStartTrigger : TrolleyOdometerItemBase
   {
      private readonly int mId;

      public TrolleyEvacPauseStartTrigger(int id, long timeStamp, double odometer)
         : base(TrolleyDataItemType.EvacPauseBegin, timeStamp, odometer)
      {
         this.mId = id;
      }

      public int Id
      {
         get { return this.mId; }
      }

      /// <inheritdoc />
      public override ITrolleyItem Clone()
      {
         return new TrolleyEvacPauseStartTrigger(this.Id, this.TimeStamp, this.Odometer);
      }

      /// <inheritdoc />
      public override bool Equals(ITrolleyItem other)
      {
         // The type test rejects null and every other item kind; after it, Id and time stamp must
         // match and the odometer must be exactly equal.
         if (other is TrolleyEvacPauseStartTrigger pauseBegin
            && (pauseBegin.Id == this.Id && pauseBegin.TimeStamp == this.TimeStamp))
         {
            return pauseBegin.Odometer.Equals(this.Odometer);
         }

         return false;
      }

      /// <inheritdoc />
      public override string ToString()
      {
         // Only the time is printed; for example, 61,000,000 gives "Pause Start @ [1 min 1 s]".
         double seconds = this.TimeStamp / 1000000.0; // from us to s
         double minutes = seconds / 60; 
         
         return string.Format(
            CultureInfo.InvariantCulture,
            "Pause Start @ [{0} min {1} s]",
            (int)minutes,
            seconds % 60);
      }
   }
}
