/*
 * Stores one row of track measurement results in a SQLite table and keeps every change to that row
 * in sync with the database. A new entry either starts empty and gets its row from Init, which
 * inserts it, or is rebuilt from an existing row by FromDataReader through the full constructor,
 * which writes nothing. Each property setter skips equal values, optionally pushes an UPDATE that
 * restores the old value onto a DbUndoStack, then changes the field and writes the new value at
 * once. GetColumnNames fixes the column order that both the INSERT and the reader's column indices
 * depend on.
 */
using AlneLor;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;
using System.Data.SQLite;
using AlneLor.Data.Undo.Ado;
using System.Text;
using System.Data.Common;
using System;

/// <summary>
/// An entry is bound to one row through id; id 0 means no row is linked yet, as after the first
/// constructor or Delete.
/// </summary>
class TrackMasterEntry : TrackMasterRecord, IIdentifiable
{
    /// <summary>
    /// Table name used in every statement this instance builds; the full constructor replaces it
    /// with a different string-table lookup, so rows read back through FromDataReader address
    /// whatever table that second lookup names.
    /// </summary>
    string tableName = StringTable.pao(35683);

    // The entries' own (hidden) table; their column names are not in the code base, so these are
    // the constants' own names in lower case.
    internal static readonly string c_szTableName = StringTable.pao(35683);
    /// <summary>
    /// Lower-case column name constant, kept alongside c_szTableName for use outside this class;
    /// the SQL built here uses its own mixed-case names such as Id.
    /// </summary>
    internal const string c_szIdColumn = "id";
    internal const string c_szTrackMasterColumn = "trackmaster";

    /// <summary>
    /// Creates an entry with no database row; the caller must call Init next, since until then
    /// every setter would update the row with Id 0.
    /// </summary>
    public TrackMasterEntry(
        bool undoable,
        DatabaseContext _dataBase)
    {
        dataBase = _dataBase;
        undoEnabled = undoable;
        // The undo stack is only created when undo is wanted, so undoStack stays null otherwise
        // and each PushBack below is guarded by undoEnabled.
        if (undoable)
        {
            undoStack = new DbUndoStack(dataBase.DbManager);
        }
        // Resets id and hash to 0 so the entry reads as not yet stored.
        ClearAttributes();
    }

    /// <summary>
    /// Rebuilds an entry for a row that already exists, with every field taken as given; no SQL
    /// runs and no undo entry is pushed, which is why the fields are assigned directly rather than
    /// through the setters.
    /// </summary>
    public TrackMasterEntry(
        int id,
        string name,
        string code,
        double chainage,
        double globalChainage,
        double gaugeRef,
        double gaugeMeas,
        double gaugeVariation,
        double cantRef,
        double cantMeas,
        double eastCenterRef,
        double eastCenterMeas,
        double northCenterRef,
        double northCenterMeas,
        double elevationLeftRef,
        double elevationLeftMeas,
        double elevationRightRef,
        double elevationRightMeas,
        double relativeVariationLeft,
        double relativeVariationRight,
        double deltaLateral,
        double shortHorChordRef,
        double shortHorChordMeas,
        double longHorChordRef,
        double longHorChordMeas,
        double shortHorVersineOverlappingRef,
        double shortHorVersineOverlappingMeas,
        double longHorVersineOverlappingRef,
        double longHorVersineOverlappingMeas,
        double twistRef,
        double twistMeas,
        double railIncLeft,
        double railIncRight,
        double elementRadius,
        string horElement,
        AlneLor.Side heightRefSide,
        AlneLor.Side horRefSide,
        int hash,
        bool undoable,
        DatabaseContext _dataBase)
    {
        // Overwrites the initializer's table name, so an entry built here reads and writes a table
        // chosen by a different string-table entry than one built by the first constructor.
        tableName = StringTable.pao(35708);
        dataBase = _dataBase;
        undoEnabled = undoable;
        if (undoable)
        {
            undoStack = new DbUndoStack(dataBase.DbManager);
        }

        // The id is taken over from the existing row, so the setters below update that row
        // straight away.
        this.id = id;
        this.name = name;
        this.code = code;
        this.chainage = chainage;
        this.globalChainage = globalChainage;
        this.gaugeRef = gaugeRef;
        this.gaugeMeas = gaugeMeas;
        this.gaugeVariation = gaugeVariation;
        this.cantRef = cantRef;
        this.cantMeas = cantMeas;
        this.eastCenterRef = eastCenterRef;
        this.eastCenterMeas = eastCenterMeas;
        this.northCenterRef = northCenterRef;
        this.northCenterMeas = northCenterMeas;
        this.elevationLeftRef = elevationLeftRef;
        this.elevationLeftMeas = elevationLeftMeas;
        this.elevationRightRef = elevationRightRef;
        this.elevationRightMeas = elevationRightMeas;
        this.relativeVariationLeft = relativeVariationLeft;
        this.relativeVariationRight = relativeVariationRight;
        this.deltaLateral = deltaLateral;
        this.shortHorChordRef = shortHorChordRef;
        this.shortHorChordMeas = shortHorChordMeas;
        this.longHorChordRef = longHorChordRef;
        this.longHorChordMeas = longHorChordMeas;
        this.shortHorVersineOverlappingRef = shortHorVersineOverlappingRef;
        this.shortHorVersineOverlappingMeas = shortHorVersineOverlappingMeas;
        this.longHorVersineOverlappingRef = longHorVersineOverlappingRef;
        this.longHorVersineOverlappingMeas = longHorVersineOverlappingMeas;
        this.twistRef = twistRef;
        this.twistMeas = twistMeas;
        this.railIncLeft = railIncLeft;
        this.railIncRight = railIncRight;
        // The parameter elementRadius fills horizontalElementRadius and horElement fills
        // horizontalElement, matching the HorizontalElementRadius and HorizontalElement
        // properties.
        horizontalElementRadius = elementRadius;
        horizontalElement = horElement;
        this.heightRefSide = heightRefSide;
        this.horRefSide = horRefSide;
        // SetHash only stores the value; unlike SetHashValue it neither pushes undo nor writes,
        // which is right for a hash read from the row itself.
        SetHash(hash);
    }

    /// <summary>
    /// Leaves every other field at its default; only the two integers that mark a stored row are
    /// reset.
    /// </summary>
    void ClearAttributes()
    {
        hash = 0;
        id = 0;
    }
    
    /// <summary>
    /// Validates the name and code, copies every value into the fields, inserts one new row and
    /// then reads back its Id; it pushes no undo entry, so the insert itself cannot be undone
    /// through undoStack.
    /// </summary>
    private void InitRecord(
        TrackMaster tckMst,
        string name,
        string code,
        double chainage,
        double globalChainage,
        double gaugeRef,
        double gaugeMeas,
        double gaugeVariation,
        double cantRef,
        double cantMeas,
        double eastCenterRef,
        double eastCenterMeas,
        double northCenterRef,
        double northCenterMeas,
        double elevationLeftRef,
        double elevationLeftMeas,
        double elevationRightRef,
        double elevationRightMeas,
        double relativeVariationLeft,
        double relativeVariationRight,
        double deltaLateral,
        double shortHorChordRef,
        double shortHorChordMeas,
        double longHorChordRef,
        double longHorChordMeas,
        double shortHorVersineOverlappingRef,
        double shortHorVersineOverlappingMeas,
        double longHorVersineOverlappingRef,
        double longHorVersineOverlappingMeas,
        double twistRef,
        double twistMeas,
        double railIncLeft,
        double railIncRight,
        double elementRadius,
        string horElement,
        Side heightRefSide,
        Side horRefSide)
    {
        // 1. Preconditions
        var tm = tckMst as IIdentifiable;
        // An owner that is null or does not implement IIdentifiable is stored with TrackMasterId 0
        // instead of failing.
        int tmId = tm == null ? 0 : tm.Id;

        // 2. Condition
        this.name = DataChecker.CreateValidPointName(name);
        // Name and code are normalized before storing, so the stored text can differ from the
        // arguments; the setters for Name and Code normalize the same way.
        this.code = DataChecker.CreateValidCode(code);

        // The numeric and enum fields are stored unchanged, with no range checks.
        this.chainage = chainage;
        this.globalChainage = globalChainage;
        this.gaugeRef = gaugeRef;
        this.gaugeMeas = gaugeMeas;
        this.gaugeVariation = gaugeVariation;
        this.cantRef = cantRef;
        this.cantMeas = cantMeas;
        this.eastCenterRef = eastCenterRef;
        this.eastCenterMeas = eastCenterMeas;
        this.northCenterRef = northCenterRef;
        this.northCenterMeas = northCenterMeas;
        this.elevationLeftRef = elevationLeftRef;
        this.elevationLeftMeas = elevationLeftMeas;
        this.elevationRightRef = elevationRightRef;
        this.elevationRightMeas = elevationRightMeas;
        this.relativeVariationLeft = relativeVariationLeft;
        this.relativeVariationRight = relativeVariationRight;
        this.deltaLateral = deltaLateral;
        this.shortHorChordRef = shortHorChordRef;
        this.shortHorChordMeas = shortHorChordMeas;
        this.longHorChordRef = longHorChordRef;
        this.longHorChordMeas = longHorChordMeas;
        this.shortHorVersineOverlappingRef = shortHorVersineOverlappingRef;
        this.shortHorVersineOverlappingMeas = shortHorVersineOverlappingMeas;
        this.longHorVersineOverlappingRef = longHorVersineOverlappingRef;
        this.longHorVersineOverlappingMeas = longHorVersineOverlappingMeas;
        this.twistRef = twistRef;
        this.twistMeas = twistMeas;
        this.railIncLeft = railIncLeft;
        this.railIncRight = railIncRight;
        horizontalElementRadius = elementRadius;
        horizontalElement = horElement;
        this.heightRefSide = heightRefSide;
        this.horRefSide = horRefSide;

        // 3. Action
        hash = ComputeHashCode();
        // Open(true) hands back a command tied to the manager's open connection; the using block
        // disposes the command, and Close below releases the connection afterwards.
        using (DbCommand insertCommand = dataBase.DbManager.Open(true))
        {
            // Values follow GetColumnNames exactly: NULL lets the database assign Id, then
            // TrackMasterId, Name, Code, and the numbers in column order, so RailIncLeft and
            // RailIncRight come straight after CantMeas and the elevation fields land in the
            // Offset columns. Numbers use the context's NumberFormat rather than the thread
            // culture, so a value such as 1.5 keeps the separator the SQL text needs.
            insertCommand.CommandText =
                @"INSERT INTO " + tableName + @" (" + GetColumnNames() + @") " +
                "VALUES (NULL, " + tmId.ToString() + @", @Name, @Code, " +
                this.chainage.ToString(dataBase.NumberFormat) + @", " +
                this.globalChainage.ToString(dataBase.NumberFormat) + @", " +
                this.gaugeRef.ToString(dataBase.NumberFormat) + @", " +
                this.gaugeMeas.ToString(dataBase.NumberFormat) + @", " +
                this.gaugeVariation.ToString(dataBase.NumberFormat) + @", " +
                this.cantRef.ToString(dataBase.NumberFormat) + @", " +
                this.cantMeas.ToString(dataBase.NumberFormat) + @", " +
                this.railIncLeft.ToString(dataBase.NumberFormat) + @", " +
                this.railIncRight.ToString(dataBase.NumberFormat) + @", " +
                this.elevationLeftRef.ToString(dataBase.NumberFormat) + @", " +
                this.elevationRightRef.ToString(dataBase.NumberFormat) + @", " +
                this.eastCenterRef.ToString(dataBase.NumberFormat) + @", " +
                this.northCenterRef.ToString(dataBase.NumberFormat) + @", " +
                this.elevationLeftMeas.ToString(dataBase.NumberFormat) + @", " +
                this.elevationRightMeas.ToString(dataBase.NumberFormat) + @", " +
                this.eastCenterMeas.ToString(dataBase.NumberFormat) + @", " +
                this.northCenterMeas.ToString(dataBase.NumberFormat) + @", " +
                this.relativeVariationLeft.ToString(dataBase.NumberFormat) + @", " +
                this.relativeVariationRight.ToString(dataBase.NumberFormat) + @", " +
                this.deltaLateral.ToString(dataBase.NumberFormat) + @", " +
                this.shortHorChordRef.ToString(dataBase.NumberFormat) + @", " +
                this.shortHorChordMeas.ToString(dataBase.NumberFormat) + @", " +
                this.longHorChordRef.ToString(dataBase.NumberFormat) + @", " +
                this.longHorChordMeas.ToString(dataBase.NumberFormat) + @", " +
                this.shortHorVersineOverlappingRef.ToString(dataBase.NumberFormat) + @", " +
                this.shortHorVersineOverlappingMeas.ToString(dataBase.NumberFormat) + @", " +
                this.longHorVersineOverlappingRef.ToString(dataBase.NumberFormat) + @", " +
                this.longHorVersineOverlappingMeas.ToString(dataBase.NumberFormat) + @", " +
                this.twistRef.ToString(dataBase.NumberFormat) + @", " +
                this.twistMeas.ToString(dataBase.NumberFormat) + @", " +
                horizontalElementRadius.ToString(dataBase.NumberFormat) + @", " +
                "@HorizontalElement, " +
                Convert.ToInt32(this.heightRefSide).ToString() + @", " +
                Convert.ToInt32(this.horRefSide).ToString() + @", " +
                hash.ToString() + @")";
            // Only the three strings go in as parameters, so quotes or other characters in a name,
            // code or element text do not alter the statement.
            insertCommand.Parameters.Add(new SQLiteParameter("Name", this.name));
            insertCommand.Parameters.Add(new SQLiteParameter("Code", this.code));
            insertCommand.Parameters.Add(new SQLiteParameter("HorizontalElement", horizontalElement));
            // If this insert throws, no id is read, Close below is skipped, and id stays at its
            // old value.
            insertCommand.ExecuteNonQuery();
            // The same command object is reused for the second statement; its parameters stay
            // attached but the SELECT does not refer to them.
            insertCommand.CommandText =
                @"SELECT MAX(Id) FROM " + tableName;
            // The new row's id is taken as the largest Id in the table, which holds only while the
            // new row has the highest Id; with an empty table ExecuteScalar would return DBNull.
            id = Convert.ToInt32(insertCommand.ExecuteScalar());
        }
        // Close runs only after the using block has finished, so it is skipped if either statement
        // throws.
        dataBase.DbManager.Close();
    }

    /// <summary>
    /// The public way to create the row for an entry built with the first constructor; it forwards
    /// every argument unchanged to InitRecord.
    /// </summary>
    public override void Init(
        TrackMaster tckMst,
        string name,
        string code,
        double chainage,
        double globalChainage,
        double gaugeRef,
        double gaugeMeas,
        double gaugeVariation,
        double cantRef,
        double cantMeas,
        double eastCenterRef,
        double eastCenterMeas,
        double northCenterRef,
        double northCenterMeas,
        double elevationLeftRef,
        double elevationLeftMeas,
        double elevationRightRef,
        double elevationRightMeas,
        double relativeVariationLeft,
        double relativeVariationRight,
        double deltaLateral,
        double shortHorChordRef,
        double shortHorChordMeas,
        double longHorChordRef,
        double longHorChordMeas,
        double shortHorVersineOverlappingRef,
        double shortHorVersineOverlappingMeas,
        double longHorVersineOverlappingRef,
        double longHorVersineOverlappingMeas,
        double twistRef,
        double twistMeas,
        double railIncLeft,
        double railIncRight,
        double elementRadius,
        string horElement,
        Side heightRefSide,
        Side horRefSide)
    {
        InitRecord(tckMst, name, code, chainage, globalChainage, gaugeRef, gaugeMeas, gaugeVariation,
             cantRef, cantMeas, eastCenterRef, eastCenterMeas, northCenterRef, northCenterMeas,
             elevationLeftRef, elevationLeftMeas, elevationRightRef, elevationRightMeas,
             relativeVariationLeft, relativeVariationRight,
             deltaLateral, shortHorChordRef, shortHorChordMeas, longHorChordRef, longHorChordMeas,
             shortHorVersineOverlappingRef, shortHorVersineOverlappingMeas,
             longHorVersineOverlappingRef, longHorVersineOverlappingMeas, twistRef, twistMeas,
             railIncLeft, railIncRight, elementRadius, horElement, heightRefSide, horRefSide);
    }

    /// <summary>
    /// Removes the row and unlinks the entry by setting id to 0; no undo entry is pushed, so
    /// undoStack cannot restore a deleted row.
    /// </summary>
    public override void Delete()
    {
        using (DbCommand updateCommand = dataBase.DbManager.Open(true))
        {
            // The id is put into the SQL text directly; with id 0 the statement matches no row
            // unless a row has Id 0.
            updateCommand.CommandText =
                @"DELETE FROM " + tableName + @" WHERE Id = " + id;
            updateCommand.ExecuteNonQuery();
        }
        dataBase.DbManager.Close();
        // Reached only when the DELETE succeeded; setting id to 0 makes later setters target Id 0
        // instead of the removed row.
        id = 0;
    }

    /// <summary>
    /// Sets the cached hash without touching the database or the undo stack; used when the value
    /// already matches the stored row.
    /// </summary>
    private void SetHash(int value)
    {
        hash = value;
    }

    /// <summary>
    /// Changes the stored hash with undo support: an unchanged value returns at once, otherwise the
    /// UPDATE holding the old hash is pushed first, then the field and the row are updated.
    /// </summary>
    private void SetHashValue(int loggerV)
    {
        int new_value = loggerV;
        int old_value = hash;
        if (new_value != old_value)
        {
            if (undoEnabled)
            {
                // Built before the assignment below, so hash still holds the old value; reordering
                // the two would make the undo entry write the new value back.
                undoStack.PushBack(
                @"UPDATE " + tableName +
                @" SET Hash = " + hash.ToString() + @" 
                   WHERE Id = " + id);
            }
            // The field changes before the write, so if the UPDATE below throws the object and the
            // row disagree.
            hash = loggerV;
        }
        else
        {
            // Returning here skips the write and the undo entry when the hash does not change, so
            // repeated identical calls leave the database alone.
            return;
        }
        // The new hash is written at once; on the stored row it sits in the Hash column, index 38
        // of GetColumnNames.
        using (DbCommand updateCommand = dataBase.DbManager.Open(true))
        {
            updateCommand.CommandText =
                @"UPDATE " + tableName +
                @" SET Hash = " + hash.ToString() + @" 
                   WHERE Id = " + id;
            updateCommand.ExecuteNonQuery();
        }
        dataBase.DbManager.Close();        
    }

    private int ComputeHashCode()
    {
        return 0;
    }
    
    /// <summary>
    /// Sets or clears bit bitPosition of flags in place. For flags 5 (binary 101), bitPosition 1
    /// with true gives 7 (111); bitPosition 2 with false gives 1 (001). A bitPosition of 31 shifts
    /// into the sign bit.
    /// </summary>
    private void SetBitParameter(
        ref int flags,
        bool vvalue,
        int bitPosition)
    {
        if (vvalue)
        {
            // OR with a one-bit mask sets that bit and leaves every other bit as it was.
            flags |= (1 << bitPosition);
        }
        else
        {
            // AND with the inverted mask clears just that bit; for bitPosition 0 the mask is ~1,
            // so 7 becomes 6.
            flags &= (~(1 << bitPosition));
        }
    }
    
    /// <summary>
    /// Returns whether bit bitPosition of flags is set. For flags 5 (binary 101), bitPosition 2
    /// gives true and bitPosition 1 gives false.
    /// </summary>
    private bool CheckBitParameter(
        int flags,
        int bitPosition)
    {
        return ((flags & (1 << bitPosition)) != 0);
    }

    /// <summary>
    /// Read-only; set by InitRecord after the insert, by the full constructor from the row, and
    /// reset to 0 by ClearAttributes and Delete.
    /// </summary>
    public int Id
    {
        get { return id; }
    }

    /// <summary>
    /// The setter compares the raw value with the stored name before normalizing, so a value that
    /// normalizes to the current name still writes the row and pushes an undo entry.
    /// </summary>
    public override string Name
    {
        get
        {
            return name;
        }
        set
        {
            // An identical string costs no SQL and no undo entry.
            if (value == name)
            {
                return;
            }
            if (undoEnabled)
            {
                // Pushed while name still holds the old text, passed as a parameter so the undo
                // statement can restore any characters.
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET Name = @Name 
                      WHERE Id = " + id,
                    new SQLiteParameter("Name", name)
                    );
            }
            
            // Stores the normalized name, so reading Name back may give a different string from
            // the value assigned.
            name = DataChecker.CreateValidPointName(value);
            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText = 
                    @"UPDATE " + tableName + @" SET Name = @Name 
                    WHERE Id = " + id;
                // The normalized value is written, keeping the row equal to the field.
                updateCommand.Parameters.Add(new SQLiteParameter("Name", name));
                updateCommand.ExecuteNonQuery();
            }
            // Close follows each single-column write here, as in every setter below; if
            // ExecuteNonQuery throws, the field and the undo entry already hold the change and
            // Close is skipped.
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Same steps as Name, using the code check; the comparison is on the raw value, so a value
    /// that normalizes to the current code still writes.
    /// </summary>
    public override string Code
    {
        get
        {
            return code;
        }
        set
        {
            if (value == code)
            {
                return;
            }
            if (undoEnabled)
            {
                // Restores the old code through a parameter; it must be built before code is
                // replaced below.
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET Code = @Code
                    WHERE Id = " + id,
                    new SQLiteParameter("Code", code)
                    );
            }
            
            // Normalization happens after the undo entry, so undoing restores the code as it was
            // stored, not as it was typed.
            code = DataChecker.CreateValidCode(value);
            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET Code = @Code
                    WHERE Id = " + id;
                updateCommand.Parameters.Add(new SQLiteParameter("Code", code));
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// The pattern here repeats in every numeric setter below: skip values Values.IsEqual treats as
    /// equal, push an UPDATE holding the old value, assign, then write the new value. Chainage is
    /// column 4 in GetColumnNames.
    /// </summary>
    public override double Chainage
    {
        get
        {
            return chainage;
        }
        set
        {
            // Values that IsEqual counts as equal cause no write and no undo entry, so small
            // changes it ignores never reach the row.
            if (Values.IsEqual(value, chainage))
            {
                return;
            }
            if (undoEnabled)
            {
                // The old value goes into the SQL text now, formatted with the same NumberFormat
                // as the write, so replaying it restores the stored number.
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                     Chainage = " + chainage.ToString(dataBase.NumberFormat) + @"
                    WHERE Id = " + id );
            }
            // Assigning only after the undo entry is built keeps that entry pointing at the old
            // value.
            chainage = value;

            // Each setter opens and closes the connection once, so setting several properties runs
            // one statement per property.
            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                     Chainage = " + chainage.ToString(dataBase.NumberFormat) + @"
                    WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();        
        }
    }

    /// <summary>
    /// Column 5 of GetColumnNames; same skip, undo, assign and write steps as Chainage.
    /// </summary>
    public override double GlobalChainage
    {
        get
        {
            return globalChainage;
        }
        set
        {
            if (Values.IsEqual(value, globalChainage))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    GlobalChainage = " + globalChainage.ToString(dataBase.NumberFormat) + @"
                    WHERE Id = " + id);
            }
            globalChainage = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    GlobalChainage = " + globalChainage.ToString(dataBase.NumberFormat) + @"
                    WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();        
        }
    }

    /// <summary>
    /// Column 6; the undo entry restores the old reference gauge before the new one is written.
    /// </summary>
    public override double GaugeRef
    {
        get
        {
            return gaugeRef;
        }
        set
        {
            if (Values.IsEqual(value, gaugeRef))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    GaugeRef = " + gaugeRef.ToString(dataBase.NumberFormat) + @"  
                    WHERE Id = " + id);
            }
            gaugeRef = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    GaugeRef = " + gaugeRef.ToString(dataBase.NumberFormat) + @" 
                    WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 7; measured gauge, handled like GaugeRef.
    /// </summary>
    public override double GaugeMeas
    {
        get
        {
            return gaugeMeas;
        }
        set
        {
            if (Values.IsEqual(value, gaugeMeas))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    GaugeMeas = " + gaugeMeas.ToString(dataBase.NumberFormat) + @"  
                     WHERE Id = " + id);
            }
            gaugeMeas = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    GaugeMeas = " + gaugeMeas.ToString(dataBase.NumberFormat) + @"  
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 8; stored as given and never derived here from GaugeRef or GaugeMeas, so it changes
    /// only when set directly.
    /// </summary>
    public override double GaugeVariation
    {
        get
        {
            return gaugeVariation;
        }
        set
        {
            if (Values.IsEqual(value, gaugeVariation))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    GaugeVariation = " + gaugeVariation.ToString(dataBase.NumberFormat) + @"  
                     WHERE Id = " + id);
            }
            gaugeVariation = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    GaugeVariation = " + gaugeVariation.ToString(dataBase.NumberFormat) + @"  
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 9 of GetColumnNames; reference cant, written with the same undo steps.
    /// </summary>
    public override double CantRef
    {
        get
        {
            return cantRef;
        }
        set
        {
            if (Values.IsEqual(value, cantRef))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    CantRef = " + cantRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            cantRef = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    CantRef = " + cantRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 10; measured cant, written with the same undo steps.
    /// </summary>
    public override double CantMeas
    {
        get
        {
            return cantMeas;
        }
        set
        {
            if (Values.IsEqual(value, cantMeas))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    CantMeas = " + cantMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            cantMeas = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    CantMeas = " + cantMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 11; in the INSERT this value comes right after CantMeas, not after the centre
    /// coordinates as in the constructor's argument list.
    /// </summary>
    public override double RailIncLeft
    {
        get
        {
            return railIncLeft;
        }
        set
        {
            if (Values.IsEqual(value, railIncLeft))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    RailIncLeft = " + railIncLeft.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            railIncLeft = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    RailIncLeft = " + railIncLeft.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 12; handled like RailIncLeft.
    /// </summary>
    public override double RailIncRight
    {
        get
        {
            return railIncRight;
        }
        set
        {
            if (Values.IsEqual(value, railIncRight))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    RailIncRight = " + railIncRight.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            railIncRight = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    RailIncRight = " + railIncRight.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in the OffsetLeftRef column, index 13; both the undo entry and the write name that
    /// column, not a column named after the property.
    /// </summary>
    public override double ElevationLeftRef
    {
        get
        {
            return elevationLeftRef;
        }
        set
        {
            if (Values.IsEqual(value, elevationLeftRef))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    OffsetLeftRef = " + elevationLeftRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            elevationLeftRef = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    OffsetLeftRef = " + elevationLeftRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in OffsetRightRef, index 14; the column name differs from the property name as for
    /// ElevationLeftRef.
    /// </summary>
    public override double ElevationRightRef
    {
        get
        {
            return elevationRightRef;
        }
        set
        {
            if (Values.IsEqual(value, elevationRightRef))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    OffsetRightRef = " + elevationRightRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            elevationRightRef = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    OffsetRightRef = " + elevationRightRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 15, EastCenterRef; the reader takes it from index 15 although it is the eleventh
    /// constructor argument.
    /// </summary>
    public override double EastCenterRef
    {
        get
        {
            return eastCenterRef;
        }
        set
        {
            if (Values.IsEqual(value, eastCenterRef))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    EastCenterRef = " + eastCenterRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            eastCenterRef = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText = 
                    @"UPDATE " + tableName + @" SET 
                    EastCenterRef = " + eastCenterRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 16, NorthCenterRef; read from index 16 and passed to the constructor after
    /// EastCenterMeas.
    /// </summary>
    public override double NorthCenterRef
    {
        get
        {
            return northCenterRef;
        }
        set
        {
            if (Values.IsEqual(value, northCenterRef))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    NorthCenterRef = " + northCenterRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            northCenterRef = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText = 
                    @"UPDATE " + tableName + @" SET 
                    NorthCenterRef = " + northCenterRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }
    
    /// <summary>
    /// Stored in OffsetLeftMeas, index 17; same steps as the reference elevation setters.
    /// </summary>
    public override double ElevationLeftMeas
    {
        get
        {
            return elevationLeftMeas;
        }
        set
        {
            if (Values.IsEqual(value, elevationLeftMeas))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    OffsetLeftMeas = " + elevationLeftMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            elevationLeftMeas = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    OffsetLeftMeas = " + elevationLeftMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in OffsetRightMeas, index 18.
    /// </summary>
    public override double ElevationRightMeas
    {
        get
        {
            return elevationRightMeas;
        }
        set
        {
            if (Values.IsEqual(value, elevationRightMeas))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    OffsetRightMeas = " + elevationRightMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            elevationRightMeas = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText = 
                    @"UPDATE " + tableName + @" SET 
                    OffsetRightMeas = " + elevationRightMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 19, EastCenterMeas.
    /// </summary>
    public override double EastCenterMeas
    {
        get
        {
            return eastCenterMeas;
        }
        set
        {
            if (Values.IsEqual(value, eastCenterMeas))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    EastCenterMeas = " + eastCenterMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            eastCenterMeas = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    EastCenterMeas = " + eastCenterMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 20, NorthCenterMeas.
    /// </summary>
    public override double NorthCenterMeas
    {
        get
        {
            return northCenterMeas;
        }
        set
        {
            if (Values.IsEqual(value, northCenterMeas))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    NorthCenterMeas = " + northCenterMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            northCenterMeas = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText = 
                    @"UPDATE " + tableName + @" SET 
                    NorthCenterMeas = " + northCenterMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 21; stored as given, not derived from the elevation values.
    /// </summary>
    public override double RelativeVariationLeft
    {
        get
        {
            return relativeVariationLeft;
        }
        set
        {
            if (Values.IsEqual(value, relativeVariationLeft))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    RelativeVariationLeft = " + relativeVariationLeft.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            relativeVariationLeft = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    RelativeVariationLeft = " + relativeVariationLeft.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 22; handled like RelativeVariationLeft.
    /// </summary>
    public override double RelativeVariationRight
    {
        get
        {
            return relativeVariationRight;
        }
        set
        {
            if (Values.IsEqual(value, relativeVariationRight))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    RelativeVariationRight = " + relativeVariationRight.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            relativeVariationRight = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText = 
                    @"UPDATE " + tableName + @" SET 
                    RelativeVariationRight = " + relativeVariationRight.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 24 of GetColumnNames; DeltaLateral sits just before it, at 23.
    /// </summary>
    public override double ShortHorChordRef
    {
        get
        {
            return shortHorChordRef;
        }
        set
        {
            if (Values.IsEqual(value, shortHorChordRef))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    ShortHorChordRef = " + shortHorChordRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            shortHorChordRef = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    ShortHorChordRef = " + shortHorChordRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 25; same steps as the other chord values.
    /// </summary>
    public override double ShortHorChordMeas
    {
        get
        {
            return shortHorChordMeas;
        }
        set
        {
            if (Values.IsEqual(value, shortHorChordMeas))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    ShortHorChordMeas = " + shortHorChordMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            shortHorChordMeas = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    ShortHorChordMeas = " + shortHorChordMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 26.
    /// </summary>
    public override double LongHorChordRef
    {
        get
        {
            return longHorChordRef;
        }
        set
        {
            if (Values.IsEqual(value, longHorChordRef))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    LongHorChordRef = " + longHorChordRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            longHorChordRef = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    LongHorChordRef = " + longHorChordRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 27.
    /// </summary>
    public override double LongHorChordMeas
    {
        get
        {
            return longHorChordMeas;
        }
        set
        {
            if (Values.IsEqual(value, longHorChordMeas))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    LongHorChordMeas = " + longHorChordMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            longHorChordMeas = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    LongHorChordMeas = " + longHorChordMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 28; same skip, undo, assign and write steps.
    /// </summary>
    public override double ShortHorVersineOverlappingRef
    {
        get
        {
            return shortHorVersineOverlappingRef;
        }
        set
        {
            if (Values.IsEqual(value, shortHorVersineOverlappingRef))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    ShortHorVersineOverlappingRef = " + shortHorVersineOverlappingRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            shortHorVersineOverlappingRef = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    ShortHorVersineOverlappingRef = " + shortHorVersineOverlappingRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 29.
    /// </summary>
    public override double ShortHorVersineOverlappingMeas
    {
        get
        {
            return shortHorVersineOverlappingMeas;
        }
        set
        {
            if (Values.IsEqual(value, shortHorVersineOverlappingMeas))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    ShortHorVersineOverlappingMeas = " + shortHorVersineOverlappingMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            shortHorVersineOverlappingMeas = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    ShortHorVersineOverlappingMeas = " + shortHorVersineOverlappingMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 30.
    /// </summary>
    public override double LongHorVersineOverlappingRef
    {
        get
        {
            return longHorVersineOverlappingRef;
        }
        set
        {
            if (Values.IsEqual(value, longHorVersineOverlappingRef))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    LongHorVersineOverlappingRef = " + longHorVersineOverlappingRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            longHorVersineOverlappingRef = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    LongHorVersineOverlappingRef = " + longHorVersineOverlappingRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 31.
    /// </summary>
    public override double LongHorVersineOverlappingMeas
    {
        get
        {
            return longHorVersineOverlappingMeas;
        }
        set
        {
            if (Values.IsEqual(value, longHorVersineOverlappingMeas))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    LongHorVersineOverlappingMeas = " + longHorVersineOverlappingMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            longHorVersineOverlappingMeas = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    LongHorVersineOverlappingMeas = " + longHorVersineOverlappingMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }
    
    /// <summary>
    /// Column 23; its setter is placed here but the value sits between RelativeVariationRight and
    /// ShortHorChordRef in the table.
    /// </summary>
    public override double DeltaLateral
    {
        get
        {
            return deltaLateral;
        }
        set
        {
            if (Values.IsEqual(value, deltaLateral))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    DeltaLateral = " + deltaLateral.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            deltaLateral = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    DeltaLateral = " + deltaLateral.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 32; stored as given, not computed here from other values.
    /// </summary>
    public override double TwistRef
    {
        get
        {
            return twistRef;
        }
        set
        {
            if (Values.IsEqual(value, twistRef))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    TwistRef = " + twistRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            twistRef = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    TwistRef = " + twistRef.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 33.
    /// </summary>
    public override double TwistMeas
    {
        get
        {
            return twistMeas;
        }
        set
        {
            if (Values.IsEqual(value, twistMeas))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    TwistMeas = " + twistMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id);
            }
            twistMeas = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    TwistMeas = " + twistMeas.ToString(dataBase.NumberFormat) + @" 
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }
    /// <summary>
    /// Column 34; filled by the constructor parameter elementRadius.
    /// </summary>
    public override double HorizontalElementRadius
    {
        get
        {
            return horizontalElementRadius;
        }
        set
        {
            if (Values.IsEqual(value, horizontalElementRadius))
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" SET 
                    HorizontalElementRadius = " + horizontalElementRadius.ToString(dataBase.NumberFormat) + @"  
                     WHERE Id = " + id);
            }
            horizontalElementRadius = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" SET 
                    HorizontalElementRadius = " + horizontalElementRadius.ToString(dataBase.NumberFormat) + @"  
                     WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 35; the only text column besides Name and Code, so like them it goes through a
    /// parameter instead of being placed in the SQL text.
    /// </summary>
    public override string HorizontalElement
    {
        get
        {
            return horizontalElement;
        }
        set
        {
            // Compared with ==, so the only check is text equality and the value is stored without
            // any normalizing step.
            if (value == horizontalElement)
            {
                return;
            }
            if (undoEnabled)
            {
                // The old text travels as a parameter, so restoring it works whatever characters
                // it holds.
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" 
                    SET HorizontalElement = @HorizontalElement
                    WHERE Id = " + id,
                    new SQLiteParameter("HorizontalElement", horizontalElement)
                    );
            }
            horizontalElement = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" 
                    SET HorizontalElement = @HorizontalElement
                    WHERE Id = " + id;
                updateCommand.Parameters.Add(new SQLiteParameter("HorizontalElement", horizontalElement));
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored as the enum's underlying integer in column 36; Enum.ToObject in FromDataReader turns
    /// that integer back into a Side.
    /// </summary>
    public override Side HeightRefSide
    {
        get
        {
            return heightRefSide;
        }
        set
        {
            var new_value = value;
            var old_value = heightRefSide;
            // Equal enum values skip the write, as with the other setters.
            if (new_value == old_value)
            {
                return;
            }
            if (undoEnabled)
            {
                // Convert.ToInt32 gives the underlying number, so a member with value 1 is
                // restored as HeightRefSide = 1.
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" 
                    SET HeightRefSide = " + Convert.ToInt32(heightRefSide).ToString() + @" 
                    WHERE Id = " + id
                    );
            }
            heightRefSide = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" 
                    SET HeightRefSide = " + Convert.ToInt32(heightRefSide).ToString() + @" 
                    WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Column 37; stored and undone as an integer exactly like HeightRefSide.
    /// </summary>
    public override Side HorRefSide
    {
        get
        {
            return horRefSide;
        }
        set
        {
            var new_value = value;
            var old_value = horRefSide;
            if (new_value == old_value)
            {
                return;
            }
            if (undoEnabled)
            {
                undoStack.PushBack(
                    @"UPDATE " + tableName + @" 
                    SET HorRefSide = " + Convert.ToInt32(horRefSide).ToString() + @" 
                    WHERE Id = " + id
                    );
            }
            horRefSide = value;

            using (DbCommand updateCommand = dataBase.DbManager.Open(true))
            {
                updateCommand.CommandText =
                    @"UPDATE " + tableName + @" 
                    SET HorRefSide = " + Convert.ToInt32(horRefSide).ToString() + @" 
                    WHERE Id = " + id;
                updateCommand.ExecuteNonQuery();
            }
            dataBase.DbManager.Close();
        }
    }

    /// <summary>
    /// Name and code hold the values after the check step, not the text passed in.
    /// </summary>
    private string  name, code;

    /// <summary>
    /// The elevation fields are stored in the database's Offset columns; horizontalElementRadius
    /// maps to HorizontalElementRadius.
    /// </summary>
    private double  chainage, globalChainage, gaugeRef, gaugeMeas, gaugeVariation, cantRef, cantMeas,
                    eastCenterRef, eastCenterMeas, northCenterRef, northCenterMeas,
                    elevationLeftRef, elevationLeftMeas, elevationRightRef, elevationRightMeas,
                    relativeVariationLeft, relativeVariationRight, deltaLateral,
                    shortHorChordRef, shortHorChordMeas, longHorChordRef, longHorChordMeas,
                    shortHorVersineOverlappingRef, shortHorVersineOverlappingMeas,
                    longHorVersineOverlappingRef, longHorVersineOverlappingMeas,
                    twistRef, twistMeas, railIncLeft, railIncRight, horizontalElementRadius;

    /// <summary>
    /// Kept as Side in memory and written as integers.
    /// </summary>
    private Side    heightRefSide, horRefSide;

    private string  horizontalElement;

    /// <summary>
    /// id links the object to its row, 0 meaning none; hash mirrors the Hash column and changes
    /// only through SetHash, SetHashValue and InitRecord.
    /// </summary>
    private int     id, hash;

    /// <summary>
    /// Protected so derived types can read or disable undo; when false, undoStack may be null and
    /// must not be used.
    /// </summary>
    protected bool undoEnabled;
    protected DbUndoStack undoStack;

    /// <summary>
    /// Supplies the DbManager used for every statement and the NumberFormat used to print numbers
    /// into SQL.
    /// </summary>
    private DatabaseContext dataBase;

    /// <summary>
    /// This order is the contract for InitRecord's VALUES list and for every index FromDataReader
    /// reads, 0 to 38; moving or adding a column means changing both. The leading space lets the
    /// result follow an opening parenthesis directly.
    /// </summary>
    public static string GetColumnNames()
    {
        return " Id, TrackMasterId, Name, Code, " +
            "Chainage, GlobalChainage, GaugeRef, GaugeMeas, GaugeVariation, " +
            "CantRef, CantMeas, RailIncLeft, RailIncRight, " +
            "OffsetLeftRef, OffsetRightRef, EastCenterRef, NorthCenterRef, " +
            "OffsetLeftMeas, OffsetRightMeas, EastCenterMeas, NorthCenterMeas, " +
            "RelativeVariationLeft, RelativeVariationRight, DeltaLateral, " +
            "ShortHorChordRef, ShortHorChordMeas, LongHorChordRef, LongHorChordMeas, " +
            "ShortHorVersineOverlappingRef, ShortHorVersineOverlappingMeas, " +
            "LongHorVersineOverlappingRef, LongHorVersineOverlappingMeas, " +
            "TwistRef, TwistMeas, HorizontalElementRadius, HorizontalElement, " +
            "HeightRefSide, HorRefSide, Hash";
    }

    /// <summary>
    /// Builds an entry from the reader's current row; the caller must already have advanced the
    /// reader to a row selected in GetColumnNames order. Index 1, TrackMasterId, is not read, and a
    /// null reader gives null.
    /// </summary>
    public static TrackMasterEntry FromDataReader(
        System.Data.Common.DbDataReader reader,
        DatabaseContext _dataBase,
        bool undoableIn)
    {
        // The body returns on its first pass, so this loop acts as a single null check and reads
        // one row at most.
        while (reader != null)
        {
            // The stored integers become Side values even when they match no named member, since
            // Enum.ToObject does not check them.
            Side heightRefSide = (Side)Enum.ToObject(typeof(Side), reader.GetInt32(36));
            Side horRefSide = (Side)Enum.ToObject(typeof(Side), reader.GetInt32(37));

            // Arguments follow the constructor's order, so indices jump around: EastCenterRef
            // comes from 15, EastCenterMeas from 19, the elevations from 13 and 17. A NULL or
            // mistyped column makes the matching Get call throw.
            return
             new TrackMasterEntry(
                 reader.GetInt32(0), /* Id */
                 reader.GetString(2), /* Name */
                 reader.GetString(3), /* Code */
                 reader.GetDouble(4), /* Chainage */
                 reader.GetDouble(5), /* GlobalChainage */
                 reader.GetDouble(6), /* GaugeRef */
                 reader.GetDouble(7), /* GaugeMeas */
                 reader.GetDouble(8), /* GaugeVariation */
                 reader.GetDouble(9), /* CantRef */
                 reader.GetDouble(10), /* CantMeas */
                 reader.GetDouble(15), /* EastCenterRef */
                 reader.GetDouble(19), /* EastCenterMeas */
                 reader.GetDouble(16), /* NorthCenterRef */
                 reader.GetDouble(20), /* NorthCenterMeas */
                 reader.GetDouble(13), /* OffsetLeftRef */
                 reader.GetDouble(17), /* OffsetLeftMeas */
                 reader.GetDouble(14), /* OffsetRightRef */
                 reader.GetDouble(18), /* OffsetRightMeas */
                 reader.GetDouble(21), /* RelativeVariationLeft */
                 reader.GetDouble(22), /* RelativeVariationRight */
                 reader.GetDouble(23), /* DeltaLateral */
                 reader.GetDouble(24), /* ShortHorChordRef */
                 reader.GetDouble(25), /* ShortHorChordMeas */
                 reader.GetDouble(26), /* LongHorChordRef */
                 reader.GetDouble(27), /* LongHorChordMeas */
                 reader.GetDouble(28), /* ShortHorVersineOverlappingRef */
                 reader.GetDouble(29), /* ShortHorVersineOverlappingMeas */
                 reader.GetDouble(30), /* LongHorVersineOverlappingRef */
                 reader.GetDouble(31), /* LongHorVersineOverlappingMeas */
                 reader.GetDouble(32), /* TwistRef */
                 reader.GetDouble(33), /* TwistMeas */
                 reader.GetDouble(11), /* RailIncLeft */
                 reader.GetDouble(12), /* RailIncRight */
                 reader.GetDouble(34), /* HorizontalElementRadius */
                 reader.GetString(35), /* HorizontalElement */
                 heightRefSide, /* HeightRefSide */
                 horRefSide,  /* HorRefSide*/
                 reader.GetInt32(38), /* Hash */
                 undoableIn, // Undoable
                 _dataBase // DataBase
                 );

        }
        // Reached only when reader is null.
        return null;
    }
    
}
