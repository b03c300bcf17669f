/*
 * Represents a stakeout book report whose header values live in plain fields and reach the SQLite
 * reports table only through explicit calls. Insert creates a row with just the name and stores
 * the generated id. Update writes every header field to the row with that id, and Delete removes
 * the row with foreign-key enforcement switched on. GetEntries loads the report's entries by
 * report id, and DataAlreadyExists checks whether a row with the current id is present. The id
 * gates every call: Insert acts only when it is not positive, and Update only when it is at least
 * 1.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using AlneLor.Data;
using AlneLor.Data.Common;
using AlneLor.Data.Misc.Ado;
using AlneLor.Data.StakeoutBook;

internal class DbStakeoutBookReport : StakeoutBookReport, IIdentifiable
{
    #region Private members

    private string mName;
    private string mTitle;
    private string mProject;
    private string mTrackName;
    private string mSection;
    private string mChainageLine;
    private DateTime mMeasurementDate;
    private string mReference;
    private string mBase;
    private string mAlignment;
    private string mGradient;
    private DateTime mCreateDate;
    private ReferenceTrack mTrack;
    private string mTrackHash;

    private readonly DatabaseContext mDatabaseContext;

    /// <summary>
    /// 0 or -1 means the report has no row yet. The id constructor attaches to an existing row, and
    /// Delete resets the id to 0.
    /// </summary>
    private int mId;

    #endregion

    #region Constructors

    public DbStakeoutBookReport(DatabaseContext databaseContext)
    {
        mDatabaseContext = databaseContext;
    }

    /// <summary>
    /// Attaches to an existing report row by id without reading any of its values.
    /// </summary>
    public DbStakeoutBookReport(DatabaseContext databaseContext, int id)
    {
        mDatabaseContext = databaseContext;
        mId = id;
    }

    #endregion

    public int Id => mId;

    /// <summary>
    /// The properties only hold values in memory; Update is what persists them.
    /// </summary>
    public override string Name
    {
        get { return mName; }
        set { mName = value; }
    }

    public override string Title
    {
        get { return mTitle; }
        set { mTitle = value; }
    }

    public override string Project
    {
        get { return mProject; }
        set { mProject = value; }
    }

    public override string TrackName
    {
        get { return mTrackName; }
        set { mTrackName = value; }
    }

    public override string Section
    {
        get { return mSection; }
        set { mSection = value; }
    }

    public override string ChainageLine
    {
        get { return mChainageLine; }
        set { mChainageLine = value; }
    }

    public override DateTime MeasurementDate
    {
        get { return mMeasurementDate; }
        set { mMeasurementDate = value; }
    }

    public override string Reference
    {
        get { return mReference; }
        set { mReference = value; }
    }

    public override string Base
    {
        get { return mBase; }
        set { mBase = value; }
    }

    public override string Alignment
    {
        get { return mAlignment; }
        set { mAlignment = value; }
    }

    public override string Gradient
    {
        get { return mGradient; }
        set { mGradient = value; }
    }

    public override DateTime CreateDate
    {
        get { return mCreateDate; }
        set { mCreateDate = value; }
    }

    public override ReferenceTrack Track
    {
        get { return mTrack; }
        set { mTrack = value; }
    }

    public override string TrackHash
    {
        get { return mTrackHash; }
        set { mTrackHash = value; }
    }

    /// <summary>
    /// Prepares the object to be stored as a new report. The id -1 lets Insert create a fresh row
    /// and keeps Update from doing anything until then. Returns the same instance.
    /// </summary>
    public StakeoutBookReport SetNewIdentity(string name, string project)
    {
        mId = -1;
        Name = name;
        Title = name; // per default, the title is identical to the name
        Project = project;
        return this;
    }

    public override bool DataAlreadyExists()
    {
        bool exists;
        using (var command = mDatabaseContext.DbManager.Open(true))
        {
            // Selects rows with this id. The result is true if the reader yields at least one row.
            command.CommandText = "SELECT " + mDatabaseContext.GetDataFieldsString() + " FROM "
                                  + DatabaseContext.TABLE_REPORTS + " WHERE "
                                  + DatabaseContext.FIELD_ID_LOWERCASE + " = @" +
                                  DatabaseContext.FIELD_ID_LOWERCASE;
            command.Parameters.Add(new SQLiteParameter("@id", mId));
            using (var reader = command.ExecuteReader())
            {
                exists = reader.Read();
            }
        }
        mDatabaseContext.DbManager.Close();
        return exists;
    }

    public override List<StakeoutBookEntry> GetEntries()
    {
        var entries = new List<StakeoutBookEntry>();
        using (var command = mDatabaseContext.DbManager.Open(true))
        {
            command.CommandText = "SELECT " + StakeoutBookEntry.GetDataFieldsString() + " FROM "
                                  + DatabaseContext.TABLE_ENTRIES + " WHERE "
                                  + DatabaseContext.FIELD_REPORTID_LOWERCASE + " = @" +
                                  DatabaseContext.FIELD_REPORTID_LOWERCASE;
            command.Parameters.Add(new SQLiteParameter("@reportid", mId));
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Columns are read by ordinal and must follow the order of
                    // StakeoutBookEntry.GetDataFieldsString. Column 0 is the id; 1 to 17 hold
                    // station, coordinates, names and measured values; 18 to 20 hold origin, class
                    // and type; 21 holds the active flag.
                    var entry = new FileSystemStakeoutBookEntry(mDatabaseContext, DataFactory.GetDbIntValue(reader[0]),
                        (StakeoutBookEntryOrigin) DataFactory.GetDbIntValue(reader[18]),
                        (StakeoutBookEntryClass) DataFactory.GetDbIntValue(reader[19]),
                        (StakeoutBookEntryType) DataFactory.GetDbIntValue(reader[20]))
                    {
                        InternalStation = DataFactory.GetDbDoubleValue(reader[1]),
                        Easting = DataFactory.GetDbDoubleValue(reader[2]),
                        Northing = DataFactory.GetDbDoubleValue(reader[3]),
                        Elevation = DataFactory.GetDbDoubleValue(reader[4]),
                        PointName = DataFactory.GetDbStringValue(reader[5]),
                        Description = DataFactory.GetDbStringValue(reader[6]),
                        Code = DataFactory.GetDbStringValue(reader[7]),
                        DistanceToAxis = DataFactory.GetDbDoubleValue(reader[8]),
                        StartCurvature = DataFactory.GetDbDoubleValue(reader[9]),
                        EndCurvature = DataFactory.GetDbDoubleValue(reader[10]),
                        HeightDifferenceGradient = DataFactory.GetDbDoubleValue(reader[11]),
                        Cant = DataFactory.GetDbDoubleValue(reader[12]),
                        Drift = DataFactory.GetDbDoubleValue(reader[13]),
                        Uplift = DataFactory.GetDbDoubleValue(reader[14]),
                        CantDifference = DataFactory.GetDbDoubleValue(reader[15]),
                        HeightStakeoutPoint = DataFactory.GetDbDoubleValue(reader[16]),
                        HeightGradient = DataFactory.GetDbDoubleValue(reader[17]),
                        IsActive = DataFactory.GetDbBoolValue(reader[21]),
                        Report = this
                    };
                    // The entry's own type is also added to its MergedTypes.
                    entry.MergedTypes.Add((StakeoutBookEntryType) DataFactory.GetDbIntValue(reader[20]));
                    entries.Add(entry);
                }
            }
        }
        mDatabaseContext.DbManager.Close();
        return entries;
    }

    public override void Insert()
    {
        // Rows with a positive id already exist and are not inserted twice. Both -1 and 0 lead to
        // a new row.
        if (mId > 0) return; // Do not insert existing entries
        using (var command = mDatabaseContext.DbManager.Open(true))
        {
            // Only the name is bound here. The other header fields reach the row later through
            // Update.
            command.CommandText = DatabaseContext.CommandInsertStakeoutBookReport;
            command.Parameters.Add(new SQLiteParameter("@name", Name));
            var rowCount = command.ExecuteNonQuery();
            // The new id is read back only if a row was actually inserted; otherwise mId keeps its
            // previous value.
            if (rowCount != 0)
            {
                command.CommandText = DatabaseContext.SELECT_LAST_INSERTED_ID;
                mId = Convert.ToInt32(command.ExecuteScalar());
            }
        }
        mDatabaseContext.DbManager.Close();
    }

    public override void Update()
    {
        // Reports with id 0 or -1 are skipped, so Insert must run first.
        if (mId < 1) return;
        using (var command = mDatabaseContext.DbManager.Open(true))
        {
            command.CommandText = DatabaseContext.CommandUpdateReport;
            command.Parameters.Add(new SQLiteParameter("@name", Name));
            command.Parameters.Add(new SQLiteParameter("@title", Title));
            command.Parameters.Add(new SQLiteParameter("@project", Project));
            command.Parameters.Add(new SQLiteParameter("@trackname", TrackName));
            command.Parameters.Add(new SQLiteParameter("@section", Section));
            // Dates are stored as tick counts. The track is stored as the id returned by
            // DbMisc.GetIdFromObject.
            command.Parameters.Add(new SQLiteParameter("@measurementdate", MeasurementDate.Ticks));
            command.Parameters.Add(new SQLiteParameter("@reference", Reference));
            command.Parameters.Add(new SQLiteParameter("@base", Base));
            command.Parameters.Add(new SQLiteParameter("@alignment", Alignment));
            command.Parameters.Add(new SQLiteParameter("@gradient", Gradient));
            command.Parameters.Add(new SQLiteParameter("@createdate", CreateDate.Ticks));
            command.Parameters.Add(new SQLiteParameter("@trackhash", TrackHash));
            command.Parameters.Add(new SQLiteParameter("@track", DbMisc.GetIdFromObject(Track)));
            command.Parameters.Add(new SQLiteParameter("@id", mId));
            command.ExecuteNonQuery();
        }
        mDatabaseContext.DbManager.Close();
    }

    public override void Delete()
    {
        using (var command = mDatabaseContext.DbManager.Open(false))
        {
            // SQLite leaves foreign-key enforcement off on a connection until it is enabled. It is
            // switched on here so that constraints declared on related tables apply to the delete.
            command.CommandText = "PRAGMA foreign_keys = ON";
            command.ExecuteNonQuery();
            command.CommandText = "SELECT foreign_keys FROM pragma_foreign_keys";
            if ((long) command.ExecuteScalar() != 1)
            {
                throw new Exception("Stakeout: delete report - enabling sqlite foreign key failed");
            }
            command.CommandText = "DELETE FROM " + DatabaseContext.TABLE_REPORTS
                                                 + " WHERE " + DatabaseContext.FIELD_ID_LOWERCASE + " = @" +
                                                 DatabaseContext.FIELD_ID_LOWERCASE;
            command.Parameters.Add(new SQLiteParameter("@id", mId));
            command.ExecuteNonQuery();
            // Resetting the id marks the object as unsaved. Update then does nothing, and Insert
            // would create a new row.
            mId = 0;
        }
        mDatabaseContext.DbManager.Close();
    }
}
