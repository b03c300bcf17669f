/*
 * Serves the geometry data model from a relational database. Each list getter opens a command
 * through the context's DbManager, runs one SELECT and wraps every row in a record bound to the
 * same context and binary flag. It then disposes the command and closes the manager. Create
 * methods return new, unsaved objects bound the same way, while alignments and reference tracks
 * come from the context's Factory instead. The AlignmentAffected overloads and the two usage
 * checks answer whether dependent rows exist; the usage checks pick which tables to probe from the
 * open configuration's project type and platform.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Configuration;
using GVP = AlneLor.Data.Common.GVP;

/// <summary>
/// GeoData backed by the database in databaseContext; it holds only its three constructor arguments
/// and keeps no cache, so each list getter queries anew and returns a fresh list on every access.
/// </summary>
internal class DatabaseGeoData : GeoData
{
    /// <summary>
    /// Supplies the DbManager used for every query, the Factory for alignments and reference
    /// tracks, and the NumberFormat used when a number is written into SQL text; every object built
    /// here receives this same context.
    /// </summary>
    private DatabaseContext databaseContext;
    /// <summary>
    /// Passed unchanged into the records and elements built here, apart from the height-position
    /// reference types, which take only the context; this class never reads it otherwise.
    /// </summary>
    private bool FBinary;
    /// <summary>
    /// Read only by IsAlignmentUsed and IsReferenceTrackUsed to choose which tables to probe.
    /// </summary>
    private OpenConfiguration FConfig;

    /// <summary>
    /// Only stores the three dependencies; no query runs until a member is used.
    /// </summary>
    public DatabaseGeoData(bool abinary, DatabaseContext wrd, OpenConfiguration aconfig)
    {
        databaseContext = wrd;
        FBinary = abinary;
        FConfig = aconfig;
    }

    /// <summary>
    /// Builds one SqlAxis per ALIGNMENTS row, ordered by NAME, reading columns by position (ID,
    /// NAME, AXIS_TYPE, RD_ID, USE_FOR_DESIGN), so the SELECT list order has to match the
    /// constructor's argument order. An empty table yields an empty list, not null.
    /// </summary>
    public override List<Axis> Axis
    {
        get
        {
            List<Axis> result = new List<Axis>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT ID, NAME, AXIS_TYPE, RD_ID, USE_FOR_DESIGN FROM ALIGNMENTS ORDER BY NAME";
                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            result.Add(new SqlAxis(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2), reader.GetInt32(3), reader.GetInt32(4), FBinary, databaseContext));
                    }
                }
                catch (Exception e)
                {
                    // On a read failure the manager is flagged for rollback before Close, so that
                    // Close already sees the flag. The exception is then rethrown unchanged; the
                    // finally still disposes the command, and the Close after the try is skipped
                    // because control leaves through the throw.
                    databaseContext.DbManager.RollBack = true;
                    databaseContext.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                if( command != null)
                    ((IDisposable)command).Dispose();
            }
            // Reached only on success, after the reader and command have both been disposed.
            databaseContext.DbManager.Close();
            return result;
        }
    }

    /// <summary>
    /// One GaugeRecord per SIDEWAYS_LIST row; with no ORDER BY the list follows whatever order the
    /// database returns. There is no rollback catch here, so a failure leaves through the finally
    /// alone.
    /// </summary>
    public override List<GaugeExt> GaugeExts
    {
        get
        {
            List<GaugeExt> result = new List<GaugeExt>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT ID, NAME, USE_FOR_DESIGN FROM SIDEWAYS_LIST";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(new GaugeRecord(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2), FBinary, databaseContext));
                }
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            databaseContext.DbManager.Close();
            return result;
        }
    }

    /// <summary>
    /// One DbCant per CANT_LIST row, unordered; GetCant reads the same three columns in the same
    /// positions to build a single DbCant.
    /// </summary>
    public override List<Cant> Cants
    {
        get
        {
            List<Cant> result = new List<Cant>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT ID, NAME, USE_FOR_DESIGN FROM CANT_LIST";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(new DbCant(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2), FBinary, databaseContext));
                }
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            databaseContext.DbManager.Close();
            return result;
        }
    }

    /// <summary>
    /// Five columns map positionally to StoredRefPointList. The extra false argument is the same
    /// for every row loaded here, while CreateRefPointList uses the shorter constructor without it.
    /// </summary>
    public override List<RefPointList> RefPoints
    {
        get
        {
            List<RefPointList> result = new List<RefPointList>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT ID, NAME, NEED_Z, USE_FOR_DESIGN, REF_POINT_LIST_TYPE FROM REF_POINT_LIST";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(new StoredRefPointList(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2), reader.GetInt32(3), reader.GetInt32(4), false, FBinary, databaseContext));
                }
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            databaseContext.DbManager.Close();
            return result;
        }
    }

    /// <summary>
    /// PRECAMBER rows sorted by name become DbPrecamber objects; the AXIS column is read with
    /// GetInt32, so a row with NULL there makes the read throw.
    /// </summary>
    public override List<Precamber> Precambers
    {
        get
        {
            List<Precamber> result = new List<Precamber>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT ID, NAME, AXIS FROM PRECAMBER ORDER BY NAME";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(new DbPrecamber(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2), FBinary, databaseContext));
                }
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            databaseContext.DbManager.Close();
            return result;
        }
    }

    /// <summary>
    /// Comes straight from the context's Factory rather than from a query in this class;
    /// CreateAlignment uses the same Factory.
    /// </summary>
    public override List<Alignment> Alignments
    {
        get
        {
            return databaseContext.Factory.GetAlignments();
        }
    }

    /// <summary>
    /// Internal list of SPEED_LIST rows whose column list and row parsing both come from
    /// AlignmentRecord2; this getter supplies only the table name and the open, dispose and close
    /// handling.
    /// </summary>
    internal List<AlignmentRecord2> AuxiliaryItems
    {
        get
        {
            List<AlignmentRecord2> result = new List<AlignmentRecord2>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT " + AlignmentRecord2.GetColumnNames() + " FROM SPEED_LIST";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(AlignmentRecord2.FromDataReader(reader, databaseContext, FBinary));
                }
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            databaseContext.DbManager.Close();
            return result;
        }
    }

    /// <summary>
    /// Loads VERTICAL_ALIGNMENTS sorted by name into StoredVerticalAlignment objects, reading ID,
    /// NAME, RD_ID and USE_FOR_DESIGN by position.
    /// </summary>
    public override List<VerticalAlignment> VerticalAlignments
    {
        get
        {
            List<VerticalAlignment> result = new List<VerticalAlignment>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT ID, NAME, RD_ID, USE_FOR_DESIGN FROM VERTICAL_ALIGNMENTS ORDER BY NAME";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(new StoredVerticalAlignment(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2), reader.GetInt32(3), FBinary, databaseContext));
                }
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            databaseContext.DbManager.Close();
            // Refresh runs on each item only after the reader is disposed and Close has run, so
            // anything it loads happens outside this query. The cast holds because every item
            // added above is a StoredVerticalAlignment.
            foreach (VerticalAlignment v in result)
                ((StoredVerticalAlignment)v).Refresh();

            return result;
        }
    }

    /// <summary>
    /// The factory methods below return new objects bound to this context and binary flag. Most
    /// take (FBinary, databaseContext); the spline track, speed list and speed element constructors
    /// take the two in reverse order.
    /// </summary>
    public override Axis CreateAxis()
    {
        return new SqlAxis(FBinary, databaseContext);
    }
    public override AxisElement CreateAxisElement()
    {
        return new AxisRecord(FBinary, databaseContext);
    }
    public override Cant CreateCant()
    {
        return new DbCant(FBinary, databaseContext);
    }
    public override CantElement CreateCantElement()
    {
        return new CantRecord(FBinary, databaseContext);
    }
    public override GaugeExt CreateGaugeExt()
    {
        return new GaugeRecord(FBinary, databaseContext);
    }
    public override GaugeExtElement CreateGaugeExtElement()
    {
        return new UndoableGaugeElement(FBinary, databaseContext);
    }

    public override VerticalAlignmentElement CreateVerticalAlignmentElement()
    {
        return new StoredVerticalAlignment2(FBinary, databaseContext);
    }
    public override VerticalAlignment CreateVerticalAlignment()
    {
        return new StoredVerticalAlignment(FBinary, databaseContext);
    }

    /// <summary>
    /// Like Alignments, creation goes through the context's Factory instead of a constructor here.
    /// </summary>
    public override Alignment CreateAlignment()
    {
        return databaseContext.Factory.GetAlignment();
    }


    public override RefPointList CreateRefPointList()
    {
        return new StoredRefPointList(FBinary, databaseContext);
    }

    public override RefPoint CreateRefPoint()
    {
        return new StoredRefPoint(FBinary, databaseContext);
    }

    public override Precamber CreatePrecamber()
    {
        return new DbPrecamber(FBinary, databaseContext);
    }
    public override PrecamberElement CreatePrecamberElement()
    {
        return new DbPrecamberElement(FBinary, databaseContext);
    }

    public override MainPoint CreateMainPoint()
    {
        return new MainPointRecord(FBinary, databaseContext);
    }
    public override MainPointList CreateMainPointList()
    {
        return new DbMainPointList(FBinary, databaseContext);
    }


    /// <summary>
    /// Finds the cant element whose START_POS to END_POS range contains x; a cant that is not a
    /// DbCant is queried with id 0. BETWEEN includes both ends, so at a shared boundary two
    /// elements can match, and ORDER BY ELEM_ID makes the lower ELEM_ID win. Returns null when no
    /// row matches.
    /// </summary>
    public override CantElement GetCantElem(Cant c, double x)
    {
        int i = 0;
        if (c is DbCant)
            i = ((DbCant)c).Id;
        DbCommand command = databaseContext.DbManager.Open(true);
        CantElement result = null;
        try
        {
            // The id and x are written into the SQL text. x is formatted with the context's
            // NumberFormat, so the decimal separator in the literal comes from that format rather
            // than the thread culture. For a cant with Id 4 the filter reads CANT_ID = 4 AND <x>
            // BETWEEN START_POS AND END_POS.
            command.CommandText = "SELECT * FROM CANT_ELEM WHERE CANT_ID = " + i.ToString() +
                " AND " + x.ToString(databaseContext.NumberFormat) + " BETWEEN START_POS AND END_POS ORDER BY ELEM_ID";
            using (DbDataReader reader = command.ExecuteReader())
            {
                // Only the first row is parsed; any further matches are ignored.
                if (reader.Read())
                    result = CantRecord.FromReader(reader, databaseContext, FBinary);
            }
        }
        finally
        {
            if (command != null)
                ((IDisposable)command).Dispose();
        }
        databaseContext.DbManager.Close();
        return result;
    }
    /// <summary>
    /// Looks up a cant by exact name through a bound parameter, so the name is never spliced into
    /// the SQL, and a null name is sent as an empty string. When several rows share the name only
    /// the first returned is used; null comes back when none match.
    /// </summary>
    public override Cant GetCant(string name)
    {
        DbCommand command = databaseContext.DbManager.Open(true);
        Cant result = null;
        try
        {
            command.CommandText = "SELECT ID, NAME, USE_FOR_DESIGN FROM CANT_LIST WHERE NAME = @name";
            DbParameter nameParameter = command.CreateParameter();
            nameParameter.ParameterName = "@name";
            nameParameter.Value = name ?? string.Empty;
            command.Parameters.Add(nameParameter);
            using (DbDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                    result = new DbCant(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2), FBinary, databaseContext);
            }
        }
        finally
        {
            if (command != null)
                ((IDisposable)command).Dispose();
        }
        databaseContext.DbManager.Close();
        return result;
    }
    /// <summary>
    /// Returns true only for a persisted SqlAxis that has dependent rows. Any other Axis type, or
    /// an unsaved SqlAxis, returns false without touching the database.
    /// </summary>
    public override bool AlignmentAffected(Axis a)
    {
        bool result = false;
        if (a is SqlAxis)
        {
            SqlAxis ax = (SqlAxis)a;
            if (ax.IsPersisted)
            {
                DbCommand command = databaseContext.DbManager.Open(true);
                try
                {
                    // The UNION joins vertical alignments on this axis with every element of any
                    // cant that has at least one element on it. ExecuteScalar yields the first
                    // column of whichever row comes first, or null when there are none, and
                    // Convert.ToInt32 turns null into 0. If axis 7 has a vertical alignment the
                    // scalar is 7 or a cant element id, giving true; an empty result gives 0 and
                    // false.
                    command.CommandText = "SELECT ALIGNMENT_ID FROM VERTICAL_ALIGNMENTS WHERE ALIGNMENT_ID = " + ax.Id.ToString() +
                        " UNION SELECT ID FROM CANT_ELEM WHERE CANT_ID IN (SELECT DISTINCT CANT_ID FROM CANT_ELEM WHERE ALIGNMENT_ID = " + ax.Id.ToString() + ")";
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
        return result;
    }
    /// <summary>
    /// Same pattern for vertical alignments: only a persisted StoredVerticalAlignment is queried,
    /// and the filter uses its Key rather than an Id.
    /// </summary>
    public override bool AlignmentAffected(VerticalAlignment a)
    {
        bool result = false;
        if (a is StoredVerticalAlignment)
        {
            StoredVerticalAlignment va = (StoredVerticalAlignment)a;
            if (va.IsPersisted)
            {
                DbCommand command = databaseContext.DbManager.Open(true);
                try
                {
                    command.CommandText = "SELECT ID FROM VERTICAL_ELEMENTS WHERE V_ALIGNMENT_ID =" + va.Key.ToString();
                    // True when the first VERTICAL_ELEMENTS ID returned for this alignment is
                    // above 0; a first row with ID 0 would read as no elements.
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
        return result;
    }
    /// <summary>
    /// Only a DbCant with HasId set is queried, so unsaved cants report false; the test looks for
    /// any CANT_ELEM row of this cant.
    /// </summary>
    public override bool AlignmentAffected(Cant a)
    {
        bool result = false;
        if (a is DbCant)
        {
            DbCant cn = (DbCant)a;
            if (cn.HasId)
            {
                DbCommand command = databaseContext.DbManager.Open(true);
                try
                {
                    command.CommandText = "SELECT ID FROM CANT_ELEM WHERE CANT_ID =" + cn.Id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
        return result;
    }
    /// <summary>
    /// Tests SIDEWAYS_ELEM for elements of this gauge list; only a GaugeRecord with an id is
    /// queried.
    /// </summary>
    public override bool AlignmentAffected(GaugeExt a)
    {
        bool result = false;
        if (a is GaugeRecord)
        {
            GaugeRecord g = (GaugeRecord)a;
            if (g.HasId)
            {
                DbCommand command = databaseContext.DbManager.Open(true);
                try
                {
                    command.CommandText = "SELECT ID FROM SIDEWAYS_ELEM WHERE SIDEWAYS_ID =" + g.Id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
        return result;
    }
    /// <summary>
    /// Persistence is judged here by Id &gt; 0 rather than a HasId flag, so an id of 0 or below is
    /// treated as unsaved and returns false.
    /// </summary>
    public override bool AlignmentAffected(Precamber a)
    {
        bool result = false;
        if (a is DbPrecamber)
        {
            DbPrecamber p = (DbPrecamber)a;
            if (p.Id > 0)
            {
                DbCommand command = databaseContext.DbManager.Open(true);
                try
                {
                    command.CommandText = "SELECT ID FROM PRECAMBER_ELEMENTS WHERE LIST_ID =" + p.Id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
        return result;
    }
    /// <summary>
    /// Same Id &gt; 0 rule as precambers; the test looks for SPEED_ELEM rows belonging to this
    /// speed list.
    /// </summary>
    public override bool AlignmentAffected(SpeedList a)
    {
        bool result = false;
        if (a is DbSpeedList)
        {
            DbSpeedList p = (DbSpeedList)a;
            if (p.Id > 0)
            {
                DbCommand command = databaseContext.DbManager.Open(true);
                try
                {
                    command.CommandText = "SELECT ID FROM SPEED_ELEM WHERE SPEED_ID =" + p.Id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
        return result;
    }
    /// <summary>
    /// Only a StoredRefPointList with HasId set is queried; the test looks for REF_POINT_ELEM rows
    /// of this list.
    /// </summary>
    public override bool AlignmentAffected(RefPointList a)
    {
        bool result = false;
        if (a is StoredRefPointList)
        {
            StoredRefPointList p = (StoredRefPointList)a;
            if (p.HasId)
            {
                DbCommand command = databaseContext.DbManager.Open(true);
                try
                {
                    command.CommandText = "SELECT ID FROM REF_POINT_ELEM WHERE REF_POINT_LIST_ID =" + p.Id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                finally
                {
                    if (command != null)
                        ((IDisposable)command).Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
        return result;
    }
    /// <summary>
    /// The constructor takes the context first and the binary flag second, the reverse of most
    /// factories above.
    /// </summary>
    public override SplineTrack CreateSplineTrack()
    {
        return new StoredSplineTrack(databaseContext, FBinary);
    }

    public override List<SplineTrack> SplineTracks
    {
        get
        {
            List<SplineTrack> result = new List<SplineTrack>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                // Every selected column is a constant, so each SPLINE_TRACKS_MAIN row yields the
                // same record: ID 0, NAME 'DEFAULT_TRACK', MIN_RADIUS -1. Two rows in that table
                // give two identical entries, an empty table gives an empty list, and ORDER BY
                // NAME has no effect on equal values.
                command.CommandText = "SELECT " + " 0 AS ID, " + "\'DEFAULT_TRACK\'" + " AS NAME, " + "-1" + " AS MIN_RADIUS" +
                    " FROM SPLINE_TRACKS_MAIN ORDER BY NAME";
                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            result.Add(StoredSplineTrack.FromReader(reader,  databaseContext, FBinary));
                    }
                }
                catch (Exception e)
                {
                    // Same rollback-then-close-then-rethrow handling as the Axis getter.
                    databaseContext.DbManager.RollBack = true;
                    databaseContext.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            databaseContext.DbManager.Close();
            return result;
        }
    }

    /// <summary>
    /// Reference tracks, like alignments, are created through the context's Factory.
    /// </summary>
    public override ReferenceTrack CreateReferenceTrack()
    {
        return databaseContext.Factory.GetReferenceTrack();
    }


    /// <summary>
    /// Also supplied by the Factory; IsReferenceTrackUsed is the matching usage check.
    /// </summary>
    public override List<ReferenceTrack> ReferenceTracks
    {
        get
        {
            return databaseContext.Factory.GetReferenceTracks();
        }
    }

    /// <summary>
    /// Internal list read from ALIGNMENT_TYPE sorted by name; the column list comes from
    /// SqliteReferenceTrack.SelectPrefix and each row is parsed by SqliteReferenceTrack.FromReader.
    /// Failures flag rollback as in the Axis getter.
    /// </summary>
    internal List<SqliteReferenceTrack> AuxiliaryLinks
    {
        get
        {
            List<SqliteReferenceTrack> result = new List<SqliteReferenceTrack>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT " + SqliteReferenceTrack.SelectPrefix() + " FROM ALIGNMENT_TYPE ORDER BY NAME";
                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            result.Add(SqliteReferenceTrack.FromReader(reader, databaseContext, FBinary));
                    }
                }
                catch (Exception e)
                {
                    databaseContext.DbManager.RollBack = true;
                    databaseContext.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            databaseContext.DbManager.Close();
            return result;
        }
    }
    public override SpeedList CreateSpeedList()
    {
        return new DbSpeedList(databaseContext, FBinary);
    }

    public override SpeedElement CreateSpeedElement()
    {
        return new DbSpeedElement(databaseContext, FBinary);
    }

    /// <summary>
    /// The table name comes from DbSpeedList.GetTableName, so only the ID and NAME columns and the
    /// name ordering are fixed here.
    /// </summary>
    public override List<SpeedList> SpeedLists
    {
        get
        {
            List<SpeedList> result = new List<SpeedList>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT ID, NAME FROM " + DbSpeedList.GetTableName() + " ORDER BY NAME";
                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            result.Add(DbSpeedList.FromReader(reader, databaseContext, FBinary));
                    }
                }
                catch (Exception e)
                {
                    databaseContext.DbManager.RollBack = true;
                    databaseContext.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            databaseContext.DbManager.Close();
            return result;
        }
    }

    /// <summary>
    /// Height-position reference records take only the context, with no binary flag.
    /// </summary>
    public override HeightPosRefList CreateHeightPosRefList()
    {
        return new HeightPosRefListRecord(databaseContext);
    }
    public override HeightPosRefElement CreateHeightPosRefElement()
    {
        return new HeightPosRefElementRecord(databaseContext);
    }

    public override List<HeightPosRefList> HeightPosRefLists
    {
        get
        {
            List<HeightPosRefList> result = new List<HeightPosRefList>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                // Column list and row parsing both come from HeightPosRefListRecord; rows are
                // sorted by name and failures flag rollback before rethrowing.
                command.CommandText = "SELECT " + HeightPosRefListRecord.SelectColumns() + " FROM HEIGHT_POS_REF_LIST ORDER BY NAME";
                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            result.Add(HeightPosRefListRecord.FromReader(reader, databaseContext));
                    }
                }
                catch (Exception e)
                {
                    databaseContext.DbManager.RollBack = true;
                    databaseContext.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            databaseContext.DbManager.Close();
            return result;
        }
    }

    /// <summary>
    /// Eight LAYOUT columns map positionally to RailLayout. USE_FOR_DESIGN is read as an integer
    /// and passed through Convert.ToBoolean, so any nonzero value means true. The five columns
    /// after it are read as integers, and there is neither an ORDER BY nor a rollback catch.
    /// </summary>
    public override List<GVP.LayoutPlan> LayoutPlans
    {
        get
        {
            List<GVP.LayoutPlan> result = new List<GVP.LayoutPlan>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                command.CommandText = "SELECT ID, NAME, USE_FOR_DESIGN, ANGL_OPEN_POINT, COORD_OPEN_POINT, ANGL_TOLERANCE, COORD_TOLERANCE, HEIGHT_TOLERANCE FROM LAYOUT";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        result.Add(new RailLayout(reader.GetInt32(0), reader.GetString(1), Convert.ToBoolean(reader.GetInt32(2)), reader.GetInt32(3),
                            reader.GetInt32(4), reader.GetInt32(5), reader.GetInt32(6), reader.GetInt32(7), FBinary, databaseContext));
                }
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            databaseContext.DbManager.Close();
            return result;
        }
    }

    /// <summary>
    /// The GVP factories mirror the ones above for the types in the GVP namespace, each returning a
    /// new object bound to this context and flag.
    /// </summary>
    public override GVP.RefPointList CreateGVPRefPointList()
    {
        return new GvpRefPointListEntity(FBinary, databaseContext);
    }

    public override GVP.RefPoint CreateGVPRefPoint()
    {
        return new RefPointRecord2(FBinary, databaseContext);
    }

    public override GVP.Axis CreateGVPAxis()
    {
        return new SqliteAxis(FBinary, databaseContext);
    }

    public override GVP.AxisElement CreateGVPAxisElement()
    {
        return new DbAxisElement(FBinary, databaseContext);
    }
    public override GVP.VerticalAlignment CreateGVPVerticalAlignment()
    {
        return new GvpVerticalAlignmentEntity(FBinary, databaseContext);
    }
    public override GVP.VerticalAlignmentElement CreateGVPVerticalAlignmentElement()
    {
        return new GvpVerticalAlignmentElementEntity(FBinary, databaseContext);
    }

    /// <summary>
    /// Uses the short RailLayout constructor, whereas LayoutPlans passes all eight column values.
    /// </summary>
    public override GVP.LayoutPlan CreateLayoutPlan()
    {
        return new RailLayout(FBinary, databaseContext);
    }

    public override List<MainPointList> MainPoints
    {
        get
        {
            List<MainPointList> result = new List<MainPointList>();
            DbCommand command = databaseContext.DbManager.Open(true);
            try
            {
                // Main point lists sorted by name, built from ID and NAME only; failures flag
                // rollback before rethrowing.
                command.CommandText = "SELECT ID, NAME FROM MAIN_POINT_LIST ORDER BY NAME";
                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            result.Add(new DbMainPointList(reader.GetInt32(0), reader.GetString(1), FBinary, databaseContext));
                    }
                }
                catch (Exception e)
                {
                    databaseContext.DbManager.RollBack = true;
                    databaseContext.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                if (command != null)
                    ((IDisposable)command).Dispose();
            }
            databaseContext.DbManager.Close();
            return result;
        }
    }

    /// <summary>
    /// Only alignments implementing IIdentifiable can be checked; any other alignment reports
    /// unused without a query, and the id overload does the work.
    /// </summary>
    public override bool IsAlignmentUsed(Alignment a)
    {
        if (a is IIdentifiable)
            return IsAlignmentUsed(((IIdentifiable)a).Id);
        return false;
    }

    /// <summary>
    /// Probes referencing tables one at a time with the same command and stops at the first hit, so
    /// later queries run only while nothing has been found. The alignment-to-vertical link is
    /// always checked. MODEL_ELEMENT is checked only for GEDOIMS, ALIGNMENT_OBJECTS_LIST only for
    /// VORSYS, and eight design tables only on GEODESIGNER when the project is not TRACKSURVEY. A
    /// first scalar value above 0 counts as used.
    /// </summary>
    internal override bool IsAlignmentUsed(int id)
    {
        bool result = false;
        DbCommand command = databaseContext.DbManager.Open(true);
        try
        {
            // result is always false at this point, so the link check runs on every call.
            if(!result)
            {
                // Each probe replaces CommandText on the one command, so no earlier query text
                // survives into the next.
                command.CommandText = "SELECT V_ALIGNMENT_ID FROM ALIGNMENT_V_ALIGNMENT_LIST WHERE ALIGNMENT_ID = " + id.ToString();
                result = Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
            if (!result && (FConfig.ProjectType == ProjectType.GEDOIMS))
            {
                command.CommandText = "SELECT ID FROM MODEL_ELEMENT WHERE AXIS = " + id.ToString();
                result = Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
            if (!result && (FConfig.ProjectType == ProjectType.VORSYS))
            {
                command.CommandText = "SELECT ID FROM ALIGNMENT_OBJECTS_LIST WHERE AXIS_ID = " + id.ToString();
                result = Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
            // The outer test gates the whole block; the inner guards then short-circuit across its
            // eight tables. For an id found only in REPORT_AXIS, MAIN_POINT is queried first,
            // REPORT_AXIS then returns true, and the remaining six tables are skipped.
            if (!result
                && ((FConfig.Platform == ProjectPlatform.GEODESIGNER) && (FConfig.ProjectType != ProjectType.TRACKSURVEY)))
            {
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM MAIN_POINT WHERE AXIS = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM REPORT_AXIS WHERE AXIS = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM REPORT_WIDENING WHERE AXIS = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM DD_POINTS WHERE REF_AXIS = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM GVP_POINTS WHERE REF_AXIS = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM GVP_DD_CATALOG WHERE REF_AXIS = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM GVP_RESULT WHERE REF_AXIS = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM GVP_FOF_CATALOG WHERE REF_AXIS = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
            }
        }
        finally
        {
            if (command != null)
                ((IDisposable)command).Dispose();
        }
        databaseContext.DbManager.Close();
        return result;
    }

    /// <summary>
    /// As with alignments, only IIdentifiable reference tracks are checked; any other kind reports
    /// unused.
    /// </summary>
    public override bool IsReferenceTrackUsed(ReferenceTrack a)
    {
        if (a is IIdentifiable)
            return IsReferenceTrackUsed(((IIdentifiable)a).Id);
        return false;
    }

    /// <summary>
    /// Same stop-at-first-hit scheme as IsAlignmentUsed, but no probe runs unconditionally. GENERAL
    /// is checked for GEDOIMS, REF_TRACK_SYSTEM for VORSYS, then eight tables on GEODESIGNER
    /// outside TRACKSURVEY. A configuration matching none of these returns false with no query
    /// issued, though Open and Close are still called.
    /// </summary>
    internal override bool IsReferenceTrackUsed(int id)
    {
        bool result = false;
        DbCommand command = databaseContext.DbManager.Open(true);
        try
        {
            // result starts false, so only the project type decides whether this first probe runs.
            if (!result && (FConfig.ProjectType == ProjectType.GEDOIMS))
            {
                command.CommandText = "SELECT ID FROM GENERAL WHERE CURRENT_REFERENCE_ID = " + id.ToString();
                result = Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
            if (!result && (FConfig.ProjectType == ProjectType.VORSYS))
            {
                command.CommandText = "SELECT ID FROM REF_TRACK_SYSTEM WHERE CURRENT_REFERENCE_ID = " + id.ToString();
                result = Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
            // On a GEODESIGNER project that is not TRACKSURVEY, MAIN_POINT is tried first and the
            // CL catalogs last; a hit in any table skips all tables after it.
            if (!result
                && ((FConfig.Platform == ProjectPlatform.GEODESIGNER) && (FConfig.ProjectType != ProjectType.TRACKSURVEY)))
            {
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM MAIN_POINT WHERE REF_TRACK = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM REFERENCE_TRACK_AXIS WHERE TR_AXIS = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM REF_TRACK_OFFSETS WHERE TR_AXIS = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM REF_TRACK_AXIS_CL WHERE TR_AXIS = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM CPOINTS_CATALOG WHERE REF_TRACK = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM KPOINTS_CATALOG WHERE REF_TRACK = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM CPOINTS_CATALOG_CL WHERE REF_TRACK = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
                if (!result)
                {
                    command.CommandText = "SELECT ID FROM KPOINTS_CATALOG_CL WHERE REF_TRACK = " + id.ToString();
                    result = Convert.ToInt32(command.ExecuteScalar()) > 0;
                }
            }
        }
        finally
        {
            if (command != null)
                ((IDisposable)command).Dispose();
        }
        databaseContext.DbManager.Close();
        return result;
    }

}
