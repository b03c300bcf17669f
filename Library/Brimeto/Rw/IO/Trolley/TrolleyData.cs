/*
 * Loads a time-ordered list of trolley items from a sequence or a CSV file and derives interval
 * views from it: scanner-off gaps, evacuation pauses, low-velocity stretches and reverse-drive
 * stretches. Each constructor runs the same pipeline: optional sort by time, removal of some
 * synchronization points, scanning-mode detection (which also sets duplicate flags on
 * synchronization items), timestamp validation and region-of-interest pairing. The scanning mode
 * and regions of interest are computed once there. The public Remove methods change the item list
 * afterwards without recomputing them. The interval enumerators are lazy and read the live list,
 * so they reflect any removals made before they are iterated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core.Intervals;
using Brimeto.Rw.IO.Exceptions;
using Brimeto.Rw.IO.Trolley.Items;
using Brimeto.Rw.IO.Trolley.Items.Base;
using Brimeto.Rw.IO.Trolley.IO;
using Brimeto.Rw.IO.Trolley.Sorting;

namespace Brimeto.Rw.IO.Trolley
{
    public class TrolleyData
    {
        /// <summary>
        /// Owned, mutable copy of the input; the Remove methods edit it in place, and Items exposes
        /// this same instance.
        /// </summary>
        private readonly List<ITrolleyItem> items;
        /// <summary>
        /// Begin/end trigger pairs found at construction; low-velocity and reverse-drive detection
        /// skip timestamps inside any of them.
        /// </summary>
        private readonly RegionOfInterestSpan[] regionsOfInterest;
        private readonly ScanningMode scanningMode;

        public TrolleyData(IEnumerable<ITrolleyItem> items, bool sortData)
        {
            // Copying into a new list keeps later sorting and removals from touching the caller's
            // collection.
            this.items = new List<ITrolleyItem>(items);
            if (sortData)
            {
                this.items.Sort(new TrolleyItemComparerByTime());
            }
            // Order matters: duplicate marking and mode detection run on the list after this
            // removal, and region pairing relies on the timestamps having passed validation.
            RemoveRedundantTriggers();
            scanningMode = FindScanningMode();
            ValidateTimestampsAndScanningMode();
            regionsOfInterest = EnumerateRegionsOfInterest().ToArray();
        }

        public TrolleyData(IEnumerable<ITrolleyItem> items)
            : this(items, false)
        {
        }

        public TrolleyData(string filename, bool sortData)
        {
            items = new List<ITrolleyItem>();
            // The reader is disposed as soon as all rows are read, before any validation can
            // throw.
            using (var readSession = new CsvItemReader(filename))
            {
                items.AddRange(readSession.ReadCsvItems());
            }
            if (sortData)
            {
                items.Sort(new TrolleyItemComparerByTime());
            }
            RemoveRedundantTriggers();
            scanningMode = FindScanningMode();
            ValidateTimestampsAndScanningMode();
            regionsOfInterest = EnumerateRegionsOfInterest().ToArray();
        }

        public TrolleyData(string filename)
            : this(filename, false)
        {
        }

        public ScanningMode ScanningMode
        {
            get { return scanningMode; }
        }

        public IEnumerable<ITrolleyItem> Items
        {
            get { return items; }
        }

        public IEnumerable<LongInterval> RegionsOfInterest
        {
            get { return regionsOfInterest.Select(x => x.Interval); }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public IEnumerable<TrolleyScannerStopTrigger> StopTriggers
        {
            get { return Items.OfType<TrolleyScannerStopTrigger>(); }
        }

        public IEnumerable<ITrolleySynchronizationItem> SynchronizationItems
        {
            get { return Items.OfType<ITrolleySynchronizationItem>(); }
        }

        /// <summary>
        /// Pairs each scanner stop trigger with the next start trigger after it and yields the gap
        /// between their timestamps. For example, triggers Stop(20), Start(30), Stop(40), Start(50)
        /// yield [20,30] and [40,50]. A final stop with no later start yields nothing.
        /// </summary>
        public IEnumerable<LongInterval> EnumerateScannerOffIntervals()
        {
            if (Count < 2)
            {
                yield break;
            }

            var triggers = Items.Where(IsTrigger).ToList();
            var startIndex = 0;
            var triggerCount = triggers.Count;
            // This test looks at the first two items of the whole list, not of the trigger list.
            // When it holds, the first pass uses trigger 0 as the interval start without searching
            // for a stop.
            var startsWithStartAndStop = items[0].Type == TrolleyDataItemType.ScannerStartTrigger &&
                                         items[1].Type == TrolleyDataItemType.ScannerStopTrigger;
            while (startIndex >= 0 && startIndex < triggerCount)
            {
                int stopIndex;
                if (startsWithStartAndStop)
                {
                    stopIndex = 0;
                    startsWithStartAndStop = false;
                }
                else
                {
                    // FindIndex returns -1 when no stop remains, which ends the loop below.
                    stopIndex = triggers.FindIndex(startIndex, IsScannerStopTrigger);
                }
                if (stopIndex < 0 || stopIndex >= triggerCount)
                {
                    yield break;
                }

                // A -1 result here (no start after the stop) skips the yield and fails the while
                // condition.
                startIndex = triggers.FindIndex(stopIndex + 1, IsScannerStartTrigger);
                if (startIndex > stopIndex && startIndex < triggerCount)
                {
                    var start = triggers[stopIndex].TimeStamp;
                    var end = triggers[startIndex].TimeStamp;
                    yield return new LongInterval(start, end);
                }
            }
        }

        /// <summary>
        /// A begin is paired with the next end. A second begin before an end replaces the first, an
        /// end without a begin is ignored, and a trailing unmatched begin is dropped.
        /// </summary>
        public IEnumerable<LongInterval> EnumerateEvacPauseIntervals()
        {
            long lastBegin = -1;
            foreach (var item in Items)
            {
                switch (item.Type)
                {
                    case TrolleyDataItemType.EvacPauseBegin:
                        lastBegin = item.TimeStamp;
                        break;
                    case TrolleyDataItemType.EvacPauseEnd:
                        var end = item.TimeStamp;
                        // Validated timestamps are always positive, so only the -1 reset value
                        // fails this check.
                        if (lastBegin > 0)
                        {
                            yield return new LongInterval(lastBegin, end);
                        }
                        lastBegin = -1;
                        break;
                }
            }
        }

        /// <summary>
        /// Consecutive odometer items form pairs, and a pair is low when the speed magnitude from
        /// ComputeVelocity is below minVelocity and the later item is outside every region of
        /// interest. With items at t=1,2,3,4 where pairs (1,2) and (2,3) are low and (3,4) is not,
        /// the result is [1,3]. The start is the earlier item of the first low pair, and the end is
        /// the last item before the first non-low pair.
        /// </summary>
        public IEnumerable<LongInterval> EnumerateLowVelocityIntervals(double minVelocity)
        {
            var isInInterval = false;
            var start = 0L;
            ITrolleyOdometerItem last = null;
            var regionsOfInterest = this.regionsOfInterest;
            foreach (var item in Items.OfType<ITrolleyOdometerItem>())
            {
                if (last != null)
                {
                    var isInRegionOfInterest = regionsOfInterest.Any(x => x.Contains(item.TimeStamp));
                    var hasLowVelocity = Math.Abs(item.ComputeVelocity(last)) < minVelocity && !isInRegionOfInterest;
                    if (!isInInterval && hasLowVelocity)
                    {
                        isInInterval = true;
                        start = last.TimeStamp;
                    }
                    else if (isInInterval && !hasLowVelocity)
                    {
                        isInInterval = false;
                        yield return new LongInterval(start, last.TimeStamp);
                    }
                }
                last = item;
            }
            // Closes an interval that is still open when the data ends; last is non-null here
            // because entering an interval requires a previous item.
            if (isInInterval)
            {
                yield return new LongInterval(start, last.TimeStamp);
            }
        }

        /// <summary>
        /// Walks odometer items from newest to oldest and keeps as a baseline the odometer of the
        /// latest accepted item. An earlier item with a larger odometer means the trolley later
        /// came back below that reading. Trace: odometers 10,12,14,13,12.5,15 at t1..t6 give
        /// baseline 15, then 12.5; t4 and t3 exceed it; t2 drops to 12 and yields [t3,t4]. A
        /// reverse run still open when the oldest item is reached is not yielded.
        /// </summary>
        public IEnumerable<LongInterval> EnumerateReverseDriveIntervals()
        {
            var count = Count;
            double lastOdometer = Double.NaN;
            var driving = false;
            long start = 0;
            ITrolleyOdometerItem last = null;
            // ReSharper disable once ForCanBeConvertedToForeach
            for (var i = count - 1; i >= 0; i--)
            {
                var item = items[i] as ITrolleyOdometerItem;
                if (item == null)
                {
                    continue;
                }
                var odometer = item.Odometer;
                var isInRegionOfInterest = regionsOfInterest.Any(x => x.Contains(item.TimeStamp));
                // Items inside a region of interest always reset the baseline and end any open
                // run.
                if (Double.IsNaN(lastOdometer) || odometer <= lastOdometer || isInRegionOfInterest)
                {
                    lastOdometer = odometer;
                    if (driving)
                    {
                        // last is the previously visited, later-in-time item, so this interval
                        // runs from the oldest to the newest item of the run.
                        yield return new LongInterval(last.TimeStamp, start);
                        driving = false;
                    }
                }
                else if (!driving)
                {
                    driving = true;
                    start = item.TimeStamp;
                }
                last = item;
            }
        }

        public TrolleyData Clone()
        {
            // Each item is cloned and the constructor pipeline runs again on the clones without
            // re-sorting.
            return new TrolleyData(Items.Select(x => x.Clone()), false);
        }

        public TrolleyData CloneAndFilterInclination()
        {
            var measurements = new List<TrolleyMeasurement>(Count);
            var otherItems = new List<ITrolleyItem>(20);
            foreach (var item in Items)
            {
                // Measurements are passed to the filter as they are; only the other items are
                // cloned here.
                var measurement = item as TrolleyMeasurement;
                if (measurement != null)
                {
                    measurements.Add(measurement);
                }
                else
                {
                    otherItems.Add(item.Clone());
                }
            }

            var filter = new ItemMeasurementFilter();
            var filteredMeasurements = filter.FilterItems(measurements);
            // Merge appends the filtered measurements after the other items, so sortData is true
            // to restore time order.
            return new TrolleyData(Merge(otherItems, filteredMeasurements), true);
        }

        public int RemoveTriggers()
        {
            // Returns the number removed; scanning mode and regions of interest stay as computed
            // at construction.
            return items.RemoveAll(IsTrigger);
        }

        public int RemoveReverseDriveMeasurements()
        {
            // The intervals are materialized first because the lazy enumerator reads items while
            // RemoveAll is changing it.
            var reverseDriveIntervals = EnumerateReverseDriveIntervals().ToArray();
            // Only items of type Measurement are removed; triggers and synchronization items
            // inside the intervals stay.
            return items.RemoveAll(x => IsInInterval(x, reverseDriveIntervals));
        }

        public int RemoveDuplicateSynchronizationItems()
        {
            // Depends on the IsDuplicate flags set by MarkDuplicate during construction or by
            // RemoveUnsynchronousSynchronizationPoints.
            return items.RemoveAll(IsDuplicate);
        }

        /// <summary>
        /// A null array is a no-op returning 0, while an empty array removes every synchronization
        /// point. The returned count covers only the removed points.
        /// </summary>
        public int RemoveUnsynchronousSynchronizationPoints(string[] imuSyncPoints)
        {
            if (imuSyncPoints == null)
            {
                return 0;
            }

            var removedSyncPoints = Items.OfType<TrolleySynchronizationPoint>()
                .Where(x => !imuSyncPoints.Contains(x.PointNumber))
                .ToArray();
            var count = removedSyncPoints.Length;
            foreach (var sync in removedSyncPoints)
            {
                items.Remove(sync);
            }

            // Duplicate flags are set again across the remaining synchronization items, since
            // removals can change which ones count as duplicates.
            var synchronizationItems = Items.OfType<TrolleySynchronizationItemBase>().ToArray();
            foreach (var item in synchronizationItems)
            {
                item.MarkDuplicate(synchronizationItems);
            }
            return count;
        }

        public void Save(string filename)
        {
            // Items are written in their current list order, and the writer is flushed before
            // disposal.
            using (var writeSession = new TrolleyDataWriter(filename))
            {
                foreach (var item in Items)
                {
                    writeSession.WriteCsvItem(item);
                }
                writeSession.Flush();
            }
        }

        public override string ToString()
        {
            var count = Count;
            var synchronizationCount = SynchronizationItems.Count();
            var stopCount = StopTriggers.Count();
            return string.Format(Resources.States.TrolleyData_Summary, count, synchronizationCount, stopCount);
        }

        private void RemoveRedundantTriggers()
        {
            items.RemoveAll(x => x is TrolleySynchronizationPoint && (((TrolleySynchronizationPoint)x).PointNumber == "Start"
                                                                     || ((TrolleySynchronizationPoint)x).PointNumber == "Start"));
        }

        /// <summary>
        /// Counts synchronization items by concrete type. Items marked duplicate are still counted.
        /// Any other subtype of TrolleySynchronizationItemBase throws NotSupportedException.
        /// </summary>
        private ScanningMode FindScanningMode()
        {
            var chainagePointNumberOnlyCount = 0;
            var chainageValueOnlyCount = 0;
            var absoluteCount = 0;

            var items = Items.OfType<TrolleySynchronizationItemBase>().ToArray();
            foreach (var item in items)
            {
                // Each item is compared against the full array, including itself.
                item.MarkDuplicate(items);
                if (item is TrolleySynchronizationPoint)
                {
                    absoluteCount++;
                    continue;
                }
                if (item is TrolleyChainagePointNumber)
                {
                    chainagePointNumberOnlyCount++;
                    continue;
                }
                if (item is TrolleyChainageValue)
                {
                    chainageValueOnlyCount++;
                    continue;
                }
                throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture,
                                                              Resources.Errors.Unsupported_Trolley_Item_Type,
                                                              item.Type, item.GetType().Name));
            }

            return DetermineScanningMode(absoluteCount, chainagePointNumberOnlyCount, chainageValueOnlyCount);
        }

        /// <summary>
        /// Two or more synchronization points give Absolute whatever the chainage counts are. With
        /// fewer, the chainage counts pick the relative mode; for example (1,2,0) gives
        /// RelativeWithPointNumbersOnly. All zeros give Local, and a single synchronization point
        /// with no chainage items throws InvalidScanningMode.
        /// </summary>
        private static ScanningMode DetermineScanningMode(int absoluteCount, int chainagePointNumberOnlyCount,
                                                          int chainageValueOnlyCount)
        {
            const int absoluteScanningWithChainageValues = 2;
            if (absoluteCount >= absoluteScanningWithChainageValues)
            {
                return ScanningMode.Absolute;
            }
            if (chainagePointNumberOnlyCount >= 1 && chainageValueOnlyCount == 0)
            {
                return ScanningMode.RelativeWithPointNumbersOnly;
            }
            if (chainageValueOnlyCount >= 1 && chainagePointNumberOnlyCount == 0)
            {
                return ScanningMode.RelativeWithChainageValuesOnly;
            }
            if (chainagePointNumberOnlyCount >= 1 && chainageValueOnlyCount >= 1)
            {
                return ScanningMode.RelativeMixed;
            }

            const int localCalibrated = 0;
            if ((localCalibrated == absoluteCount) && (localCalibrated == chainagePointNumberOnlyCount)
                && (localCalibrated == chainageValueOnlyCount))
            {
                return ScanningMode.Local;
            }

            if (absoluteCount == 1)
            {
                throw new InvalidDataException(Resources.Errors.InvalidScanningMode);
            }

            throw new InvalidDataException(String.Format(CultureInfo.InvariantCulture,
                                                         Resources.Errors.UnableToRecognizeScanningMode,
                                                         absoluteCount, chainagePointNumberOnlyCount,
                                                         chainageValueOnlyCount));
        }

        /// <summary>
        /// Only timestamps are checked. Each must be positive and not smaller than its predecessor,
        /// while equal neighbours pass. Seeding last with the first item's own value makes the
        /// first comparison trivially pass.
        /// </summary>
        private void ValidateTimestampsAndScanningMode()
        {
            var first = true;
            // ReSharper disable once NotAccessedVariable // False positive!
            long last = -1;
            foreach (var item in Items)
            {
                if (first)
                {
                    first = false;
                    last = item.TimeStamp;
                }

                var now = item.TimeStamp;
                if (now <= 0)
                {
                    throw new InvalidTrolleyTimestampException(now);
                }
                if (now < last)
                {
                    // The error details hold the previous timestamp followed by the offending
                    // item's text.
                    var details = string.Concat(">", last, ";", Environment.NewLine, item);
                    throw new InvalidTrolleyTimestampException(now, details);
                }
                last = now;
            }
        }

        /// <summary>
        /// Pairs each region-of-interest begin with the next end. A new begin replaces an unmatched
        /// one, an end without a begin is skipped, and an unclosed begin at the end is dropped.
        /// </summary>
        private IEnumerable<RegionOfInterestSpan> EnumerateRegionsOfInterest()
        {
            TrolleyRegionOfInterestBeginTrigger start = null;
            var triggers = Items.OfType<ITrolleyOdometerItem>()
                                .Where(x => x.Type == TrolleyDataItemType.RegionOfInterestBegin
                                            || x.Type == TrolleyDataItemType.RegionOfInterestEnd);
            foreach (var item in triggers)
            {
                switch (item.Type)
                {
                    case TrolleyDataItemType.RegionOfInterestBegin:
                        // The casts assume that every odometer item with these types is the
                        // matching trigger class.
                        start = (TrolleyRegionOfInterestBeginTrigger)item;
                        break;
                    case TrolleyDataItemType.RegionOfInterestEnd:
                        if (start != null)
                        {
                            var end = (TrolleyRegionOfInterestEndTrigger)item;
                            yield return new RegionOfInterestSpan(start, end);
                            start = null;
                        }
                        break;
                    default:
                        // The filter above admits only the two handled types.
                        throw new InvalidProgramException();
                }
            }
        }

        /// <summary>
        /// Non-measurement items always return false, so callers that remove by this test keep
        /// them.
        /// </summary>
        private static bool IsInInterval(ITrolleyItem item, LongInterval[] intervals)
        {
            switch (item.Type)
            {
                case TrolleyDataItemType.Measurement:
                    var t = item.TimeStamp;
                    return intervals.Any(x => x.Contains(t));
            }
            return false;
        }

        private static bool IsScannerStartTrigger(ITrolleyItem x)
        {
            return x.Type == TrolleyDataItemType.ScannerStartTrigger;
        }

        private static bool IsScannerStopTrigger(ITrolleyItem x)
        {
            return x.Type == TrolleyDataItemType.ScannerStopTrigger;
        }

        private static bool IsTrigger(ITrolleyItem x)
        {
            return IsScannerStartTrigger(x) || IsScannerStopTrigger(x);
        }

        private static bool IsDuplicate(ITrolleyItem x)
        {
            var item = x as ITrolleySynchronizationItem;
            if (item != null)
            {
                return item.IsDuplicate;
            }
            return false;
        }

        /// <summary>
        /// Concatenates without ordering; callers must sort the result by time themselves.
        /// </summary>
        private static IEnumerable<ITrolleyItem> Merge(IEnumerable<ITrolleyItem> x,
                                                       IEnumerable<TrolleyMeasurement> y)
        {
            foreach (var item in x)
            {
                yield return item;
            }
            foreach (var item in y)
            {
                yield return item;
            }
        }
    }
}
