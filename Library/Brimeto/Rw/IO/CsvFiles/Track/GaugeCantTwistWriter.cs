/*
 * Writes one delimited text line per sampled track point. Each line carries the caller's track
 * name, a running number, the global station in two formats, a station format code, the local
 * station measured from the track's begin, gauge, signed cant and twist. Both constructors reject
 * a twistBase or stepSize below 0.001, store the settings and then call Init. WriteTrack drives
 * the rows: TrackWriter.GenerateData samples the track every stepSize, and WriteCsvItem builds
 * each row. For the twist, WriteCsvItem evaluates the track a second time, twistBase further along
 * in internal stations.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.IO.CsvFiles.Track
{
    public partial class GaugeCantTwistWriter : CsvStreamWriter
    {
        #region fields
        readonly NumberFormatInfo nf;
        readonly DistanceUnitSystem du;
        readonly UnitDisplayStyle large;
        readonly double twistBase;
        readonly double stepSize;
        readonly bool roundToNextMultiple;
        readonly GlobalStationFormat globalStationFormat;
        #endregion fields

        public GaugeCantTwistWriter(Stream stream, DistanceUnitSystem system, UnitDisplayStyle large, double twistBase, double stepSize, bool roundToNextMultiple, 
                                    string columnSeparator, NumberFormatInfo nf, GlobalStationFormat globalStationFormat)
            : base(stream)
        {
            // A base of 0.0005 throws here, while 0.001 or more passes; the filename constructor
            // checks the same two limits.
            if (twistBase < 0.001) throw new ArgumentOutOfRangeException("twistBase", string.Format(NumberFormatInfo.InvariantInfo, 
                                                                                                    "twistBase is too small (must be > 0): {0}", twistBase));
            if (stepSize < 0.001) throw new ArgumentOutOfRangeException("stepSize", string.Format(NumberFormatInfo.InvariantInfo, "stepSize is too small (must be > 0): {0}",
                                                                                                  stepSize));
            this.nf = nf;
            this.du = system;
            this.large = large;
            this.twistBase = twistBase;
            this.stepSize = stepSize;
            this.roundToNextMultiple = roundToNextMultiple;
            this.globalStationFormat = globalStationFormat;
            
            Init(columnSeparator, nf);
        }

        public GaugeCantTwistWriter(string filename, DistanceUnitSystem system, UnitDisplayStyle large, double twistBase, double stepSize, bool roundToNextMultiple,
                                    string columnSeparator, NumberFormatInfo nf, GlobalStationFormat globalStationFormat)
            : base(filename)
        {
            if (twistBase < 0.001) throw new ArgumentOutOfRangeException("twistBase", string.Format(NumberFormatInfo.InvariantInfo, 
                                                                                                    "twistBase is too small (must be > 0): {0}", twistBase));
            if (stepSize < 0.001) throw new ArgumentOutOfRangeException("stepSize", string.Format(NumberFormatInfo.InvariantInfo, 
                                                                                                  "stepSize is too small (must be > 0): {0}", stepSize));
            this.nf = nf;
            this.du = system;
            this.large = large;
            this.twistBase = twistBase;
            this.stepSize = stepSize;
            this.roundToNextMultiple = roundToNextMultiple;
            this.globalStationFormat = globalStationFormat;
            
            Init(columnSeparator, nf);
        }

        public void WriteTrack(BSplineTrack track, string trackName)
        {
            if (track == null) throw new ArgumentNullException("track");

            // Numbering starts at 0 and is post-incremented, so the first sampled point is row 0
            // and the numbers follow the order in which GenerateData yields points.
            int trackNr = 0;

            foreach (ITrackInfo ti in TrackWriter.GenerateData(track, stepSize, roundToNextMultiple))
            {
                WriteCsvItem(track, trackName, ti, trackNr++);
            }
        }
        
        #region private methods

        /// <summary>
        /// Every distance column gets the symbol of the large unit in brackets, for example "Gauge
        /// [m]" if that symbol were m; the last "Twist" column carries no unit because it holds the
        /// unscaled twist value.
        /// </summary>
        string[] GetHeaderFields()
        {
            string str = "[" + Brimeto.Rw.Core.Units.UnitExtensions.Symbol(large.Unit) + "]";

            return new string[]
            {
                "Comment",
                "Nr",
                "Global Station " + str,
                "Curve ID",
                "Local Station " + str,
                "Station " + str,
                "Gauge " + str,
                "Cant " + str,
                "Twist " + str,
                "Twist",
            };
        }

        void WriteCsvItem(BSplineTrack track, string trackName, ITrackInfo ti, int nr)
        {
            // Each row is assembled in memory and handed to the writer in a single WriteLine call.
            StringBuilder bldr = new StringBuilder(64);

            bldr.Append(trackName);
            bldr.Append(FieldSeparator);

            // The row number is the counter passed in from WriteTrack, not a value taken from the
            // track.
            bldr.Append(nr);
            bldr.Append(FieldSeparator);

            // global station
            bldr.Append(ti.GlobalStation.Format(0, large, nf, false));
            bldr.Append(FieldSeparator);

            // curve ID
            bldr.Append((int) globalStationFormat);
            // The curve ID column holds the numeric value of the configured GlobalStationFormat,
            // which is the same for every row.
            bldr.Append(FieldSeparator);

            // local station
            bldr.Append(ti.GlobalStation.Format(globalStationFormat, large, nf, false));
            // This column formats the same GlobalStation as the first one, but with the configured
            // format instead of 0, so the two columns show one station in two ways.
            bldr.Append(FieldSeparator);

            // local station
            AppendDistanceField(ti.LocalStation - track.LocalBeginStation, bldr);

            // gauge
            AppendDistanceField(ti.Gauge, bldr);

            // cant
            AppendDistanceField(ti.GetSignedCant(), bldr);
            
            ITrackInfo twistTi;

            // The twist partner lies twistBase further along in internal stations; near the end of
            // the track that point may not exist, so this call decides whether twist can be
            // written.
            if (track.TryEvaluateAtInternalStation(ti.InternalStation + twistBase, out twistTi))
            {
                double twist = Twist.CalculateSigned(ti, twistTi);
                // The twist is scaled by the base length and written as a distance, followed by
                // the unscaled twist; e.g. a twist of 0.0005 with a base of 3.0 gives 0.0015.
                double twistMm = twist * twistBase;
                AppendDistanceField(twistMm, bldr);
                AppendField(twist, bldr);
            }
            else
            {
                // Without a partner point, only one separator is appended in place of the two
                // twist columns.
                bldr.Append(FieldSeparator);
            }

            WriteLine(bldr.ToString());
        }

        void AppendField(double d, StringBuilder bldr)
        {
            // Plain numbers use the DistanceEditor's double format string with the writer's
            // NumberFormatInfo, so the decimal separator follows nf rather than the current
            // culture.
            bldr.Append(d.ToString(Controllers.Generic.DistanceEditor.DoubleRepresentationFormat, nf));
            bldr.Append(FieldSeparator);
        }

        #endregion private methods
    }
}
