using Brimeto.Rw.Core.Intervals;
using Brimeto.Rw.IO.Trolley.Items;

/// <summary>
/// Pairs a region-of-interest begin trigger with its end trigger and covers the time between them.
/// Both triggers must be non-null, or Interval throws.
/// </summary>
readonly struct RegionOfInterestSpan
{
   private readonly TrolleyRegionOfInterestBeginTrigger mMyBegin;
   private readonly TrolleyRegionOfInterestEndTrigger mMyEnd;

   // NOTE: just forwarding parameters
   internal RegionOfInterestSpan(
      TrolleyRegionOfInterestBeginTrigger gaugeBeginTrigger,
      TrolleyRegionOfInterestEndTrigger gaugeEndTrigger)
   {
      this.mMyBegin = gaugeBeginTrigger;
      this.mMyEnd = gaugeEndTrigger;
   }

   internal LongInterval Interval
   {
      // The interval spans the two time stamps in microseconds. Odometer values are not used.
      get { return new LongInterval(this.mMyBegin.TimeStamp, this.mMyEnd.TimeStamp); }
   }

   /// <summary>
   /// Convenience method checking whether the time stamp lies within the region of interest.
   /// </summary>
   internal bool Contains(long value)
   {
      return this.Interval.Contains(value);
   }

   public override string ToString()
   {
      return this.Interval.ToString();
   }
}
