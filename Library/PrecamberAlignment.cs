/*
 * Applies precamber height differences to forward transforms. Align2Cart lets the base alignment
 * compute a result and stores a clone of it for InitialTrafoResult. It then raises the reference
 * line elevation by the calculator's height difference at the result's station. Precamber records
 * come either from a file read at construction or from a supplied list, and SetPrecamber turns
 * them into a calculator. The reverse Cart2Align transforms are not supported.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.JalneLin;
using Brimeto.Rw.JalneLin.IO.Import;
using Brimeto.Rw.JalneLin.Precamber;
using TortaDex;

internal class PrecamberAlignment : AlignmentCalculator
{
    /// <summary>
    /// Starts as an empty calculator, so the field is not null before records arrive. SetPrecamber
    /// replaces it when records are given.
    /// </summary>
    protected PrecamberCalculator precamberCalculator = new PrecamberCalculator();

    /// <summary>
    /// True only when a non-empty record list was set; it gates the elevation change in Align2Cart.
    /// </summary>
    protected bool hasPrecamber;

    /// <summary>
    /// Snapshot from before the precamber change. Each subclass that overrides InitialTrafoResult
    /// keeps its own snapshot, so this one is returned only where no override exists, as in
    /// HeightOffsetAlignment.
    /// </summary>
    private TrafoResult initialResult;

    public PrecamberAlignment()
    {
    }

    public PrecamberAlignment(bool horOutsideStn, bool up, bool stationOnParallelRefAlign, bool indirectCant, bool stationOnAlign, bool hGFailFlag, string hFile, string cFile, string vFile, string cantFile, string gExtFile, VerticalCurveType es, double alignOffsetTolerance)
        : base(horOutsideStn, up, stationOnParallelRefAlign, indirectCant, stationOnAlign, hGFailFlag, hFile, cFile, vFile, cantFile, gExtFile, es, alignOffsetTolerance)
    {
    }

    public PrecamberAlignment(bool horOutsideStn, bool up, bool stationOnParallelRefAlign, bool indirectCant, bool stationOnAlign, bool hGFailFlag, string hFile, string cFile, string vFile, string cantFile, string gExtFile, VerticalCurveType es, double alignOffsetTolerance, string precamberFile)
        : base(horOutsideStn, up, stationOnParallelRefAlign, indirectCant, stationOnAlign, hGFailFlag, hFile, cFile, vFile, cantFile, gExtFile, es, alignOffsetTolerance)
    {
        base.PrecamberFilePath = precamberFile;
        PrecamberReader precamberReader = new PrecamberReader();
        // Records read from the file are kept in PrecamberRecords and go through the same
        // SetPrecamber path as the list constructor.
        PrecamberRecords = precamberReader.Read(precamberFile);
        SetPrecamber(PrecamberRecords);
    }

    public PrecamberAlignment(bool horOutsideStn, bool up, bool stationOnParallelRefAlign, bool indirectCant, bool stationOnAlign, bool hGFailFlag, string hFile, string cFile, string vFile, string cantFile, string gExtFile, VerticalCurveType es, double alignOffsetTolerance, List<Brimeto.Rw.JalneLin.Interfaces.IPrecamberRecord> precamberList)
        : base(horOutsideStn, up, stationOnParallelRefAlign, indirectCant, stationOnAlign, hGFailFlag, hFile, cFile, vFile, cantFile, gExtFile, es, alignOffsetTolerance)
    {
        base.PrecamberFilePath = "";
        PrecamberRecords = precamberList;
        SetPrecamber(PrecamberRecords);
    }

    public override TrafoResult Align2Cart(double horPosEast, double horPosNorth, double level, double geoidHeight, double vehicleHeight)
    {
        TrafoResult result = base.Align2Cart(horPosEast, horPosNorth, level, geoidHeight, vehicleHeight);
        initialResult = result.Clone();
        if (hasPrecamber)
        {
            double heightDiff = precamberCalculator.GetHeightDiff(result.Station);
            // Differences of 1E-07 or less in magnitude are skipped, so zero precamber leaves the
            // elevation exactly as the base computed it.
            if (Math.Abs(heightDiff) > 1E-07)
            {
                result.RefLinePoint.Elevation += heightDiff;
            }
        }

        return result;
    }

    public override TrafoResult Cart2Align(Measurement meas, Parameter param)
    {
        throw new NotSupportedException();
    }

    public override TrafoResult Cart2Align(Measurement meas, double quality, double relCL)
    {
        throw new NotSupportedException();
    }

    public override TrafoResult InitialTrafoResult => initialResult;

    private void SetPrecamber(System.Collections.Generic.List<Brimeto.Rw.JalneLin.Interfaces.IPrecamberRecord> precamberRecords)
    {
        // A null list leaves the default calculator in place and hasPrecamber false. An empty list
        // builds a calculator but still leaves hasPrecamber false.
        if (precamberRecords == null)
        {
            return;
        }

        precamberCalculator = new PrecamberCalculator(precamberRecords);
        hasPrecamber = precamberRecords.Count > 0;
    }
}
