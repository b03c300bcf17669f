namespace Brimeto.Rw.IO.Trolley.IO
{
   using Brimeto.Rw.Core.Filter;
   using Trolley.Items;

   /// <summary>
   /// Smooths the inclination of trolley measurements over the odometer with a Gaussian of
   /// <see cref="DefaultSigma"/> metres; the result is in odometer order.
   /// </summary>
   public class ItemMeasurementFilter : GaussianFilter<TrolleyMeasurement>
   {
      public const double DefaultSigma = 0.5;

      public ItemMeasurementFilter()
         : base(DefaultSigma)
      {
      }

      protected override double SelectX(TrolleyMeasurement item)
      {
         return item.Odometer;
      }

      protected override double SelectY(TrolleyMeasurement item)
      {
         return item.InclinationCw;
      }

      protected override TrolleyMeasurement CreateUpdatedItem(TrolleyMeasurement original, double filteredY)
      {
         return new TrolleyMeasurement(original.PointNumber, original.TimeStamp, original.Odometer, filteredY, original.Gauge);
      }
   }
}
