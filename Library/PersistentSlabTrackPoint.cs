/*
 * Stores one slab track point as a row of a SQLite table and keeps each of its columns in a
 * private field. Insert, reached through Init, writes a new row from the supplied values, reads
 * back the row id and keeps it in _Id. The long constructor instead fills the fields from values
 * that are already in the table. Each property setter acts only on a change: it first pushes an
 * UPDATE that restores the old value onto the undo stack when undo is on, then stores the new
 * value and writes a one-column UPDATE keyed by _Id. Every write opens a command from the
 * context's DbManager and calls Close afterwards. Delete removes the row and resets the id to 0.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Undo.Ado;

/// <summary>
/// Derives from SlabTrackRecord, whose members it overrides below, and exposes its row id through
/// IIdentifiable. Each instance is tied to a single row by _Id. Every setter, the version update
/// and Delete address the row only by that id.
/// </summary>
internal class PersistentSlabTrackPoint : SlabTrackRecord, IIdentifiable
{
    /// <summary>
    /// The project context supplies DbManager, which opens the commands and is closed after each
    /// write, and NumberFormat, which turns doubles into SQL text. It is set once in the short
    /// constructor and never replaced.
    /// </summary>
    private readonly DatabaseContext context;
    /// <summary>
    /// Set only in the short constructor. undoStack exists only when this was true there, which is
    /// why every PushBack call below sits behind this flag.
    /// </summary>
    protected bool undoEnabled = false; //undo is enabled
    /// <summary>
    /// Each entry is a complete UPDATE that writes a field's previous value back to this row. It is
    /// built from the field before the field is overwritten.
    /// </summary>
    protected DbUndoStack undoStack;

    /// <summary>
    /// Row id of this point. It is 0 while no row is attached: after the short constructor, before
    /// Insert and after Delete. The long constructor copies the loaded id, and Insert reads the new
    /// rowid back into it.
    /// </summary>
    private int _Id;

    /// <summary>
    /// SetVersion compares against this value to decide whether a version UPDATE is needed. Insert
    /// sets it to GetVersion's 0 and writes it as the last value of the new row.
    /// </summary>
    private int _Version;

    /// <summary>
    /// _PointName and _Code hold text that has passed through DataChecker when it was set by Insert
    /// or by a setter. The long constructor copies them in as given.
    /// </summary>
    private string _PointName;

    private string _Code;

    private double _Chainage;

    private double _GlobalChainage;

    /// <summary>
    /// Written to the POINT_STATUS column as the enum's underlying integer, through
    /// Convert.ToInt32.
    /// </summary>
    private SlabTrackPointStatus _PointStatus;

    /// <summary>
    /// Written to CORRECTION_LEVEL as a plain integer in the SQL text.
    /// </summary>
    private int _CorrectionLevel;

    /// <summary>
    /// _MastNumber and _SleeperNumber are text kept exactly as supplied. Unlike the point name and
    /// the code, they never pass through DataChecker.
    /// </summary>
    private string _MastNumber;

    private string _SleeperNumber;

    /// <summary>
    /// The nine Meas* coordinate fields that start here come in three groups: axis, then left rail,
    /// then right rail. Each field maps one-to-one onto a MEAS_* column with the same name written
    /// in upper case with underscores.
    /// </summary>
    private double _MeasEastingAxis;

    private double _MeasNorthingAxis;

    private double _MeasElevationGradient;

    private double _MeasEastingLeftRail;

    private double _MeasNorthingLeftRail;

    private double _MeasElevationLeftRail;

    private double _MeasEastingRightRail;

    private double _MeasNorthingRightRail;

    private double _MeasElevationRightRail;

    /// <summary>
    /// _HeightRefSide and _PositionRefSide are Side values. Like the point status, they are written
    /// as integers.
    /// </summary>
    private Side _HeightRefSide;

    private Side _PositionRefSide;

    private double _TrackAzimuth;

    private double _DeltaHeightGradient;

    private double _DeltaLateralLeftRail;

    private double _DeltaLateralAxis;

    private double _DeltaLateralRightRail;

    private double _RefCant;

    private double _MeasCant;

    private double _RefGauge;

    private double _MeasGauge;

    /// <summary>
    /// This line starts the first of four chord groups. Each group has a proof point name stored as
    /// text, plus six doubles: a reference and a measured value for each of three lines of the
    /// track. Each setter writes one column.
    /// </summary>
    private string _ProofPointNameShortVertChord;

    private double _RefVersineGradientShortVertChord;

    private double _MeasVersineGradientShortVertChord;

    private double _RefVersineLeftRailShortVertChord;

    private double _MeasVersineLeftRailShortVertChord;

    private double _RefVersineRightRailShortVertChord;

    private double _MeasVersineRightRailShortVertChord;

    private string _ProofPointNameLongVertChord;

    private double _RefVersineGradientLongVertChord;

    private double _MeasVersineGradientLongVertChord;

    private double _RefVersineLeftRailLongVertChord;

    private double _MeasVersineLeftRailLongVertChord;

    private double _RefVersineRightRailLongVertChord;

    private double _MeasVersineRightRailLongVertChord;

    private string _ProofPointNameShortHorChord;

    private double _RefVersineAxisShortHorChord;

    private double _MeasVersineAxisShortHorChord;

    private double _RefVersineLeftRailShortHorChord;

    private double _MeasVersineLeftRailShortHorChord;

    private double _RefVersineRightRailShortHorChord;

    private double _MeasVersineRightRailShortHorChord;

    private string _ProofPointNameLongHorChord;

    private double _RefVersineAxisLongHorChord;

    private double _MeasVersineAxisLongHorChord;

    private double _RefVersineLeftRailLongHorChord;

    private double _MeasVersineLeftRailLongHorChord;

    private double _RefVersineRightRailLongHorChord;

    private double _MeasVersineRightRailLongHorChord;

    /// <summary>
    /// Eight start and end point names, two per chord group. They are text, so Insert and the
    /// setters pass them as SQLite parameters.
    /// </summary>
    private string _PointNameShortVertChordStart;

    private string _PointNameShortVertChordEnd;

    private string _PointNameLongVertChordStart;

    private string _PointNameLongVertChordEnd;

    private string _PointNameShortHorChordStart;

    private string _PointNameShortHorChordEnd;

    private string _PointNameLongHorChordStart;

    private string _PointNameLongHorChordEnd;

    /// <summary>
    /// Twist and gauge change each pair a proof point name with a nominal double and an actual
    /// double.
    /// </summary>
    private string _ProofPointNameTwist;

    private double _NominalTwist;

    private double _ActualTwist;

    private string _ProofPointNameGaugeChange;

    private double _NominalGaugeChange;

    private double _ActualGaugeChange;

    /// <summary>
    /// The four Corr* fields here and the nine Ref* coordinate fields below use the same
    /// one-field-one-column scheme as the measured coordinates.
    /// </summary>
    private double _CorrLateralLeftRail;

    private double _CorrElevationLeftRail;

    private double _CorrLateralRightRail;

    private double _CorrElevationRightRail;

    private double _RefEastingAxis;

    private double _RefNorthingAxis;

    private double _RefElevationGradient;

    private double _RefEastingLeftRail;

    private double _RefNorthingLeftRail;

    private double _RefElevationLeftRail;

    private double _RefEastingRightRail;

    private double _RefNorthingRightRail;

    private double _RefElevationRightRail;

    /// <summary>
    /// Text kept as given. It is the last text parameter that Insert adds.
    /// </summary>
    private string _StationName;
    /// <summary>
    /// Copied from SlabTrack.TableName by the field initializer, which runs before either
    /// constructor body. Every statement in the class, including the undo statements, is built
    /// against this name.
    /// </summary>
    private readonly string mTableName = SlabTrack.TableName;
    #region constructor
    /// <summary>
    /// Builds an object that has no row yet. The long constructor also reaches it through
    /// this(...). The undo stack is created on the same DbManager the writes use, so restoring
    /// statements run against the same database. InitVariables runs last, which leaves Id at 0
    /// until Insert.
    /// </summary>
    public PersistentSlabTrackPoint(bool isUndoAvailable, DatabaseContext project)
    {
        // Must be assigned before the undo stack is created, because that line reads
        // context.DbManager.
        context = project;
        this.undoEnabled = isUndoAvailable;
        if (isUndoAvailable)
            undoStack = new DbUndoStack(context.DbManager);
        InitVariables();
    }
    /// <summary>
    /// Rebuilds an object for a row that already exists. The fields are copied exactly as given,
    /// with no DataChecker pass and no database writes. The one exception is the version, which
    /// goes through SetVersion at the end and may write.
    /// </summary>
    public PersistentSlabTrackPoint(
        int Id,
        int SlabTrackId,
        string PointName,
        string Code,
        double Chainage,
        double GlobalChainage,
        SlabTrackPointStatus PointStatus,
        int CorrectionLevel,
        string MastNumber,
        string SleeperNumber,
        double MeasEastingAxis,
        double MeasNorthingAxis,
        double MeasElevationGradient,
        double MeasEastingLeftRail,
        double MeasNorthingLeftRail,
        double MeasElevationLeftRail,
        double MeasEastingRightRail,
        double MeasNorthingRightRail,
        double MeasElevationRightRail,
        Side HeightRefSide,
        Side PositionRefSide,
        double TrackAzimuth,
        double DeltaHeightGradient,
        double DeltaLateralLeftRail,
        double DeltaLateralAxis,
        double DeltaLateralRightRail,
        double RefCant,
        double MeasCant,
        double RefGauge,
        double MeasGauge,
        string ProofPointNameShortVertChord,
        double RefVersineGradientShortVertChord,
        double MeasVersineGradientShortVertChord,
        double RefVersineLeftRailShortVertChord,
        double MeasVersineLeftRailShortVertChord,
        double RefVersineRightRailShortVertChord,
        double MeasVersineRightRailShortVertChord,
        string ProofPointNameLongVertChord,
        double RefVersineGradientLongVertChord,
        double MeasVersineGradientLongVertChord,
        double RefVersineLeftRailLongVertChord,
        double MeasVersineLeftRailLongVertChord,
        double RefVersineRightRailLongVertChord,
        double MeasVersineRightRailLongVertChord,
        string ProofPointNameShortHorChord,
        double RefVersineAxisShortHorChord,
        double MeasVersineAxisShortHorChord,
        double RefVersineLeftRailShortHorChord,
        double MeasVersineLeftRailShortHorChord,
        double RefVersineRightRailShortHorChord,
        double MeasVersineRightRailShortHorChord,
        string ProofPointNameLongHorChord,
        double RefVersineAxisLongHorChord,
        double MeasVersineAxisLongHorChord,
        double RefVersineLeftRailLongHorChord,
        double MeasVersineLeftRailLongHorChord,
        double RefVersineRightRailLongHorChord,
        double MeasVersineRightRailLongHorChord,
        string PointNameShortVertChordStart,
        string PointNameShortVertChordEnd,
        string PointNameLongVertChordStart,
        string PointNameLongVertChordEnd,
        string PointNameShortHorChordStart,
        string PointNameShortHorChordEnd,
        string PointNameLongHorChordStart,
        string PointNameLongHorChordEnd,
        string ProofPointNameTwist,
        double NominalTwist,
        double ActualTwist,
        string ProofPointNameGaugeChange,
        double NominalGaugeChange,
        double ActualGaugeChange,
        double CorrLateralLeftRail,
        double CorrElevationLeftRail,
        double CorrLateralRightRail,
        double CorrElevationRightRail,
        double RefEastingAxis,
        double RefNorthingAxis,
        double RefElevationGradient,
        double RefEastingLeftRail,
        double RefNorthingLeftRail,
        double RefElevationLeftRail,
        double RefEastingRightRail,
        double RefNorthingRightRail,
        double RefElevationRightRail,
        string StationName,
        int Version, bool isUndoAvailable, DatabaseContext project)
        : this(isUndoAvailable, project)
    {
        // _Id is assigned first so that any version UPDATE issued by SetVersion at the end targets
        // this row and not id 0.
        _Id = Id;
        _PointName = PointName;
        _Code = Code;
        _Chainage = Chainage;
        _GlobalChainage = GlobalChainage;
        _PointStatus = PointStatus;
        _CorrectionLevel = CorrectionLevel;
        _MastNumber = MastNumber;
        _SleeperNumber = SleeperNumber;
        _MeasEastingAxis = MeasEastingAxis;
        _MeasNorthingAxis = MeasNorthingAxis;
        _MeasElevationGradient = MeasElevationGradient;
        _MeasEastingLeftRail = MeasEastingLeftRail;
        _MeasNorthingLeftRail = MeasNorthingLeftRail;
        _MeasElevationLeftRail = MeasElevationLeftRail;
        _MeasEastingRightRail = MeasEastingRightRail;
        _MeasNorthingRightRail = MeasNorthingRightRail;
        _MeasElevationRightRail = MeasElevationRightRail;
        _HeightRefSide = HeightRefSide;
        _PositionRefSide = PositionRefSide;
        _TrackAzimuth = TrackAzimuth;
        _DeltaHeightGradient = DeltaHeightGradient;
        _DeltaLateralLeftRail = DeltaLateralLeftRail;
        _DeltaLateralAxis = DeltaLateralAxis;
        _DeltaLateralRightRail = DeltaLateralRightRail;
        _RefCant = RefCant;
        _MeasCant = MeasCant;
        _RefGauge = RefGauge;
        _MeasGauge = MeasGauge;
        _ProofPointNameShortVertChord = ProofPointNameShortVertChord;
        _RefVersineGradientShortVertChord = RefVersineGradientShortVertChord;
        _MeasVersineGradientShortVertChord = MeasVersineGradientShortVertChord;
        _RefVersineLeftRailShortVertChord = RefVersineLeftRailShortVertChord;
        _MeasVersineLeftRailShortVertChord = MeasVersineLeftRailShortVertChord;
        _RefVersineRightRailShortVertChord = RefVersineRightRailShortVertChord;
        _MeasVersineRightRailShortVertChord = MeasVersineRightRailShortVertChord;
        _ProofPointNameLongVertChord = ProofPointNameLongVertChord;
        _RefVersineGradientLongVertChord = RefVersineGradientLongVertChord;
        _MeasVersineGradientLongVertChord = MeasVersineGradientLongVertChord;
        _RefVersineLeftRailLongVertChord = RefVersineLeftRailLongVertChord;
        _MeasVersineLeftRailLongVertChord = MeasVersineLeftRailLongVertChord;
        _RefVersineRightRailLongVertChord = RefVersineRightRailLongVertChord;
        _MeasVersineRightRailLongVertChord = MeasVersineRightRailLongVertChord;
        _ProofPointNameShortHorChord = ProofPointNameShortHorChord;
        _RefVersineAxisShortHorChord = RefVersineAxisShortHorChord;
        _MeasVersineAxisShortHorChord = MeasVersineAxisShortHorChord;
        _RefVersineLeftRailShortHorChord = RefVersineLeftRailShortHorChord;
        _MeasVersineLeftRailShortHorChord = MeasVersineLeftRailShortHorChord;
        _RefVersineRightRailShortHorChord = RefVersineRightRailShortHorChord;
        _MeasVersineRightRailShortHorChord = MeasVersineRightRailShortHorChord;
        _ProofPointNameLongHorChord = ProofPointNameLongHorChord;
        _RefVersineAxisLongHorChord = RefVersineAxisLongHorChord;
        _MeasVersineAxisLongHorChord = MeasVersineAxisLongHorChord;
        _RefVersineLeftRailLongHorChord = RefVersineLeftRailLongHorChord;
        _MeasVersineLeftRailLongHorChord = MeasVersineLeftRailLongHorChord;
        _RefVersineRightRailLongHorChord = RefVersineRightRailLongHorChord;
        _MeasVersineRightRailLongHorChord = MeasVersineRightRailLongHorChord;
        _PointNameShortVertChordStart = PointNameShortVertChordStart;
        _PointNameShortVertChordEnd = PointNameShortVertChordEnd;
        _PointNameLongVertChordStart = PointNameLongVertChordStart;
        _PointNameLongVertChordEnd = PointNameLongVertChordEnd;
        _PointNameShortHorChordStart = PointNameShortHorChordStart;
        _PointNameShortHorChordEnd = PointNameShortHorChordEnd;
        _PointNameLongHorChordStart = PointNameLongHorChordStart;
        _PointNameLongHorChordEnd = PointNameLongHorChordEnd;
        _ProofPointNameTwist = ProofPointNameTwist;
        _NominalTwist = NominalTwist;
        _ActualTwist = ActualTwist;
        _ProofPointNameGaugeChange = ProofPointNameGaugeChange;
        _NominalGaugeChange = NominalGaugeChange;
        _ActualGaugeChange = ActualGaugeChange;
        _CorrLateralLeftRail = CorrLateralLeftRail;
        _CorrElevationLeftRail = CorrElevationLeftRail;
        _CorrLateralRightRail = CorrLateralRightRail;
        _CorrElevationRightRail = CorrElevationRightRail;
        _RefEastingAxis = RefEastingAxis;
        _RefNorthingAxis = RefNorthingAxis;
        _RefElevationGradient = RefElevationGradient;
        _RefEastingLeftRail = RefEastingLeftRail;
        _RefNorthingLeftRail = RefNorthingLeftRail;
        _RefElevationLeftRail = RefElevationLeftRail;
        _RefEastingRightRail = RefEastingRightRail;
        _RefNorthingRightRail = RefNorthingRightRail;
        _RefElevationRightRail = RefElevationRightRail;
        _StationName = StationName;
        // _Version is still 0 here, because nothing in the constructor chain assigns it. A loaded
        // Version of 0 therefore does nothing. A loaded Version of 3 pushes "SET version =0" to
        // the undo stack when undo is on, and writes "SET version =3" for this id.
        SetVersion(Version);
    }
    /// <summary>
    /// Called once, from the short constructor. Setting _Id to 0 marks the object as not yet tied
    /// to a row, which is the same state Delete restores.
    /// </summary>
    private void InitVariables()
    {
        _Id = 0;
    }
    #endregion
    #region functions
    /// <summary>
    /// Creates the row for this point and makes the object refer to it. The owning SlabTrack's Id
    /// is written with the values, or 0 when it does not implement IIdentifiable. The point name
    /// and code are normalized through DataChecker; the other arguments are stored as given. After
    /// the INSERT runs, the same command asks for the table's last inserted rowid, which becomes
    /// _Id. No undo entry is recorded for the insert.
    /// </summary>
    public void Insert(SlabTrack record, string PointName, string Code, double Chainage, double GlobalChainage, SlabTrackPointStatus PointStatus, int CorrectionLevel, string MastNumber, string SleeperNumber, double MeasEastingAxis, double MeasNorthingAxis, double MeasElevationGradient, double MeasEastingLeftRail, double MeasNorthingLeftRail, double MeasElevationLeftRail, double MeasEastingRightRail, double MeasNorthingRightRail, double MeasElevationRightRail, Side HeightRefSide, Side PositionRefSide, double TrackAzimuth, double DeltaHeightGradient, double DeltaLateralLeftRail, double DeltaLateralAxis, double DeltaLateralRightRail, double RefCant, double MeasCant, double RefGauge, double MeasGauge, string ProofPointNameShortVertChord, double RefVersineGradientShortVertChord, double MeasVersineGradientShortVertChord, double RefVersineLeftRailShortVertChord, double MeasVersineLeftRailShortVertChord, double RefVersineRightRailShortVertChord, double MeasVersineRightRailShortVertChord, string ProofPointNameLongVertChord, double RefVersineGradientLongVertChord, double MeasVersineGradientLongVertChord, double RefVersineLeftRailLongVertChord, double MeasVersineLeftRailLongVertChord, double RefVersineRightRailLongVertChord, double MeasVersineRightRailLongVertChord, string ProofPointNameShortHorChord, double RefVersineAxisShortHorChord, double MeasVersineAxisShortHorChord, double RefVersineLeftRailShortHorChord, double MeasVersineLeftRailShortHorChord, double RefVersineRightRailShortHorChord, double MeasVersineRightRailShortHorChord, string ProofPointNameLongHorChord, double RefVersineAxisLongHorChord, double MeasVersineAxisLongHorChord, double RefVersineLeftRailLongHorChord, double MeasVersineLeftRailLongHorChord, double RefVersineRightRailLongHorChord, double MeasVersineRightRailLongHorChord, string PointNameShortVertChordStart, string PointNameShortVertChordEnd, string PointNameLongVertChordStart, string PointNameLongVertChordEnd, string PointNameShortHorChordStart, string PointNameShortHorChordEnd, string PointNameLongHorChordStart, string PointNameLongHorChordEnd, string ProofPointNameTwist, double NominalTwist, double ActualTwist, string ProofPointNameGaugeChange, double NominalGaugeChange, double ActualGaugeChange, double CorrLateralLeftRail, double CorrElevationLeftRail, double CorrLateralRightRail, double CorrElevationRightRail, double RefEastingAxis, double RefNorthingAxis, double RefElevationGradient, double RefEastingLeftRail, double RefNorthingLeftRail, double RefElevationLeftRail, double RefEastingRightRail, double RefNorthingRightRail, double RefElevationRightRail, string StationName)
    {
        // Holds the parent record's id, which goes into the INSERT text as a plain integer.
        int value;
        // An "as" cast yields null both for a null record and for a record that does not implement
        // IIdentifiable. In either case the parent id becomes 0.
        var identifiable = record as IIdentifiable;
        if (identifiable != null)
            value = identifiable.Id;
        else
            value = 0;
        // The name is normalized before it is stored, so both the field and the row get the
        // checked form rather than the raw argument.
        _PointName = AlneLor.Data.Helper.DataChecker.CreateValidPointName(PointName);
        // The code gets the same treatment through CreateValidCode. No other text argument is
        // checked.
        _Code = AlneLor.Data.Helper.DataChecker.CreateValidCode(Code);
        _Chainage = Chainage;
        _GlobalChainage = GlobalChainage;
        _PointStatus = PointStatus;
        _CorrectionLevel = CorrectionLevel;
        _MastNumber = MastNumber;
        _SleeperNumber = SleeperNumber;
        _MeasEastingAxis = MeasEastingAxis;
        _MeasNorthingAxis = MeasNorthingAxis;
        _MeasElevationGradient = MeasElevationGradient;
        _MeasEastingLeftRail = MeasEastingLeftRail;
        _MeasNorthingLeftRail = MeasNorthingLeftRail;
        _MeasElevationLeftRail = MeasElevationLeftRail;
        _MeasEastingRightRail = MeasEastingRightRail;
        _MeasNorthingRightRail = MeasNorthingRightRail;
        _MeasElevationRightRail = MeasElevationRightRail;
        _HeightRefSide = HeightRefSide;
        _PositionRefSide = PositionRefSide;
        _TrackAzimuth = TrackAzimuth;
        _DeltaHeightGradient = DeltaHeightGradient;
        _DeltaLateralLeftRail = DeltaLateralLeftRail;
        _DeltaLateralAxis = DeltaLateralAxis;
        _DeltaLateralRightRail = DeltaLateralRightRail;
        _RefCant = RefCant;
        _MeasCant = MeasCant;
        _RefGauge = RefGauge;
        _MeasGauge = MeasGauge;
        _ProofPointNameShortVertChord = ProofPointNameShortVertChord;
        _RefVersineGradientShortVertChord = RefVersineGradientShortVertChord;
        _MeasVersineGradientShortVertChord = MeasVersineGradientShortVertChord;
        _RefVersineLeftRailShortVertChord = RefVersineLeftRailShortVertChord;
        _MeasVersineLeftRailShortVertChord = MeasVersineLeftRailShortVertChord;
        _RefVersineRightRailShortVertChord = RefVersineRightRailShortVertChord;
        _MeasVersineRightRailShortVertChord = MeasVersineRightRailShortVertChord;
        _ProofPointNameLongVertChord = ProofPointNameLongVertChord;
        _RefVersineGradientLongVertChord = RefVersineGradientLongVertChord;
        _MeasVersineGradientLongVertChord = MeasVersineGradientLongVertChord;
        _RefVersineLeftRailLongVertChord = RefVersineLeftRailLongVertChord;
        _MeasVersineLeftRailLongVertChord = MeasVersineLeftRailLongVertChord;
        _RefVersineRightRailLongVertChord = RefVersineRightRailLongVertChord;
        _MeasVersineRightRailLongVertChord = MeasVersineRightRailLongVertChord;
        _ProofPointNameShortHorChord = ProofPointNameShortHorChord;
        _RefVersineAxisShortHorChord = RefVersineAxisShortHorChord;
        _MeasVersineAxisShortHorChord = MeasVersineAxisShortHorChord;
        _RefVersineLeftRailShortHorChord = RefVersineLeftRailShortHorChord;
        _MeasVersineLeftRailShortHorChord = MeasVersineLeftRailShortHorChord;
        _RefVersineRightRailShortHorChord = RefVersineRightRailShortHorChord;
        _MeasVersineRightRailShortHorChord = MeasVersineRightRailShortHorChord;
        _ProofPointNameLongHorChord = ProofPointNameLongHorChord;
        _RefVersineAxisLongHorChord = RefVersineAxisLongHorChord;
        _MeasVersineAxisLongHorChord = MeasVersineAxisLongHorChord;
        _RefVersineLeftRailLongHorChord = RefVersineLeftRailLongHorChord;
        _MeasVersineLeftRailLongHorChord = MeasVersineLeftRailLongHorChord;
        _RefVersineRightRailLongHorChord = RefVersineRightRailLongHorChord;
        _MeasVersineRightRailLongHorChord = MeasVersineRightRailLongHorChord;
        _PointNameShortVertChordStart = PointNameShortVertChordStart;
        _PointNameShortVertChordEnd = PointNameShortVertChordEnd;
        _PointNameLongVertChordStart = PointNameLongVertChordStart;
        _PointNameLongVertChordEnd = PointNameLongVertChordEnd;
        _PointNameShortHorChordStart = PointNameShortHorChordStart;
        _PointNameShortHorChordEnd = PointNameShortHorChordEnd;
        _PointNameLongHorChordStart = PointNameLongHorChordStart;
        _PointNameLongHorChordEnd = PointNameLongHorChordEnd;
        _ProofPointNameTwist = ProofPointNameTwist;
        _NominalTwist = NominalTwist;
        _ActualTwist = ActualTwist;
        _ProofPointNameGaugeChange = ProofPointNameGaugeChange;
        _NominalGaugeChange = NominalGaugeChange;
        _ActualGaugeChange = ActualGaugeChange;
        _CorrLateralLeftRail = CorrLateralLeftRail;
        _CorrElevationLeftRail = CorrElevationLeftRail;
        _CorrLateralRightRail = CorrLateralRightRail;
        _CorrElevationRightRail = CorrElevationRightRail;
        _RefEastingAxis = RefEastingAxis;
        _RefNorthingAxis = RefNorthingAxis;
        _RefElevationGradient = RefElevationGradient;
        _RefEastingLeftRail = RefEastingLeftRail;
        _RefNorthingLeftRail = RefNorthingLeftRail;
        _RefElevationLeftRail = RefElevationLeftRail;
        _RefEastingRightRail = RefEastingRightRail;
        _RefNorthingRightRail = RefNorthingRightRail;
        _RefElevationRightRail = RefElevationRightRail;
        _StationName = StationName;
        // GetVersion always returns 0. Every inserted row therefore starts at version 0 with
        // _Version matching it, so a later SetVersion(0) writes nothing.
        this._Version = GetVersion();
        // All field assignments above must finish before this point, because the SQL text and the
        // parameters are built from the fields and not from the arguments.
        using (var command = context.DbManager.Open(true))
        {
            {
                // withBlock is only another name for command. The text and parameters set on it
                // are what the ExecuteNonQuery below runs.
                var withBlock = command;
                // Numbers are formatted with context.NumberFormat so the decimal separator is the
                // one the SQL text needs. Enums are written as their integer values. Text values
                // are not written into the string; they go in as parameters.
                withBlock.CommandText = "INSERT INTO " + mTableName + "" + value + "" + _Chainage.ToString(context.NumberFormat) + ", " + _GlobalChainage.ToString(context.NumberFormat) + ", " + Convert.ToInt32(_PointStatus) + ", " + _CorrectionLevel + "" + _MeasEastingAxis.ToString(context.NumberFormat) + ", " + _MeasNorthingAxis.ToString(context.NumberFormat) + ", " + _MeasElevationGradient.ToString(context.NumberFormat) + ", " + _MeasEastingLeftRail.ToString(context.NumberFormat) + ", " + _MeasNorthingLeftRail.ToString(context.NumberFormat) + ", " + _MeasElevationLeftRail.ToString(context.NumberFormat) + ", " + _MeasEastingRightRail.ToString(context.NumberFormat) + ", " + _MeasNorthingRightRail.ToString(context.NumberFormat) + ", " + _MeasElevationRightRail.ToString(context.NumberFormat) + ", " + Convert.ToInt32(_HeightRefSide) + ", " + Convert.ToInt32(_PositionRefSide) + ", " + _TrackAzimuth.ToString(context.NumberFormat) + ", " + _DeltaHeightGradient.ToString(context.NumberFormat) + ", " + _DeltaLateralLeftRail.ToString(context.NumberFormat) + ", " + _DeltaLateralAxis.ToString(context.NumberFormat) + ", " + _DeltaLateralRightRail.ToString(context.NumberFormat) + ", " + _RefCant.ToString(context.NumberFormat) + ", " + _MeasCant.ToString(context.NumberFormat) + ", " + _RefGauge.ToString(context.NumberFormat) + ", " + _MeasGauge.ToString(context.NumberFormat) + "" + _RefVersineGradientShortVertChord.ToString(context.NumberFormat) + ", " + _MeasVersineGradientShortVertChord.ToString(context.NumberFormat) + ", " + _RefVersineLeftRailShortVertChord.ToString(context.NumberFormat) + ", " + _MeasVersineLeftRailShortVertChord.ToString(context.NumberFormat) + ", " + _RefVersineRightRailShortVertChord.ToString(context.NumberFormat) + ", " + _MeasVersineRightRailShortVertChord.ToString(context.NumberFormat) + "" + _RefVersineGradientLongVertChord.ToString(context.NumberFormat) + ", " + _MeasVersineGradientLongVertChord.ToString(context.NumberFormat) + ", " + _RefVersineLeftRailLongVertChord.ToString(context.NumberFormat) + ", " + _MeasVersineLeftRailLongVertChord.ToString(context.NumberFormat) + ", " + _RefVersineRightRailLongVertChord.ToString(context.NumberFormat) + ", " + _MeasVersineRightRailLongVertChord.ToString(context.NumberFormat) + "" + _RefVersineAxisShortHorChord.ToString(context.NumberFormat) + ", " + _MeasVersineAxisShortHorChord.ToString(context.NumberFormat) + ", " + _RefVersineLeftRailShortHorChord.ToString(context.NumberFormat) + ", " + _MeasVersineLeftRailShortHorChord.ToString(context.NumberFormat) + ", " + _RefVersineRightRailShortHorChord.ToString(context.NumberFormat) + ", " + _MeasVersineRightRailShortHorChord.ToString(context.NumberFormat) + "" + _RefVersineAxisLongHorChord.ToString(context.NumberFormat) + ", " + _MeasVersineAxisLongHorChord.ToString(context.NumberFormat) + ", " + _RefVersineLeftRailLongHorChord.ToString(context.NumberFormat) + ", " + _MeasVersineLeftRailLongHorChord.ToString(context.NumberFormat) + ", " + _RefVersineRightRailLongHorChord.ToString(context.NumberFormat) + ", " + _MeasVersineRightRailLongHorChord.ToString(context.NumberFormat) + "" + _NominalTwist.ToString(context.NumberFormat) + ", " + _ActualTwist.ToString(context.NumberFormat) + "" + _NominalGaugeChange.ToString(context.NumberFormat) + ", " + _ActualGaugeChange.ToString(context.NumberFormat) + ", " + _CorrLateralLeftRail.ToString(context.NumberFormat) + ", " + _CorrElevationLeftRail.ToString(context.NumberFormat) + ", " + _CorrLateralRightRail.ToString(context.NumberFormat) + ", " + _CorrElevationRightRail.ToString(context.NumberFormat) + ", " + _RefEastingAxis.ToString(context.NumberFormat) + ", " + _RefNorthingAxis.ToString(context.NumberFormat) + ", " + _RefElevationGradient.ToString(context.NumberFormat) + ", " + _RefEastingLeftRail.ToString(context.NumberFormat) + ", " + _RefNorthingLeftRail.ToString(context.NumberFormat) + ", " + _RefElevationLeftRail.ToString(context.NumberFormat) + ", " + _RefEastingRightRail.ToString(context.NumberFormat) + ", " + _RefNorthingRightRail.ToString(context.NumberFormat) + ", " + _RefElevationRightRail.ToString(context.NumberFormat) + "" + _Version + ");";
                {
                    // Text values are added in this fixed order: point name, code, mast and
                    // sleeper numbers, the four proof point chord names, the eight chord start and
                    // end names, the twist and gauge change proof names, and the station name.
                    // Adding, removing or reordering a text column means changing this list in
                    // step with the statement text.
                    var withBlock1 = command.Parameters;
                    withBlock1.Add(new SQLiteParameter("", _PointName));
                    withBlock1.Add(new SQLiteParameter("", _Code));
                    withBlock1.Add(new SQLiteParameter("", _MastNumber));
                    withBlock1.Add(new SQLiteParameter("", _SleeperNumber));
                    withBlock1.Add(new SQLiteParameter("", _ProofPointNameShortVertChord));
                    withBlock1.Add(new SQLiteParameter("", _ProofPointNameLongVertChord));
                    withBlock1.Add(new SQLiteParameter("", _ProofPointNameShortHorChord));
                    withBlock1.Add(new SQLiteParameter("", _ProofPointNameLongHorChord));
                    withBlock1.Add(new SQLiteParameter("", _PointNameShortVertChordStart));
                    withBlock1.Add(new SQLiteParameter("", _PointNameShortVertChordEnd));
                    withBlock1.Add(new SQLiteParameter("", _PointNameLongVertChordStart));
                    withBlock1.Add(new SQLiteParameter("", _PointNameLongVertChordEnd));
                    withBlock1.Add(new SQLiteParameter("", _PointNameShortHorChordStart));
                    withBlock1.Add(new SQLiteParameter("", _PointNameShortHorChordEnd));
                    withBlock1.Add(new SQLiteParameter("", _PointNameLongHorChordStart));
                    withBlock1.Add(new SQLiteParameter("", _PointNameLongHorChordEnd));
                    withBlock1.Add(new SQLiteParameter("", _ProofPointNameTwist));
                    withBlock1.Add(new SQLiteParameter("", _ProofPointNameGaugeChange));
                    withBlock1.Add(new SQLiteParameter("", _StationName));
                }

                // Runs the insert with the parameters bound. If it throws, the rowid query below
                // is never reached and _Id keeps its earlier value.
                command.ExecuteNonQuery();
                // The command is reused for the id query by replacing only its text. The function
                // named by SQLiteLastInsertRowId.FunctionName is called with the table name as a
                // quoted string argument.
                command.CommandText = "SELECT " + AlneLor.Data.SQliteFunctions.SQLiteLastInsertRowId.FunctionName + "('" + mTableName + "');";
                // Convert.ToInt32 narrows the scalar to the int id that every later UPDATE and the
                // DELETE use in their WHERE clauses.
                _Id = Convert.ToInt32(command.ExecuteScalar());
            }
        }

        // Close is called after the using block has disposed the command. Every write in the class
        // follows this same order.
        context.DbManager.Close();
    }
    /// <summary>
    /// Id of the SlabTrackPointData
    /// </summary>
    public int Id
    {
        // Read-only. The id changes only through the long constructor, Insert and Delete, and it
        // reads 0 while the object has no row.
        get
        {
            return _Id;
        }
    }

    /// <summary>
    /// Only Insert calls this, so a newly inserted row and its _Version both start at 0.
    /// </summary>
    private int GetVersion()
    {
        // this table has no version
        return 0;
    }
    /// <summary>
    /// Writes a new version to this row only when it differs from _Version. With undo on, the
    /// UPDATE that restores the old version is pushed before _Version changes, because that
    /// statement is built from the field. If it were built afterwards, it would hold the new
    /// version and undo would restore nothing. Only the long constructor calls it.
    /// </summary>
    private void SetVersion(int value)
    {
        int version = value;
        int localversion = _Version;
        if (version == localversion)
        // do not change Or update as there has Not been a change
        {
        }
        else
        {
            if (undoEnabled)
                // the attribue version may be changed so push old version To undoStack And update it after undo
                undoStack.PushBack("UPDATE " + mTableName + " SET version =" + System.Convert.ToInt32(_Version) + " WHERE id =" + Convert.ToInt32(_Id));
            // _Version is updated before the command text is built, because the UPDATE reads the
            // field and not the argument. For example, _Version 0 and value 2 push "SET version
            // =0" and then write "SET version =2".
            _Version = value;
            // update only if value has changed
            using (var command = context.DbManager.Open(true))
            {
                // Any change to any attribute in a table shall result in a Version attribute change
                command.CommandText = "UPDATE " + mTableName + " SET version =" + System.Convert.ToInt32(_Version) + " WHERE id =" + Convert.ToInt32(_Id);
                command.ExecuteNonQuery();
            }

            // Reached only on the changed path. When the versions match, no command is opened at
            // all.
            context.DbManager.Close();
        }
    }
    #endregion
    #region fields
    /// <summary>
    /// Point name
    /// </summary>
    public override string PointName
    {
        // Returns the normalized name held in memory. Nothing is read back from the table.
        get
        {
            return _PointName;
        }
        // Compares the raw argument with the stored, normalized name. A value that differs only in
        // ways CreateValidPointName alters still counts as a change, so it writes the same
        // normalized name again and adds an undo entry.
        set
        {
            if (value != _PointName)
            {
                // The restoring statement carries the old name in a named parameter. It is pushed
                // while _PointName still holds that name; pushed after the assignment below, it
                // would record the new name instead.
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET POINT_NAME = @POINT_NAME WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("POINT_NAME", _PointName));
                // The field takes the checked form of the name. That form, not the argument, is
                // what the UPDATE below writes.
                _PointName = AlneLor.Data.Helper.DataChecker.CreateValidPointName(value);
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock2 = command;
                        {
                            withBlock2.CommandText = "UPDATE " + mTableName + " SET POINT_NAME = @POINT_NAME WHERE id =" + Convert.ToInt32(_Id);
                            // The parameter name POINT_NAME matches the @POINT_NAME placeholder in
                            // the text. That is how the value reaches the statement without being
                            // spliced into the SQL.
                            withBlock2.Parameters.Add(new SQLiteParameter("POINT_NAME", _PointName));
                        }
                        withBlock2.ExecuteNonQuery();
                    }
                }

                // Reached only when the name changed. An unchanged name touches neither the
                // database nor the undo stack.
                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Point code
    /// </summary>
    public override string Code
    {
        // Returns the code as last normalized by Insert or by the setter, or as loaded by the long
        // constructor.
        get
        {
            return _Code;
        }
        // Follows the same steps as PointName, using CreateValidCode and the CODE column. Example:
        // with undo on, replacing code "A" with "B" pushes an entry that sets CODE back to "A"
        // through @CODE, then stores and writes the checked form of "B".
        set
        {
            if (value != _Code)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET CODE = @CODE WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("CODE", _Code));
                // Normalization happens after the undo push, so the undo entry holds the code as
                // it was stored before this call.
                _Code = AlneLor.Data.Helper.DataChecker.CreateValidCode(value);
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock3 = command;
                        {
                            withBlock3.CommandText = "UPDATE " + mTableName + " SET CODE = @CODE WHERE id =" + Convert.ToInt32(_Id);
                            // Bound by name to @CODE, so a code containing quotes still reaches
                            // the column unchanged.
                            withBlock3.Parameters.Add(new SQLiteParameter("CODE", _Code));
                        }
                        withBlock3.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Chainage of the point
    /// </summary>
    public override double Chainage
    {
        // Returns the field only. The table is written by the setter but never read back.
        get
        {
            return _Chainage;
        }
        // Doubles are compared with Values.IsEqual, not ==, so a change that helper treats as
        // equal writes nothing and leaves the undo stack untouched. Example: with undo on, a point
        // decimal separator and row 7, going from 12.5 to 13 pushes "UPDATE <table> SET CHAINAGE
        // =12.5 WHERE id =7", then writes CHAINAGE =13.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _Chainage))
            {
                // The old value is formatted with context.NumberFormat, the same format the write
                // uses, so the undo statement and the write share one decimal separator.
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "CHAINAGE" + " =" + _Chainage.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _Chainage = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "CHAINAGE" + " =" + _Chainage.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    // Setting this before Insert runs the UPDATE with WHERE id =0. That changes no
                    // row unless one has id 0, but the field still takes the new value.
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Globaler Chainage of the point. Only used for stations
    /// </summary>
    public override double GlobalChainage
    {
        // Independent of Chainage. Neither setter reads or changes the other value.
        get
        {
            return _GlobalChainage;
        }
        // Same numeric scheme on the GLOBAL_CHAINAGE column. Example: from 1000 to 1000.5 pushes
        // "GLOBAL_CHAINAGE =1000" when undo is on, then writes "GLOBAL_CHAINAGE =1000.5".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _GlobalChainage))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "GLOBAL_CHAINAGE" + " =" + _GlobalChainage.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The field is assigned before the command text is built, because that text reads
                // _GlobalChainage and not value.
                _GlobalChainage = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "GLOBAL_CHAINAGE" + " =" + _GlobalChainage.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Point Status of the point
    /// </summary>
    public override SlabTrackPointStatus PointStatus
    {
        // Returns the enum value. The table holds only its integer form.
        get
        {
            return _PointStatus;
        }
        // Enum values are compared exactly with ==. An equal value returns at once, before any
        // undo push or database access.
        set
        {
            SlabTrackPointStatus val = value;
            var localval = _PointStatus;
            if (val == localval)
            {
                return;
            }
            // do not change as there is no change to the attribute
            if (undoEnabled)
                undoStack.PushBack("UPDATE " + mTableName + " SET " + "POINT_STATUS" + " =" + Convert.ToInt32(_PointStatus) + " WHERE id =" + Convert.ToInt32(_Id));
            // Stored as its underlying integer. For example, a status whose integer value is 2
            // writes "POINT_STATUS =2", and the undo entry pushed just before holds the previous
            // status as an integer.
            _PointStatus = value;
            // update only if value has changed
            using (var command = context.DbManager.Open(true))
            {
                // only if the value has changed
                command.CommandText = "UPDATE " + mTableName + " SET " + "POINT_STATUS" + " =" + System.Convert.ToInt32(_PointStatus) + " WHERE id =" + Convert.ToInt32(_Id);
                // No range check is made, so any integer the enum value carries is written as is.
                command.ExecuteNonQuery();
            }

            context.DbManager.Close();
        }
    }
    /// <summary>
    /// The level of correction in the mast number
    /// </summary>
    public override int CorrectionLevel
    {
        // Returns the stored integer. No bounds are applied by either the getter or the setter.
        get
        {
            return _CorrectionLevel;
        }
        // An integer compared exactly. On change the previous level is pushed as text: going from
        // 1 to 2 pushes "CORRECTION_LEVEL =1" and writes "CORRECTION_LEVEL =2".
        set
        {
            int val = value;
            int localval = _CorrectionLevel;
            if (val == localval)
            {
                return;
            }
            // do not change as there is no change to the attribute
            if (undoEnabled)
                undoStack.PushBack("UPDATE " + mTableName + " SET " + "CORRECTION_LEVEL" + " =" + Convert.ToInt32(_CorrectionLevel) + " WHERE id =" + Convert.ToInt32(_Id));
            // Convert.ToInt32 in the statements leaves this int unchanged. The written number is
            // the level itself.
            _CorrectionLevel = value;
            // update only if value has changed
            using (var command = context.DbManager.Open(true))
            {
                // only if the value has changed
                command.CommandText = "UPDATE " + mTableName + " SET " + "CORRECTION_LEVEL" + " =" + System.Convert.ToInt32(_CorrectionLevel) + " WHERE id =" + Convert.ToInt32(_Id);
                command.ExecuteNonQuery();
            }

            context.DbManager.Close();
        }
    }
    /// <summary>
    /// The measured mast number
    /// </summary>
    public override string MastNumber
    {
        // Returns the mast number exactly as it was last set or loaded.
        get
        {
            return _MastNumber;
        }
        // Text is compared with the string != operator, which is ordinal and case-sensitive, so
        // changing "m1" to "M1" counts as a change. Unlike the point name, the value is stored
        // exactly as given.
        set
        {
            if (value != _MastNumber)
            {
                // The old mast number travels as the MAST_NUMBER parameter of the undo entry, so
                // quotes in it need no escaping in the restoring SQL.
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET MAST_NUMBER = @MAST_NUMBER WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("MAST_NUMBER", _MastNumber));
                _MastNumber = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock4 = command;
                        {
                            withBlock4.CommandText = "UPDATE " + mTableName + " SET MAST_NUMBER = @MAST_NUMBER WHERE id =" + Convert.ToInt32(_Id);
                            // Bound by name to @MAST_NUMBER in the text above. The two names must
                            // stay in step.
                            withBlock4.Parameters.Add(new SQLiteParameter("MAST_NUMBER", _MastNumber));
                        }
                        withBlock4.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Inner number of the measured sleeper
    /// </summary>
    public override string SleeperNumber
    {
        // Returns the sleeper number exactly as it was last set or loaded.
        get
        {
            return _SleeperNumber;
        }
        // A null current value and any non-null new value differ under !=, so replacing a null
        // sleeper number writes to the table and, with undo on, pushes an entry carrying the null.
        set
        {
            if (value != _SleeperNumber)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET SLEEPER_NUMBER = @SLEEPER_NUMBER WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("SLEEPER_NUMBER", _SleeperNumber));
                // Stored without any check, unlike the point name and code.
                _SleeperNumber = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock5 = command;
                        {
                            withBlock5.CommandText = "UPDATE " + mTableName + " SET SLEEPER_NUMBER = @SLEEPER_NUMBER WHERE id =" + Convert.ToInt32(_Id);
                            withBlock5.Parameters.Add(new SQLiteParameter("SLEEPER_NUMBER", _SleeperNumber));
                        }
                        withBlock5.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured position at the Axis
    /// </summary>
    public override double MeasEastingAxis
    {
        // Returns the in-memory value. The database is written on change but never read back by
        // this class.
        get
        {
            return _MeasEastingAxis;
        }
        // Uses the numeric setter scheme on MEAS_EASTING_AXIS: compare with IsEqual, push the old
        // value when undo is on, assign, write. Example: 100.25 to 100.3 pushes "MEAS_EASTING_AXIS
        // =100.25", then writes "MEAS_EASTING_AXIS =100.3".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasEastingAxis))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_EASTING_AXIS" + " =" + _MeasEastingAxis.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned between the undo push and the write. That order lets the push see the
                // old value and the write see the new one.
                _MeasEastingAxis = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_EASTING_AXIS" + " =" + _MeasEastingAxis.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured position at the Axis
    /// </summary>
    public override double MeasNorthingAxis
    {
        // Returns the stored northing of the axis.
        get
        {
            return _MeasNorthingAxis;
        }
        // Same scheme on MEAS_NORTHING_AXIS. Example: 5000 to 4999.5 pushes "MEAS_NORTHING_AXIS
        // =5000", then writes "MEAS_NORTHING_AXIS =4999.5". Negative and large values pass through
        // unchanged.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasNorthingAxis))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_NORTHING_AXIS" + " =" + _MeasNorthingAxis.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The undo entry has already captured the previous number by this point, so
                // overwriting the field is safe for undo.
                _MeasNorthingAxis = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_NORTHING_AXIS" + " =" + _MeasNorthingAxis.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Gradient of elevation at the Axis
    /// </summary>
    public override double MeasElevationGradient
    {
        // Returns the stored measured elevation gradient of the axis.
        get
        {
            return _MeasElevationGradient;
        }
        // Same scheme on MEAS_ELEVATION_GRADIENT. Example: 0.002 to 0.003 pushes the old 0.002 and
        // writes 0.003, each formatted by context.NumberFormat.
        set
        {
            // When Values.IsEqual treats the two numbers as equal, the whole block is skipped, so
            // no command is opened and nothing is pushed.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasElevationGradient))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_ELEVATION_GRADIENT" + " =" + _MeasElevationGradient.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _MeasElevationGradient = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_ELEVATION_GRADIENT" + " =" + _MeasElevationGradient.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Position of the measured point at the rail
    /// </summary>
    public override double MeasEastingLeftRail
    {
        // Returns the stored easting of the left rail.
        get
        {
            return _MeasEastingLeftRail;
        }
        // Same scheme on MEAS_EASTING_LEFT_RAIL. Example: with row id 4, 99.5 to 99.75 pushes
        // "UPDATE <table> SET MEAS_EASTING_LEFT_RAIL =99.5 WHERE id =4".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasEastingLeftRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_EASTING_LEFT_RAIL" + " =" + _MeasEastingLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Each coordinate is written on its own. Changing easting, northing and elevation
                // of one rail takes three commands and three undo entries.
                _MeasEastingLeftRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_EASTING_LEFT_RAIL" + " =" + _MeasEastingLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Position of the measured point at the rail
    /// </summary>
    public override double MeasNorthingLeftRail
    {
        // Returns the stored northing of the left rail.
        get
        {
            return _MeasNorthingLeftRail;
        }
        // Same scheme on MEAS_NORTHING_LEFT_RAIL. The restoring statement embeds the old number as
        // literal text, with no parameters.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasNorthingLeftRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_NORTHING_LEFT_RAIL" + " =" + _MeasNorthingLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned only after the old value has been pushed when undo is on.
                _MeasNorthingLeftRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_NORTHING_LEFT_RAIL" + " =" + _MeasNorthingLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Position of the measured point at the rail
    /// </summary>
    public override double MeasElevationLeftRail
    {
        // Returns the stored elevation of the left rail.
        get
        {
            return _MeasElevationLeftRail;
        }
        // Same scheme on MEAS_ELEVATION_LEFT_RAIL. Example: 12.3 to 12.31 pushes
        // "MEAS_ELEVATION_LEFT_RAIL =12.3" and writes "MEAS_ELEVATION_LEFT_RAIL =12.31", unless
        // IsEqual treats the two as equal.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasElevationLeftRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_ELEVATION_LEFT_RAIL" + " =" + _MeasElevationLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The WHERE clause uses the current _Id, so after Delete has reset it to 0 these
                // writes no longer reach the removed row.
                _MeasElevationLeftRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_ELEVATION_LEFT_RAIL" + " =" + _MeasElevationLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Position of the measured point at the rail
    /// </summary>
    public override double MeasEastingRightRail
    {
        // Returns the stored easting of the right rail.
        get
        {
            return _MeasEastingRightRail;
        }
        // Same scheme on MEAS_EASTING_RIGHT_RAIL. The column name is a fixed literal joined into
        // the text; only the number and the id vary.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasEastingRightRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_EASTING_RIGHT_RAIL" + " =" + _MeasEastingRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The field changes even if the UPDATE below throws, because the assignment comes
                // first.
                _MeasEastingRightRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_EASTING_RIGHT_RAIL" + " =" + _MeasEastingRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Position of the measured point at the rail
    /// </summary>
    public override double MeasNorthingRightRail
    {
        // Returns the stored northing of the right rail.
        get
        {
            return _MeasNorthingRightRail;
        }
        // Same scheme on MEAS_NORTHING_RIGHT_RAIL. Example: 200 to 201 pushes
        // "MEAS_NORTHING_RIGHT_RAIL =200" and writes "MEAS_NORTHING_RIGHT_RAIL =201".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasNorthingRightRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_NORTHING_RIGHT_RAIL" + " =" + _MeasNorthingRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The undo entry, pushed before this line, is the only record of the previous
                // northing.
                _MeasNorthingRightRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_NORTHING_RIGHT_RAIL" + " =" + _MeasNorthingRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Position of the measured point at the rail
    /// </summary>
    public override double MeasElevationRightRail
    {
        // Returns the stored elevation of the right rail.
        get
        {
            return _MeasElevationRightRail;
        }
        // Same scheme on MEAS_ELEVATION_RIGHT_RAIL. The left and right rails are kept in separate
        // fields and columns, and no setter changes both.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasElevationRightRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_ELEVATION_RIGHT_RAIL" + " =" + _MeasElevationRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The statement built below formats this field with context.NumberFormat, matching
                // the format of the undo entry.
                _MeasElevationRightRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_ELEVATION_RIGHT_RAIL" + " =" + _MeasElevationRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference side of the height
    /// </summary>
    public override Side HeightRefSide
    {
        // Returns the Side value. The table stores only its integer.
        get
        {
            return _HeightRefSide;
        }
        // Side values are compared exactly. An equal value returns before any database work.
        set
        {
            Side val = value;
            var localval = _HeightRefSide;
            if (val == localval)
            {
                return;
            }
            // do not change as there is no change to the attribute
            if (undoEnabled)
                undoStack.PushBack("UPDATE " + mTableName + " SET " + "HEIGHT_REF_SIDE" + " =" + Convert.ToInt32(_HeightRefSide) + " WHERE id =" + Convert.ToInt32(_Id));
            // Written as the enum's integer. For example, a Side whose integer value is 1 writes
            // "HEIGHT_REF_SIDE =1", and the undo entry holds the previous integer.
            _HeightRefSide = value;
            // update only if value has changed
            using (var command = context.DbManager.Open(true))
            {
                // only if the value has changed
                command.CommandText = "UPDATE " + mTableName + " SET " + "HEIGHT_REF_SIDE" + " =" + System.Convert.ToInt32(_HeightRefSide) + " WHERE id =" + Convert.ToInt32(_Id);
                command.ExecuteNonQuery();
            }

            context.DbManager.Close();
        }
    }
    /// <summary>
    /// Reference for the position determination
    /// </summary>
    public override Side PositionRefSide
    {
        // Returns the Side used for position, which is independent of HeightRefSide.
        get
        {
            return _PositionRefSide;
        }
        // Same exact-compare scheme as HeightRefSide, on the POSITION_REF_SIDE column. Changing
        // one side never changes the other.
        set
        {
            Side val = value;
            var localval = _PositionRefSide;
            if (val == localval)
            {
                return;
            }
            // do not change as there is no change to the attribute
            if (undoEnabled)
                undoStack.PushBack("UPDATE " + mTableName + " SET " + "POSITION_REF_SIDE" + " =" + Convert.ToInt32(_PositionRefSide) + " WHERE id =" + Convert.ToInt32(_Id));
            // The field changes before the command is built, because the command text is built
            // from the field.
            _PositionRefSide = value;
            // update only if value has changed
            using (var command = context.DbManager.Open(true))
            {
                // only if the value has changed
                command.CommandText = "UPDATE " + mTableName + " SET " + "POSITION_REF_SIDE" + " =" + System.Convert.ToInt32(_PositionRefSide) + " WHERE id =" + Convert.ToInt32(_Id);
                command.ExecuteNonQuery();
            }

            context.DbManager.Close();
        }
    }
    /// <summary>
    /// Azimuth of the track at this position
    /// </summary>
    public override double TrackAzimuth
    {
        // Returns the stored azimuth as a plain double.
        get
        {
            return _TrackAzimuth;
        }
        // Same numeric scheme on TRACK_AZIMUTH. No normalization or wrapping is applied, so for
        // example 400 is stored and written as 400.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _TrackAzimuth))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "TRACK_AZIMUTH" + " =" + _TrackAzimuth.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned only after the previous azimuth has been pushed for undo.
                _TrackAzimuth = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "TRACK_AZIMUTH" + " =" + _TrackAzimuth.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Delta of the gradient of elevation
    /// </summary>
    public override double DeltaHeightGradient
    {
        // Returns the stored delta of the height gradient.
        get
        {
            return _DeltaHeightGradient;
        }
        // Same scheme on DELTA_HEIGHT_GRADIENT. Example: 0 to -0.5 pushes "DELTA_HEIGHT_GRADIENT
        // =0" and writes "DELTA_HEIGHT_GRADIENT =-0.5", with the sign as NumberFormat renders it.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _DeltaHeightGradient))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "DELTA_HEIGHT_GRADIENT" + " =" + _DeltaHeightGradient.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Nothing recomputes this delta from the measured and reference fields; it is
                // stored as given.
                _DeltaHeightGradient = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "DELTA_HEIGHT_GRADIENT" + " =" + _DeltaHeightGradient.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Delta of the lateral position at the left rail
    /// </summary>
    public override double DeltaLateralLeftRail
    {
        // Returns the stored lateral delta at the left rail.
        get
        {
            return _DeltaLateralLeftRail;
        }
        // Same scheme on DELTA_LATERAL_LEFT_RAIL. Each of the three lateral deltas has its own
        // column and undo entry.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _DeltaLateralLeftRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "DELTA_LATERAL_LEFT_RAIL" + " =" + _DeltaLateralLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The undo entry for the old value has been pushed by this point when undo is on.
                _DeltaLateralLeftRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "DELTA_LATERAL_LEFT_RAIL" + " =" + _DeltaLateralLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Delta of the lateral position at the axis
    /// </summary>
    public override double DeltaLateralAxis
    {
        // Returns the stored lateral delta at the axis.
        get
        {
            return _DeltaLateralAxis;
        }
        // Same scheme on DELTA_LATERAL_AXIS. Example: 0.01 to 0.02 pushes "DELTA_LATERAL_AXIS
        // =0.01" and writes "DELTA_LATERAL_AXIS =0.02".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _DeltaLateralAxis))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "DELTA_LATERAL_AXIS" + " =" + _DeltaLateralAxis.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Overwrites the in-memory value first, so the UPDATE text below picks up the new
                // value.
                _DeltaLateralAxis = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "DELTA_LATERAL_AXIS" + " =" + _DeltaLateralAxis.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Delta of the lateral position at the right rail
    /// </summary>
    public override double DeltaLateralRightRail
    {
        // Returns the stored lateral delta at the right rail.
        get
        {
            return _DeltaLateralRightRail;
        }
        // Same scheme on DELTA_LATERAL_RIGHT_RAIL. Changing it leaves the axis and left-rail
        // deltas untouched.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _DeltaLateralRightRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "DELTA_LATERAL_RIGHT_RAIL" + " =" + _DeltaLateralRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned after the undo push, before the write.
                _DeltaLateralRightRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "DELTA_LATERAL_RIGHT_RAIL" + " =" + _DeltaLateralRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Cant of the reference position
    /// </summary>
    public override double RefCant
    {
        // Returns the stored reference cant.
        get
        {
            return _RefCant;
        }
        // Same scheme on REF_CANT. The reference and measured cant are separate columns, and
        // neither setter changes the other.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefCant))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_CANT" + " =" + _RefCant.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The previous reference cant has been captured by the undo push above when undo
                // is on.
                _RefCant = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_CANT" + " =" + _RefCant.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Cant of the track
    /// </summary>
    public override double MeasCant
    {
        // Returns the stored measured cant.
        get
        {
            return _MeasCant;
        }
        // Same scheme on MEAS_CANT. Example: 150 to 152 pushes "MEAS_CANT =150" and writes
        // "MEAS_CANT =152".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasCant))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_CANT" + " =" + _MeasCant.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // No difference against RefCant is computed or stored here.
                _MeasCant = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_CANT" + " =" + _MeasCant.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference of the gauge
    /// </summary>
    public override double RefGauge
    {
        // Returns the stored reference gauge.
        get
        {
            return _RefGauge;
        }
        // Same scheme on REF_GAUGE. Example: 1435 to 1436 pushes "REF_GAUGE =1435" and writes
        // "REF_GAUGE =1436".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefGauge))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_GAUGE" + " =" + _RefGauge.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned only after the old gauge is on the undo stack when undo is on.
                _RefGauge = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_GAUGE" + " =" + _RefGauge.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured gauge
    /// </summary>
    public override double MeasGauge
    {
        // Returns the stored measured gauge.
        get
        {
            return _MeasGauge;
        }
        // Same scheme on MEAS_GAUGE, independent of REF_GAUGE. A change to the measured gauge
        // leaves the gauge change fields as they are.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasGauge))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_GAUGE" + " =" + _MeasGauge.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The write below formats this new value with context.NumberFormat.
                _MeasGauge = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_GAUGE" + " =" + _MeasGauge.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the reference point for the short vertical versine
    /// </summary>
    public override string ProofPointNameShortVertChord
    {
        // Returns the proof point name of the short vertical chord, which is stored as given.
        get
        {
            return _ProofPointNameShortVertChord;
        }
        // Text compared with ordinal !=. Unlike PointName, the value is not passed through
        // DataChecker before it is stored.
        set
        {
            if (value != _ProofPointNameShortVertChord)
            {
                // The old name rides in the PROOF_POINT_NAME_SHORT_VERT_CHORD parameter of the
                // undo entry and is pushed before the field changes.
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET PROOF_POINT_NAME_SHORT_VERT_CHORD = @PROOF_POINT_NAME_SHORT_VERT_CHORD WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("PROOF_POINT_NAME_SHORT_VERT_CHORD", _ProofPointNameShortVertChord));
                _ProofPointNameShortVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock6 = command;
                        {
                            withBlock6.CommandText = "UPDATE " + mTableName + " SET PROOF_POINT_NAME_SHORT_VERT_CHORD = @PROOF_POINT_NAME_SHORT_VERT_CHORD WHERE id =" + Convert.ToInt32(_Id);
                            // The parameter name matches the @PROOF_POINT_NAME_SHORT_VERT_CHORD
                            // placeholder, which binds the new name to the statement.
                            withBlock6.Parameters.Add(new SQLiteParameter("PROOF_POINT_NAME_SHORT_VERT_CHORD", _ProofPointNameShortVertChord));
                        }
                        withBlock6.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference Gradient of the versine at the short vertical chord
    /// </summary>
    public override double RefVersineGradientShortVertChord
    {
        // Returns the stored reference versine gradient for the short vertical chord.
        get
        {
            return _RefVersineGradientShortVertChord;
        }
        // Same numeric scheme on REF_VERSINE_GRADIENT_SHORT_VERT_CHORD. Example: 1.2 to 1.25
        // pushes the column set to 1.2 and writes 1.25.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefVersineGradientShortVertChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_VERSINE_GRADIENT_SHORT_VERT_CHORD" + " =" + _RefVersineGradientShortVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned after the old value has been pushed when undo is on.
                _RefVersineGradientShortVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_VERSINE_GRADIENT_SHORT_VERT_CHORD" + " =" + _RefVersineGradientShortVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Gradient of the versine at the short vertical chord
    /// </summary>
    public override double MeasVersineGradientShortVertChord
    {
        // Returns the stored measured versine gradient for the short vertical chord.
        get
        {
            return _MeasVersineGradientShortVertChord;
        }
        // Same scheme on MEAS_VERSINE_GRADIENT_SHORT_VERT_CHORD. It is independent of the matching
        // reference value.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasVersineGradientShortVertChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_VERSINE_GRADIENT_SHORT_VERT_CHORD" + " =" + _MeasVersineGradientShortVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The UPDATE text below reads this field, so it must be assigned first.
                _MeasVersineGradientShortVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_VERSINE_GRADIENT_SHORT_VERT_CHORD" + " =" + _MeasVersineGradientShortVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference Versine at the left rail at the short vertical chord
    /// </summary>
    public override double RefVersineLeftRailShortVertChord
    {
        // Returns the stored reference versine of the left rail, short vertical chord.
        get
        {
            return _RefVersineLeftRailShortVertChord;
        }
        // Same scheme on REF_VERSINE_LEFT_RAIL_SHORT_VERT_CHORD. Example: -0.4 to -0.35 pushes
        // "=-0.4" and writes "=-0.35", with signs as NumberFormat renders them.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefVersineLeftRailShortVertChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_VERSINE_LEFT_RAIL_SHORT_VERT_CHORD" + " =" + _RefVersineLeftRailShortVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The in-memory value changes here; the table follows with the command below.
                _RefVersineLeftRailShortVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_VERSINE_LEFT_RAIL_SHORT_VERT_CHORD" + " =" + _RefVersineLeftRailShortVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Versine at the left rail at the short vertical chord
    /// </summary>
    public override double MeasVersineLeftRailShortVertChord
    {
        // Returns the stored measured versine of the left rail, short vertical chord.
        get
        {
            return _MeasVersineLeftRailShortVertChord;
        }
        // Same scheme on MEAS_VERSINE_LEFT_RAIL_SHORT_VERT_CHORD. One command and one undo entry
        // are used per change.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasVersineLeftRailShortVertChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_VERSINE_LEFT_RAIL_SHORT_VERT_CHORD" + " =" + _MeasVersineLeftRailShortVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned between the undo push and the write.
                _MeasVersineLeftRailShortVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_VERSINE_LEFT_RAIL_SHORT_VERT_CHORD" + " =" + _MeasVersineLeftRailShortVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference Versine at the right rail at the short vertical chord
    /// </summary>
    public override double RefVersineRightRailShortVertChord
    {
        // Returns the stored reference versine of the right rail, short vertical chord.
        get
        {
            return _RefVersineRightRailShortVertChord;
        }
        // Same scheme on REF_VERSINE_RIGHT_RAIL_SHORT_VERT_CHORD. A value that IsEqual treats as
        // equal is ignored entirely.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefVersineRightRailShortVertChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_VERSINE_RIGHT_RAIL_SHORT_VERT_CHORD" + " =" + _RefVersineRightRailShortVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The previous value has already been pushed when undo is on.
                _RefVersineRightRailShortVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_VERSINE_RIGHT_RAIL_SHORT_VERT_CHORD" + " =" + _RefVersineRightRailShortVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Versine at the right rail at the short vertical chord
    /// </summary>
    public override double MeasVersineRightRailShortVertChord
    {
        // Returns the stored measured versine of the right rail, short vertical chord.
        get
        {
            return _MeasVersineRightRailShortVertChord;
        }
        // Same scheme on MEAS_VERSINE_RIGHT_RAIL_SHORT_VERT_CHORD. This is the last numeric column
        // of the short vertical chord group.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasVersineRightRailShortVertChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_VERSINE_RIGHT_RAIL_SHORT_VERT_CHORD" + " =" + _MeasVersineRightRailShortVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The new value is used by the UPDATE below.
                _MeasVersineRightRailShortVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_VERSINE_RIGHT_RAIL_SHORT_VERT_CHORD" + " =" + _MeasVersineRightRailShortVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the reference point for the long vertical versine
    /// </summary>
    public override string ProofPointNameLongVertChord
    {
        // Returns the proof point name of the long vertical chord.
        get
        {
            return _ProofPointNameLongVertChord;
        }
        // Text compared with ordinal !=. The value is stored as given, and the undo entry carries
        // the old name in a named parameter.
        set
        {
            if (value != _ProofPointNameLongVertChord)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET PROOF_POINT_NAME_LONG_VERT_CHORD = @PROOF_POINT_NAME_LONG_VERT_CHORD WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("PROOF_POINT_NAME_LONG_VERT_CHORD", _ProofPointNameLongVertChord));
                _ProofPointNameLongVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock7 = command;
                        {
                            withBlock7.CommandText = "UPDATE " + mTableName + " SET PROOF_POINT_NAME_LONG_VERT_CHORD = @PROOF_POINT_NAME_LONG_VERT_CHORD WHERE id =" + Convert.ToInt32(_Id);
                            // Bound by name to @PROOF_POINT_NAME_LONG_VERT_CHORD. Renaming one
                            // side without the other would break the binding.
                            withBlock7.Parameters.Add(new SQLiteParameter("PROOF_POINT_NAME_LONG_VERT_CHORD", _ProofPointNameLongVertChord));
                        }
                        withBlock7.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference Gradient of the versine at the long vertical chord
    /// </summary>
    public override double RefVersineGradientLongVertChord
    {
        // Returns the stored reference versine gradient for the long vertical chord.
        get
        {
            return _RefVersineGradientLongVertChord;
        }
        // Same numeric scheme on REF_VERSINE_GRADIENT_LONG_VERT_CHORD. The short and long chord
        // values are separate, and neither setter touches the other.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefVersineGradientLongVertChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_VERSINE_GRADIENT_LONG_VERT_CHORD" + " =" + _RefVersineGradientLongVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned after the undo push.
                _RefVersineGradientLongVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_VERSINE_GRADIENT_LONG_VERT_CHORD" + " =" + _RefVersineGradientLongVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Gradient of the versine at the long vertical chord
    /// </summary>
    public override double MeasVersineGradientLongVertChord
    {
        // Returns the stored measured versine gradient for the long vertical chord.
        get
        {
            return _MeasVersineGradientLongVertChord;
        }
        // Same scheme on MEAS_VERSINE_GRADIENT_LONG_VERT_CHORD. Example: 3 to 3.5 pushes the
        // column set to 3 and writes 3.5.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasVersineGradientLongVertChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_VERSINE_GRADIENT_LONG_VERT_CHORD" + " =" + _MeasVersineGradientLongVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The write below uses this new value.
                _MeasVersineGradientLongVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_VERSINE_GRADIENT_LONG_VERT_CHORD" + " =" + _MeasVersineGradientLongVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference Versine at the left rail at the long vertical chord
    /// </summary>
    public override double RefVersineLeftRailLongVertChord
    {
        // Returns the stored reference versine of the left rail, long vertical chord.
        get
        {
            return _RefVersineLeftRailLongVertChord;
        }
        // Same scheme on REF_VERSINE_LEFT_RAIL_LONG_VERT_CHORD, keyed by the current _Id.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefVersineLeftRailLongVertChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_VERSINE_LEFT_RAIL_LONG_VERT_CHORD" + " =" + _RefVersineLeftRailLongVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned only after the old value is on the undo stack when undo is on.
                _RefVersineLeftRailLongVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_VERSINE_LEFT_RAIL_LONG_VERT_CHORD" + " =" + _RefVersineLeftRailLongVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Versine at the left rail at the long vertical chord
    /// </summary>
    public override double MeasVersineLeftRailLongVertChord
    {
        // Returns the stored measured versine of the left rail, long vertical chord.
        get
        {
            return _MeasVersineLeftRailLongVertChord;
        }
        // Same scheme on MEAS_VERSINE_LEFT_RAIL_LONG_VERT_CHORD. No command is opened when IsEqual
        // reports no change.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasVersineLeftRailLongVertChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_VERSINE_LEFT_RAIL_LONG_VERT_CHORD" + " =" + _MeasVersineLeftRailLongVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The field is updated before the command text is built from it.
                _MeasVersineLeftRailLongVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_VERSINE_LEFT_RAIL_LONG_VERT_CHORD" + " =" + _MeasVersineLeftRailLongVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference Versine at the right rail at the long vertical chord
    /// </summary>
    public override double RefVersineRightRailLongVertChord
    {
        // Returns the stored reference versine of the right rail, long vertical chord.
        get
        {
            return _RefVersineRightRailLongVertChord;
        }
        // Same scheme on REF_VERSINE_RIGHT_RAIL_LONG_VERT_CHORD. Example: 2 to 2.1 pushes "=2" and
        // writes "=2.1".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefVersineRightRailLongVertChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_VERSINE_RIGHT_RAIL_LONG_VERT_CHORD" + " =" + _RefVersineRightRailLongVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned between the undo push and the write.
                _RefVersineRightRailLongVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_VERSINE_RIGHT_RAIL_LONG_VERT_CHORD" + " =" + _RefVersineRightRailLongVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Versine at the right rail at the long vertical chord
    /// </summary>
    public override double MeasVersineRightRailLongVertChord
    {
        // Returns the stored measured versine of the right rail, long vertical chord.
        get
        {
            return _MeasVersineRightRailLongVertChord;
        }
        // Same scheme on MEAS_VERSINE_RIGHT_RAIL_LONG_VERT_CHORD. This is the last numeric column
        // of the long vertical chord group.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasVersineRightRailLongVertChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_VERSINE_RIGHT_RAIL_LONG_VERT_CHORD" + " =" + _MeasVersineRightRailLongVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The new value goes to the table in the command below.
                _MeasVersineRightRailLongVertChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_VERSINE_RIGHT_RAIL_LONG_VERT_CHORD" + " =" + _MeasVersineRightRailLongVertChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the reference point for the short HORIZONTAL versine
    /// </summary>
    public override string ProofPointNameShortHorChord
    {
        // Returns the proof point name of the short horizontal chord.
        get
        {
            return _ProofPointNameShortHorChord;
        }
        // Text compared with ordinal !=. It is stored as given, and the old name is kept for undo
        // in the PROOF_POINT_NAME_SHORT_HOR_CHORD parameter.
        set
        {
            if (value != _ProofPointNameShortHorChord)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET PROOF_POINT_NAME_SHORT_HOR_CHORD = @PROOF_POINT_NAME_SHORT_HOR_CHORD WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("PROOF_POINT_NAME_SHORT_HOR_CHORD", _ProofPointNameShortHorChord));
                _ProofPointNameShortHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock8 = command;
                        {
                            withBlock8.CommandText = "UPDATE " + mTableName + " SET PROOF_POINT_NAME_SHORT_HOR_CHORD = @PROOF_POINT_NAME_SHORT_HOR_CHORD WHERE id =" + Convert.ToInt32(_Id);
                            // Bound by name to the placeholder of the same name in the text above.
                            withBlock8.Parameters.Add(new SQLiteParameter("PROOF_POINT_NAME_SHORT_HOR_CHORD", _ProofPointNameShortHorChord));
                        }
                        withBlock8.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference Versine at the axis at the short horizontal chord
    /// </summary>
    public override double RefVersineAxisShortHorChord
    {
        // Returns the stored reference versine at the axis, short horizontal chord.
        get
        {
            return _RefVersineAxisShortHorChord;
        }
        // Same numeric scheme on REF_VERSINE_AXIS_SHORT_HOR_CHORD. The horizontal groups use the
        // axis where the vertical groups use the gradient.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefVersineAxisShortHorChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_VERSINE_AXIS_SHORT_HOR_CHORD" + " =" + _RefVersineAxisShortHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned after the undo push.
                _RefVersineAxisShortHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_VERSINE_AXIS_SHORT_HOR_CHORD" + " =" + _RefVersineAxisShortHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Versine at the axis at the short horizontal chord
    /// </summary>
    public override double MeasVersineAxisShortHorChord
    {
        // Returns the stored measured versine at the axis, short horizontal chord.
        get
        {
            return _MeasVersineAxisShortHorChord;
        }
        // Same scheme on MEAS_VERSINE_AXIS_SHORT_HOR_CHORD. Example: 0.8 to 0.9 pushes "=0.8" and
        // writes "=0.9".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasVersineAxisShortHorChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_VERSINE_AXIS_SHORT_HOR_CHORD" + " =" + _MeasVersineAxisShortHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The UPDATE below writes this new value.
                _MeasVersineAxisShortHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_VERSINE_AXIS_SHORT_HOR_CHORD" + " =" + _MeasVersineAxisShortHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference Versine at the left rail at the short horizontal chord
    /// </summary>
    public override double RefVersineLeftRailShortHorChord
    {
        // Returns the stored reference versine of the left rail, short horizontal chord.
        get
        {
            return _RefVersineLeftRailShortHorChord;
        }
        // Same scheme on REF_VERSINE_LEFT_RAIL_SHORT_HOR_CHORD, keyed by _Id.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefVersineLeftRailShortHorChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_VERSINE_LEFT_RAIL_SHORT_HOR_CHORD" + " =" + _RefVersineLeftRailShortHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned only after the old value is pushed when undo is on.
                _RefVersineLeftRailShortHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_VERSINE_LEFT_RAIL_SHORT_HOR_CHORD" + " =" + _RefVersineLeftRailShortHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Mesared Versine at the left rail at the short horizontal chord
    /// </summary>
    public override double MeasVersineLeftRailShortHorChord
    {
        // Returns the stored measured versine of the left rail, short horizontal chord.
        get
        {
            return _MeasVersineLeftRailShortHorChord;
        }
        // Same scheme on MEAS_VERSINE_LEFT_RAIL_SHORT_HOR_CHORD. It is independent of the matching
        // reference value.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasVersineLeftRailShortHorChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_VERSINE_LEFT_RAIL_SHORT_HOR_CHORD" + " =" + _MeasVersineLeftRailShortHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The field is updated first, because the command text reads it.
                _MeasVersineLeftRailShortHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_VERSINE_LEFT_RAIL_SHORT_HOR_CHORD" + " =" + _MeasVersineLeftRailShortHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference Versine at the right rail at the short horizontal chord
    /// </summary>
    public override double RefVersineRightRailShortHorChord
    {
        // Returns the stored reference versine of the right rail, short horizontal chord.
        get
        {
            return _RefVersineRightRailShortHorChord;
        }
        // Same scheme on REF_VERSINE_RIGHT_RAIL_SHORT_HOR_CHORD. Example: -1 to -1.2 pushes "=-1"
        // and writes "=-1.2".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefVersineRightRailShortHorChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_VERSINE_RIGHT_RAIL_SHORT_HOR_CHORD" + " =" + _RefVersineRightRailShortHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned between the undo push and the write.
                _RefVersineRightRailShortHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_VERSINE_RIGHT_RAIL_SHORT_HOR_CHORD" + " =" + _RefVersineRightRailShortHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Versine at the right rail at the short horizontal chord
    /// </summary>
    public override double MeasVersineRightRailShortHorChord
    {
        // Returns the stored measured versine of the right rail, short horizontal chord.
        get
        {
            return _MeasVersineRightRailShortHorChord;
        }
        // Same scheme on MEAS_VERSINE_RIGHT_RAIL_SHORT_HOR_CHORD. This is the last numeric column
        // of the short horizontal chord group.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasVersineRightRailShortHorChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_VERSINE_RIGHT_RAIL_SHORT_HOR_CHORD" + " =" + _MeasVersineRightRailShortHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The new value goes to the table in the command below.
                _MeasVersineRightRailShortHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_VERSINE_RIGHT_RAIL_SHORT_HOR_CHORD" + " =" + _MeasVersineRightRailShortHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the reference point for the long HORIZONTAL versine
    /// </summary>
    public override string ProofPointNameLongHorChord
    {
        // Returns the proof point name of the long horizontal chord.
        get
        {
            return _ProofPointNameLongHorChord;
        }
        // Text compared with ordinal !=. It is stored unchecked, and the undo entry carries the
        // previous name as a parameter.
        set
        {
            if (value != _ProofPointNameLongHorChord)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET PROOF_POINT_NAME_LONG_HOR_CHORD = @PROOF_POINT_NAME_LONG_HOR_CHORD WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("PROOF_POINT_NAME_LONG_HOR_CHORD", _ProofPointNameLongHorChord));
                _ProofPointNameLongHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock9 = command;
                        {
                            withBlock9.CommandText = "UPDATE " + mTableName + " SET PROOF_POINT_NAME_LONG_HOR_CHORD = @PROOF_POINT_NAME_LONG_HOR_CHORD WHERE id =" + Convert.ToInt32(_Id);
                            // Bound by name to @PROOF_POINT_NAME_LONG_HOR_CHORD in the statement
                            // text.
                            withBlock9.Parameters.Add(new SQLiteParameter("PROOF_POINT_NAME_LONG_HOR_CHORD", _ProofPointNameLongHorChord));
                        }
                        withBlock9.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference Versine at the axis at the long horizontal chord
    /// </summary>
    public override double RefVersineAxisLongHorChord
    {
        // Returns the stored reference versine at the axis, long horizontal chord.
        get
        {
            return _RefVersineAxisLongHorChord;
        }
        // Same numeric scheme on REF_VERSINE_AXIS_LONG_HOR_CHORD. It is separate from the
        // short-chord axis value.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefVersineAxisLongHorChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_VERSINE_AXIS_LONG_HOR_CHORD" + " =" + _RefVersineAxisLongHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned after the undo push.
                _RefVersineAxisLongHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_VERSINE_AXIS_LONG_HOR_CHORD" + " =" + _RefVersineAxisLongHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Versine at the axis at the long horizontal chord
    /// </summary>
    public override double MeasVersineAxisLongHorChord
    {
        // Returns the stored measured versine at the axis, long horizontal chord.
        get
        {
            return _MeasVersineAxisLongHorChord;
        }
        // Same scheme on MEAS_VERSINE_AXIS_LONG_HOR_CHORD. Example: 4 to 4.25 pushes "=4" and
        // writes "=4.25".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasVersineAxisLongHorChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_VERSINE_AXIS_LONG_HOR_CHORD" + " =" + _MeasVersineAxisLongHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The UPDATE below reads this new value.
                _MeasVersineAxisLongHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_VERSINE_AXIS_LONG_HOR_CHORD" + " =" + _MeasVersineAxisLongHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference Versine at the left rail at the long horizontal chord
    /// </summary>
    public override double RefVersineLeftRailLongHorChord
    {
        // Returns the stored reference versine of the left rail, long horizontal chord.
        get
        {
            return _RefVersineLeftRailLongHorChord;
        }
        // Same scheme on REF_VERSINE_LEFT_RAIL_LONG_HOR_CHORD, keyed by _Id.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefVersineLeftRailLongHorChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_VERSINE_LEFT_RAIL_LONG_HOR_CHORD" + " =" + _RefVersineLeftRailLongHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned only after the old value is pushed when undo is on.
                _RefVersineLeftRailLongHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_VERSINE_LEFT_RAIL_LONG_HOR_CHORD" + " =" + _RefVersineLeftRailLongHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Versine at the left rail at the long horizontal chord
    /// </summary>
    public override double MeasVersineLeftRailLongHorChord
    {
        // Returns the stored measured versine of the left rail, long horizontal chord.
        get
        {
            return _MeasVersineLeftRailLongHorChord;
        }
        // Same scheme on MEAS_VERSINE_LEFT_RAIL_LONG_HOR_CHORD. No command is opened when IsEqual
        // reports no change.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasVersineLeftRailLongHorChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_VERSINE_LEFT_RAIL_LONG_HOR_CHORD" + " =" + _MeasVersineLeftRailLongHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The field is updated before the command text is built from it.
                _MeasVersineLeftRailLongHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_VERSINE_LEFT_RAIL_LONG_HOR_CHORD" + " =" + _MeasVersineLeftRailLongHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference Versine at the right rail at the long horizontal chord
    /// </summary>
    public override double RefVersineRightRailLongHorChord
    {
        // Returns the stored reference versine of the right rail, long horizontal chord.
        get
        {
            return _RefVersineRightRailLongHorChord;
        }
        // Same scheme on REF_VERSINE_RIGHT_RAIL_LONG_HOR_CHORD. Example: 0.5 to 0.55 pushes "=0.5"
        // and writes "=0.55".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefVersineRightRailLongHorChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_VERSINE_RIGHT_RAIL_LONG_HOR_CHORD" + " =" + _RefVersineRightRailLongHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned between the undo push and the write.
                _RefVersineRightRailLongHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_VERSINE_RIGHT_RAIL_LONG_HOR_CHORD" + " =" + _RefVersineRightRailLongHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Versine at the right rail at the long horizontal chord
    /// </summary>
    public override double MeasVersineRightRailLongHorChord
    {
        // Returns the stored measured versine of the right rail, long horizontal chord.
        get
        {
            return _MeasVersineRightRailLongHorChord;
        }
        // Same scheme on MEAS_VERSINE_RIGHT_RAIL_LONG_HOR_CHORD. This is the last numeric column
        // of the four chord groups.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _MeasVersineRightRailLongHorChord))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "MEAS_VERSINE_RIGHT_RAIL_LONG_HOR_CHORD" + " =" + _MeasVersineRightRailLongHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The new value goes to the table in the command below.
                _MeasVersineRightRailLongHorChord = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "MEAS_VERSINE_RIGHT_RAIL_LONG_HOR_CHORD" + " =" + _MeasVersineRightRailLongHorChord.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the start point for the short vertical versine
    /// </summary>
    public override string PointNameShortVertChordStart
    {
        // Returns the start point name of the short vertical chord.
        get
        {
            return _PointNameShortVertChordStart;
        }
        // The first of eight start and end name setters that share one shape: ordinal != compare,
        // undo entry with the old name as a parameter, assign, parameterized UPDATE. Start and end
        // are separate columns, so changing one leaves the other in place.
        set
        {
            if (value != _PointNameShortVertChordStart)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET POINT_NAME_SHORT_VERT_CHORD_START = @POINT_NAME_SHORT_VERT_CHORD_START WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("POINT_NAME_SHORT_VERT_CHORD_START", _PointNameShortVertChordStart));
                _PointNameShortVertChordStart = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock10 = command;
                        {
                            withBlock10.CommandText = "UPDATE " + mTableName + " SET POINT_NAME_SHORT_VERT_CHORD_START = @POINT_NAME_SHORT_VERT_CHORD_START WHERE id =" + Convert.ToInt32(_Id);
                            // Bound by name to @POINT_NAME_SHORT_VERT_CHORD_START.
                            withBlock10.Parameters.Add(new SQLiteParameter("POINT_NAME_SHORT_VERT_CHORD_START", _PointNameShortVertChordStart));
                        }
                        withBlock10.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the end point for the short vertical versine
    /// </summary>
    public override string PointNameShortVertChordEnd
    {
        // Returns the end point name of the short vertical chord.
        get
        {
            return _PointNameShortVertChordEnd;
        }
        // Same text scheme on POINT_NAME_SHORT_VERT_CHORD_END. Nothing checks that the name
        // differs from the start name.
        set
        {
            if (value != _PointNameShortVertChordEnd)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET POINT_NAME_SHORT_VERT_CHORD_END = @POINT_NAME_SHORT_VERT_CHORD_END WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("POINT_NAME_SHORT_VERT_CHORD_END", _PointNameShortVertChordEnd));
                // Assigned after the old end name is pushed for undo.
                _PointNameShortVertChordEnd = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock11 = command;
                        {
                            withBlock11.CommandText = "UPDATE " + mTableName + " SET POINT_NAME_SHORT_VERT_CHORD_END = @POINT_NAME_SHORT_VERT_CHORD_END WHERE id =" + Convert.ToInt32(_Id);
                            withBlock11.Parameters.Add(new SQLiteParameter("POINT_NAME_SHORT_VERT_CHORD_END", _PointNameShortVertChordEnd));
                        }
                        withBlock11.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the start point for the long vertical versine
    /// </summary>
    public override string PointNameLongVertChordStart
    {
        // Returns the start point name of the long vertical chord.
        get
        {
            return _PointNameLongVertChordStart;
        }
        // Same text scheme on POINT_NAME_LONG_VERT_CHORD_START. It is stored without DataChecker.
        set
        {
            if (value != _PointNameLongVertChordStart)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET POINT_NAME_LONG_VERT_CHORD_START = @POINT_NAME_LONG_VERT_CHORD_START WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("POINT_NAME_LONG_VERT_CHORD_START", _PointNameLongVertChordStart));
                // Assigned after the undo push, before the parameterized write.
                _PointNameLongVertChordStart = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock12 = command;
                        {
                            withBlock12.CommandText = "UPDATE " + mTableName + " SET POINT_NAME_LONG_VERT_CHORD_START = @POINT_NAME_LONG_VERT_CHORD_START WHERE id =" + Convert.ToInt32(_Id);
                            withBlock12.Parameters.Add(new SQLiteParameter("POINT_NAME_LONG_VERT_CHORD_START", _PointNameLongVertChordStart));
                        }
                        withBlock12.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the end point for the long vertical versine
    /// </summary>
    public override string PointNameLongVertChordEnd
    {
        // Returns the end point name of the long vertical chord.
        get
        {
            return _PointNameLongVertChordEnd;
        }
        // Same text scheme on POINT_NAME_LONG_VERT_CHORD_END. Example: changing "P10" to "P11"
        // with undo on pushes an entry that sets the column back to "P10".
        set
        {
            if (value != _PointNameLongVertChordEnd)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET POINT_NAME_LONG_VERT_CHORD_END = @POINT_NAME_LONG_VERT_CHORD_END WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("POINT_NAME_LONG_VERT_CHORD_END", _PointNameLongVertChordEnd));
                // The write below binds this new name as its parameter.
                _PointNameLongVertChordEnd = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock13 = command;
                        {
                            withBlock13.CommandText = "UPDATE " + mTableName + " SET POINT_NAME_LONG_VERT_CHORD_END = @POINT_NAME_LONG_VERT_CHORD_END WHERE id =" + Convert.ToInt32(_Id);
                            withBlock13.Parameters.Add(new SQLiteParameter("POINT_NAME_LONG_VERT_CHORD_END", _PointNameLongVertChordEnd));
                        }
                        withBlock13.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the start point for the short HORIZONTAL versine
    /// </summary>
    public override string PointNameShortHorChordStart
    {
        // Returns the start point name of the short horizontal chord.
        get
        {
            return _PointNameShortHorChordStart;
        }
        // Same text scheme on POINT_NAME_SHORT_HOR_CHORD_START. The comparison is case-sensitive.
        set
        {
            if (value != _PointNameShortHorChordStart)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET POINT_NAME_SHORT_HOR_CHORD_START = @POINT_NAME_SHORT_HOR_CHORD_START WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("POINT_NAME_SHORT_HOR_CHORD_START", _PointNameShortHorChordStart));
                // Assigned after the undo push.
                _PointNameShortHorChordStart = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock14 = command;
                        {
                            withBlock14.CommandText = "UPDATE " + mTableName + " SET POINT_NAME_SHORT_HOR_CHORD_START = @POINT_NAME_SHORT_HOR_CHORD_START WHERE id =" + Convert.ToInt32(_Id);
                            withBlock14.Parameters.Add(new SQLiteParameter("POINT_NAME_SHORT_HOR_CHORD_START", _PointNameShortHorChordStart));
                        }
                        withBlock14.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the end point for the short HORIZONTAL versine
    /// </summary>
    public override string PointNameShortHorChordEnd
    {
        // Returns the end point name of the short horizontal chord.
        get
        {
            return _PointNameShortHorChordEnd;
        }
        // Same text scheme on POINT_NAME_SHORT_HOR_CHORD_END. The old name rides in a parameter of
        // the undo entry.
        set
        {
            if (value != _PointNameShortHorChordEnd)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET POINT_NAME_SHORT_HOR_CHORD_END = @POINT_NAME_SHORT_HOR_CHORD_END WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("POINT_NAME_SHORT_HOR_CHORD_END", _PointNameShortHorChordEnd));
                // The new end name is written by the command below.
                _PointNameShortHorChordEnd = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock15 = command;
                        {
                            withBlock15.CommandText = "UPDATE " + mTableName + " SET POINT_NAME_SHORT_HOR_CHORD_END = @POINT_NAME_SHORT_HOR_CHORD_END WHERE id =" + Convert.ToInt32(_Id);
                            withBlock15.Parameters.Add(new SQLiteParameter("POINT_NAME_SHORT_HOR_CHORD_END", _PointNameShortHorChordEnd));
                        }
                        withBlock15.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the start point for the long HORIZONTAL versine
    /// </summary>
    public override string PointNameLongHorChordStart
    {
        // Returns the start point name of the long horizontal chord.
        get
        {
            return _PointNameLongHorChordStart;
        }
        // Same text scheme on POINT_NAME_LONG_HOR_CHORD_START, keyed by the current _Id.
        set
        {
            if (value != _PointNameLongHorChordStart)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET POINT_NAME_LONG_HOR_CHORD_START = @POINT_NAME_LONG_HOR_CHORD_START WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("POINT_NAME_LONG_HOR_CHORD_START", _PointNameLongHorChordStart));
                // Assigned after the undo push.
                _PointNameLongHorChordStart = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock16 = command;
                        {
                            withBlock16.CommandText = "UPDATE " + mTableName + " SET POINT_NAME_LONG_HOR_CHORD_START = @POINT_NAME_LONG_HOR_CHORD_START WHERE id =" + Convert.ToInt32(_Id);
                            withBlock16.Parameters.Add(new SQLiteParameter("POINT_NAME_LONG_HOR_CHORD_START", _PointNameLongHorChordStart));
                        }
                        withBlock16.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the end point for the long HORIZONTAL versine
    /// </summary>
    public override string PointNameLongHorChordEnd
    {
        // Returns the end point name of the long horizontal chord.
        get
        {
            return _PointNameLongHorChordEnd;
        }
        // Same text scheme on POINT_NAME_LONG_HOR_CHORD_END. This is the last of the eight chord
        // start and end names.
        set
        {
            if (value != _PointNameLongHorChordEnd)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET POINT_NAME_LONG_HOR_CHORD_END = @POINT_NAME_LONG_HOR_CHORD_END WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("POINT_NAME_LONG_HOR_CHORD_END", _PointNameLongHorChordEnd));
                // The new name is bound to the parameter of the UPDATE below.
                _PointNameLongHorChordEnd = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock17 = command;
                        {
                            withBlock17.CommandText = "UPDATE " + mTableName + " SET POINT_NAME_LONG_HOR_CHORD_END = @POINT_NAME_LONG_HOR_CHORD_END WHERE id =" + Convert.ToInt32(_Id);
                            withBlock17.Parameters.Add(new SQLiteParameter("POINT_NAME_LONG_HOR_CHORD_END", _PointNameLongHorChordEnd));
                        }
                        withBlock17.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the point for the measured twist
    /// </summary>
    public override string ProofPointNameTwist
    {
        // Returns the proof point name for the twist.
        get
        {
            return _ProofPointNameTwist;
        }
        // Same text scheme on PROOF_POINT_NAME_TWIST. Changing it does not touch the nominal or
        // actual twist.
        set
        {
            if (value != _ProofPointNameTwist)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET PROOF_POINT_NAME_TWIST = @PROOF_POINT_NAME_TWIST WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("PROOF_POINT_NAME_TWIST", _ProofPointNameTwist));
                _ProofPointNameTwist = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock18 = command;
                        {
                            withBlock18.CommandText = "UPDATE " + mTableName + " SET PROOF_POINT_NAME_TWIST = @PROOF_POINT_NAME_TWIST WHERE id =" + Convert.ToInt32(_Id);
                            // Bound by name to @PROOF_POINT_NAME_TWIST.
                            withBlock18.Parameters.Add(new SQLiteParameter("PROOF_POINT_NAME_TWIST", _ProofPointNameTwist));
                        }
                        withBlock18.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Nominal twist (formerly: static)
    /// </summary>
    public override double NominalTwist
    {
        // Returns the stored nominal twist.
        get
        {
            return _NominalTwist;
        }
        // Same numeric scheme on NOMINAL_TWIST. Example: 1 to 1.5 pushes "NOMINAL_TWIST =1" and
        // writes "NOMINAL_TWIST =1.5".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _NominalTwist))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "NOMINAL_TWIST" + " =" + _NominalTwist.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned after the undo push.
                _NominalTwist = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "NOMINAL_TWIST" + " =" + _NominalTwist.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured Twist
    /// </summary>
    public override double ActualTwist
    {
        // Returns the stored actual twist.
        get
        {
            return _ActualTwist;
        }
        // Same scheme on ACTUAL_TWIST. No difference against NominalTwist is computed or stored
        // here.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _ActualTwist))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "ACTUAL_TWIST" + " =" + _ActualTwist.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The UPDATE below reads this new value.
                _ActualTwist = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "ACTUAL_TWIST" + " =" + _ActualTwist.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the point for the measured gauge change
    /// </summary>
    public override string ProofPointNameGaugeChange
    {
        // Returns the proof point name for the gauge change.
        get
        {
            return _ProofPointNameGaugeChange;
        }
        // Same text scheme on PROOF_POINT_NAME_GAUGE_CHANGE. It is stored unchecked, and the old
        // name is kept for undo as a parameter.
        set
        {
            if (value != _ProofPointNameGaugeChange)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET PROOF_POINT_NAME_GAUGE_CHANGE = @PROOF_POINT_NAME_GAUGE_CHANGE WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("PROOF_POINT_NAME_GAUGE_CHANGE", _ProofPointNameGaugeChange));
                _ProofPointNameGaugeChange = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock19 = command;
                        {
                            withBlock19.CommandText = "UPDATE " + mTableName + " SET PROOF_POINT_NAME_GAUGE_CHANGE = @PROOF_POINT_NAME_GAUGE_CHANGE WHERE id =" + Convert.ToInt32(_Id);
                            // Bound by name to @PROOF_POINT_NAME_GAUGE_CHANGE.
                            withBlock19.Parameters.Add(new SQLiteParameter("PROOF_POINT_NAME_GAUGE_CHANGE", _ProofPointNameGaugeChange));
                        }
                        withBlock19.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Nominal Gauge Change (formerly: static)
    /// </summary>
    public override double NominalGaugeChange
    {
        // Returns the stored nominal gauge change.
        get
        {
            return _NominalGaugeChange;
        }
        // Same numeric scheme on NOMINAL_GAUGE_CHANGE. Example: 0.2 to 0.25 pushes "=0.2" and
        // writes "=0.25".
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _NominalGaugeChange))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "NOMINAL_GAUGE_CHANGE" + " =" + _NominalGaugeChange.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // Assigned after the undo push.
                _NominalGaugeChange = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "NOMINAL_GAUGE_CHANGE" + " =" + _NominalGaugeChange.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured gauge change
    /// </summary>
    public override double ActualGaugeChange
    {
        // Returns the stored actual gauge change.
        get
        {
            return _ActualGaugeChange;
        }
        // Same scheme on ACTUAL_GAUGE_CHANGE. It is independent of both the nominal value and the
        // gauges.
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _ActualGaugeChange))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "ACTUAL_GAUGE_CHANGE" + " =" + _ActualGaugeChange.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                // The new value is written by the command below.
                _ActualGaugeChange = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "ACTUAL_GAUGE_CHANGE" + " =" + _ActualGaugeChange.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Correction of the left rail's lateral position, kept in memory and in
    /// CORR_LATERAL_LEFT_RAIL. The setter follows the numeric scheme. Example: 0 to 0.003 pushes
    /// "CORR_LATERAL_LEFT_RAIL =0" when undo is on and writes "=0.003".
    /// </summary>
    public override double CorrLateralLeftRail
    {
        get
        {
            return _CorrLateralLeftRail;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _CorrLateralLeftRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "CORR_LATERAL_LEFT_RAIL" + " =" + _CorrLateralLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _CorrLateralLeftRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "CORR_LATERAL_LEFT_RAIL" + " =" + _CorrLateralLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Correction of the left rail's elevation, in CORR_ELEVATION_LEFT_RAIL. The setter compares
    /// with IsEqual, pushes the old value first, then assigns and writes. Lateral and elevation
    /// corrections are separate columns.
    /// </summary>
    public override double CorrElevationLeftRail
    {
        get
        {
            return _CorrElevationLeftRail;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _CorrElevationLeftRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "CORR_ELEVATION_LEFT_RAIL" + " =" + _CorrElevationLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _CorrElevationLeftRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "CORR_ELEVATION_LEFT_RAIL" + " =" + _CorrElevationLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Correction of the right rail's lateral position, in CORR_LATERAL_RIGHT_RAIL. The setter
    /// follows the numeric scheme, and nothing links it to the left-rail correction.
    /// </summary>
    public override double CorrLateralRightRail
    {
        get
        {
            return _CorrLateralRightRail;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _CorrLateralRightRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "CORR_LATERAL_RIGHT_RAIL" + " =" + _CorrLateralRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _CorrLateralRightRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "CORR_LATERAL_RIGHT_RAIL" + " =" + _CorrLateralRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Correction of the right rail's elevation, in CORR_ELEVATION_RIGHT_RAIL. Example: -0.002 to
    /// -0.001 pushes "=-0.002" and writes "=-0.001", formatted with context.NumberFormat.
    /// </summary>
    public override double CorrElevationRightRail
    {
        get
        {
            return _CorrElevationRightRail;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _CorrElevationRightRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "CORR_ELEVATION_RIGHT_RAIL" + " =" + _CorrElevationRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _CorrElevationRightRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "CORR_ELEVATION_RIGHT_RAIL" + " =" + _CorrElevationRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference easting of the axis, in REF_EASTING_AXIS. It uses the same numeric setter scheme
    /// as the measured coordinates, and no other field is derived from it.
    /// </summary>
    public override double RefEastingAxis
    {
        get
        {
            return _RefEastingAxis;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefEastingAxis))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_EASTING_AXIS" + " =" + _RefEastingAxis.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _RefEastingAxis = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_EASTING_AXIS" + " =" + _RefEastingAxis.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference northing of the axis, in REF_NORTHING_AXIS. Example: 3000 to 3000.5 pushes
    /// "REF_NORTHING_AXIS =3000" when undo is on and writes "=3000.5".
    /// </summary>
    public override double RefNorthingAxis
    {
        get
        {
            return _RefNorthingAxis;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefNorthingAxis))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_NORTHING_AXIS" + " =" + _RefNorthingAxis.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _RefNorthingAxis = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_NORTHING_AXIS" + " =" + _RefNorthingAxis.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference elevation gradient of the axis, in REF_ELEVATION_GRADIENT. The setter follows the
    /// numeric scheme, and changing it does not recompute DeltaHeightGradient.
    /// </summary>
    public override double RefElevationGradient
    {
        get
        {
            return _RefElevationGradient;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefElevationGradient))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_ELEVATION_GRADIENT" + " =" + _RefElevationGradient.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _RefElevationGradient = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_ELEVATION_GRADIENT" + " =" + _RefElevationGradient.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference easting of the left rail, in REF_EASTING_LEFT_RAIL. The old value is pushed before
    /// the field is overwritten, so undo restores the previous easting.
    /// </summary>
    public override double RefEastingLeftRail
    {
        get
        {
            return _RefEastingLeftRail;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefEastingLeftRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_EASTING_LEFT_RAIL" + " =" + _RefEastingLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _RefEastingLeftRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_EASTING_LEFT_RAIL" + " =" + _RefEastingLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference northing of the left rail, in REF_NORTHING_LEFT_RAIL. A change that IsEqual treats
    /// as equal opens no command and pushes nothing.
    /// </summary>
    public override double RefNorthingLeftRail
    {
        get
        {
            return _RefNorthingLeftRail;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefNorthingLeftRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_NORTHING_LEFT_RAIL" + " =" + _RefNorthingLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _RefNorthingLeftRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_NORTHING_LEFT_RAIL" + " =" + _RefNorthingLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference elevation of the left rail, in REF_ELEVATION_LEFT_RAIL. Example: 10 to 10.01
    /// pushes "=10" and writes "=10.01" for the current _Id.
    /// </summary>
    public override double RefElevationLeftRail
    {
        get
        {
            return _RefElevationLeftRail;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefElevationLeftRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_ELEVATION_LEFT_RAIL" + " =" + _RefElevationLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _RefElevationLeftRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_ELEVATION_LEFT_RAIL" + " =" + _RefElevationLeftRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference easting of the right rail, in REF_EASTING_RIGHT_RAIL. It follows the numeric
    /// scheme, with one command and one undo entry per change.
    /// </summary>
    public override double RefEastingRightRail
    {
        get
        {
            return _RefEastingRightRail;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefEastingRightRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_EASTING_RIGHT_RAIL" + " =" + _RefEastingRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _RefEastingRightRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_EASTING_RIGHT_RAIL" + " =" + _RefEastingRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference northing of the right rail, in REF_NORTHING_RIGHT_RAIL. The field is assigned
    /// after the undo push and before the write, like every numeric setter.
    /// </summary>
    public override double RefNorthingRightRail
    {
        get
        {
            return _RefNorthingRightRail;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefNorthingRightRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_NORTHING_RIGHT_RAIL" + " =" + _RefNorthingRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _RefNorthingRightRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_NORTHING_RIGHT_RAIL" + " =" + _RefNorthingRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Reference elevation of the right rail, in REF_ELEVATION_RIGHT_RAIL. This is the last numeric
    /// column that Insert writes before the version.
    /// </summary>
    public override double RefElevationRightRail
    {
        get
        {
            return _RefElevationRightRail;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, _RefElevationRightRail))
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET " + "REF_ELEVATION_RIGHT_RAIL" + " =" + _RefElevationRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id));
                _RefElevationRightRail = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    // only if the value has changed
                    command.CommandText = "UPDATE " + mTableName + " SET " + "REF_ELEVATION_RIGHT_RAIL" + " =" + _RefElevationRightRail.ToString(context.NumberFormat) + " WHERE id =" + Convert.ToInt32(_Id);
                    command.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Name of the stationing section
    /// </summary>
    public override string StationName
    {
        // Returns the station name as last set or loaded.
        get
        {
            return _StationName;
        }
        // Same text scheme on STATION_NAME: ordinal != compare, old name pushed as a parameter
        // when undo is on, value stored unchecked, then a parameterized UPDATE.
        set
        {
            if (value != _StationName)
            {
                if (undoEnabled)
                    undoStack.PushBack("UPDATE " + mTableName + " SET STATION_NAME = @STATION_NAME WHERE id =" + Convert.ToInt32(_Id), new SQLiteParameter("STATION_NAME", _StationName));
                _StationName = value;
                // update only if value has changed
                using (var command = context.DbManager.Open(true))
                {
                    {
                        var withBlock20 = command;
                        {
                            withBlock20.CommandText = "UPDATE " + mTableName + " SET STATION_NAME = @STATION_NAME WHERE id =" + Convert.ToInt32(_Id);
                            // Bound by name to @STATION_NAME in the text above.
                            withBlock20.Parameters.Add(new SQLiteParameter("STATION_NAME", _StationName));
                        }
                        withBlock20.ExecuteNonQuery();
                    }
                }

                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Overrides the base initializer and forwards every argument unchanged, in the same order, to
    /// Insert. A caller working through SlabTrackRecord therefore creates the row and obtains an id
    /// in one call.
    /// </summary>
    public override void Init(SlabTrack record, string PointName, string Code, double Chainage, double GlobalChainage, SlabTrackPointStatus PointStatus, int CorrectionLevel, string MastNumber, string SleeperNumber, double MeasEastingAxis, double MeasNorthingAxis, double MeasElevationGradient, double MeasEastingLeftRail, double MeasNorthingLeftRail, double MeasElevationLeftRail, double MeasEastingRightRail, double MeasNorthingRightRail, double MeasElevationRightRail, Side HeightRefSide, Side PositionRefSide, double TrackAzimuth, double DeltaHeightGradient, double DeltaLateralLeftRail, double DeltaLateralAxis, double DeltaLateralRightRail, double RefCant, double MeasCant, double RefGauge, double MeasGauge, string ProofPointNameShortVertChord, double RefVersineGradientShortVertChord, double MeasVersineGradientShortVertChord, double RefVersineLeftRailShortVertChord, double MeasVersineLeftRailShortVertChord, double RefVersineRightRailShortVertChord, double MeasVersineRightRailShortVertChord, string ProofPointNameLongVertChord, double RefVersineGradientLongVertChord, double MeasVersineGradientLongVertChord, double RefVersineLeftRailLongVertChord, double MeasVersineLeftRailLongVertChord, double RefVersineRightRailLongVertChord, double MeasVersineRightRailLongVertChord, string ProofPointNameShortHorChord, double RefVersineAxisShortHorChord, double MeasVersineAxisShortHorChord, double RefVersineLeftRailShortHorChord, double MeasVersineLeftRailShortHorChord, double RefVersineRightRailShortHorChord, double MeasVersineRightRailShortHorChord, string ProofPointNameLongHorChord, double RefVersineAxisLongHorChord, double MeasVersineAxisLongHorChord, double RefVersineLeftRailLongHorChord, double MeasVersineLeftRailLongHorChord, double RefVersineRightRailLongHorChord, double MeasVersineRightRailLongHorChord, string PointNameShortVertChordStart, string PointNameShortVertChordEnd, string PointNameLongVertChordStart, string PointNameLongVertChordEnd, string PointNameShortHorChordStart, string PointNameShortHorChordEnd, string PointNameLongHorChordStart, string PointNameLongHorChordEnd, string ProofPointNameTwist, double NominalTwist, double ActualTwist, string ProofPointNameGaugeChange, double NominalGaugeChange, double ActualGaugeChange, double CorrLateralLeftRail, double CorrElevationLeftRail, double CorrLateralRightRail, double CorrElevationRightRail, double RefEastingAxis, double RefNorthingAxis, double RefElevationGradient, double RefEastingLeftRail, double RefNorthingLeftRail, double RefElevationLeftRail, double RefEastingRightRail, double RefNorthingRightRail, double RefElevationRightRail, string StationName)
    {
        Insert(record, PointName, Code, Chainage, GlobalChainage, PointStatus, CorrectionLevel, MastNumber, SleeperNumber, MeasEastingAxis, MeasNorthingAxis, MeasElevationGradient, MeasEastingLeftRail, MeasNorthingLeftRail, MeasElevationLeftRail, MeasEastingRightRail, MeasNorthingRightRail, MeasElevationRightRail, HeightRefSide, PositionRefSide, TrackAzimuth, DeltaHeightGradient, DeltaLateralLeftRail, DeltaLateralAxis, DeltaLateralRightRail, RefCant, MeasCant, RefGauge, MeasGauge, ProofPointNameShortVertChord, RefVersineGradientShortVertChord, MeasVersineGradientShortVertChord, RefVersineLeftRailShortVertChord, MeasVersineLeftRailShortVertChord, RefVersineRightRailShortVertChord, MeasVersineRightRailShortVertChord, ProofPointNameLongVertChord, RefVersineGradientLongVertChord, MeasVersineGradientLongVertChord, RefVersineLeftRailLongVertChord, MeasVersineLeftRailLongVertChord, RefVersineRightRailLongVertChord, MeasVersineRightRailLongVertChord, ProofPointNameShortHorChord, RefVersineAxisShortHorChord, MeasVersineAxisShortHorChord, RefVersineLeftRailShortHorChord, MeasVersineLeftRailShortHorChord, RefVersineRightRailShortHorChord, MeasVersineRightRailShortHorChord, ProofPointNameLongHorChord, RefVersineAxisLongHorChord, MeasVersineAxisLongHorChord, RefVersineLeftRailLongHorChord, MeasVersineLeftRailLongHorChord, RefVersineRightRailLongHorChord, MeasVersineRightRailLongHorChord, PointNameShortVertChordStart, PointNameShortVertChordEnd, PointNameLongVertChordStart, PointNameLongVertChordEnd, PointNameShortHorChordStart, PointNameShortHorChordEnd, PointNameLongHorChordStart, PointNameLongHorChordEnd, ProofPointNameTwist, NominalTwist, ActualTwist, ProofPointNameGaugeChange, NominalGaugeChange, ActualGaugeChange, CorrLateralLeftRail, CorrElevationLeftRail, CorrLateralRightRail, CorrElevationRightRail, RefEastingAxis, RefNorthingAxis, RefElevationGradient, RefEastingLeftRail, RefNorthingLeftRail, RefElevationLeftRail, RefEastingRightRail, RefNorthingRightRail, RefElevationRightRail, StationName);
    }
    #endregion
    #region delete
    /// <summary>
    /// Removes this point's row and detaches the object from it. On success _Id becomes 0. On any
    /// exception, the DbManager is flagged for rollback and closed before the exception is
    /// rethrown, and _Id keeps its value.
    /// </summary>
    public override void Delete()
    {
        using (var command = context.DbManager.Open(true))
        {
            try
            {
                // The row is addressed only by _Id, so calling this before Insert targets id 0.
                command.CommandText = "DELETE FROM " + mTableName + " WHERE ID = " + Convert.ToInt32(_Id) + ";";
                command.ExecuteNonQuery();
                // Reset only after ExecuteNonQuery returns, so a failed delete leaves the object
                // still pointing at its row.
                _Id = 0;
            }
            catch (Exception)
            {
                // Marks the manager's work for rollback before closing it. This is the only path
                // in the class that sets RollBack.
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                // "throw;" rethrows the same exception with its stack trace. The Close after the
                // using block is skipped on this path, because Close has already run here.
                throw;
            }
        }

        // Reached only after a successful delete.
        context.DbManager.Close();
    }
    #endregion
}
