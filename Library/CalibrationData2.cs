using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Conversions;

/// <summary>
/// One row of the sensor calibration results: the flat record behind the inclination, gauge,
/// odometer, IMU, profiler and total station results. Setters write each change straight to the
/// row, keyed by Id; Init inserts a new row.
/// </summary>
internal class CalibrationData2 : MeasurementRecord, IIdentifiable
{
    private const string TableName = "SensorCalibrationResult";

    /// <summary>
    /// Columns in reading order; the thirteen doubles from CalibNew to InclinationSide2 sit at
    /// positions 5 to 17 and are held in _values in that order.
    /// </summary>
    private static readonly string[] Columns =
    {
        "id", "SensorType", "Timestamp", "Serial", "Comment", "CalibNew", "CalibOld", "Scale", "ReferenceValue", "Gauge", "RefGauge",
        "CantBase", "MeasureDistanceSide1", "MeasureAngleSide1", "InclinationSide1", "MeasureDistanceSide2", "MeasureAngleSide2",
        "InclinationSide2", "TimeSide1", "TimeSide2"
    };

    private const int FirstValue = 5;

    private readonly DatabaseContext _context;
    private int _id;
    private SensorType _sensorKind;
    private DateTime _timestamp;
    private string _serial = "";
    private string _comment = "";
    private readonly double[] _values = new double[13];
    private int _timeSide1;
    private int _timeSide2;

    /// <summary>
    /// includeInactive is what the calibration data was opened with; the results keep no archive,
    /// so it changes nothing here.
    /// </summary>
    public CalibrationData2(DatabaseContext context, bool includeInactive)
    {
        _context = context;
    }

    public int Id => _id;

    /// <summary>
    /// The select list of the table, in the order iok reads it.
    /// </summary>
    public static string ioi()
    {
        return string.Join(",", Columns);
    }

    /// <summary>
    /// Builds a record from the current row of a reader selected with ioi.
    /// </summary>
    public static CalibrationData2 iok(DbDataReader reader, DatabaseContext context, bool includeInactive)
    {
        var data = new CalibrationData2(context, includeInactive);
        data._id = reader.GetInt32(0);
        data._sensorKind = (SensorType)Enum.ToObject(typeof(SensorType), reader.GetInt32(1));
        data._timestamp = TimestampConverter.ConvertTimeStamp(reader.GetInt64(2));
        data._serial = reader[3] as string ?? "";
        data._comment = reader[4] as string ?? "";
        for (int i = 0; i < data._values.Length; i++)
            data._values[i] = reader.GetDouble(FirstValue + i);
        data._timeSide1 = reader.GetInt32(FirstValue + 13);
        data._timeSide2 = reader.GetInt32(FirstValue + 14);
        return data;
    }

    /// <summary>
    /// Loads the record with this id, or null when there is none.
    /// </summary>
    public static CalibrationData2 FindById(int id, DatabaseContext context, bool includeInactive)
    {
        List<CalibrationData2> found = CalibrationRows.Select(context, "select " + ioi() + " from " + TableName + " where id=@id", id,
            reader => iok(reader, context, includeInactive));
        return found.Count > 0 ? found[0] : null;
    }

    public override SensorType SensorKind
    {
        get => _sensorKind;
        set
        {
            if (value == _sensorKind) return;
            _sensorKind = value;
            Write(1, Convert.ToInt32(value));
        }
    }

    public override DateTime Timestamp
    {
        get => _timestamp;
        set
        {
            if (value == _timestamp) return;
            _timestamp = value;
            Write(2, TimestampConverter.ToLongDB(value));
        }
    }

    public override string Serial
    {
        get => _serial;
        set
        {
            if (value == _serial) return;
            _serial = value;
            Write(3, value);
        }
    }

    public override string Comment
    {
        get => _comment;
        set
        {
            if (value == _comment) return;
            _comment = value;
            Write(4, value);
        }
    }

    public override double CalibNew { get => _values[0]; set => SetValue(0, value); }

    public override double CalibOld { get => _values[1]; set => SetValue(1, value); }

    public override double Scale { get => _values[2]; set => SetValue(2, value); }

    public override double ReferenceValue { get => _values[3]; set => SetValue(3, value); }

    public override double Gauge { get => _values[4]; set => SetValue(4, value); }

    public override double RefGauge { get => _values[5]; set => SetValue(5, value); }

    public override double CantBase { get => _values[6]; set => SetValue(6, value); }

    public override double MeasureDistanceSide1 { get => _values[7]; set => SetValue(7, value); }

    public override double MeasureAngleSide1 { get => _values[8]; set => SetValue(8, value); }

    public override double InclinationSide1 { get => _values[9]; set => SetValue(9, value); }

    public override double MeasureDistanceSide2 { get => _values[10]; set => SetValue(10, value); }

    public override double MeasureAngleSide2 { get => _values[11]; set => SetValue(11, value); }

    public override double InclinationSide2 { get => _values[12]; set => SetValue(12, value); }

    public override int TimeSide1
    {
        get => _timeSide1;
        set
        {
            if (value == _timeSide1) return;
            _timeSide1 = value;
            Write(FirstValue + 13, value);
        }
    }

    public override int TimeSide2
    {
        get => _timeSide2;
        set
        {
            if (value == _timeSide2) return;
            _timeSide2 = value;
            Write(FirstValue + 14, value);
        }
    }

    /// <summary>
    /// Takes over all values and stores them as a new row.
    /// </summary>
    public override void Init(SensorType sensorKind, DateTime timestamp, string serial, string comment, double calibNew, double calibOld,
        double scale, double referenceValue, double gauge, double refGauge, double cantBase, double measureDistanceSide1,
        double measureAngleSide1, double inclinationSide1, double measureDistanceSide2, double measureAngleSide2,
        double inclinationSide2, int timeSide1, int timeSide2)
    {
        _sensorKind = sensorKind;
        _timestamp = timestamp;
        _serial = serial ?? "";
        _comment = comment ?? "";
        double[] values = { calibNew, calibOld, scale, referenceValue, gauge, refGauge, cantBase, measureDistanceSide1, measureAngleSide1,
            inclinationSide1, measureDistanceSide2, measureAngleSide2, inclinationSide2 };
        values.CopyTo(_values, 0);
        _timeSide1 = timeSide1;
        _timeSide2 = timeSide2;

        var row = new List<object> { Convert.ToInt32(_sensorKind), TimestampConverter.ToLongDB(_timestamp), _serial, _comment };
        foreach (double value in _values) row.Add(value);
        row.Add(_timeSide1);
        row.Add(_timeSide2);
        _id = CalibrationRows.Insert(_context, TableName, Columns, row);
    }

    private void SetValue(int index, double value)
    {
        if (value == _values[index]) return;
        _values[index] = value;
        Write(FirstValue + index, value);
    }

    private void Write(int column, object value)
    {
        CalibrationRows.Update(_context, TableName, _id, Columns[column], value);
    }

    public override bool Equals(object obj)
    {
        return obj is IIdentifiable other && _id == other.Id;
    }

    public override int GetHashCode()
    {
        return _id;
    }
}

/// <summary>
/// The statements the calibration records share: every value goes in as a parameter.
/// </summary>
internal static class CalibrationRows
{
    /// <summary>
    /// Inserts one row; columns[0] is the id the database gives, values hold the other columns in
    /// order. Returns the new id.
    /// </summary>
    public static int Insert(DatabaseContext context, string table, IList<string> columns, IList<object> values)
    {
        var names = new List<string>();
        var marks = new List<string>();
        for (int i = 1; i < columns.Count; i++)
        {
            names.Add(columns[i]);
            marks.Add("@p" + i);
        }

        int id = 0;
        Run(context, command =>
        {
            command.CommandText = "INSERT INTO " + table + " (" + string.Join(",", names) + ") VALUES (" + string.Join(",", marks) + ")";
            for (int i = 0; i < values.Count; i++)
                command.Parameters.Add(new SQLiteParameter(marks[i], values[i]));
            if (command.ExecuteNonQuery() != 0)
            {
                command.CommandText = "SELECT last_insert_rowid()";
                id = Convert.ToInt32(command.ExecuteScalar());
            }
        });
        return id;
    }

    public static void Update(DatabaseContext context, string table, int id, string column, object value)
    {
        Run(context, command =>
        {
            command.CommandText = "UPDATE " + table + " SET " + column + "=@value WHERE id=@id";
            command.Parameters.Add(new SQLiteParameter("@value", value));
            command.Parameters.Add(new SQLiteParameter("@id", id));
            command.ExecuteNonQuery();
        });
    }

    /// <summary>
    /// Runs a select that takes the parameter @id and turns each row into an item.
    /// </summary>
    public static List<T> Select<T>(DatabaseContext context, string sql, int id, Func<DbDataReader, T> read)
    {
        var result = new List<T>();
        Run(context, command =>
        {
            command.CommandText = sql;
            command.Parameters.Add(new SQLiteParameter("@id", id));
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                    result.Add(read(reader));
            }
        });
        return result;
    }

    /// <summary>
    /// Opens the manager; on an error marks rollback, closes and rethrows, otherwise closes after
    /// the command is disposed.
    /// </summary>
    private static void Run(DatabaseContext context, Action<DbCommand> action)
    {
        DbCommand command = context.DbManager.Open(true);
        try
        {
            action(command);
        }
        catch (Exception)
        {
            context.DbManager.RollBack = true;
            context.DbManager.Close();
            throw;
        }
        finally
        {
            command.Dispose();
        }

        context.DbManager.Close();
    }
}
