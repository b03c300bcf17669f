/*
 * Turns each trolley item into the column strings of one log row, the reverse of CsvItemReader.
 * Columns 0 and 1 are the type number and the time stamp, and column 2 is the odometer. The
 * columns after that depend on the concrete item class, which a type-pattern switch picks out.
 * Numbers use the invariant culture, so the decimal point never depends on the machine's locale.
 */
namespace Brimeto.Rw.IO.Trolley.IO
{
   using System;
   using System.Globalization;
   using CsvFiles;
   using Trolley.Items;

   /// <summary>
   /// Writes a trolley log: one ';'-separated row per item, starting with the item type number and
   /// the time stamp in microseconds, then the item's own values (see <see cref="CsvItemReader"/>).
   /// </summary>
   public class TrolleyDataWriter : CsvStreamWriter<ITrolleyItem>
   {
      private static readonly IFormatProvider Format = NumberFormatInfo.InvariantInfo;

      public TrolleyDataWriter(string filename)
         : base(filename)
      {
      }

      protected override string[] ToColumns(ITrolleyItem item)
      {
         var type = ((int)item.Type).ToString(Format);
         var time = item.TimeStamp.ToString(Format);
         switch (item)
         {
            case TrolleyMeasurement m:
               return new[] { type, time, D(m.Odometer), D(m.InclinationCw), D(m.Gauge), m.PointNumber };
            case TrolleySynchronizationPoint s:
               return new[] { type, time, D(s.Odometer), s.PointNumber };
            case TrolleyChainagePointNumber c:
               // Both chainage kinds write six columns. The point number goes in column 4 and the
               // chainage in column 5, with the unused one left empty. CsvItemReader tells the two
               // apart by whether column 4 is empty.
               return new[] { type, time, D(c.Odometer), ((int)c.ChainageDirection).ToString(Format), c.PointNumber, string.Empty };
            case TrolleyChainageValue c:
               return new[] { type, time, D(c.Odometer), ((int)c.ChainageDirection).ToString(Format), string.Empty, D(c.Chainage) };
            case TrolleyRegionOfInterestBeginTrigger r:
               return new[] { type, time, D(r.Odometer), D(r.AngleMin.Rad), D(r.AngleMax.Rad) };
            case TrolleyRegionOfInterestEndTrigger r:
               return new[] { type, time, D(r.Odometer) };
            case TrolleyEvacPauseStartTrigger e:
               return new[] { type, time, D(e.Odometer), e.Id.ToString(Format) };
            case TrolleyEvacPauseEndTrigger e:
               return new[] { type, time, D(e.Odometer), e.Id.ToString(Format), D(e.Offset) };
            // Scanner triggers write only the type and the time, two columns, with no odometer.
            case TrolleyScannerStartTrigger _:
            case TrolleyScannerStopTrigger _:
               return new[] { type, time };
         }
         // Any item class not listed above throws, naming its Type value and its runtime class.
         throw new NotSupportedException(string.Format(Format, Resources.Errors.Unsupported_Trolley_Item_Type, item.Type, item.GetType().Name));
      }

      private static string D(double value)
      {
         // The "R" round-trip format writes a double so that parsing it gives back the same value.
         return value.ToString("R", Format);
      }
   }
}
