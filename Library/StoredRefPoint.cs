/*
 * Keeps reference points and point lists in step with their rows in the SQLite tables tblPoint and
 * tblPointList. Each insert, update and delete opens a command from the context's DbManager, runs
 * its statements at once and closes it again, so changes reach the database immediately. With undo
 * enabled, a point pushes an inverse SQL statement onto its DbUndoStack before each write, built
 * from the field value about to be replaced. Lists cache no points: Elements, GetElement,
 * ContainsName and the counts query tblPoint by ListId on every call and build fresh
 * StoredRefPoint objects through FromReader, whose column order ColumnList fixes.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Collections.Generic;

using AlneLor.Data.Common;
using AlneLor.Data.Undo.Ado;

using osUndo = AlneLor.Undo;
using osMath = AlneLor.TalvoDor;
using osHelper = AlneLor.Data.Helper.DataChecker;


/// <summary>
/// A reference point backed by one tblPoint row, addressed by RecordId in every UPDATE and DELETE
/// it issues.
/// </summary>
internal class StoredRefPoint : RefPoint
{
    /// <summary>
    /// Row id of this point; 0 until an insert succeeds and again after Delete, which is what HasId
    /// tests.
    /// </summary>
    protected int RecordId;
    /// <summary>
    /// Value written to the ListId column; stays 0 when the point was not inserted through a
    /// StoredRefPointList.
    /// </summary>
    protected int ParentId;
    protected int Number;
    protected string TableName;
    private DatabaseContext Database;
    /// <summary>
    /// Stored form of ActiveState: UpdateActiveValue writes 0 for active and 1 for inactive, while
    /// SetActiveValue keeps whatever integer the row held.
    /// </summary>
    private int ActiveValue;
    private bool ActiveState;
    protected string PointName;
    protected double EastCoord;
    protected double NorthCoord;
    protected double ElevationValue;
    protected bool UndoEnabled;
    /// <summary>
    /// Stays null when undo is disabled, so every push is guarded by UndoEnabled and UndoContainer
    /// then returns null.
    /// </summary>
    protected DbUndoStack UndoStack;
    public StoredRefPoint ( bool _Undo , DatabaseContext _CompDB )                           // Constructor for a new point
    {
        Database     =   _CompDB ;
        // Reset must run first because it sets TableName, which every SQL string in this class
        // concatenates.
        Reset () ;
        UndoEnabled     =       _Undo ;

        if ( UndoEnabled )
        {
            UndoStack     =   new DbUndoStack ( Database . DbManager ) ;
        }
    }

    /// <summary>
    /// Chains to the basic constructor, so Reset and the undo stack come first and the row values
    /// then overwrite the defaults; the values are taken as read, without the CreateValid* passes
    /// that inserts and setters apply.
    /// </summary>
    public StoredRefPoint(int _Id, int _ListId, int _PointNumber, string _Name, string _Code, string _Code2, double _Chainage,                    // Constructor for an existing point
                            double _East, double _North, double _Elevation, int _Active, bool _Undo, DatabaseContext _CompDB) : this(_Undo, _CompDB)
    {
        RecordId     =   _Id ;
        ParentId     =   _ListId ;
        Number     =   _PointNumber ;
        PointName     =   _Name ;
        m_Code  =   _Code ;
        m_Code2 =   _Code2 ;
        m_Chainage  =   _Chainage ;
        EastCoord     =   _East ;
        NorthCoord     =   _North ;
        ElevationValue     =   _Elevation ;
        // Derives ActiveState from the stored integer: 0 becomes active, any other value inactive.
        SetActiveValue ( _Active ) ;
    }

    public override void Init(RefPointList _PointList, string _Name, string _Code, string _Code2, double _Chainage, double _East,
                                        double _North, double _Elevation, bool _Active)
    {
        // New points are always inserted with point number 0.
        InsertPoint ( _PointList, 0, _Name, _Code, _Code2, _Chainage, _East, _North, _Elevation, _Active) ;
    }

    /// <summary>
    /// Validates name and codes, inserts one row, then reads back the new row id; on success it
    /// records an undo statement that deletes that row.
    /// </summary>
    private void InsertPoint(RefPointList _PointList, int _PointNumber, string _Name, string _Code, string _Code2, double _Chainage, double _East,
                                        double _North, double _Elevation, bool _Active)
    {
        ParentId     =   0 ;
        ActiveState  =   _Active ;
        // ActiveValue must be refreshed before the INSERT text is built, since the statement
        // embeds it; active true gives 0, false gives 1.
        UpdateActiveValue () ;

        if ( _PointList is StoredRefPointList _List )
        {
            ParentId     =   _List . Id ;
        }

        DbCommand _Command  =   Database . DbManager . Open ( true ) ;

        try
        {
            Number         =   _PointNumber ;
            // Name and codes are assigned before the insert, so they hold the validated strings
            // even if no row is written.
            PointName          =   osHelper . CreateValidPointName ( _Name ) ;
            m_Code      =   osHelper . CreateValidCode ( _Code ) ;
            m_Code2     =   osHelper . CreateValidCode ( _Code2 ) ;

            // Numbers are embedded as text formatted with the context's NumberFormat, while the
            // three strings go in as parameters.
            _Command . CommandText  =   "INSERT INTO " + TableName + " ( ListId , PointNumber , Name , Code , Code2 , Chainage , East , North , Reduce , Active ) VALUES ( "
                                                    + ParentId . ToString () + " , " + Number . ToString () + " , @Name , @Code , @Code2 , " + _Chainage . ToString ( Database . NumberFormat ) + " , "
                                                        + _East . ToString ( Database . NumberFormat ) + " , " + _North . ToString ( Database . NumberFormat ) + " , "
                                                            + _Elevation . ToString ( Database . NumberFormat ) + " , " + ActiveValue . ToString () + " )" ;

            _Command . Parameters . Add ( new SQLiteParameter ( "Name" , PointName ) ) ;
            _Command . Parameters . Add ( new SQLiteParameter ( "Code" , m_Code ) ) ;
            _Command . Parameters . Add ( new SQLiteParameter ( "Code2" , m_Code2 ) ) ;

            // ExecuteNonQuery returns the affected row count; with 0 no id is read and the
            // coordinate fields keep their previous values.
            if ( _Command . ExecuteNonQuery () != 0 )
            {
                // last_insert_rowid() is per connection in SQLite; the FROM clause with LIMIT 1
                // just yields one row, which exists because a row was inserted.
                _Command . CommandText  =   "SELECT last_insert_rowid () FROM " + TableName + " LIMIT 1" ;
                RecordId                     =   Convert . ToInt32 ( _Command . ExecuteScalar () ) ;

                if ( UndoEnabled )
                {
                    // The undo entry for an insert is the DELETE of the same Id, so undoing
                    // removes the new row.
                    UndoStack . PushBack ( "Delete From " + TableName + " Where Id = " + RecordId . ToString () ) ;
                }

                // Coordinates are stored in the fields only after the row exists.
                m_Chainage  =   _Chainage ;
                EastCoord         =   _East ;
                NorthCoord         =   _North ;
                ElevationValue         =   _Elevation ;
            }
        }
        finally
        {
            _Command . Dispose () ;
        }

        Database . DbManager . Close () ;
    }

    /// <summary>
    /// Returns ids, number and active state to their defaults and sets the table name; names, codes
    /// and coordinates are not cleared.
    /// </summary>
    private void Reset ()            // Basic constructor
    {
        RecordId         =   0 ;
        ParentId         =   0 ;
        Number         =   0 ;
        ActiveValue         =   0 ;


        ActiveState         =   true ;
        TableName         =   "tblPoint";
    }

    public override double Chainage
    {
        get
        {
            return m_Chainage ;
        }
        set
        {
            // Only a changed value costs a database write; the comparison goes through IsEqual
            // rather than == on the doubles.
            if ( !( osMath . Constants . Values . IsEqual ( value , m_Chainage ) ) )
            {
                if ( UndoEnabled )
                {
                    // Pushed before the field changes, so the undo statement carries the old
                    // chainage; swapping these two steps would make undo rewrite the new value.
                    UndoStack . PushBack ( "UPDATE " + TableName + " SET Chainage = " + m_Chainage . ToString ( Database . NumberFormat ) + " WHERE Id = " + RecordId . ToString () ) ;
                }

                m_Chainage      =   value ;

                DbCommand _Command  =   Database . DbManager . Open ( true ) ;

                try
                {
                    _Command . CommandText  =   "UPDATE " + TableName + " SET Chainage = " + m_Chainage . ToString ( Database . NumberFormat ) + " WHERE Id = " + RecordId . ToString () ;
                    _Command . ExecuteNonQuery () ;
                }
                finally
                {
                    _Command . Dispose () ;
                }

                Database . DbManager . Close () ;
            }
        }
    }

    public override string Name
    {
        get
        {
            return PointName ;
        }
        set
        {
            // Compares the raw incoming name with the stored validated one, then validates before
            // writing.
            if ( value != PointName )
            {
                if ( UndoEnabled )
                {
                    // The undo statement is parameterised with the old name, so the name text is
                    // never spliced into the SQL.
                    UndoStack . PushBack ( "UPDATE " + TableName + " SET Name = @Name Where Id = " + RecordId . ToString () , new SQLiteParameter ( "Name" , PointName ) ) ;
                }

                PointName             =   osHelper . CreateValidPointName ( value ) ;
                DbCommand _Command  =   Database . DbManager . Open ( true ) ;

                try
                {
                    _Command . CommandText  =   "UPDATE " + TableName + " SET Name = @Name Where Id = " + RecordId . ToString () ;
                    _Command . Parameters . Add ( new SQLiteParameter ( "Name" , PointName ) ) ;
                    _Command . ExecuteNonQuery () ;
                }
                finally
                {
                    _Command . Dispose () ;
                }

                Database . DbManager . Close () ;
            }
        }
    }

    public override string Code
    {
        get
        {
            return m_Code ;
        }
        set
        {
            if ( value != m_Code )
            {
                if ( UndoEnabled )
                {
                    // Same pattern as Name: undo captures the old code as a parameter before the
                    // field is replaced by the validated new code.
                    UndoStack . PushBack ( "UPDATE " + TableName + " SET Code = @Code Where Id = " + RecordId . ToString () , new SQLiteParameter ( "Code" , m_Code ) ) ;
                }

                m_Code = osHelper . CreateValidCode ( value ) ;

                DbCommand _Command = Database . DbManager . Open ( true ) ;

                try
                {
                    _Command . CommandText = "UPDATE " + TableName + " SET Code = @Code Where Id = " + RecordId . ToString () ;
                    _Command . Parameters . Add ( new SQLiteParameter ( "Code" , m_Code ) ) ;
                    _Command . ExecuteNonQuery () ;
                }
                finally
                {
                    _Command . Dispose () ;
                }

                Database . DbManager . Close () ;
            }
        }
    }
    
    public override string Code2
    {
        get
        {
           return m_Code2 ;
        }
        set
        {
            if ( value != m_Code2 )
            {
                if ( UndoEnabled )
                {
                    // Mirrors Code for the second code column.
                    UndoStack . PushBack ( "UPDATE " + TableName + " SET Code2 = @Code2 Where Id = " + RecordId . ToString () , new SQLiteParameter ( "Code2" , m_Code2 ) ) ;
                }

                m_Code2 = osHelper . CreateValidCode ( value ) ;

                DbCommand _Command = Database . DbManager . Open ( true ) ;

                try
                {
                    _Command . CommandText = "UPDATE " + TableName + " SET Code2 = @Code2 Where Id = " + RecordId . ToString () ;
                    _Command . Parameters . Add ( new SQLiteParameter ( "Code2" , m_Code2 ) ) ;
                    _Command . ExecuteNonQuery () ;
                }
                finally
                {
                    _Command . Dispose () ;
                }

                Database . DbManager . Close () ;
            }
        }
    }

    public override double East
    {
        get
        {
            return EastCoord ;
        }
        set
        {
            // East, North and Elevation follow the Chainage pattern: compare with IsEqual, push
            // the old value as an undo UPDATE, then store and write the new one.
            if ( !( osMath . Constants . Values . IsEqual ( value , EastCoord ) ) )
            {
                if ( UndoEnabled )
                {
                    UndoStack . PushBack ( "UPDATE " + TableName + " SET East = " + EastCoord . ToString ( Database . NumberFormat ) + " WHERE Id = " + RecordId . ToString () ) ;
                }

                EastCoord                 =   value ;
                DbCommand _Command  =   Database . DbManager . Open ( true ) ;

                try
                {
                    _Command . CommandText  =   "UPDATE " + TableName + " SET East = " + EastCoord . ToString ( Database . NumberFormat ) + " WHERE Id = " + RecordId . ToString () ;
                    _Command . ExecuteNonQuery () ;
                }
                finally
                {
                    _Command . Dispose  () ;
                }

                Database . DbManager . Close () ;
            }
        }
    }

    public override double North
    {
        get
        {
            return NorthCoord ;
        }
        set
        {
            if ( !( osMath . Constants . Values . IsEqual ( value , NorthCoord ) ) )
            {
                if ( UndoEnabled )
                {
                    UndoStack . PushBack ( "UPDATE " + TableName + " SET North = " + NorthCoord . ToString ( Database . NumberFormat ) + " WHERE Id = " + RecordId . ToString () ) ;
                }

                NorthCoord                 =   value;

                DbCommand _Command  =   Database . DbManager . Open ( true ) ;

                try
                {
                    _Command . CommandText  =   "UPDATE " + TableName + " SET North = " + NorthCoord . ToString ( Database . NumberFormat ) + " WHERE Id = " + RecordId . ToString () ;
                    _Command . ExecuteNonQuery () ;
                }
                finally
                {
                    _Command . Dispose () ;
                }

                Database . DbManager . Close () ;
            }
        }
    }

    public override double Elevation
    {
        get
        {
            return ElevationValue ;
        }
        set
        {
            if ( !( osMath . Constants . Values . IsEqual ( value , ElevationValue ) ) )
            {
                if ( UndoEnabled )
                {
                    // Elevation is kept in the Reduce column.
                    UndoStack . PushBack ( "UPDATE " + TableName + " SET Reduce = " + ElevationValue . ToString ( Database . NumberFormat ) + " WHERE Id = " + RecordId . ToString ()) ;
                }

                ElevationValue                 =   value;

                DbCommand _Command  =   Database . DbManager . Open ( true ) ;
                try
                {
                    _Command . CommandText  =   "UPDATE " + TableName + " SET Reduce = "
                                                                + ElevationValue . ToString ( Database . NumberFormat ) + " WHERE Id = " + RecordId . ToString () ;
                    _Command . ExecuteNonQuery () ;
                }
                finally
                {
                    _Command . Dispose () ;
                }

                Database . DbManager . Close () ;
            }
        }
    }

    public override bool Active
    {
        get
        {
            return ActiveState ;
        }
        set
        {
            bool b  =   ActiveState ;
            // Writes only on a real change; StoreActive then derives the stored integer from the
            // new state.
            if ( b != value )
            {
                ActiveState         =   value ;
                StoreActive () ;
            }
        }
    }

    /// <summary>
    /// Maps a stored integer to the flag, for example 0 gives active and 1 or 2 gives inactive, and
    /// keeps the raw integer unchanged.
    /// </summary>
    private void SetActiveValue ( int _Active )
    {
        if ( _Active == 0 )
        {
            ActiveState     =   true ;
        }
        else
        {
            ActiveState     =   false ;
        }

        ActiveValue   =   _Active ;
    }

    /// <summary>
    /// Order matters: the undo entry is built from ActiveValue before UpdateActiveValue recomputes
    /// it. Switching an active point off pushes "SET Active = 0", then ActiveValue becomes 1 and
    /// the row is updated to 1.
    /// </summary>
    private void StoreActive ()
    {
        if ( UndoEnabled )
        {
            UndoStack . PushBack ( "UPDATE " + TableName + " SET Active = " + ActiveValue . ToString () + " WHERE Id = " + RecordId . ToString () ) ;
        }

        UpdateActiveValue () ;


        DbCommand _Command = Database . DbManager . Open ( true ) ;

        try
        {
            _Command . CommandText = "UPDATE " + TableName + " SET Active = " + ActiveValue . ToString () + " WHERE Id = " + RecordId . ToString () ;
            _Command . ExecuteNonQuery () ;
        }
        finally
        {
            _Command . Dispose () ;
        }

        Database . DbManager . Close () ;
    }

    private void UpdateActiveValue ()
    {
       if ( ActiveState == false )
        {
            ActiveValue     =   1 ;
        }
        else
        {
            ActiveValue     =   0 ;
        }
    }

    /// <summary>
    /// Removes only this point's row and pushes no undo entry; Reset afterwards sets RecordId to 0,
    /// so HasId turns false.
    /// </summary>
    public override void Delete()
    {
        DbCommand _Command  =   Database . DbManager . Open ( true ) ;

        try
        {
            _Command . CommandText  =   "DELETE FROM " + TableName + " WHERE Id = " + RecordId . ToString () ;
            _Command . ExecuteNonQuery () ;
        }
        finally
        {
            _Command . Dispose () ;
        }

        Database . DbManager . Close () ;
        Reset () ;
    }

    /// <summary>
    /// Exposes the point's undo stack, or null when undo was disabled at construction.
    /// </summary>
    public override osUndo . IUndoContainer UndoContainer
    {
        get
        {
            return UndoStack ;
        }
    }

    public int Id
    {
        get
        {
            return RecordId ;
        }
    }

    public bool HasId
    {
        get
        {
            return ( RecordId > 0 )?true:false ;
        }
    }

    public override string ToString ()
    {
        return "PN=" + Number . ToString () + "; Id=" + RecordId . ToString () ;
    }

    /// <summary>
    /// Identity rests on the row id alone, so hashing and Equals agree and two objects loaded from
    /// the same row compare equal.
    /// </summary>
    public override int GetHashCode ()
    {
        return RecordId ;
    }

    public override bool Equals ( object obj )
    {
        StoredRefPoint _XYZ     =   obj as StoredRefPoint ;

        if ( _XYZ != null )
        {
            return RecordId == _XYZ . Id ;
        }

        return false ;
    }

    /// <summary>
    /// Column order here is the order FromReader reads by index, with the elevation held in Reduce.
    /// </summary>
    public static string ColumnList ()
    {
        return  "Id" + ", ListId" + ", PointNumber" + ", Name" + ", Code" + ", Code2" + ", Chainage" + ", East" + ", North" + ", Reduce" + ", Active" ;
    }

    /// <summary>
    /// Expects the reader positioned on a row selected with ColumnList: index 0 Id, 1 ListId, 2
    /// PointNumber, 3–5 Name, Code, Code2, 6–9 Chainage, East, North, Reduce, 10 Active. A null
    /// reader yields null.
    /// </summary>
    public static StoredRefPoint FromReader ( DbDataReader _Reader , DatabaseContext _CompDB , bool _Undo )
    {
        if ( _Reader != null )
        {
            return new StoredRefPoint ( _Reader . GetInt32 ( 0 ) , _Reader . GetInt32 ( 1 ) , _Reader . GetInt32 ( 2 ) ,
                                _Reader . GetString ( 3 ) , _Reader . GetString ( 4 ) , _Reader . GetString ( 5 ) ,
                                    _Reader . GetDouble ( 6 ) , _Reader . GetDouble ( 7 ) , _Reader . GetDouble ( 8 ) ,
                                        _Reader . GetDouble ( 9 ) , _Reader . GetInt32 ( 10 ) , _Undo , _CompDB ) ;
        }

        return null ;
    }
}

/// <summary>
/// A point list backed by one tblPointList row; its points are the tblPoint rows whose ListId
/// equals RecordId.
/// </summary>
internal class StoredRefPointList : RefPointList , IIdentifiable
{
    protected int RecordId ;
    protected int Kind ;
    protected int Order ;
    protected string TableName;
    /// <summary>
    /// Count of active points from the last CountActive call; Reset sets -1 before any count has
    /// been taken.
    /// </summary>
    protected int ElementTotal;
    protected int [] ElementIndexes ;
    protected bool HiddenFlag ;
    private DatabaseContext Database ;
    private bool UndoEnabled ;
    protected bool GvpSourced ;
    /// <summary>
    /// Value of the Active column: bit 0 holds IsEnabled and bit 1 holds GvpSourced.
    /// </summary>
    protected int FlagBits;
    protected bool IsEnabled =   true ;
    public StoredRefPointList ( bool _Undo , DatabaseContext _CompDB )                                  // Constructor for a new PointList
    {
        Database     =   _CompDB ;

        Reset () ;

        UndoEnabled     =   _Undo ;
    }

    public StoredRefPointList(int _Id, string _Name, bool _Undo, DatabaseContext _CompDB) : this(_Undo, _CompDB)
    {
        m_Name      =   _Name ;
        RecordId         =   _Id ;
    }

    /// <summary>
    /// Parent is kept as Kind and SubPointList as Order; SetFlags splits the Active integer into
    /// its two flags.
    /// </summary>
    public StoredRefPointList(int _Id, string _Name, int _Parent, int _SubPoint, int _Active, bool _Hide, bool _Undo, DatabaseContext _CompDB) : this(_Undo, _CompDB)          // Constructor for an existing PointList
    {
        m_Name      =   _Name ;
        RecordId         =   _Id ;
        Kind         =   _Parent ;
        Order         =   _SubPoint ;
        HiddenFlag        =   _Hide ;
        UndoEnabled         =   _Undo ;
        SetFlags ( _Active ) ;
    }

    public StoredRefPointList(int _Id, bool _Undo, DatabaseContext _CompDB) : this(_Undo, _CompDB)           // Constructor With Id
    {
        // Fills the fields from the row; when no row has this id, Reset's defaults stay and
        // RecordId remains 0.
        Load ( _Id ) ;
    }

    private void Reset ()
    {
        RecordId        =   0 ;
        ElementTotal    =   -1 ;
        ElementIndexes  =   null ;
        m_Name          =   "" ;
        Order     =   0 ;
        Kind       =   0 ;
        HiddenFlag         =   false ;
        IsEnabled            =   true ;

        GvpSourced         =   false ;
        FlagBits        =   0 ;
        TableName          =   "tblPointList";
    }

    private void Load(int _Id)
    {
        DbCommand _Command = Database.DbManager.Open(true);

        try
        {
            // Id is the key, so at most one row is read and the ORDER BY does not change the
            // result.
            _Command.CommandText = "SELECT Name , Parent , SubPointList , Active , Hidden FROM " + TableName + " WHERE Id = " + _Id.ToString()
                                                            + " Order By Name";

            using (DbDataReader _Reader = _Command.ExecuteReader())
            {
                if (_Reader.Read())
                {
                    RecordId = _Id;
                    m_Name = _Reader.GetString(0);
                    Kind = _Reader.GetInt32(1);
                    Order = _Reader.GetInt32(2);
                    SetFlags(_Reader.GetInt32(3));
                    // Hidden is stored as an integer; any non-zero value reads as true.
                    HiddenFlag = Convert.ToBoolean(_Reader.GetInt32(4));
                }

                _Reader.Close();
            }
        }
        finally
        {
            _Command.Dispose();
        }

        Database.DbManager.Close();
    }
    
    public override void Init(string _Name)
    {
        // Names a new list that is not marked hidden.
        Init(_Name, false);
    }

    public override void Init(RefPointList _List, bool _SubList)
    {
        // The source list's name and FromGVP flag are copied, the new list starts enabled, and the
        // sub-list flag is written to the Hidden column.
        InsertList ( _List . Name , 0 , 0 , true , _List . FromGVP , _SubList ) ;

        // Each source point is passed with this list to a new StoredRefPoint sharing this list's
        // undo setting and database context.
        foreach ( RefPoint _Point in _List . Elements )
        {
            StoredRefPoint _RefPoint    =   new StoredRefPoint ( UndoEnabled , Database ) ;
            _RefPoint . Init ( this , _Point ) ;
        }
    }

    public override void Init(string _Name, bool _SubList)
    {
        InsertList ( _Name , 0 , 0 , true , false , _SubList ) ;
    }

    /// <summary>
    /// The _Hide argument goes to the Hidden column; HiddenFlag is only updated when a row was
    /// actually inserted.
    /// </summary>
    private void InsertList ( string _Name , int _Parent , int _SubPoint , bool _Active , bool _FromGVP , bool _Hide )
    {
        IsEnabled         =   _Active ;

        GvpSourced         =   _FromGVP ;

        // Flags are assembled before the INSERT text is built, for example enabled and FromGVP
        // gives 3, enabled alone gives 1.
        FlagBits         =   BuildFlags () ;

        DbCommand _Command = Database . DbManager . Open ( true ) ;

        try
        {
            m_Name = osHelper.CreateValidName ( _Name ) ;

            _Command . CommandText = "INSERT INTO " + TableName + " ( Name , Parent , SubPointList , Active , Hidden ) VALUES ( @Name , " + _Parent . ToString () + " , "
                                                                    + _SubPoint . ToString () + " , " + FlagBits . ToString () + " , " + Convert . ToInt32 ( _Hide ) . ToString () + " )" ;

            _Command . Parameters . Add ( new SQLiteParameter ( "Name" , m_Name ) ) ;

            if ( _Command . ExecuteNonQuery () != 0 )
            {
                _Command . CommandText  =   "SELECT last_insert_rowid () FROM " + TableName + " LIMIT 1" ;
                RecordId                     =   Convert . ToInt32 ( _Command . ExecuteScalar () ) ;
                HiddenFlag                     =   _Hide ;
            }
        }
        finally
        {
            _Command . Dispose () ;
        }

        Database . DbManager . Close () ;
    }

    public override string Name
    {
        get
        {
            return m_Name ;
        }
        // Renaming a list writes straight to the database and pushes no undo entry.
        set
        {
            if ( value != m_Name )
            {
                m_Name              =   osHelper . CreateValidName ( value ) ;
                DbCommand _Command  =   Database . DbManager . Open ( true ) ;

                try
                {
                    _Command . CommandText  =   "UPDATE " + TableName + " SET Name = @Name WHERE Id = " + RecordId . ToString () ;
                    _Command . Parameters . Add ( new SQLiteParameter ( "Name" , m_Name ) ) ;
                    _Command . ExecuteNonQuery () ;
                }
                finally
                {
                    _Command . Dispose () ;
                }

                Database . DbManager . Close () ;
            }
        }
    }

    /// <summary>
    /// Setting a different value stores it and writes it to the Active column; an equal value
    /// causes no database access.
    /// </summary>
    private int StoredFlags
    {
        get
        {
            return FlagBits ;
        }
        set
        {
            int n       =   value ;
            int m       =   FlagBits ;
            
            if ( n != m )
            {
                FlagBits         =   value ;
                DbCommand _Command  =   Database . DbManager . Open ( true ) ;

                try
                {
                    _Command . CommandText  =   "UPDATE " + TableName + " SET Active = " + FlagBits . ToString () + " WHERE Id = " + RecordId . ToString () ;
                    _Command . ExecuteNonQuery () ;
                }
                finally
                {
                    _Command . Dispose () ;
                }

                Database . DbManager . Close () ;
            }
        }
    }

    public override bool FromGVP
    {
        get
        {
            return GvpSourced ;
        }
        set
        {
            bool b      =   value ;
            bool n      =   GvpSourced ;
            if ( b != n )
            {
                GvpSourced         =   value ;
                // Rebuilds the Active value from both flags, so only bits 0 and 1 survive; a
                // stored 5 with FromGVP set to true is written back as 3.
                StoredFlags         =   BuildFlags () ;
            }
        }
    }

    /// <summary>
    /// Recounts on every read and includes only points whose Active column is 0, that is the active
    /// ones, while Elements returns all points.
    /// </summary>
    public override int ElementCount
    {
        get
        {
            CountActive () ;

            return ElementTotal ;
        }
    }

    /// <summary>
    /// Each access to Elements runs a fresh query, so this queries the table once for the count and
    /// again for the item; indices at or above the count give null.
    /// </summary>
    public override RefPoint GetElementAt( int _Index )
    {
        if ( _Index < Elements . Count )
        {
            return Elements [ _Index ] ;
        }

        return null;
    }

    /// <summary>
    /// Returns the first point in chainage order whose name matches; the name is used as a LIKE
    /// pattern, so % and _ in it act as wildcards.
    /// </summary>
    public override RefPoint GetElement(string _Name)
    {
        RefPoint _Element    =   null ;

        DbCommand _Command  =   Database . DbManager . Open ( true ) ;

        try
        {
            _Command . CommandText  =   "SELECT " + StoredRefPoint . ColumnList() + " FROM tblpoint"
                                                        +" WHERE ListId = " + RecordId . ToString () + " And (LCase(Name) Like @Name Or UCase(Name) Like @Name ) Order By Chainage" ;

            _Command . Parameters . Add ( new SQLiteParameter ( "Name" , _Name ) ) ;

            using ( DbDataReader _Reader = _Command . ExecuteReader () )
            {
                if ( _Reader . Read () )
                {
                    _Element    =   StoredRefPoint . FromReader ( _Reader , Database , UndoEnabled ) ;
                }
            }
        }
        catch ( Exception )
        {
            // On failure the manager is flagged for rollback and closed before rethrowing; the
            // rethrow skips the Close after the try, so Close runs once on each path.
            Database . DbManager . RollBack    =   true ;
            Database . DbManager . Close();
            throw ;
        }
        finally
        {
            _Command . Dispose () ;
        }

        Database . DbManager . Close () ;

        return _Element ;
    }

    public override bool ContainsName(string _Name, bool _MatchCase)
    {
        bool _Result    =   false ;

        DbCommand _Command = Database . DbManager . Open ( true ) ;

        try
        {
            // Exact comparison with = when case matters; otherwise the name is upper-cased and
            // compared with LIKE against the upper-cased column.
            if ( _MatchCase )
            {
                _Command . CommandText  =   "SELECT Name FROM tblpoint WHERE ListId = " + RecordId . ToString()
                                                    +" And Name = @Name" ;

                _Command . Parameters . Add ( new SQLiteParameter ( "Name" , _Name ) ) ;
            }
            else
            {
                _Command . CommandText  =   "SELECT Name FROM tblpoint WHERE ListId = " + RecordId . ToString()
                                                    +" And UCase(Name) Like @Name" ;

                _Command . Parameters . Add ( new SQLiteParameter ( "Name" , _Name . ToUpper() ) ) ;
            }

            using ( DbDataReader _Reader = _Command . ExecuteReader () )
            {
                if ( _Reader . Read () )
                {
                    _Result     =   true ;
                }
            }
        }
        catch ( Exception )
        {
            Database . DbManager . RollBack    =   true ;
            Database . DbManager . Close();
            throw ;
        }
        finally
        {
            _Command . Dispose () ;
        }

        Database . DbManager . Close () ;

        return _Result ;
    }

    /// <summary>
    /// Builds a new list of new point objects on each read, ordered by chainage and including
    /// inactive points.
    /// </summary>
    public override List<RefPoint> Elements
    {
        get
        {
            List<RefPoint> _Elements        =   new List<RefPoint> () ;

            DbCommand _Command          =    Database . DbManager . Open ( true ) ;

            try
            {
                _Command . CommandText  =   "SELECT " + StoredRefPoint . ColumnList() + " FROM tblpoint WHERE ListId = " + RecordId . ToString () + " Order By Chainage" ;

                using ( DbDataReader _Reader = _Command . ExecuteReader () )
                {
                    while ( _Reader . Read () )
                    {
                        _Elements . Add ( ( RefPoint ) StoredRefPoint . FromReader ( _Reader , Database , UndoEnabled ) );
                    }
                }
            }
            catch ( Exception )
            {
                Database . DbManager . RollBack    =   true ;
                Database . DbManager . Close();
                throw ;
            }
            finally
            {
                _Command . Dispose () ;
            }

            Database  .DbManager . Close () ;

            return _Elements ;
        }
    }

    /// <summary>
    /// Deletes the given point and every point after it in chainage order. With points at chainages
    /// 0, 10, 20 and 30, passing the one at 10 deletes 10, 20 and 30; a point not found or not
    /// stored deletes nothing.
    /// </summary>
    public override void DeleteToEnd ( RefPoint _Element )
    {
        StoredRefPoint _RefElement = _Element as StoredRefPoint ;

        if ( _RefElement != null )
        {
            List<RefPoint> _Elements  =   Elements ;
            bool _Taken =   false ;

           // Equals compares row ids, so the passed object need not be the same instance as the
           // one read here.
           foreach ( RefPoint _Item in _Elements )
            {
                if ( _RefElement . Equals ( _Item ) )
                {
                    _Taken  =   true ;

                    _Item . Delete () ;
                }
                else if ( _Taken )
                {
                    _Item . Delete () ;
                }
            }
        }
    }

    /// <summary>
    /// Removes every point row of this list in one statement and leaves the list row itself in
    /// place.
    /// </summary>
    public override void ClearElements ()
    {
        DbCommand _Command = Database . DbManager . Open ( true ) ;

        try
        {
            _Command . CommandText = "DELETE FROM tblpoint WHERE ListId = " + RecordId . ToString () ;
            _Command . ExecuteNonQuery () ;
        }
        finally
        {
            _Command . Dispose () ;
        }

        Database . DbManager . Close () ;
    }

    /// <summary>
    /// Counts only active points (Active = 0), and stores the result in ElementTotal as well as
    /// returning it.
    /// </summary>
    private int CountActive ()
    {
        DbCommand _Command    =   Database . DbManager . Open ( true ) ;

        try
        {
            _Command . CommandText  =   "SELECT COUNT (ListId) FROM tblpoint WHERE ListId = " + RecordId . ToString () + " And Active = 0" ;
            ElementTotal     =   Convert . ToInt32 ( _Command . ExecuteScalar () ) ;
        }
        finally
        {
            _Command . Dispose () ;
        }

        Database . DbManager . Close () ;

        return ElementTotal ;
    }

    /// <summary>
    /// Collects PointId values of active points in chainage order into an array sized by a prior
    /// count; a count of 0 or less leaves the array null.
    /// </summary>
    private void LoadIndexes ()
    {
        ElementIndexes     =   null ;
        ElementTotal     =   CountActive () ;                // Real Size
        
        if ( ElementTotal <= 0 )
        {
            return ;
        }

        ElementIndexes     =   new int [ ElementTotal ] ;

        DbCommand _Command  =   Database . DbManager . Open ( true ) ;

        try
        {
            _Command . CommandText  =   "SELECT PointId FROM tblpoint WHERE ListId = " + RecordId . ToString () + " And Active = 0 Order By Chainage" ;

            using ( DbDataReader _Reader = _Command . ExecuteReader () )
            {
                // The bound on i keeps the loop inside the array if more rows are returned than
                // were counted.
                for ( int i = 0 ; _Reader . Read () && i < ElementTotal ; i++ )
                {
                    ElementIndexes [i] = Convert . ToInt32 ( _Reader [ "PointId" ] );
                }
            }
        }
        finally
        {
            _Command . Dispose () ;
        }

        Database . DbManager . Close () ;
    }

    /// <summary>
    /// Keeps the full stored integer in FlagBits while reading only bits 0 and 1 into the two
    /// flags.
    /// </summary>
    private void SetFlags(int _Active)
    {
        IsEnabled   =   IsBitSet ( _Active , 0 ) ;
        GvpSourced   =   IsBitSet ( _Active , 1 ) ;
        FlagBits    =   _Active ;
    }

    private int BuildFlags ()
    {
        int _Result   =   0 ;

        SetBit ( ref _Result , IsEnabled , 0 );
        SetBit ( ref _Result , GvpSourced , 1 );

        return _Result ;
    }

    /// <summary>
    /// For example IsBitSet(2, 1) is true and IsBitSet(2, 0) is false.
    /// </summary>
    private bool IsBitSet(int _Number , int _BitPos)
    {
        return ( _Number & ( 1 << _BitPos ) ) != 0 ;
    }

    /// <summary>
    /// Sets the bit when the condition holds and clears it otherwise, leaving other bits untouched.
    /// </summary>
    private void SetBit ( ref int _Result , bool _Condition , int _BitPOS )
    {
        if ( _Condition )
        {
            _Result     =   _Result | ( 1 << _BitPOS ) ;
        }
        else
        {
            _Result     =   _Result & ~ ( 1 << _BitPOS )  ;
        }
    }

    public int Id
    {
        get
        {
            return RecordId;
        }
    }

    public bool HasId
    {
        get
        {
            return ( RecordId > 0 )?true:false ;
        }
    }

    /// <summary>
    /// Lists share the points' rule: identity is the row id alone.
    /// </summary>
    public override int GetHashCode ()
    {
        return RecordId ;
    }

    public override bool Equals ( object _Object )
    {
        StoredRefPointList _PointList   =   _Object as StoredRefPointList ;

        if ( _PointList != null )
        {
            return RecordId == _PointList . Id ;
        }

        return false ;
    }

    public override bool IsHidden
    {
        get
        {
            return HiddenFlag ;
        }
    }

    /// <summary>
    /// Point rows go first, then the list row, both inside one open and close of the manager.
    /// </summary>
    public override void Delete()
    {
        DbCommand _Command = Database . DbManager  . Open ( true ) ;


        try
        {
            _Command . CommandText  =   "DELETE FROM tblpoint WHERE ListId = " + RecordId . ToString () ;
            _Command . ExecuteNonQuery () ;


            _Command . CommandText  =   "DELETE FROM " + TableName + " WHERE Id = " + RecordId . ToString () ;
            _Command . ExecuteNonQuery () ;
        }
        finally
        {
            _Command . Dispose () ;
        }

        Database . DbManager . Close () ;
    }

    /// <summary>
    /// Column order matches the indices FromReader reads: Id, Name, Parent, SubPointList, Active,
    /// Hidden.
    /// </summary>
    public static string ElementColumns ()
    {
        return "Id , Name , Parent , SubPointList , Active , Hidden" ;
    }

    /// <summary>
    /// Returns null without querying when the id is 0 or negative, and null when no row has that
    /// id.
    /// </summary>
    internal static StoredRefPointList FindById ( int _Id , DatabaseContext _CompDB , bool _Undo )
    {
        StoredRefPointList _Element = null ;

        if ( _Id > 0 )
        {
            DbCommand _Command  =   _CompDB . DbManager . Open ( true ) ;

            try
            {
                _Command . CommandText  =   "SELECT " + ElementColumns() + " FROM tblPointList WHERE Id = " + _Id . ToString () ;

                using ( DbDataReader _Reader = _Command . ExecuteReader () )
                {
                    if ( _Reader . Read () )
                    {
                        _Element    =   FromReader ( _Reader , _CompDB , _Undo ) ;
                    }
                }
            }
            catch ( Exception )
            {
                _CompDB . DbManager . RollBack    =   true ;
                _CompDB . DbManager . Close();
                throw ;
            }
            finally
            {
                _Command . Dispose () ;
            }

            _CompDB . DbManager . Close () ;
        }

        return _Element ;
    }

    internal static StoredRefPointList FromReader ( DbDataReader _Reader , DatabaseContext _CompDB , bool _Undo )
    {
        if ( _Reader != null )
        {
            // Hidden is read as an integer and turned into a bool, non-zero meaning hidden.
            return new StoredRefPointList ( _Reader . GetInt32 ( 0 ) , _Reader . GetString ( 1 ) , _Reader . GetInt32 ( 2 ) , _Reader . GetInt32 ( 3 ) , _Reader . GetInt32 ( 4 ) , Convert . ToBoolean ( _Reader . GetInt32 ( 5 ) ) , _Undo , _CompDB ) ;
        }

        return null ;
    }

    /// <summary>
    /// Loads the list with undo disabled, so points read through it carry no undo stack.
    /// </summary>
    internal static RefPointList LoadRootList ( DatabaseContext _CompDB , int _Id )
    {
        return FindById ( _Id , _CompDB , false ) ;
    }
}
