/*
 * Keeps a ProfilerCalibration in one table row. ipo fills the fields from a reader by column
 * position. ipn runs the select by id through CalibrationRows and returns the first match or null.
 * Init inserts a row and keeps the id the database returns. Each setter updates the cached field
 * and then, only on a change, that one column of the row whose id is _id, so edits reach the
 * stored row only after Init or a load has set the id. The linked result is kept as an id and
 * loaded on first read.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix.Calibration;

/// <summary>
/// A profiler calibration stored as a row of the ProfilerCalibration table (id, Serial, Timestamp,
/// Calibration, CalibrationResultId). Setters write each change straight to the row, keyed by Id;
/// Init inserts a new row.
/// </summary>
internal class CalibrationLoader : ProfilerCalibration, IIdentifiable
{
    private const string TableName = "ProfilerCalibration";

    /// <summary>
    /// The order matters: ipo reads these positions, and Insert skips "id" and pairs the rest with
    /// Init's values in order.
    /// </summary>
    private static readonly string[] Columns = { "id", "Serial", "Timestamp", "Calibration", "CalibrationResultId" };

    private readonly DatabaseContext _context;
    /// <summary>
    /// Passed on when the linked result is loaded.
    /// </summary>
    private readonly bool _includeInactive;
    private int _id;
    private string _serial = "";
    private DateTime _timestamp;
    private double _calibration;
    private int _resultId;
    /// <summary>
    /// Null with a nonzero _resultId means the result is not loaded yet.
    /// </summary>
    private ProfilerCalibrationResult _result;

    public CalibrationLoader(DatabaseContext context, bool includeInactive)
    {
        _context = context;
        _includeInactive = includeInactive;
    }

    public int Id => _id;

    /// <summary>
    /// Builds a calibration from the current row of "select * from ProfilerCalibration".
    /// </summary>
    public static ProfilerCalibration ipo(DbDataReader reader, DatabaseContext context, bool includeInactive)
    {
        var calibration = new CalibrationLoader(context, includeInactive);
        calibration._id = reader.GetInt32(0);
        // A NULL or non-string Serial column becomes "".
        calibration._serial = reader[1] as string ?? "";
        calibration._timestamp = TimestampConverter.ConvertTimeStamp(reader.GetInt64(2));
        calibration._calibration = reader.GetDouble(3);
        calibration._resultId = reader.GetInt32(4);
        return calibration;
    }

    /// <summary>
    /// Loads the calibration with this id, or null when there is none.
    /// </summary>
    public static ProfilerCalibration ipn(int id, DatabaseContext context, bool includeInactive)
    {
        // "select *" depends on the table keeping the column order ipo reads by position.
        List<ProfilerCalibration> found = CalibrationRows.Select(context, "select * from " + TableName + " where id=@id", id,
            reader => ipo(reader, context, includeInactive));
        return found.Count > 0 ? found[0] : null;
    }

    public override string Serial
    {
        get => _serial;
        set
        {
            // An unchanged value writes nothing to the database.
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

    public override double Calibration
    {
        get => _calibration;
        set
        {
            if (value == _calibration) return;
            _calibration = value;
            CalibrationRows.Update(_context, TableName, _id, Columns[3], value);
        }
    }

    /// <summary>
    /// Loaded from its id when first read; id zero means no result.
    /// </summary>
    public override ProfilerCalibrationResult CalibrationResult
    {
        get
        {
            // The loaded result is cached, so later reads run no query.
            if (_result == null && _resultId != 0)
                _result = new DbProfilerCalibrationResult(CalibrationData2.FindById(_resultId, _context, _includeInactive), _context, _includeInactive);
            return _result;
        }
        set
        {
            if (value == _result) return;
            _result = value;
            // A result that is not IIdentifiable is stored as id 0, so reloading this row gives no
            // result.
            _resultId = value is IIdentifiable identifiable ? identifiable.Id : 0;
            CalibrationRows.Update(_context, TableName, _id, Columns[4], _resultId);
        }
    }

    public override void Init(string serial, DateTime timestamp, double calibration, ProfilerCalibrationResult calibResult)
    {
        _serial = serial ?? "";
        _timestamp = timestamp;
        _calibration = calibration;
        _result = calibResult;
        _resultId = calibResult is IIdentifiable identifiable ? identifiable.Id : 0;
        // The values follow Columns after "id"; Insert returns 0 when no row was inserted.
        _id = CalibrationRows.Insert(_context, TableName, Columns,
            new object[] { _serial, TimestampConverter.ToLongDB(_timestamp), _calibration, _resultId });
    }

    /// <summary>
    /// Only the id counts, so any two IIdentifiable objects with the same id are equal, whatever
    /// their type.
    /// </summary>
    public override bool Equals(object obj) => obj is IIdentifiable other && _id == other.Id;

    public override int GetHashCode() => _id;
}
