/*
 * Stores one data/angle pair of a trolley calibration table as a row of
 * msi_trolley_calibration_tables, writing to the database at once rather than on a later save.
 * Init inserts a row linked to the calibration's id and captures the new row id. Delete removes
 * the row by that id. FromReader rebuilds an instance from a reader positioned on a row. Equals
 * and GetHashCode use the row id alone, so every unsaved or deleted record (id 0) equals every
 * other.
 */
using System;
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

internal class DbTrolleyAngleRecord : TrolleyAngleRecord, IIdentifiable
{
    private readonly DatabaseContext _context;
    private readonly string _tableName = "msi_trolley_calibration_tables";
    protected readonly bool isReadOnly;
    private int _id;
    private double _data;
    private double _angle;

    public DbTrolleyAngleRecord(DatabaseContext context, bool readOnly)
    {
        _context = context;
        isReadOnly = readOnly;
    }

    public DbTrolleyAngleRecord(int id, double data, double angle, DatabaseContext context, bool readOnly) : this(context, readOnly)
    {
        _id = id;
        _data = data;
        _angle = angle;
    }

    public override double Data => _data;

    public override double Angle => _angle;

    public override void Delete()
    {
        // Only inserted or loaded records have a positive id. Resetting _id to 0 afterwards makes
        // a second Delete do nothing.
        if (_id > 0)
        {
            using (var command = _context.DbManager.Open(true))
            {
                command.CommandText = "DELETE FROM " + _tableName + " WHERE " + /*id*/ "id" + "=" + _id;
                command.ExecuteNonQuery();
            }

            // Close follows disposal of the command, pairing with Open(true) on the shared
            // DbManager, the same sequence the other database methods here use.
            _context.DbManager.Close();
            _id = 0;
        }
    }

    public override void Init(TrolleyCalibration calibration, double data, double angle)
    {
        InsertRecord(calibration, data, angle);
    }

    private void InsertRecord(TrolleyCalibration calibration, double data, double angle)
    {
        _data = data;
        _angle = angle;
        // calibrationId stays 0 when calibration is null or not IIdentifiable, so the row is then
        // stored with trolley_calibration_id 0.
        int calibrationId = 0;
        if (calibration != null)
            if (calibration is IIdentifiable identifiable)
                calibrationId = identifiable.Id;

        using (var command = _context.DbManager.Open(true))
        {
            // The doubles are spliced into the SQL text, formatted with the context's NumberFormat
            // rather than the current culture.
            command.CommandText = "INSERT INTO " + _tableName + "(" +
                            /*trolley_calibration_id*/"trolley_calibration_id" + "," +
                            /*actual_data*/"actual_data" + "," +
                            /*actual_angle*/"actual_angle" +
                            ")" + "values (" + calibrationId + "," +
                            _data.ToString(_context.NumberFormat) + "," +
                            _angle.ToString(_context.NumberFormat) + ")";
            // last_insert_rowid is read on the same command only when a row was inserted;
            // otherwise _id keeps its previous value.
            if (command.ExecuteNonQuery() != 0)
            {
                command.CommandText = "SELECT last_insert_rowid()";
                _id = Convert.ToInt32(command.ExecuteScalar());
            }
        }

        _context.DbManager.Close();
    }

    public override bool Equals(object obj)
    {
        if ((obj is DbTrolleyAngleRecord other) && (_id == other.Id)) return true;

        return false;
    }

    public override int GetHashCode()
    {
        return _id;
    }

    public int Id => _id;

    /// <summary>
    /// Returns a comma-separated list of mtc-qualified column names, which
    /// DbTrolleyCalibration.GetAngleTable uses as its select list; the order of the list fixes the
    /// column indices a reader sees.
    /// </summary>
    public static string GetTableName()
    {
        return /*mtc.id*/ "mtc.id" + "," + /*mtc.serial_number*/"mtc.serial_number" + "," + /*mtc.timestamp*/"mtc.timestamp" +
               "," + /*mtc.inclination_sensor_type*/"mtc.inclination_sensor_type" + "," + /*mtc.inclination_calib*/"mtc.inclination_calib" + "," +
               /*mtc.gauge_scale*/"mtc.gauge_scale" + "," + /*mtc.gauge_calib*/"mtc.gauge_calib" + "," + /*mtc.odometer_scale*/"mtc.odometer_scale" + "," +
               /*mtc.odometer_tpm*/"mtc.odometer_tpm" + "," + /*mtc.trolley_id*/"mtc.trolley_id" + "," + /*mtc.inclination_result_id*/"mtc.inclination_result_id" + "," +
               /*mtc.gauge_result_id*/"mtc.gauge_result_id" + "," + /*mtc.odometer_result_id*/"mtc.odometer_result_id" + "," + /*mtc.state*/"mtc.state";
    }

    /// <summary>
    /// The caller must already have advanced the reader to a row. Columns 0, 2 and 3 become id,
    /// data and angle, and column 1 is skipped. A null reader gives null.
    /// </summary>
    public static DbTrolleyAngleRecord FromReader(DbDataReader reader, DatabaseContext context, bool readOnly)
    {
        if (reader != null)
            return new DbTrolleyAngleRecord(reader.GetInt32(0), reader.GetDouble(2), reader.GetDouble(3), context, readOnly);

        return null;
    }
}
