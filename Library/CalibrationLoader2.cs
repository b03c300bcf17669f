using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix.Calibration;

/// <summary>
/// A total station calibration stored as a row of the TotalstationCalibration table, which also
/// holds an Active flag (new rows are active; the calibration list shows only active ones).
/// Setters write each change straight to the row, keyed by Id; Init inserts a new row.
/// </summary>
internal class CalibrationLoader2 : TotalstationCalibration, IIdentifiable
{
    private const string TableName = "TotalstationCalibration";

    private static readonly string[] Columns =
        { "id", "Serial", "Timestamp", "CalibrationHorAngle", "CalibrationVertAngle", "CalibrationResultVId", "CalibrationResultHzId", "Active" };

    private readonly DatabaseContext _context;
    private readonly bool _includeInactive;
    private int _id;
    private string _serial = "";
    private DateTime _timestamp;
    private double _horAngle;
    private double _vertAngle;
    private int _resultVId;
    private int _resultHzId;
    private TotalstationCalibrationResult _resultV;
    private TotalstationCalibrationResult _resultHz;

    public CalibrationLoader2(DatabaseContext context, bool includeInactive)
    {
        _context = context;
        _includeInactive = includeInactive;
    }

    public int Id => _id;

    /// <summary>
    /// The select list of the table without the Active flag, in the order iqm reads it.
    /// </summary>
    public static string iqn()
    {
        return string.Join(",", Columns, 0, Columns.Length - 1);
    }

    /// <summary>
    /// Builds a calibration from the current row of a reader selected with iqn.
    /// </summary>
    public static TotalstationCalibration iqm(DbDataReader reader, DatabaseContext context, bool includeInactive)
    {
        var calibration = new CalibrationLoader2(context, includeInactive);
        calibration._id = reader.GetInt32(0);
        calibration._serial = reader[1] as string ?? "";
        calibration._timestamp = TimestampConverter.ConvertTimeStamp(reader.GetInt64(2));
        calibration._horAngle = reader.GetDouble(3);
        calibration._vertAngle = reader.GetDouble(4);
        calibration._resultVId = reader.GetInt32(5);
        calibration._resultHzId = reader.GetInt32(6);
        return calibration;
    }

    /// <summary>
    /// Loads the calibration with this id, or null when there is none.
    /// </summary>
    public static TotalstationCalibration LoadTotalstationCalibration(int id, DatabaseContext context, bool includeInactive)
    {
        List<TotalstationCalibration> found = CalibrationRows.Select(context, "select " + iqn() + " from " + TableName + " where id=@id", id,
            reader => iqm(reader, context, includeInactive));
        return found.Count > 0 ? found[0] : null;
    }

    public override string Serial
    {
        get => _serial;
        set
        {
            if (value == _serial) return;
            _serial = value;
            CalibrationRows.Update(_context, TableName, _id, Columns[1], value);
        }
    }

    public override DateTime Timestamp
    {
        get => _timestamp;
        set
        {
            if (value == _timestamp) return;
            _timestamp = value;
            CalibrationRows.Update(_context, TableName, _id, Columns[2], TimestampConverter.ToLongDB(value));
        }
    }

    public override double CalibrationHorAngle
    {
        get => _horAngle;
        set
        {
            if (value == _horAngle) return;
            _horAngle = value;
            CalibrationRows.Update(_context, TableName, _id, Columns[3], value);
        }
    }

    public override double CalibrationVertAngle
    {
        get => _vertAngle;
        set
        {
            if (value == _vertAngle) return;
            _vertAngle = value;
            CalibrationRows.Update(_context, TableName, _id, Columns[4], value);
        }
    }

    public override TotalstationCalibrationResult CalibrationResultV
    {
        get => LoadResult(ref _resultV, _resultVId);
        set => SetResult(ref _resultV, ref _resultVId, value, Columns[5]);
    }

    public override TotalstationCalibrationResult CalibrationResultHz
    {
        get => LoadResult(ref _resultHz, _resultHzId);
        set => SetResult(ref _resultHz, ref _resultHzId, value, Columns[6]);
    }

    /// <summary>
    /// A result is loaded from its id when first read; id zero means no result.
    /// </summary>
    private TotalstationCalibrationResult LoadResult(ref TotalstationCalibrationResult result, int id)
    {
        if (result == null && id != 0)
            result = new TotalstationCalibrationWrapper(CalibrationData2.FindById(id, _context, _includeInactive), _context, _includeInactive);
        return result;
    }

    private void SetResult(ref TotalstationCalibrationResult result, ref int id, TotalstationCalibrationResult value, string column)
    {
        if (value == result) return;
        result = value;
        id = value is IIdentifiable identifiable ? identifiable.Id : 0;
        CalibrationRows.Update(_context, TableName, _id, column, id);
    }

    public override void Init(string serial, DateTime timestamp, double calibrationHorAngle, double calibrationVertAngle,
        TotalstationCalibrationResult calibResultV, TotalstationCalibrationResult calibResultHz)
    {
        _serial = serial ?? "";
        _timestamp = timestamp;
        _horAngle = calibrationHorAngle;
        _vertAngle = calibrationVertAngle;
        _resultV = calibResultV;
        _resultVId = calibResultV is IIdentifiable v ? v.Id : 0;
        _resultHz = calibResultHz;
        _resultHzId = calibResultHz is IIdentifiable hz ? hz.Id : 0;
        _id = CalibrationRows.Insert(_context, TableName, Columns,
            new object[] { _serial, TimestampConverter.ToLongDB(_timestamp), _horAngle, _vertAngle, _resultVId, _resultHzId, 1 });
    }

    public override bool Equals(object obj) => obj is IIdentifiable other && _id == other.Id;

    public override int GetHashCode() => _id;
}
