/*
 * Opens a region of interest at a time stamp and odometer reading and records the angle range, as
 * a minimum and a maximum Angle. A TrolleyRegionOfInterestEndTrigger closes the region, and
 * RegionOfInterestSpan turns the two time stamps into an interval.
 */
namespace Brimeto.Rw.IO.Trolley.Items
{
   using System.Globalization;

   using Core.Units;
   using Trolley.Items.Base;

   public class TrolleyRegionOfInterestBeginTrigger : TrolleyOdometerItemBase
   {
      private readonly Angle mAngleMin;
      private readonly Angle mAngleMax;

      public TrolleyRegionOfInterestBeginTrigger(long timeStamp, double odometer, Angle angleMin, Angle angleMax)
         : base(TrolleyDataItemType.RegionOfInterestBegin, timeStamp, odometer)
      {
         this.mAngleMin = angleMin;
         this.mAngleMax = angleMax;
      }

      public Angle AngleMin
      {
         get { return this.mAngleMin; }
      }

      public Angle AngleMax
      {
         get { return this.mAngleMax; }
      }

      /// <inheritdoc />
      public override ITrolleyItem Clone()
      {
         return new TrolleyRegionOfInterestBeginTrigger(
            this.TimeStamp,
            this.Odometer,
            this.AngleMin,
            this.AngleMax);
      }

      /// <inheritdoc />
      public override bool Equals(ITrolleyItem other)
      {
         // Both angles are compared with Angle.Equals, together with the exact time stamp and
         // odometer.
         if (other is TrolleyRegionOfInterestBeginTrigger roiBegin
            && roiBegin.TimeStamp == this.TimeStamp
            && roiBegin.Odometer.Equals(this.Odometer)
            && roiBegin.AngleMin.Equals(this.AngleMin))
         {
            return roiBegin.AngleMax.Equals(this.AngleMax);
         }

         return false;
      }

      /// <inheritdoc />
      public override string ToString()
      {
         // The angles print in degrees with format F, two decimals under the invariant culture:
         // 125,500,000 with 10 and 20 degrees gives "ROI Begin @ [2 min 5.5 s] - MinAngle: 10.00
         // deg, MaxAngle: 20.00 deg".
         double seconds = this.TimeStamp / 1000000.0; // from us to s
         double minutes = seconds / 60;
         
         return string.Format(
            NumberFormatInfo.InvariantInfo,
            "ROI Begin @ [{0} min {1} s] - MinAngle: {2:F} deg, MaxAngle: {3:F} deg",
            (int)minutes,
            seconds % 60,
            this.AngleMin.Deg,
            this.AngleMax.Deg);
      }
   }
}
