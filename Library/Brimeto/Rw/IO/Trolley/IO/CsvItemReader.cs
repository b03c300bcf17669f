namespace Brimeto.Rw.IO.Trolley.IO
{
   using System;
   using System.Collections.Generic;
   using System.Globalization;
   using System.IO;
   using Brimeto.Rw.Core;
   using Brimeto.Rw.Core.Units;
   using CsvFiles;
   using Trolley.Items;

   /// <summary>
   /// Reads a trolley log written by <see cref="TrolleyDataWriter"/>: type number; time stamp
   /// [us]; odometer [m]; then per type
   /// measurement: inclination cw [rad]; gauge [m]; code,
   /// synchronization point: point number,
   /// chainage info: direction; point number; chainage (one of the two given),
   /// region of interest begin: min angle; max angle [rad],
   /// evac pause begin: id, evac pause end: id; offset.
   /// Scanner triggers carry the time stamp only.
   /// </summary>
   public class CsvItemReader : CsvStreamReader<ITrolleyItem>
   {
      private static readonly IFormatProvider Format = NumberFormatInfo.InvariantInfo;

      public CsvItemReader(string filename)
         : base(filename)
      {
      }

      protected override ITrolleyItem ParseFields(IList<string> fields)
      {
         var type = (TrolleyDataItemType)int.Parse(fields[0], Format);
         var time = long.Parse(fields[1], Format);
         switch (type)
         {
            case TrolleyDataItemType.ScannerStartTrigger:
               return new TrolleyScannerStartTrigger(time);
            case TrolleyDataItemType.ScannerStopTrigger:
               return new TrolleyScannerStopTrigger(time);
         }
         var odometer = D(fields[2]);
         switch (type)
         {
            case TrolleyDataItemType.Measurement:
               return new TrolleyMeasurement(fields.Count > 5 ? fields[5] : string.Empty, time, odometer, D(fields[3]), D(fields[4]));
            case TrolleyDataItemType.SynchronizationPoint:
               return new TrolleySynchronizationPoint(fields[3], time, odometer);
            case TrolleyDataItemType.ChainageInfo:
               var direction = (Direction)int.Parse(fields[3], Format);
               return string.IsNullOrEmpty(fields[4])
                  ? (ITrolleyItem)new TrolleyChainageValue(D(fields[5]), time, odometer, direction)
                  : new TrolleyChainagePointNumber(fields[4], time, odometer, direction);
            case TrolleyDataItemType.RegionOfInterestBegin:
               return new TrolleyRegionOfInterestBeginTrigger(time, odometer, Angle.FromRad(D(fields[3])), Angle.FromRad(D(fields[4])));
            case TrolleyDataItemType.RegionOfInterestEnd:
               return new TrolleyRegionOfInterestEndTrigger(time, odometer);
            case TrolleyDataItemType.EvacPauseBegin:
               return new TrolleyEvacPauseStartTrigger(int.Parse(fields[3], Format), time, odometer);
            case TrolleyDataItemType.EvacPauseEnd:
               return new TrolleyEvacPauseEndTrigger(int.Parse(fields[3], Format), time, odometer, D(fields[4]));
         }
         throw new InvalidDataException(string.Format(Format, Resources.Errors.Unsupported_Trolley_Item_Type, fields[0], typeof(ITrolleyItem).Name));
      }

      private static double D(string field)
      {
         return double.Parse(field, NumberStyles.Float, Format);
      }
   }
}
