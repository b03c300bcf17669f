/*
 * Writes an Alignment's file set back to disk in its text formats, either whole or cut to a
 * station range. Each instance Save method takes a source path from the Alignment and returns
 * quietly when that path is empty or absent on disk. It then reads the elements through
 * AlignmentdataHandling, or takes them directly from the Alignment for gauge extension and
 * precamber. It may trim them with AlignmentTrim.GetTrimmedList and passes the list to the static
 * writer of the same name. The static writers do the formatting and accept any element list.
 * SaveAll runs all six in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TortaDex;
using JalneLin.Calculations;
using IxmeTix.Berechnung;
using Brimeto.Rw.JalneLin.Interfaces;
using Brimeto.Rw.JalneLin.IO.Export;
using Brimeto.Rw.Core.Units;

namespace JalneLin.IO.Export
{
    public class AlignmentExport
    {
        /// <summary>
        /// The alignment given to the constructor. Every instance Save method reads its source
        /// paths and data from it through the Alignment property, and it is never replaced.
        /// </summary>
        private readonly Alignment aep;

        public AlignmentExport(Alignment alignment)
        {
            aep = alignment;
        }

        /// <summary>
        /// Saves the complete alignment to a file with given prefix
        /// </summary>
        /// <param name="prefix"></param>
        public void SaveAll(string prefix)
        {
            // NaN for both bounds is the "no trimming" signal that every range-taking Save method
            // checks for.
            SaveAll(prefix, double.NaN, double.NaN);
        }

        /// <summary>
        /// Saves the complete alignment to a file with given prefix this function gives also the possibilty to trim a part of the alignment out
        /// and export it as new alignment.
        /// </summary>
        /// <param name="prefix"></param>
        /// <param name="minStation"></param>
        /// <param name="maxStation"></param>
        public void SaveAll(string prefix, double minStation, double maxStation)
        {
            // All names come from one prefix: "out\L1" gives out\L1.tdt, out\L1_Km.tdt,
            // out\L1.hdt, out\L1.udt, out\L1.spa and out\L1.prc. The calls run in sequence with no
            // catch, so an ArgumentException from any step (exactly one bound NaN) stops every
            // file after it from being written.
            SaveTdt(string.Format(@"{0}.tdt", prefix), minStation, maxStation);

            SaveKmTdt(string.Format(@"{0}_Km.tdt", prefix), minStation, maxStation);

            SaveHdt(string.Format(@"{0}.hdt", prefix), minStation, maxStation);
            SaveUdt(string.Format(@"{0}.udt", prefix), minStation, maxStation);

            SaveSpa(string.Format(@"{0}.spa", prefix), minStation, maxStation);
            SavePrc(string.Format(@"{0}.prc", prefix), minStation, maxStation);
        }



        /// <summary>
        /// Saves only tdt file
        /// </summary>
        /// <param name="filename">fileName</param>
        /// <param name="minStation">starting station</param>
        /// <param name="maxStation">end station</param>
        public void SaveTdt(string filename, double minStation, double maxStation)
        {
            // A null path passes this comparison, but File.Exists returns false for null, so the
            // method returns without writing. A missing source file is skipped the same way,
            // without error.
            if (Alignment.HorAlignmentFile != string.Empty)
            {
                if (File.Exists(Alignment.HorAlignmentFile))
                {
                    // The bounds give three cases. Both NaN exports the full list, both set
                    // exports the trimmed list, and exactly one NaN falls through to the
                    // ArgumentException below.
                    if (double.IsNaN(minStation))
                    {
                        if (double.IsNaN(maxStation))
                        {
                            var adh = new AlignmentdataHandling();
                            adh.GetHorizontalAlignmentListFromTDT(Alignment.HorAlignmentFile);
                            SaveTdt(filename, adh.HorizontalAlignmentList);
                            return;
                        }
                    }
                    if (!double.IsNaN(minStation))
                    {
                        if (!double.IsNaN(maxStation))
                        {
                            var adh = new AlignmentdataHandling();
                            adh.GetHorizontalAlignmentListFromTDT(Alignment.HorAlignmentFile);
                            var listtotrim = adh.HorizontalAlignmentList;
                            // Min and Max make the order of the bounds irrelevant: minStation 500
                            // with maxStation 200 trims to 200..500, just as the reverse would.
                            var resultList = AlignmentTrim.GetTrimmedList(listtotrim, Math.Min(minStation, maxStation), Math.Max(minStation, maxStation));
                            SaveTdt(filename, resultList);
                            return;
                        }
                    }
                    throw new ArgumentException("Invalid station");
                }
                return;
            }
            return;
        }

        /// <summary>
        /// Saves only the km tdt file
        /// </summary>
        /// <param name="filename">fileName</param>
        /// <param name="minStation">starting station</param>
        /// <param name="maxStation">end station</param>
        public void SaveKmTdt(string filename, double minStation, double maxStation)
        {

            if (Alignment.HorAlignmentKmFile != string.Empty)
            {
                if (File.Exists(Alignment.HorAlignmentKmFile))
                {

                    if (double.IsNaN(minStation))
                    {
                        if (double.IsNaN(maxStation))
                        {
                            var adh = new AlignmentdataHandling();
                            adh.GetHorizontalAlignmentListFromTDT(Alignment.HorAlignmentKmFile);
                            // The km list goes through the same tdt writer as the horizontal list,
                            // so both files share one format.
                            SaveTdt(filename, adh.HorizontalAlignmentList);
                            return;
                        }
                    }
                    if (!double.IsNaN(minStation))
                    {
                        if (!double.IsNaN(maxStation))
                        {
                            // Only the km variant converts both bounds with
                            // Alignment.LocalToInternalChainage before trimming. SaveTdt, SaveHdt
                            // and SaveUdt trim with the bounds as given. Min and Max are applied
                            // after the conversion, so a conversion that swaps the order is still
                            // handled.
                            minStation = Alignment.LocalToInternalChainage(minStation);
                            maxStation = Alignment.LocalToInternalChainage(maxStation);
                            var adh = new AlignmentdataHandling();
                            adh.GetHorizontalAlignmentListFromTDT(Alignment.HorAlignmentKmFile);
                            var listtotrim = adh.HorizontalAlignmentList;
                            var resultList = AlignmentTrim.GetTrimmedList(listtotrim, Math.Min(minStation, maxStation), Math.Max(minStation, maxStation));
                            SaveTdt(filename, resultList);
                            return;
                        }
                    }
                    throw new ArgumentException("Invalid station");
                }
                return;
            }
            return;
        }


        /// <summary>
        /// Saves only hdt file
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="minStation">starting station</param>
        /// <param name="maxStation">end Station</param>
        public void SaveHdt(string filename, double minStation, double maxStation)
        {
            if (Alignment.VertAlignmentFile != string.Empty)
            {
                if (File.Exists(Alignment.VertAlignmentFile))
                {
                    // This uses the same three-way bound check as SaveTdt. The full or trimmed
                    // vertical list goes to the static hdt writer.
                    if (double.IsNaN(minStation))
                    {
                        if (double.IsNaN(maxStation))
                        {
                            var adh = new AlignmentdataHandling();
                            adh.GetVerticalAlignmentListFromHDT(Alignment.VertAlignmentFile);
                            SaveHdt(filename, adh.VertikalAlignmentList);
                            return;
                        }
                    }
                    if (!double.IsNaN(minStation))
                    {
                        if (!double.IsNaN(maxStation))
                        {
                            var adh = new AlignmentdataHandling();
                            adh.GetVerticalAlignmentListFromHDT(Alignment.VertAlignmentFile);
                            var listtotrim = adh.VertikalAlignmentList;
                            var resultList = AlignmentTrim.GetTrimmedList(listtotrim, Math.Min(minStation, maxStation), Math.Max(minStation, maxStation));
                            SaveHdt(filename, resultList);
                            return;
                        }
                    }
                    throw new ArgumentException("Invalid station");
                }
                return;
            }
            return;

        }


        /// <summary>
        /// Saves only udt file
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="minStation">starting station</param>
        /// <param name="maxStation">end Station</param>
        public void SaveUdt(string filename, double minStation, double maxStation)
        {
            if (Alignment.CantAlignmentFile != string.Empty)
            {
                if (File.Exists(Alignment.CantAlignmentFile))
                {
                    if (double.IsNaN(minStation))
                    {
                        if (double.IsNaN(maxStation))
                        {
                            var adh = new AlignmentdataHandling();
                            adh.GetCantAlignmentListFromUDT(Alignment.CantAlignmentFile);
                            SaveUdt(filename, adh.CantAlignmentList);
                            return;
                        }
                    }
                    if (!double.IsNaN(minStation))
                    {
                        if (!double.IsNaN(maxStation))
                        {
                            var adh = new AlignmentdataHandling();
                            adh.GetCantAlignmentListFromUDT(Alignment.CantAlignmentFile);
                            var listtotrim = adh.CantAlignmentList;
                            // Cant elements are cut by the same trimming routine as the horizontal
                            // and vertical lists, using the bounds unchanged.
                            var resultList = AlignmentTrim.GetTrimmedList(listtotrim, Math.Min(minStation, maxStation), Math.Max(minStation, maxStation));
                            SaveUdt(filename, resultList);
                            return;
                        }
                    }
                    throw new ArgumentException("Invalid station");
                }
                return;
            }
            return;
        }

        /// <summary>
        /// Saves only spa file (no trimming yet)
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="minStation">starting station</param>
        /// <param name="maxStation">end Station</param>
        public void SaveSpa(string filename, double minStation, double maxStation)
        {
            // The station bounds are ignored here. Whenever the gauge extension source file
            // exists, Alignment.Achse.A is written in full, and a single NaN bound raises no
            // ArgumentException.
            if (Alignment.GaugeExtensionFile != string.Empty)
            {
                if (File.Exists(Alignment.GaugeExtensionFile))
                {
                    SaveSpa(filename, Alignment.Achse.A);
                    return;
                }
            }
            return;
        }

        /// <summary>
        /// Saves only prc file (no trimming yet)
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="minStation">starting station</param>
        /// <param name="maxStation">end Station</param>
        public void SavePrc(string filename, double minStation, double maxStation)
        {
            // Like SaveSpa, this writes Alignment.Precamber in full whatever the bounds, and only
            // when the precamber source file exists.
            if (Alignment.PrecamberFile != string.Empty)
            {
                if (File.Exists(Alignment.PrecamberFile))
                {
                    SavePrc(filename, Alignment.Precamber);
                }
            }
        }

        /// <summary>
        /// Alignment which is used for exporting.
        /// </summary>
        public Alignment Alignment
        {
            get { return aep; }
        }

        /// <summary>
        /// Saves the tdt file
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="elements">elements to write into the file</param>
        public static void SaveTdt(string filename, IEnumerable<HorAlignment> elements)
        {
            // An empty list returns before the StreamWriter is opened, so no file is created and
            // any existing file at that path is left as it was. A non-empty list overwrites the
            // file (append is false) in ASCII.
            if (!elements.Any())
            {
                return;
            }
            using (var sw = new StreamWriter(filename, false, Encoding.ASCII))
            {
                // A header line comes first, then one line per element.
                sw.WriteLine(@"VERSION 1");
                foreach (var horAlignment in elements)
                {
                    // The layout is fixed and uses InvariantCulture, so the decimal separator is
                    // always a point whatever the machine's locale. Station is left-aligned in 10
                    // columns with 3 decimals; east and north follow right-aligned; the bearing is
                    // converted by UnitConversion.Angles.ToGon and written with 4 decimals. Then
                    // come the element type as its integer enum value, the length and both radii.
                    // Station 12.5 becomes "12.500" padded to 10 characters.
                    var result = string.Format(CultureInfo.InvariantCulture, "{0,-10:f3} {1,10:f3} {2,10:f3} {3,10:f4} {4} {5,10:f3} {6,10:f3} {7,10:f3}",
                                                horAlignment.Station,
                                                horAlignment.East,
                                                horAlignment.North,
                                                horAlignment.Bearing * UnitConversion.Angles.ToGon,
                                                (int)horAlignment.Element,
                                                horAlignment.Length,
                                                horAlignment.StartRadius,
                                                horAlignment.Endradius);
                    sw.WriteLine(result);
                }
            }
        }

        /// <summary>
        /// Saves the hdt file
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="elements">elements to write into the file</param>
        public static void SaveHdt(string filename, IEnumerable<VertAlignment> elements)
        {
            if (!elements.Any())
            {
                return;
            }
            using (var sw = new StreamWriter(filename, false, Encoding.ASCII))
            {
                // The first line holds the element count minus one: 5 vertical elements give a
                // header of 4.
                sw.WriteLine(elements.Count() - 1);
                foreach (var verAlignment in elements)
                {
                    // Each line is station, height and radius with 3 decimals. For the element
                    // equal to elements.Last(), the value 999 is written in place of its radius.
                    // The sequence is enumerated several times (Any, Count, the loop, and Last
                    // once per element).
                    var result = string.Format(CultureInfo.InvariantCulture, "{0:f3} {1:f3} {2:f3}",
                                                verAlignment.Station,
                                                verAlignment.Height,
                                                (elements.Last() == verAlignment) ? 999d : verAlignment.Radius);
                    sw.WriteLine(result);
                }
            }

        }


        /// <summary>
        /// Saves the udt file
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="elements">elements to write into the file</param>
        public static void SaveUdt(string filename, IEnumerable<CantAlignment> elements)
        {
            if (!elements.Any())
            {
                return;
            }
            using (var sw = new StreamWriter(filename, false, Encoding.ASCII))
            {
                // The udt file has no header line. Each line holds the station, the left lateral
                // distance and cant, the right lateral distance and cant, and the element type as
                // an integer, all in invariant culture.
                foreach (var caAlignment in elements)
                {
                    var result = string.Format(CultureInfo.InvariantCulture, "{0,-10:f3} {1,10:f3} {2,10:f3} {3,10:f3} {4:f3} {5,10}",
                                                caAlignment.Station,
                                                caAlignment.LateralDistanceLeft,
                                                caAlignment.CantLeft,
                                                caAlignment.LateralDistanceRight,
                                                caAlignment.CantRight,
                                                (int)caAlignment.Element);
                    sw.WriteLine(result);
                }
            }
        }

        /// <summary>
        /// Saves the spa file
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="elements">elements to write into the file</param>
        public static void SaveSpa(string filename, IEnumerable<CTrasse.ELEMENT_AW> elements)
        {
            if (!elements.Any())
            {
                return;
            }
            using (var sw = new StreamWriter(filename, false, Encoding.ASCII))
            {
                foreach (var el in elements)
                {
                    // One line per element: station left-aligned in 10 columns, then the left and
                    // right values with 3 decimals each, and no header.
                    var result = string.Format(CultureInfo.InvariantCulture, "{0,-10:f3} {1:f3} {2:f3}",
                                                el.station, el.Awlinks, el.Awrechts);
                    sw.WriteLine(result);
                }
            }
        }

        /// <summary>
        /// Saves the prc file
        /// </summary>
        /// <param name="filename">filename</param>
        /// <param name="elements">elements to write into the file</param>
        public static void SavePrc(string filename, IEnumerable<IPrecamberRecord> elements)
        {
            if (!elements.Any())
            {
                return;
            }
            // Formatting of prc files is left to PrecamberWriter, which receives a list copy of
            // the elements and the target file name.
            var filePrecamberWriter = new PrecamberWriter();
            filePrecamberWriter.Write(elements.ToList(), filename);
        }
    }
}
