/*
 * Keeps one stakeout report line in memory and mirrors it into the entries table under an integer
 * row id. Insert, Update and Delete each open a command from the context's DbManager, run one
 * statement, and call Close on the manager after the command is disposed. Insert and Update build
 * their column list from GetDataFieldsString with its leading id column cut off, and AddValues
 * binds one parameter per column by position, so its value array and that string must keep the
 * same order. The id field is the only link between the object and its row: Insert sets it, and
 * Delete sets it back to 0.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Data.StakeoutBook;

/// <summary>
/// One stored line of a stakeout report, a row of the entries table keyed by its id; 0 means not
/// yet stored. The values change in memory and reach the row through Insert or Update.
/// </summary>
internal class FileSystemStakeoutBookEntry : StakeoutBookEntry, IIdentifiable
{
    private readonly DatabaseContext mDatabaseContext;
    private readonly StakeoutBookEntryOrigin mOrigin;
    private readonly StakeoutBookEntryClass mClass;
    private readonly StakeoutBookEntryType mType;
    private readonly List<StakeoutBookEntryType> mMergedTypes = new List<StakeoutBookEntryType>();
    private int mId;

    public FileSystemStakeoutBookEntry(DatabaseContext databaseContext, int id, StakeoutBookEntryOrigin origin,
        StakeoutBookEntryClass entryClass, StakeoutBookEntryType type)
    {
        mDatabaseContext = databaseContext;
        mId = id;
        mOrigin = origin;
        mClass = entryClass;
        mType = type;
    }

    public int Id => mId;

    public override StakeoutBookEntryOrigin Origin => mOrigin;
    public override StakeoutBookEntryClass Class => mClass;
    public override StakeoutBookEntryType Type => mType;
    public override double Easting { get; set; }
    public override double Northing { get; set; }
    public override double Elevation { get; set; }
    public override double InternalStation { get; set; }
    public override double LocalStation { get; set; }
    public override string GlobalStation { get; set; }
    public override string PointName { get; set; }
    public override string Description { get; set; }
    public override string Code { get; set; }
    public override double DistanceToAxis { get; set; }
    public override double StartCurvature { get; set; }
    public override double EndCurvature { get; set; }
    public override double HeightDifferenceGradient { get; set; }
    public override double Cant { get; set; }
    public override double HeightStakeoutPoint { get; set; }
    public override double HeightGradient { get; set; }
    public override double Drift { get; set; }
    public override double Uplift { get; set; }
    public override double CantDifference { get; set; }
    public override bool IsActive { get; set; }
    public override List<StakeoutBookEntryType> MergedTypes => mMergedTypes;
    public override StakeoutBookReport Report { get; set; }

    /// <summary>
    /// Stores the entry under its report's id; an entry already stored is left alone.
    /// </summary>
    public override void Insert()
    {
        // A positive id means a row already exists, so a second Insert adds no duplicate; an entry
        // deleted before has id 0 again and is inserted as a new row.
        if (mId > 0) return;
        using (DbCommand command = mDatabaseContext.DbManager.Open(true))
        {
            // Cuts the first four characters, the id column, so the id is never written and the
            // row gets its id from the database.
            string columns = GetDataFieldsString().Substring("id, ".Length);
            // With columns "a, b", Replace gives "a, @b", and the leading "@" completes "@a, @b",
            // so each VALUES name matches a parameter that AddValues adds.
            command.CommandText = "INSERT INTO " + DatabaseContext.TABLE_ENTRIES + " (" + DatabaseContext.FIELD_REPORTID_LOWERCASE + ", " + columns +
                ") VALUES (@reportid, @" + columns.Replace(", ", ", @") + ")";
            AddValues(command);
            // The id is read only when a row was written; with zero rows affected, mId stays 0 and
            // the entry still counts as unsaved.
            if (command.ExecuteNonQuery() != 0)
            {
                // The insert's parameters are removed before the same command is reused for the id
                // query.
                command.Parameters.Clear();
                command.CommandText = DatabaseContext.SELECT_LAST_INSERTED_ID;
                mId = System.Convert.ToInt32(command.ExecuteScalar());
            }
        }
        mDatabaseContext.DbManager.Close();
    }

    public override void Update()
    {
        // An unsaved entry (id below 1) has no row to update, so nothing is written.
        if (mId < 1) return;
        using (DbCommand command = mDatabaseContext.DbManager.Open(true))
        {
            List<string> assignments = new List<string>();
            // Each column becomes "column = @column", for example "code = @code", which matches
            // the parameter name AddValues gives that column.
            foreach (string column in GetDataFieldsString().Substring("id, ".Length).Split(new[] { ", " }, System.StringSplitOptions.None))
                assignments.Add(column + " = @" + column);
            // The report id is bound by AddValues but is not in SET, so the row keeps the report
            // it was inserted under.
            command.CommandText = "UPDATE " + DatabaseContext.TABLE_ENTRIES + " SET " + string.Join(", ", assignments) + " WHERE id = @id";
            AddValues(command);
            command.Parameters.Add(new SQLiteParameter("@id", mId));
            command.ExecuteNonQuery();
        }
        mDatabaseContext.DbManager.Close();
    }

    public override void Delete()
    {
        if (mId < 1) return;
        using (DbCommand command = mDatabaseContext.DbManager.Open(true))
        {
            command.CommandText = "DELETE FROM " + DatabaseContext.TABLE_ENTRIES + " WHERE id = @id";
            command.Parameters.Add(new SQLiteParameter("@id", mId));
            command.ExecuteNonQuery();
        }
        mDatabaseContext.DbManager.Close();
        // With id 0, later Update and Delete calls do nothing, and Insert would store the entry as
        // a new row.
        mId = 0;
    }

    /// <summary>
    /// The values, one parameter per column of GetDataFieldsString after the id.
    /// </summary>
    private void AddValues(DbCommand command)
    {
        // An entry without a report, or whose report is not IIdentifiable, is stored with report
        // id 0.
        IIdentifiable report = Report as IIdentifiable;
        // There are 21 values, and values[i] pairs with columns[i], so a column added to
        // GetDataFieldsString needs its value at the same index; more columns than values throws
        // IndexOutOfRangeException. The enums are stored as ints. LocalStation, GlobalStation and
        // MergedTypes are not among the values, so Insert and Update do not write them.
        object[] values =
        {
            InternalStation, Easting, Northing, Elevation, PointName, Description, Code, DistanceToAxis, StartCurvature, EndCurvature,
            HeightDifferenceGradient, Cant, Drift, Uplift, CantDifference, HeightStakeoutPoint, HeightGradient, (int)mOrigin, (int)mClass,
            (int)mType, IsActive
        };
        string[] columns = GetDataFieldsString().Substring("id, ".Length).Split(new[] { ", " }, System.StringSplitOptions.None);
        command.Parameters.Add(new SQLiteParameter("@reportid", report != null ? report.Id : 0));
        for (int i = 0; i < columns.Length; i++)
            command.Parameters.Add(new SQLiteParameter("@" + columns[i], values[i]));
    }
}
