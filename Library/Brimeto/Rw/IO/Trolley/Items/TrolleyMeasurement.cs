/*
 * Holds one measured sample: a cross inclination and a gauge at a time stamp and odometer reading,
 * with an optional point code. The constructor rejects any gauge that is not positive. The
 * counter-clockwise inclination is not stored but is worked out by negating the clockwise value.
 */
namespace Brimeto.Rw.IO.Trolley.Items
{
   using System;
   using System.Globalization;
   using System.IO;

   using Trolley.Items.Base;

   public class TrolleyMeasurement : TrolleyOdometerItemBase
   {
      private readonly double mInclinationCw;
      private readonly string mPointNumber;
      private readonly double mGauge;

      /// <summary>
      /// Constructor for samples without a code; it passes an empty code on, so PointNumber is
      /// never null.
      /// </summary>
      public TrolleyMeasurement(long timeStamp, double odometer, double inclinationCw, double gauge)
         : this(string.Empty, timeStamp, odometer, inclinationCw, gauge)
      {}

      public TrolleyMeasurement(
         string code,
         long timeStamp,
         double odometer,
         double inclinationCw,
         double gauge)
         : base(TrolleyDataItemType.Measurement, timeStamp, odometer)
      {
         // A zero or negative gauge throws InvalidDataException, with the value formatted in the
         // invariant culture.
         if (gauge <= 0)
         {
            throw new InvalidDataException(string.Format(
                  NumberFormatInfo.InvariantInfo, Res.TROLLEY_DATA_MEASUREMENT_VALUES_GAUGE_INVALID, gauge));
         }

         // A null code becomes an empty string, the same as with the shorter constructor.
         this.mPointNumber = code ?? string.Empty;
         this.mInclinationCw = inclinationCw;
         this.mGauge = gauge;
      }

      public string PointNumber
      {
         get { return this.mPointNumber; }
      }

      /// <summary>
      /// Inclination clockwise. Positive value indicates, the inclination is CW.
      /// </summary>
      public double InclinationCw
      {
         get { return this.mInclinationCw; }
      }

      /// <summary>
      /// Inclination counterclockwise. 
      /// </summary>
      public double InclinationCcw
      {
         // For example, an InclinationCw of 0.5 gives an InclinationCcw of -0.5.
         get { return -this.mInclinationCw; }
      }

      public double Gauge
      {
         get { return this.mGauge; }
      }

      /// <inheritdoc />
      public override ITrolleyItem Clone()
      {
         // The clone is built with the point number, so the copy keeps the same PointNumber.
         return new TrolleyMeasurement(this.PointNumber, this.TimeStamp, this.Odometer, this.InclinationCw, this.Gauge);
      }

      /// <inheritdoc />
      public override bool Equals(ITrolleyItem other)
      {
         // PointNumber is not compared, so two samples that differ only in their code count as
         // equal.
         if (other is TrolleyMeasurement measurement
            && measurement.TimeStamp == this.TimeStamp
            && measurement.Odometer.Equals(this.Odometer)
            && measurement.InclinationCw.Equals(this.InclinationCw))
         {
            return measurement.Gauge.Equals(this.Gauge);
         }

         return false;
      }
   }
}
