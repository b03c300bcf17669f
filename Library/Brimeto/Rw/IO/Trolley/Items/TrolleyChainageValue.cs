/*
 * Synchronization item of type ChainageInfo that carries a numeric chainage and its direction at a
 * time stamp and odometer reading. The base duplicate check flags it when a later
 * TrolleyChainageValue holds exactly the same chainage.
 */
namespace Brimeto.Rw.IO.Trolley.Items
{
   using System.Globalization;

   using Core;
   using Trolley.Items.Base;

   public class TrolleyChainageValue : TrolleySynchronizationItemBase
   {
      private readonly Direction mChainageDirection;
      private readonly double mChainage;

      public TrolleyChainageValue(double chainage, long timeStamp, double odometer, Direction chainageDirection)
         : base(TrolleyDataItemType.ChainageInfo, timeStamp, odometer)
      {
         // Unlike the point-number items, any chainage is accepted here, including zero and
         // negative values.
         this.mChainageDirection = chainageDirection;
         this.mChainage = chainage;
      }

      public Direction ChainageDirection
      {
         get { return this.mChainageDirection; }
      }

      public double Chainage
      {
         get { return this.mChainage; }
      }

      /// <inheritdoc />
      public override ITrolleyItem Clone()
      {
         return new TrolleyChainageValue(this.Chainage, this.TimeStamp, this.Odometer, this.ChainageDirection);
      }

      /// <inheritdoc />
      public override bool Equals(ITrolleyItem other)
      {
         // All four values must match, and chainage and odometer use double.Equals, so 10.0 and
         // 10.0000001 count as different.
         if (other is TrolleyChainageValue chainage
            && chainage.TimeStamp == this.TimeStamp
            && chainage.Odometer.Equals(this.Odometer)
            && chainage.Chainage.Equals(this.Chainage))
         {
            return chainage.ChainageDirection == this.ChainageDirection;
         }

         return false;
      }

      public override string ToString()
      {
         return base.ToString() + string.Format(CultureInfo.InvariantCulture, "{0}, {1}", this.Chainage,
                   this.ChainageDirection);
      }
   }
}
