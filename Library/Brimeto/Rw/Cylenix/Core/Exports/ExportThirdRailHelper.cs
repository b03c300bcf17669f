/*
 * Resolves overlapping station ranges from several export files so that, wherever ranges overlap,
 * only the file with the latest timestamp covers that stretch. FileManager holds immutable Element
 * records. Filter() replays them oldest first and cuts earlier ranges wherever a newer one
 * overlaps. Filter(start, end) then clips that result to a station window. Stations may run in
 * either direction, so every test uses Math.Min/Math.Max of the pair, and ranges that only touch
 * count as disjoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Rw.Cylenix.Core.Exports
{
    public static class ExportThirdRailHelper
    {
        public class FileManager : List<FileManager.Element>
        {
            public FileManager() { }

            public FileManager(int capacity) : base(capacity) { }

            public FileManager(IEnumerable<FileManager.Element> collection) : base(collection) { }

            public Element FindByFilename(Element needle)
            {
                return this.FindByFilename(needle.Filename);
            }

            /// <summary>
            /// Linear scan using the string == operator, which is ordinal and case-sensitive; if a
            /// filename appears twice, the first match wins.
            /// </summary>
            public Element FindByFilename(string Filename)
            {
                foreach (Element element in this)
                {
                    if (element.Filename == Filename)
                        return element;
                }
                // No element has that filename; a plain Exception is thrown instead of returning a
                // default Element.
                throw new Exception();
            }

            /// <summary>
            /// Lowest station over all elements whatever their direction; on an empty list
            /// Enumerable.Min throws InvalidOperationException, as Max does in EndStation.
            /// </summary>
            public double StartStation
            {
                get
                {
                    return this.Min(item => Math.Min(item.StationStart, item.StationEnd));
                }
            }

            public double EndStation
            {
                get
                {
                    return this.Max(item => Math.Max(item.StationStart, item.StationEnd));
                }
            }

            /// <summary>
            /// Returns the timestamp-resolved ranges clipped to the window, with the bounds given
            /// in either order. Example: if Filter() gives A 0–40, B 40–60, A 60–100, then
            /// Filter(50, 80) drops A 0–40 because it ends at or before 50, trims B to 50–60 and
            /// trims A to 60–80.
            /// </summary>
            public FileManager Filter(double startStation, double endStation)
            {
                FileManager result = this.Filter();

                // NaN leaves that side open, so the bound falls back to the extreme of the
                // resolved ranges.
                startStation = double.IsNaN(startStation) ? result.StartStation : startStation;
                endStation = double.IsNaN(endStation) ? result.EndStation : endStation;

                for (int i = 0; i < result.Count; ++i)
                {
                    if (Math.Max(result[i].StationStart, result[i].StationEnd) <= Math.Min(startStation, endStation))
                    {
                        // Wholly outside the window, where ending exactly at its edge also counts;
                        // stepping i back stops RemoveAt from skipping the next element.
                        result.RemoveAt(i--);
                        continue;
                    }
                    else if (Math.Max(startStation, endStation) <= Math.Min(result[i].StationStart, result[i].StationEnd))
                    {
                        result.RemoveAt(i--);
                        continue;
                    }

                    // Element spans the whole window, so it becomes the window itself, ordered low
                    // to high.
                    if (Math.Min(result[i].StationStart, result[i].StationEnd) <= Math.Min(startStation, endStation) && Math.Max(startStation, endStation) <= Math.Max(result[i].StationStart, result[i].StationEnd))
                    {
                        result[i] = new Element(result[i].Filename, result[i].Timestamp, Math.Min(startStation, endStation), Math.Max(startStation, endStation));
                        continue;
                    }
                    // Element lies inside the window and is kept as is, including its direction.
                    if (Math.Min(startStation, endStation) <= Math.Min(result[i].StationStart, result[i].StationEnd) && Math.Max(result[i].StationStart, result[i].StationEnd) <= Math.Max(startStation, endStation))
                    {
                        continue;
                    }

                    // Partial overlap: only the side sticking out of the window is trimmed, and
                    // the rebuilt element runs low to high.
                    if (Math.Min(result[i].StationStart, result[i].StationEnd) <= Math.Min(startStation, endStation))
                    {
                        result[i] = new Element(result[i].Filename, result[i].Timestamp, Math.Min(startStation, endStation), Math.Max(result[i].StationStart, result[i].StationEnd));
                    }
                    else if (Math.Max(startStation, endStation) <= Math.Max(result[i].StationStart, result[i].StationEnd))
                    {
                        result[i] = new Element(result[i].Filename, result[i].Timestamp, Math.Min(result[i].StationStart, result[i].StationEnd), Math.Max(startStation, endStation));
                    }
                }

                return result;
            }

            /// <summary>
            /// Elements are replayed oldest first, and each one cuts its range out of everything
            /// already collected, so the newest file owns any shared stretch. Example: A (older,
            /// 0–100) and B (newer, 40–60) give A 0–40, B 40–60, A 60–100. Equal timestamps keep
            /// list order because OrderBy is stable.
            /// </summary>
            public FileManager Filter()
            {
                FileManager result = new FileManager();
                foreach (FileManager.Element mixedElement in this.OrderBy(item => item.Timestamp))
                {
                    for (int i = 0; i < result.Count; ++i)
                    {
                        // doesn't intersect -> skip
                        if (Math.Max(result[i].StationStart, result[i].StationEnd) <= Math.Min(mixedElement.StationStart, mixedElement.StationEnd))
                            continue;
                        if (Math.Max(mixedElement.StationStart, mixedElement.StationEnd) <= Math.Min(result[i].StationStart, result[i].StationEnd))
                            continue;

                        // mixed element inside result element
                        if (Math.Min(result[i].StationStart, result[i].StationEnd) <= Math.Min(mixedElement.StationStart, mixedElement.StationEnd) &&
                            Math.Max(mixedElement.StationStart, mixedElement.StationEnd) <= Math.Max(result[i].StationStart, result[i].StationEnd))
                        {
                            // Newer range lies inside an older one, so the older is split into the
                            // parts before and after it. Coinciding endpoints give zero-length
                            // parts, and identical ranges give two; the Where filter below drops
                            // them.
                            FileManager.Element el1 = new FileManager.Element(result[i].Filename, result[i].Timestamp, Math.Min(result[i].StationStart, result[i].StationEnd), Math.Min(mixedElement.StationStart, mixedElement.StationEnd));
                            FileManager.Element el2 = new FileManager.Element(result[i].Filename, result[i].Timestamp, Math.Max(mixedElement.StationStart, mixedElement.StationEnd), Math.Max(result[i].StationStart, result[i].StationEnd));
                            result[i] = el1;
                            // The appended part starts where the newer range ends, so when the
                            // loop reaches it, it tests as non-overlapping.
                            result.Add(el2);
                            continue;
                        }
                        // result inside mixedElement
                        if (Math.Min(mixedElement.StationStart, mixedElement.StationEnd) <= Math.Min(result[i].StationStart, result[i].StationEnd) &&
                            Math.Max(result[i].StationStart, result[i].StationEnd) <= Math.Max(mixedElement.StationStart, mixedElement.StationEnd))
                        {
                            // Older range is fully covered by the newer one; stepping i back keeps
                            // the shifted element in the scan.
                            result.RemoveAt(i--);
                            continue;
                        }

                        // Keep only the part of the older range on the side that sticks out of the
                        // newer one.
                        if (Math.Min(result[i].StationStart, result[i].StationEnd) <= Math.Min(mixedElement.StationStart, mixedElement.StationEnd))
                        {
                            result[i] = new Element(result[i].Filename, result[i].Timestamp, Math.Min(result[i].StationStart, result[i].StationEnd), Math.Min(mixedElement.StationStart, mixedElement.StationEnd));
                        }
                        else if (Math.Max(mixedElement.StationStart, mixedElement.StationEnd) <= Math.Max(result[i].StationStart, result[i].StationEnd))
                        {
                            result[i] = new Element(result[i].Filename, result[i].Timestamp, Math.Max(mixedElement.StationStart, mixedElement.StationEnd), Math.Max(result[i].StationStart, result[i].StationEnd));
                        }
                    }

                    // The newer element keeps its original start/end order, unlike the trimmed
                    // parts.
                    result.Add(new Element(mixedElement.Filename, mixedElement.Timestamp, mixedElement.StationStart, mixedElement.StationEnd));

                    // Drops ranges whose start equals end.
                    result = new FileManager(result.Where(item1 => !item1.StationStart.Equals(item1.StationEnd)));
                }

                return new FileManager(result.OrderBy(item => Math.Min(item.StationStart, item.StationEnd)));
            }

            public struct Element
            {
                public Element(string Filename, DateTime TimeStamp, double StationStart, double StationEnd)
                {
                    this._filename = Filename;
                    this._timestamp = TimeStamp;
                    this._stationStart = StationStart;
                    this._stationEnd = StationEnd;
                }
                private readonly string _filename;
                public string Filename { get { return this._filename; } }
                private readonly DateTime _timestamp;
                public DateTime Timestamp { get { return this._timestamp; } }
                private readonly double _stationStart;
                public double StationStart { get { return this._stationStart; } }
                private readonly double _stationEnd;
                public double StationEnd { get { return this._stationEnd; } }
                /// <summary>
                /// Each call loads a new ExportThirdRail from the whole file; the element's station
                /// range is not passed to Load.
                /// </summary>
                public ExportThirdRail Load()
                {
                    ExportThirdRail result = new ExportThirdRail();
                    result.Load(this.Filename, false);
                    return result;
                }
            }
        }
    }
}
