namespace Brimeto.Rw.IO.Trolley.Items.Base
{
   using System;
   using System.Linq;

   /// <summary>
   /// A synchronization item whose IsDuplicate flag is set by MarkDuplicate. The flag must be set
   /// before it is read.
   /// </summary>
   public abstract class TrolleySynchronizationItemBase : TrolleyOdometerItemBase, ITrolleySynchronizationItem
   {
      /// <summary>
      /// The proximity tolerance in meters. A later item closer than this makes this item a
      /// duplicate.
      /// </summary>
      const double toleranceEpsilon = .1; // [m]
      private bool? mDuplicate;

      protected TrolleySynchronizationItemBase(TrolleyDataItemType type, long timeStamp, double odometer)
         : base(type, timeStamp, odometer)
      {
      }

      public bool IsDuplicate
      {
         get
         {
            // Reading the flag before MarkDuplicate has run throws instead of returning a default
            // value.
            if (this.mDuplicate == null)
               throw new InvalidOperationException(Res.TROLLEY_BACKING_FIELD_NOT_INITIALIZED + typeof(TrolleyData).Name +
                  Res.TROLLEY_BACKING_FIELD_NOT_INITIALIZED_SYNC);

            return (bool)this.mDuplicate;
         }

         private set { this.mDuplicate = value; }
      }

      /// <remarks>
      /// This method will set the <see cref="IsDuplicate"/> flag if any of the following applies:
      /// - at least one more recent item lies less than the tolerance ahead of this item's offset
      /// - at least one more recent occurrence of the same point number was found
      /// - at least one more recent occurrence of the same chainage value was found.
      /// </remarks>
      internal void MarkDuplicate(TrolleySynchronizationItemBase[] targetSynchronization)
      {
         // first of all: if there are duplicate markers (because of small distance to the points) the last
         // occurence will remain valid
         this.IsDuplicate = ExcludeItemByPreliminaryMarker(targetSynchronization);

         // then: check if there is an more recent occurrence of the point number or the chainage value
         // (see method remarks for details).
         if (InheritsIdentifyingProperty(this, out string pointNumber))
         {
            // The result is OR-ed with the proximity result, so a proximity hit cannot be cleared
            // by this check.
            IsDuplicate |= CheckForExceedingPointNumberOccurrence(pointNumber, targetSynchronization);
            return; // only one point number per item possible; no need to check further
         }

         // The point-number check returns before this one, so a chainage value is only compared
         // against other chainage values.
         if (InheritsIdentifyingProperty(this, out double chainage))
         {
            IsDuplicate |= CheckForExceedingChainageOccurrence(chainage, targetSynchronization);
            return; // only one chainage per item possible; no need to check further
         }

         // This is reached only by a subclass that has neither a point number nor a chainage
         // value.
         throw new ArgumentOutOfRangeException(Res.TROLLEY_DATAITEM_TYPE_ARGUMENT_NOT_SUPPORTED + this);
      }

      /// <summary>
      /// Returns true if any later item lies less than the tolerance ahead in odometer. The
      /// difference is signed, so every later item at a smaller odometer also counts. For example,
      /// this item at 100.0 m and a later item at 100.05 m or at 90 m both give true. When several
      /// items are close, only the latest one stays valid. Items with an equal time stamp,
      /// including this item itself, are skipped.
      /// </summary>
      private bool ExcludeItemByPreliminaryMarker(TrolleySynchronizationItemBase[] targetSynchronization)
      {
         // loop all occurrences later than this item
         foreach (var item in targetSynchronization.Where(x => x.TimeStamp > this.TimeStamp))
         {
            // check if the item is in close proximity
            if ((item.Odometer - this.Odometer) < toleranceEpsilon)
               return true;
         }

         return false;
      }

      /// <summary>
      /// Returns true if a later item has the same point number. Synchronization points and
      /// chainage point numbers are matched against each other.
      /// </summary>
      private bool CheckForExceedingPointNumberOccurrence(string referenceNumber,
         TrolleySynchronizationItemBase[] targetSynchronization)
      {
         foreach (var item in targetSynchronization.Where(x => x.TimeStamp > this.TimeStamp))
         {
            if (InheritsIdentifyingProperty(item, out string pointNumber))
            {
               if (pointNumber == referenceNumber)
                  return true;

               continue;
            }
         }

         return false;
      }

      /// <summary>
      /// Returns true if a later chainage value has exactly the same chainage. Exact double
      /// equality is used here, with no tolerance.
      /// </summary>
      private bool CheckForExceedingChainageOccurrence(double referenceChainage,
         TrolleySynchronizationItemBase[] targetSynchronization)
      {
         foreach (var item in targetSynchronization.Where(x => x.TimeStamp > this.TimeStamp))
         {
            if (InheritsIdentifyingProperty(item, out double chainage))
            {
               if (chainage.Equals(referenceChainage))
                  return true;

               continue;
            }
         }

         return false;
      }

      /// <summary>
      /// Both TrolleySynchronizationPoint and TrolleyChainagePointNumber provide a point number.
      /// Any other type yields null and false.
      /// </summary>
      private static bool InheritsIdentifyingProperty(TrolleySynchronizationItemBase item, out string pointNumber)
      {
         switch (item)
         {
            case TrolleySynchronizationPoint trolleyPoint:
               pointNumber = trolleyPoint.PointNumber;
               return true;

            case TrolleyChainagePointNumber chainagePoint:
               pointNumber = chainagePoint.PointNumber;
               return true;
         }

         pointNumber = null;
         return false;
      }

      private static bool InheritsIdentifyingProperty(TrolleySynchronizationItemBase item, out double chainage)
      {
         // Only TrolleyChainageValue provides a chainage. The 0 returned otherwise must not be
         // read as a real value.
         if (item is TrolleyChainageValue chainagePoint)
         {
            chainage = chainagePoint.Chainage;
            return true;
         }

         chainage = 0;
         return false;
      }
   }
}
