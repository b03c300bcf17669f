/*
 * Holds one quality report as a row of a SQLite table and keeps the in-memory fields and that row
 * in step. Each public setter hands its backing field, the new value, the row Id and a column to
 * Table.UpdateAttribute, so an assignment goes through the table using the current Id. New rows
 * come from Init, which inserts and takes the returned id. Existing rows come from GetById,
 * LoadById or FromReader, which fill the fields directly. Delete removes the reference track, the
 * row, and the report setups and setting items tied to this report, then resets Id.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using AlneLor.Data.Common;
using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.Provider;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using DbCommand = System.Data.Common.DbCommand;
using DbDataReader = System.Data.Common.DbDataReader;
using EColumns = AlneLor.Data.TrackSurvey.Ado.Tables.TableQualityreport.EColumns;

internal class QualityReportRecord:Qualityreport, IIdentifiable
{
    /// <summary>
    /// One table description is shared by all instances, and Table exposes it to other code.
    /// </summary>
    private static readonly TableQualityreport s_table = new TableQualityreport();
    private DatabaseContext _context;
    private int _id;
    private string _name;
    private string _title;
    private string _project;
    private string _strecke;
    private string _abschnitt;
    private string _bezug;
    private string _grundlage;
    private string _trasse;
    private string _gradient;
    private string _dateMeasurement;
    private string _dateCreation;
    private int _misc;
    /// <summary>
    /// Null when the row has no track; InsertEntry stores a null track, so fresh records start
    /// without one.
    /// </summary>
    private ReferenceTrack? _referenceTrack;
    /// <summary>
    /// The chainages are kept as four doubles, a major and a minor part for begin and end, and are
    /// combined into KmChainage only in the public properties.
    /// </summary>
    private double _chainageBeginL;
    private double _chainageBeginR;
    private double _chainageEndL;
    private double _chainageEndR;
    private DbManager Manager => _context.DbManager;
    public static TableQualityreport Table => s_table;
    public int Id { get => _id; private set => _id = value; }
    public override string Name { get => _name;
        set => SetName(value);
    }

    public override string Title { get => _title;
        set => SetTitle(value);
    }

    public override string Project { get => _project;
        set => SetProject(value);
    }

    public override string Strecke { get => _strecke;
        set => SetStrecke(value);
    }

    public override string Abschnitt { get => _abschnitt;
        set => SetAbschnitt(value);
    }

    public override string Bezug { get => _bezug;
        set => SetBezug(value);
    }

    public override string Grundlage { get => _grundlage;
        set => SetGrundlage(value);
    }

    public override string Trasse { get => _trasse;
        set => SetTrasse(value);
    }

    public override string Gradient { get => _gradient;
        set => SetGradient(value);
    }

    public override string DateMeasurement { get => _dateMeasurement;
        set => SetDateMeasurement(value);
    }
    public override string DateCreation { get => _dateCreation; set => SetDateCreation(value); }
    public override int Misc { get => _misc; set => SetMisc(value); }
    public override ReferenceTrack? ReferenceTrack { get => _referenceTrack;
        set => SetReferenceTrack(value);
    }

    private double ChainageBeginL { get => _chainageBeginL; set => SetChainageBeginL(value); }
    private double ChainageBeginR { get => _chainageBeginR; set => SetChainageBeginR(value); }
    private double ChainageEndL { get => _chainageEndL; set => SetChainageEndL(value); }
    private double ChainageEndR { get => _chainageEndR; set => SetChainageEndR(value); }
    /// <summary>
    /// Setting ChainageBegin writes ChainageMajor and then ChainageMinor through two separate
    /// column updates.
    /// </summary>
    public override KmChainage ChainageBegin { get => new(ChainageBeginL, ChainageBeginR);
        set
        {
            ChainageBeginL = value.ChainageMajor;
            ChainageBeginR = value.ChainageMinor;
        }
    }
    /// <summary>
    /// Same split as ChainageBegin, for the two end columns.
    /// </summary>
    public override KmChainage ChainageEnd { 
        get => new(ChainageEndL, ChainageEndR);
        set
        {
            ChainageEndL = value.ChainageMajor;
            ChainageEndR = value.ChainageMinor;
        }
    }
    private void SetName(string value)
    {
        // UpdateAttribute gets the field by ref with Id, column and manager; every setter below
        // repeats this pattern with its own column.
        Table.UpdateAttribute(ref _name, value, Id, EColumns.Name, Manager);
    }
        
    private void SetTitle(string value)
    {
        Table.UpdateAttribute(ref _title, value, Id, EColumns.Title, Manager);
    }
        
    private void SetProject(string value)
    {
        Table.UpdateAttribute(ref _project, value, Id, EColumns.Project, Manager);
    }
        
    private void SetStrecke(string value)
    {
        Table.UpdateAttribute(ref _strecke, value, Id, EColumns.Strecke, Manager);
    }
        
    private void SetAbschnitt(string value)
    {
        Table.UpdateAttribute(ref _abschnitt, value, Id, EColumns.Abschnitt, Manager);
    }
        
    private void SetBezug(string value)
    {
        Table.UpdateAttribute(ref _bezug, value, Id, EColumns.Bezug, Manager);
    }
        
    private void SetGrundlage(string value)
    {
        Table.UpdateAttribute(ref _grundlage, value, Id, EColumns.Grundlage, Manager);
    }
        
    private void SetTrasse(string value)
    {
        Table.UpdateAttribute(ref _trasse, value, Id, EColumns.Trasse, Manager);
    }
        
    private void SetGradient(string value)
    {
        Table.UpdateAttribute(ref _gradient, value, Id, EColumns.Gradient, Manager);
    }
        
    private void SetDateMeasurement(string value)
    {
        Table.UpdateAttribute(ref _dateMeasurement, value, Id, EColumns.DateMeasurement, Manager);
    }
        
    /// <summary>
    /// The DateCreation property is stored in the DateReport column.
    /// </summary>
    private void SetDateCreation(string value)
    {
        Table.UpdateAttribute(ref _dateCreation, value, Id, EColumns.DateReport, Manager);
    }
        
    private void SetMisc(int value)
    {
        Table.UpdateAttribute(ref _misc, value, Id, EColumns.Misc, Manager);
    }

    private void SetChainageBeginL(double value)
    {
        Table.UpdateAttribute(ref _chainageBeginL, value, Id, EColumns.ChainageBeginL, Manager);
    }
        
    private void SetChainageBeginR(double value)
    {
        Table.UpdateAttribute(ref _chainageBeginR, value, Id, EColumns.ChainageBeginR, Manager);
    }
        
    private void SetChainageEndL(double value)
    {
        Table.UpdateAttribute(ref _chainageEndL, value, Id, EColumns.ChainageEndL, Manager);
    }
        
    private void SetChainageEndR(double value)
    {
        Table.UpdateAttribute(ref _chainageEndR, value, Id, EColumns.ChainageEndR, Manager);
    }
        
    /// <summary>
    /// The current reference track is deleted before a different one is stored. Assigning the same
    /// instance again keeps it.
    /// </summary>
    private void SetReferenceTrack(ReferenceTrack? value)
    {
        if (!ReferenceEquals(_referenceTrack, value))
            _referenceTrack?.Delete();
        // Both values are cast to SqliteReferenceTrack, so a track of any other ReferenceTrack
        // type throws InvalidCastException here.
        _referenceTrack = Table.UpdateReferenceIfChanged((SqliteReferenceTrack?)_referenceTrack, (SqliteReferenceTrack?)value, Id, EColumns.Track, Manager);
    }

    /// <summary>
    /// Creates an unsaved record whose Id is DefaultId, and no row exists until Init runs or a load
    /// fills it.
    /// </summary>
    public QualityReportRecord(DatabaseContext context)
    {
        _context = context;
        Id = DbMisc.DefaultId;

    }

    public QualityReportRecord(DatabaseContext context, string name):this(context)
    {
        Init(name);
    }

    /// <summary>
    /// Inserts a new row with the given name, empty texts, NaN chainages and misc 0. Calling it on
    /// a record that already has a row inserts another row and moves Id to the new one.
    /// </summary>
    public override void Init(string name)
    {
        InitValues(name, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, Double.NaN, Double.NaN, Double.NaN, Double.NaN, 0);
    }
        
    /// <summary>
    /// Same insert as the short overload, but with every column given; misc is always 0 here.
    /// </summary>
    public override void Init(string name, string title, string project, string strecke, string abschnitt, string bezug,
                              string grundlage,
                              string trasse, string gradient, string dateMeasurement, string dateReport,
                              double chainageBeginL, double chainageBeginR, double chainageEndL, double chainageEndR)
    {
        InitValues(name, title, project, strecke, abschnitt, bezug,
            grundlage, trasse, gradient, dateMeasurement, dateReport, chainageBeginL,
            chainageBeginR, chainageEndL, chainageEndR, 0);
    }
        
    public void LoadById(int id)
    {
        Table.ReadEntryById(_context.DbManager, id, ReadFromReader);
    }

    /// <summary>
    /// Re-reads every field from the row with the current Id, replacing the in-memory values.
    /// </summary>
    public override void Reload()
    {
        LoadById(Id);
    }

    /// <summary>
    /// Assigns the backing fields directly, so loading makes no UpdateAttribute calls. The
    /// chainages fall back to NaN through GetOptional, the same value Init stores when none are
    /// given, and the track id is resolved through LoadReferenceTrack.
    /// </summary>
    private void ReadFromReader(DbDataReader reader)
    {
        DbReaderHelper<EColumns> helper = new(reader, Table);
        Id = helper.GetInteger(EColumns.Id);
        _name = helper.GetString(EColumns.Name);
        _title = helper.GetString(EColumns.Title);
        _project = helper.GetString(EColumns.Project);
        _strecke = helper.GetString(EColumns.Strecke);
        _abschnitt = helper.GetString(EColumns.Abschnitt);
        _bezug = helper.GetString(EColumns.Bezug);
        _grundlage = helper.GetString(EColumns.Grundlage);
        _trasse = helper.GetString(EColumns.Trasse);
        _gradient = helper.GetString(EColumns.Gradient);
        _dateMeasurement = helper.GetString(EColumns.DateMeasurement);
        _dateCreation = helper.GetString(EColumns.DateReport);
        _misc = helper.GetInteger(EColumns.Misc);
        _referenceTrack = helper.GetObject<SqliteReferenceTrack>(EColumns.Track, LoadReferenceTrack);
        _chainageBeginL = helper.GetOptional(EColumns.ChainageBeginL, double.NaN);
        _chainageBeginR = helper.GetOptional(EColumns.ChainageBeginR, double.NaN);
        _chainageEndL = helper.GetOptional(EColumns.ChainageEndL, double.NaN);
        _chainageEndR = helper.GetOptional(EColumns.ChainageEndR, double.NaN);
    }
        
        
    /// <summary>
    /// Builds a record from the reader's current row, which the caller positions; the signature
    /// fits the createItem factory of DbMisc.ReadList and ReadListInTransaction.
    /// </summary>
    internal static QualityReportRecord FromReader(DatabaseContext context, DbDataReader reader)
    {
        QualityReportRecord record = new(context);
        record.ReadFromReader(reader);
        return record;
    }
        
    public static QualityReportRecord GetById(DatabaseContext context, int id)
    {
        QualityReportRecord record = new(context);
        record.LoadById(id);

        return record;
    }
    
    /// <summary>
    /// The fields are set before the insert, and Id stays DefaultId until InsertEntry returns. The
    /// long id from the insert is then narrowed to int.
    /// </summary>
    private void InitValues(string name, string title, string project, string strecke, string abschnitt, string bezug,
                            string grundlage, string trasse, string gradient, string dateMeasurement, string dateReport,
                            double chainageBeginL, double chainageBeginR, double chainageEndL, double chainageEndR, int misc)
    {
        Id = DbMisc.DefaultId;

        _name = name;
        _title = title;
        _project = project;
        _strecke = strecke;
        _abschnitt = abschnitt;
        _bezug = bezug;
        _grundlage = grundlage;
        _trasse = trasse;
        _gradient = gradient;
        _dateMeasurement = dateMeasurement;
        _dateCreation = dateReport;
        _misc = misc;
        _chainageBeginL = chainageBeginL;
        _chainageBeginR = chainageBeginR;
        _chainageEndL = chainageEndL;
        _chainageEndR = chainageEndR;

        // The command comes from DbManager.Open(true) and is disposed in the finally block whether
        // or not the insert succeeds.
        DbCommand command = _context.DbManager.Open(true);
        try
        {
            Id = (int)InsertEntry(command, name, title, project, strecke, abschnitt, bezug, grundlage, trasse, gradient,
                                  dateMeasurement, dateReport, chainageBeginL, chainageBeginR, chainageEndL,
                                  chainageEndR, misc);
        }
        finally
        {
            if (command is IDisposable disposable)
                disposable.Dispose();
        }
        _context.DbManager.Close();
    }
        
    /// <summary>
    /// Binds every column of DefaultInsertQuery: Id and Track as null, the text columns as strings,
    /// and misc and the four chainages as typed values. CheckParameters runs before execution, and
    /// the scalar result is read as the new row id; it must be a long or the cast throws.
    /// </summary>
    private static long InsertEntry(DbCommand command, string name, string title, string project, string strecke,
                                    string abschnitt, string bezug, string grundlage, string trasse, string gradient,
                                    string dateMeasurement, string dateReport, double chainageBeginL,
                                    double chainageBeginR, double chainageEndL, double chainageEndR, int misc)
    {
        command.CommandText = Table.DefaultInsertQuery;

        TableBase<EColumns>.AddStringParameter(command, EColumns.Id, null);
        TableBase<EColumns>.AddStringParameter(command, EColumns.Name, name);
        TableBase<EColumns>.AddStringParameter(command, EColumns.Title, title);
        TableBase<EColumns>.AddStringParameter(command, EColumns.Project, project);
        TableBase<EColumns>.AddStringParameter(command, EColumns.Strecke, strecke);
        TableBase<EColumns>.AddStringParameter(command, EColumns.Abschnitt, abschnitt);
        TableBase<EColumns>.AddStringParameter(command, EColumns.Bezug, bezug);
        TableBase<EColumns>.AddStringParameter(command, EColumns.Grundlage, grundlage);
        TableBase<EColumns>.AddStringParameter(command, EColumns.Trasse, trasse);
        TableBase<EColumns>.AddStringParameter(command, EColumns.Gradient, gradient);
        TableBase<EColumns>.AddStringParameter(command, EColumns.DateMeasurement, dateMeasurement);
        TableBase<EColumns>.AddStringParameter(command, EColumns.DateReport, dateReport);
        TableBase<EColumns>.AddStringParameter(command, EColumns.Track, null);
        TableBase<EColumns>.AddParameterValue<int>(command, EColumns.Misc, misc);
        TableBase<EColumns>.AddParameterValue<double>(command, EColumns.ChainageBeginL, chainageBeginL);
        TableBase<EColumns>.AddParameterValue<double>(command, EColumns.ChainageBeginR, chainageBeginR);
        TableBase<EColumns>.AddParameterValue<double>(command, EColumns.ChainageEndL, chainageEndL);
        TableBase<EColumns>.AddParameterValue<double>(command, EColumns.ChainageEndR, chainageEndR);

        Table.CheckParameters(command);

        return (long)command.ExecuteScalar();
    }

    /// <summary>
    /// The reference track goes first, then the row, then the children found through this record,
    /// so Id must stay valid until they are gone and is reset only after Close. On failure the
    /// manager is marked for rollback and closed before the exception is rethrown.
    /// </summary>
    public override void Delete()
    {
        DbCommand command = _context.DbManager.Open(true);
        try
        {
            ReferenceTrack?.Delete();
            s_table.DeleteEntryWithId(command, Id);
            DeleteChildren();
        }
        catch
        {
            _context.DbManager.RollBack = true;
            _context.DbManager.Close();
            throw;
        }
        finally
        {
            if (command is IDisposable disposable)
                disposable.Dispose();
        }

        _context.DbManager.Close();

        Id = DbMisc.DefaultId;
    }

    /// <summary>
    /// Setups and setting items are deleted one at a time. A failure anywhere stops the remaining
    /// deletions, and the exception is passed on to the caller, breaking first into an attached debugger.
    /// </summary>
    private void DeleteChildren()
    {
        try
        {
            // Each setup is cast to DbReportSetup before Delete, so any other setup type throws
            // here and stops the deletion.
            var setups = DbReportSetup.ListForQualityReport(_context, this);

            foreach (var setup in setups)
            {
                ((DbReportSetup)setup).Delete();
            }

            var entries = ReportSettingItem.ListByQualityReport(_context, this);

            foreach (var entry in entries)
            {
                entry.Delete();
            }


        }
        catch
        {
            if (Debugger.IsAttached)
                Debugger.Break();
            throw;
        }
    }

    /// <summary>
    /// A hash is returned only when all setups of this report share one: hashes {a, a} give a,
    /// while {a, b} or no setups give an empty string. The loop only reads the single element of
    /// the set.
    /// </summary>
    public override string GetTrackHash()
    {
        var asd = DbReportSetup.ListForQualityReport(_context, this).TransformToSet(a => a.TrackHash);

        if (asd.Count == 1)
        {
            foreach (var x in asd)
            {
                return x;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// An empty hash covers both the no-setup case and the case of setups that disagree. Otherwise
    /// the setups are listed a second time and the first one's TrackName is used.
    /// </summary>
    public override string GetTrackName()
    {
        if(GetTrackHash() == string.Empty)

            return string.Empty;

        var reportSetups = DbReportSetup.ListForQualityReport(_context, this);

        if (reportSetups.Count > 0)
        {
            return reportSetups[0].TrackName;
        }

        return string.Empty;
    }

    /// <summary>
    /// Forwards to each report setup of this report, since the record itself holds no deltas.
    /// </summary>
    public override void InvalidateDeltas()
    {
        var reportSetups = DbReportSetup.ListForQualityReport(_context, this);

        foreach (ReportSetup reportSetup in reportSetups)
        {
            reportSetup.InvalidateDeltas();
        }
    }

    /// <summary>
    /// Delegates to the shared table description using the caller's command.
    /// </summary>
    public static void CreateTable(DbCommand command)
    {
        s_table.CreateTable(command);
    }

    /// <summary>
    /// Loader passed to GetObject in ReadFromReader, which resolves the stored track id in this
    /// record's context.
    /// </summary>
    private SqliteReferenceTrack LoadReferenceTrack(int id)
    {
        return SqliteReferenceTrack.FindById(id, _context, false);
    }
}
