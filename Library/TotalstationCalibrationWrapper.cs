/*
 * Presents a total-station calibration result over a CalibrationData2 record. Every property read
 * and write passes straight through to that record, and the record's id is used as identity. Most
 * properties map to record members under other names, and Init passes its values to
 * CalibrationData2.Init in its own order, so changing either mapping changes which record member a
 * value reaches. The static helpers compare results by id, treating two nulls, or id 0 with null,
 * as a match.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.TalvoDor.Constants;
using RenlaRex;
using static System.String;

internal class TotalstationCalibrationWrapper : TotalstationCalibrationResult, IIdentifiable
{
    private readonly DatabaseContext _context;
    private readonly bool _isReadOnly;
    private readonly CalibrationData2 _data;

    public TotalstationCalibrationWrapper(DatabaseContext context, bool isReadOnly)
    {
        _isReadOnly = isReadOnly;
        _context = context;
        // Creates a new CalibrationData2 sharing this wrapper's context and read-only flag.
        _data = new CalibrationData2(_context, _isReadOnly);
    }

    public TotalstationCalibrationWrapper(MeasurementRecord record, DatabaseContext context, bool isReadOnly)
    {
        _isReadOnly = isReadOnly;
        _context = context;

        // The record must be a CalibrationData2. Otherwise _data stays null, and any member that
        // reads it, Id included, throws a NullReferenceException.
        if (record is CalibrationData2 data)
            _data = data;
    }

    internal TotalstationCalibrationWrapper(CalibrationData2 data, DatabaseContext context, bool isReadOnly)
    {
        _isReadOnly = isReadOnly;
        _context = context;
        _data = data;
    }

    public override string Serial
    {
        get => _data.Serial;
        set => _data.Serial = value;
    }

    public override DateTime Timestamp
    {
        get => _data.Timestamp;
        set => _data.Timestamp = value;
    }

    public override double CalibNew
    {
        get => _data.CalibNew;
        set => _data.CalibNew = value;
    }

    public override double CalibOld
    {
        get => _data.CalibOld;
        set => _data.CalibOld = value;
    }

    public override double MeasureHorAngleSide1
    {
        // From here the names differ from the record members behind them: MeasureHorAngleSide1
        // uses _data.Scale, and Gauge uses _data.MeasureDistanceSide2.
        get => _data.Scale;
        set => _data.Scale = value;
    }

    public override double MeasureVertAngleSide1
    {
        get => _data.ReferenceValue;
        set => _data.ReferenceValue = value;
    }

    public override double MeasureDistanceSide1
    {
        get => _data.Gauge;
        set => _data.Gauge = value;
    }

    public override double InclinationSide1
    {
        get => _data.RefGauge;
        set => _data.RefGauge = value;
    }

    public override double MeasureHorAngleSide2
    {
        get => _data.CantBase;
        set => _data.CantBase = value;
    }

    public override double MeasureVertAngleSide2
    {
        get => _data.MeasureDistanceSide1;
        set => _data.MeasureDistanceSide1 = value;
    }

    public override double MeasureDistanceSide2
    {
        get => _data.MeasureAngleSide1;
        set => _data.MeasureAngleSide1 = value;
    }

    public override double InclinationSide2
    {
        get => _data.InclinationSide1;
        set => _data.InclinationSide1 = value;
    }

    public override double Gauge
    {
        get => _data.MeasureDistanceSide2;
        set => _data.MeasureDistanceSide2 = value;
    }

    public override double RefGauge
    {
        get => _data.MeasureAngleSide2;
        set => _data.MeasureAngleSide2 = value;
    }

    public override double CantBase
    {
        get => _data.InclinationSide2;
        set => _data.InclinationSide2 = value;
    }

    public override void Init(string serial, DateTime timestamp, double calibNew, double calibOld, double horAngleSide1,
        double vertAngleSide1, double distanceSide1, double inclinationSide1, double horAngleSide2, double vertAngleSide2, double distanceSide2, double inclinationSide2, double gauge, double refGauge, double cantBase)
    {
        // Each side's values are passed in vertical, distance, horizontal, inclination order,
        // unlike this method's parameters. The sensor type is always Totalstation, and an empty
        // string and two zeros fill the remaining arguments.
        _data.Init(SensorType.Totalstation, timestamp, serial, "",
            calibNew, calibOld, vertAngleSide1, distanceSide1, horAngleSide1, inclinationSide1, vertAngleSide2, distanceSide2, horAngleSide2, inclinationSide2, gauge, refGauge, cantBase, 0, 0);
    }

    public int Id => _data.Id;

    public static bool AreEqual(TotalstationCalibrationResult first, TotalstationCalibrationResult second)
    {
        // Two nulls are equal. Otherwise both arguments must be wrappers with the same Id, so a
        // non-wrapper result is never equal even to itself.
        if (first == null && second == null)
            return true;

        if (first is TotalstationCalibrationWrapper firstWrapper && second is TotalstationCalibrationWrapper secondWrapper)
            if (firstWrapper.Id == secondWrapper.Id)
                return true;

        return false;
    }

    public static bool IdMatches(int id, TotalstationCalibrationResult calibration)
    {
        // Example: IdMatches(0, null) is true, and IdMatches(5, w) is true when w is a wrapper
        // whose Id is 5. A non-wrapper calibration never matches.
        if (id == 0 && calibration == null)
            return true;

        if (calibration is TotalstationCalibrationWrapper wrapper)
            if (id == wrapper.Id)
                return true;

        return false;
    }

    public override bool Equals(object obj)
    {
        // Matches any IIdentifiable with the same id as the record. GetHashCode returns that id
        // too.
        if ((obj is IIdentifiable other) && (_data.Id == other.Id)) return true;

        return false;
    }

    public override int GetHashCode()
    {
        return Id;
    }
}
