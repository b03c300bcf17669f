/*
 * Keeps one row of the Mks table in step with an in-memory object. Each setter compares the new
 * value with its field, may push an UPDATE that restores the old value onto a DbUndoStack, and
 * then writes the new value at once through the DatabaseContext's DbManager. A new row is made by
 * one of the Init overloads, which all go through InsertNew and then read back the row id. Stored
 * rows are rebuilt by Load and FromReader, which read columns by position. Eight flags share one
 * integer column, packed by GetStatusBits and unpacked by SetStatusBits, while MksRecords,
 * MastRecords, Delete and ClearMksRecords work on the record rows tied to the id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Undo.Ado;
using AlneLor.Data.Helper;
using System.Data.Common;
using AlneLor.Data.Common;
using AlneLor.Data.QualityReport;
using AlneLor.TalvoDor.Constants;

/// <summary>
/// Id from IIdentifiable stays 0 until InsertNew or FromReader sets it. Every UPDATE here filters
/// on that id, so a setter called on a store that has no row yet runs against id 0.
/// </summary>
internal class MksSettingsStore : AlneLor.Data.QualityReport.Mks, IIdentifiable
{
    /// <summary>
    /// Gives access to DbManager for commands, NumberFormat for number literals and Factory for
    /// loading the reference track. Records built by MksRecords and MastRecords get the same
    /// context.
    /// </summary>
    private DatabaseContext
        m_db_access;
    /// <summary>
    /// Guards every use of undoStack, which is only created when this flag is true. Any new code
    /// that pushes undo entries must test it first.
    /// </summary>
    protected bool undoEnabled;
    /// <summary>
    /// Collects one restoring UPDATE per change, each built from the field value before it is
    /// overwritten.
    /// </summary>
    protected DbUndoStack
        undoStack;
    /// <summary>
    /// m_status_bits is the packed form of the eight bool flags, as written to the status column.
    /// It must be rebuilt with GetStatusBits whenever a flag field changes.
    /// </summary>
    private int
        m_id, m_status_bits;
    private string m_name;
    /// <summary>
    /// Cached track object. It stays null until the ReferenceTrack getter loads it or a caller sets
    /// it.
    /// </summary>
    private ReferenceTrack m_reference_track;
    /// <summary>
    /// Row id of the reference track, where 0 means no track. The getter only asks the factory when
    /// this is non-zero.
    /// </summary>
    private int m_reference_track_id;
    private string
        m_data_source, m_blank_reason_text;
    private string
        m_track_text, m_start_chainage_text, m_end_chainage_text;
    private string
        m_switch_no_text, m_station_name_text, m_contractor_text, m_client_text, m_measure_date_text, m_signature_text, m_signature_filename;
    private bool
        m_stab2_checked, m_dua_checked, m_dgs_checked, m_blank_checked;
    private bool
        m_main_line_checked, m_branch_line_checked, m_show_uplift, m_colored_zero_lines;
    private double
        m_design_speed, m_design_gauge;
    private ToleranceType
        m_tolerance;
    /// <summary>
    /// All SQL for this object targets this table, while the record rows live in MksRecord.Table.
    /// </summary>
    private string m_table = Mks.Table;

    /// <summary>
    /// Builds a store with no row: the ints are 0 and the string fields keep their default null
    /// until an Init overload inserts a row and fills them.
    /// </summary>
    public MksSettingsStore(
        bool p_backup,
        DatabaseContext
        p_sql_access)
    {
        m_db_access = p_sql_access;
        undoEnabled = p_backup;
        // The undo stack shares the context's DbManager and only exists when backup is requested.
        // Code that touches undoStack must therefore stay behind undoEnabled.
        if (p_backup)
            undoStack = new DbUndoStack(m_db_access.DbManager);

        Init();
    }

    /// <summary>
    /// Takes values already stored in the database and assigns them without running any SQL;
    /// FromReader uses it.
    /// </summary>
    public MksSettingsStore(
        int p_id, string p_name, string p_data_source, int p_reference_track_id,
        string p_blank_reason_text,
        string p_track_text, string p_start_chainage_text, string p_end_chainage_text,
        string p_switch_no_text, string p_station_name_text, string p_contractor_text, string p_client_text,
        double p_design_speed, double p_design_gauge, ToleranceType p_tolerance,
        string p_measure_date_text, string p_signature_text, string p_signature_filename,
        int p_status_bits,
        bool p_backup,
        DatabaseContext
        p_sql_access)
    {
        // The context and undo setup is the same as in the short constructor, so both kinds of
        // store handle undo alike.
        m_db_access = p_sql_access;
        undoEnabled = p_backup;
        if (p_backup)
            undoStack = new DbUndoStack(m_db_access.DbManager);

        m_id = p_id;
        m_name = p_name;
        m_reference_track_id = p_reference_track_id;
        m_reference_track = null; // will be lazy loaded one time!
        m_data_source = p_data_source;
        m_track_text = p_track_text;
        m_start_chainage_text = p_start_chainage_text;
        m_end_chainage_text = p_end_chainage_text;
        m_blank_reason_text = p_blank_reason_text;
        m_switch_no_text = p_switch_no_text;
        m_station_name_text = p_station_name_text;
        m_contractor_text = p_contractor_text;
        m_client_text = p_client_text;
        m_design_speed = p_design_speed;
        m_design_gauge = p_design_gauge;
        m_tolerance = p_tolerance;
        m_measure_date_text = p_measure_date_text;
        m_signature_text = p_signature_text;
        m_signature_filename = p_signature_filename;
        // now extract all status bits
        SetStatusBits(p_status_bits);
    }

    #region Hilfsroutinen
    /// <summary>
    /// Sets the id, the track id and the packed bits to 0. An id of 0 marks a store that has no row
    /// yet.
    /// </summary>
    private void Init()
    {
        m_status_bits = 0;
        m_id = 0;
        m_reference_track_id = 0;
    }

    /// <summary>
    /// Copies every value into the fields, packs the flags, resolves the track id, inserts one row
    /// and then looks up its id. It is reached only through the Init overloads. Each call adds a
    /// new row, even when this object already had one.
    /// </summary>
    private void InsertNew(string p_name, ReferenceTrack p_reference_track, string p_data_source,
        string p_blank_reason_text,
        string p_track_text, string p_start_chainage_text, string p_end_chainage_text,
        string p_switch_no_text, string p_station_name_text, string p_contractor_text, string p_client_text,
        double p_design_speed, double p_design_gauge, bool p_stab2_checked, bool p_dua_checked,
        bool p_dgs_checked, bool p_blank_checked, bool p_main_line_checked, bool p_branch_line_checked,
        bool p_show_uplift, bool p_colored_zero_lines, ToleranceType p_tolerance,
        string p_measure_date_text, string p_signature_text, string p_signature_filename)
    {
        // create a safe sensible filename
        string mks_name = DataChecker.CreateValidName(p_name);
        // init variables now
        m_name = mks_name;
        // The track object is cached here, so the ReferenceTrack getter will not reload it from
        // the factory.
        m_reference_track = p_reference_track;
        m_data_source = p_data_source;
        m_blank_reason_text = p_blank_reason_text;
        m_track_text = p_track_text;
        m_start_chainage_text = p_start_chainage_text;
        m_end_chainage_text = p_end_chainage_text;
        m_switch_no_text = p_switch_no_text;
        m_station_name_text = p_station_name_text;
        m_contractor_text = p_contractor_text;
        m_client_text = p_client_text;
        m_measure_date_text = p_measure_date_text;
        m_signature_text = p_signature_text;
        m_signature_filename = p_signature_filename;
        m_design_speed = p_design_speed;
        m_design_gauge = p_design_gauge;
        m_stab2_checked = p_stab2_checked;
        m_dua_checked = p_dua_checked;
        m_blank_checked = p_blank_checked;
        m_dgs_checked = p_dgs_checked;
        m_main_line_checked = p_main_line_checked;
        m_branch_line_checked = p_branch_line_checked;
        m_show_uplift = p_show_uplift;
        m_colored_zero_lines = p_colored_zero_lines;
        // This must come after all eight flag fields are assigned, because GetStatusBits reads
        // those fields to build the mask.
        m_status_bits = GetStatusBits();
        m_tolerance = p_tolerance;
        // Reset first, so a null track or one that is not IIdentifiable is stored as 0. The getter
        // treats 0 as no track.
        m_reference_track_id = 0;
        if (m_reference_track is IIdentifiable p_identifiable)
            m_reference_track_id = p_identifiable.Id;

        // write mks object and get its id
        DbCommand command = m_db_access.DbManager.Open(true);
        // The finally block disposes the command even if the INSERT or the id lookup throws. The
        // Close after it only runs when no exception escapes.
        try
        {
            // The text values go in as named parameters. The numbers are written straight into the
            // SQL: ints with ToString, and speed and gauge through the context's NumberFormat, so
            // the decimal separator comes from that format and not from the current culture.
            // Tolerance is written as its enum integer and the flags as the packed mask.
            command.CommandText =
                "INSERT INTO " + m_table +
                " (" + MksColumnNames() + ")" +
                " VALUES" +
                " (@" + IDbColumnNames.ColName + ", " +
                "@" + IDbColumnNames.ColDataSource + ", @" + IDbColumnNames.ColBlankReasonText +
                ", @" + IDbColumnNames.ColTrackText + ", @" + IDbColumnNames.ColStartChainageText + ", @" + IDbColumnNames.ColEndChainageText +
                ", @" + IDbColumnNames.ColSwitchNoText + ", @" + IDbColumnNames.ColStationNameText + ", @" + IDbColumnNames.ColContractorText + ", @" + IDbColumnNames.ColClientText + ", @" + IDbColumnNames.ColMeasureDateText + ", @" + IDbColumnNames.ColSignatureText + ", @" + IDbColumnNames.ColSignatureFileName +
                ", " + m_reference_track_id.ToString() +
                ", " + m_design_speed.ToString(m_db_access.NumberFormat) + ", " + m_design_gauge.ToString(m_db_access.NumberFormat) + ", " + Convert.ToInt32(m_tolerance) +
                ", " + m_status_bits.ToString() + ") ";
            // Each parameter name is built from the same IDbColumnNames constant as its
            // placeholder in the VALUES list, so the two must be changed together.
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColName, m_name));
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColDataSource, m_data_source));
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColBlankReasonText, m_blank_reason_text));
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColTrackText, m_track_text));
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColStartChainageText, m_start_chainage_text));
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColEndChainageText, m_end_chainage_text));
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColSwitchNoText, m_switch_no_text));
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColStationNameText, m_station_name_text));
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColContractorText, m_contractor_text));
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColClientText, m_client_text));
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColMeasureDateText, m_measure_date_text));
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColSignatureText, m_signature_text));
            command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColSignatureFileName, m_signature_filename));
            // Only the INSERT is run here; the new row's id is not returned by this call and is
            // fetched by the next query.
            command.ExecuteNonQuery();

            // The same command is reused. The @name parameter added for the INSERT is still
            // attached and supplies the WHERE value. The lookup uses the cleaned name, so when
            // several rows share that name, ExecuteScalar returns the id from whichever matching
            // row the query yields first.
            command.CommandText =
                "SELECT " + IDbColumnNames.ColId + " FROM " + m_table +
                " WHERE " + IDbColumnNames.ColName + " = @" + IDbColumnNames.ColName;
            // If no row matches, ExecuteScalar returns null, and Convert.ToInt32 turns that into
            // 0, so the store then behaves as if it had no row.
            m_id = Convert.ToInt32(command.ExecuteScalar());
        }
        finally
        { if(command != null)
                command.Dispose(); }

        // The manager is closed only after the command is disposed, the same order used by every
        // database step in this class.
        m_db_access.DbManager.Close();
    }
    #endregion
    #region Overrides
    /// <summary>
    /// The setter stores a cleaned version of the value and writes only the name column.
    /// </summary>
    public override string Name
    {
        get
        {
            return m_name;
        }
        set
        {
            // The test uses the raw value, while m_name holds the cleaned one. A value that cleans
            // to the current name therefore still causes a write and an undo entry.
            if (value != m_name)
            {
                // The undo entry is built before m_name is replaced, so its parameter holds the
                // previous name and undoing restores it.
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + IDbColumnNames.ColName + " = @" + IDbColumnNames.ColName +
                        " WHERE " + IDbColumnNames.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + IDbColumnNames.ColName, m_name)
                        );

                // create a safe sensible filename
                m_name = DataChecker.CreateValidName(value);
                // The UPDATE writes the cleaned name, so the database and m_name stay equal.
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + IDbColumnNames.ColName + " = @" + IDbColumnNames.ColName +
                        " WHERE " +
                        IDbColumnNames.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + IDbColumnNames.ColName, m_name));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The getter loads the track lazily from the factory. The setter changes only the track id
    /// column.
    /// </summary>
    public override ReferenceTrack ReferenceTrack
    {
        get
        {
            // The factory is asked only when nothing is cached and an id exists. If it returns
            // null, the field stays null and the next get asks again.
            if (m_reference_track == null
                && m_reference_track_id != 0)
                m_reference_track = m_db_access.Factory.GetReferenceTrack(m_reference_track_id);

            return m_reference_track;
        }
        set
        {
            // Only IIdentifiable values with a different id are written. Null, values of other
            // types, and a different object with the same id are all ignored, and nothing changes.
            if (value is IIdentifiable c
                && c.Id != m_reference_track_id)
            {
                // The old id is put straight into the restoring SQL, since it is an int and needs
                // no parameter.
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColReferenceTrackId + " = " + m_reference_track_id.ToString() +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString());

                // Caching the new object here means the getter returns it without a factory call.
                m_reference_track = value;
                m_reference_track_id = c.Id;
                // write update to mks object
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColReferenceTrackId + " = " + m_reference_track_id.ToString() +
                        " WHERE " + IDbColumnNames.ColId + "=" + m_id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Unlike the text properties further down, this setter does not filter out null. Any value
    /// different from the current one, null included, is written.
    /// </summary>
    public override string DataSource
    {
        get
        {
            return m_data_source;
        }
        set
        {
            if (value != m_data_source)
            {
                // The old data source goes into the undo entry as a parameter, captured before the
                // field changes.
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColDataSource + " = @" + Mks.Columns.ColDataSource +
                        " WHERE " + IDbColumnNames.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + Mks.Columns.ColDataSource, m_data_source)
                        );
                m_data_source = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColDataSource + " = @" + Mks.Columns.ColDataSource +
                        " WHERE " +
                        IDbColumnNames.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + Mks.Columns.ColDataSource, m_data_source));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Builds a new list on every get, reading all record rows of this id except those whose point
    /// type is POLE. MastRecords returns exactly the POLE rows, so the two lists split the records
    /// between them.
    /// </summary>
    public override List<MksRecord> MksRecords
    {
        get
        {
            List<MksRecord> records = new List<MksRecord>();
            DbCommand command = m_db_access.DbManager.Open(true);
            try
            {
                // The POLE exclusion compares against the enum's integer value, because the point
                // type column stores ints.
                command.CommandText = "SELECT " + TrackPointRecord.GetColumnNames() + " FROM " + MksRecord.Table +
                    " WHERE " + MksRecord.ColMksId + "=" + m_id.ToString()
                    + " AND " + MksRecord.ColVorsysPointType + "<>" + Convert.ToInt32(VorsysPointType.POLE).ToString()
                    + ";";
                // If reading fails, RollBack is set and the manager closed before rethrowing. This
                // is needed because the Close after the finally block is skipped when an exception
                // escapes.
                try
                {
                    // Each row becomes a record through TrackPointRecord.FromReader, using this
                    // store's context and undo setting.
                    using (DbDataReader reader = command.ExecuteReader())
                        while (reader.Read())
                            records.Add(TrackPointRecord.FromReader(reader, m_db_access, undoEnabled));
                }
                catch (Exception)
                {
                    m_db_access.DbManager.RollBack = true;
                    m_db_access.DbManager.Close();
                    throw;
                }
            }
            finally
            { if(command != null)
                    command.Dispose(); }

            m_db_access.DbManager.Close();

            return records;
        }
    }

    /// <summary>
    /// Returns a new list of the record rows of this id whose point type equals POLE. It uses the
    /// same read and error handling as MksRecords.
    /// </summary>
    public override List<MksRecord> MastRecords
    {
        get
        {
            List<MksRecord> records = new List<MksRecord>();
            DbCommand command = m_db_access.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT " + TrackPointRecord.GetColumnNames() + " FROM " + MksRecord.Table +
                    " WHERE " + MksRecord.ColMksId + "=" + m_id.ToString()
                    + " AND " + MksRecord.ColVorsysPointType + "=" + Convert.ToInt32(VorsysPointType.POLE).ToString()
                    + ";";
                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                        while (reader.Read())
                            records.Add(TrackPointRecord.FromReader(reader, m_db_access, undoEnabled));
                }
                catch (Exception)
                {
                    m_db_access.DbManager.RollBack = true;
                    m_db_access.DbManager.Close();
                    throw;
                }
            }
            finally
            { if(command != null)
                    command.Dispose(); }

            m_db_access.DbManager.Close();

            return records;
        }
    }

    /// <summary>
    /// Bit 0 holds Stab2, 1 Dua, 2 Dgs, 3 Blank, 4 main line, 5 branch line, 6 show uplift and 7
    /// colored zero lines. For example, 65 is 1 + 64, so only Stab2 and show uplift come out true.
    /// </summary>
    private void SetStatusBits(int p_bits)
    {
        m_stab2_checked = IsBitSet(p_bits, 0);
        m_dua_checked = IsBitSet(p_bits, 1);
        m_dgs_checked = IsBitSet(p_bits, 2);
        m_blank_checked = IsBitSet(p_bits, 3);
        m_main_line_checked = IsBitSet(p_bits, 4);
        m_branch_line_checked = IsBitSet(p_bits, 5);
        m_show_uplift = IsBitSet(p_bits, 6);
        m_colored_zero_lines = IsBitSet(p_bits, 7);
        // The raw int is kept as is, so any bits above 7 stay in m_status_bits even though no flag
        // shows them. The next GetStatusBits rebuilds only bits 0 to 7.
        m_status_bits = p_bits;
    }

    /// <summary>
    /// Starts from 0 and sets one bit per true flag, in the order SetStatusBits reads them. Stab2
    /// and show uplift true with all others false gives 1 | 64 = 65.
    /// </summary>
    private int GetStatusBits()
    {
        int bits = 0;
        PassBitToInteger(ref bits, m_stab2_checked, 0);
        PassBitToInteger(ref bits, m_dua_checked, 1);
        PassBitToInteger(ref bits, m_dgs_checked, 2);
        PassBitToInteger(ref bits, m_blank_checked, 3);
        PassBitToInteger(ref bits, m_main_line_checked, 4);
        PassBitToInteger(ref bits, m_branch_line_checked, 5);
        PassBitToInteger(ref bits, m_show_uplift, 6);
        PassBitToInteger(ref bits, m_colored_zero_lines, 7);

        return bits;
    }

    /// <summary>
    /// Despite the singular name, this takes the whole packed mask. It writes only when that mask
    /// differs from the stored one, and the undo entry restores the entire previous mask, not a
    /// single flag.
    /// </summary>
    private void SetStatusBit(int p_bit)
    {
        if (p_bit != m_status_bits)
        {
            if (undoEnabled)
                undoStack.PushBack("UPDATE " + m_table +
                    " SET " + Mks.Columns.ColStatusBits + " = " + m_status_bits.ToString() +
                    " WHERE " + IDbColumnNames.ColId + "=" + m_id.ToString());

            // The field is updated before the UPDATE is built, because the SQL text reads
            // m_status_bits.
            m_status_bits = p_bit;
            DbCommand command = m_db_access.DbManager.Open(true);
            try
            {
                command.CommandText =
                    "UPDATE " + m_table +
                    " SET " + Mks.Columns.ColStatusBits + " = " + m_status_bits.ToString() +
                    " WHERE " + IDbColumnNames.ColId + "=" + m_id.ToString();
                command.ExecuteNonQuery();
            }
            finally
            { if(command != null)
                    command.Dispose(); }

            m_db_access.DbManager.Close();
        }
    }

    /// <summary>
    /// Masks a single bit. For 65 and position 6, 65 &amp; 64 = 64, which is not 0, so it returns
    /// true. For position 1, 65 &amp; 2 = 0, so it returns false.
    /// </summary>
    private bool IsBitSet(int p_bits, int p_position)
    {
        return ((p_bits & (1 << p_position)) != 0);
    }

    /// <summary>
    /// Sets the bit when p_bit is true and clears it otherwise. When GetStatusBits starts from 0,
    /// clearing leaves the bit at 0.
    /// </summary>
    private void PassBitToInteger(ref int p_bits, bool p_bit, int p_position)
    {
        if (p_bit)
            p_bits |= (1 << p_position);
        else
            p_bits &= ~(1 << p_position);
    }
    #endregion
    #region Properties
    /// <summary>
    /// Reads 0 until a row has been inserted or loaded, and again after Delete.
    /// </summary>
    public int Id => m_id;

    /// <summary>
    /// Like every text property from here through SignatureFilename, the setter skips null and
    /// unchanged values. Otherwise it pushes an undo entry holding the old text, then stores and
    /// writes the new one.
    /// </summary>
    public override string BlankReasonText
    {
        get
        {
            return m_blank_reason_text;
        }
        set
        {
            // Because null is skipped, a text can never be set back to null through this property;
            // an empty string has to be used instead.
            if (value != m_blank_reason_text && value != null)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColBlankReasonText + " = @" + Mks.Columns.ColBlankReasonText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + Mks.Columns.ColBlankReasonText, m_blank_reason_text)
                        );

                // The field changes before the UPDATE runs, so if the write throws, the object
                // already holds the new value.
                m_blank_reason_text = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColBlankReasonText + " = @" + Mks.Columns.ColBlankReasonText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + Mks.Columns.ColBlankReasonText, m_blank_reason_text));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// This follows the same skip, undo, store and write steps as BlankReasonText, for the track
    /// column.
    /// </summary>
    public override string TrackText
    {
        get
        {
            return m_track_text;
        }
        set
        {
            if (value != m_track_text && value != null)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColTrackText + " = @" + Mks.Columns.ColTrackText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + Mks.Columns.ColTrackText, m_track_text)
                        );
                m_track_text = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColTrackText + " = @" + Mks.Columns.ColTrackText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + Mks.Columns.ColTrackText, m_track_text));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// This follows the same steps as the other text properties, for the start chainage column.
    /// </summary>
    public override string StartChainageText
    {
        get
        {
            return m_start_chainage_text;
        }
        set
        {
            if (value != m_start_chainage_text && value != null)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColStartChainageText + " = @" + Mks.Columns.ColStartChainageText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + Mks.Columns.ColStartChainageText, m_start_chainage_text)
                        );
                m_start_chainage_text = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColStartChainageText + " = @" + Mks.Columns.ColStartChainageText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + Mks.Columns.ColStartChainageText, m_start_chainage_text));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// This follows the same steps as the other text properties, for the end chainage column.
    /// </summary>
    public override string EndChainageText
    {
        get
        {
            return m_end_chainage_text;
        }
        set
        {
            if (value != m_end_chainage_text && value != null)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColEndChainageText + " = @" + Mks.Columns.ColEndChainageText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + Mks.Columns.ColEndChainageText, m_end_chainage_text)
                        );

                m_end_chainage_text = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColEndChainageText + " = @" + Mks.Columns.ColEndChainageText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + Mks.Columns.ColEndChainageText, m_end_chainage_text));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// This follows the same steps as the other text properties, for the switch number column.
    /// </summary>
    public override string SwitchNoText
    {
        get
        {
            return m_switch_no_text;
        }
        set
        {
            if (value != m_switch_no_text && value != null)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColSwitchNoText + " = @" + Mks.Columns.ColSwitchNoText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + Mks.Columns.ColSwitchNoText, m_switch_no_text)
                        );

                m_switch_no_text = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColSwitchNoText + " = @" + Mks.Columns.ColSwitchNoText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + Mks.Columns.ColSwitchNoText, m_switch_no_text));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// This follows the same steps as the other text properties, for the station name column.
    /// </summary>
    public override string StationNameText
    {
        get
        {
            return m_station_name_text;
        }
        set
        {
            if (value != m_station_name_text && value != null)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColStationNameText + " = @" + Mks.Columns.ColStationNameText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + Mks.Columns.ColStationNameText, m_station_name_text)
                        );

                m_station_name_text = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColStationNameText + " = @" + Mks.Columns.ColStationNameText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + Mks.Columns.ColStationNameText, m_station_name_text));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// This follows the same steps as the other text properties, for the contractor column.
    /// </summary>
    public override string ContractorText
    {
        get
        {
            return m_contractor_text;
        }
        set
        {
            if (value != m_contractor_text && value != null)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColContractorText + " = @" + Mks.Columns.ColContractorText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + Mks.Columns.ColContractorText, m_contractor_text)
                        );

                m_contractor_text = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColContractorText + " = @" + Mks.Columns.ColContractorText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + Mks.Columns.ColContractorText, m_contractor_text));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// This follows the same steps as the other text properties, for the client column.
    /// </summary>
    public override string ClientText
    {
        get
        {
            return m_client_text;
        }
        set
        {
            if (value != m_client_text && value != null)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColClientText + " = @" + Mks.Columns.ColClientText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + Mks.Columns.ColClientText, m_client_text)
                        );

                m_client_text = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColClientText + " = @" + Mks.Columns.ColClientText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + Mks.Columns.ColClientText, m_client_text));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The value is stored as plain text; no date parsing or checking takes place here.
    /// </summary>
    public override string MeasureDateText
    {
        get
        {
            return m_measure_date_text;
        }
        set
        {
            if (value != m_measure_date_text && value != null)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColMeasureDateText + " = @" + Mks.Columns.ColMeasureDateText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + Mks.Columns.ColMeasureDateText, m_measure_date_text)
                        );

                m_measure_date_text = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColMeasureDateText + " = @" + Mks.Columns.ColMeasureDateText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + Mks.Columns.ColMeasureDateText, m_measure_date_text));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// This follows the same steps as the other text properties, for the signature text column.
    /// </summary>
    public override string SignatureText
    {
        get
        {
            return m_signature_text;
        }
        set
        {
            if (value != m_signature_text && value != null)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColSignatureText + " = @" + Mks.Columns.ColSignatureText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + Mks.Columns.ColSignatureText, m_signature_text)
                        );

                m_signature_text = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColSignatureText + " = @" + Mks.Columns.ColSignatureText +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + Mks.Columns.ColSignatureText, m_signature_text));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Only the file name string is stored; no file is read or checked here.
    /// </summary>
    public override string SignatureFilename
    {
        get
        {
            return m_signature_filename;
        }
        set
        {
            if (value != m_signature_filename && value != null)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColSignatureFileName + " = @" + Mks.Columns.ColSignatureFileName +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString(),
                        new SQLiteParameter("@" + Mks.Columns.ColSignatureFileName, m_signature_filename)
                        );

                m_signature_filename = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColSignatureFileName + " = @" + Mks.Columns.ColSignatureFileName +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.Parameters.Add(new SQLiteParameter("@" + Mks.Columns.ColSignatureFileName, m_signature_filename));
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Like the other seven flag properties, the setter changes the field first and then writes the
    /// rebuilt mask through SetStatusBit. Since the flag really changed, the mask differs and
    /// exactly one write and one undo entry result.
    /// </summary>
    public override bool Stab2Checked
    {
        set
        {
            if (m_stab2_checked != value)
            {
                m_stab2_checked = value;
                SetStatusBit(GetStatusBits());
            }
        }
        get
        {
            return
                m_stab2_checked;
        }
    }

    /// <summary>
    /// Each flag property stores into the shared status column, not into a column of its own.
    /// </summary>
    public override bool DuaChecked
    {
        set
        {
            if (m_dua_checked != value)
            {
                m_dua_checked = value;
                SetStatusBit(GetStatusBits());
            }
        }
        get
        {
            return
                m_dua_checked;
        }
    }

    /// <summary>
    /// This works like Stab2Checked, for bit 3.
    /// </summary>
    public override bool BlankChecked
    {
        set
        {
            if (m_blank_checked != value)
            {
                m_blank_checked = value;
                SetStatusBit(GetStatusBits());
            }
        }
        get
        {
            return
                m_blank_checked;
        }
    }

    /// <summary>
    /// This works like Stab2Checked, for bit 2.
    /// </summary>
    public override bool DgsChecked
    {
        set
        {
            if (m_dgs_checked != value)
            {
                m_dgs_checked = value;
                SetStatusBit(GetStatusBits());
            }
        }
        get
        {
            return
                m_dgs_checked;
        }
    }

    /// <summary>
    /// This works like Stab2Checked, for bit 4.
    /// </summary>
    public override bool MainLineChecked
    {
        set
        {
            if (m_main_line_checked != value)
            {
                m_main_line_checked = value;
                SetStatusBit(GetStatusBits());
            }
        }
        get
        {
            return
                m_main_line_checked;
        }
    }

    /// <summary>
    /// This works like Stab2Checked, for bit 5.
    /// </summary>
    public override bool BranchLineChecked
    {
        set
        {
            if (m_branch_line_checked != value)
            {
                m_branch_line_checked = value;
                SetStatusBit(GetStatusBits());
            }
        }
        get
        {
            return
                m_branch_line_checked;
        }
    }

    /// <summary>
    /// This works like Stab2Checked, for bit 6.
    /// </summary>
    public override bool ShowUplift
    {
        set
        {
            if (m_show_uplift != value)
            {
                m_show_uplift = value;
                SetStatusBit(GetStatusBits());
            }
        }
        get
        {
            return
                m_show_uplift;
        }
    }

    /// <summary>
    /// This works like Stab2Checked, for bit 7.
    /// </summary>
    public override bool ColoredZeroLines
    {
        set
        {
            if (m_colored_zero_lines != value)
            {
                m_colored_zero_lines = value;
                SetStatusBit(GetStatusBits());
            }
        }
        get
        {
            return
                m_colored_zero_lines;
        }
    }

    /// <summary>
    /// The setter writes only when Values.IsEqual reports a difference. Both the undo entry and the
    /// UPDATE put the number straight into the SQL through the context's NumberFormat.
    /// </summary>
    public override double DesignGauge
    {
        set
        {
            // The equality test uses Values.IsEqual rather than ==, so whether a tiny change is
            // written depends on that helper.
            if (!Values.IsEqual(value, m_design_gauge))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColDesignGauge + " = " + m_design_gauge.ToString(m_db_access.NumberFormat) +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString());

                m_design_gauge = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColDesignGauge + " = " + m_design_gauge.ToString(m_db_access.NumberFormat) +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
        get
        {
            return
                m_design_gauge;
        }
    }

    /// <summary>
    /// This works like DesignGauge: a change tested with Values.IsEqual, a number literal formatted
    /// with NumberFormat, and an undo entry holding the old value.
    /// </summary>
    public override double DesignSpeed
    {
        set
        {
            if (!Values.IsEqual(value, m_design_speed))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColDesignSpeed + " = " + m_design_speed.ToString(m_db_access.NumberFormat) +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString());

                m_design_speed = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColDesignSpeed + " = " + m_design_speed.ToString(m_db_access.NumberFormat) +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            }
        }
        get
        {
            return
                m_design_speed;
        }
    }

    /// <summary>
    /// Stored as the enum's integer value. FromReader turns it back into a ToleranceType.
    /// </summary>
    public override ToleranceType Tolerance
    {
        get
        {
            return m_tolerance;
        }
        set
        {
            if (value != m_tolerance)
            {
                // The old tolerance is converted to its integer before being put into the
                // restoring SQL.
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + m_table +
                        " SET " + Mks.Columns.ColToleranceType + " = " + Convert.ToInt32(
                        m_tolerance).ToString() +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString());

                m_tolerance = value;
                DbCommand command = m_db_access.DbManager.Open(true);
                try
                {
                    command.CommandText =
                        "UPDATE " + m_table +
                        " SET " + Mks.Columns.ColToleranceType + " = " + Convert.ToInt32(
                        m_tolerance).ToString() +
                        " WHERE " + Mks.Columns.ColId + "=" + m_id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                { if(command != null)
                        command.Dispose(); }

                m_db_access.DbManager.Close();
            } 
        }
    }
    #endregion

    /// <summary>
    /// Passes every value straight to InsertNew. Calling it on a store that already has a row
    /// inserts another row and points this object at the new id.
    /// </summary>
    public override void Init(string p_name, ReferenceTrack p_reference_track, string p_data_source,
        string p_blank_reason_text,
        string p_track_text, string p_start_chainage_text, string p_end_chainage_text,
        string p_switch_no_text, string p_station_name_text, string p_contractor_text, string p_client_text,
        double p_design_speed, double p_design_gauge,
        bool p_stab2_checked, bool p_dua_checked, bool p_dgs_checked,
        bool p_blank_checked,
        bool p_main_line_checked, bool p_branch_line_checked,
        bool p_show_uplift, bool p_colored_zero_lines,
        ToleranceType p_tolerance,
        string p_measure_date_text, string p_signature_text, string p_signature_filename)
    {
        InsertNew(p_name, p_reference_track, p_data_source,
            p_blank_reason_text,
            p_track_text, p_start_chainage_text, p_end_chainage_text,
            p_switch_no_text, p_station_name_text, p_contractor_text, p_client_text,
            p_design_speed, p_design_gauge, p_stab2_checked, p_dua_checked, p_dgs_checked, p_blank_checked,
            p_main_line_checked, p_branch_line_checked, p_show_uplift, p_colored_zero_lines, p_tolerance,
            p_measure_date_text, p_signature_text, p_signature_filename);
    }

    /// <summary>
    /// Inserts a row with only a name. The track is null (id 0), all texts are empty, speed and
    /// gauge are 0, all flags are false and the tolerance is Release.
    /// </summary>
    public override void Init(
        string p_name)
    {
        InsertNew(p_name, null, "",
            "",
            "", "", "",
            "", "", "", "",
            0.0, 0.0, false, false, false, false, false, false, false, false,
            ToleranceType.Release,
            "", "", "");
    }

    /// <summary>
    /// Inserts a row with the given name, speed, gauge, uplift and zero-line flags and tolerance.
    /// The other six flags are false, the texts are empty and there is no track.
    /// </summary>
    public override void Init(
        string p_name,
        double p_design_speed, double p_design_gauge,
        bool p_show_uplift, bool p_colored_zero_lines,
        ToleranceType p_tolerance)
    {
        InsertNew(p_name, null, "",
            "",
            "", "", "",
            "", "", "", "",
            p_design_speed, p_design_gauge, false, false, false, false, false, false, p_show_uplift, p_colored_zero_lines,
            p_tolerance,
            "", "", "");
    }

    /// <summary>
    /// Returns a copy of the flags and texts only. Name, data source, reference track, speed, gauge
    /// and tolerance are not part of the result.
    /// </summary>
    public override MksSettings GetMksSettings()
    {
        return new MksSettings() {
            BlankChecked = m_blank_checked,
            BlankReasonText = m_blank_reason_text,
            BranchLineChecked = m_branch_line_checked,
            ClientText = m_client_text,
            ColoredZeroLines = m_colored_zero_lines,
            ContractorText = m_contractor_text,
            DgsChecked = m_dgs_checked,
            DuaChecked = m_dua_checked,
            EndChainageText = m_end_chainage_text,
            MainLineChecked = m_main_line_checked,
            ShowUplift = m_show_uplift,
            Stab2Checked = m_stab2_checked,
            StartChainageText = m_start_chainage_text,
            StationNameText = m_station_name_text,
            SwitchNoText = m_switch_no_text,
            TrackText = m_track_text,
            MeasureDateText = m_measure_date_text,
            SignatureText = m_signature_text,
            SignatureFilename = m_signature_filename,
        };
    }

    /// <summary>
    /// The eight flags are assigned to the fields directly and then written by a single
    /// SetStatusBit call, so they cause at most one write and one undo entry together. The texts
    /// then go through their setters, which skip nulls and unchanged values and give each changed
    /// text its own write and undo entry.
    /// </summary>
    public override void SetMksSettings(MksSettings p_settings)
    {
        m_blank_checked = p_settings.BlankChecked;
        m_branch_line_checked = p_settings.BranchLineChecked;
        m_colored_zero_lines = p_settings.ColoredZeroLines;
        m_dgs_checked = p_settings.DgsChecked;
        m_dua_checked = p_settings.DuaChecked;
        m_main_line_checked = p_settings.MainLineChecked;
        m_show_uplift = p_settings.ShowUplift;
        m_stab2_checked = p_settings.Stab2Checked;
        // This has to run after all eight flag fields are set, or the mask would mix old and new
        // flags.
        SetStatusBit(GetStatusBits());

        EndChainageText = p_settings.EndChainageText;
        BlankReasonText = p_settings.BlankReasonText;
        SwitchNoText = p_settings.SwitchNoText;
        StartChainageText = p_settings.StartChainageText;
        StationNameText = p_settings.StationNameText;
        ClientText = p_settings.ClientText;
        ContractorText = p_settings.ContractorText;
        TrackText = p_settings.TrackText;
        MeasureDateText = p_settings.MeasureDateText;
        SignatureText = p_settings.SignatureText;
        SignatureFilename = p_settings.SignatureFilename;
    }

    /// <summary>
    /// Removes the record rows first and then the row itself, so no record is left pointing at a
    /// deleted id. Nothing is pushed onto the undo stack.
    /// </summary>
    public override void Delete()
    {
        // no back up
        DbCommand command = m_db_access.DbManager.Open(true);
        try
        {
            command.CommandText = "DELETE FROM " + MksRecord.Table +
            " WHERE " + MksRecord.ColMksId + " = " + m_id + ";";
            command.ExecuteNonQuery();
            command.CommandText = "DELETE FROM " + m_table +
            " WHERE " + IDbColumnNames.ColId + " = " + m_id + ";";
            command.ExecuteNonQuery();
        }
        finally
        {
            if(command != null)
                command.Dispose();
        }

        m_db_access.DbManager.Close();
        // After this, Id reads 0, and any later setter would run its UPDATE against id 0.
        m_id = 0;
    }

    /// <summary>
    /// Deletes all record rows of this id but keeps the row itself, with no undo entry. The using
    /// block disposes the command before the manager is closed.
    /// </summary>
    public override void ClearMksRecords()
    {
        // no back up
        using (DbCommand command = m_db_access.DbManager.Open(true))
        {
            command.CommandText = "DELETE FROM " + MksRecord.Table +
                " WHERE " + MksRecord.ColMksId + " = " + m_id + ";";
            command.ExecuteNonQuery();
        }

        m_db_access.DbManager.Close();
    }

    /// <summary>
    /// Supplies the column list used both by the INSERT in InsertNew and by the SELECT in Load.
    /// </summary>
    public static string MksColumnNames()
    {
        return "";
    }

    /// <summary>
    /// Returns null without querying when the id is 0 or negative, and also returns null when no
    /// row has that id. Only the first row read is turned into a store.
    /// </summary>
    public static MksSettingsStore Load(int p_id, DatabaseContext p_db_access, bool p_backup)
    {
        MksSettingsStore mks = null;
        // Ids of 0 and below never reach the database, which matches the class's use of 0 as "no
        // row".
        if (p_id > 0)
        {
            DbCommand command = p_db_access.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT " + MksColumnNames() + " FROM " + Mks.Table +
                    " WHERE " + IDbColumnNames.ColId + "=" + p_id.ToString();
                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                        if (reader.Read())
                            mks = FromReader(reader, p_db_access, p_backup);
                }
                catch (Exception)
                {
                    // As in the record getters, a read failure sets RollBack and closes the
                    // manager before rethrowing, because the Close below would be skipped.
                    p_db_access.DbManager.RollBack = true;
                    p_db_access.DbManager.Close();
                    throw;
                }
            }
            finally
            { if(command != null)
                    command.Dispose(); }

            p_db_access.DbManager.Close();
        }

        return mks;
    }

    /// <summary>
    /// Reads the row by position: 0 id, 1 name, 2 data source, 3 track id, 4 blank reason, 5 track,
    /// 6 start chainage, 7 end chainage, 8 switch number, 9 station, 10 contractor, 11 client, 12
    /// speed, 13 gauge, 14 tolerance, 15 measure date, 16 signature text, 17 signature file name
    /// and 18 status bits. Text columns that are DBNull become empty strings; the numeric columns
    /// are read without a null check.
    /// </summary>
    public static MksSettingsStore FromReader(DbDataReader p_reader, DatabaseContext p_db_access, bool p_backup)
    {
        // A null reader gives a null store instead of an exception.
        if (p_reader == null)
            return null;

        // Enum.ToObject accepts any integer, so a stored value that no ToleranceType member
        // defines still gives a value, just one without a name.
        ToleranceType tolerance = (ToleranceType)Enum.ToObject(typeof(ToleranceType), p_reader.GetInt32(14));
        string name = "";
        if (!p_reader.IsDBNull(1))
            name = p_reader.GetString(1);
        string data_source = "";
        if (!p_reader.IsDBNull(2))
            data_source = p_reader.GetString(2);
        string blank_reason_text = "";
        if (!p_reader.IsDBNull(4))
            blank_reason_text = p_reader.GetString(4);
        string track_text = "";
        if (!p_reader.IsDBNull(5))
            track_text = p_reader.GetString(5);
        string start_chainage_text = "";
        if (!p_reader.IsDBNull(6))
            start_chainage_text = p_reader.GetString(6);
        string end_chainage_text = "";
        if (!p_reader.IsDBNull(7))
            end_chainage_text = p_reader.GetString(7);
        string switch_no_text = "";
        if (!p_reader.IsDBNull(8))
            switch_no_text = p_reader.GetString(8);
        string station_name_text = "";
        if (!p_reader.IsDBNull(9))
            station_name_text = p_reader.GetString(9);
        string contractor_text = "";
        if (!p_reader.IsDBNull(10))
            contractor_text = p_reader.GetString(10);
        string client_text = "";
        if (!p_reader.IsDBNull(11))
            client_text = p_reader.GetString(11);
        string measure_date_text = "";
        if (!p_reader.IsDBNull(15))
            measure_date_text = p_reader.GetString(15);
        string signature_text = "";
        if (!p_reader.IsDBNull(16))
            signature_text = p_reader.GetString(16);
        string signature_filename = "";
        if (!p_reader.IsDBNull(17))
            signature_filename = p_reader.GetString(17);

        // The packed bits at position 18 are handed to the constructor, which unpacks them into
        // the eight flags through SetStatusBits. The track itself is not loaded here; only its id
        // from position 3 is kept.
        return new MksSettingsStore(p_reader.GetInt32(0), name, data_source, p_reader.GetInt32(3),
            blank_reason_text,
            track_text, start_chainage_text, end_chainage_text,
            switch_no_text, station_name_text, contractor_text, client_text,
            p_reader.GetDouble(12), p_reader.GetDouble(13), tolerance,
            measure_date_text, signature_text, signature_filename,
            p_reader.GetInt32(18),
            p_backup,
            p_db_access);
    }
}
