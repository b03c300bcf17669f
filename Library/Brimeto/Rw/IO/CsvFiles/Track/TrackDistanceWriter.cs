/*
 * Compares a compared track against a reference track and collects offsets at sampled points. The
 * constructor writes a text title block. InitializeWriter must then supply the three
 * point-selection delegates, because FindMatch calls them for every sample. WriteTrack finds the
 * range both tracks share and walks the compared track in internal-station steps of stepSize
 * between its ends. For each sample it projects the chosen midpoint, then one rail point, onto the
 * reference track. Samples whose projections fail are left out, and the remaining matches go
 * through PrepareResults and WriteResult.
 */
#region using

using System;
using System.Collections.Generic;
using System.Globalization;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

#endregion using

namespace Brimeto.Rw.IO.CsvFiles.Track
{
    public partial class TrackDistanceWriter : CsvStreamWriter
    {
        #region fields

        readonly NumberFormatInfo nf;
        readonly UnitDisplayStyle large;
        readonly UnitDisplayStyle small;

        /// <summary>
        /// These two constants are passed unchanged as the two flag arguments of GetSharedRange.
        /// </summary>
        const bool DistinctNoCheck = true;
        const bool MonotonicNoCheck = true;

        readonly GlobalStationFormat globalStationFormat;
        /// <summary>
        /// The delegates set by InitializeWriter pick the left rail, middle and right rail points
        /// from a track evaluation; they are applied to points of both tracks.
        /// </summary>
        Func<ITrackInfo, Point3D> leftRailFunc;
        Func<ITrackInfo, Point3D> midPointFunc;
        Func<ITrackInfo, Point3D> rightRailFunc;

        #endregion fields

        public TrackDistanceWriter(string referenceTrack, string referenceTrackType, string comparedTrack, string comparedTrackType, string project,
                                   string filename, UnitDisplayStyle large, UnitDisplayStyle small, char columnSeparator, NumberFormatInfo nf,
                                   GlobalStationFormat globalStationFormat)
            : base(filename)
        {
            this.large = large;
            this.small = small;
            this.nf = nf;

            this.globalStationFormat = globalStationFormat;
            FieldSeparator = columnSeparator;
            InitializeOutput(referenceTrack, referenceTrackType, comparedTrack, comparedTrackType, project);
        }

        /// <summary>
        /// This may be called again to replace the delegates; later WriteTrack calls use the latest
        /// set.
        /// </summary>
        public void InitializeWriter(Func<ITrackInfo, Point3D> leftRailFunc, Func<ITrackInfo, Point3D> midPointFunc, Func<ITrackInfo, Point3D> rightRailFunc)
        {
            this.leftRailFunc = leftRailFunc;
            this.midPointFunc = midPointFunc;
            this.rightRailFunc = rightRailFunc;
        }

        public void WriteTrack(BSplineTrack referenceTrack, BSplineTrack comparedTrack, double stepSize)
        {
            if (referenceTrack == null) throw new ArgumentNullException("referenceTrack");
            if (comparedTrack == null) throw new ArgumentNullException("comparedTrack");

            ITrackInfo startTi, endTi;

            // startTi and endTi bound the shared range, taken from the compared track.
            Direction dir = comparedTrack.GetSharedRange(referenceTrack, DistinctNoCheck, MonotonicNoCheck, out startTi, out endTi);

            // Step counting starts at 1 because the start point is matched separately, and the
            // loop stops before endInternal so that the end point is matched once afterwards.
            // Example: start 0, end 10 and stepSize 3 sample 0, 3, 6, 9 and 10; with stepSize 5 it
            // samples 0, 5 and 10, since 10 < 10 fails.
            int step = 1;
            double startInternal = startTi.InternalStation;
            double endInternal = endTi.InternalStation;
            double stPos;

            List<TrackPointMatch> results = new List<TrackPointMatch>();
            TrackPointMatch r;

            if ((r = FindMatch(referenceTrack, startTi)) != null) results.Add(r);

            // Each position is computed as start plus step times stepSize, not by repeated
            // addition, so rounding error does not build up over many steps.
            while ((stPos = startInternal + step * stepSize) < endInternal)
            {
                if ((r = FindMatch(referenceTrack, comparedTrack.EvaluateAtInternalStation(stPos))) != null)
                        results.Add(r);

                step++;
            }
            if ((r = FindMatch(referenceTrack, endTi)) != null)
                    results.Add(r);

            PrepareResults(results);
            WriteResult(results);
        }
        private TrackPointMatch FindMatch(BSplineTrack track, ITrackInfo ti)
        {
            Point3D left = leftRailFunc(ti);
            Point3D middle = midPointFunc(ti);
            Point3D right = rightRailFunc(ti);

            ITrackProjectionResult result;

            // The middle point is projected onto the reference track first; if that fails, the
            // sample yields no match.
            if (!track.TryProject(true, middle, true, out result)) return null;

            // A positive dot product of the two forward directions means both tracks run the same
            // way at this point.
            bool sameDirection = Vector3D.DotProduct(result.DirectionForward, ti.DirectionForward) > 0;
            Point3D middleResult = midPointFunc(result);

            Station resultStation = result.GlobalStation;
            CoordinateOffset offsetMiddleMiddle = result.MeasureOffset(middleResult, true, true);
            CoordinateOffset offsetLeftMiddle = result.MeasureOffset(middleResult, true, false);

            // The sign of the lateral offset of the projected midpoint sets left2Right, which
            // together with sameDirection picks the rail to project next.
            bool left2Right = offsetLeftMiddle.Lateral > 0;

            ITrackProjectionResult result2;

            // The left rail point is projected when left2Right equals sameDirection, and the right
            // rail point otherwise; a failed projection drops the sample.
            if (!((left2Right == sameDirection)
                ? track.TryProject(true, left, true, out result2)
                : track.TryProject(true, right, true, out result2))) return null;

            // On the second projection, the right rail is taken when left2Right is true and the
            // left rail otherwise.
            Point3D projectionResult = left2Right ? rightRailFunc(result2) : leftRailFunc(result2);
            CoordinateOffset rightMiddle = result2.MeasureOffset(projectionResult, true, true);

            // The station comes from the first projection. Both rail offsets are measured from the
            // same point and differ only in the last MeasureOffset argument, as do the two
            // midpoint offsets.
            return new TrackPointMatch
            {
                Station = resultStation,
                NearOffset = offsetMiddleMiddle,
                FarOffset = offsetLeftMiddle,
                NearRailOffset = rightMiddle,
                FarRailOffset = result2.MeasureOffset(projectionResult, true, false),
            };
        }

        private void InitializeOutput(string referenceTrack, string referenceTrackType, string comparedTrack, string comparedTrackType, string project)
        {
            // Labels and values in the title block are aligned with tab characters.
            char sp = '\t';

            this.WriteLine(new string('=', 64));

            WriteLine(new string(sp, 4) + "AS BUILD / ALIGN OVERVIEW");

            this.WriteLine(new string('=', 64));
            this.Write(this.NewLine);

            // The date is the current date at the time of writing, in the short date form of the
            // current culture.
            this.WriteLine("Date : " + new string(sp, 4) + System.DateTime.Now.ToShortDateString());
            this.WriteLine("Project : " + new string(sp, 2) + project);

            this.WriteLine(string.Format("Reference: {0}{0}{1} ({2})", sp, referenceTrack, referenceTrackType));
            this.WriteLine("Compared : " + new string(sp, 2) + comparedTrack + " (" + comparedTrackType + ")");

            this.Write(this.NewLine);
        }

        /// <summary>
        /// Station columns carry the large unit and every offset, angle and delta column carries
        /// the small unit, each symbol in brackets.
        /// </summary>
        private void WriteColumnHeaders()
        {
            string largeStr = "[" + Brimeto.Rw.Core.Units.UnitExtensions.Symbol(large.Unit) + "]";
            string smallStr = "[" + Brimeto.Rw.Core.Units.UnitExtensions.Symbol(small.Unit) + "]";

            string[] fields = new string[]
            {
                "Local Station " + largeStr,
                "Curve ID",
                "Global Station " + largeStr,
                "Midpoint Rail Ref.<->Comp. Offsets " + smallStr,
                "Rightrail Reference " + smallStr,
                "Leftrail Reference " + smallStr,
                "Rightrail Compared " + smallStr,
                "Leftrail Compared " + smallStr,
                "Midpoint Rail Compared Offsets " + smallStr,
                "Angle " + smallStr,
                "Station Delta " + smallStr,
            };

            this.WriteLine(new string('-', 64));
            this.WriteFields(fields);
            this.WriteLine(new string('-', 64));
        }

        /// <summary>
        /// Holds one matched sample: the reference station and the four offsets measured there.
        /// </summary>
        private class TrackPointMatch
        {
            public Station Station { get; set; }

            public CoordinateOffset NearOffset { get; set; }
            public CoordinateOffset FarOffset { get; set; }
            public CoordinateOffset NearRailOffset { get; set; }
            public CoordinateOffset FarRailOffset { get; set; }
        }
    }
}
