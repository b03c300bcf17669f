/*
 * Synchronization item of type ChainageInfo that ties a time stamp and odometer reading to a named
 * point and a chainage direction. The duplicate check in TrolleySynchronizationItemBase compares
 * its point number with the point numbers of later items of this type and of
 * TrolleySynchronizationPoint.
 */
namespace Brimeto.Rw.IO.Trolley.Items
{
   using System;
   using System.Globalization;

   using Core;
   using Trolley.Items.Base;

   public class TrolleyChainagePointNumber : TrolleySynchronizationItemBase
   {
      private readonly string mPointNumber;
      private readonly Direction mChainageDirection;

      public TrolleyChainagePointNumber(string pointNumber, long timeStamp, double odometer,
         Direction chainageDirection)
         : base(TrolleyDataItemType.ChainageInfo, timeStamp, odometer)
      {
         // Null and empty point numbers are rejected here, so PointNumber always holds text to
         // compare.
         if (string.IsNullOrEmpty(pointNumber))
            throw new ArgumentException(Res.TROLLEY_POINTNUMBER_INVALID_ARGUMENT);

         this.mPointNumber = pointNumber;
         this.mChainageDirection = chainageDirection;
      }

      public string PointNumber
      {
         get { return this.mPointNumber; }
      }

      public Direction ChainageDirection
      {
         get { return this.mChainageDirection; }
      }

      /// <inheritdoc />
      public override ITrolleyItem Clone()
      {
         return new TrolleyChainagePointNumber(this.PointNumber, this.TimeStamp, this.Odometer,
            this.ChainageDirection);
      }

      /// <inheritdoc />
      public override bool Equals(ITrolleyItem other)
      {
         // Equality needs the same concrete type, the same time stamp, point number and direction,
         // and an exactly equal odometer, with no tolerance.
         if (other is TrolleyChainagePointNumber point
            && point.TimeStamp == this.TimeStamp
            && point.Odometer.Equals(this.Odometer)
            && point.PointNumber == this.PointNumber)
         {
            return point.ChainageDirection == this.ChainageDirection;
         }

         return false;
      }

      public override string ToString()
      {
         // The point number and direction are appended straight after the item type that ends the
         // base text, with no separator between them.
         return base.ToString() + string.Format(CultureInfo.InvariantCulture, "{0}, {1}", this.PointNumber,
                   this.ChainageDirection);
      }
   }
}
