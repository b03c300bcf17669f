/*
 * Maps one database row of profiler point data onto an object whose properties write their changes
 * straight back to that row. Rows are read through Load, which selects by id and passes the reader
 * to FromReader, or created through Init and InsertNew, which insert a row and store its id. Each
 * property setter skips a value it considers unchanged, updates its field, then runs a one-column
 * UPDATE for the current id. Each write opens a command from the context's DbManager and closes
 * the manager afterwards. Related objects such as the profiler, the calibrations, the trolley, the
 * orientation and the target are kept as an id plus a cached object that is loaded on first read.
 * InsertColumns fixes the column order that both the INSERT values and the FromReader indices
 * depend on, so all three must change together.
 */
using System;
using System.Data;

using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Helper;
using Constants = AlneLor.TalvoDor.Constants;


/// <summary>
/// Each instance stands for at most one row, identified by _id. The DatabaseContext supplies three
/// things: the DbManager for commands, the Factory for related objects, and the NumberFormat used
/// when doubles are written into SQL text.
/// </summary>
internal class ProfilerPoint : ProfilerMeasurement, IIdentifiable
{
    /// <summary>
    /// Shared by every setter, the insert, the delete and the lazy loads. It is assigned only in
    /// the constructor.
    /// </summary>
    private DatabaseContext _context;
    /// <summary>
    /// Used only when the profiler calibration is loaded lazily, where it is passed on to
    /// CalibrationLoader.ipn.
    /// </summary>
    private bool _loadFlag;
    /// <summary>
    /// Stays 0 until InsertNew stores the id of the inserted row, and is set back to 0 by Delete.
    /// Every UPDATE and DELETE in this class targets the row with this value.
    /// </summary>
    private int _id;
    /// <summary>
    /// Cached related objects. Each is paired with an id field below, and the id is what the
    /// database column actually holds. The getters fill these fields on demand.
    /// </summary>
    private Profiler _profiler;
    private ProfilerCalibration _profilerCalibration;
    private Trolley _trolley;
    private TrolleyOrientation _trolleyOrientation;
    private TrolleyCalibration _trolleyCalibration;
    private Target _target;
    /// <summary>
    /// Ids written to the *_id columns. A value of 0 means no related object, and a getter loads
    /// only when its id is above 0.
    /// </summary>
    private int _profilerId;
    private int _targetId;
    private int _trolleyOrientationId;
    private int _profilerCalibrationId;
    private int _trolleyId;
    private int _trolleyCalibrationId;
    /// <summary>
    /// Name and code pass through DataChecker both on insert and in their setters, so these fields
    /// hold the normalized text.
    /// </summary>
    private string _name;
    private string _code;
    private double _east;
    private double _north;
    private double _elevation;
    private double _chainage;
    private double _globalChainage;
    /// <summary>
    /// Stored as the long value from TimestampConverter.ToLongDB and read back with
    /// TimestampConverter.ConvertTimeStamp.
    /// </summary>
    private DateTime _timestamp;
    private double _refEast;
    private double _refNorth;
    private double _refElevation;
    private double _distance;
    private double _angle;
    private double _inclination;
    private double _gauge;
    private double _cantMeas;
    private double _cantRef;
    private double _deltaLateral;
    private double _deltaHeight;
    private double _refChainage;
    private double _refLateral;
    private double _refHeight;
    /// <summary>
    /// _number is stored in the km_id column and _subNumber in pk_id.
    /// </summary>
    private int _number;
    private int _subNumber;
    /// <summary>
    /// Stored in the speed column. InsertColumns, InsertNew and FromReader all use that slot for
    /// the sequence.
    /// </summary>
    private int _sequence;
    /// <summary>
    /// These four enum fields are written as their Int32 values and rebuilt with Enum.ToObject in
    /// FromReader.
    /// </summary>
    private ProfilerPointType _pointType;
    private ProfilerPointDestination _pointDestination;
    private RailTrackPosition _railTrackHeightPosition;
    private TargetOffsetOrigin _profilerOffsetOrigin;
    /// <summary>
    /// Assigned only through SetStatusCode from the full constructor. No setter writes it back, but
    /// InsertNew puts its current value into the new row.
    /// </summary>
    private int _statusCode;
    /// <summary>
    /// The table name is taken from the string table once per instance and concatenated into every
    /// statement this class builds.
    /// </summary>
    string _tableName = StringTable.pao(103341);

    /// <summary>
    /// Creates an object that has no row yet. _id is 0 until InsertNew or Init runs, so any setter
    /// called before then sends its UPDATE to id 0.
    /// </summary>
    public ProfilerPoint(DatabaseContext context, bool loadFlag)
    {
        _context = context;
        _loadFlag = loadFlag;
        ResetId();
    }

    /// <summary>
    /// Builds an object for a row that already exists and writes nothing to the database.
    /// FromReader calls it with values in SelectColumns order. Only the related ids are set here,
    /// so the related objects are fetched by their getters on first access.
    /// </summary>
    public ProfilerPoint(int id, int number, int subNumber, double chainage, double globalChainage, string name, string code, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double distance, double angle,
        double deltaLateral, double deltaHeight, double gauge, double inclination, double cantMeas, double cantRef, double refChainage, double refLateral, double refHeight, DateTime timestamp, TargetOffsetOrigin offsetOrigin, ProfilerPointType pointType,
        ProfilerPointDestination pointDestination, RailTrackPosition heightPosition, int profilerId, int profilerCalibrationId, int targetId, int trolleyId, int trolleyCalibrationId, int trolleyOrientationId, int sequence, int statusCode,
        DatabaseContext context,
        bool loadFlag)
        : this(context, loadFlag)
    {

        // The chained constructor zeroes _id first, and then the id passed in replaces it.
        _id = id;
        _number = number;
        _subNumber = subNumber;
        _chainage = chainage;
        _globalChainage = globalChainage;
        _name = name;
        _code = code;
        _east = east;
        _north = north;
        _elevation = elevation;
        _refEast = refEast;
        _refNorth = refNorth;
        _refElevation = refElevation;
        _distance = distance;
        _angle = angle;
        _deltaLateral = deltaLateral;
        _deltaHeight = deltaHeight;
        _gauge = gauge;
        _inclination = inclination;
        _cantMeas = cantMeas;
        _cantRef = cantRef;
        _refChainage = refChainage;
        _refLateral = refLateral;
        _refHeight = refHeight;
        _timestamp = timestamp;
        _profilerId = profilerId;
        _profilerCalibrationId = profilerCalibrationId;
        _trolleyId = trolleyId;
        _trolleyCalibrationId = trolleyCalibrationId;
        _targetId = targetId;
        _trolleyOrientationId = trolleyOrientationId;
        _profilerOffsetOrigin = offsetOrigin;
        _pointType = pointType;
        _pointDestination = pointDestination;
        _railTrackHeightPosition = heightPosition;
        _sequence = sequence;
        // The status code goes through SetStatusCode, which is the only place that assigns it.
        SetStatusCode(statusCode);
    }

    /// <summary>
    /// Puts the object back into the state of not being tied to any row.
    /// </summary>
    void ResetId()
    {
        _id = 0;
    }

    /// <summary>
    /// Every scalar property below follows this pattern. The getter returns the cached field. The
    /// setter returns early if the new value counts as unchanged; otherwise it stores the new value
    /// and then writes that single column for row _id.
    /// </summary>
    public override double Chainage
    {
        get
        {
            return _chainage;
        }
        set
        {
            // The change check uses Constants.Values.IsEqual rather than ==, so any value it
            // treats as equal causes no database round trip.
            if (Constants.Values.IsEqual(value, _chainage)) return;//значения равны, ничего делать не нужно
            // The field is updated before the write runs. If the command throws, the object
            // already holds the new value.
            _chainage = value;//запомним

            // Open(true) returns a command that is disposed when the using block ends. The manager
            // is then closed separately, which is the order every write in this class follows.
            using (var cmd = _context.DbManager.Open(true))
            {
                // The double is formatted with the context's NumberFormat, so the literal in the
                // SQL text follows that format and not the thread's culture.
                cmd.CommandText = "UPDATE " + _tableName + " SET chainage = " + _chainage.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override double GlobalChainage
    {
        get
        {
            return _globalChainage;
        }
        set
        {
            // Same change check and write as Chainage, but against the global_chainage column.
            if (Constants.Values.IsEqual(value, _globalChainage)) return;//значения равны, ничего делать не нужно
            _globalChainage = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET global_chainage = " + _globalChainage.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// The setter normalizes the code and stores it as a bound parameter instead of concatenating
    /// it into the SQL text.
    /// </summary>
    public override string Code
    {
        get
        {
            return _code;
        }
        set
        {
            // The raw input is compared with the stored code, which has already been normalized.
            // If CreateValidCode changes input X into Y, setting X again compares X with Y, finds
            // them unequal, and writes Y once more.
            if (_code == value) return;
            _code = DataChecker.CreateValidCode(value);

            using (var cmd = _context.DbManager.Open(true))
            {
                // Unlike the numeric setters, the text is sent as the @code parameter, while the
                // id is still concatenated into the command.
                cmd.CommandText = "UPDATE " + _tableName + " SET code = @code WHERE id = " + _id.ToString();
                cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@code", _code));
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override DateTime Timestamp
    {
        get
        {
            return _timestamp;
        }
        set
        {
            // DateTime values are compared exactly here, with no tolerance.
            if (value == _timestamp) return;//значения равны, ничего делать не нужно
            _timestamp = value;
            using (var cmd = _context.DbManager.Open(true))
            {
                // The column holds the long from TimestampConverter.ToLongDB, the same conversion
                // InsertNew uses.
                cmd.CommandText = "UPDATE " + _tableName + " SET timestamp = " + TimestampConverter.ToLongDB(_timestamp).ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override TargetOffsetOrigin ProfilerOffsetOrigin
    {
        get
        {
            return _profilerOffsetOrigin;
        }
        set
        {
            if (value == _profilerOffsetOrigin) return;
            _profilerOffsetOrigin = value;
            using (var cmd = _context.DbManager.Open(true))
            {
                // The enum is stored as its Int32 value, and FromReader turns column 25 back into
                // the enum.
                cmd.CommandText = "UPDATE " + _tableName + " SET profiler_offset_origin = " + Convert.ToInt32(_profilerOffsetOrigin).ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// A lazy reference. The getter calls Factory.GetProfiler only while nothing is cached and
    /// _profilerId is above 0, then keeps the result; with an id of 0 it returns null. The setter
    /// keeps the object in memory and writes only its id.
    /// </summary>
    public override Profiler Profiler
    {
        get
        {
            //загружаем при необходимости
            if (_profiler == null)
                if (_profilerId > 0)
                    _profiler = _context.Factory.GetProfiler(_profilerId);
            return _profiler;
        }
        set
        {
            // The comparison is by ==, so assigning the object already held writes nothing.
            if (_profiler == value) return;
            //очистим устаревший объект
            _profilerId = 0;
            // The id is reset to 0 before the check. Null, or a value that does not implement
            // IIdentifiable, therefore writes 0 to profiler_id while the object assigned stays
            // cached.
            if (value is IIdentifiable iq) _profilerId = iq.Id;
            _profiler = value;
            //сохраним
            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET profiler_id = " + _profilerId.ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Same lazy pattern as Profiler, but the object comes from CalibrationLoader.ipn. This is the
    /// only loader here that also receives _loadFlag.
    /// </summary>
    public override ProfilerCalibration ProfilerCalibration
    {
        get
        {
            //загружаем при необходимости
            if (_profilerCalibration == null)
                if (_profilerCalibrationId > 0)
                    _profilerCalibration = CalibrationLoader.ipn(_profilerCalibrationId, _context, _loadFlag);
            return _profilerCalibration;
        }
        set
        {
            if (_profilerCalibration == value) return;
            //очистим устаревший объект
            _profilerCalibrationId = 0;
            // Same id capture as Profiler: the id stays 0 unless the value implements
            // IIdentifiable.
            if (value is IIdentifiable iq) _profilerCalibrationId = iq.Id;
            _profilerCalibration = value;
            //сохраним
            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET profiler_calibration_id = " + _profilerCalibrationId.ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Loaded lazily through Factory.GetTrolley, with the id kept in trolley_id.
    /// </summary>
    public override Trolley Trolley
    {
        get
        {
            //загружаем при необходимости
            if (_trolley == null)
                if (_trolleyId > 0)
                    _trolley = _context.Factory.GetTrolley(_trolleyId);
            return _trolley;
        }
        set
        {
            if (_trolley == value) return;
            //очистим устаревший объект
            _trolleyId = 0;
            // If the value is null or does not implement IIdentifiable, trolley_id is written as
            // 0.
            if (value is IIdentifiable iq) _trolleyId = iq.Id;
            _trolley = value;
            //сохраним
            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET trolley_id = " + _trolleyId.ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Loaded lazily through Factory.GetTrolleyCalibration when _trolleyCalibrationId is above 0.
    /// The setter writes trolley_calibration_id.
    /// </summary>
    public override TrolleyCalibration TrolleyCalibration
    {
        get
        {
            //загружаем при необходимости
            if (_trolleyCalibration == null)
                if (_trolleyCalibrationId > 0)
                    _trolleyCalibration = _context.Factory.GetTrolleyCalibration(_trolleyCalibrationId);
            return _trolleyCalibration;
        }
        set
        {
            if (_trolleyCalibration == value) return;
            //очистим устаревший объект
            _trolleyCalibrationId = 0;
            if (value is IIdentifiable iq) _trolleyCalibrationId = iq.Id;
            _trolleyCalibration = value;
            //сохраним
            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET trolley_calibration_id = " + _trolleyCalibrationId.ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Loaded lazily through Factory.GetTarget. The setter writes target_id, or 0 for null or an
    /// object without an id.
    /// </summary>
    public override Target Target
    {
        get
        {
            //загружаем при необходимости
            if (_target == null)
                if (_targetId > 0)
                    _target = _context.Factory.GetTarget(_targetId);
            return _target;
        }
        set
        {
            if (_target == value) return;
            //очистим устаревший объект
            _targetId = 0;
            if (value is IIdentifiable iq) _targetId = iq.Id;
            _target = value;
            //сохраним
            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET target_id = " + _targetId.ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in the dist column.
    /// </summary>
    public override double Distance
    {
        get
        {
            return _distance;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _distance)) return;//значения равны, ничего делать не нужно
            _distance = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET dist = " + _distance.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in the angle_loc column.
    /// </summary>
    public override double Angle
    {
        get
        {
            return _angle;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _angle)) return;//значения равны, ничего делать не нужно
            _angle = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET angle_loc = " + _angle.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Exposed as TrolleyOri and stored in trolley_ori_id. It is loaded lazily through
    /// Factory.GetTrolleyOrientation when that id is above 0.
    /// </summary>
    public override TrolleyOrientation TrolleyOri
    {
        get
        {
            //загружаем при необходимости
            if (_trolleyOrientation == null)
                if (_trolleyOrientationId > 0)
                    _trolleyOrientation = _context.Factory.GetTrolleyOrientation(_trolleyOrientationId);
            return _trolleyOrientation;
        }
        set
        {
            if (_trolleyOrientation == value) return;
            //очистим устаревший объект
            _trolleyOrientationId = 0;
            if (value is IIdentifiable iq) _trolleyOrientationId = iq.Id;
            _trolleyOrientation = value;
            //сохраним
            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET trolley_ori_id = " + _trolleyOrientationId.ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// The reference coordinates go to ref_east, ref_north and ref_elev using the same
    /// change-check-then-write pattern.
    /// </summary>
    public override double RefEast
    {
        get
        {
            return _refEast;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _refEast)) return;//значения равны, ничего делать не нужно
            _refEast = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET ref_east = " + _refEast.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override double RefNorth
    {
        get
        {
            return _refNorth;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _refNorth)) return;//значения равны, ничего делать не нужно
            _refNorth = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET ref_north = " + _refNorth.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override double RefElevation
    {
        get
        {
            return _refElevation;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _refElevation)) return;//значения равны, ничего делать не нужно
            _refElevation = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET ref_elev = " + _refElevation.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in delta_lateral. DeltaHeight below uses delta_height in the same way.
    /// </summary>
    public override double DeltaLateral
    {
        get
        {
            return _deltaLateral;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _deltaLateral)) return;//значения равны, ничего делать не нужно
            _deltaLateral = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET delta_lateral = " + _deltaLateral.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override double DeltaHeight
    {
        get
        {
            return _deltaHeight;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _deltaHeight)) return;//значения равны, ничего делать не нужно
            _deltaHeight = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET delta_height = " + _deltaHeight.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in the inclination column. Gauge, CantMeas and CantRef follow the same pattern with
    /// their own columns.
    /// </summary>
    public override double Inclination
    {
        get
        {
            return _inclination;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _inclination)) return;//значения равны, ничего делать не нужно
            _inclination = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET inclination = " + _inclination.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override double Gauge
    {
        get
        {
            return _gauge;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _gauge)) return;//значения равны, ничего делать не нужно
            _gauge = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET gauge = " + _gauge.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override double CantMeas
    {
        get
        {
            return _cantMeas;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _cantMeas)) return;//значения равны, ничего делать не нужно
            _cantMeas = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET cant_meas = " + _cantMeas.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override string Name
    {
        get
        {
            return _name;
        }
        set
        {
            if (_name == value) return;
            _name = DataChecker.CreateValidPointName(value);

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET name = @name WHERE id = " + _id.ToString();
                cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@name", _name));
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// East, North and Elevation write the east, north and elevation columns of row _id.
    /// </summary>
    public override double East
    {
        get
        {
            return _east;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _east)) return;//значения равны, ничего делать не нужно
            _east = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET east = " + _east.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override double North
    {
        get
        {
            return _north;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _north)) return;//значения равны, ничего делать не нужно
            _north = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET north = " + _north.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override double Elevation
    {
        get
        {
            return _elevation;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _elevation)) return;//значения равны, ничего делать не нужно
            _elevation = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET elevation = " + _elevation.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Overwrites every field except the status code, inserts one new row, and records that row's
    /// id in _id. It does not look at _id beforehand, so calling it on an object that already has a
    /// row adds another row and points this object at the new one.
    /// </summary>
    public void InsertNew(int number, int subNumber, double chainage, double globalChainage, string name, string code, double east, double north, double elevation, double refEast, double refNorth, double refElevation,
        double distance, double angle, double deltaLateral, double deltaHeight, double gauge, double inclination, double cantMeas, double cantRef, double refChainage, double refLateral, double refHeight, DateTime timestamp,
        TargetOffsetOrigin offsetOrigin, ProfilerPointType pointType, ProfilerPointDestination pointDestination, RailTrackPosition heightPosition,
        Profiler profiler, ProfilerCalibration profilerCalibration, Target target, Trolley trolley, TrolleyCalibration trolleyCalibration, TrolleyOrientation trolleyOrientation, int sequence)
    {
        _number = number;
        _subNumber = subNumber;
        _chainage = chainage;
        _globalChainage = globalChainage;
        // Name and code are normalized here just as in their setters, so the row stores the
        // normalized text.
        _name = DataChecker.CreateValidPointName(name);
        _code = DataChecker.CreateValidCode(code);
        _east = east;
        _north = north;
        _elevation = elevation;
        _refEast = refEast;
        _refNorth = refNorth;
        _refElevation = refElevation;
        _distance = distance;
        _angle = angle;
        _deltaLateral = deltaLateral;
        _deltaHeight = deltaHeight;
        _gauge = gauge;
        _inclination = inclination;
        _cantMeas = cantMeas;
        _cantRef = cantRef;
        _timestamp = timestamp;
        _refChainage = refChainage;
        _refLateral = refLateral;
        _refHeight = refHeight;
        _sequence = sequence;
        _pointType = pointType;
        _pointDestination = pointDestination;
        _railTrackHeightPosition = heightPosition;
        _profilerOffsetOrigin = offsetOrigin;

        // For each related object, the reference is kept and its id is taken only if it implements
        // IIdentifiable, otherwise 0, matching the setters. Nothing is loaded from the database at
        // this step.
        _profiler = profiler;
        _profilerId = 0;
        if (_profiler is IIdentifiable profilerItem) _profilerId = profilerItem.Id;

        _profilerCalibration = profilerCalibration;
        _profilerCalibrationId = 0;
        if (_profilerCalibration is IIdentifiable profilerCalibrationItem) _profilerCalibrationId = profilerCalibrationItem.Id;

        _target = target;
        _targetId = 0;
        if (_target is IIdentifiable targetItem) _targetId = targetItem.Id;

        _trolley = trolley;
        _trolleyId = 0;
        if (_trolley is IIdentifiable trolleyItem) _trolleyId = trolleyItem.Id;

        _trolleyCalibration = trolleyCalibration;
        _trolleyCalibrationId = 0;
        if (_trolleyCalibration is IIdentifiable trolleyCalibrationItem) _trolleyCalibrationId = trolleyCalibrationItem.Id;

        _trolleyOrientation = trolleyOrientation;
        _trolleyOrientationId = 0;
        if (_trolleyOrientation is IIdentifiable trolleyOrientationItem) _trolleyOrientationId = trolleyOrientationItem.Id;

        // The INSERT and the id lookup share one command. The lookup's CommandText replaces the
        // INSERT text only after the INSERT has executed.
        using (var cmd = _context.DbManager.Open(true))
        {
            // The fixed SQL pieces come from the string table, and separator joins consecutive
            // values.
            string separator = StringTable.pao(104196);
            // Values are appended in exactly the order of InsertColumns: number, sub number,
            // chainage and global chainage, then east through status code. The name and code
            // columns sit between global_chainage and east in that list and get no inline text
            // here. A different piece follows global chainage, and the two parameters added below
            // carry _name and _code.
            cmd.CommandText = StringTable.pao(103652) + _tableName + StringTable.pao(103671) + InsertColumns() + StringTable.pao(103669)
                + _number.ToString() + separator
                + _subNumber.ToString() + separator
                + _chainage.ToString(_context.NumberFormat) + separator
                + _globalChainage.ToString(_context.NumberFormat) + StringTable.pao(104194)
                + _east.ToString(_context.NumberFormat) + separator
                + _north.ToString(_context.NumberFormat) + separator
                + _elevation.ToString(_context.NumberFormat) + separator
                + _refEast.ToString(_context.NumberFormat) + separator
                + _refNorth.ToString(_context.NumberFormat) + separator
                + _refElevation.ToString(_context.NumberFormat) + separator
                + _distance.ToString(_context.NumberFormat) + separator
                + _angle.ToString(_context.NumberFormat) + separator
                + _deltaLateral.ToString(_context.NumberFormat) + separator
                + _deltaHeight.ToString(_context.NumberFormat) + separator
                + _gauge.ToString(_context.NumberFormat) + separator
                + _inclination.ToString(_context.NumberFormat) + separator
                + _cantMeas.ToString(_context.NumberFormat) + separator
                + _cantRef.ToString(_context.NumberFormat) + separator
                + _refChainage.ToString(_context.NumberFormat) + separator
                + _refLateral.ToString(_context.NumberFormat) + separator
                + _refHeight.ToString(_context.NumberFormat) + separator
                + TimestampConverter.ToLongDB(_timestamp).ToString() + separator
                + Convert.ToInt32(_profilerOffsetOrigin).ToString() + separator
                + Convert.ToInt32(_pointType).ToString() + separator
                + Convert.ToInt32(_pointDestination).ToString() + separator
                + Convert.ToInt32(_railTrackHeightPosition).ToString() + separator
                + _profilerId.ToString() + separator
                + _profilerCalibrationId.ToString() + separator
                + _targetId.ToString() + separator
                + _trolleyId.ToString() + separator
                + _trolleyCalibrationId.ToString() + separator
                + _trolleyOrientationId.ToString() + separator
                + _sequence.ToString() + separator
                + _statusCode.ToString() + StringTable.pao(104238);
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.pao(104236), _name));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.pao(104227), _code));
            // If no row was affected, _id keeps its earlier value, which is 0 for an object made
            // by the two-argument constructor.
            if (cmd.ExecuteNonQuery() != 0)
            {
                cmd.CommandText = StringTable.pao(104250) + _tableName + StringTable.pao(104260);
                // The scalar from the second statement is converted to the int id that every later
                // UPDATE and DELETE uses.
                _id = Convert.ToInt32(cmd.ExecuteScalar());
            }
        }
        // The manager is closed only after the using block has disposed the command.
        _context.DbManager.Close();
    }

    /// <summary>
    /// The base class's way to create a point. It forwards to InsertNew with number, sub number and
    /// sequence all set to 0, so those columns start at 0 until their setters change them.
    /// </summary>
    public override void Init(double chainage, double globalChainage, string name, string code, double east, double north, double elevation, double refEast, double refNorth, double refElevation,
        double distance, double angle, double deltaLateral, double deltaHeight, double gauge, double inclination, double cantMeas, double cantRef, double refChainage, double refLateral, double refHeight, DateTime timestamp,
        TargetOffsetOrigin offsetOrigin, ProfilerPointType pointType, ProfilerPointDestination pointDestination, RailTrackPosition heightPosition,
        Profiler profiler, ProfilerCalibration profilerCalibration, Target target, Trolley trolley, TrolleyCalibration trolleyCalibration, TrolleyOrientation trolleyOrientation)
    {
        InsertNew(0, 0, chainage, globalChainage, name, code, east, north, elevation, refEast, refNorth, refElevation, distance, angle, deltaLateral, deltaHeight, gauge, inclination, cantMeas, cantRef,
            refChainage, refLateral, refHeight, timestamp, offsetOrigin, pointType, pointDestination, heightPosition, profiler, profilerCalibration, target, trolley, trolleyCalibration, trolleyOrientation, 0);
    }

    /// <summary>
    /// Stored in the cant_ref column, using the same pattern as CantMeas.
    /// </summary>
    public override double CantRef
    {
        get
        {
            return _cantRef;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _cantRef)) return;//значения равны, ничего делать не нужно
            _cantRef = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET cant_ref = " + _cantRef.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Removes the row with the current _id, with a string-table piece appended after the WHERE
    /// clause, and then sets _id to 0. The fields keep their values, so later setters send their
    /// UPDATEs to id 0.
    /// </summary>
    public override void Delete()
    {
        using (var cmd = _context.DbManager.Open(true))
        {
            cmd.CommandText = "DELETE FROM " + _tableName + " WHERE id = " + _id.ToString() + StringTable.pao(104327);
            cmd.ExecuteNonQuery();
        }
        _context.DbManager.Close();
        _id = 0;
    }

    /// <summary>
    /// The only place _statusCode is assigned, called from the full constructor.
    /// </summary>
    void SetStatusCode(
        int statusCode
        )
    {
        _statusCode = statusCode;
    }

    /// <summary>
    /// Read-only. It changes only through the constructors, InsertNew and Delete.
    /// </summary>
    public int Id
    {
        get
        {
            return _id;
        }
    }

    /// <summary>
    /// Returns null without touching the database when id is 0 or negative, and also when the query
    /// returns no row. Otherwise it builds the object from the first row through FromReader,
    /// passing the same context and load flag.
    /// </summary>
    public static ProfilerPoint Load(int id, DatabaseContext context, bool loadFlag)
    {
        ProfilerPoint o = null;
        if (id > 0)
        {
            using (var cmd = context.DbManager.Open(true))
            {
                // SelectColumns puts id first, matching the index order FromReader expects. The
                // rest of the query comes from the string table, with the id appended last.
                cmd.CommandText = "SELECT " + SelectColumns() + StringTable.pao(104381) + id.ToString();
                try
                {
                    using (var dbr = cmd.ExecuteReader())
                    {
                        // Only the first row is read; any further rows are ignored.
                        if (dbr.Read())
                            o = FromReader(dbr, context, loadFlag);
                    }
                }catch (Exception)
                {
                    // On any failure, the manager is flagged for rollback and closed before the
                    // exception is rethrown. The normal Close after the using block is therefore
                    // skipped on that path.
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            }
            context.DbManager.Close();
        }
        return o;
    }

    /// <summary>
    /// Expects the reader to be on a current row laid out as in SelectColumns. Index 0 is the id, 1
    /// and 2 are km_id and pk_id, 5 and 6 are the name and code strings, and the remaining indices
    /// up to 23 are doubles. Index 24 is the Int64 timestamp, 25 to 28 are the enums, and 29 to 34
    /// are the related ids. Index 35 is the speed column used as the sequence, and 36 is the status
    /// code. A null reader returns null.
    /// </summary>
    public static ProfilerPoint FromReader(System.Data.Common.DbDataReader reader, DatabaseContext context, bool loadFlag)
    {
        if (reader != null)
            return new ProfilerPoint(reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetDouble(3), reader.GetDouble(4),
                reader.GetString(5), reader.GetString(6), reader.GetDouble(7), reader.GetDouble(8), reader.GetDouble(9), reader.GetDouble(10),
                reader.GetDouble(11), reader.GetDouble(12), reader.GetDouble(13), reader.GetDouble(14), reader.GetDouble(15), reader.GetDouble(16),
                reader.GetDouble(17), reader.GetDouble(18), reader.GetDouble(19), reader.GetDouble(20), reader.GetDouble(21), reader.GetDouble(22),
                reader.GetDouble(23), TimestampConverter.ConvertTimeStamp(reader.GetInt64(24)),
                (TargetOffsetOrigin)Enum.ToObject(typeof(TargetOffsetOrigin), reader.GetInt32(25)),
                (ProfilerPointType)Enum.ToObject(typeof(ProfilerPointType), reader.GetInt32(26)),
                (ProfilerPointDestination)Enum.ToObject(typeof(ProfilerPointDestination), reader.GetInt32(27)),
                (RailTrackPosition)Enum.ToObject(typeof(RailTrackPosition), reader.GetInt32(28)),
                reader.GetInt32(29), reader.GetInt32(30),
                reader.GetInt32(31), reader.GetInt32(32), reader.GetInt32(33), reader.GetInt32(34), reader.GetInt32(35), reader.GetInt32(36), context, loadFlag);
        return null;
    }

    /// <summary>
    /// Prepends id to InsertColumns, which gives 37 columns in total.
    /// </summary>
    public static string SelectColumns()
    {
        return "id, " + InsertColumns();
    }

    /// <summary>
    /// The 36-column order shared by InsertNew's value list and FromReader's indices. Reordering or
    /// adding a column here needs the same change in both of those places.
    /// </summary>
    private static string InsertColumns()
    {
        return 
            "km_id, pk_id, chainage, global_chainage, name, code, east, north, elevation, ref_east, ref_north, ref_elev, dist, angle_loc, delta_lateral, delta_height, gauge, inclination, cant_meas, cant_ref, " +
            "chainage_ref, lateral_ref, height_ref, timestamp, profiler_offset_origin, point_type, destination, height_position, profiler_id, profiler_calibration_id, target_id, " +
            "trolley_id, trolley_calibration_id, trolley_ori_id, speed, status_code";
    }

    /// <summary>
    /// Stored in the point_type column as its Int32 value.
    /// </summary>
    public override ProfilerPointType PointType
    {
        get
        {
            return _pointType;
        }
        set
        {
            if (value == _pointType) return;
            _pointType = value;
            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET point_type = " + Convert.ToInt32(_pointType).ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in the height_position column as its Int32 value.
    /// </summary>
    public override RailTrackPosition RailTrackHeightPosition
    {
        get
        {
            return _railTrackHeightPosition;
        }
        set
        {
            if (value == _railTrackHeightPosition) return;
            _railTrackHeightPosition = value;
            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET height_position = " + Convert.ToInt32(_railTrackHeightPosition).ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in lateral_ref. RefHeight and RefChainage below write height_ref and chainage_ref.
    /// </summary>
    public override double RefLateral
    {
        get
        {
            return _refLateral;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _refLateral)) return;//значения равны, ничего делать не нужно
            _refLateral = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET lateral_ref =  " + _refLateral.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override double RefHeight
    {
        get
        {
            return _refHeight;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _refHeight)) return;//значения равны, ничего делать не нужно
            _refHeight = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET height_ref =  " + _refHeight.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    public override double RefChainage
    {
        get
        {
            return _refChainage;
        }
        set
        {
            if (Constants.Values.IsEqual(value, _refChainage)) return;//значения равны, ничего делать не нужно
            _refChainage = value;//запомним

            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET chainage_ref =  " + _refChainage.ToString(_context.NumberFormat) + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in the destination column as its Int32 value.
    /// </summary>
    public override ProfilerPointDestination PointDestination
    {
        get
        {
            return _pointDestination;
        }
        set
        {
            if (value == _pointDestination) return;
            _pointDestination = value;
            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET destination = " + Convert.ToInt32(_pointDestination).ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Not one of the base-class overrides. It is compared exactly as an int and written to the
    /// speed column.
    /// </summary>
    public int Sequence
    {
        get
        {
            return _sequence;
        }
        set
        {
            if (value == _sequence) return;
            _sequence = value;
            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET speed = " + _sequence.ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in the km_id column, with an exact int comparison before the write.
    /// </summary>
    public int Number
    {
        get
        {
            return _number;
        }
        set
        {
            if (value == _number) return;
            _number = value;
            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET km_id = " + _number.ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in the pk_id column, with an exact int comparison before the write.
    /// </summary>
    public int SubNumber
    {
        get
        {
            return _subNumber;
        }
        set
        {
            if (value == _subNumber) return;
            _subNumber = value;
            using (var cmd = _context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + _tableName + " SET pk_id = " + _subNumber.ToString() + " WHERE id = " + _id.ToString();
                cmd.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }
}
