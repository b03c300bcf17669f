/*
 * Keeps one trolley calibration as a row of msi_trolley_calibration: a serial, a timestamp, a
 * sensor type, five numeric parameters, links to a trolley and three result records, and a state
 * word. Every property setter writes its own column straight to the row with the current _id. Init
 * fills the links and the state, then looks for a row of the same trolley. If every parameter
 * matches, it reuses that row's id and timestamp; otherwise it inserts a new row. Linked objects
 * are loaded lazily from their stored ids through the context's Factory and cached. The Changed
 * flag lives in bit 0 of the state column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.TalvoDor.Constants;
using RenlaRex;
using static System.String;

internal class DbTrolleyCalibration : TrolleyCalibration, IIdentifiable
{
    private readonly DatabaseContext _context;
    private readonly string _tableName = "msi_trolley_calibration";
    private int _id;
    /// <summary>
    /// Row ids of the linked objects. 0 means no link, and the lazy getters load only when the id
    /// is non-zero.
    /// </summary>
    private int _trolleyId;
    private int _inclinationResultId;
    private int _gaugeResultId;
    private int _odometerResultId;

    /// <summary>
    /// Cached linked objects, filled by a setter, by Init or by the first getter call.
    /// </summary>
    private Trolley _trolley;
    private InclinationCalibrationResult _inclinationResult;
    private GaugeCalibrationResult _gaugeResult;
    private OdometerCalibrationResult _odometerResult;

    private string _serial = "";
    private InclinationSensorType _inclinationSensorType;
    private double _inclinationCalib;
    private double _gaugeCalib;
    private double _gaugeScale;
    private double _odometerScale;
    private double _odometerTpm;
    private DateTime _timestamp;
    /// <summary>
    /// Persisted state word. Bit 0 mirrors _changed, and SetState, BuildState and UpdateState keep
    /// the two in step.
    /// </summary>
    private int _state;
    private bool _changed;

    public DbTrolleyCalibration(DatabaseContext context)
    {
        _context = context;
    }

    /// <summary>
    /// Builds an instance from values already stored, so nothing is written. SetState derives
    /// Changed from bit 0 of state.
    /// </summary>
    public DbTrolleyCalibration(int id, string serial, DateTime timestamp, InclinationSensorType sensorType, double inclinationCalib, double gaugeScale, double gaugeCalib, double odometerScale, double odometerTpm, int inclinationResultId, int gaugeResultId, int odometerResultId, int trolleyId, int state, DatabaseContext context) : this(context)
    {
        _id = id;
        _trolleyId = trolleyId;
        _inclinationResultId = inclinationResultId;
        _gaugeResultId = gaugeResultId;
        _odometerResultId = odometerResultId;
        _serial = serial;
        _inclinationSensorType = sensorType;
        _inclinationCalib = inclinationCalib;
        _gaugeScale = gaugeScale;
        _gaugeCalib = gaugeCalib;
        _odometerScale = odometerScale;
        _odometerTpm = odometerTpm;
        _timestamp = timestamp;
        SetState(state);
    }

    /// <summary>
    /// Inserts a row from the given values together with the serial, link ids and state already
    /// held in fields, so Init must set those fields before calling it.
    /// </summary>
    private void InsertRecord(DateTime timestamp, InclinationSensorType sensorType, double inclinationCalib, double gaugeScale, double gaugeCalib, double odometerScale, double odometerTpm)
    {
        _timestamp = timestamp;
        using (var command = _context.DbManager.Open(true))
        {
            var columns = /*serial_number*/"serial_number" + "," +
                          /*timestamp*/"timestamp" + "," +
                          /*inclination_sensor_type*/"inclination_sensor_type" + "," +
                          /*inclination_calib*/"inclination_calib" + "," +
                          /*gauge_scale*/"gauge_scale" + "," +
                          /*gauge_calib*/"gauge_calib" + "," +
                          /*odometer_scale*/"odometer_scale" + "," +
                          /*odometer_tpm*/"odometer_tpm" + "," +
                          /*inclination_result_id*/"inclination_result_id" + "," +
                          /*gauge_result_id*/"gauge_result_id" + "," +
                          /*odometer_result_id*/"odometer_result_id" + "," +
                          /*trolley_id*/"trolley_id" + "," +
                          /*state*/"state";

            // Only the serial is bound through the ? placeholder. All other values are spliced
            // into the SQL: doubles use the context's NumberFormat, the timestamp goes through
            // TimestampConverter.ToLongDB and the sensor type is stored as its integer.
            var sql = "INSERT INTO " + _tableName + "(" + columns + ")" +
                      "values" + "(" + "?" + "," +
                      AlneLor.Conversions.TimestampConverter.ToLongDB(_timestamp) + "," +
                      Convert.ToInt32(sensorType) + "," +
                      inclinationCalib.ToString(_context.NumberFormat) + "," +
                      gaugeScale.ToString(_context.NumberFormat) + "," +
                      gaugeCalib.ToString(_context.NumberFormat) + "," +
                      odometerScale.ToString(_context.NumberFormat) + "," +
                      odometerTpm.ToString(_context.NumberFormat) + "," +
                      _inclinationResultId + "," +
                      _gaugeResultId + "," +
                      _odometerResultId + "," +
                      _trolleyId + "," +
                      _state + ")";


            command.CommandText = sql;
            command.Parameters.Add(new SQLiteParameter(/*serial*/"serial", _serial));
            // _id takes last_insert_rowid only if a row was inserted; otherwise it keeps its
            // previous value.
            if (command.ExecuteNonQuery() != 0)
            {
                command.CommandText = "SELECT last_insert_rowid()";
                _id = Convert.ToInt32(command.ExecuteScalar());
            }
        }

        _context.DbManager.Close();
    }

    /// <summary>
    /// Matches any IIdentifiable with the same id, not only calibrations, so an unsaved calibration
    /// (id 0) equals any other identifiable object with id 0. GetHashCode returns the same id,
    /// which keeps the two consistent.
    /// </summary>
    public override bool Equals(object obj)
    {
        if ((obj is IIdentifiable other) && (_id == other.Id)) return true;

        return false;
    }

    public override int GetHashCode()
    {
        return _id;
    }

    public int Id => _id;

    public override string Serial
    {
        get => _serial;
        set
        {
            // The UPDATE runs only when the serial actually differs. The new value is bound as a
            // parameter and the row is chosen by the current _id.
            if (value != _serial)
            {
                _serial = value;
                using (var command = _context.DbManager.Open(true))
                {
                    command.CommandText = "UPDATE " + _tableName + " SET " + /*serial_number*/"serial_number" + "=?" + " WHERE " +
                                  /*id*/"id" + "=" +
                                  _id;
                    command.Parameters.Add(new SQLiteParameter(/*serial*/"serial", _serial));
                    command.ExecuteNonQuery();
                }

                _context.DbManager.Close();
            }
        }
    }

    public override DateTime Timestamp => _timestamp;

    public override InclinationSensorType InclinationSensor
    {
        get => _inclinationSensorType;
        set
        {
            if (value != _inclinationSensorType)
            {
                _inclinationSensorType = value;
                using (var command = _context.DbManager.Open(true))
                {
                    // The enum is stored as its integer value, the same encoding Init reads back
                    // through Enum.ToObject.
                    command.CommandText = "UPDATE " + _tableName + " SET " + /*inclination_sensor_type*/"inclination_sensor_type" + "=" +
                                  Convert.ToInt32(_inclinationSensorType) + " " +
                                  "WHERE " + /*id*/"id" + "=" + _id;
                    command.ExecuteNonQuery();
                }

                _context.DbManager.Close();
            }
        }
    }

    public override double InclinationCalib
    {
        get => _inclinationCalib;
        set
        {
            // The UPDATE runs only when IsEqual reports a difference, so assigning the same value
            // again causes no write. The other numeric setters follow this same pattern.
            if (!value.IsEqual(_inclinationCalib))
            {
                _inclinationCalib = value;
                using (var command = _context.DbManager.Open(true))
                {
                    command.CommandText = "UPDATE " + _tableName + " SET " + /*inclination_calib*/"inclination_calib" + "=" + _inclinationCalib.ToString(_context.NumberFormat) + " " +
                                  "WHERE " + /*id*/"id" + "=" + _id;
                    command.ExecuteNonQuery();
                }

                _context.DbManager.Close();
            }
        }
    }

    public override double GaugeScale
    {
        get => _gaugeScale;
        set
        {
            if (!value.IsEqual(_gaugeScale))
            {
                _gaugeScale = value;
                using (var command = _context.DbManager.Open(true))
                {
                    command.CommandText = "UPDATE " + _tableName + " SET " + /*gauge_scale*/"gauge_scale" + "=" + _gaugeScale.ToString(_context.NumberFormat) + " " +
                                  "WHERE " + /*id*/"id" + "=" + _id;
                    command.ExecuteNonQuery();
                }

                _context.DbManager.Close();
            }
        }
    }

    public override double GaugeCalib
    {
        get => _gaugeCalib;
        set
        {
            if (!value.IsEqual(_gaugeCalib))
            {
                _gaugeCalib = value;
                using (var command = _context.DbManager.Open(true))
                {
                    command.CommandText = "UPDATE " + _tableName + " SET " + /*gauge_calib*/"gauge_calib" + "=" + _gaugeCalib.ToString(_context.NumberFormat) +
                                  " WHERE " + /*id*/"id" + "=" + _id;
                    command.ExecuteNonQuery();
                }

                _context.DbManager.Close();
            }
        }
    }

    public override double OdometerScale
    {
        get => _odometerScale;
        set
        {
            if (!value.IsEqual(_odometerScale))
            {
                _odometerScale = value;
                using (var command = _context.DbManager.Open(true))
                {
                    command.CommandText = "UPDATE " + _tableName + " SET " + /*odometer_scale*/"odometer_scale" + "=" +
                                  _odometerScale.ToString(_context.NumberFormat) + " WHERE " +
                                  /*id*/"id" + "=" + _id;
                    command.ExecuteNonQuery();
                }

                _context.DbManager.Close();
            }
        }
    }

    public override double OdometerTpm
    {
        get => _odometerTpm;
        set
        {
            if (!value.IsEqual(_odometerTpm))
            {
                _odometerTpm = value;
                using (var command = _context.DbManager.Open(true))
                {
                    command.CommandText = "UPDATE " + _tableName + " SET " + /*odometer_tpm*/"odometer_tpm" + "=" + _odometerTpm.ToString(_context.NumberFormat) +
                                  " WHERE " + /*id*/"id" + "=" + _id;
                    command.ExecuteNonQuery();
                }

                _context.DbManager.Close();
            }
        }
    }

    public override bool Changed
    {
        get => _changed;
        set
        {
            // Changing the flag rebuilds the state word and writes it only if the word changed.
            // BuildState sets bit 0 alone, so true stores 1 and false stores 0, dropping any other
            // bits loaded from the database.
            if (_changed != value)
            {
                _changed = value;
                UpdateState(BuildState());
            }
        }
    }

    public override Trolley Trolley
    {
        get
        {
            // Loads the trolley from the Factory on first access when a non-zero id is stored. If
            // the Factory returns null, the cache stays null and the next call tries again.
            if (_trolley == null)
                if (_trolleyId != 0)
                    _trolley = _context.Factory.GetTrolley(_trolleyId);
            return _trolley;
        }
        set
        {
            // A reference comparison decides whether to write. A null trolley, or one that is not
            // IIdentifiable, is stored as trolley_id 0.
            if (_trolley != value)
            {
                _trolleyId = 0;
                _trolley = value;
                if (_trolley is IIdentifiable identifiable)
                    _trolleyId = identifiable.Id;
                using (var command = _context.DbManager.Open(true))
                {
                    command.CommandText = "UPDATE " + _tableName + " SET " + /*trolley_id*/"trolley_id" + "=" + _trolleyId + " WHERE " + /*id*/"id" + "="
                                  + _id;
                    command.ExecuteNonQuery();
                    // Assigning through Serial stores the trolley name (empty for null) and, when
                    // it differs, writes serial_number with its own UPDATE; only then is name
                    // compared with _serial.
                    var name = Serial = _trolley != null ? _trolley.Name : "";
                    if (!name.Equals(_serial))
                    {
                        _serial = name;
                        command.CommandText = "UPDATE " + _tableName + " SET " + /*serial_number*/"serial_number" + "=? WHERE " + /*id*/"id" + "=" + _id;
                        command.Parameters.Add(new SQLiteParameter(/*serial*/"serial", _serial));
                        command.ExecuteNonQuery();
                    }
                }

                _context.DbManager.Close();
            }
        }
    }

    public override InclinationCalibrationResult InclinationSensorCalibrationResult
    {
        get
        {
            // The stored id is passed to Factory.GetPrism, and the result is wrapped in a
            // DbInclinationCalibration with false as the last argument and cached. The gauge and
            // odometer getters do the same with their own id and wrapper type.
            if (_inclinationResult == null) 
                if (_inclinationResultId != 0) 
                    _inclinationResult = new DbInclinationCalibration(_context.Factory.GetPrism(_inclinationResultId), _context, false);

            return _inclinationResult;
        }
        set
        {
            // Reference comparison again. A result that is not IIdentifiable is linked as id 0,
            // though it is still cached in memory.
            if (_inclinationResult != value)
            {
                _inclinationResultId = 0;
                _inclinationResult = value;
                if (_inclinationResult is IIdentifiable identifiable)
                    _inclinationResultId = identifiable.Id;
                using (var command = _context.DbManager.Open(true))
                {
                    command.CommandText = "UPDATE " + _tableName + " SET " + /*inclination_result_id*/"inclination_result_id" + "=" + _inclinationResultId + " WHERE " +
                                  /*id*/"id" + "=" + _id;
                    command.ExecuteNonQuery();
                }

                _context.DbManager.Close();
            }
        }
    }

    public override GaugeCalibrationResult GaugeSensorCalibrationResult
    {
        get
        {
            if (_gaugeResult == null) 
                if (_gaugeResultId != 0) 
                    _gaugeResult = new DbGaugeCalibration(_context.Factory.GetPrism(_gaugeResultId), _context, false);
                
            return _gaugeResult;
        }
        set
        {
            if (_gaugeResult != value)
            {
                _gaugeResultId = 0;
                _gaugeResult = value;
                if (_gaugeResult is IIdentifiable identifiable)
                    _gaugeResultId = identifiable.Id;
                using (var command = _context.DbManager.Open(true))
                {
                    command.CommandText = "UPDATE " + _tableName + " SET " + /*gauge_result_id*/"gauge_result_id" + "=" + _gaugeResultId + " WHERE " +
                                  /*id*/"id" + "=" + _id;
                    command.ExecuteNonQuery();
                }

                _context.DbManager.Close();
            }
        }
    }

    public override OdometerCalibrationResult OdometerSensorCalibrationResult
    {
        get
        {
            if (_odometerResult == null)
                if (_odometerResultId != 0) 
                    _odometerResult = new DbOdometerCalibration(_context.Factory.GetPrism(_odometerResultId), _context, false);
            return _odometerResult;
        }
        set
        {
            if (_odometerResult != value)
            {
                _odometerResultId = 0;
                _odometerResult = value;
                if (_odometerResult is IIdentifiable identifiable)
                    _odometerResultId = identifiable.Id;
                using (var command = _context.DbManager.Open(true))
                {
                    command.CommandText = "UPDATE " + _tableName + " SET " + /*odometer_result_id*/"odometer_result_id" + "=" + _odometerResultId + " WHERE " +
                                  /*id*/"id" + "=" + _id;
                    command.ExecuteNonQuery();
                }

                _context.DbManager.Close();
            }
        }
    }

    public override void Init(Trolley trolley, DateTime timestamp, InclinationSensorType sensorType,
        double inclinationCalib, double gaugeScale, double gaugeCalib, double odometerScale, double odometerTpm,
        InclinationCalibrationResult inclinationResult, GaugeCalibrationResult gaugeResult, OdometerCalibrationResult odometerResult, bool changed)
    {
        // The serial and state are set first because the lookup below compares _state, and
        // InsertRecord reads _serial, _state and the link ids from fields.
        _serial = trolley != null ? trolley.Name : "";
        _changed = changed;
        _state = BuildState();

        // Links are taken only from IIdentifiable objects. Any other argument leaves that id and
        // cache as they were.
        if (trolley is IIdentifiable trolleyItem)
        {
            _trolleyId = trolleyItem.Id;
            _trolley = trolley;
        }

        if (inclinationResult is IIdentifiable inclinationItem)
        {
            _inclinationResultId = inclinationItem.Id;
            _inclinationResult = inclinationResult;
        }

        if (gaugeResult is IIdentifiable gaugeItem)
        {
            _gaugeResultId = gaugeItem.Id;
            _gaugeResult = gaugeResult;
        }

        if (odometerResult is IIdentifiable odometerItem)
        {
            _odometerResultId = odometerItem.Id;
            _odometerResult = odometerResult;
        }

        // These defaults matter only when no row is found. storedId then stays 0, and that alone
        // forces an insert.
        var storedId = 0;
        var storedTimestamp = DateTime.MinValue;
        var storedSensorType = InclinationSensorType.Unknown;
        var storedInclinationCalib = 100000000d;
        var storedGaugeScale = 100000000d;
        var storedGaugeCalib = 100000000d;
        var storedOdometerScale = 100000000d;
        var storedOdometerTpm = 100000000d;
        var storedInclinationResultId = 0;
        var storedGaugeResultId = 0;
        var storedOdometerResultId = 0;
        var storedState = 0;

        using (var command = _context.DbManager.Open(true))
        {
            // Looks up a row of the same trolley; only the first matching row is compared.
            command.CommandText = "SELECT * " + " FROM " + _tableName + " WHERE " + /*trolley_id*/"trolley_id" + "=" + _trolleyId + ";";
            using (var reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    // SELECT * returns columns in the table's declared order. Column 1 is read and
                    // its value dropped, and column 12 is not read.
                    storedId = reader.GetInt32(0);
                    reader.GetString(1);
                    storedTimestamp = TimestampConverter.ConvertTimeStamp(reader.GetInt64(2));
                    storedSensorType = (InclinationSensorType) Enum.ToObject(typeof(InclinationSensorType), reader.GetInt32(3));
                    storedInclinationCalib = reader.GetDouble(4);
                    storedGaugeScale = reader.GetDouble(5);
                    storedGaugeCalib = reader.GetDouble(6);
                    storedOdometerScale = reader.GetDouble(7);
                    storedOdometerTpm = reader.GetDouble(8);
                    storedInclinationResultId = reader.GetInt32(9);
                    storedGaugeResultId = reader.GetInt32(10);
                    storedOdometerResultId = reader.GetInt32(11);
                    storedState = reader.GetInt32(13);
                }
            }
        }

        _context.DbManager.Close();

        // This is the tolerance given to IsEqual for the five doubles. Ids, sensor type and state
        // must match exactly; for example, with changed true the state is 1, so a stored row with
        // state 0 is never reused even if every parameter matches.
        const double MIN_PARAM_DIFFERENCE = 0.00001;

        if (storedId != 0 &&
            storedGaugeCalib.IsEqual(gaugeCalib, MIN_PARAM_DIFFERENCE) &&
            storedGaugeScale.IsEqual(gaugeScale, MIN_PARAM_DIFFERENCE) &&
            storedGaugeResultId == _gaugeResultId &&
            storedInclinationCalib.IsEqual(inclinationCalib, MIN_PARAM_DIFFERENCE) &&
            storedSensorType == sensorType &&
            storedInclinationResultId == _inclinationResultId &&
            storedOdometerScale.IsEqual(odometerScale, MIN_PARAM_DIFFERENCE) &&
            storedOdometerTpm.IsEqual(odometerTpm, MIN_PARAM_DIFFERENCE) &&
            storedOdometerResultId == _odometerResultId &&
            storedState == _state)
        {
            // Reusing the row keeps the stored timestamp instead of the one passed in, and nothing
            // is written.
            _id = storedId;
            _timestamp = storedTimestamp;
        }
        else
        {
            InsertRecord(timestamp, sensorType, inclinationCalib, gaugeScale, gaugeCalib, odometerScale, odometerTpm);
        }

        // The parameter fields are assigned directly on both paths, bypassing the setters so no
        // extra UPDATEs run.
        _inclinationSensorType = sensorType;
        _inclinationCalib = inclinationCalib;
        _gaugeCalib = gaugeCalib;
        _gaugeScale = gaugeScale;
        _odometerScale = odometerScale;
        _odometerTpm = odometerTpm;
    }

    /// <summary>
    /// Example: state 3 gives Changed true (bit 0 set) and keeps 3 as _state; state 2 gives Changed
    /// false and keeps 2.
    /// </summary>
    private void SetState(int state)
    {
        _changed = IsBitSet(state, 0);
        _state = state;
    }

    private int BuildState()
    {
        // The word starts from zero, so only the Changed bit survives: true gives 1 and false
        // gives 0.
        var state = 0;
        SetBit(ref state, _changed, 0);
        return state;
    }

    private void UpdateState(int state)
    {
        // Writes only when the word differs from the one held.
        if (state != _state)
        {
            _state = state;
            using (var command = _context.DbManager.Open(true))
            {
                command.CommandText = "UPDATE " + _tableName + " SET " + /*state*/"state" + "=" + _state.ToString() + " WHERE " + /*id*/"id" + "=" +
                              _id;
                command.ExecuteNonQuery();
            }

            _context.DbManager.Close();
        }
    }

    private bool IsBitSet(int value, int bit)
    {
        return (value & (1 << bit)) != 0;
    }

    private void SetBit(ref int value, bool set, int bit)
    {
        // With bit 0, set true turns 2 into 3 and set false turns 3 into 2; the other bits are
        // left unchanged.
        if (set)
            value = value | (1 << bit);
        else
            value = value & ~(1 << bit);
    }

    /// <summary>
    /// Collects the angle-table rows linked to this calibration's id, using DbTrolleyAngleRecord's
    /// select list and row mapper. Rows come in the order the database returns them, and the list
    /// is empty when there are none.
    /// </summary>
    public override List<TrolleyAngleRecord> GetAngleTable()
    {
        var records = new List<TrolleyAngleRecord>();
        using (var command = _context.DbManager.Open(true))
        {
            try
            {
                command.CommandText =
                    "SELECT " + DbTrolleyAngleRecord.GetTableName() + " FROM " + "msi_trolley_calibration_tables" + " "
                    + "mtc," + _tableName + " " + "mt" + " WHERE " + /*trolley_calibration_id*/"trolley_calibration_id" + "=" + "trolley_calibration.id AND "
                    + "trolley_calibration.id=" + _id;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        records.Add(DbTrolleyAngleRecord.FromReader(reader, _context, false));
                }
            }
            catch (Exception)
            {
                // On failure the manager is flagged for rollback and closed before the exception
                // is rethrown, so the Close after the block runs only on success.
                _context.DbManager.RollBack = true;
                _context.DbManager.Close();
                throw;
            }
        }

        _context.DbManager.Close();
        return records;
    }

    public override void ClearAngleTable()
    {
        // Deletes every angle-table row whose trolley_calibration_id is this id, then sets _id to
        // 0. A repeat call therefore does nothing, and the instance then equals other id-0
        // objects.
        if (_id > 0)
        {
            using (var command = _context.DbManager.Open(true))
            {
                command.CommandText = "DELETE FROM " + "msi_trolley_calibration_tables" + " WHERE " + /*trolley_calibration_id*/"trolley_calibration_id" +
                              "=" +
                              _id;
                command.ExecuteNonQuery();
            }

            _context.DbManager.Close();
            _id = 0;
        }
    }
}
