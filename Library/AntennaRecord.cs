/*
 * Keeps an antenna description (type, offset, height, trolley adapter position, status) in step
 * with an SQLite table reached through the shared DatabaseContext. Each property setter that sees
 * a real change calls Init, which runs a scalar query built from the current values. A non-null
 * answer supplies the record id; otherwise InsertRecord adds a row and reads back an id. FindById
 * and FromReader load an existing row in a fixed column order, and each database step opens
 * through context.DbManager and disposes its command.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Cylenix;

internal class AntennaRecord : GnssAntenna, IIdentifiable
{
    /// <summary>
    /// Supplies the DbManager used to open commands and the NumberFormat used to write numbers into
    /// SQL text.
    /// </summary>
    private DatabaseContext context;
    protected bool isNew;
    private int id;
    private string antennaType;
    private double offset;
    private double height;
    private TrolleyAdapterPosition trolleyAdapterPosition;
    private int status;
    private readonly string antennaTable = StringTable.pao(100324);
    public AntennaRecord(DatabaseContext context, bool isNew)
    {
        this.context = context;
        this.isNew = isNew;
    }
    /// <summary>
    /// Sets every field directly without touching the database; FromReader uses it to wrap a loaded
    /// row.
    /// </summary>
    public AntennaRecord(int id, string antennaType, double offset, double height, AlneLor.TrolleyAdapterPosition trolleyAdapterPosition, int status, DatabaseContext context, bool isNew)
        : this(context, isNew)
    {
        this.id = id;
        this.antennaType = antennaType;
        this.offset = offset;
        this.height = height;
        this.trolleyAdapterPosition = trolleyAdapterPosition;
        this.status = status;
    }
    public override string AntennaType
    {
        get
        {
            return antennaType;
        }
        set
        {
            // String != compares values, so assigning the same type does no database work.
            if (value != antennaType)
            {
                antennaType = value;
                Refresh();
            }
        }
    }
    public override double Offset
    {
        get
        {
            return offset;
        }
        set
        {
            // Compared with Values.IsEqual rather than ==; only when it reports a difference is
            // the field changed and Refresh run.
            if (!(AlneLor.TalvoDor.Constants.Values.IsEqual(value, offset)))
            {
                offset = value;
                Refresh();
            }
        }
    }
    public override double Height
    {
        get
        {
            return height;
        }
        set
        {
            if (!(AlneLor.TalvoDor.Constants.Values.IsEqual(value, height)))
            {
                height = value;
                Refresh();
            }
        }
    }
    public override TrolleyAdapterPosition TrolleyAdapterPosition
    {
        get
        {
            return trolleyAdapterPosition;
        }
        set
        {
            TrolleyAdapterPosition newValue = value;
            TrolleyAdapterPosition oldValue = trolleyAdapterPosition;
            if (newValue != oldValue)
            {
                trolleyAdapterPosition = value;
                Refresh();
            }
        }
    }
    /// <summary>
    /// Calls Init with the already-updated fields; because Init may match a different row or insert
    /// one, changing any property can change Id.
    /// </summary>
    private void Refresh()
    {
        Init(antennaType, offset, height, trolleyAdapterPosition);
    }
    public override void Init(string type, double offsetValue, double heightValue, TrolleyAdapterPosition position)
    {
        // Status is fixed at 0, both for the lookup and for what is stored on a match.
        int statusValue = 0;
        object result;
        DbCommand command = context.DbManager.Open(true);
        try
        {
            // Numbers are formatted with context.NumberFormat, so the SQL text does not depend on
            // the thread culture; the type string is passed as a parameter instead of being
            // concatenated.
            command.CommandText = StringTable.pao(100348) + antennaTable + StringTable.pao(99853) + offsetValue.ToString(context.NumberFormat) + StringTable.pao(99859) + heightValue.ToString(context.NumberFormat) + StringTable.pao(99883) + Convert.ToInt32(position).ToString() + StringTable.pao(99874) + statusValue.ToString() + StringTable.pao(99898);
            command.Parameters.Add(new SQLiteParameter(StringTable.pao(99896), type));
            result = command.ExecuteScalar();
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }
        context.DbManager.Close();
        // A null or DBNull scalar means no matching row, so the values are inserted; otherwise the
        // returned value becomes id and the arguments become the current state.
        if (!(result is DBNull || result == null))
        {
            id = Convert.ToInt32(result);
            antennaType = type;
            offset = offsetValue;
            height = heightValue;
            trolleyAdapterPosition = position;
            status = statusValue;
            return;
        }
        InsertRecord(type, offsetValue, heightValue, position);
    }
    private void InsertRecord(string type, double offsetValue, double heightValue, TrolleyAdapterPosition position)
    {
        // Fields are assigned before the insert, so they hold the new values even if no row is
        // added and id keeps its old value.
        antennaType = type;
        offset = offsetValue;
        height = heightValue;
        trolleyAdapterPosition = position;
        status = 0;
        DbCommand command = context.DbManager.Open(true);
        try
        {
            command.CommandText = StringTable.pao(99890) + antennaTable + StringTable.pao(99909) + GetTableName() + StringTable.pao(99907) + offset.ToString(context.NumberFormat) + StringTable.pao(99948) + height.ToString(context.NumberFormat) + StringTable.pao(99948) + Convert.ToInt32(trolleyAdapterPosition).ToString() + StringTable.pao(99948) + status.ToString() + StringTable.pao(99946);
            command.Parameters.Add(new SQLiteParameter(StringTable.pao(99944), antennaType));
            // The follow-up scalar command runs on the same command object, only when the insert
            // reported affected rows; its result becomes id.
            if (command.ExecuteNonQuery() != 0)
            {
                command.CommandText = StringTable.pao(99938);
                id = Convert.ToInt32(command.ExecuteScalar());
            }
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }
        context.DbManager.Close();
    }
    public int Id
    {
        get { return id; }
    }
    /// <summary>
    /// Two records are equal when both are AntennaRecord instances with the same Id, whatever their
    /// other values; null or other types give false.
    /// </summary>
    override public bool Equals(object obj)
    {
        AntennaRecord other = obj as AntennaRecord;
        return other != null ? other.Id == id : false;
    }
    internal static string GetTableName()
    {
        return StringTable.pao(99972);
    }
    internal static AntennaRecord FindById(int id, DatabaseContext context, bool isNew)
    {
        AntennaRecord result = null;
        // Ids of zero or below return null without opening the database.
        if (id > 0)
        {
            DbCommand command = context.DbManager.Open(true);
            try
            {
                command.CommandText = StringTable.pao(99984) + GetTableName() + StringTable.pao(100008) + id.ToString();
                // On a read failure the manager is flagged for rollback and closed before the
                // exception is rethrown; the outer finally still disposes the command.
                try
                {
                    // Only the first row is read; no row leaves result null.
                    using (DbDataReader reader = command.ExecuteReader())
                        if (reader.Read()) result = FromReader(reader, context, isNew);
                }
                catch (Exception)
                { context.DbManager.RollBack = true; context.DbManager.Close(); throw; }
            }
            finally
            { if (command != null) command.Dispose(); }
            context.DbManager.Close();
        }
        return result;
    }
    internal static AntennaRecord FromReader(DbDataReader reader, DatabaseContext context, bool isNew)
    {
        // Columns are read by position: 0 id, 1 type, 2 offset, 3 height, 4 position as an integer
        // mapped to TrolleyAdapterPosition, 5 status; a null reader yields null.
        if (reader != null)
            return new AntennaRecord(reader.GetInt32(0), reader.GetString(1), reader.GetDouble(2), reader.GetDouble(3), (AlneLor.TrolleyAdapterPosition)Enum.ToObject(typeof(AlneLor.TrolleyAdapterPosition), reader.GetInt32(4)), reader.GetInt32(5), context, isNew);
        return null;
    }
}
