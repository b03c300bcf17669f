/*
 * Adds an odometer reading to a time-stamped trolley item, so derived items can be sorted by
 * distance and paired to get a speed.
 */
namespace Brimeto.Rw.IO.Trolley.Items.Base
{
   using System.Globalization;

   public abstract class TrolleyOdometerItemBase : TrolleyItemBase, ITrolleyOdometerItem
   {
      private readonly double mOdometer;

      protected TrolleyOdometerItemBase(TrolleyDataItemType type, long timeStamp, double odometer)
         : base(type, timeStamp)
      {
         this.mOdometer = odometer;
      }

      public double Odometer
      {
         get { return this.mOdometer; }
      }

      public double ComputeVelocity(ITrolleyOdometerItem other)
      {
         // The difference is signed, so the result is negative when other is later or further
         // along than this item.
         long deltaTime = this.TimeStamp - other.TimeStamp;
         if (deltaTime == 0)
            return 0;

         // For example, 3 m over 1,500,000 time-stamp units gives dT = 1.5 s and a velocity of 2
         // m/s.
         double dT = deltaTime / 1e6;
         return (this.Odometer - other.Odometer) / dT;
      }

      /// <inheritdoc />
      public override string ToString()
      {
         // For example, a time stamp of 125,500,000 prints as "2 min 5.5 s".
         double seconds = this.TimeStamp / 1000000.0; // from us to s
         double minutes = seconds / 60;
         
         return string.Format(
            CultureInfo.InvariantCulture,
            "{0} min {1} s, {2} m, {3}",
            (int)minutes,
            seconds % 60, 
            this.Odometer, 
            this.Type);
      }
   }
}
