/*
 * Represents one survey point of a report as a row in the report-entry table and keeps that row's
 * columns mirrored in private fields. A new instance holds only the default Id; the Init overloads
 * pass their values to CreateEntry, which fills the fields, inserts the row and saves the linked
 * main points in one opened manager session. FillById, ReadEntry and LoadAllForSetup instead fill
 * the fields straight from a reader and then load the main-point index list. After that, most
 * public setters write each change through the shared static table object using the current Id.
 * Static helpers return the first and last chainage for a quality report, either from a query or
 * by loading and sorting entries.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data.Misc;
using AlneLor.Data.Misc.Ado;
using AlneLor.Data.Provider;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using DbMisc = AlneLor.Data.TrackSurvey.Ado.DbMisc;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using static AlneLor.Data.TrackSurvey.Enums;

/// <summary>
/// Speichert die Informationen, die für einen einzelnen Messpunkt in der Staunagel-Ausgabe und im Qualitätsbericht erfasst
/// werden sollen.
/// </summary>
internal class SurveyReportEntry : ReportEntry, IDeletable, IIdentifiable
{
    #region types and variables

    /// <summary>
    /// Zeigt auf das Hauptobjekt.
    /// <remarks>Macht sich für die Größe kein Kopf.</remarks>
    /// </summary>
    private DatabaseContext _context;

    /// <summary>
    /// Every numeric value starts as NaN, which marks "no value"; ReadValues uses the same NaN
    /// default for missing optional columns, so both paths agree on what an absent value looks
    /// like.
    /// </summary>
    private double _chainageMajor = double.NaN;
    private double _chainageMinor = double.NaN;
    private string _name = string.Empty;
    private string _code = string.Empty;
    private string _time = string.Empty;
    /// <summary>
    /// Cached main-point index list; it is filled by LoadMainPoints or CreateEntry and replaced by
    /// ReplaceMainPoints, and it is separate from the ReportEntryMainPoint rows that GetMainPoints
    /// reads from the database.
    /// </summary>
    private List<MainpointWithIndex> _mainPoints = new List<MainpointWithIndex>();
    private EOrigin _origin;
    private double _stakeoutLateral = double.NaN;
    private double _stakeoutHeight = double.NaN;
    private double _stakeoutCant = double.NaN;
    private double _trackDeltaLateral = double.NaN;
    private double _trackDeltaHeight = double.NaN;
    private double _trackDeltaCant = double.NaN;
    private double _stakeoutZHeight = double.NaN;
    private double _gradientZHeight = double.NaN;
    private double _localStationMajor = double.NaN;
    private double _localStationMinor = double.NaN;
    private double _trafoDeviation = double.NaN;
    private int _misc;
    private int _id;
    private ReportSetup _setupReport;

    /// <summary>
    /// A single table helper shared by all instances; every read, insert, update and delete in this
    /// class goes through it, together with the manager of the instance's context.
    /// </summary>
    private static readonly TableReportEntry _table = new TableReportEntry();

    #endregion

    #region shortcuts

    private DbManager Manager => _context.DbManager;

    /// <summary>
    /// Verwaltet die Datenbanktabellenzugriffe.
    /// </summary>
    public static TableReportEntry Table => _table;

    /// <inheritdoc />
    public int Id
    {
        get => _id;
        set => _id = value;
    }

    /// <inheritdoc />
    public ReportSetup SetupReport
    {
        get => _setupReport;
        // Casts both the old and the new value to DbReportSetup, so a non-null ReportSetup of any
        // other type makes this setter throw an InvalidCastException.
        set => SetSetupReport(value);
    }

    private double ChainageMajor
    {
        get => _chainageMajor;
        set => SetChainageMajor(value);
    }

    private double ChainageMinor
    {
        get => _chainageMinor;
        set => SetChainageMinor(value);
    }

    /// <inheritdoc />
    public string Name
    {
        get => _name;
        set => SetName(value);
    }

    /// <inheritdoc />
    public string Code
    {
        get => _code;
        set => SetCode(value);
    }

    /// <inheritdoc />
    public string Time
    {
        get => _time;
        set => SetTime(value);
    }

    /// <inheritdoc />
    public List<MainpointWithIndex> MainPoints
    {
        get => _mainPoints;
        set => SetMainPoints(value);
    }

    /// <inheritdoc />
    public EOrigin Origin
    {
        get => _origin;
        set => SetOrigin(value);
    }

    /// <inheritdoc />
    public double StakeoutLateral
    {
        get => _stakeoutLateral;
        set => SetStakeoutLateral(value);
    }

    /// <inheritdoc />
    public double StakeoutHeight
    {
        get => _stakeoutHeight;
        set => SetStakeoutHeight(value);
    }

    /// <inheritdoc />
    public double StakeoutCant
    {
        get => _stakeoutCant;
        set => SetStakeoutCant(value);
    }

    /// <inheritdoc />
    public double TrackDeltaLateral
    {
        get => _trackDeltaLateral;
        set => SetTrackDeltaLateral(value);
    }

    /// <inheritdoc />
    public double TrackDeltaHeight
    {
        get => _trackDeltaHeight;
        set => SetTrackDeltaHeight(value);
    }

    /// <inheritdoc />
    public double TrackDeltaCant
    {
        get => _trackDeltaCant;
        set => SetTrackDeltaCant(value);
    }

    /// <inheritdoc />
    public double StakeoutZHeight
    {
        get => _stakeoutZHeight;
        set => SetStakeoutZHeight(value);
    }

    /// <inheritdoc />
    public double GradientZHeight
    {
        get => _gradientZHeight;
        set => SetGradientZHeight(value);
    }

    public double LocalStationMajor
    {
        get => _localStationMajor;
        set => SetLocalStationMajor(value);
    }

    public double LocalStationMinor
    {
        get => _localStationMinor;
        set => SetLocalStationMinor(value);
    }

    /// <inheritdoc />
    public double TrafoDeviation
    {
        get => _trafoDeviation;
        set => SetTrafoDeviation(value);
    }

    /// <summary>
    /// Enthält eine mit eingescannt markierung von anderen EDMs.
    /// </summary>
    public int Misc
    {
        get => _misc;
        set => SetMisc(value);
    }

    /// <inheritdoc />
    public KmChainage Chainage
    {
        get => new KmChainage(ChainageMajor, ChainageMinor);
        set
        {
            // Major and minor are written through two separate setters, so one assignment of
            // Chainage leads to two UpdateAttribute calls, one per column.
            ChainageMajor = value.ChainageMajor;
            ChainageMinor = value.ChainageMinor;
        }
    }

    /// <inheritdoc />
    public KmChainage LocalStation
    {
        get => new KmChainage(LocalStationMajor, LocalStationMinor);
        set
        {
            LocalStationMajor = value.ChainageMajor;
            LocalStationMinor = value.ChainageMinor;
        }
    }

    private void SetChainageMajor(double value)
    {
        // Each Set method hands the backing field by ref, the new value, the current Id and its
        // own column to UpdateAttribute, so the field and the stored column are handled in one
        // call; ReadValues and CreateEntry assign the fields directly and do not go through these
        // methods.
        Table.UpdateAttribute(ref _chainageMajor, value, Id, TableReportEntry.EColumns.ChainageHi, Manager);
    }

    private void SetChainageMinor(double value)
    {
        Table.UpdateAttribute(ref _chainageMinor, value, Id, TableReportEntry.EColumns.ChainageLo, Manager);
    }

    private void SetName(string value)
    {
        Table.UpdateAttribute(ref _name, value, Id, TableReportEntry.EColumns.Name, Manager);
    }

    private void SetCode(string value)
    {
        Table.UpdateAttribute(ref _code, value, Id, TableReportEntry.EColumns.Code, Manager);
    }

    private void SetTime(string value)
    {
        Table.UpdateAttribute(ref _time, value, Id, TableReportEntry.EColumns.Time, Manager);
    }

    private void SetOrigin(EOrigin value)
    {
        Table.UpdateAttribute(ref _origin, value, Id, TableReportEntry.EColumns.Origin, Manager);
    }

    private void SetStakeoutLateral(double value)
    {
        Table.UpdateAttribute(ref _stakeoutLateral, value, Id, TableReportEntry.EColumns.Lateral, Manager);
    }

    private void SetStakeoutHeight(double value)
    {
        Table.UpdateAttribute(ref _stakeoutHeight, value, Id, TableReportEntry.EColumns.Height, Manager);
    }

    private void SetStakeoutCant(double value)
    {
        Table.UpdateAttribute(ref _stakeoutCant, value, Id, TableReportEntry.EColumns.Cant, Manager);
    }

    private void SetTrackDeltaLateral(double value)
    {
        Table.UpdateAttribute(ref _trackDeltaLateral, value, Id, TableReportEntry.EColumns.TrackDeltaLateral, Manager);
    }

    private void SetTrackDeltaHeight(double value)
    {
        Table.UpdateAttribute(ref _trackDeltaHeight, value, Id, TableReportEntry.EColumns.TrackDeltaHeight, Manager);
    }

    private void SetTrackDeltaCant(double value)
    {
        Table.UpdateAttribute(ref _trackDeltaCant, value, Id, TableReportEntry.EColumns.TrackDeltaCant, Manager);
    }

    private void SetStakeoutZHeight(double value)
    {
        Table.UpdateAttribute(ref _stakeoutZHeight, value, Id, TableReportEntry.EColumns.StakeoutZHeight, Manager);
    }

    private void SetGradientZHeight(double value)
    {
        Table.UpdateAttribute(ref _gradientZHeight, value, Id, TableReportEntry.EColumns.GradientZHeight, Manager);
    }

    private void SetLocalStationMajor(double value)
    {
        Table.UpdateAttribute(ref _localStationMajor, value, Id, TableReportEntry.EColumns.LocalStationHi, Manager);
    }

    private void SetLocalStationMinor(double value)
    {
        Table.UpdateAttribute(ref _localStationMinor, value, Id, TableReportEntry.EColumns.LocalStationLo, Manager);
    }

    private void SetTrafoDeviation(double value)
    {
        Table.UpdateAttribute(ref _trafoDeviation, value, Id, TableReportEntry.EColumns.DeviationTrafo, Manager);
    }

    private void SetMisc(int value)
    {
        Table.UpdateAttribute(ref _misc, value, Id, TableReportEntry.EColumns.Misc, Manager);
    }

    private void SetSetupReport(ReportSetup value)
    {
        // Unlike the other setters, the result of UpdateReferenceIfChanged is stored in the field
        // here, and the column receives a reference to the setup rather than a plain value.
        _setupReport = Table.UpdateReferenceIfChanged((DbReportSetup)_setupReport, (DbReportSetup)value, Id, TableReportEntry.EColumns.ReportSetup, Manager);
    }

    private void SetMainPoints(List<MainpointWithIndex> value)
    {
        // A main-point list is not a column of this table, so the setter replaces the linked rows
        // instead of calling UpdateAttribute.
        ReplaceMainPoints(value);
    }

    #endregion

    /// <summary>
    /// Konstruktor
    /// </summary>
    public SurveyReportEntry(DatabaseContext context)
    {
        _context = context;
        // Nothing is stored yet; the row only exists after an Init overload has run or after the
        // instance has been filled from the database.
        Id = DbMisc.DefaultId;
    }

    /// <inheritdoc />
    /// <summary>
    /// Ein neues Staunagelmesspunkt-Objekt in der Datenbank anlegen. Beachtet werden nur die Werte, die für einen Staunagel-Punkt beim Anlegen wichtig sind
    /// nicht aber die Akkumulationswerte aus den einzelnen Nebenmesspunkten.
    /// </summary>
    /// <param name="setup"></param>
    /// <param name="chainage">3380m50K0</param>
    /// <param name="name"></param>
    /// <param name="number"></param>
    /// <param name="time"></param>
    /// <param name="mpEntries"></param>
    /// <param name="origin"></param>
    /// <param name="stakeoutLateral"></param>
    /// <param name="stakeoutHeight"></param>
    /// <param name="stakeoutCant"></param>
    /// <param name="trakDeltaLateral"></param>
    /// <param name="trakDeltaHeight"></param>
    /// <param name="trackDeltaCant"></param>
    /// <param name="stakeoutZHeight"></param>
    /// <param name="gradientZHeight"></param>
    /// <param name="localStation"></param>
    public void Init(
        ReportSetup setup,
        KmChainage chainage,
        string name,
        string number,
        string time,
        List<MainpointWithIndex> mpEntries,
        EOrigin origin,
        double stakeoutLateral,
        double stakeoutHeight,
        double stakeoutCant,
        double trakDeltaLateral,
        double trakDeltaHeight,
        double trackDeltaCant,
        double stakeoutZHeight,
        double gradientZHeight,
        KmChainage localStation
    )
    {
        // Packs the six loose doubles into the two triples CreateEntry expects: the stakeout
        // values first, then the track deltas. The Misc column is always written as 0 by every
        // Init overload.
        var sv0 = new LateralHeightCant(stakeoutLateral, stakeoutHeight, stakeoutCant);
        var sv1 = new LateralHeightCant(trakDeltaLateral, trakDeltaHeight, trackDeltaCant);
        CreateEntry(
            setup,
            chainage,
            name,
            number,
            time,
            mpEntries,
            origin,
            sv0,
            sv1,
            stakeoutZHeight,
            gradientZHeight,
            localStation,
            0
        );
    }

    /// <inheritdoc />
    public void Init(
        ReportSetup setup,
        KmChainage chainage,
        string name,
        string number,
        string time,
        List<MainpointWithIndex> mpEntries,
        EOrigin origin,
        LateralHeightCant staVal,
        LateralHeightCant trackDeltaValue,
        double stakeoutZHeight,
        double gradientZHeight,
        KmChainage localStation
    )
    {
        CreateEntry(
            setup,
            chainage,
            name,
            number,
            time,
            mpEntries,
            origin,
            staVal,
            trackDeltaValue,
            stakeoutZHeight,
            gradientZHeight,
            localStation,
            0
        );
    }

    /// <summary>
    /// Takes the values of another entry and writes them to the Database.
    /// </summary>
    /// <param name="other"></param>
    /// <param name="mpEntries"></param>
    /// <param name="origin"></param>
    public void Init(ReportEntry other, List<MainpointWithIndex> mpEntries, EOrigin origin)
    {
        // Copies the other entry's values into a new row of its own. The main points and the
        // origin are taken from the arguments and not from the other entry, and this instance's Id
        // becomes the Id of the newly inserted row.
        var sv0 = new LateralHeightCant(other.StakeoutLateral, other.StakeoutHeight, other.StakeoutCant);
        var sv1 = new LateralHeightCant(other.TrackDeltaLateral, other.TrackDeltaHeight, other.TrackDeltaCant);

        CreateEntry(
            other.SetupReport,
            other.Chainage,
            other.Name,
            other.Code,
            other.Time,
            mpEntries,
            origin,
            sv0,
            sv1,
            other.StakeoutZHeight,
            other.GradientZHeight,
            other.LocalStation,
            0
        );
    }

    /// <inheritdoc />
    public void Init()
    {
        // Inserts the values this instance currently holds as a new row. CreateEntry first resets
        // the Id to the default, so an instance that was already stored receives a second row with
        // a new Id instead of an update of the old one.
        var sv0 = new LateralHeightCant(StakeoutLateral, StakeoutHeight, StakeoutCant);
        var sv1 = new LateralHeightCant(TrackDeltaLateral, TrackDeltaHeight, TrackDeltaCant);

        CreateEntry(
            SetupReport,
            Chainage,
            Name,
            Code,
            Time,
            MainPoints,
            Origin,
            sv0,
            sv1,
            StakeoutZHeight,
            GradientZHeight,
            LocalStation,
            0
        );
    }

    /// <summary>
    /// Reads the row with the given id through the ReadValues callback and only then loads the main
    /// points, because LoadMainPoints passes this instance, whose Id has just been set from the
    /// row.
    /// </summary>
    public void FillById(int id)
    {
        Table.ReadEntryById(_context.DbManager, id, ReadValues);

        LoadMainPoints();
    }

    /// <summary>
    /// Ein bestehendes Staunagelmesspunkt-Objekt aus der Datenbank einlesen.
    /// </summary>
    /// <param name="reader"></param>
    private void ReadValues(DbDataReader reader)
    {
        // Fields are assigned directly rather than through the properties, so reading a row never
        // triggers update calls back to the table. Optional columns fall back to an empty string,
        // EOrigin.Unknown or NaN; Id, ChainageHi, ChainageLo and Misc are read without a fallback.
        var helper = new DbReaderHelper<TableReportEntry.EColumns>(reader, Table);

        int tempId = helper.GetInteger(TableReportEntry.EColumns.Id);
        Id = tempId;
        // The setup is resolved from its stored id through the LoadReportSetup callback, which
        // loads a DbReportSetup from the same context.
        _setupReport = helper.GetObject(TableReportEntry.EColumns.ReportSetup, LoadReportSetup);
        _chainageMajor = helper.GetDouble(TableReportEntry.EColumns.ChainageHi);
        _chainageMinor = helper.GetDouble(TableReportEntry.EColumns.ChainageLo);
        _name = helper.GetOptional(TableReportEntry.EColumns.Name, string.Empty);
        _code = helper.GetOptional(TableReportEntry.EColumns.Code, string.Empty);
        _time = helper.GetOptional(TableReportEntry.EColumns.Time, string.Empty);
        _origin = helper.GetOptional(TableReportEntry.EColumns.Origin, EOrigin.Unknown);
        _stakeoutLateral = helper.GetOptional(TableReportEntry.EColumns.Lateral, double.NaN);
        _stakeoutHeight = helper.GetOptional(TableReportEntry.EColumns.Height, double.NaN);
        _stakeoutCant = helper.GetOptional(TableReportEntry.EColumns.Cant, double.NaN);
        _trackDeltaLateral = helper.GetOptional(TableReportEntry.EColumns.TrackDeltaLateral, double.NaN);
        _trackDeltaHeight = helper.GetOptional(TableReportEntry.EColumns.TrackDeltaHeight, double.NaN);
        _trackDeltaCant = helper.GetOptional(TableReportEntry.EColumns.TrackDeltaCant, double.NaN);
        _stakeoutZHeight = helper.GetOptional(TableReportEntry.EColumns.StakeoutZHeight, double.NaN);
        _gradientZHeight = helper.GetOptional(TableReportEntry.EColumns.GradientZHeight, double.NaN);
        _localStationMajor = helper.GetOptional(TableReportEntry.EColumns.LocalStationHi, double.NaN);
        _localStationMinor = helper.GetOptional(TableReportEntry.EColumns.LocalStationLo, double.NaN);
        _trafoDeviation = helper.GetOptional(TableReportEntry.EColumns.DeviationTrafo, double.NaN);
        _misc = helper.GetInteger(TableReportEntry.EColumns.Misc);
    }

    /// <summary>
    /// Builds an entry from the row the reader currently points at, so the caller is the one that
    /// advances the reader; the main points are loaded only after ReadValues has set the Id.
    /// </summary>
    internal static SurveyReportEntry ReadEntry(DatabaseContext context, DbDataReader reader)
    {
        SurveyReportEntry re = new SurveyReportEntry(context);
        re.ReadValues(reader);
        re.LoadMainPoints();
        return re;
    }

    /// <summary>
    /// Ein bestehendes Staunagelmesspunkt-Objekt aus der Datenbank einlesen und verbundene MP-Werte ggfs nachlesen.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="id">Die eindeutige Id des Objekts.</param>
    /// <returns></returns>
    public static SurveyReportEntry LoadEntry(DatabaseContext context, int id)
    {
        SurveyReportEntry re = new SurveyReportEntry(context);
        re.FillById(id);
        return re;
    }

    /// <summary>
    /// All fields are set before the insert, so if the insert fails the instance still holds the
    /// new values while its Id stays at the default.
    /// </summary>
    private void CreateEntry(
        ReportSetup setup,
        KmChainage chainage,
        string name,
        string number,
        string time,
        List<MainpointWithIndex> mpEntries,
        EOrigin origin,
        LateralHeightCant staVal,
        LateralHeightCant trackDeltaVal,
        double stakeoutZHeight,
        double gradientZHeight,
        KmChainage localStation,
        int misc
    )
    {
        Id = DbMisc.DefaultId;
        _setupReport = setup;
        _chainageMajor = chainage.ChainageMajor;
        _chainageMinor = chainage.ChainageMinor;
        _name = name;
        _code = number;
        _time = time;
        // A null list is kept as an empty list in the field, but SaveMainPoints below receives the
        // argument as it was passed.
        _mainPoints = mpEntries ?? new List<MainpointWithIndex>();
        _origin = origin;
        _stakeoutLateral = staVal.Lateral;
        _stakeoutHeight = staVal.Height;
        _stakeoutCant = staVal.Cant;
        _trackDeltaLateral = trackDeltaVal.Lateral;
        _trackDeltaHeight = trackDeltaVal.Height;
        _trackDeltaCant = trackDeltaVal.Cant;
        _stakeoutZHeight = stakeoutZHeight;
        _gradientZHeight = gradientZHeight;
        _localStationMajor = localStation.ChainageMajor;
        _localStationMinor = localStation.ChainageMinor;
        _misc = misc;

        // Open returns a command that is disposed in the finally block. The manager itself is
        // closed in the same block, after the command.
        var cmd = _context.DbManager.Open(true);

        try
        {
            // The insert has to come before SaveMainPoints, because the main-point links are saved
            // for this instance and need the new Id. The scalar is read as a long and narrowed to
            // int.
            Id = (int)InsertEntry(cmd, setup, chainage, name, number, time, origin, staVal, trackDeltaVal,
                        stakeoutZHeight, gradientZHeight, localStation, misc
            );

            ReportEntryMainPointItem.SaveMainPoints(_context, this, mpEntries);
        }
        catch (Exception)
        {
            // Marks the session for rollback before the exception is passed on, so the manager can
            // discard the partly written row and links when it is closed in the finally block.
            _context.DbManager.RollBack = true;
            throw;
        }
        finally
        {
            cmd?.Dispose();
            _context.DbManager.Close();
        }
    }

    private static long InsertEntry(
        DbCommand cmd,
        ReportSetup setup,
        KmChainage chainage,
        string name,
        string number,
        string time,
        EOrigin origin,
        LateralHeightCant staVal,
        LateralHeightCant trackDeltaVal,
        double stakeoutZHeight,
        double gradientZHeight,
        KmChainage localStation, int misc
    )
    {
        // put in the db
        cmd.CommandText = Table.DefaultInsertQuery;
        // The Id parameter is given null, so the new row does not get its id from this instance;
        // ExecuteScalar must return that id as a 64-bit integer, or the cast on the last line
        // throws.
        TableReportEntry.AddStringParameter(cmd, TableReportEntry.EColumns.Id, null);
        TableReportEntry.AddObjectParameter(cmd, TableReportEntry.EColumns.ReportSetup, setup);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.ChainageHi, chainage.ChainageMajor);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.ChainageLo, chainage.ChainageMinor);
        TableReportEntry.AddStringParameter(cmd, TableReportEntry.EColumns.Name, name);
        TableReportEntry.AddStringParameter(cmd, TableReportEntry.EColumns.Code, number);
        TableReportEntry.AddStringParameter(cmd, TableReportEntry.EColumns.Time, time);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.Origin, origin);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.Lateral, staVal.Lateral);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.Height, staVal.Height);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.Cant, staVal.Cant);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.TrackDeltaLateral, trackDeltaVal.Lateral);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.TrackDeltaHeight, trackDeltaVal.Height);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.TrackDeltaCant, trackDeltaVal.Cant);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.StakeoutZHeight, stakeoutZHeight);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.GradientZHeight, gradientZHeight);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.LocalStationHi, localStation.ChainageMajor);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.LocalStationLo, localStation.ChainageMinor);
        // The trafo deviation is always inserted as null, whatever value the field holds, and
        // every new row starts with IsDeleted set to false.
        TableReportEntry.AddStringParameter(cmd, TableReportEntry.EColumns.DeviationTrafo, null);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.IsDeleted, false);
        TableReportEntry.AddParameterValue(cmd, TableReportEntry.EColumns.Misc, misc);
        // The parameters are checked against the table only after all of them have been added,
        // just before the command runs.
        Table.CheckParameters(cmd);
        return (long)cmd.ExecuteScalar();
    }


    /// <summary>
    /// Liefert die Menge aller Staunagel-Mess-Punkte für das angegebene ReportSetup-Objekt.
    /// </summary>
    /// <param name="service"></param>
    /// <param name="setup"></param>
    /// <returns></returns>
    public static List<ReportEntry> LoadAllForSetup(DatabaseContext service, ReportSetup setup)
    {
        // A null setup gives null rather than an empty list, so callers must check for it before
        // they use the result.
        if (setup == null) { return null; }

        var result = new List<ReportEntry>();

        try
        {
            using (var cmd = service.DbManager.Open(true))
            {
                int repSetupId = DbMisc.GetObjectId(setup);
                // Selects every row whose ReportSetup column equals the setup's id; each row
                // becomes an entry through ReadEntry, which also loads that entry's main points.
                Table.ApplySelectFromWhereIdIsCommand(cmd, TableReportEntry.EColumns.ReportSetup, repSetupId);
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        if (r != null)
                        {
                            SurveyReportEntry re = ReadEntry(service, r);
                            result.Add(re);
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            // Any failure while reading sets the rollback flag and rethrows; the manager is closed
            // in every case, and the list is only returned after the session has been closed.
            service.DbManager.RollBack = true;
            throw;
        }
        finally
        {
            service.DbManager.Close();
        }

        return result;
    }

    /// <summary>
    /// Erster und letzter Km-Chainage Wert der Job-Einträge des Qualitätsberichts in der Datenbank
    /// </summary>
    /// <param name="service"></param>
    /// <param name="qr"></param>
    /// <returns></returns>
    public static (KmChainage, KmChainage) GetChainageRange(DatabaseContext service, Qualityreport qr)
    {
        // A null report gives the same pair of invalid chainages as a report with no matching
        // rows, so callers cannot tell these two cases apart.
        if (qr == null)
        {
            return (KmChainage.Invalid, KmChainage.Invalid);
        }

        var result = new List<KmChainage>();

        try
        {
            using (var cmd = service.DbManager.Open(true))
            {
                var repSetups = new TableReportSetup();

                string repSetups_name = repSetups.GetTableName();
                string report_entry_name = Table.GetTableName();

                string repSetups_id = repSetups.GetColNameVerbose(TableReportSetup.EColumns.Id);
                string repSetups_source = repSetups.GetColNameVerbose(
                    TableReportSetup.EColumns.Source);
                string repSetups_qr = repSetups.GetColNameVerbose(TableReportSetup.EColumns.Qualityreport);

                string re_htop = Table.GetColNameVerbose(TableReportEntry.EColumns.ChainageHi);
                string re_lotop = Table.GetColNameVerbose(
                    TableReportEntry.EColumns.ChainageLo);
                string re_repSetm = Table.GetColNameVerbose(TableReportEntry.EColumns.ReportSetup);

                // Joins the two chainage column names with a plus sign into one SQL expression,
                // which the query built below uses several times.
                string mixedTopEntry = re_htop + "+" + re_lotop; // quasi top
                // The SQL text is put together from string-table fragments interleaved with the
                // table and column names taken from both table classes; this method relies on each
                // result row giving the chainage major in column 0 and the minor in column 1.
                cmd.CommandText = StringTable.pao(2590) + re_htop + StringTable.pao(2582) + re_lotop
                    + StringTable.pao(2579) + report_entry_name + StringTable.pao(2604) + repSetups_name
                    + StringTable.pao(2592) + repSetups_id + StringTable.pao(2619) + re_repSetm
                    + StringTable.pao(2615) + repSetups_source + StringTable.pao(2609) + repSetups_qr
                    + StringTable.pao(2625) + mixedTopEntry + StringTable.pao(2642) + mixedTopEntry
                    + StringTable.pao(2656) + report_entry_name + StringTable.pao(2680) + mixedTopEntry
                    + StringTable.pao(2701) + mixedTopEntry + StringTable.pao(2656) + report_entry_name
                    + StringTable.pao(2715) + mixedTopEntry + StringTable.pao(2733);
                // Two parameters are bound: the Source column parameter gets EEntrySource.FromJob,
                // and the Id column parameter of the setup table gets the quality report object.
                TableReportSetup.AddParameterValue(cmd, TableReportSetup.EColumns.Source, EEntrySource.FromJob);
                TableReportSetup.AddParameterValue(cmd, TableReportSetup.EColumns.Id, qr);

                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        if (r != null)
                        {
                            // Columns are read by position as doubles, so a null value in either
                            // column makes GetDouble throw instead of yielding NaN.
                            double hi = r.GetDouble(0);
                            double lo = r.GetDouble(1);
                            result.Add(new KmChainage(hi, lo));
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            service.DbManager.RollBack = true;
            throw;
        }
        finally
        {
            service.DbManager.Close();
        }

        // The first and last rows are returned in the order the query delivers them; for example,
        // rows (3380, 50) and (3412, 10) give that pair, and a single row gives the same chainage
        // twice.
        if (result.Count == 0)
        {
            return (KmChainage.Invalid, KmChainage.Invalid);
        }

        return (result[0], result[result.Count - 1]);
    }

    /// <summary>
    /// Works out the range in memory instead of through SQL: it loads the entries of every
    /// qualifying setup, sorts them by chainage and returns the smallest and the largest. Entries
    /// are loaded with their main points, so this path reads more data than GetChainageRange.
    /// </summary>
    public static (KmChainage, KmChainage) GetChainageRangeForReport(DatabaseContext service, Qualityreport qr)
    {
        if (qr == null)
        {
            return (KmChainage.Invalid, KmChainage.Invalid);
        }

        var setups = DbReportSetup.ListForQualityReport(service, qr);
        var entryList = new List<ReportEntry>();

        foreach (var setup in setups)
        {
            // FromJob, FromImport and any source not listed here go through the default branch and
            // are loaded; FromRefPoint and Virtual setups are skipped, and their continue moves on
            // to the next setup in the foreach.
            switch (setup.EntrySource)
            {
            case EEntrySource.FromJob:
            case EEntrySource.FromImport:
            default:
                List<ReportEntry> entries = LoadAllForSetup(service, setup);
                entryList.AddRange(entries);
                break;
            case EEntrySource.FromRefPoint:
                continue;
            case EEntrySource.Virtual:
                continue;
            }
        }

        // The comparer sorts null entries first, so after sorting the first and the last elements
        // hold the lowest and the highest chainage. For example, entries at 3412+10, 3380+50 and
        // 3395+00 give (3380+50, 3412+10).
        entryList.Sort(ChainageComparer);

        if (entryList.Count >= 1) // mindestens Eintritt vorhanden
        {
            return (entryList[0].Chainage, entryList[entryList.Count - 1].Chainage);
        }

        return (KmChainage.Invalid, KmChainage.Invalid);
    }

    /// <inheritdoc />
    public void Delete()
    {
        // The row is deleted before the main points. The manager is closed even if the delete
        // throws, but the Id is only reset to the default after both steps have run without an
        // exception.
        var cmd = _context.DbManager.Open(true);

        try
        {
            Table.DeleteEntryWithId(cmd, Id);
            DeleteMainPoints();
        }
        finally
        {
            cmd?.Dispose();
            _context.DbManager.Close();
        }

        Id = DbMisc.DefaultId;
    }

    private void DeleteMainPoints()
    {
        try
        {
            // Passes the ListMainPoints method itself rather than a list, so the linked rows are
            // looked up inside DeleteEntriesFromList.
            DbMisc.DeleteEntriesFromList(ListMainPoints);
        }
        catch
        {
            // Any failure while deleting the main points is caught here and does not reach Delete,
            // so the entry counts as deleted even when some links may remain.
            System.Diagnostics.Debugger.Break();
        }
    }

    /// <summary>
    /// Liefert die mit diesem Staunagel-MP-Eintrag verknüpften MP-Einträge
    /// </summary>
    public List<ReportEntryMainPoint> GetMainPoints() {
        // Queries the database on every call and returns the ReportEntryMainPoint rows linked to
        // this entry, not the cached index list kept in _mainPoints.
        return ReportEntryMainPointItem.ListByReportEntry(_context, this);
    }

    private void LoadMainPoints()
    {
        // Needs a valid Id, because the indexes are looked up through this instance.
        _mainPoints = ReportEntryMainPointItem.GetMainPointIndexes(_context, this);
    }

    private void ReplaceMainPoints(List<MainpointWithIndex> mpEntries)
    {
        // The cache is replaced first. For an entry that is not stored yet, that is all that
        // happens; for a stored entry all links are deleted and each item is added again, so the
        // list must not be null in that case.
        _mainPoints = mpEntries;

        if (Id == DbMisc.DefaultId) { return; }
        ReportEntryMainPointItem.DeleteByReportEntry(_context, this);

        foreach (var mpEntry in mpEntries)
        {
            ReportEntryMainPointItem.AddMainPoint(_context, this, mpEntry);
        }
    }

    public static void CreateTable(DbCommand cmd) {
        Table.CreateTable(cmd);
    }

    /// <inheritdoc />
    public override bool Equals(object other)
    {
        // Two entries are equal when they have the same runtime type and the same Id; this also
        // means that any two entries not yet stored, both holding the default Id, compare as
        // equal.
        if (other == null) return false;

        if (GetType().Equals(other.GetType()))
        {
            return Id.Equals(((SurveyReportEntry)other).Id);
        }

        return false;
    }

    /// <summary>
    /// Compares the chainage, the texts, the origin and the stakeout and track-delta values.
    /// Because NaN == NaN is false, each double is also treated as equal when both sides are NaN;
    /// for example, NaN against NaN passes, while NaN against 0.0 fails. The local station, the Z
    /// heights, the trafo deviation and the main points are not compared.
    /// </summary>
    public bool HasEqualValues(ReportEntry other)
    {
        bool result = true;
        result &= Chainage.Equals(other.Chainage);
        result &= Name == other.Name;
        result &= Code == other.Code;
        result &= Time == other.Time;
        result &= Origin == other.Origin;
        result &= StakeoutLateral == other.StakeoutLateral || double.IsNaN(StakeoutLateral) && double.IsNaN(other.StakeoutLateral);
        result &= StakeoutHeight == other.StakeoutHeight || double.IsNaN(StakeoutHeight) && double.IsNaN(other.StakeoutHeight);
        result &= StakeoutCant == other.StakeoutCant || double.IsNaN(StakeoutCant) && double.IsNaN(other.StakeoutCant);
        result &= TrackDeltaLateral == other.TrackDeltaLateral || double.IsNaN(TrackDeltaLateral) && double.IsNaN(other.TrackDeltaLateral);
        result &= TrackDeltaHeight == other.TrackDeltaHeight || double.IsNaN(TrackDeltaHeight) && double.IsNaN(other.TrackDeltaHeight);
        result &= TrackDeltaCant == other.TrackDeltaCant || double.IsNaN(TrackDeltaCant) && double.IsNaN(other.TrackDeltaCant);

        // Id and Misc only take part in the result when the other entry is also a
        // SurveyReportEntry; for any other ReportEntry only the shared values decide.
        var thisRE = other as SurveyReportEntry;

        if (thisRE != null)
        {
            result &= Id == thisRE.Id;
            result &= Misc == thisRE.Misc;
        }

        return result;
    }

    /// <summary>
    /// One comparer instance is shared by all callers; GetChainageRangeForReport uses it to sort
    /// entries before it takes the first and the last one.
    /// </summary>
    private static readonly IComparer<ReportEntry> _chainageComparer = new ChainageOrder2();
    public static IComparer<ReportEntry> ChainageComparer => _chainageComparer;

    /// <summary>
    /// Callback for ReadValues, which turns the stored setup id into a DbReportSetup loaded from
    /// this instance's context.
    /// </summary>
    private DbReportSetup LoadReportSetup(int id)
    {
        return DbReportSetup.FromId(_context, id);
    }

    private List<ReportEntryMainPoint> ListMainPoints()
    {
        return GetMainPoints();
    }

    /// <summary>
    /// Implementierung der IComparer-Schnittstelle.
    /// </summary>
    private sealed class ChainageOrder2 : IComparer<ReportEntry>
    {
        /// <summary>
        /// The same reference, or two nulls, gives 0, and a null always sorts before a non-null
        /// entry; only when both entries exist does their chainage decide the order through
        /// KmChainage.Compare.
        /// </summary>
        public int Compare(ReportEntry a, ReportEntry b)
        {
            if (ReferenceEquals(a, b)) return 0;
            if (ReferenceEquals(null, b)) return 1;
            if (ReferenceEquals(null, a)) return -1;

            return KmChainage.Compare(a.Chainage, b.Chainage);
        }
    }
}
