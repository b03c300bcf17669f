using System;
using System.Collections.Generic;
using System.Text;

namespace Brimeto.Rw.IO.CsvFiles.Track
{
    public partial class TrackDistanceWriter
    {
        /// <summary>
        /// Orders the matches along the reference track, so rows follow its stations also when the
        /// compared track runs the other way.
        /// </summary>
        void PrepareResults(List<TrackPointMatch> results)
        {
            results.Sort((a, b) => a.Station.Value.CompareTo(b.Station.Value));
        }

        /// <summary>
        /// Writes the column headers and one row per match in the column order of
        /// WriteColumnHeaders. The rail offsets stand under the reference rail FindMatch measured
        /// (the right one when the compared midpoint lies right of the reference) and under the
        /// compared rail facing it; angle and station delta are taken to the previous row and are
        /// empty in the first.
        /// </summary>
        void WriteResult(List<TrackPointMatch> results)
        {
            WriteColumnHeaders();

            TrackPointMatch previous = null;
            foreach (TrackPointMatch m in results)
            {
                StringBuilder bldr = new StringBuilder(128);
                bool referenceRight = m.FarOffset.Lateral > 0;

                // local station, curve ID, global station
                bldr.Append(m.Station.Format(globalStationFormat, large, nf, false));
                bldr.Append(FieldSeparator);
                bldr.Append((int) globalStationFormat);
                bldr.Append(FieldSeparator);
                bldr.Append(m.Station.Format(0, large, nf, false));
                bldr.Append(FieldSeparator);

                AppendSmall(m.NearOffset.Lateral, bldr);
                AppendSmall(referenceRight ? m.NearRailOffset.Lateral : double.NaN, bldr);
                AppendSmall(referenceRight ? double.NaN : m.NearRailOffset.Lateral, bldr);
                AppendSmall(referenceRight ? double.NaN : m.FarRailOffset.Lateral, bldr);
                AppendSmall(referenceRight ? m.FarRailOffset.Lateral : double.NaN, bldr);
                AppendSmall(m.FarOffset.Lateral, bldr);

                if (previous != null)
                {
                    double stationDelta = m.Station.Value - previous.Station.Value;
                    double angle = Math.Atan2(m.NearOffset.Lateral - previous.NearOffset.Lateral, stationDelta);
                    bldr.Append(angle.ToString(Controllers.Generic.DistanceEditor.DoubleRepresentationFormat, nf));
                    bldr.Append(FieldSeparator);
                    bldr.Append(small.Format(stationDelta, nf));
                }
                else
                {
                    bldr.Append(FieldSeparator);
                }

                WriteLine(bldr.ToString());
                previous = m;
            }
        }

        /// <summary>
        /// Appends a distance in the small unit style, or nothing for NaN, followed by the separator.
        /// </summary>
        void AppendSmall(double d, StringBuilder bldr)
        {
            if (!double.IsNaN(d))
                bldr.Append(small.Format(d, nf));
            bldr.Append(FieldSeparator);
        }
    }
}
