/*
 * Synchronization item that ties a named point to a time stamp and odometer reading. The base
 * duplicate check flags it when a later item, either another synchronization point or a chainage
 * point number, has the same point number.
 */
namespace Brimeto.Rw.IO.Trolley.Items
{
   using System;
   using System.Globalization;

   using Trolley.Items.Base;

   public class TrolleySynchronizationPoint : TrolleySynchronizationItemBase
   {
      private readonly string mPointNumber;

      public TrolleySynchronizationPoint(string pointNumber, long timeStamp, double odometer)
         : base(TrolleyDataItemType.SynchronizationPoint, timeStamp, odometer)
      {
         // Null and empty point numbers throw ArgumentException, so every instance has a non-empty
         // PointNumber.
         if (string.IsNullOrEmpty(pointNumber))
            throw new ArgumentException(Res.TROLLEY_POINTNUMBER_INVALID_ARGUMENT);

         this.mPointNumber = pointNumber;
      }

      public string PointNumber
      {
         get { return this.mPointNumber; }
      }

      /// <inheritdoc />
      public override ITrolleyItem Clone()
      {
         return new TrolleySynchronizationPoint(this.PointNumber, this.TimeStamp, this.Odometer);
      }

      /// <inheritdoc />
      public override bool Equals(ITrolleyItem other)
      {
         if (other is TrolleySynchronizationPoint point
            && point.TimeStamp == this.TimeStamp
            && point.Odometer.Equals(this.Odometer))
         {
            // Point numbers are compared as ordinal strings, so "P1" and "p1" are different.
            return point.PointNumber == this.PointNumber;
         }

         return false;
      }

      public override string ToString()
      {
         // The point number comes straight after the item type that ends the base text.
         return base.ToString() + string.Format(CultureInfo.InvariantCulture, "{0}", this.PointNumber);
      }
   }
}
