/*
 * Keeps one row of the TrackMasters SQLite table in step with an in-memory track master object.
 * The parameterised Init overload inserts a new row and reads back its generated Id. The long
 * constructor instead wraps a row whose values were already read. Each property setter skips a
 * value equal to the current one, pushes an UPDATE that restores the old value when undo is on,
 * then writes the new value through context.DbManager. Records, Delete and DeleteRecords reach the
 * child rows in TrackMasterEntry's table that point at this row's Id.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Data.Helper;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Undo.Ado;
using Common = AlneLor.Data.Common;
using TalvoDor = AlneLor.TalvoDor;

/// <summary>
/// 線路測定マスタ操作クラス。
/// 線路測定マスタの操作を行うクラスです。
/// </summary>
internal class PersistentTrackMaster : TrackMaster, IIdentifiable
{
    /// <summary>
    /// コンストラクタです。
    /// </summary>
    /// <param name="a_bUndo">一時保存するかどうか</param>
    /// <param name="a_pcSafetyDb">安全設定。</param>
    public PersistentTrackMaster(bool a_bUndo, DatabaseContext a_pcSafetyDb)
    {
        // The context supplies three things: the DbManager for every command, the number format
        // for numeric SQL literals, and the Factory that loads the reference track.
        context = a_pcSafetyDb;
        undoEnabled = a_bUndo;
        // The undo stack is created only when undo is requested. Every later write checks
        // undoEnabled before using it, so undoStack stays null otherwise.
        if (a_bUndo)
        {
            undoStack = new DbUndoStack(context.DbManager);
        }
        // Leaves the Id, reference track id and option at 0 and the cached reference track null.
        // The object has no row until the parameterised Init inserts one, and every setter builds
        // its WHERE clause from m_nId, which is 0 until then.
        Init();
    }

    /// <summary>
    /// コンストラクタです。
    /// </summary>
    /// <param name="a_nId">ID</param>
    /// <param name="a_szName">名前</param>
    /// <param name="a_szDataSource">データソース</param>
    /// <param name="a_nReferenceTrackId">始終測点ID</param>
    /// <param name="a_dShortVersineLength">正矢弦長(短)</param>
    /// <param name="a_dLongVersineLength">正矢弦長(長)</param>
    /// <param name="a_dShortOverlappingVersineLength">重複正矢弦長さ(短)</param>
    /// <param name="a_dLongOverlappingVersineLength">重複正矢弦長(長)</param>
    /// <param name="a_dVersineOverlappingRadius">重複正矢の半径</param>
    /// <param name="a_dGaugeVariationBase">軌間狂い基準</param>
    /// <param name="a_dRelativeHeightVariationBase">高低狂い基準</param>
    /// <param name="a_dTwistBase">通り狂い基準</param>        
    /// <param name="a_nOption">オプション</param>
    /// <param name="a_bUndo">リドゥの対象とするかどうか</param>
    /// <param name="a_cSafetyDb">安全性DB</param>
    public PersistentTrackMaster(int a_nId, string a_szName,
            string a_szDataSource, int a_nReferenceTrackId,
            double a_dShortVersineLength, double a_dLongVersineLength,
            double a_dShortOverlappingVersineLength, double a_dLongOverlappingVersineLength,
            double a_dVersineOverlappingRadius,
            double a_dGaugeVariationBase, double a_dRelativeHeightVariationBase, double a_dTwistBase,
            int a_nOption, bool a_bUndo, DatabaseContext a_cSafetyDb)
    {
        // Wraps a row that already exists: every value is taken as given and nothing is written to
        // the database here.
        context = a_cSafetyDb;
        undoEnabled = a_bUndo;
        if (a_bUndo)
        {
            undoStack = new DbUndoStack(context.DbManager);
        }
        m_nId = a_nId;
        m_szName = a_szName;

        m_szDataSource = a_szDataSource;
        // Only the id is stored. The ReferenceTrack getter loads the object from this id on its
        // first read.
        m_nReferenceTrackId = a_nReferenceTrackId;
        m_dShortVersineLength = a_dShortVersineLength;
        m_dLongVersineLength = a_dLongVersineLength;
        m_dShortOverlappingVersineLength = a_dShortOverlappingVersineLength;
        m_dLongOverlappingVersineLength = a_dLongOverlappingVersineLength;
        m_dVersineOverlappingRadius = a_dVersineOverlappingRadius;
        m_dGaugeVariationBase = a_dGaugeVariationBase;
        m_dRelativeHeightVariationBase = a_dRelativeHeightVariationBase;
        m_dTwistBase = a_dTwistBase;

        // Stores the option directly, without the undo entry and UPDATE that _ChangeOption would
        // issue.
        _SetOption(a_nOption);
    }

    #region プライベート変数

    // The table and columns DbQualityReportData.TrackMasterList reads, matched to the constructor
    // arguments they are read into.
    private const string c_szTableName = "TrackMasters";
    private const string c_szIdColumn = "Id";
    /// <summary>
    /// The column names do not follow the property names, and these pairings alone fix the mapping.
    /// Changing a constant moves the insert, the updates and the undo entries of that value to
    /// another column together.
    /// </summary>
    private const string c_szNameColumn = "Description";
    private const string c_szDataSourceColumn = "DefectCode";
    private const string c_szReferenceTrackColumn = "Length";
    private const string c_szShortVersineLengthColumn = "Gradient";
    private const string c_szLongVersineLengthColumn = "GradientAlarm";
    private const string c_szShortOverlappingVersineLengthColumn = "VerticalAlarm";
    private const string c_szLongOverlappingVersineLengthColumn = "TwistAlarm";
    private const string c_szVersineOverlappingRadiusColumn = "GradientSlope";
    private const string c_szGaugeVariationBaseColumn = "VerticalSlope";
    private const string c_szRelativeHeightVariationBaseColumn = "TwistSlop";
    private const string c_szTwistBaseColumn = "Speed";
    private const string c_szOptionColumn = "OffSet";

    /// <summary>
    /// Shared with every TrackMasterEntry built by Records, so child rows use the same database
    /// manager.
    /// </summary>
    private DatabaseContext context;
    protected bool undoEnabled;
    /// <summary>
    /// Receives a restoring statement ahead of each write. It is protected, so derived types can
    /// reach it.
    /// </summary>
    protected DbUndoStack undoStack;
    private int m_nId;
    private int m_nOption;
    private string m_szName;
    /// <summary>
    /// Cache of the reference track object. When it is null, m_nReferenceTrackId decides whether
    /// the getter loads one.
    /// </summary>
    private Common.ReferenceTrack m_rcReferenceTrack;
    /// <summary>
    /// 0 means no reference track: the getter does not load anything, and Init stores 0 when the
    /// given object has no Id.
    /// </summary>
    private int m_nReferenceTrackId;
    private string m_szDataSource;
    private double m_dShortVersineLength;
    private double m_dLongVersineLength;
    private double m_dShortOverlappingVersineLength;
    private double m_dLongOverlappingVersineLength;
    private double m_dTwistBase;
    private double m_dRelativeHeightVariationBase;
    private double m_dGaugeVariationBase;
    private double m_dVersineOverlappingRadius;

    #endregion

    #region パブリック関数

    /// <summary>
    /// 初期化処理をします。
    /// </summary>
    private void Init()
    {
        m_nOption = 0;
        m_nId = 0;
        m_nReferenceTrackId = 0;
        m_rcReferenceTrack = null;
    }

    /// <summary>
    /// 初期化処理をします。
    /// </summary>
    /// <param name="a_szName">名前</param>
    /// <param name="a_rcReferenceTrack">始終測点データ</param>
    /// <param name="a_szDataSource">データソース</param>
    /// <param name="a_dShortVersineLength">正矢弦長(短)</param>
    /// <param name="a_dLongVersineLength">正矢弦長(長)</param>
    /// <param name="a_dShortOverlappingVersineLength">重複正矢弦長さ(短)</param>
    /// <param name="a_dLongOverlappingVersineLength">重複正矢弦長(長)</param>
    /// <param name="a_dVersineOverlappingRadius">重複正矢の半径</param>
    /// <param name="a_dRelativeHeightVariationBase">高低狂い基準</param>
    /// <param name="a_dGaugeVariationBase">軌間狂い基準</param>
    /// <param name="a_dTwistBase">通り狂い基準</param>
    public override void Init(string a_szName, string a_szDataSource,
        Common.ReferenceTrack a_rcReferenceTrack,
        double a_dShortVersineLength, double a_dLongVersineLength,
        double a_dShortOverlappingVersineLength, double a_dLongOverlappingVersineLength,
        double a_dVersineOverlappingRadius,
        double a_dRelativeHeightVariationBase, double a_dGaugeVariationBase, double a_dTwistBase)
    {
        // The name passes through DataChecker.CreateValidName before it is stored and inserted, so
        // the row may hold a different string than the argument.
        m_szName = DataChecker.CreateValidName(a_szName);
        m_szDataSource = a_szDataSource;
        m_rcReferenceTrack = a_rcReferenceTrack;
        m_dShortVersineLength = a_dShortVersineLength;
        m_dLongVersineLength = a_dLongVersineLength;
        m_dShortOverlappingVersineLength = a_dShortOverlappingVersineLength;
        m_dLongOverlappingVersineLength = a_dLongOverlappingVersineLength;
        m_dVersineOverlappingRadius = a_dVersineOverlappingRadius;
        m_dGaugeVariationBase = a_dGaugeVariationBase;
        m_dRelativeHeightVariationBase = a_dRelativeHeightVariationBase;
        m_dTwistBase = a_dTwistBase;
        // CreateOption returns 0, so a new row starts with option 0.
        m_nOption = CreateOption();
        m_nReferenceTrackId = 0;
        // The id comes from the object only when it implements IIdentifiable. Otherwise 0 is
        // inserted, while the object itself still stays in the cache and is returned by the
        // getter.
        IIdentifiable cReferenceTrack = m_rcReferenceTrack as IIdentifiable;
        if (null != cReferenceTrack)
        {
            m_nReferenceTrackId = cReferenceTrack.Id;
        }

        DbCommand cc = context.DbManager.Open(true);
        try
        {
            // Numeric values are written into the SQL text, formatted with context.NumberFormat,
            // and must follow the same order as the column list. The two strings are bound as
            // parameters instead. For example, a ShortVersineLength of 10 lands in the Gradient
            // column as the fourth value.
            cc.CommandText = "INSERT INTO main." + c_szTableName
                + "(" + c_szNameColumn
                + "," + c_szDataSourceColumn
                + "," + c_szReferenceTrackColumn
                + "," + c_szShortVersineLengthColumn
                + "," + c_szLongVersineLengthColumn
                + "," + c_szShortOverlappingVersineLengthColumn
                + "," + c_szLongOverlappingVersineLengthColumn
                + "," + c_szVersineOverlappingRadiusColumn
                + "," + c_szGaugeVariationBaseColumn
                + "," + c_szRelativeHeightVariationBaseColumn
                + "," + c_szTwistBaseColumn
                + "," + c_szOptionColumn
                + ") VALUES("
                + "@" + c_szNameColumn
                + ",@" + c_szDataSourceColumn
                + "," + m_nReferenceTrackId.ToString()
                + "," + m_dShortVersineLength.ToString(context.NumberFormat)
                + "," + m_dLongVersineLength.ToString(context.NumberFormat)
                + "," + m_dShortOverlappingVersineLength.ToString(context.NumberFormat)
                + "," + m_dLongOverlappingVersineLength.ToString(context.NumberFormat)
                + "," + m_dVersineOverlappingRadius.ToString(context.NumberFormat)
                + "," + m_dGaugeVariationBase.ToString(context.NumberFormat)
                + "," + m_dRelativeHeightVariationBase.ToString(context.NumberFormat)
                + "," + m_dTwistBase.ToString(context.NumberFormat)
                + "," + m_nOption.ToString()
                + ")"
                ;

            cc.Parameters.Add(new SQLiteParameter("@" + c_szNameColumn, m_szName));
            cc.Parameters.Add(new SQLiteParameter("@" + c_szDataSourceColumn, m_szDataSource));
            cc.ExecuteNonQuery();

            // last_insert_rowid() returns the rowid of the latest insert on this connection, so
            // this query runs on the same command straight after the INSERT. The Id read back
            // becomes the key for every later UPDATE and DELETE of this object.
            cc.CommandText = "SELECT "
                + c_szIdColumn
                + " from main." + c_szTableName + " WHERE ROWID = last_insert_rowid()";
            m_nId = Convert.ToInt32(cc.ExecuteScalar());
        }
        finally
        {
            if (cc is IDisposable) (cc as IDisposable).Dispose();
        }

        // Every database write in this class follows the same order: Open(true), execute, dispose
        // the command, then Close on DbManager.
        context.DbManager.Close();
    }

    #region 始終測点

    /// <summary>
    /// 始終測点です。
    /// </summary>
    public override Common.ReferenceTrack ReferenceTrack
    {
        get
        {
            // Lazy load: the object is fetched once through context.Factory and then cached. With
            // an id of 0 the getter returns null.
            if (null == m_rcReferenceTrack)
            {
                if (0 != m_nReferenceTrackId)
                {
                    m_rcReferenceTrack = context.Factory.GetReferenceTrack(m_nReferenceTrackId);
                }
            }
            return m_rcReferenceTrack;
        }
        set
        {
            // A null value, or one that is not IIdentifiable, is ignored without error. So is a
            // track whose Id equals the current one, which means no undo entry and no write.
            IIdentifiable cValue = value as IIdentifiable;
            if (null == cValue)
            {
                return;
            }
            if (cValue.Id == m_nReferenceTrackId)
            {
                return;
            }

            // The undo entry is built before the fields change because it embeds the old id.
            // Pushing it after the assignment would record the new id, and undo would restore
            // nothing.
            if (undoEnabled)
            {
                undoStack.PushBack("UPDATE main." + c_szTableName + " SET "
                    + c_szReferenceTrackColumn + "=" + m_nReferenceTrackId.ToString()
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString());
            }

            // The given object replaces the cache, so later reads return it without a factory
            // lookup.
            m_rcReferenceTrack = value;
            m_nReferenceTrackId = cValue.Id;

            DbCommand cc = context.DbManager.Open(true);
            try
            {
                cc.CommandText = "UPDATE main." + c_szTableName + " SET "
                + c_szReferenceTrackColumn + "=" + m_nReferenceTrackId.ToString()
                + " WHERE " + c_szIdColumn + "=" + m_nId.ToString();
                cc.ExecuteNonQuery();
            }
            finally
            {
                if (cc is IDisposable) (cc as IDisposable).Dispose();
            }
            context.DbManager.Close();
        }
    }

    #endregion

    /// <summary>
    /// データソースです。
    /// </summary>
    public override string DataSource
    {
        get { return m_szDataSource; }
        set
        {
            // Plain string equality. A null value differs from a non-null current value and is
            // written.
            if (value == m_szDataSource) return;

            if (undoEnabled)
            {
                // The old text is bound as a parameter of the undo statement, like the write
                // below, rather than being placed in the SQL text.
                undoStack.PushBack(
                    "UPDATE main." + c_szTableName + " SET "
                    + c_szDataSourceColumn + "=@" + c_szDataSourceColumn
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString(),
                    new SQLiteParameter("@" + c_szDataSourceColumn, m_szDataSource));
            }
            m_szDataSource = value;

            DbCommand cc = context.DbManager.Open(true);
            try
            {
                cc.CommandText =
                    "UPDATE main." + c_szTableName + " SET "
                    + c_szDataSourceColumn + "=@" + c_szDataSourceColumn
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString();
                cc.Parameters.Add(new SQLiteParameter("@" + c_szDataSourceColumn, m_szDataSource));
                cc.ExecuteNonQuery();
            }
            finally
            {
                if (cc is IDisposable) (cc as IDisposable).Dispose();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// 正矢弦長(短)。
    /// </summary>
    public override double ShortVersineLength
    {
        get { return m_dShortVersineLength; }
        set
        {
            // Compares with IsEqual instead of ==, and a value it treats as equal causes no undo
            // entry and no write. The other double properties below follow this same compare, push
            // undo, assign, UPDATE sequence, each on its own column.
            if (TalvoDor.Constants.Values.IsEqual(value, m_dShortVersineLength)) return;
            if (undoEnabled)
            {
                undoStack.PushBack("UPDATE main." + c_szTableName + " SET "
                    + c_szShortVersineLengthColumn + "=" + m_dShortVersineLength.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString());
            }
            m_dShortVersineLength = value;

            DbCommand cc = context.DbManager.Open(true);
            try
            {
                // With value 10.5 and Id 7, this builds UPDATE main.TrackMasters SET Gradient=10.5
                // WHERE Id=7, provided context.NumberFormat writes a point as the decimal
                // separator.
                cc.CommandText = "UPDATE main." + c_szTableName + " SET "
                    + c_szShortVersineLengthColumn + "=" + m_dShortVersineLength.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString();
                cc.ExecuteNonQuery();
            }
            finally
            {
                if (cc is IDisposable) (cc as IDisposable).Dispose();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// 正矢弦長(長)。
    /// </summary>
    public override double LongVersineLength
    {
        get { return m_dLongVersineLength; }
        set
        {
            if (TalvoDor.Constants.Values.IsEqual(value, m_dLongVersineLength)) return;
            if (undoEnabled)
            {
                // The old long versine length is embedded in the undo statement before the field
                // is overwritten on the next line; the write goes to the GradientAlarm column.
                undoStack.PushBack("UPDATE main." + c_szTableName + " SET "
                    + c_szLongVersineLengthColumn + "=" + m_dLongVersineLength.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString());
            }
            m_dLongVersineLength = value;

            DbCommand cc = context.DbManager.Open(true);
            try
            {
                cc.CommandText = "UPDATE main." + c_szTableName + " SET "
                    + c_szLongVersineLengthColumn + "=" + m_dLongVersineLength.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString();
                cc.ExecuteNonQuery();
            }
            finally
            {
                if (cc is IDisposable) (cc as IDisposable).Dispose();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// 重複正矢の弦長（短）。
    /// </summary>
    public override double ShortOverlappingVersineLength
    {
        get { return m_dShortOverlappingVersineLength; }
        set
        {
            if (TalvoDor.Constants.Values.IsEqual(value, m_dShortOverlappingVersineLength)) return;
            if (undoEnabled)
            {
                // Same pattern on the VerticalAlarm column; the undo text holds the value from
                // before the assignment.
                undoStack.PushBack(
                    "UPDATE main." + c_szTableName + " SET "
                    + c_szShortOverlappingVersineLengthColumn + "=" + m_dShortOverlappingVersineLength.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString());
            }
            m_dShortOverlappingVersineLength = value;

            DbCommand cc = context.DbManager.Open(true);
            try
            {
                cc.CommandText =
                    "UPDATE main." + c_szTableName + " SET "
                    + c_szShortOverlappingVersineLengthColumn + "=" + m_dShortOverlappingVersineLength.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString();
                cc.ExecuteNonQuery();
            }
            finally
            {
                if (cc is IDisposable) (cc as IDisposable).Dispose();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// 重複正矢の弦長（長）。
    /// </summary>
    public override double LongOverlappingVersineLength
    {
        get { return m_dLongOverlappingVersineLength; }
        set
        {
            if (TalvoDor.Constants.Values.IsEqual(value, m_dLongOverlappingVersineLength)) return;
            if (undoEnabled)
            {
                // Same pattern on the TwistAlarm column.
                undoStack.PushBack("UPDATE main." + c_szTableName + " SET "
                    + c_szLongOverlappingVersineLengthColumn + "=" + m_dLongOverlappingVersineLength.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString());
            }
            m_dLongOverlappingVersineLength = value;

            DbCommand cc = context.DbManager.Open(true);
            try
            {
                cc.CommandText = "UPDATE main." + c_szTableName + " SET "
                    + c_szLongOverlappingVersineLengthColumn + "=" + m_dLongOverlappingVersineLength.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString();
                cc.ExecuteNonQuery();
            }
            finally
            {
                if (cc is IDisposable) (cc as IDisposable).Dispose();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// 重複正矢の半径。
    /// </summary>
    public override double VersineOverlappingRadius
    {
        get { return m_dVersineOverlappingRadius; }
        set
        {
            if (TalvoDor.Constants.Values.IsEqual(value, m_dVersineOverlappingRadius)) return;
            if (undoEnabled)
            {
                // Same pattern on the GradientSlope column.
                undoStack.PushBack("UPDATE main." + c_szTableName + " SET "
                    + c_szVersineOverlappingRadiusColumn + "=" + m_dVersineOverlappingRadius.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString());
            }
            m_dVersineOverlappingRadius = value;

            DbCommand cc = context.DbManager.Open(true);
            try
            {
                cc.CommandText = "UPDATE main." + c_szTableName + " SET "
                    + c_szVersineOverlappingRadiusColumn + "=" + m_dVersineOverlappingRadius.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString();
                cc.ExecuteNonQuery();
            }
            finally
            {
                if (cc is IDisposable) (cc as IDisposable).Dispose();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// 高低狂い基準。
    /// </summary>
    public override double RelativeHeightVariationBase
    {
        get { return m_dRelativeHeightVariationBase; }
        set
        {
            if (TalvoDor.Constants.Values.IsEqual(value, m_dRelativeHeightVariationBase)) return;
            if (undoEnabled)
            {
                // Same pattern on the TwistSlop column. The height base is stored here, although
                // the constructor and Init list it in a different argument position from the gauge
                // base.
                undoStack.PushBack("UPDATE main." + c_szTableName + " SET "
                    + c_szRelativeHeightVariationBaseColumn + "=" + m_dRelativeHeightVariationBase.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString());
            }
            m_dRelativeHeightVariationBase = value;

            DbCommand cc = context.DbManager.Open(true);
            try
            {
                cc.CommandText = "UPDATE main." + c_szTableName + " SET "
                    + c_szRelativeHeightVariationBaseColumn + "=" + m_dRelativeHeightVariationBase.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString();
                cc.ExecuteNonQuery();
            }
            finally
            {
                if (cc is IDisposable) (cc as IDisposable).Dispose();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// 軌間狂い基準。
    /// </summary>
    public override double GaugeVariationBase
    {
        get { return m_dGaugeVariationBase; }
        set
        {
            if (TalvoDor.Constants.Values.IsEqual(value, m_dGaugeVariationBase)) return;
            if (undoEnabled)
            {
                // Same pattern on the VerticalSlope column.
                undoStack.PushBack("UPDATE main." + c_szTableName + " SET "
                    + c_szGaugeVariationBaseColumn + "=" + m_dGaugeVariationBase.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString());
            }
            m_dGaugeVariationBase = value;

            DbCommand cc = context.DbManager.Open(true);
            try
            {
                cc.CommandText = "UPDATE main." + c_szTableName + " SET "
                    + c_szGaugeVariationBaseColumn + "=" + m_dGaugeVariationBase.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString();
                cc.ExecuteNonQuery();
            }
            finally
            {
                if (cc is IDisposable) (cc as IDisposable).Dispose();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// 通り狂い基準。
    /// </summary>
    public override double TwistBase
    {
        get { return m_dTwistBase; }
        set
        {
            if (TalvoDor.Constants.Values.IsEqual(value, m_dTwistBase)) return;
            if (undoEnabled)
            {
                // Same pattern on the Speed column.
                undoStack.PushBack("UPDATE main." + c_szTableName + " SET "
                    + c_szTwistBaseColumn + "=" + m_dTwistBase.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString());
            }
            m_dTwistBase = value;

            DbCommand cc = context.DbManager.Open(true);
            try
            {
                cc.CommandText = "UPDATE main." + c_szTableName + " SET "
                    + c_szTwistBaseColumn + "=" + m_dTwistBase.ToString(context.NumberFormat)
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString();
                cc.ExecuteNonQuery();
            }
            finally
            {
                if (cc is IDisposable) (cc as IDisposable).Dispose();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// 測定名。
    /// </summary>
    public override string Name
    {
        get { return m_szName; }
        set
        {
            // The check compares the raw value with the stored, already cleaned name. If
            // CreateValidName alters a value, setting that same value again still passes the check
            // and causes another write and undo entry.
            if (value == m_szName) return;

            if (undoEnabled)
            {
                // The undo entry binds the old cleaned name, which is the text the row currently
                // holds.
                undoStack.PushBack(
                    "UPDATE main." + c_szTableName + " SET "
                    + c_szNameColumn + "=@" + c_szNameColumn
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString(),
                    new SQLiteParameter("@" + c_szNameColumn, m_szName));
            }
            m_szName = DataChecker.CreateValidName(value);

            DbCommand cc = context.DbManager.Open(true);
            try
            {
                cc.CommandText =
                    "UPDATE main." + c_szTableName + " SET "
                    + c_szNameColumn + "=@" + c_szNameColumn
                    + " WHERE " + c_szIdColumn + "=" + m_nId.ToString();
                cc.Parameters.Add(new SQLiteParameter("@" + c_szNameColumn, m_szName));
                cc.ExecuteNonQuery();
            }
            finally
            {
                if (cc is IDisposable) (cc as IDisposable).Dispose();
            }
            context.DbManager.Close();
        }
    }

    #region Recordリスト

    /// <summary>
    /// 診断結果群。
    /// </summary>
    public override List<TrackMasterRecord> Records
    {
        get
        {
            // Each read runs a fresh query and builds a new list, so nothing is cached between
            // calls.
            List<TrackMasterRecord> lc = new List<TrackMasterRecord>();
            using (DbCommand cc = context.DbManager.Open(true))
            {
                try
                {
                    // Child rows are matched by this object's Id and sorted by their own Id in
                    // ascending order.
                    cc.CommandText = "SELECT "
                        + TrackMasterEntry.GetColumnNames()
                        + " FROM " + TrackMasterEntry.c_szTableName
                        + " WHERE " + TrackMasterEntry.c_szTrackMasterColumn + "=" + m_nId.ToString()
                        + " ORDER BY " + TrackMasterEntry.c_szIdColumn + " ASC";
                    using (DbDataReader rdr = cc.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            // Each child receives the same context and undo flag as this object.
                            lc.Add((TrackMasterRecord)TrackMasterEntry.FromDataReader(rdr, context, undoEnabled));
                        }
                    }
                }
                catch (Exception)
                {
                    // On failure, RollBack is set and the connection is closed here before the
                    // exception is rethrown. The Close below is then skipped, because the
                    // exception leaves the getter.
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            }
            // Reached only on success, after the using block has disposed the command.
            context.DbManager.Close();
            return lc;
        }
    }

    #endregion

    #region インスタンス操作

    /// <summary>
    /// テーブル上からこのインスタンスを削除します。
    /// </summary>
    public override void Delete()
    {
        DbCommand cc = context.DbManager.Open(true);
        try
        {
            // Child rows are deleted first and the master row second, so no child row is left
            // pointing at a removed Id. Both WHERE clauses end with SpecialRow.c_szSelectExpect.
            // No undo entry is pushed here, whatever undoEnabled holds.
            cc.CommandText = "DELETE FROM main."
            + TrackMasterEntry.c_szTableName + " WHERE "
            + TrackMasterEntry.c_szTrackMasterColumn + "=" + m_nId.ToString() + SpecialRow.c_szSelectExpect;
            cc.ExecuteNonQuery();

            cc.CommandText = "DELETE FROM main." + c_szTableName
                + " WHERE " + c_szIdColumn + "=" + m_nId.ToString() + SpecialRow.c_szSelectExpect;
            cc.ExecuteNonQuery();
        }
        finally
        {
            if (cc is IDisposable) (cc as IDisposable).Dispose();
        }
        context.DbManager.Close();
        // Resetting the id detaches the object: later setters, Records and DeleteRecords use Id 0.
        m_nId = 0;
    }

    /// <summary>
    /// 結果を全削除します。
    /// </summary>
    public override void DeleteRecords()
    {
        using (DbCommand cc = context.DbManager.Open(true))
        {
            // Uses the Id property, which returns m_nId. Only child rows are removed; the master
            // row and its field values stay.
            cc.CommandText = "DELETE FROM main."
                + TrackMasterEntry.c_szTableName + " WHERE "
                + TrackMasterEntry.c_szTrackMasterColumn + "=" + Id.ToString() + SpecialRow.c_szSelectExpect;
            cc.ExecuteNonQuery();
        }
        context.DbManager.Close();
    }

    #endregion

    #endregion

    #region プライベート関数

    /// <summary>
    /// 複合オプションを設定する。
    /// </summary>
    /// <param name="a_nOption">オプション</param>
    private void _SetOption(int a_nOption)
    {
        // Stores the value without touching the database or the undo stack.
        m_nOption = a_nOption;
    }

    /// <summary>
    /// プロパティである複合オプションを作成する。
    /// </summary>
    private int CreateOption()
    {
        // Returns 0 whatever the property values are.
        return 0;
    }

    /// <summary>
    /// 複合オプションを変更する。
    /// </summary>
    private void _ChangeOption(int a_nOption)
    {
        // Same sequence as the property setters, applied to the OffSet column: skip an equal
        // value, push an entry with the old option, assign, then UPDATE.
        if (a_nOption == m_nOption) return;
        if (undoEnabled)
        {
            undoStack.PushBack("UPDATE main." + c_szTableName + " SET "
                + c_szOptionColumn + "=" + m_nOption.ToString()
                + " WHERE " + c_szIdColumn + "=" + m_nId.ToString());
        }

        m_nOption = a_nOption;

        DbCommand cc = context.DbManager.Open(true);
        try
        {
            cc.CommandText = "UPDATE main." + c_szTableName + " SET "
                + c_szOptionColumn + "=" + m_nOption.ToString()
                + " WHERE " + c_szIdColumn + "=" + m_nId.ToString();
            cc.ExecuteNonQuery();
        }
        finally
        {
            if (cc is IDisposable) (cc as IDisposable).Dispose();
        }
        context.DbManager.Close();
    }

    /// <summary>
    /// 指定したbitフラグになっているか。
    /// </summary>
    private bool IsOption(int a_nOption, int a_nBit)
    {
        // Example: a_nOption 5 (binary 101) with a_nBit 2 gives mask 4, and 5 & 4 = 4, so the
        // result is true. With a_nBit 1 the mask is 2 and 5 & 2 = 0, so the result is false.
        return (a_nOption & (1 << a_nBit)) != 0;
    }

    /// <summary>
    /// 指定したbitをセットする。
    /// </summary>
    private void SetOption(ref int a_nTarget, bool a_bSet, int a_nBit)
    {
        // Changes only the caller's variable through ref and persists nothing. Example: target 5
        // with bit 1 set becomes 5 | 2 = 7; target 5 with bit 0 cleared becomes 5 & ~1 = 4.
        if (a_bSet)
        {
            a_nTarget = a_nTarget | (1 << a_nBit);
        }
        else
        {
            a_nTarget = a_nTarget & ~(1 << a_nBit);
        }
    }

    #endregion

    #region プロパティ

    /// <summary>
    /// ID。
    /// </summary>
    public int Id
    {
        // Set by the loading constructor or by the INSERT in Init, and reset to 0 by Delete. There
        // is no setter, so nothing outside the class can change it.
        get { return m_nId; }
    }

    #endregion
}
