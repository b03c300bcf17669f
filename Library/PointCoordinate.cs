/*
 * Represents one stored point with a name and east, north and elevation values, mirroring a single
 * table row identified by id. Getters return the in-memory values. Each setter first checks
 * whether the value changed, updates the field, and then writes that one column back with an
 * UPDATE keyed by id, opening and closing the context's DbManager around it. New points get their
 * row through Init, which inserts the row and then reads back the id. Existing points come from
 * FindById or FromReader, which map reader columns 0 to 4 onto the constructor.
 */
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Data.Cylenix;

internal class PointCoordinate : Coordinate, IIdentifiable
{
    /// <summary>
    /// Supplies the DbManager and NumberFormat for every statement this object runs.
    /// </summary>
    private DatabaseContext context;
    protected bool isTracked;
    #region Members
    /// <summary>
    /// Row key used in every UPDATE and DELETE. It stays 0 until Init inserts a row or a
    /// constructor supplies a value.
    /// </summary>
    private int id;
    private string name;
    private double east;
    private double north;
    private double elevation;
    /// <summary>
    /// InsertRecord writes it as 0, and no constructor sets it.
    /// </summary>
    private int code;
    private readonly string tableName = StringTable.pao(99598);
    #endregion

    public PointCoordinate(DatabaseContext cls, bool lockMode)
    {
        this.context = cls;
        this.isTracked = lockMode;
    }
    public PointCoordinate(int id, string name, double east, double north, double elevation, DatabaseContext cls, bool lockMode) : this(cls, lockMode)
    {
        this.id = id;
        // The name is normalised by DataChecker.CreateValidPointName before it is stored, so Name
        // may differ from the string read from the database.
        this.name = DataChecker.CreateValidPointName(name);
        this.east = east;
        this.north = north;
        this.elevation = elevation;
    }

    #region Coordinate implementation

    public override string Name
    {
        get
        {
            return this.name;
        }

        set
        {
            // The check compares the raw incoming value, so setting the same text again skips the
            // write. The stored value is the normalised form.
            if (value != this.name)
            {
                this.name = DataChecker.CreateValidPointName(value);
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    command.CommandText = $"UPDATE {tableName} SET name = :name WHERE id={this.id.ToString()}";
                    // The name is sent as a bound parameter, while the numeric setters below write
                    // their value directly into the SQL text.
                    command.Parameters.Add(new SQLiteParameter(StringTable.pao(99617), this.name));
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command?.Dispose();
                }
                this.context.DbManager.Close();
            }
        }
    }
    public override double East
    {
        get
        {
            return this.east;
        }

        set
        {
            // Values.IsEqual decides whether anything changed. When it reports the values as
            // equal, neither the field nor the database is touched.
            if (!Values.IsEqual(value, this.east))
            {
                this.east = value;
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    // The double is formatted with the context's NumberFormat, so the decimal
                    // separator in the SQL literal follows that format.
                    command.CommandText = $"UPDATE {tableName} SET east = {this.east.ToString(this.context.NumberFormat)} WHERE id={this.id.ToString()}";
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command?.Dispose();
                }
                this.context.DbManager.Close();
            }
        }
    }
    public override double North
    {
        get
        {
            return this.north;
        }

        set
        {
            if (!Values.IsEqual(value, this.north))
            {
                this.north = value;
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    command.CommandText = $"UPDATE {tableName} SET north = {this.north.ToString(this.context.NumberFormat)} WHERE id={this.id.ToString()}";
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command?.Dispose();
                }
                this.context.DbManager.Close();
            }
        }
    }
    public override double Elevation
    {
        get
        {
            return this.elevation;
        }

        set
        {
            if (!Values.IsEqual(value, this.elevation))
            {
                this.elevation = value;
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    command.CommandText = $"UPDATE {tableName} SET elevation = {this.elevation.ToString(this.context.NumberFormat)} WHERE id={this.id.ToString()}";
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command?.Dispose();
                }
                this.context.DbManager.Close();
            }
        }
    }

    public int Id
    {
        get { return this.id; }
    }

    public override bool Equals(object obj)
    {
        // Equality depends only on Id. Two objects with different names but the same Id are equal,
        // and any argument that is not a PointCoordinate gives false.
        PointCoordinate coor = obj as PointCoordinate;
        if (coor is not null)
        {
            return coor.Id == this.id;
        }
        return false;
    }

    public override void Init(string name, double east, double north, double elevation)
    {
        this.InsertRecord(name, east, north, elevation);
    }
    /// <summary> Initialize a new database entry for SgCoordinatePoint within the input CylenixData object. </summary>
    /// <param name="name">The unique name of the SgCoordinatePoint object.</param>
    /// <param name="east">The east value of the SgCoordinatePoint.</param>
    /// <param name="north">The north value of the SgCoordinatePoint.</param>
    /// <param name="elevation">The elevation of the SgCoordinatePoint.</param>
    private void InsertRecord(string name, double east, double north, double elevation)
    {
        // The fields are set before the insert, so they hold the new values even if the insert
        // affects no rows.
        this.name = name;
        this.east = east;
        this.north = north;
        this.elevation = elevation;
        this.code = 0;
        DbCommand command = this.context.DbManager.Open(true);
        try
        {
            command.CommandText = $"INSERT INTO {tableName} (east, north, elevation, code, name) VALUES ( {this.east.ToString(this.context.NumberFormat)}, {this.north.ToString(this.context.NumberFormat)}, {this.elevation.ToString(this.context.NumberFormat)}, {this.code.ToString()}, :name );";
            command.Parameters.Add(new SQLiteParameter(StringTable.pao(99781), this.name));
            // The id is read back only when the insert reported at least one affected row.
            // Otherwise it keeps its previous value.
            if (command.ExecuteNonQuery() != 0)
            {
                // Takes the largest id in the table as this row's id. For example, with existing
                // ids 1 to 7 and the new row given id 8, id becomes 8.
                command.CommandText = $"SELECT MAX(id) AS id FROM {tableName};";
                this.id = Convert.ToInt32(command.ExecuteScalar());
            }
        }
        finally
        {
            command?.Dispose();
        }
        this.context.DbManager.Close();
    }

    public override void Delete()
    {
        DbCommand command = this.context.DbManager.Open(true);
        try
        {
            command.CommandText = $"DELETE FROM { tableName} WHERE id = {this.id.ToString()};";
            command.ExecuteNonQuery();
        }
        finally
        {
            command?.Dispose();
        }
        this.context.DbManager.Close();
        // Resets id to 0 after the delete, the same value an unsaved instance holds.
        this.id = 0;
    }

    #endregion

    #region Static reader methods

    internal static PointCoordinate FindById(int a, DatabaseContext b, bool c)
    {
        PointCoordinate ret = null;
        // A first argument of zero or below returns null without opening the database.
        if (a > 0)
        {
            DbCommand command = b.DbManager.Open(true);
            try
            {
                command.CommandText = StringTable.pao(99338) + a.ToString();
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        // Only the first row is used. If no row matches, the result stays null.
                        if (reader.Read())
                        {
                            ret = FromReader(reader, b, c);
                        }
                    }
                }
                catch (Exception ex)
                {
                    b.DbManager.RollBack = true;
                    b.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command?.Dispose();
            }
            b.DbManager.Close();
        }
        return ret;
    }
    internal static PointCoordinate FromReader(DbDataReader a, DatabaseContext b, bool c)
    {
        // A null reader yields null. Otherwise columns 0 to 4 are read as id, name, east, north
        // and elevation, and the last two arguments pass straight to the constructor.
        if (a is not null)
        {
            return new PointCoordinate(a.GetInt32(0), a.GetString(1), a.GetDouble(2), a.GetDouble(3), a.GetDouble(4), b, c);
        }
        return null;
    }
    #endregion
}
