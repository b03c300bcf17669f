/*
 * Holds one measure line's chainage, index, fit-status, fit-length and weighting values in fields
 * and mirrors each change into a database row identified by m_MeasureLineId. The constructor fills
 * the fields from its arguments without touching the database. 行う runs one command carrying every
 * value and, if it affects a row, reads back an id and adopts all the values. Each property setter
 * skips unchanged values. Otherwise it pushes a statement carrying the old value onto UndoStack
 * when IsTracking is set, stores the new value and runs the same statement with it, closing
 * DbManager afterward. UndoContainer hands out the collected undo statements and starts a fresh
 * stack.
 */
using System;
using System.Data.Common;

using AlneLor;
using AlneLor.Undo;
using AlneLor.TalvoDor.Constants;
using AlneLor.Data.Undo;
using AlneLor.Data.Undo.Ado;
using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Ado;

/// <summary>
/// Reads of the overridden properties come straight from the inherited fields; writes update both
/// the field and the database row, so the two stay in step only while every change goes through
/// these setters.
/// </summary>
internal class PersistentMeasureLine : ResultMeasureLine
{
    //-----------------------------------
    // フィールド
    //-----------------------------------
    private int m_MeasureLineId;               // 計測線追加テーブルに追加したときのID
    /// <summary>
    /// Assigned once in 构造 from the string table and spliced into every setter's statement, so all
    /// setters address the same table.
    /// </summary>
    private string m_TableName; // 計測線追加テーブル名
    /// <summary>
    /// Set by SetStation from the station object and again by 行う from its stationId argument after
    /// a successful command.
    /// </summary>
    private int m_StationId;           // 測点のID
    /// <summary>
    /// Source of the DbManager used to open commands and to build the undo stack, and of
    /// NumberFormat, which fixes how numbers are written into statement text.
    /// </summary>
    private DatabaseContext m_Db;

    /// <summary>
    /// Protected and set to true by the constructor; when a subclass clears it, setters still write
    /// to the database but push no undo entry.
    /// </summary>
    protected bool IsTracking;
    /// <summary>
    /// Collects undo statements pushed by the setters; UndoContainer swaps it out, so it only ever
    /// holds the entries made since the last read of that property.
    /// </summary>
    protected DbUndoStack UndoStack;

    //-----------------------------------
    // 構築、破棄
    //-----------------------------------
    //コンストラクタ
    public PersistentMeasureLine(int measureLineId, int pointId, DbStation station, int sortIndex, int lineId, string name, double minChainage, double maxChainage, int minIndex, int maxIndex, FitStatus minFitStatus, FitStatus maxFitStatus, 
    int lowEndCorMaxIndex, double lowEndFitLength, LineFitWeighting lowEndWeighting, int highEndCorMaxIndex, double highEndFitLength, LineFitWeighting highEndWeighting, double lowEndFitLengthFactor, double highEndFitLengthFactor, 
    DatabaseContext db)
    {
        // Must be assigned before the stack is created at the end of the constructor, because that
        // step reads m_Db.DbManager.
        m_Db = db;

        // Sets defaults first; every default except the table name is then overwritten by the
        // assignments below and by SetStation.
        构造();

        // The id is taken as given and not checked against the database; every later setter
        // targets the row with this id.
        this.m_MeasureLineId = measureLineId;

        // Dereferences station.Id, so a null station makes construction fail here.
        SetStation(station, name);

        m_SortIndex = sortIndex;
        m_MinIndex = minIndex;
        m_MaxIndex = maxIndex;
        m_MinChainage = minChainage;
        m_MaxChainage = maxChainage;
        m_LineId = lineId;
        m_MinFitStatus = minFitStatus;
        m_MaxFitStatus = maxFitStatus;
        m_HighEndCorMaxIndex = highEndCorMaxIndex;
        m_HighEndFitLength = highEndFitLength;
        m_LowEndCorMaxIndex = lowEndCorMaxIndex;
        m_LowEndFitLength = lowEndFitLength;
        m_LowEndWeighting = lowEndWeighting;
        m_HighEndWeighting = highEndWeighting;
        m_HighEndFitLengthFactor = highEndFitLengthFactor;
        m_LowEndFitLengthFactor = lowEndFitLengthFactor;

        // Tracking starts on, so any setter change made after construction is recorded for undo.
        IsTracking = true;
        
        // A fresh, empty stack bound to the same DbManager the setters write through.
        UndoStack = new DbUndoStack(m_Db.DbManager);
    }

    /// <summary>
    /// Default state: station id 0, the table name from the string table, -1 for both fit lengths
    /// and both cor max indexes, and DISTANCE_BASED weighting on both ends.
    /// </summary>
    void 构造()
    {
        m_StationId = 0;

        m_TableName = StringTable.pao(133906);

        m_LowEndFitLength = -1;
        m_HighEndFitLength = -1;

        m_LowEndCorMaxIndex = -1;
        m_HighEndCorMaxIndex = -1;

        m_LowEndWeighting = LineFitWeighting.DISTANCE_BASED;
        m_HighEndWeighting = LineFitWeighting.DISTANCE_BASED;

    }
    /// <summary>
    /// Keeps the station object and caches its Id in m_StationId, together with the line name.
    /// </summary>
    void SetStation(DbStation station, string name)
    {
        m_Station = station;
        this.m_StationId = station.Id;
        m_Name = name;
    }
    /// <summary>
    /// Builds a command from all of the values and runs it; only when it affects a row does it
    /// fetch a new id and copy every argument into the fields, so a zero-row result leaves the
    /// object unchanged.
    /// </summary>
    void 行う(int stationId, int sortIndex, int lineId, string name, double minChainage, double maxChainage, int minIndex, int maxIndex,
                FitStatus minFitStatus, FitStatus maxFitStatus, 
                    int lowEndCorMaxIndex, double lowEndFitLength, LineFitWeighting lowEndWeighting, 
                    int highEndCorMaxIndex, double highEndFitLength, LineFitWeighting highEndWeighting, 
                double lowEndFitLengthFactor, double highEndFitLengthFactor)
    {
        // The command is disposed at the end of the using block, and the manager is closed
        // separately afterward.
        using (DbCommand cmd = m_Db.DbManager.Open(true))
        {
            // Numeric values are written with m_Db.NumberFormat and enums as their Int32 values;
            // the name is not spliced into the text but bound as a parameter below.
            cmd.CommandText = StringTable.pao(133926) + stationId.ToString() + StringTable.pao(134062) + sortIndex.ToString() + StringTable.pao(134060) + lineId.ToString() + StringTable.pao(134055) + minChainage.ToString( m_Db.NumberFormat )+ StringTable.pao(134062) + maxChainage.ToString( m_Db.NumberFormat )+ StringTable.pao(134062) + minIndex.ToString(m_Db.NumberFormat) + StringTable.pao(134062) + maxIndex.ToString(m_Db.NumberFormat)+ StringTable.pao(134062)
                +  Convert.ToInt32(minFitStatus).ToString() + StringTable.pao(134062) +  Convert.ToInt32(maxFitStatus).ToString() + StringTable.pao(134062) + lowEndCorMaxIndex.ToString(m_Db.NumberFormat) +StringTable.pao(134062) + lowEndFitLength.ToString(m_Db.NumberFormat) +StringTable.pao(134062) + Convert.ToInt32(lowEndWeighting).ToString() +StringTable.pao(134062) 
                + highEndCorMaxIndex.ToString(m_Db.NumberFormat) +StringTable.pao(134062) + highEndFitLength.ToString(m_Db.NumberFormat) +StringTable.pao(134062) + Convert.ToInt32(highEndWeighting).ToString() + StringTable.pao(134062)
                + lowEndFitLengthFactor.ToString(m_Db.NumberFormat) + StringTable.pao(134062)
                + highEndFitLengthFactor.ToString(m_Db.NumberFormat) + StringTable.pao(134079);
           
            // Binds the name under a parameter name taken from the string table, so the text
            // written above must refer to that same parameter.
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.pao(134076), name));

            // ExecuteNonQuery returns the affected-row count; 0 means nothing was written and the
            // field updates below are skipped.
            if (cmd.ExecuteNonQuery() != 0)
            {
                // Reuses the same command object with new text from the string table; its single
                // scalar result becomes this object's row id.
                cmd.CommandText = StringTable.pao(134070);
                // Convert.ToInt32 turns a null scalar into 0, so a missing result leaves the id at
                // 0 instead of throwing.
                this.m_MeasureLineId = Convert.ToInt32(cmd.ExecuteScalar());

                // The fields change only after the database has accepted the values, so memory
                // never gets ahead of a failed write here.
                m_StationId = stationId;
                m_SortIndex = sortIndex;
                m_LineId = lineId;
                m_Name = name;
                m_MinChainage = minChainage;
                m_MaxChainage = maxChainage;
                m_MinFitStatus = minFitStatus;
                m_MaxFitStatus = maxFitStatus;
                m_MinIndex = minIndex;
                m_MaxIndex = maxIndex;


                m_LowEndFitLength = lowEndFitLength;
                m_LowEndFitLengthFactor = lowEndFitLengthFactor;

                m_LowEndCorMaxIndex = lowEndCorMaxIndex;
                m_LowEndWeighting = lowEndWeighting;

                m_HighEndFitLength = highEndFitLength;
                m_HighEndFitLengthFactor = highEndFitLengthFactor;

                m_HighEndCorMaxIndex = highEndCorMaxIndex;
                m_HighEndWeighting = highEndWeighting;
            }
        }
        // Runs whether or not a row was affected, matching the Open call above.
        m_Db.DbManager.Close();
    }
    //-----------------------------------
    // プロパティ
    //-----------------------------------
    public override int LineId
    {
        get
        {
            return this.m_LineId;
        }
        set
        {
            // The line id can only come from the constructor or 行う; any assignment through this
            // property throws.
            throw new System.NotSupportedException();
        }           
    }
    /// <summary>
    /// 計測線の起点の距離
    /// </summary>
    public override double MinChainage
    {
        get { return m_MinChainage; }
        set
        {
            // Comparing with Values.IsEqual instead of == means a value it counts as equal causes
            // no database write and no undo entry.
            double diff = value;
            if (Values.IsEqual(diff, m_MinChainage))
            {
                return;
            }
            // The undo text is built before the field is reassigned, so it carries the old value.
            // Example: from 10.0, setting 12.5 pushes a statement with 10 and then writes one with
            // 12.5; setting 12.5 again returns early.
            if( IsTracking
            )
            {
                /*undoを持つ*/

                UndoStack.PushBack(StringTable.pao(134100) + m_TableName + StringTable.pao(134124) + m_MinChainage.ToString( m_Db.NumberFormat) + StringTable.pao(134112) + this.m_MeasureLineId.ToString());
            }

            // Assigned before the command is built, because the same expression used for the undo
            // text now has to produce the new value.
            m_MinChainage = value;
            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                cmd.CommandText = StringTable.pao(134100) + m_TableName + StringTable.pao(134124) + m_MinChainage.ToString( m_Db.NumberFormat) + StringTable.pao(134112) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            // Closes the manager opened by this setter once the command has been disposed.
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// 計測線の終点の距離
    /// </summary>
    public override double MaxChainage
    {
        get { return m_MaxChainage; }
        set
        {
            double diff = value;

            // Same tolerance check as MinChainage; the undo text below uses its own string-table
            // fragments but the same old-value-first order.
            if (Values.IsEqual(diff, m_MaxChainage))
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(134131) + m_TableName + StringTable.pao(133643) + m_MaxChainage.ToString( m_Db.NumberFormat ) + StringTable.pao(133663) + this.m_MeasureLineId.ToString());
            }

            // From here the statement text uses the new end chainage, formatted with
            // m_Db.NumberFormat.
            m_MaxChainage = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                cmd.CommandText = StringTable.pao(134131) + m_TableName + StringTable.pao(133643) + m_MaxChainage.ToString( m_Db.NumberFormat ) + StringTable.pao(133663) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// 計測線の始点のインデックス
    /// </summary>
    public override int MinIndex
    {
        get { return m_MinIndex; }
        set
        {
            int diff = value;

            // Integer indexes are compared exactly, so any different value, even by one, produces
            // a write and an undo entry.
            if (diff == m_MinIndex)
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(133650) + m_TableName + StringTable.pao(133674) + m_MinIndex.ToString() + StringTable.pao(133693) + this.m_MeasureLineId.ToString());
            }
            // Unlike 行う, index values here are written with the default ToString, not with
            // m_Db.NumberFormat.
            m_MinIndex = value;


            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                cmd.CommandText = StringTable.pao(133650) + m_TableName + StringTable.pao(133674) + m_MinIndex.ToString() + StringTable.pao(133693) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// 計測線の終点のインデックス
    /// </summary>
    public override int MaxIndex
    {
        get { return m_MaxIndex; }
        set
        {
            int diff = value;

            // Exact comparison; an unchanged end index returns before any undo entry or database
            // access.
            if (diff == m_MaxIndex)
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(133680) + m_TableName + StringTable.pao(133704) + m_MaxIndex.ToString() + StringTable.pao(133724) + this.m_MeasureLineId.ToString());
            }

            m_MaxIndex = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                cmd.CommandText = StringTable.pao(133680) + m_TableName + StringTable.pao(133704) + m_MaxIndex.ToString() + StringTable.pao(133724) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }
    public override FitStatus MinFitStatus
    {
        get { return m_MinFitStatus; }
        set
        {
            FitStatus diff = value;

            // Enum values compare exactly and are written as their Int32 values, the same encoding
            // 行う uses.
            if (diff == m_MinFitStatus)
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(133743) + m_TableName + StringTable.pao(133735) + Convert.ToInt32(m_MinFitStatus).ToString() + StringTable.pao(133755) + this.m_MeasureLineId.ToString());
            }
            m_MinFitStatus = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                // The statement carries the new status as an integer, so the stored column and the
                // enum must keep the same numbering for undo to restore it.
                cmd.CommandText = StringTable.pao(133743) + m_TableName + StringTable.pao(133735) + Convert.ToInt32(m_MinFitStatus).ToString() + StringTable.pao(133755) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }

    public override FitStatus MaxFitStatus
    {
        get { return m_MaxFitStatus; }
        set
        {
            FitStatus diff = value;

            // Returns early on an equal status, so re-assigning the current value never grows the
            // undo stack.
            if (diff == m_MaxFitStatus)
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(133774) + m_TableName + StringTable.pao(133766) + Convert.ToInt32(m_MaxFitStatus).ToString() + StringTable.pao(133786) + this.m_MeasureLineId.ToString());
            }

            m_MaxFitStatus = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                cmd.CommandText = StringTable.pao(133774) + m_TableName + StringTable.pao(133766) + Convert.ToInt32(m_MaxFitStatus).ToString() + StringTable.pao(133786) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }

    public override int HighEndCorMaxIndex
    {
        get { return m_HighEndCorMaxIndex; }
        set
        {
            int diff = value;

            // Exact comparison; the constructor's -1 default never reaches the database unless the
            // constructor receives that value.
            if (diff == m_HighEndCorMaxIndex)
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(133805) + m_TableName + StringTable.pao(133797) + m_HighEndCorMaxIndex.ToString() + StringTable.pao(133817) + this.m_MeasureLineId.ToString());
            }

            m_HighEndCorMaxIndex = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                // The statement shape matches the pushed undo entry exactly, differing only in the
                // value, so undoing writes the previous index back.
                cmd.CommandText = StringTable.pao(133805) + m_TableName + StringTable.pao(133797) + m_HighEndCorMaxIndex.ToString() + StringTable.pao(133817) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }

    public override double HighEndFitLength
    {
        get { return m_HighEndFitLength; }
        set
        {
            double diff = value;

            // Double compared through Values.IsEqual, as for the chainages.
            if (Values.IsEqual(diff, m_HighEndFitLength))
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(133836) + m_TableName + StringTable.pao(133828) + m_HighEndFitLength.ToString(m_Db.NumberFormat) + StringTable.pao(133848) + this.m_MeasureLineId.ToString());
            }
            m_HighEndFitLength = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                // Written with m_Db.NumberFormat so the decimal text matches the format 行う uses
                // for the same column.
                cmd.CommandText = StringTable.pao(133836) + m_TableName + StringTable.pao(133828) + m_HighEndFitLength.ToString(m_Db.NumberFormat) + StringTable.pao(133848) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }
    public override LineFitWeighting HighEndWeighting
    {
        get { return m_HighEndWeighting; }
        set
        {
            LineFitWeighting diff = value;

            // Weighting is an enum, compared exactly and stored as its Int32 value.
            if (diff == m_HighEndWeighting)
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(133867) + m_TableName + StringTable.pao(133859) + Convert.ToInt32(m_HighEndWeighting).ToString() + StringTable.pao(133879) + this.m_MeasureLineId.ToString());
            }
            m_HighEndWeighting = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                cmd.CommandText = StringTable.pao(133867) + m_TableName + StringTable.pao(133859) + Convert.ToInt32(m_HighEndWeighting).ToString() + StringTable.pao(133879) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }
    public override int LowEndCorMaxIndex
    {
        get { return m_LowEndCorMaxIndex; }
        set
        {
            int diff = value;

            // Mirrors HighEndCorMaxIndex but uses separate string-table fragments for the low-end
            // column.
            if (diff == m_LowEndCorMaxIndex)
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(134410) + m_TableName + StringTable.pao(134402) + m_LowEndCorMaxIndex.ToString() + StringTable.pao(134422) + this.m_MeasureLineId.ToString());
            }

            m_LowEndCorMaxIndex = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                cmd.CommandText = StringTable.pao(134410) + m_TableName + StringTable.pao(134402) + m_LowEndCorMaxIndex.ToString() + StringTable.pao(134422) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }

    public override double LowEndFitLength
    {
        get { return m_LowEndFitLength; }
        set
        {
            double diff = value;

            // Double compared with Values.IsEqual; the old value goes into the undo text before
            // the field changes.
            if (Values.IsEqual(diff, m_LowEndFitLength))
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(134441) + m_TableName + StringTable.pao(134433) + m_LowEndFitLength.ToString(m_Db.NumberFormat) + StringTable.pao(134453) + this.m_MeasureLineId.ToString());
            }
            m_LowEndFitLength = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                // New low-end fit length, formatted with m_Db.NumberFormat.
                cmd.CommandText = StringTable.pao(134441) + m_TableName + StringTable.pao(134433) + m_LowEndFitLength.ToString(m_Db.NumberFormat) + StringTable.pao(134453) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }
    public override LineFitWeighting LowEndWeighting
    {
        get { return m_LowEndWeighting; }
        set
        {
            LineFitWeighting diff = value;

            // Exact enum comparison; the undo text stores the previous weighting as an integer.
            if (diff == m_LowEndWeighting)
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(134472) + m_TableName + StringTable.pao(134464) + Convert.ToInt32(m_LowEndWeighting).ToString() + StringTable.pao(134484) + this.m_MeasureLineId.ToString());
            }

            m_LowEndWeighting = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                cmd.CommandText = StringTable.pao(134472) + m_TableName + StringTable.pao(134464) + Convert.ToInt32(m_LowEndWeighting).ToString() + StringTable.pao(134484) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }

    public override double LowEndFitLengthFactor
    {
        get { return m_LowEndFitLengthFactor; }
        set
        {
            double diff = value;

            // Tolerance-based check as for the other doubles.
            if (Values.IsEqual(diff, m_LowEndFitLengthFactor))
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(134503) + m_TableName + StringTable.pao(134527) + m_LowEndFitLengthFactor.ToString(m_Db.NumberFormat) + StringTable.pao(134515) + this.m_MeasureLineId.ToString());
            }

            m_LowEndFitLengthFactor = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                // The factor is written as decimal text through m_Db.NumberFormat, like the other
                // doubles.
                cmd.CommandText = StringTable.pao(134503) + m_TableName + StringTable.pao(134527) + m_LowEndFitLengthFactor.ToString(m_Db.NumberFormat) + StringTable.pao(134515) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }
    public override double HighEndFitLengthFactor
    {
        get { return m_HighEndFitLengthFactor; }
        set
        {
            double diff = value;

            // Returns early on an equal factor, so no undo entry or write occurs.
            if (Values.IsEqual(diff, m_HighEndFitLengthFactor))
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(134534) + m_TableName + StringTable.pao(134558) + m_HighEndFitLengthFactor.ToString(m_Db.NumberFormat) + StringTable.pao(134546) + this.m_MeasureLineId.ToString());
            }

            m_HighEndFitLengthFactor = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                cmd.CommandText = StringTable.pao(134534) + m_TableName + StringTable.pao(134558) + m_HighEndFitLengthFactor.ToString(m_Db.NumberFormat) + StringTable.pao(134546) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }

    public override int SortIndex
    {
        get { return m_SortIndex; }
        set
        {
            int diff = value;

            // Exact comparison; SortIndex is tracked for undo and written like the other columns.
            if (diff == m_SortIndex)
            {
                return;
            }
            if( IsTracking
            )
            {
                /*undoを持つ*/
                UndoStack.PushBack(StringTable.pao(134565) + m_TableName + StringTable.pao(134589) + m_SortIndex.ToString() + StringTable.pao(134576) + this.m_MeasureLineId.ToString());
            }

            m_SortIndex = value;

            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                // New sort index, written with the default integer ToString.
                cmd.CommandText = StringTable.pao(134565) + m_TableName + StringTable.pao(134589) + m_SortIndex.ToString() + StringTable.pao(134576) + this.m_MeasureLineId.ToString();
                cmd.ExecuteNonQuery();
            }
            m_Db.DbManager.Close();
        }
    }

    public override IUndoContainer UndoContainer
    {
        get
        {
            // Reading this property has a side effect: the caller takes the current stack with
            // every entry pushed so far.
            DbUndoStack container = UndoStack;
            // The replacement is empty. Example: after two setter changes, a first read returns a
            // stack holding both entries, and a second read returns an empty stack.
            UndoStack = new DbUndoStack(m_Db.DbManager);
            return container;
        }
    }
}
