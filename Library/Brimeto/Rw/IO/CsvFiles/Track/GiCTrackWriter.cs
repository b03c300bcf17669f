/*
 * Writes track points as a delimited table with a fixed column set. The columns are an
 * auto-incremented ordinal, an empty station, x and y of the track axis, the lower of the two rail
 * heights, gauge, and absolute cant. CreateExportColumns builds the columns once and hands them to
 * the generic base. Each constructor then calls Init, which writes a comment line and the header
 * before any row. Rows come either from the reference spline's knots inside the track's local
 * range or from fixed steps produced by TrackWriter.GenerateData.
 */
#region using

using System;
using System.Globalization;
using System.IO;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.IO.CsvFiles.Generic;

#endregion using

namespace Brimeto.Rw.IO.CsvFiles.Track
{
    public class GiCTrackWriter : GenericCsvStreamWriter<ITrackInfo>
    {
        #region private methods

        static ICsvExportColumn<ITrackInfo>[] CreateExportColumns(UnitDisplayStyle large, UnitDisplayStyle small, IFormatProvider provider)
        {
            // Gauge and cant use a display style built from small's unit with 0 as its second
            // setting, while the coordinate columns use large unchanged.
            UnitDisplayStyle mmDisplay = new UnitDisplayStyle(small.Unit, 0);

            return new ICsvExportColumn<ITrackInfo>[]
            {
                new AutoincrementExportColumn<ITrackInfo>("ordinal"),
                new StringExportColumn<ITrackInfo>("station", x => string.Empty),
                new DoubleExportColumn<ITrackInfo>("x", large, provider, x => x.GetTrackAxisDbStd().X),
                new DoubleExportColumn<ITrackInfo>("y", large, provider, x => x.GetTrackAxisDbStd().Y),
                new DoubleExportColumn<ITrackInfo>("z", large, provider, x => Math.Min(x.LeftRailAtMidOfRailHead.Z, x.RightRailAtMidOfRailHead.Z)),
                new DoubleExportColumn<ITrackInfo>("gauge", mmDisplay, provider, x => x.Gauge),
                new DoubleExportColumn<ITrackInfo>("cant", mmDisplay, provider, x => Math.Abs(x.GetSignedCant())),
            };
        }
        #endregion private methods

        public GiCTrackWriter(Stream stream, DistanceUnitSystem system, UnitDisplayStyle large, UnitDisplayStyle small, string columnSeparator, NumberFormatInfo nf)
            : base(stream, CreateExportColumns(large, small, nf))
        {
            Init(system, columnSeparator, nf);
        }

        public GiCTrackWriter(string filename, DistanceUnitSystem system, UnitDisplayStyle large, UnitDisplayStyle small, string columnSeparator, NumberFormatInfo nf)
            : base(filename, CreateExportColumns(large, small, nf))
        {
            Init(system, columnSeparator, nf);
        }

        void Init(DistanceUnitSystem system, string columnSeparator, NumberFormatInfo nf)
        {
            // The separator must be exactly one character: "," passes, while "" or ";;" throws
            // with the given text as the message.
            if (columnSeparator.Length == 1) FieldSeparator = columnSeparator[0];
            else throw new ArgumentException(columnSeparator);
            CommentQualifier = ";";
            // The comment line names the unit system and the decimal separator of nf; with a comma
            // separator it ends in "CSV Decimal Separator =,".
            string comment = "GiC Deformation V2.1;" + system + FieldSeparator + "X,Y as Decimal;CSV Decimal Separator =" + nf.NumberDecimalSeparator;
            WriteComment(comment);
            WriteHeader();
        }


        public void WriteTrack(BSplineTrack track)
        {
            if (track == null) throw new ArgumentNullException("track");

            // Only knots between the parametric locations of the local begin and end stations are
            // written; the break relies on the knot array being in ascending order.
            double startPL = track.EvaluateAtLocalStation(track.LocalBeginStation).ParametricSplineLocation;
            double endPL = track.EvaluateAtLocalStation(track.LocalEndStation).ParametricSplineLocation;

            double[] knots = track.LocalTrack.ReferenceSpline.Knots;

            // Starting from NaN makes the first distance test false, so the first knot in range is
            // always written.
            double stepBack = double.NaN;

            foreach (double k in knots)
            {
                if (k < startPL) continue;
                if (k > endPL) break;

                ITrackInfo ti = track.EvaluateAtParametric(k);

                // A knot whose local station lies within 0.001 of the previously written one is
                // skipped, e.g. a repeated knot value that evaluates to the same station yields
                // only one row.
                if (Math.Abs(ti.LocalStation - stepBack) < 0.001) continue; // exclude virtual knot 

                stepBack = ti.LocalStation;

                WriteCsvItem(ti);
            }
        }

        public void WriteTrack(BSplineTrack track, double stepSize, bool roundToNextMultiple)
        {
            if (track == null) throw new ArgumentNullException("track");
            // NaN, infinite, zero and negative step sizes are rejected before sampling starts.
            if (Double.IsNaN(stepSize) || Double.IsInfinity(stepSize) || stepSize <= 0) throw new ArgumentOutOfRangeException("stepSize", "stepSize=" + stepSize.ToString());

            foreach (ITrackInfo x in TrackWriter.GenerateData(track, stepSize, roundToNextMultiple))
            {
                WriteCsvItem(x);
            }
        }
    }
}
