/*
 * Keeps one job's parameters in a row of the EVIIsvProRailJob table and writes every change into
 * that row at once. A new row comes from Init, which runs InitSub's INSERT and reads back the row
 * id. An existing row comes from Load or FromReader, which fill the fields through the id
 * constructor without writing anything. After that, each setter compares the value, stores the
 * field and issues an UPDATE keyed by id, opening and closing context.DbManager around each
 * command. Tracks are held as ids and loaded lazily; the measurement track is deleted when
 * replaced or when the job is deleted, while the reference track is only unlinked.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.Data.QualityReport;
using AlneLor.TalvoDor.Constants;

/// <summary>
/// A job for IsvProRail files, stored in the database
/// </summary>
internal class StoredJob : IsvProRailJob, IIdentifiable
{
    /// <summary>
    /// The name of the DataBaseTable
    /// </summary>
    private const string TableName = "EVIIsvProRailJob";

    /// <summary>
    /// The database id
    /// </summary>
    private int  id          = 0;

    /// <summary>
    /// The database context
    /// </summary>
    private DatabaseContext  context;

    /// <summary>
    /// The name
    /// </summary>
    private string   name             = "";

    /// <summary>
    /// The reference track object id
    /// </summary>
    private int      referenceTrackId;

    /// <summary>
    /// The associated reference track database object
    /// </summary>
    private ReferenceTrack referenceTrack;

    /// <summary>
    /// The id of the associated measurement track object
    /// </summary>
    private int      measurementTrackId;

    /// <summary>
    /// The associated measurement track database object
    /// </summary>
    private SplineTrack measurementTrack;

    /// <summary>
    /// The chord length fwd horizontal
    /// </summary>
    private double   chordLengthFwdHorizontal;

    /// <summary>
    /// The chord laength bwd horizontal
    /// </summary>
    private double   chordLengthBwdHorizontal;

    /// <summary>
    /// The chord length fwd vertical
    /// </summary>
    private double   chordLengthFwdVertical;

    /// <summary>
    /// The chord length bwd vertical
    /// </summary>
    private double   chordLengthBwdVertical;

    /// <summary>
    /// The twist base
    /// </summary>
    private double   twistBase;

    /// <summary>
    /// The force a recalculation
    /// </summary>
    private bool     forceRecalculation;

    /// <summary>
    /// A settings value, read from the database
    /// </summary>
    private int      settings;

    /// <summary>
    /// A value indicating whether in debug mode, passed on to the loaded tracks
    /// </summary>
    private bool debugMode;

    /// <summary>
    /// Initializes a new instance of the <see cref="StoredJob"/> class.
    /// </summary>
    /// <param name="parentDbFile"></param>
    /// <param name="debugMode"></param>
    public StoredJob(DatabaseContext parentDbFile, bool debugMode)
    {
        // Every database call of this object goes through this context, and debugMode is handed to
        // each track it creates or loads, so both are set before any other member can run.
        this.context = parentDbFile;
        this.debugMode = debugMode;
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="StoredJob"/> class.
    /// for loading a <see cref="StoredJob"/> from the database
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <param name="chordLengthFwdHorizontal"></param>
    /// <param name="chordLengthBwdHorizontal"></param>
    /// <param name="chordLengthFwdVertical"></param>
    /// <param name="chordLengthBwdVertical"></param>
    /// <param name="twistBase"></param>
    /// <param name="referenceTrackObjectId"></param>
    /// <param name="measurementTrackObjectId"></param>
    /// <param name="settings"></param>
    /// <param name="dbFile"></param>
    /// <param name="debugMode"></param>
    public StoredJob(int          id,
                     string       name,
                     double       chordLengthFwdHorizontal,
                     double       chordLengthBwdHorizontal,
                     double       chordLengthFwdVertical,
                     double       chordLengthBwdVertical,
                     double       twistBase,
                     int          referenceTrackObjectId,
                     int          measurementTrackObjectId,
                     int          settings,
                     DatabaseContext dbFile,
                     bool debugMode)
                     : this(dbFile, debugMode)
    {
        // Only fills fields from stored column values and runs no SQL; the tracks stay unloaded
        // until ReferenceTrack or MeasurementTrack is first read, which then loads them by the ids
        // set here.
        this.id     = id;
        this.name   = name;
        this.chordLengthFwdHorizontal      = chordLengthFwdHorizontal;
        this.chordLengthBwdHorizontal = chordLengthBwdHorizontal;
        this.chordLengthFwdVertical     = chordLengthFwdVertical;
        this.chordLengthBwdVertical     = chordLengthBwdVertical;
        this.twistBase           = twistBase;
        this.measurementTrackId = measurementTrackObjectId;
        this.referenceTrackId = referenceTrackObjectId;
        // Splits the stored settings integer into its flags and also keeps the raw integer, so the
        // Settings setter later writes only when a changed flag alters that integer.
        LoadSettings( settings );
    }


    /// <inheritdoc />
    public override void Init(string             name,
                              double             chordLengthFwdHorizontal,
                              double             chordLengthBwdHorizontal,
                              double             chordLengthFwdVertical,
                              double             chordLengthBwdVertical,
                              double             twistBase,
                              ReferenceTrack    referenceTrackObject = null,
                              SplineTrack measurementTrackObject  = null)
    {
        // Every call runs a fresh INSERT through InitSub rather than updating a row this object
        // may already have.
        InitSub(name,
                chordLengthFwdHorizontal,
                chordLengthBwdHorizontal,
                chordLengthFwdVertical,
                chordLengthBwdVertical,
                twistBase,
                referenceTrackObject,
                measurementTrackObject);
    }


    /// <inheritdoc />
    public override void Init(IsvProRailJob setupFileSettings)
    {
        // New database-backed track objects are created on this context and initialised from the
        // source job's tracks; a null source track leaves the matching argument null, so InitSub
        // links nothing for it.
        ReferenceTrack otherReferenceTrackObject = null;
        if( setupFileSettings.ReferenceTrack != null )
        {
            otherReferenceTrackObject = new SqliteReferenceTrack( context, debugMode );
            otherReferenceTrackObject.Init( setupFileSettings.ReferenceTrack, true );
        }

        SplineTrack otherMeasurementTrackObject = null;
        if( setupFileSettings.MeasurementTrack != null )
        {
            // This new track becomes the job's measurement track, so ClearMeasurementTrack later
            // deletes it when it is replaced or when the job is deleted.
            otherMeasurementTrackObject = new StoredSplineTrack(context, debugMode);
            otherMeasurementTrackObject.Init( setupFileSettings.MeasurementTrack );
        }

        Init(setupFileSettings.Name,
             setupFileSettings.ChordLengthFwdHorizontal,
             setupFileSettings.ChordLengthBwdHorizontal,
             setupFileSettings.ChordLengthFwdVertical,
             setupFileSettings.ChordLengthBwdVertical,
             setupFileSettings.TwistBase,
             otherReferenceTrackObject,
             otherMeasurementTrackObject);
    }


    /// <summary>
    /// A method that stores the class in the database
    /// </summary>
    /// <param name="name"></param>
    /// <param name="chordLengthFwdHorizontal"></param>
    /// <param name="chordLengthBwdHorizontal"></param>
    /// <param name="chordLengthFwdVertical"></param>
    /// <param name="chordLengthBwdVertical"></param>
    /// <param name="twistBase"></param>
    /// <param name="referenceTrackObject"></param>
    /// <param name="measurementTrackObject"></param>
    private void InitSub(string             name,
                         double             chordLengthFwdHorizontal,
                         double             chordLengthBwdHorizontal,
                         double             chordLengthFwdVertical,
                         double             chordLengthBwdVertical,
                         double             twistBase,
                         ReferenceTrack    referenceTrackObject = null,
                         SplineTrack measurementTrackObject  = null)
    {
        // Links and the recalculation flag are reset first, so a missing track is stored as 0 and
        // the new row always starts with forceRecalculation false.
        measurementTrackId     = 0;
        referenceTrackId       = 0;
        forceRecalculation     = false;

        referenceTrack = null;
        measurementTrack               = null;
        if( measurementTrackObject != null )
        {
            // A track is linked only when it implements IIdentifiable, because its Id is what goes
            // into the MEASUREMENTTRACKOBJECT column; any other track object is ignored and the
            // column gets 0.
            if(measurementTrackObject is IIdentifiable measurementTrackObjectTableAccess)
            {
                measurementTrackId             = measurementTrackObjectTableAccess.Id;
                measurementTrack = measurementTrackObject;
            }
        }

        if (referenceTrackObject != null)
        {
            if (referenceTrackObject is IIdentifiable referenceTrackObjectTableAccess)
            {
                referenceTrackId = referenceTrackObjectTableAccess.Id;
                referenceTrack    = referenceTrackObject;
            }
        }
   
        // The name passes through DataChecker.CreateValidName before storage, so the stored name
        // can differ from the argument.
        this.name             = DataChecker.CreateValidName(name);
        this.chordLengthFwdHorizontal               = chordLengthFwdHorizontal;
        this.chordLengthBwdHorizontal               = chordLengthBwdHorizontal;
        this.chordLengthFwdVertical                = chordLengthFwdVertical;
        this.chordLengthBwdVertical               = chordLengthBwdVertical;
        this.twistBase                     = twistBase;

        // With forceRecalculation just reset to false, ConvertSettings yields 0 here.
        settings                = ConvertSettings();

        // Each database operation in this class has the same shape: get a command from
        // DbManager.Open, run it inside try, dispose it in finally, then close the manager after
        // the block.
        DbCommand command = context.DbManager.Open(true);

        try
        {
            // Numeric columns are embedded as text formatted with context.NumberFormat, so the
            // decimal separator follows that format and not the thread culture; only NAME goes
            // through a parameter.
            command.CommandText = (
                                     "INSERT INTO "                          + TableName             + " " +
                                      "("                                       +
                                          "NAME,"                               +
                                          "CHORDLENGTHFWDHORIZONTAL,"           +
                                          "CHORDLENGTHBWDHORIZONTAL,"           +
                                          "CHORDLENGTHFWDVERTICAL,"             +
                                          "CHORDLENGTHBWDVERTICAL,"             +
                                          "TWISTBASE,"                          +
                                          "REFERENCETRACKOBJECT,"               +
                                          "MEASUREMENTTRACKOBJECT,"             +
                                          "SETTINGS"                            +
                                      ")"                                       +
                                  "VALUES"                                  +
                                      "("                                       +
                                          "@NAME,"                              +
                                          this.chordLengthFwdHorizontal.ToString(context.NumberFormat)     + "," +
                                          this.chordLengthBwdHorizontal.ToString(context.NumberFormat)     + "," +
                                          this.chordLengthFwdVertical.ToString(context.NumberFormat)     + "," +
                                          this.chordLengthBwdVertical.ToString(context.NumberFormat)     + "," +
                                          this.twistBase.ToString(context.NumberFormat)           + "," +
                                          referenceTrackId.ToString()             + "," +
                                          measurementTrackId.ToString()             + "," +
                                          settings.ToString()                  +
                                      ");"                                      +
                                  "SELECT last_insert_rowid();"
                                 );

            // Binding the name as @NAME sends quotes and other SQL characters in it to the column
            // as plain text.
            command.Parameters.Add(new SQLiteParameter("@NAME", this.name ) );

            // ExecuteNonQuery returns the affected row count, so a result of 0 skips the id lookup
            // and leaves id as it was, which is 0 for a fresh object.
            if(command.ExecuteNonQuery() != 0)
            {
                // The id is read back as the largest ID in the table; with SQLite's rowid
                // numbering a freshly inserted row normally gets the largest one.
                command.CommandText = (
                                        "SELECT "         +
                                            "ID "         +
                                        "FROM "           +
                                            TableName + " "  +
                                        "ORDER BY "       +
                                            "ID DESC "    +
                                        "LIMIT 1"
                                      );

                // SQLite returns integer columns as long, and Convert.ToInt32 narrows that value,
                // throwing OverflowException if it lies outside int range.
                id = Convert.ToInt32(command.ExecuteScalar());
            }
          
        }
        finally
        {
            if (command != null) command.Dispose();
        }
        // This line is reached only after a successful command; an exception leaves the method
        // from the finally block without getting here.
        context.DbManager.Close();
    }


    /// <inheritdoc />
    public override string Name                    {
        get => name;
        set
        { 
            // The raw value is compared before CreateValidName runs, so a new value that maps to
            // the current name still causes an UPDATE that writes the same name.
            if (value != name)
            {
                name = DataChecker.CreateValidName( value );

                DbCommand command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = (
                                            "Update "                       +
                                                TableName + " "                 +
                                            "SET "                          +
                                                "NAME=@NAME "               +
                                            "WHERE "                        +
                                                "ID=" + id.ToString()
                                          );

                    command.Parameters.Add(new SQLiteParameter("@NAME", name));

                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null) command.Dispose();
                }
                context.DbManager.Close();
            }

        }
    }


    /// <inheritdoc />
    public override ReferenceTrack ReferenceTrack
    {
        get
        {
            // Loads lazily, and only when nothing is cached and a non-zero id is stored; with id 0
            // the getter returns null without touching the database.
            if (referenceTrack is null &&
                referenceTrackId != 0)
            {
                // FindById's result is cached, so later reads return the same object; if it
                // returns null, the next read tries the lookup again.
                referenceTrack = SqliteReferenceTrack.FindById(referenceTrackId, context, debugMode);
            }
            return referenceTrack;
        }
        set
        {
            // Unlike the measurement track, the previous reference track is only unlinked here and
            // never deleted, so its row stays in the database.
            ClearReferenceTrack();

            // Null, or a track without IIdentifiable, leaves referenceTrackId at 0, so the UPDATE
            // below stores 0 and the getter later returns null.
            if(value != null)
            {
                if(value is IIdentifiable referenceTrackObjectTableAccess)
                {
                    referenceTrackId = referenceTrackObjectTableAccess.Id;
                    referenceTrack = value;
                }
            }


            // This setter has no change check, so the column is written even when the new id
            // equals the old one.
            DbCommand command = context.DbManager.Open(true);

            try
            {
                command.CommandText = (
                                        "Update "               +
                                            TableName + " "         +
                                        "SET "                  +
                                            "REFERENCETRACKOBJECT=" + referenceTrackId.ToString()   +
                                        " WHERE "               +
                                            "ID=" + id.ToString()
                                      );

                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null) command.Dispose();
            }
            context.DbManager.Close();
        }
    }


    /// <inheritdoc />
    public override SplineTrack MeasurementTrack
    {
        get
        {
            // Same lazy load as ReferenceTrack; ClearMeasurementTrack reads this getter so that a
            // track that was never read is loaded before it is deleted.
            if (measurementTrack is null &&
                measurementTrackId != 0)
            {
                measurementTrack = StoredSplineTrack.FindById(measurementTrackId, context, debugMode);
            }
            return measurementTrack;
        }
        set
        {
            // The previously linked measurement track is deleted from the database before the new
            // one is linked, so the job owns its measurement track. Reassigning the linked track
            // keeps it.
            if (value is IIdentifiable linked && measurementTrackId != 0 && linked.Id == measurementTrackId)
                return;
            // After this call the old track, if there was one, has been loaded and deleted, and
            // the id and cache are back to 0 and null.
            ClearMeasurementTrack();

            // For example, assigning null to a job linked to track 7 deletes track 7 and writes
            // MEASUREMENTTRACKOBJECT=0, while assigning a track with id 9 deletes 7 and writes 9.
            if (value != null)
            {
                if (value is IIdentifiable measurementTrackObjectTableAccess)
                {
                    measurementTrackId = measurementTrackObjectTableAccess.Id;
                    measurementTrack = value;
                }
            }

            DbCommand command = context.DbManager.Open(true);

            try
            {
                command.CommandText = (
                                        "Update "               +
                                            TableName + " "         +
                                        "SET "                  +
                                            "MEASUREMENTTRACKOBJECT=" + measurementTrackId.ToString()   +
                                        " WHERE ID=" + id.ToString()
                                      );

                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null) command.Dispose();
            }
            context.DbManager.Close();
        }
    }


    /// <inheritdoc />
    public override double ChordLengthFwdHorizontal
    {
        get => chordLengthFwdHorizontal;
        set
        {
            // Values.IsEqual decides whether the value changed; when it reports equal, neither the
            // field nor the row is touched.
            if (!Values.IsEqual(value, chordLengthFwdHorizontal))
            {
                chordLengthFwdHorizontal = value;

                DbCommand command = context.DbManager.Open(true);

                try
                {
                    // Formatted with context.NumberFormat as in InitSub, so the UPDATE writes the
                    // number in the same text form as the INSERT did.
                    command.CommandText = (
                                            "Update "                               +
                                                TableName + " "                         +
                                            "SET "                                  +
                                                "CHORDLENGTHFWDHORIZONTAL=" + chordLengthFwdHorizontal.ToString(context.NumberFormat)   +
                                            " WHERE "                               +
                                                "ID=" + id.ToString()
                                          );

                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null) command.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }


    /// <inheritdoc />
    public override double ChordLengthBwdHorizontal
    {
        get => chordLengthBwdHorizontal;
        set
        {
            // Same compare, store and update steps as ChordLengthFwdHorizontal, applied to the
            // CHORDLENGTHBWDHORIZONTAL column.
            if (!Values.IsEqual(value, chordLengthBwdHorizontal))
            {
                chordLengthBwdHorizontal = value;

                DbCommand command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = (
                                            "Update "                              +
                                                TableName + " "                        +
                                            "SET "                                 +
                                                "CHORDLENGTHBWDHORIZONTAL=" + chordLengthBwdHorizontal.ToString(context.NumberFormat)  +
                                            " WHERE "                              +
                                                "ID=" + id.ToString()
                                          );

                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null) command.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }


    /// <inheritdoc />
    public override double ChordLengthFwdVertical
    {
        get => chordLengthFwdVertical;
        set
        {
            // Same compare, store and update steps as the horizontal chord lengths, applied to the
            // CHORDLENGTHFWDVERTICAL column.
            if (!Values.IsEqual(value, chordLengthFwdVertical))
            {
                chordLengthFwdVertical = value;

                DbCommand command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = (
                                            "Update "                             +
                                                TableName + " "                       +
                                            "SET "                                +
                                                "CHORDLENGTHFWDVERTICAL=" + chordLengthFwdVertical.ToString(context.NumberFormat)   +
                                            " WHERE "                             +
                                                "ID=" + id.ToString()
                                          );

                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null) command.Dispose();
                }
                context.DbManager.Close();
            }

        }
    }


    /// <inheritdoc />
    public override double ChordLengthBwdVertical
    {
        get => chordLengthBwdVertical;
        set
        {
            // Same compare, store and update steps, applied to the CHORDLENGTHBWDVERTICAL column.
            if (!Values.IsEqual(value, chordLengthBwdVertical))
            {
                chordLengthBwdVertical = value;

                DbCommand command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = (
                                            "Update "                             +
                                                TableName + " "                       +
                                            "SET "                                +
                                                "CHORDLENGTHBWDVERTICAL=" + chordLengthBwdVertical.ToString(context.NumberFormat)   +
                                            " WHERE "                             +
                                                "ID=" + id.ToString()
                                          );

                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null) command.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }


    /// <inheritdoc />
    public override double TwistBase
    {
        get => twistBase;
        set
        {
            // Same compare, store and update steps, applied to the TWISTBASE column.
            if (!Values.IsEqual(value, twistBase))
            {
                twistBase = value;

                DbCommand command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = (
                                            "Update "                             +
                                                TableName + " "                       +
                                            "SET "                                +
                                                "TWISTBASE="                + twistBase.ToString(context.NumberFormat)   +
                                            " WHERE "                             +
                                                "ID=" + id.ToString()
                                          );

                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null) command.Dispose();
                }
                context.DbManager.Close();
            }

        }
    }


    /// <inheritdoc />
    public override bool ForceRecalculation
    {
        get => forceRecalculation;
        set
        {
            bool boolValue = value;
            bool currentBool = forceRecalculation;
            // Only a real change reaches the Settings setter, which receives all flags repacked by
            // ConvertSettings and writes the SETTINGS column when that integer differs.
            if (boolValue != currentBool)
            {
                forceRecalculation = value;

                // For example, turning the flag on while settings is 0 gives ConvertSettings() =
                // 1, so SETTINGS=1 is written; turning it off again writes 0.
                Settings = ConvertSettings();
            }
        }
    }


    /// <inheritdoc />
    public override List<IsvProRailRecord> GetRecords()
    {
        // An empty list is returned when the reader yields no rows.
        var records = new List<IsvProRailRecord>();

        DbCommand command = context.DbManager.Open(true);

        try
        {
            command.CommandText = (
                                    "SELECT "                         +
                                        RailQualityRecord.GetTableName()  +
                                    " WHERE "                         +
                                        "ISVPRORAILJOBOBJECT = " + id.ToString()
                                  );

            // The using block disposes the reader before the finally block disposes the command.
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Each row is built by RailQualityRecord.FromReader with this job's context
                    // and debug flag; the cast throws InvalidCastException if the built object is
                    // not an IsvProRailRecord, which ends in the catch below.
                    records.Add((IsvProRailRecord)RailQualityRecord.FromReader(reader, this.context, debugMode ));
                }
            }
        }
        catch (Exception)
        {
            // On any failure the manager is flagged for rollback and closed before the rethrow, so
            // the Close after the finally runs only on success.
            this.context.DbManager.RollBack = true;
            this.context.DbManager.Close();
            throw;
        }
        finally
        {
            command?.Dispose();
        }
        this.context.DbManager.Close();

        return records;
    }


    /// <inheritdoc />
    public override void Delete()
    {
        // The order matters: tracks and records are removed while id still holds this job's value,
        // because ClearMeasurePoints filters on it and id is set to 0 only at the end.
        ClearReferenceTrack();
        // Deletes the measurement track through its own Delete, loading it first if needed; the
        // reference track was only unlinked on the line above.
        ClearMeasurementTrack();
        ClearMeasurePoints();

        DbCommand command = context.DbManager.Open(true);
       
        try
        {
            command.CommandText = (
                                    "DELETE "                                   +
                                    "FROM "                                     +
                                        TableName                              + " "                      +
                                    " WHERE "                                   +
                                        "ID=" + id.ToString()
                                 );

            command.ExecuteNonQuery();
        }
        finally
        {
            if (command != null) command.Dispose();
        }
        context.DbManager.Close();
        
        // After deletion id is 0, so Equals treats this object like any other job with id 0, and
        // GetHashCode returns 0.
        id = 0;
    }


    /// <summary>
    /// Deletes only the records of this job
    /// </summary>
    public override void ClearMeasurePoints()
    {

        // Removes every row of the DbTableStructure.SISVPR table whose ISVPRORAILJOBOBJECT equals
        // this job's id; the job row and its tracks stay.
        DbCommand command = context.DbManager.Open(true);

        try
        {
            command.CommandText = (
                                    "DELETE FROM "                     +
                                        DbTableStructure.SISVPR  +
                                    " WHERE " +
                                        "ISVPRORAILJOBOBJECT = " + id.ToString()
                                  );

            command.ExecuteNonQuery();
        }
        finally
        {
            if (command != null) command.Dispose();
        }
        context.DbManager.Close();
    }


    /// <summary>
    /// To clear the reference to a reference track
    /// </summary>
    private void ClearReferenceTrack()
    {
        // No database write happens here; callers that need the column cleared, such as the
        // ReferenceTrack setter, write it themselves.
        referenceTrackId = 0;
        referenceTrack = null;
    }


    /// <summary>
    /// To clear the reference to a measurement track and delete it
    /// </summary>
    private void ClearMeasurementTrack()
    {
        // A linked track is loaded if needed and deleted before the link is cleared.
        if (measurementTrackId != 0 && MeasurementTrack != null)
        {
            // Reads the property and not the field, so a track that was never read is loaded by id
            // before it is deleted.
            MeasurementTrack.Delete();
        }

        measurementTrackId      = 0;
        measurementTrack = null;
    }


    /// <summary>
    /// A test method to see if the class and class member are the same.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        // Identity rests on the database id alone: two objects loaded from the same row are equal
        // even if their other fields differ, and any two jobs with id 0 are equal as well.
        if (obj is StoredJob job)
        {
            return (job.Id == id   );
        }

        return false;
    }

    /// <summary>
    /// Generic GetHashCode() method 
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        // Returning id keeps hash codes consistent with Equals; the value changes when InitSub
        // assigns an id or Delete resets it to 0.
        return id;
    }

    
    /// <summary>
    /// Load the settings from the database
    /// </summary>
    /// <param name="settings"></param>
    private void LoadSettings(int settings)
    {
        // Bit 0 holds ForceRecalculation; for example, settings 5 (binary 101) gives 5 & 1 = 1, so
        // the flag is true.
        forceRecalculation     = GetSingleSetting( settings, 0 );      
        // The raw value is kept as loaded, including any bits other than bit 0.
        this.settings  = settings;
    }


    /// <summary>
    /// Converts the settings to a single value
    /// </summary>
    /// <returns></returns>
    private int ConvertSettings()
    {
        // Packing starts from 0, so only bit 0 is set, from forceRecalculation; a loaded value of
        // 5 whose flag is then turned off is written as 0, not 4.
        int newSettings = 0;

        SetSingleSetting(ref newSettings, forceRecalculation, 0 );  

        return newSettings;
    }


    /// <summary>
    /// A Settings attributes
    /// </summary>
    private int Settings
    {
        get => settings;
        set
        {
            int newSettings = value;
            var oldSettings = settings;


            // Only a changed integer reaches the database, so setting the same value does nothing.
            if (newSettings != oldSettings)
            {
                settings = value;

                DbCommand command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = (
                                            "Update "                      +
                                                TableName + " "                +
                                            "SET "                         +
                                                "SETTINGS=" + settings.ToString() +
                                            " WHERE "                      +
                                                "ID=" + id.ToString()
                                          );

                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null) command.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }


    /// <summary>
    /// A setting getter
    /// </summary>
    /// <param name="a">The settings field</param>
    /// <param name="i">The bit position</param>
    /// <returns></returns>
    private bool GetSingleSetting(int a, int i)
    {
        // Shifting 1 left by i forms the mask; for i = 0 the mask is 1, and for i = 3 it is 8.
        return (a & (1 << i )) != 0;
    }


    /// <summary>
    /// A single setting setter
    /// </summary>
    /// <param name="a">The settings field</param>
    /// <param name="trueBool">the true / false value</param>
    /// <param name="i">The bit position</param>
    private void SetSingleSetting(ref int a, bool trueBool, int i)
    {
        if (trueBool)
        {
            // OR sets bit i; for a = 4 and i = 0 the result is 5.
            a = a | (1 << i);
        }
        else
        {
            // AND with the inverted mask clears bit i and keeps the other bits; for a = 5 and i =
            // 0 the result is 4.
            a = a & ~(1 << i);
        }
    }


    /// <summary>
    /// The id of the database object
    /// </summary>
    public int Id => id;


    /// <summary>
    /// Load from the database
    /// </summary>
    /// <param name="id"></param>
    /// <param name="dbFile"></param>
    /// <param name="debugMode"></param>
    /// <returns></returns>
    public static StoredJob Load(int id, DatabaseContext dbFile, bool debugMode)
    {
        StoredJob job = null;

        // An id of 0 or below returns null without opening the database, and 0 is the id of
        // unsaved and deleted jobs.
        if (id > 0)
        {       
            var command = dbFile.DbManager.Open(true);

            try
            {
                // Uses ColumnList so that the column order matches the ordinals FromReader reads.
                command.CommandText = (
                                        "SELECT "                 +
                                            ColumnList()  + " "   +
                                        "FROM "                   +
                                            TableName            + " "  +
                                        "WHERE "                  +
                                            "ID=" + id.ToString()
                                      );

                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        // Only the first row is read; if no row has this id, job stays null and
                        // null is returned.
                        if (reader.Read())
                        {
                            job = FromReader( reader, dbFile, debugMode );
                        }
                    }
                }
                catch (Exception)
                {
                    // A failure while reading sets rollback and closes the manager before the
                    // rethrow; the outer finally still disposes the command.
                    dbFile.DbManager.RollBack = true;
                    dbFile.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                if (command != null) command.Dispose();
            }

            dbFile.DbManager.Close();
        }

        return job;
    }


    /// <summary>
    /// The list of the table columns
    /// </summary>
    /// <returns></returns>
    public static string ColumnList()
    {
        // The order here must match FromReader: ID at 0, NAME at 1, the four chord lengths at 2 to
        // 5, TWISTBASE at 6, the reference and measurement track ids at 7 and 8, and SETTINGS at
        // 9.
        return ("ID," +
                "NAME," +
                "CHORDLENGTHFWDHORIZONTAL," +
                "CHORDLENGTHBWDHORIZONTAL," +
                "CHORDLENGTHFWDVERTICAL," +
                "CHORDLENGTHBWDVERTICAL," +
                "TWISTBASE," +
                "REFERENCETRACKOBJECT," +
                "MEASUREMENTTRACKOBJECT," +
                "SETTINGS"
               );
    }


    /// <summary>
    /// Load from the database with a reader
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="dbFile"></param>
    /// <param name="debugMode"></param>
    /// <returns></returns>
    public static StoredJob FromReader(DbDataReader reader, DatabaseContext dbFile, bool debugMode)
    {
        if(reader != null)
        {
            // Reads each column by ordinal in ColumnList order and passes the values to the
            // loading constructor, which takes the reference track id before the measurement track
            // id, matching columns 7 and 8.
            return new StoredJob(reader.GetInt32( 0 ),
                                 reader.GetString( 1 ),
                                 reader.GetDouble( 2 ),
                                 reader.GetDouble( 3 ),
                                 reader.GetDouble( 4 ),
                                 reader.GetDouble( 5 ),
                                 reader.GetDouble( 6 ),
                                 reader.GetInt32( 7 ),
                                 reader.GetInt32( 8 ),
                                 reader.GetInt32( 9 ),
                                 dbFile, debugMode );
        }
        // A null reader gives a null job rather than an exception.
        return null;
    }
}
