/*
 * Keeps one travel chord point as an in-memory copy of a database row and writes each change
 * straight back to that row. A record comes into being in one of two ways: FromReader passes a
 * result row's columns, by position, to the long constructor, which only fills fields; or Init
 * hands fresh values to Assign, which writes them with a statement built from StringTable
 * fragments and then takes the new key from a scalar query. After that, every overriding setter
 * follows the same sequence: it compares the new value with the cached one, pushes an undo
 * statement that holds the old value, updates the field, runs an UPDATE matched on _pointID equal
 * to id, and closes the context's DbManager. Delete removes the row and resets id to 0. All of
 * these share the DatabaseContext (its DbManager and NumberFormat) and a per-record undo stack,
 * which exists only when undo was enabled at construction.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;

using AlneLor;
using AlneLor.TalvoDor.Constants;
using AlneLor.Data.Helper;
using AlneLor.Data.Undo.Ado;
using AlneLor.Data.QualityReport;
using AlneLor.Conversions;

/// <summary>
/// Travel chord point record stored in the database. Every setter writes the new value through to the table and, when undo is enabled, records the previous value.
/// </summary>
internal class ChordPointRecord : TravelChordRecordSpline, IIdentifiable
{
    #region Private Fields

    /// <summary>
    /// Shared database context. Its DbManager supplies and closes every command this record runs,
    /// and its NumberFormat formats every double placed into statement text, so that text does not
    /// depend on the thread culture.
    /// </summary>
    private DatabaseContext context;
    /// <summary>
    /// Decides whether setters and UpdateIntId push undo statements. undoStack is created only if
    /// this was true in the constructor, so the flag and the stack must stay in step; a subclass
    /// that changes this protected flag later must also provide a stack.
    /// </summary>
    protected bool undoEnabled;
    /// <summary>
    /// Per-record stack of statements that restore earlier values. Each entry is built from a field
    /// before that field is overwritten. The stack is null when undo is disabled, which is why
    /// every PushBack call sits behind an undoEnabled check.
    /// </summary>
    protected DbUndoStack undoStack;
    /// <summary>
    /// Row key used in the WHERE _pointID clause of every setter and of Delete. It is 0 after
    /// ResetFields and after a successful Delete. It is set from reader column 0 or from the scalar
    /// query at the end of Assign.
    /// </summary>
    private int id;
    /// <summary>
    /// Key of the owning chord. It comes from reader column 1, or in Assign from the chord's
    /// IIdentifiable.Id, otherwise 0. No property writes it, so it changes only through Assign.
    /// </summary>
    private int dataId;
    /// <summary>
    /// Value of column _intid. It is loaded from reader column 82, set to CalculateIntId() (always
    /// 0) in Assign, and written to the database with an undo entry only by UpdateIntId.
    /// </summary>
    private int intId;
    /// <summary>
    /// Centre-line versines: designed and measured, horizontal and vertical, for the short and long
    /// chords. These eight fields fill reader columns 20 to 27, in the order declared here, and
    /// Assign writes them in that same order.
    /// </summary>
    private double designedHorVersineShortChord;
    private double measuredHorVersineShortChord;
    private double designedHorVersineLongChord;
    private double measuredHorVersineLongChord;
    private double designedVertVersineShortChord;
    private double measuredVertVersineShortChord;
    private double designedVertVersineLongChord;
    private double measuredVertVersineLongChord;
    /// <summary>
    /// Centre reference coordinates, read from reader columns 15 to 17. Their setters build
    /// statements from StringTable lookups instead of literal column names.
    /// </summary>
    private double refEast;
    private double refNorth;
    private double refElevation;
    /// <summary>
    /// Measured centre coordinates (reader columns 12 to 14). Because these fields are protected, a
    /// subclass can assign them directly; that changes only memory, since the database write
    /// happens in the East, North and Elevation setters.
    /// </summary>
    protected double east;
    protected double north;
    protected double elevation;
    /// <summary>
    /// Lateral and height deltas of the centre point, read from reader columns 18 and 19 in that
    /// order.
    /// </summary>
    private double deltaLateral;
    private double deltaHeight;
    /// <summary>
    /// Value read from reader column 74 and placed late in Assign's value list, after
    /// radiusHorizontal. Its setter builds statements from StringTable lookups.
    /// </summary>
    private double tqi;
    /// <summary>
    /// Left-side versines in the same eight-value pattern as the centre set. They are read from
    /// reader columns 36 to 43. The vertical ones are stored in columns spelled with "Ver", which
    /// the setters must keep exactly.
    /// </summary>
    private double leftDesignedHorVersineShortChord;
    private double leftMeasuredHorVersineShortChord;
    private double leftDesignedHorVersineLongChord;
    private double leftMeasuredHorVersineLongChord;
    private double leftDesignedVertVersineShortChord;
    private double leftMeasuredVertVersineShortChord;
    private double leftDesignedVertVersineLongChord;
    private double leftMeasuredVertVersineLongChord;
    /// <summary>
    /// Left reference coordinates, read from reader columns 31 to 33 and stored in the lower-case
    /// columns _leftrefeast, _leftrefnorth and _leftrefelevation.
    /// </summary>
    private double leftRefEast;
    private double leftRefNorth;
    private double leftRefElevation;
    /// <summary>
    /// Left measured coordinates (reader columns 28 to 30). Like the centre ones they are
    /// protected, and writing them directly skips the database.
    /// </summary>
    protected double leftEast;
    protected double leftNorth;
    protected double leftElevation;
    /// <summary>
    /// Left lateral and height deltas, read from reader columns 34 and 35.
    /// </summary>
    private double leftDeltaLateral;
    private double leftDeltaHeight;
    /// <summary>
    /// Right-side versines, read from reader columns 52 to 59. They use the same column-naming
    /// pattern as the left side, with the "right" prefix.
    /// </summary>
    private double rightDesignedHorVersineShortChord;
    private double rightMeasuredHorVersineShortChord;
    private double rightDesignedHorVersineLongChord;
    private double rightMeasuredHorVersineLongChord;
    private double rightDesignedVertVersineShortChord;
    private double rightMeasuredVertVersineShortChord;
    private double rightDesignedVertVersineLongChord;
    private double rightMeasuredVertVersineLongChord;
    /// <summary>
    /// Right reference coordinates, read from reader columns 47 to 49.
    /// </summary>
    private double rightRefEast;
    private double rightRefNorth;
    private double rightRefElevation;
    /// <summary>
    /// Right measured coordinates (reader columns 44 to 46). They are protected, so direct writes
    /// from a subclass skip the database.
    /// </summary>
    protected double rightEast;
    protected double rightNorth;
    protected double rightElevation;
    /// <summary>
    /// Right lateral and height deltas, read from reader columns 50 and 51. The constructor lists
    /// lateral first, and its setter pair appears in the opposite order further down.
    /// </summary>
    private double rightDeltaLateral;
    private double rightDeltaHeight;
    /// <summary>
    /// Centre measured and reference coordinates, kept apart from east/north/elevation. They are
    /// read from reader columns 60 to 65: the three measured values first, then the three reference
    /// values.
    /// </summary>
    private double centerMeasEast;
    private double centerMeasNorth;
    private double centerMeasElevation;
    private double centerRefEast;
    private double centerRefNorth;
    private double centerRefElevation;
    /// <summary>
    /// Per-rail values read from reader columns 75 and 76, the last doubles before the timestamp.
    /// </summary>
    private double leftRailInc;
    private double rightRailInc;
    /// <summary>
    /// Held as a DateTime in memory but stored as the long that TimestampConverter.ToLongDB
    /// produces. It is read back with GetInt64 from column 77 and converted through
    /// TimestampConverter.ConvertTimeStamp.
    /// </summary>
    private DateTime timestamp;
    /// <summary>
    /// Azimuth and slope are read from reader columns 70 and 71.
    /// </summary>
    private double azimuth;
    private double slope;
    /// <summary>
    /// Two twist/ratio pairs, read from reader columns 66 to 69 in the order twist, twistRatio,
    /// twist2, twistRatio2.
    /// </summary>
    private double twist;
    private double twistRatio;
    private double twist2;
    private double twistRatio2;
    /// <summary>
    /// Stored as its Int32 value in column _pointtype and read back from reader column 81 through
    /// Enum.ToObject.
    /// </summary>
    private VorsysPointType pointType;
    /// <summary>
    /// Code text. Assign and the Code setter pass it through DataChecker.CreateValidCode, but the
    /// long constructor stores what it receives. ResetFields starts it as an empty string.
    /// </summary>
    private string code;
    /// <summary>
    /// Three chainage values, read from reader columns 4 to 6. They are the first numeric values in
    /// both the constructor order and Assign's value list.
    /// </summary>
    private double chainage;
    private double globalChainage;
    private double chainageCenterLine;
    /// <summary>
    /// Cant and gauge values. Their constructor order is measCant, refCant, deltaCant, measGauge,
    /// refGauge, which puts them at reader columns 7 to 11; the field order here differs, so the
    /// constructor order is the one that counts.
    /// </summary>
    private double deltaCant;
    private double refGauge;
    private double measGauge;
    private double refCant;
    private double measCant;
    /// <summary>
    /// Element type, stored as its Int32 value in column _elemType and read from reader column 78.
    /// The constructor and Assign receive it under the parameter name elemType.
    /// </summary>
    private HorizontalElementType horElementType;
    /// <summary>
    /// Horizontal radius, read from reader column 73 and stored in column _radiusHorizontal.
    /// </summary>
    private double radiusHorizontal;
    /// <summary>
    /// Two separate Side values with their own columns, _href and _horRefSide, read from reader
    /// columns 79 and 80 respectively.
    /// </summary>
    private Side hRef;
    private Side horRefSide;
    /// <summary>
    /// Read from reader column 72 and stored in column _gaugevariation.
    /// </summary>
    private double gaugeVariation;
    /// <summary>
    /// Point name. It is normalized by DataChecker.CreateValidPointName in Assign and in the Name
    /// setter, but stored as given by the long constructor.
    /// </summary>
    private string name;
    /// <summary>
    /// Looked up once per instance by a field initializer, so it is set before either constructor
    /// body runs. Every statement in this class concatenates it directly.
    /// </summary>
    private string tableName = StringTable.pao(39317);
    #endregion

    #region Constructors

    /// <summary>
    /// Creates a record with no row behind it yet. id is 0 and name and code are empty, so any
    /// setter used before Init or a reader load would target _pointID=0.
    /// </summary>
    public ChordPointRecord(bool undoEnabled, DatabaseContext context)
    {
        // The context must be stored first, because the undo stack below is built from
        // this.context.DbManager.
        this.context = context;
        this.undoEnabled = undoEnabled;

        // When undo is disabled the stack stays null. Every later PushBack call is guarded by the
        // same flag.
        if (undoEnabled)
            undoStack = new DbUndoStack(this.context.DbManager);
        // Clears id, name and code. The long constructor and Assign overwrite all three
        // afterwards.
        ResetFields();
    }

    /// <summary>
    /// Rebuilds a record from values that are already stored, without any database call. FromReader
    /// passes reader columns in exactly this parameter order, so adding or moving a parameter means
    /// changing the ordinals there too.
    /// </summary>
    public ChordPointRecord(int id, int dataId, string name, string code, double chainage, double globalChainage, double chainageCenterLine,
    double measCant, double refCant, double deltaCant, double measGauge, double refGauge, double east, double north, double elevation,
    double refEast, double refNorth, double refElevation, double deltaLateral, double deltaHeight,
    double designedHorVersineShortChord, double measuredHorVersineShortChord, double designedHorVersineLongChord, double measuredHorVersineLongChord,
    double designedVertVersineShortChord, double measuredVertVersineShortChord, double designedVertVersineLongChord, double measuredVertVersineLongChord,
    double leftEast, double leftNorth, double leftElevation, double leftRefEast, double leftRefNorth, double leftRefElevation, double leftDeltaLateral, double leftDeltaHeight,
    double leftDesignedHorVersineShortChord, double leftMeasuredHorVersineShortChord, double leftDesignedHorVersineLongChord, double leftMeasuredHorVersineLongChord,
    double leftDesignedVertVersineShortChord, double leftMeasuredVertVersineShortChord, double leftDesignedVertVersineLongChord, double leftMeasuredVertVersineLongChord,
    double rightEast, double rightNorth, double rightElevation, double rightRefEast, double rightRefNorth, double rightRefElevation, double rightDeltaLateral, double rightDeltaHeight,
    double rightDesignedHorVersineShortChord, double rightMeasuredHorVersineShortChord, double rightDesignedHorVersineLongChord, double rightMeasuredHorVersineLongChord,
    double rightDesignedVertVersineShortChord, double rightMeasuredVertVersineShortChord, double rightDesignedVertVersineLongChord, double rightMeasuredVertVersineLongChord,
    double centerMeasEast, double centerMeasNorth, double centerMeasElevation, double centerRefEast, double centerRefNorth, double centerRefElevation,
    double twist, double twistRatio, double twist2, double twistRatio2, double azimuth, double slope, double gaugeVariation, double radiusHorizontal, double tqi,
    double leftRailInc, double rightRailInc, DateTime timestamp, HorizontalElementType elemType, Side hRef, Side horRefSide, VorsysPointType pointType, int intId, bool undoEnabled, DatabaseContext context)
        : this(undoEnabled, context)
    {
        // Both keys are copied as given. id must be the existing row's key, or later setters and
        // Delete will match a different row or none.
        this.dataId = dataId;
        this.id = id;

        // Taken as given, without DataChecker. A stored name therefore stays exactly as it was
        // read, even if it would fail normalization now.
        this.name = name;

        // Code is also stored unnormalized, for the same reason as the name.
        this.code = code;

        // Chainage and the cant/gauge group are assigned in constructor order, not
        // field-declaration order; only the field names matter here.
        this.chainage = chainage;
        this.globalChainage = globalChainage;
        this.chainageCenterLine = chainageCenterLine;
        this.measCant = measCant;
        this.measGauge = measGauge;
        this.refCant = refCant;
        this.refGauge = refGauge;
        this.deltaCant = deltaCant;

        // These coordinate fields are protected. The constructor fills them directly, so no setter
        // runs and nothing is written or pushed for undo.
        this.east = east;
        this.north = north;
        this.elevation = elevation;
        this.refEast = refEast;
        this.refNorth = refNorth;
        this.refElevation = refElevation;
        this.deltaHeight = deltaHeight;
        this.deltaLateral = deltaLateral;

        // The eight centre versines, copied from reader columns 20 to 27 when called from
        // FromReader.
        this.designedHorVersineShortChord = designedHorVersineShortChord;
        this.measuredHorVersineShortChord = measuredHorVersineShortChord;
        this.designedHorVersineLongChord = designedHorVersineLongChord;
        this.measuredHorVersineLongChord = measuredHorVersineLongChord;
        this.designedVertVersineShortChord = designedVertVersineShortChord;
        this.measuredVertVersineShortChord = measuredVertVersineShortChord;
        this.designedVertVersineLongChord = designedVertVersineLongChord;
        this.measuredVertVersineLongChord = measuredVertVersineLongChord;

        // Left measured and reference coordinates, followed by the left deltas. Note that the
        // height delta is assigned before the lateral one, which does not matter for plain field
        // writes.
        this.leftEast = leftEast;
        this.leftNorth = leftNorth;
        this.leftElevation = leftElevation;
        this.leftRefEast = leftRefEast;
        this.leftRefNorth = leftRefNorth;
        this.leftRefElevation = leftRefElevation;
        this.leftDeltaHeight = leftDeltaHeight;
        this.leftDeltaLateral = leftDeltaLateral;

        // Left versines, eight values in the same designed/measured, horizontal/vertical,
        // short/long pattern as the centre set.
        this.leftDesignedHorVersineShortChord = leftDesignedHorVersineShortChord;
        this.leftMeasuredHorVersineShortChord = leftMeasuredHorVersineShortChord;
        this.leftDesignedHorVersineLongChord = leftDesignedHorVersineLongChord;
        this.leftMeasuredHorVersineLongChord = leftMeasuredHorVersineLongChord;
        this.leftDesignedVertVersineShortChord = leftDesignedVertVersineShortChord;
        this.leftMeasuredVertVersineShortChord = leftMeasuredVertVersineShortChord;
        this.leftDesignedVertVersineLongChord = leftDesignedVertVersineLongChord;
        this.leftMeasuredVertVersineLongChord = leftMeasuredVertVersineLongChord;

        // Right measured and reference coordinates and the right deltas, mirroring the left group.
        this.rightEast = rightEast;
        this.rightNorth = rightNorth;
        this.rightElevation = rightElevation;
        this.rightRefEast = rightRefEast;
        this.rightRefNorth = rightRefNorth;
        this.rightRefElevation = rightRefElevation;
        this.rightDeltaHeight = rightDeltaHeight;
        this.rightDeltaLateral = rightDeltaLateral;

        // Right versines, reader columns 52 to 59.
        this.rightDesignedHorVersineShortChord = rightDesignedHorVersineShortChord;
        this.rightMeasuredHorVersineShortChord = rightMeasuredHorVersineShortChord;
        this.rightDesignedHorVersineLongChord = rightDesignedHorVersineLongChord;
        this.rightMeasuredHorVersineLongChord = rightMeasuredHorVersineLongChord;
        this.rightDesignedVertVersineShortChord = rightDesignedVertVersineShortChord;
        this.rightMeasuredVertVersineShortChord = rightMeasuredVertVersineShortChord;
        this.rightDesignedVertVersineLongChord = rightDesignedVertVersineLongChord;
        this.rightMeasuredVertVersineLongChord = rightMeasuredVertVersineLongChord;

        // Centre coordinates and the two per-rail values, followed by the timestamp, which
        // FromReader has already converted from its stored long.
        this.centerMeasEast = centerMeasEast;
        this.centerMeasNorth = centerMeasNorth;
        this.centerMeasElevation = centerMeasElevation;
        this.centerRefEast = centerRefEast;
        this.centerRefNorth = centerRefNorth;
        this.centerRefElevation = centerRefElevation;
        this.leftRailInc = leftRailInc;
        this.rightRailInc = rightRailInc;
        this.timestamp = timestamp;

        // Geometry values that belong to no side, plus the last double, tqi.
        this.slope = slope;
        this.twist = twist;
        this.twistRatio = twistRatio;
        this.twist2 = twist2;
        this.twistRatio2 = twistRatio2;
        this.azimuth = azimuth;
        this.gaugeVariation = gaugeVariation;
        this.radiusHorizontal = radiusHorizontal;
        this.tqi = tqi;

        // The elemType parameter fills horElementType. Like the Side and point-type values it
        // arrives already cast by FromReader.
        this.horElementType = elemType;
        this.hRef = hRef;
        this.horRefSide = horRefSide;
        this.pointType = pointType;

        // Stores intId with no database write and no undo entry. That fits a value that was just
        // read from the row.
        SetIntId(intId);
    }
    #endregion
    /// <summary>
    /// Resets only id, name and code. Every other field keeps its default until a constructor or
    /// Assign sets it.
    /// </summary>
    private void ResetFields()
    {
        this.id = 0;
        this.name = "";
        this.code = "";
    }
    /// <summary>
    /// Fills every field from the arguments and then writes them all as one stored record. It
    /// finishes with a scalar query whose result becomes id. It is reached only through Init.
    /// Unlike the long constructor, it normalizes name and code and resets intId.
    /// </summary>
    private void Assign(TravelChordSpline chord, string name, string code, double chainage, double globalChainage, double chainageCenterLine,
    double measCant, double refCant, double deltaCant, double measGauge, double refGauge, double east, double north, double elevation,
    double refEast, double refNorth, double refElevation, double deltaLateral, double deltaHeight,
    double designedHorVersineShortChord, double measuredHorVersineShortChord, double designedHorVersineLongChord, double measuredHorVersineLongChord,
    double designedVertVersineShortChord, double measuredVertVersineShortChord, double designedVertVersineLongChord, double measuredVertVersineLongChord,
    double leftEast, double leftNorth, double leftElevation, double leftRefEast, double leftRefNorth, double leftRefElevation, double leftDeltaLateral, double leftDeltaHeight,
    double leftDesignedHorVersineShortChord, double leftMeasuredHorVersineShortChord, double leftDesignedHorVersineLongChord, double leftMeasuredHorVersineLongChord,
    double leftDesignedVertVersineShortChord, double leftMeasuredVertVersineShortChord, double leftDesignedVertVersineLongChord, double leftMeasuredVertVersineLongChord,
    double rightEast, double rightNorth, double rightElevation, double rightRefEast, double rightRefNorth, double rightRefElevation, double rightDeltaLateral, double rightDeltaHeight,
    double rightDesignedHorVersineShortChord, double rightMeasuredHorVersineShortChord, double rightDesignedHorVersineLongChord, double rightMeasuredHorVersineLongChord,
    double rightDesignedVertVersineShortChord, double rightMeasuredVertVersineShortChord, double rightDesignedVertVersineLongChord, double rightMeasuredVertVersineLongChord,
    double centerMeasEast, double centerMeasNorth, double centerMeasElevation, double centerRefEast, double centerRefNorth, double centerRefElevation,
    double twist, double twistRatio, double twist2, double twistRatio2, double azimuth, double slope, double gaugeVariation, double radiusHorizontal, double tqi,
    double leftRailInc, double rightRailInc, DateTime timestamp, HorizontalElementType elemType, Side hRef, Side horRefSide, VorsysPointType pointType)
    {
        // The as-cast yields null both for a null chord and for a chord that does not implement
        // IIdentifiable. Both cases lead to dataId 0.
        IIdentifiable identifiable = chord as IIdentifiable;
        if (identifiable != null)
        {
            // The chord's Id becomes the owner key written into the statement below.
            this.dataId = identifiable.Id;
        }
        else
        {
            this.dataId = 0;
        }

        // Name and code pass through DataChecker before they are stored, so the in-memory value
        // and the written value are the normalized forms, not the caller's text.
        this.name = DataChecker.CreateValidPointName(name);
        this.code = DataChecker.CreateValidCode(code);

        // From here on, fields are assigned in parameter order. Only the field names matter,
        // because the statement below reads the fields, not the parameters.
        this.chainage = chainage;
        this.globalChainage = globalChainage;
        this.chainageCenterLine = chainageCenterLine;
        this.measCant = measCant;
        this.measGauge = measGauge;
        this.refCant = refCant;
        this.refGauge = refGauge;
        this.deltaCant = deltaCant;

        // The protected coordinate fields are set directly. Their setters' database writes are not
        // needed, since the whole record is written at once below.
        this.east = east;
        this.north = north;
        this.elevation = elevation;
        this.refEast = refEast;
        this.refNorth = refNorth;
        this.refElevation = refElevation;
        this.deltaHeight = deltaHeight;
        this.deltaLateral = deltaLateral;

        // The centre versines, in the same order the statement later lists them.
        this.designedHorVersineShortChord = designedHorVersineShortChord;
        this.measuredHorVersineShortChord = measuredHorVersineShortChord;
        this.designedHorVersineLongChord = designedHorVersineLongChord;
        this.measuredHorVersineLongChord = measuredHorVersineLongChord;
        this.designedVertVersineShortChord = designedVertVersineShortChord;
        this.measuredVertVersineShortChord = measuredVertVersineShortChord;
        this.designedVertVersineLongChord = designedVertVersineLongChord;
        this.measuredVertVersineLongChord = measuredVertVersineLongChord;

        // Left-side values; they take positions 25 to 40 among the 78 field values (counted from
        // 1) in the statement.
        this.leftEast = leftEast;
        this.leftNorth = leftNorth;
        this.leftElevation = leftElevation;
        this.leftRefEast = leftRefEast;
        this.leftRefNorth = leftRefNorth;
        this.leftRefElevation = leftRefElevation;
        this.leftDeltaHeight = leftDeltaHeight;
        this.leftDeltaLateral = leftDeltaLateral;

        this.leftDesignedHorVersineShortChord = leftDesignedHorVersineShortChord;
        this.leftMeasuredHorVersineShortChord = leftMeasuredHorVersineShortChord;
        this.leftDesignedHorVersineLongChord = leftDesignedHorVersineLongChord;
        this.leftMeasuredHorVersineLongChord = leftMeasuredHorVersineLongChord;
        this.leftDesignedVertVersineShortChord = leftDesignedVertVersineShortChord;
        this.leftMeasuredVertVersineShortChord = leftMeasuredVertVersineShortChord;
        this.leftDesignedVertVersineLongChord = leftDesignedVertVersineLongChord;
        this.leftMeasuredVertVersineLongChord = leftMeasuredVertVersineLongChord;

        // Right-side values; they take positions 41 to 56 among the 78 field values.
        this.rightEast = rightEast;
        this.rightNorth = rightNorth;
        this.rightElevation = rightElevation;
        this.rightRefEast = rightRefEast;
        this.rightRefNorth = rightRefNorth;
        this.rightRefElevation = rightRefElevation;
        this.rightDeltaHeight = rightDeltaHeight;
        this.rightDeltaLateral = rightDeltaLateral;

        this.rightDesignedHorVersineShortChord = rightDesignedHorVersineShortChord;
        this.rightMeasuredHorVersineShortChord = rightMeasuredHorVersineShortChord;
        this.rightDesignedHorVersineLongChord = rightDesignedHorVersineLongChord;
        this.rightMeasuredHorVersineLongChord = rightMeasuredHorVersineLongChord;
        this.rightDesignedVertVersineShortChord = rightDesignedVertVersineShortChord;
        this.rightMeasuredVertVersineShortChord = rightMeasuredVertVersineShortChord;
        this.rightDesignedVertVersineLongChord = rightDesignedVertVersineLongChord;
        this.rightMeasuredVertVersineLongChord = rightMeasuredVertVersineLongChord;

        // Centre coordinates, per-rail values and the timestamp.
        this.centerMeasEast = centerMeasEast;
        this.centerMeasNorth = centerMeasNorth;
        this.centerMeasElevation = centerMeasElevation;
        this.centerRefEast = centerRefEast;
        this.centerRefNorth = centerRefNorth;
        this.centerRefElevation = centerRefElevation;
        this.leftRailInc = leftRailInc;
        this.rightRailInc = rightRailInc;
        this.timestamp = timestamp;

        // Remaining geometry values and tqi, the last doubles before the timestamp and enum values
        // in the statement.
        this.slope = slope;
        this.twist = twist;
        this.twistRatio = twistRatio;
        this.twist2 = twist2;
        this.twistRatio2 = twistRatio2;
        this.azimuth = azimuth;
        this.gaugeVariation = gaugeVariation;
        this.radiusHorizontal = radiusHorizontal;
        this.tqi = tqi;

        // The enum values are kept as enums here and converted to Int32 only when the statement
        // text is built.
        this.horElementType = elemType;
        this.hRef = hRef;
        this.horRefSide = horRefSide;
        this.pointType = pointType;

        // CalculateIntId always returns 0, so every record created through Assign starts with
        // intId 0, and that 0 is written into the statement.
        this.intId = this.CalculateIntId();
        // One command from DbManager.Open(true) runs both statements, and Close follows the using
        // block. If either execute throws, the exception propagates with every field already
        // assigned and this Close is not reached.
        using (DbCommand dbCommand = this.context.DbManager.Open(true))
        {
            // Looked up once and placed between consecutive values in the concatenation below.
            string separator = StringTable.pao(39389);
            // The statement text is made of lookup fragments, the table name, the id column from
            // GetIdColumn and dataId, then the 78 field values in the same order FromReader reads
            // columns 4 to 81, then intId. Doubles use context.NumberFormat, the timestamp goes
            // through TimestampConverter.ToLongDB, and each enum is written as its Int32 value.
            dbCommand.CommandText = string.Concat(new string[]
            {
                StringTable.pao(39341), this.tableName, StringTable.pao(39328), GetIdColumn(), StringTable.pao(39358), this.dataId.ToString(), StringTable.pao(39373),
                this.chainage.ToString(this.context.NumberFormat), separator,
                this.globalChainage.ToString(this.context.NumberFormat), separator,
                this.chainageCenterLine.ToString(this.context.NumberFormat), separator,
                this.measCant.ToString(this.context.NumberFormat), separator,
                this.refCant.ToString(this.context.NumberFormat), separator,
                this.deltaCant.ToString(this.context.NumberFormat), separator,
                this.measGauge.ToString(this.context.NumberFormat), separator,
                this.refGauge.ToString(this.context.NumberFormat), separator,
                this.east.ToString(this.context.NumberFormat), separator,
                this.north.ToString(this.context.NumberFormat), separator,
                this.elevation.ToString(this.context.NumberFormat), separator,
                this.refEast.ToString(this.context.NumberFormat), separator,
                this.refNorth.ToString(this.context.NumberFormat), separator,
                this.refElevation.ToString(this.context.NumberFormat), separator,
                this.deltaLateral.ToString(this.context.NumberFormat), separator,
                this.deltaHeight.ToString(this.context.NumberFormat), separator,
                this.designedHorVersineShortChord.ToString(this.context.NumberFormat), separator,
                this.measuredHorVersineShortChord.ToString(this.context.NumberFormat), separator,
                this.designedHorVersineLongChord.ToString(this.context.NumberFormat), separator,
                this.measuredHorVersineLongChord.ToString(this.context.NumberFormat), separator,
                this.designedVertVersineShortChord.ToString(this.context.NumberFormat), separator,
                this.measuredVertVersineShortChord.ToString(this.context.NumberFormat), separator,
                this.designedVertVersineLongChord.ToString(this.context.NumberFormat), separator,
                this.measuredVertVersineLongChord.ToString(this.context.NumberFormat), separator,
                this.leftEast.ToString(this.context.NumberFormat), separator,
                this.leftNorth.ToString(this.context.NumberFormat), separator,
                this.leftElevation.ToString(this.context.NumberFormat), separator,
                this.leftRefEast.ToString(this.context.NumberFormat), separator,
                this.leftRefNorth.ToString(this.context.NumberFormat), separator,
                this.leftRefElevation.ToString(this.context.NumberFormat), separator,
                this.leftDeltaLateral.ToString(this.context.NumberFormat), separator,
                this.leftDeltaHeight.ToString(this.context.NumberFormat), separator,
                this.leftDesignedHorVersineShortChord.ToString(this.context.NumberFormat), separator,
                this.leftMeasuredHorVersineShortChord.ToString(this.context.NumberFormat), separator,
                this.leftDesignedHorVersineLongChord.ToString(this.context.NumberFormat), separator,
                this.leftMeasuredHorVersineLongChord.ToString(this.context.NumberFormat), separator,
                this.leftDesignedVertVersineShortChord.ToString(this.context.NumberFormat), separator,
                this.leftMeasuredVertVersineShortChord.ToString(this.context.NumberFormat), separator,
                this.leftDesignedVertVersineLongChord.ToString(this.context.NumberFormat), separator,
                this.leftMeasuredVertVersineLongChord.ToString(this.context.NumberFormat), separator,
                this.rightEast.ToString(this.context.NumberFormat), separator,
                this.rightNorth.ToString(this.context.NumberFormat), separator,
                this.rightElevation.ToString(this.context.NumberFormat), separator,
                this.rightRefEast.ToString(this.context.NumberFormat), separator,
                this.rightRefNorth.ToString(this.context.NumberFormat), separator,
                this.rightRefElevation.ToString(this.context.NumberFormat), separator,
                this.rightDeltaLateral.ToString(this.context.NumberFormat), separator,
                this.rightDeltaHeight.ToString(this.context.NumberFormat), separator,
                this.rightDesignedHorVersineShortChord.ToString(this.context.NumberFormat), separator,
                this.rightMeasuredHorVersineShortChord.ToString(this.context.NumberFormat), separator,
                this.rightDesignedHorVersineLongChord.ToString(this.context.NumberFormat), separator,
                this.rightMeasuredHorVersineLongChord.ToString(this.context.NumberFormat), separator,
                this.rightDesignedVertVersineShortChord.ToString(this.context.NumberFormat), separator,
                this.rightMeasuredVertVersineShortChord.ToString(this.context.NumberFormat), separator,
                this.rightDesignedVertVersineLongChord.ToString(this.context.NumberFormat), separator,
                this.rightMeasuredVertVersineLongChord.ToString(this.context.NumberFormat), separator,
                this.centerMeasEast.ToString(this.context.NumberFormat), separator,
                this.centerMeasNorth.ToString(this.context.NumberFormat), separator,
                this.centerMeasElevation.ToString(this.context.NumberFormat), separator,
                this.centerRefEast.ToString(this.context.NumberFormat), separator,
                this.centerRefNorth.ToString(this.context.NumberFormat), separator,
                this.centerRefElevation.ToString(this.context.NumberFormat), separator,
                this.twist.ToString(this.context.NumberFormat), separator,
                this.twistRatio.ToString(this.context.NumberFormat), separator,
                this.twist2.ToString(this.context.NumberFormat), separator,
                this.twistRatio2.ToString(this.context.NumberFormat), separator,
                this.azimuth.ToString(this.context.NumberFormat), separator,
                this.slope.ToString(this.context.NumberFormat), separator,
                this.gaugeVariation.ToString(this.context.NumberFormat), separator,
                this.radiusHorizontal.ToString(this.context.NumberFormat), separator,
                this.tqi.ToString(this.context.NumberFormat), separator,
                this.leftRailInc.ToString(this.context.NumberFormat), separator,
                this.rightRailInc.ToString(this.context.NumberFormat), separator,
                TimestampConverter.ToLongDB(this.timestamp).ToString(), separator,
                Convert.ToInt32(this.horElementType).ToString(), separator,
                Convert.ToInt32(this.hRef).ToString(), separator,
                Convert.ToInt32(this.horRefSide).ToString(), separator,
                Convert.ToInt32(this.pointType).ToString(), StringTable.pao(39387), this.intId.ToString(), StringTable.pao(39384)
            });
            // Name and code are the only values bound as parameters; every numeric value is
            // embedded in the text. Binding them keeps quotes or other characters in the text from
            // changing the statement.
            dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(39379), this.name));
            dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(39404), this.code));
            // Runs the first statement. Its affected-row count is discarded.
            dbCommand.ExecuteNonQuery();
            // Reuses the same command with new text, built from lookups around the table name. Its
            // single scalar result supplies the key.
            dbCommand.CommandText = StringTable.pao(39397) + this.tableName + StringTable.pao(38927);
            // Convert.ToInt32 turns the scalar into id, which every later setter and Delete match
            // on. A null reference result converts to 0, which would leave setters matching
            // _pointID=0.
            this.id = Convert.ToInt32(dbCommand.ExecuteScalar());
        }
        // Ends the DbManager session opened for both statements.
        this.context.DbManager.Close();
    }
    /// <summary>
    /// Every overriding property below uses the pattern shown here. The getter returns the cached
    /// field. The setter skips values equal to the cached one, pushes an undo statement holding the
    /// old value, updates the field, writes the new value to the row matched by _pointID, and
    /// closes the DbManager.
    /// </summary>
    public override double DesignedHorVersineShortChord
    {
        // Reads the cached field only. A change made to the row by other code is not seen here.
        get
        {
            return this.designedHorVersineShortChord;
        }
        // Setting a value always costs one command round trip, plus an undo entry when undo is
        // enabled, so bulk changes run one statement per property.
        set
        {
            // When Values.IsEqual reports the values as equal, the setter returns without an undo
            // entry, without changing the field and without any database work.
            if (!Values.IsEqual(value, this.designedHorVersineShortChord))
            {
                // The stack exists only when undo was enabled at construction, so this check also
                // keeps PushBack from being called on a null stack.
                if (this.undoEnabled)
                {
                    // The undo text is built before the field is overwritten, so it restores the
                    // old value. For example, with id 12, old 1.5 and new 2.0, the pushed text
                    // sets _designedHorVersineShortChord to 1.5 (formatted by
                    // context.NumberFormat) where _pointID=12.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _designedHorVersineShortChord=" + this.designedHorVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                // The field is updated before the write. If the execute below throws, memory
                // already holds the new value and the undo entry has already been pushed.
                this.designedHorVersineShortChord = value;
                // Each setter opens its own command through DbManager.Open(true) and pairs it with
                // the Close after the block.
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    // The finally disposes the command whether or not the execute succeeds.
                    try
                    {
                        // Same text as the undo entry except for the value, which is read back
                        // from the field that was just assigned, so it carries the new value (2.0
                        // in the example).
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _designedHorVersineShortChord=" + this.designedHorVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        // The affected-row count is ignored. If id matches no row, the statement
                        // changes nothing and no error is raised here.
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                // Reached only when the using block finishes normally. An exception from the
                // execute skips this Close.
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured partner of the designed short horizontal versine. It is read from reader column 21
    /// and stored in column _measuredHorVersineShortChord.
    /// </summary>
    public override double MeasuredHorVersineShortChord
    {
        get
        {
            return this.measuredHorVersineShortChord;
        }
        set
        {
            // Example: cached 3.2 and assigned 3.2 means IsEqual is true, so there is no undo
            // entry and no write; assigning 3.4 runs both.
            if (!Values.IsEqual(value, this.measuredHorVersineShortChord))
            {
                if (this.undoEnabled)
                {
                    // The old measured value is captured here, before the assignment on the next
                    // statement replaces it.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _measuredHorVersineShortChord=" + this.measuredHorVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.measuredHorVersineShortChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The column name matches the undo entry exactly, so undoing restores the
                        // same column this write changed.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _measuredHorVersineShortChord=" + this.measuredHorVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                // Closing after every setter means several property assignments in a row each open
                // and close their own command.
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Designed long-chord horizontal versine, read from reader column 22 and written to column
    /// _designedHorVersineLongChord.
    /// </summary>
    public override double DesignedHorVersineLongChord
    {
        get
        {
            return this.designedHorVersineLongChord;
        }
        set
        {
            // The comparison goes through Values.IsEqual, not ==, so what counts as equal for
            // doubles is decided there.
            if (!Values.IsEqual(value, this.designedHorVersineLongChord))
            {
                if (this.undoEnabled)
                {
                    // With undo enabled, two successive changes push two entries, each holding the
                    // value it replaced. For example, 5 to 6 pushes 5, then 6 to 7 pushes 6.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _designedHorVersineLongChord=" + this.designedHorVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.designedHorVersineLongChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The new value is formatted with the same NumberFormat as the undo text,
                        // so both statements format numbers the same way.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _designedHorVersineLongChord=" + this.designedHorVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured long-chord horizontal versine, read from reader column 23 and written to column
    /// _measuredHorVersineLongChord.
    /// </summary>
    public override double MeasuredHorVersineLongChord
    {
        get
        {
            return this.measuredHorVersineLongChord;
        }
        set
        {
            // An unchanged value leaves the undo stack unchanged, so repeated assignments of the
            // same number add no entries.
            if (!Values.IsEqual(value, this.measuredHorVersineLongChord))
            {
                if (this.undoEnabled)
                {
                    // The undo statement targets the same _pointID as the write. If id is later
                    // reset by Delete, already-pushed entries still name the old key.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _measuredHorVersineLongChord=" + this.measuredHorVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.measuredHorVersineLongChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The new value goes straight into the statement text; only Name and Code
                        // use bound parameters.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _measuredHorVersineLongChord=" + this.measuredHorVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Designed short-chord vertical versine, read from reader column 24 and written to column
    /// _designedVertVersineShortChord.
    /// </summary>
    public override double DesignedVertVersineShortChord
    {
        get
        {
            return this.designedVertVersineShortChord;
        }
        set
        {
            // Same guard as the horizontal setters. A value judged equal causes no database
            // traffic at all.
            if (!Values.IsEqual(value, this.designedVertVersineShortChord))
            {
                if (this.undoEnabled)
                {
                    // The old value is captured before the assignment, so the undo entry restores
                    // the state before this call.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _designedVertVersineShortChord=" + this.designedVertVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.designedVertVersineShortChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Column _designedVertVersineShortChord is written here and in the undo
                        // text; a rename must change both strings.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _designedVertVersineShortChord=" + this.designedVertVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Measured short-chord vertical versine, read from reader column 25 and written to column
    /// _measuredVertVersineShortChord.
    /// </summary>
    public override double MeasuredVertVersineShortChord
    {
        get
        {
            return this.measuredVertVersineShortChord;
        }
        set
        {
            // Example: cached 0.0 and new 0.25 means the values differ, so the entry with 0.0 is
            // pushed, the field becomes 0.25, and the row is updated to 0.25.
            if (!Values.IsEqual(value, this.measuredVertVersineShortChord))
            {
                if (this.undoEnabled)
                {
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _measuredVertVersineShortChord=" + this.measuredVertVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.measuredVertVersineShortChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Reads this.measuredVertVersineShortChord after the assignment, so the
                        // statement carries the value just set.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _measuredVertVersineShortChord=" + this.measuredVertVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                // Releases the DbManager session opened above; skipped if the execute threw.
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Designed long-chord vertical versine, read from reader column 26 and written to column
    /// _designedVertVersineLongChord.
    /// </summary>
    public override double DesignedVertVersineLongChord
    {
        get
        {
            return this.designedVertVersineLongChord;
        }
        set
        {
            // An equal value does nothing here.
            if (!Values.IsEqual(value, this.designedVertVersineLongChord))
            {
                if (this.undoEnabled)
                {
                    // The undo text captures the current field value before the overwrite on the
                    // next statement.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _designedVertVersineLongChord=" + this.designedVertVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.designedVertVersineLongChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The write uses the same column name as the undo statement.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _designedVertVersineLongChord=" + this.designedVertVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Measured long-chord vertical versine, read from reader column 27 and written to column
    /// _measuredVertVersineLongChord. It is the last of the eight centre versines.
    /// </summary>
    public override double MeasuredVertVersineLongChord
    {
        get
        {
            return this.measuredVertVersineLongChord;
        }
        set
        {
            // Values.IsEqual decides the no-op case, just as for the other doubles.
            if (!Values.IsEqual(value, this.measuredVertVersineLongChord))
            {
                if (this.undoEnabled)
                {
                    // Pushed only when undo is enabled. Without undo the change is written with no
                    // way to restore it through this stack.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _measuredVertVersineLongChord=" + this.measuredVertVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.measuredVertVersineLongChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The write carries the new value just assigned to the field.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _measuredVertVersineLongChord=" + this.measuredVertVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Azimuth, read from reader column 70 and written to column _azimuth.
    /// </summary>
    public override double Azimuth
    {
        get
        {
            return this.azimuth;
        }
        set
        {
            // Values judged equal by Values.IsEqual are ignored.
            if (!Values.IsEqual(value, this.azimuth))
            {
                if (this.undoEnabled)
                {
                    // The undo entry holds the old azimuth. For example, changing 90 to 95 pushes
                    // a statement setting _azimuth back to 90 for this point.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _azimuth=" + this.azimuth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.azimuth = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The same text with the new azimuth, keyed on the current id.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _azimuth=" + this.azimuth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                // Closed after every write.
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Slope, read from reader column 71 and written to column _slope.
    /// </summary>
    public override double Slope
    {
        get
        {
            return this.slope;
        }
        set
        {
            // Only a change reported by Values.IsEqual proceeds.
            if (!Values.IsEqual(value, this.slope))
            {
                if (this.undoEnabled)
                {
                    // Old slope captured before the field is overwritten.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _slope=" + this.slope.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.slope = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new slope with the context's NumberFormat.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _slope=" + this.slope.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Ratio of the first twist pair, read from reader column 67 and written to the lower-case
    /// column _twistratio.
    /// </summary>
    public override double TwistRatio
    {
        get
        {
            return this.twistRatio;
        }
        set
        {
            // An unchanged ratio causes no write.
            if (!Values.IsEqual(value, this.twistRatio))
            {
                if (this.undoEnabled)
                {
                    // The undo entry carries the ratio being replaced.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _twistratio=" + this.twistRatio.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.twistRatio = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The column name _twistratio must match the undo text for undo to restore
                        // it.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _twistratio=" + this.twistRatio.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// First twist value, read from reader column 66 and written to column _twist. Its ratio is a
    /// separate property and is not changed here.
    /// </summary>
    public override double Twist
    {
        get
        {
            return this.twist;
        }
        set
        {
            // Changing Twist does not recompute TwistRatio. Each is stored only when it is
            // assigned itself.
            if (!Values.IsEqual(value, this.twist))
            {
                if (this.undoEnabled)
                {
                    // Old twist captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _twist=" + this.twist.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.twist = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new twist to its own column only.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _twist=" + this.twist.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Ratio of the second twist pair, read from reader column 69 and written to column
    /// _twistratio2.
    /// </summary>
    public override double TwistRatio2
    {
        get
        {
            return this.twistRatio2;
        }
        set
        {
            // An equal value leaves both memory and row untouched.
            if (!Values.IsEqual(value, this.twistRatio2))
            {
                if (this.undoEnabled)
                {
                    // The undo text names _twistratio2, not the first-pair column.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _twistratio2=" + this.twistRatio2.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.twistRatio2 = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new second ratio.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _twistratio2=" + this.twistRatio2.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Second twist value, read from reader column 68 and written to column _twist2.
    /// </summary>
    public override double Twist2
    {
        get
        {
            return this.twist2;
        }
        set
        {
            // Same equality guard as the other doubles.
            if (!Values.IsEqual(value, this.twist2))
            {
                if (this.undoEnabled)
                {
                    // Captures the old second twist.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _twist2=" + this.twist2.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.twist2 = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new second twist.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _twist2=" + this.twist2.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Point type, compared with != on the enum itself, so there is no tolerance and any different
    /// member counts as a change.
    /// </summary>
    public override VorsysPointType PointType
    {
        get
        {
            return this.pointType;
        }
        set
        {
            // Copies of the new and current values, used only for the comparison below.
            VorsysPointType app = value;
            VorsysPointType app2 = this.pointType;
            if (app != app2)
            {
                if (this.undoEnabled)
                {
                    // The enum is written as Convert.ToInt32 of the old value. For example, a
                    // member with underlying value 3 becomes the text 3.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _pointtype=" + Convert.ToInt32(this.pointType).ToString() + " WHERE _pointID=" + this.id.ToString());
                }
                this.pointType = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Same conversion for the new value. FromReader reads the integer back
                        // through Enum.ToObject.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _pointtype=" + Convert.ToInt32(this.pointType).ToString() + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Centre lateral delta, read from reader column 18 and written to column _deltaLateral.
    /// </summary>
    public override double DeltaLateral
    {
        get
        {
            return this.deltaLateral;
        }
        set
        {
            // Changes are persisted only when Values.IsEqual reports a difference.
            if (!Values.IsEqual(value, this.deltaLateral))
            {
                if (this.undoEnabled)
                {
                    // The old lateral delta goes into the undo entry.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _deltaLateral=" + this.deltaLateral.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.deltaLateral = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The new lateral delta is written to this point's row.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _deltaLateral=" + this.deltaLateral.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Centre height delta, read from reader column 19 and written to column _deltaHeight.
    /// </summary>
    public override double DeltaHeight
    {
        get
        {
            return this.deltaHeight;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.deltaHeight))
            {
                if (this.undoEnabled)
                {
                    // Old height delta captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _deltaHeight=" + this.deltaHeight.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.deltaHeight = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new height delta.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _deltaHeight=" + this.deltaHeight.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Cant difference, read from reader column 9 and written to column _deltaCant. It is stored
    /// independently and is not derived here from MeasCant or RefCant.
    /// </summary>
    public override double DeltaCant
    {
        get
        {
            return this.deltaCant;
        }
        set
        {
            // Setting MeasCant or RefCant does not update this value; callers must set it
            // themselves if it should follow.
            if (!Values.IsEqual(value, this.deltaCant))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _deltaCant=" + this.deltaCant.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.deltaCant = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new cant difference.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _deltaCant=" + this.deltaCant.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }

    }
    /// <summary>
    /// Reference gauge, read from reader column 11. Its statements are assembled from StringTable
    /// lookups around the table name, value and id, instead of literal text.
    /// </summary>
    public override double RefGauge
    {
        get
        {
            return this.refGauge;
        }
        set
        {
            // Same equality guard as the literal-text setters.
            if (!Values.IsEqual(value, this.refGauge))
            {
                if (this.undoEnabled)
                {
                    // The undo entry and the write below use the same three lookups and differ
                    // only in the embedded value. For example, changing 10 to 12 pushes text
                    // carrying 10, then runs text carrying 12.
                    this.undoStack.PushBack(StringTable.pao(39480) + this.tableName + StringTable.pao(39472) + this.refGauge.ToString(this.context.NumberFormat) + StringTable.pao(39494) + this.id.ToString());
                }
                this.refGauge = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The same lookups are concatenated with the new value.
                        dbCommand.CommandText = StringTable.pao(39480) + this.tableName + StringTable.pao(39472) + this.refGauge.ToString(this.context.NumberFormat) + StringTable.pao(39494) + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }

    }
    /// <summary>
    /// Measured gauge, read from reader column 10. It also uses StringTable-built statements, from
    /// a different set of lookups than RefGauge.
    /// </summary>
    public override double MeasGauge
    {
        get
        {
            return this.measGauge;
        }
        set
        {
            // An equal value leaves the undo stack and the row alone.
            if (!Values.IsEqual(value, this.measGauge))
            {
                if (this.undoEnabled)
                {
                    // The undo text is built from the old measured gauge.
                    this.undoStack.PushBack(StringTable.pao(39513) + this.tableName + StringTable.pao(39505) + this.measGauge.ToString(this.context.NumberFormat) + StringTable.pao(39527) + this.id.ToString());
                }
                this.measGauge = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The same lookup fragments with the new value and this id.
                        dbCommand.CommandText = StringTable.pao(39513) + this.tableName + StringTable.pao(39505) + this.measGauge.ToString(this.context.NumberFormat) + StringTable.pao(39527) + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Reference cant, read from reader column 8 and written to column _refCant.
    /// </summary>
    public override double RefCant
    {
        get
        {
            return this.refCant;
        }
        set
        {
            // Same equality guard as the other doubles.
            if (!Values.IsEqual(value, this.refCant))
            {
                if (this.undoEnabled)
                {
                    // The old reference cant goes into the undo entry.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _refCant=" + this.refCant.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.refCant = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new reference cant. DeltaCant is not recalculated.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _refCant=" + this.refCant.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured cant, read from reader column 7 and written to column _measCant.
    /// </summary>
    public override double MeasCant
    {
        get
        {
            return this.measCant;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.measCant))
            {
                if (this.undoEnabled)
                {
                    // Old measured cant captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _measCant=" + this.measCant.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.measCant = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new measured cant.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _measCant=" + this.measCant.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Measured east coordinate, backed by the protected field and written to column _East. The
    /// capitalized column name differs from the lower-case names used by the left and right
    /// coordinates.
    /// </summary>
    public override double East
    {
        get
        {
            return this.east;
        }
        set
        {
            // A subclass that writes the protected field directly bypasses this guard and the
            // database write.
            if (!Values.IsEqual(value, this.east))
            {
                if (this.undoEnabled)
                {
                    // Old east value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _East=" + this.east.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.east = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new east coordinate.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _East=" + this.east.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Measured north coordinate, written to column _North.
    /// </summary>
    public override double North
    {
        get
        {
            return this.north;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.north))
            {
                if (this.undoEnabled)
                {
                    // Old north value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _North=" + this.north.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.north = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new north coordinate.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _North=" + this.north.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Measured elevation, written to column _Elevation.
    /// </summary>
    public override double Elevation
    {
        get
        {
            return this.elevation;
        }
        set
        {
            // An unchanged elevation does nothing.
            if (!Values.IsEqual(value, this.elevation))
            {
                if (this.undoEnabled)
                {
                    // Old elevation captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _Elevation=" + this.elevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.elevation = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new elevation.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _Elevation=" + this.elevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    public override string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            // Compares the raw argument with the stored, already-normalized name. A value that
            // differs in raw form but normalizes to the same name still causes a write and an undo
            // entry.
            if (value != this.name)
            {
                if (this.undoEnabled)
                {
                    // The parameter is created here with the old name, so the undo entry keeps
                    // that text even after the field changes.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _name=@name WHERE _pointID=" + this.id.ToString(),
                    new SQLiteParameter("@name", this.name));
                }
                // Normalizes before storing, so the getter returns the DataChecker result, not the
                // assigned text.
                this.name = DataChecker.CreateValidPointName(value);
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _name=@name WHERE _pointID=" + this.id.ToString();
                        // Binds the normalized name; quotes in the name cannot change the
                        // statement text.
                        dbCommand.Parameters.Add(new SQLiteParameter("@name", this.name));
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    public override string Code
    {
        get
        {
            return this.code;
        }
        set
        {
            // The raw value is compared with the stored normalized code, so an input that only
            // normalizes to the current code still writes.
            if (value != this.code)
            {
                if (this.undoEnabled)
                {
                    // The old code is bound into the undo entry's own parameter.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _code=@code WHERE _pointID=" + this.id.ToString(),
                    new SQLiteParameter("@code", this.code));
                }
                // The stored and written value is the normalized code.
                this.code = DataChecker.CreateValidCode(value);
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _code=@code WHERE _pointID=" + this.id.ToString();
                        // Binds the normalized code for the write.
                        dbCommand.Parameters.Add(new SQLiteParameter("@code", this.code));
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Chainage, read from reader column 4 and written to column _chainage. GlobalChainage and
    /// ChainageCenterLine are stored separately and do not follow it.
    /// </summary>
    public override double Chainage
    {
        get
        {
            return this.chainage;
        }
        set
        {
            // Values.IsEqual decides whether anything happens.
            if (!Values.IsEqual(value, this.chainage))
            {
                if (this.undoEnabled)
                {
                    // Old chainage captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _chainage=" + this.chainage.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.chainage = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new chainage only.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _chainage=" + this.chainage.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Global chainage, read from reader column 5 and written to column _globalChainage.
    /// </summary>
    public override double GlobalChainage
    {
        get
        {
            return this.globalChainage;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.globalChainage))
            {
                if (this.undoEnabled)
                {
                    // Old global chainage captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _globalChainage=" + this.globalChainage.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.globalChainage = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new global chainage.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _globalChainage=" + this.globalChainage.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Centre reference east, read from reader column 15. Its statements are built from StringTable
    /// lookups, shared between undo and write.
    /// </summary>
    public override double RefEast
    {
        get
        {
            return this.refEast;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.refEast))
            {
                if (this.undoEnabled)
                {
                    // The old value goes between the second and third lookup fragments, and the id
                    // comes last.
                    this.undoStack.PushBack(StringTable.pao(40363) + this.tableName + StringTable.pao(40355) + this.refEast.ToString(this.context.NumberFormat) + StringTable.pao(40377) + this.id.ToString());
                }
                this.refEast = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The same fragments with the new value.
                        dbCommand.CommandText = StringTable.pao(40363) + this.tableName + StringTable.pao(40355) + this.refEast.ToString(this.context.NumberFormat) + StringTable.pao(40377) + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Centre reference north, read from reader column 16. It uses its own set of StringTable
    /// lookups.
    /// </summary>
    public override double RefNorth
    {
        get
        {
            return this.refNorth;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.refNorth))
            {
                if (this.undoEnabled)
                {
                    // Old reference north captured for undo.
                    this.undoStack.PushBack(StringTable.pao(40396) + this.tableName + StringTable.pao(40388) + this.refNorth.ToString(this.context.NumberFormat) + StringTable.pao(40410) + this.id.ToString());
                }
                this.refNorth = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The same fragments with the new reference north.
                        dbCommand.CommandText = StringTable.pao(40396) + this.tableName + StringTable.pao(40388) + this.refNorth.ToString(this.context.NumberFormat) + StringTable.pao(40410) + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Centre reference elevation, read from reader column 17, with StringTable-built statements.
    /// </summary>
    public override double RefElevation
    {
        get
        {
            return this.refElevation;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.refElevation))
            {
                if (this.undoEnabled)
                {
                    // Old reference elevation captured for undo.
                    this.undoStack.PushBack(StringTable.pao(40429) + this.tableName + StringTable.pao(40421) + this.refElevation.ToString(this.context.NumberFormat) + StringTable.pao(40443) + this.id.ToString());
                }
                this.refElevation = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new reference elevation.
                        dbCommand.CommandText = StringTable.pao(40429) + this.tableName + StringTable.pao(40421) + this.refElevation.ToString(this.context.NumberFormat) + StringTable.pao(40443) + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Removes this point's row and then sets id to 0. In-memory values stay, but later setters
    /// match _pointID=0, not the removed row. No undo entry is pushed.
    /// </summary>
    public override void Delete()
    {
        using (DbCommand dbCommand = this.context.DbManager.Open(true))
        {
            try
            {
                // Deletes by the current id, with a looked-up suffix appended after the key.
                dbCommand.CommandText = "DELETE FROM " + this.tableName + " WHERE _pointID=" + this.id.ToString() + StringTable.pao(39958);
                dbCommand.ExecuteNonQuery();
                // Reset only after the execute succeeds. If it fails, id keeps its value.
                this.id = 0;
            }
            catch (Exception)
            {
                // On failure, marks the DbManager for rollback and closes it before rethrowing, so
                // the caller sees the original exception.
                this.context.DbManager.RollBack = true;
                this.context.DbManager.Close();
                throw;
            }
        }
        // The normal-path Close; the failure path has already closed inside the catch.
        this.context.DbManager.Close();
    }
    /// <summary>
    /// Public entry point for creating a stored record from fresh values. It forwards every
    /// argument unchanged to Assign, which writes the row and sets id.
    /// </summary>
    public override void Init(TravelChordSpline chord, string name, string code, double chainage, double globalChainage, double chainageCenterLine,
    double measCant, double refCant, double deltaCant, double measGauge, double refGauge, double east, double north, double elevation,
    double refEast, double refNorth, double refElevation, double deltaLateral, double deltaHeight,
    double designedHorVersineShortChord, double measuredHorVersineShortChord, double designedHorVersineLongChord, double measuredHorVersineLongChord,
    double designedVertVersineShortChord, double measuredVertVersineShortChord, double designedVertVersineLongChord, double measuredVertVersineLongChord,
    double leftEast, double leftNorth, double leftElevation, double leftRefEast, double leftRefNorth, double leftRefElevation, double leftDeltaLateral, double leftDeltaHeight,
    double leftDesignedHorVersineShortChord, double leftMeasuredHorVersineShortChord, double leftDesignedHorVersineLongChord, double leftMeasuredHorVersineLongChord,
    double leftDesignedVertVersineShortChord, double leftMeasuredVertVersineShortChord, double leftDesignedVertVersineLongChord, double leftMeasuredVertVersineLongChord,
    double rightEast, double rightNorth, double rightElevation, double rightRefEast, double rightRefNorth, double rightRefElevation, double rightDeltaLateral, double rightDeltaHeight,
    double rightDesignedHorVersineShortChord, double rightMeasuredHorVersineShortChord, double rightDesignedHorVersineLongChord, double rightMeasuredHorVersineLongChord,
    double rightDesignedVertVersineShortChord, double rightMeasuredVertVersineShortChord, double rightDesignedVertVersineLongChord, double rightMeasuredVertVersineLongChord,
    double centerMeasEast, double centerMeasNorth, double centerMeasElevation, double centerRefEast, double centerRefNorth, double centerRefElevation,
    double twist, double twistRatio, double twist2, double twistRatio2, double azimuth, double slope, double gaugeVariation, double radiusHorizontal, double tqi,
    double leftRailInc, double rightRailInc, DateTime timestamp, HorizontalElementType elemType, Side hRef, Side horRefSide, VorsysPointType pointType)
    {
        // Argument order must match Assign's parameters exactly. Every parameter except the chord
        // is a double, an enum, a string or a DateTime, so a swapped pair of doubles would still
        // compile.
        this.Assign(chord, name, code, chainage, globalChainage, chainageCenterLine,
        measCant, refCant, deltaCant, measGauge, refGauge, east, north, elevation,
        refEast, refNorth, refElevation, deltaLateral, deltaHeight,
        designedHorVersineShortChord, measuredHorVersineShortChord, designedHorVersineLongChord, measuredHorVersineLongChord,
        designedVertVersineShortChord, measuredVertVersineShortChord, designedVertVersineLongChord, measuredVertVersineLongChord,
        leftEast, leftNorth, leftElevation, leftRefEast, leftRefNorth, leftRefElevation, leftDeltaLateral, leftDeltaHeight,
        leftDesignedHorVersineShortChord, leftMeasuredHorVersineShortChord, leftDesignedHorVersineLongChord, leftMeasuredHorVersineLongChord,
        leftDesignedVertVersineShortChord, leftMeasuredVertVersineShortChord, leftDesignedVertVersineLongChord, leftMeasuredVertVersineLongChord,
        rightEast, rightNorth, rightElevation, rightRefEast, rightRefNorth, rightRefElevation, rightDeltaLateral, rightDeltaHeight,
        rightDesignedHorVersineShortChord, rightMeasuredHorVersineShortChord, rightDesignedHorVersineLongChord, rightMeasuredHorVersineLongChord,
        rightDesignedVertVersineShortChord, rightMeasuredVertVersineShortChord, rightDesignedVertVersineLongChord, rightMeasuredVertVersineLongChord,
        centerMeasEast, centerMeasNorth, centerMeasElevation, centerRefEast, centerRefNorth, centerRefElevation,
        twist, twistRatio, twist2, twistRatio2, azimuth, slope, gaugeVariation, radiusHorizontal, tqi,
        leftRailInc, rightRailInc, timestamp, elemType, hRef, horRefSide, pointType);
    }
    /// <summary>
    /// Point ID
    /// </summary>
    public int Id
    {
        // Read-only outside the class. It changes only through the constructors, Assign and
        // Delete.
        get
        {
            return this.id;
        }
    }
    /// <summary>
    /// Static, so callers can name the key column without an instance. Assign puts it into its
    /// statement.
    /// </summary>
    public static string GetIdColumn()
    {
        return StringTable.pao(39956);
    }
    /// <summary>
    /// Builds a record from the current row of a reader that is already positioned; it never
    /// advances the reader. Returns null for a null reader. Columns are read by position, so the
    /// query must return them in the long constructor's parameter order.
    /// </summary>
    public static ChordPointRecord FromReader(DbDataReader reader, DatabaseContext context, bool undoEnabled)
    {
        if (reader == null)
        {
            return null;
        }
        // Enum.ToObject accepts any integer, including one no member defines; the result is cast
        // without being checked.
        HorizontalElementType elemType = (HorizontalElementType)Enum.ToObject(typeof(HorizontalElementType), reader.GetInt32(78));
        // Column 79 gives hRef and column 80 gives horRefSide. Both are Side values, so swapping
        // them in the query would go unnoticed.
        Side hRef = (Side)Enum.ToObject(typeof(Side), reader.GetInt32(79));
        Side horRefSide = (Side)Enum.ToObject(typeof(Side), reader.GetInt32(80));
        VorsysPointType pointType = (VorsysPointType)Enum.ToObject(typeof(VorsysPointType), reader.GetInt32(81));
        // Columns 0 to 3 are id, dataId, name and code, and 4 to 76 are the 73 doubles in
        // constructor order. For example, column 12 becomes east and column 76 becomes
        // rightRailInc.
        return new ChordPointRecord(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2), reader.GetString(3), reader.GetDouble(4),
        reader.GetDouble(5), reader.GetDouble(6), reader.GetDouble(7), reader.GetDouble(8),
        reader.GetDouble(9), reader.GetDouble(10), reader.GetDouble(11), reader.GetDouble(12),
        reader.GetDouble(13), reader.GetDouble(14), reader.GetDouble(15), reader.GetDouble(16),
        reader.GetDouble(17), reader.GetDouble(18), reader.GetDouble(19), reader.GetDouble(20),
        reader.GetDouble(21), reader.GetDouble(22), reader.GetDouble(23), reader.GetDouble(24),
        reader.GetDouble(25), reader.GetDouble(26), reader.GetDouble(27), reader.GetDouble(28),
        reader.GetDouble(29), reader.GetDouble(30), reader.GetDouble(31), reader.GetDouble(32),
        reader.GetDouble(33), reader.GetDouble(34), reader.GetDouble(35), reader.GetDouble(36),
        reader.GetDouble(37), reader.GetDouble(38), reader.GetDouble(39), reader.GetDouble(40),
        reader.GetDouble(41), reader.GetDouble(42), reader.GetDouble(43), reader.GetDouble(44),
        reader.GetDouble(45), reader.GetDouble(46), reader.GetDouble(47), reader.GetDouble(48),
        reader.GetDouble(49), reader.GetDouble(50), reader.GetDouble(51), reader.GetDouble(52),
        reader.GetDouble(53), reader.GetDouble(54), reader.GetDouble(55), reader.GetDouble(56),
        reader.GetDouble(57), reader.GetDouble(58), reader.GetDouble(59), reader.GetDouble(60),
        reader.GetDouble(61), reader.GetDouble(62), reader.GetDouble(63), reader.GetDouble(64),
        reader.GetDouble(65), reader.GetDouble(66), reader.GetDouble(67), reader.GetDouble(68),
        reader.GetDouble(69), reader.GetDouble(70), reader.GetDouble(71), reader.GetDouble(72),
        reader.GetDouble(73), reader.GetDouble(74), reader.GetDouble(75), reader.GetDouble(76),
        TimestampConverter.ConvertTimeStamp(reader.GetInt64(77)),
        elemType, hRef, horRefSide, pointType, reader.GetInt32(82), undoEnabled, context);
    }
    /// <summary>
    /// Centre-line chainage, read from reader column 6 and written to column _chainageCenterLine.
    /// </summary>
    public override double ChainageCenterLine
    {
        get
        {
            return this.chainageCenterLine;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.chainageCenterLine))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _chainageCenterLine=" + this.chainageCenterLine.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.chainageCenterLine = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new centre-line chainage.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _chainageCenterLine=" + this.chainageCenterLine.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Horizontal radius, read from reader column 73 and written to column _radiusHorizontal.
    /// </summary>
    public override double RadiusHorizontal
    {
        get
        {
            return this.radiusHorizontal;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.radiusHorizontal))
            {
                if (this.undoEnabled)
                {
                    // Old radius captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _radiusHorizontal=" + this.radiusHorizontal.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.radiusHorizontal = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new radius.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _radiusHorizontal=" + this.radiusHorizontal.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Side value stored in column _href and read from reader column 79. It is separate from
    /// HorRefSide, and changing one does not touch the other.
    /// </summary>
    public override Side HRef
    {
        get
        {
            return this.hRef;
        }
        set
        {
            // Plain enum comparison, so any different member counts as a change.
            Side hrefen = value;
            Side oldValue = this.hRef;
            if (hrefen != oldValue)
            {
                if (this.undoEnabled)
                {
                    // Stores the old Side as its Int32 value.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _href=" + Convert.ToInt32(this.hRef).ToString() + " WHERE _pointID=" + this.id.ToString());
                }
                this.hRef = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new Side as its Int32 value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _href=" + Convert.ToInt32(this.hRef).ToString() + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Side value stored in column _horRefSide and read from reader column 80.
    /// </summary>
    public override Side HorRefSide
    {
        get
        {
            return this.horRefSide;
        }
        set
        {
            Side app = value;
            Side app2 = this.horRefSide;
            // Only a different member proceeds.
            if (app != app2)
            {
                if (this.undoEnabled)
                {
                    // Old side captured as an integer for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _horRefSide=" + Convert.ToInt32(this.horRefSide).ToString() + " WHERE _pointID=" + this.id.ToString());
                }
                this.horRefSide = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new side as an integer.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _horRefSide=" + Convert.ToInt32(this.horRefSide).ToString() + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Element type, stored in column _elemType as Convert.ToInt32 of the enum and read from reader
    /// column 78.
    /// </summary>
    public override HorizontalElementType HorElementType
    {
        get
        {
            return this.horElementType;
        }
        set
        {
            HorizontalElementType newValue = value;
            HorizontalElementType oldValue = this.horElementType;
            // Only a different member proceeds.
            if (newValue != oldValue)
            {
                if (this.undoEnabled)
                {
                    // Old element type captured as an integer.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _elemType=" + Convert.ToInt32(this.horElementType).ToString() + " WHERE _pointID=" + this.id.ToString());
                }
                this.horElementType = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new element type as an integer.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _elemType=" + Convert.ToInt32(this.horElementType).ToString() + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Gauge variation, read from reader column 72 and written to column _gaugevariation.
    /// </summary>
    public override double GaugeVariation
    {
        get
        {
            return gaugeVariation;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.gaugeVariation))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _gaugevariation=" + this.gaugeVariation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.gaugeVariation = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new gauge variation.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _gaugevariation=" + this.gaugeVariation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }

    }
    /// <summary>
    /// Left reference east, read from reader column 31 and written to column _leftrefeast.
    /// </summary>
    public override double LeftRefEast
    {
        get
        {
            return leftRefEast;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.leftRefEast))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftrefeast=" + this.leftRefEast.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftRefEast = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new left reference east.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftrefeast=" + this.leftRefEast.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }

    }
    /// <summary>
    /// Left reference north, read from reader column 32 and written to column _leftrefnorth.
    /// </summary>
    public override double LeftRefNorth
    {
        get
        {
            return leftRefNorth;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.leftRefNorth))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftrefnorth=" + this.leftRefNorth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftRefNorth = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new left reference north.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftrefnorth=" + this.leftRefNorth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left reference elevation, read from reader column 33 and written to column
    /// _leftrefelevation.
    /// </summary>
    public override double LeftRefElevation
    {
        get
        {
            return leftRefElevation;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.leftRefElevation))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftrefelevation=" + this.leftRefElevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftRefElevation = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new left reference elevation.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftrefelevation=" + this.leftRefElevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left measured east, backed by a protected field and written to column _lefteast.
    /// </summary>
    public override double LeftEast
    {
        get
        {
            return this.leftEast;
        }
        set
        {
            // Writes to the protected field from a subclass bypass this guard and the database.
            if (!Values.IsEqual(value, this.leftEast))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _lefteast=" + this.leftEast.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftEast = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new left east.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _lefteast=" + this.leftEast.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left measured north, written to column _leftnorth.
    /// </summary>
    public override double LeftNorth
    {
        get
        {
            return this.leftNorth;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.leftNorth))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftnorth=" + this.leftNorth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftNorth = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new left north.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftnorth=" + this.leftNorth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left measured elevation, written to column _leftelevation.
    /// </summary>
    public override double LeftElevation
    {
        get
        {
            return this.leftElevation;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.leftElevation))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftelevation=" + this.leftElevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftElevation = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new left elevation.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftelevation=" + this.leftElevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left lateral delta, read from reader column 34 and written to column _leftdeltalateral.
    /// </summary>
    public override double LeftDeltaLateral
    {
        get
        {
            return this.leftDeltaLateral;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.leftDeltaLateral))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftdeltalateral=" + this.leftDeltaLateral.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftDeltaLateral = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new left lateral delta.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftdeltalateral=" + this.leftDeltaLateral.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left height delta, read from reader column 35 and written to column _leftdeltaheight.
    /// </summary>
    public override double LeftDeltaHeight
    {
        get
        {
            return this.leftDeltaHeight;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.leftDeltaHeight))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftdeltaheight=" + this.leftDeltaHeight.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftDeltaHeight = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new left height delta.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftdeltaheight=" + this.leftDeltaHeight.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left designed short-chord horizontal versine, read from reader column 36 and written to
    /// column _leftdesignedHorVersineShortChord.
    /// </summary>
    public override double LeftDesignedHorVersineShortChord
    {
        get
        {
            return this.leftDesignedHorVersineShortChord;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.leftDesignedHorVersineShortChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftdesignedHorVersineShortChord=" + this.leftDesignedHorVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftDesignedHorVersineShortChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftdesignedHorVersineShortChord=" + this.leftDesignedHorVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left measured short-chord horizontal versine, read from reader column 37 and written to
    /// column _leftmeasuredHorVersineShortChord.
    /// </summary>
    public override double LeftMeasuredHorVersineShortChord
    {
        get
        {
            return this.leftMeasuredHorVersineShortChord;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.leftMeasuredHorVersineShortChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftmeasuredHorVersineShortChord=" + this.leftMeasuredHorVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftMeasuredHorVersineShortChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftmeasuredHorVersineShortChord=" + this.leftMeasuredHorVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left designed long-chord horizontal versine, read from reader column 38 and written to
    /// column _leftdesignedHorVersineLongChord.
    /// </summary>
    public override double LeftDesignedHorVersineLongChord
    {
        get
        {
            return this.leftDesignedHorVersineLongChord;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.leftDesignedHorVersineLongChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftdesignedHorVersineLongChord=" + this.leftDesignedHorVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftDesignedHorVersineLongChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftdesignedHorVersineLongChord=" + this.leftDesignedHorVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left measured long-chord horizontal versine, read from reader column 39 and written to
    /// column _leftmeasuredHorVersineLongChord.
    /// </summary>
    public override double LeftMeasuredHorVersineLongChord
    {
        get
        {
            return this.leftMeasuredHorVersineLongChord;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.leftMeasuredHorVersineLongChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftmeasuredHorVersineLongChord=" + this.leftMeasuredHorVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftMeasuredHorVersineLongChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftmeasuredHorVersineLongChord=" + this.leftMeasuredHorVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left designed short-chord vertical versine, read from reader column 40. Its column is
    /// spelled _leftdesignedVerVersineShortChord, with "Ver", and both statements must keep that
    /// exact text.
    /// </summary>
    public override double LeftDesignedVertVersineShortChord
    {
        get
        {
            return this.leftDesignedVertVersineShortChord;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.leftDesignedVertVersineShortChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured under the "Ver" column name.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftdesignedVerVersineShortChord=" + this.leftDesignedVertVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftDesignedVertVersineShortChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes to the same "Ver" column as the undo entry.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftdesignedVerVersineShortChord=" + this.leftDesignedVertVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left measured short-chord vertical versine, read from reader column 41 and written to column
    /// _leftmeasuredVerVersineShortChord.
    /// </summary>
    public override double LeftMeasuredVertVersineShortChord
    {
        get
        {
            return this.leftMeasuredVertVersineShortChord;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.leftMeasuredVertVersineShortChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftmeasuredVerVersineShortChord=" + this.leftMeasuredVertVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftMeasuredVertVersineShortChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftmeasuredVerVersineShortChord=" + this.leftMeasuredVertVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left designed long-chord vertical versine, read from reader column 42 and written to column
    /// _leftdesignedVerVersineLongChord.
    /// </summary>
    public override double LeftDesignedVertVersineLongChord
    {
        get
        {
            return this.leftDesignedVertVersineLongChord;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.leftDesignedVertVersineLongChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftdesignedVerVersineLongChord=" + this.leftDesignedVertVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftDesignedVertVersineLongChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftdesignedVerVersineLongChord=" + this.leftDesignedVertVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left measured long-chord vertical versine, read from reader column 43 and written to column
    /// _leftmeasuredVerVersineLongChord. It is the last left-side value.
    /// </summary>
    public override double LeftMeasuredVertVersineLongChord
    {
        get
        {
            return this.leftMeasuredVertVersineLongChord;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.leftMeasuredVertVersineLongChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftmeasuredVerVersineLongChord=" + this.leftMeasuredVertVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftMeasuredVertVersineLongChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftmeasuredVerVersineLongChord=" + this.leftMeasuredVertVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right reference east, read from reader column 47 and written to column _rightrefeast.
    /// </summary>
    public override double RightRefEast
    {
        get
        {
            return this.rightRefEast;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.rightRefEast))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightrefeast=" + this.rightRefEast.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightRefEast = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightrefeast=" + this.rightRefEast.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right reference north, read from reader column 48 and written to column _rightrefnorth.
    /// </summary>
    public override double RightRefNorth
    {
        get
        {
            return this.rightRefNorth;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.rightRefNorth))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightrefnorth=" + this.rightRefNorth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightRefNorth = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightrefnorth=" + this.rightRefNorth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right reference elevation, read from reader column 49 and written to column
    /// _rightrefelevation.
    /// </summary>
    public override double RightRefElevation
    {
        get
        {
            return this.rightRefElevation;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.rightRefElevation))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightrefelevation=" + this.rightRefElevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightRefElevation = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightrefelevation=" + this.rightRefElevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right measured east, backed by a protected field and written to column _righteast.
    /// </summary>
    public override double RightEast
    {
        get
        {
            return this.rightEast;
        }
        set
        {
            // Direct writes to the protected field from a subclass bypass this guard and the
            // database.
            if (!Values.IsEqual(value, this.rightEast))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _righteast=" + this.rightEast.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightEast = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new right east.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _righteast=" + this.rightEast.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right measured north, written to column _rightnorth.
    /// </summary>
    public override double RightNorth
    {
        get
        {
            return this.rightNorth;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.rightNorth))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightnorth=" + this.rightNorth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightNorth = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new right north.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightnorth=" + this.rightNorth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Right measured elevation, written to column _rightelevation.
    /// </summary>
    public override double RightElevation
    {
        get
        {
            return this.rightElevation;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.rightElevation))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightelevation=" + this.rightElevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightElevation = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new right elevation.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightelevation=" + this.rightElevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right height delta, read from reader column 51 and written to column _rightdeltaheight. It
    /// sits before RightDeltaLateral here, though the reader order puts lateral first.
    /// </summary>
    public override double RightDeltaHeight
    {
        get
        {
            return this.rightDeltaHeight;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.rightDeltaHeight))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightdeltaheight=" + this.rightDeltaHeight.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightDeltaHeight = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightdeltaheight=" + this.rightDeltaHeight.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right lateral delta, read from reader column 50 and written to column _rightdeltalateral.
    /// </summary>
    public override double RightDeltaLateral
    {
        get
        {
            return this.rightDeltaLateral;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.rightDeltaLateral))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightdeltalateral=" + this.rightDeltaLateral.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightDeltaLateral = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightdeltalateral=" + this.rightDeltaLateral.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right designed short-chord horizontal versine, read from reader column 52 and written to
    /// column _rightdesignedHorVersineShortChord.
    /// </summary>
    public override double RightDesignedHorVersineShortChord
    {
        get
        {
            return this.rightDesignedHorVersineShortChord;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.rightDesignedHorVersineShortChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightdesignedHorVersineShortChord=" + this.rightDesignedHorVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightDesignedHorVersineShortChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightdesignedHorVersineShortChord=" + this.rightDesignedHorVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }

    }
    /// <summary>
    /// Right measured short-chord horizontal versine, read from reader column 53 and written to
    /// column _rightmeasuredHorVersineShortChord.
    /// </summary>
    public override double RightMeasuredHorVersineShortChord
    {
        get
        {
            return this.rightMeasuredHorVersineShortChord;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.rightMeasuredHorVersineShortChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightmeasuredHorVersineShortChord=" + this.rightMeasuredHorVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightMeasuredHorVersineShortChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightmeasuredHorVersineShortChord=" + this.rightMeasuredHorVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right designed long-chord horizontal versine, read from reader column 54 and written to
    /// column _rightdesignedHorVersineLongChord.
    /// </summary>
    public override double RightDesignedHorVersineLongChord
    {
        get
        {
            return this.rightDesignedHorVersineLongChord;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.rightDesignedHorVersineLongChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightdesignedHorVersineLongChord=" + this.rightDesignedHorVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightDesignedHorVersineLongChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightdesignedHorVersineLongChord=" + this.rightDesignedHorVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right measured long-chord horizontal versine, read from reader column 55 and written to
    /// column _rightmeasuredHorVersineLongChord.
    /// </summary>
    public override double RightMeasuredHorVersineLongChord
    {
        get
        {
            return this.rightMeasuredHorVersineLongChord;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.rightMeasuredHorVersineLongChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightmeasuredHorVersineLongChord=" + this.rightMeasuredHorVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightMeasuredHorVersineLongChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightmeasuredHorVersineLongChord=" + this.rightMeasuredHorVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right designed short-chord vertical versine, read from reader column 56. Like the left side,
    /// its column uses "Ver": _rightdesignedVerVersineShortChord.
    /// </summary>
    public override double RightDesignedVertVersineShortChord
    {
        get
        {
            return this.rightDesignedVertVersineShortChord;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.rightDesignedVertVersineShortChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightdesignedVerVersineShortChord=" + this.rightDesignedVertVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightDesignedVertVersineShortChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightdesignedVerVersineShortChord=" + this.rightDesignedVertVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right measured short-chord vertical versine, read from reader column 57 and written to
    /// column _rightmeasuredVerVersineShortChord.
    /// </summary>
    public override double RightMeasuredVertVersineShortChord
    {
        get
        {
            return this.rightMeasuredVertVersineShortChord;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.rightMeasuredVertVersineShortChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightmeasuredVerVersineShortChord=" + this.rightMeasuredVertVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightMeasuredVertVersineShortChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightmeasuredVerVersineShortChord=" + this.rightMeasuredVertVersineShortChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right designed long-chord vertical versine, read from reader column 58 and written to column
    /// _rightdesignedVerVersineLongChord.
    /// </summary>
    public override double RightDesignedVertVersineLongChord
    {
        get
        {
            return this.rightDesignedVertVersineLongChord;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.rightDesignedVertVersineLongChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightdesignedVerVersineLongChord=" + this.rightDesignedVertVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightDesignedVertVersineLongChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightdesignedVerVersineLongChord=" + this.rightDesignedVertVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right measured long-chord vertical versine, read from reader column 59 and written to column
    /// _rightmeasuredVerVersineLongChord. It is the last right-side value.
    /// </summary>
    public override double RightMeasuredVertVersineLongChord
    {
        get
        {
            return this.rightMeasuredVertVersineLongChord;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.rightMeasuredVertVersineLongChord))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightmeasuredVerVersineLongChord=" + this.rightMeasuredVertVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightMeasuredVertVersineLongChord = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightmeasuredVerVersineLongChord=" + this.rightMeasuredVertVersineLongChord.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Value from reader column 74. Both its undo entry and its write are assembled from the same
    /// three StringTable lookups around the table name, value and id.
    /// </summary>
    public override double Tqi
    {
        get
        {
            return this.tqi;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.tqi))
            {
                if (this.undoEnabled)
                {
                    // The old value is embedded between the lookup fragments.
                    this.undoStack.PushBack(StringTable.pao(37378) + this.tableName + StringTable.pao(37402) + this.tqi.ToString(this.context.NumberFormat) + StringTable.pao(37423) + this.id.ToString());
                }
                this.tqi = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The same fragments carry the new value.
                        dbCommand.CommandText = StringTable.pao(37378) + this.tableName + StringTable.pao(37402) + this.tqi.ToString(this.context.NumberFormat) + StringTable.pao(37423) + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Centre measured east, read from reader column 60 and written to column _centerMeasEast. It
    /// is separate from East, and changing one does not update the other.
    /// </summary>
    public override double CenterMeasEast
    {
        get
        {
            return this.centerMeasEast;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.centerMeasEast))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _centerMeasEast=" + this.centerMeasEast.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.centerMeasEast = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _centerMeasEast=" + this.centerMeasEast.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Centre measured north, read from reader column 61 and written to column _centerMeasNorth.
    /// </summary>
    public override double CenterMeasNorth
    {
        get
        {
            return this.centerMeasNorth;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.centerMeasNorth))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _centerMeasNorth=" + this.centerMeasNorth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.centerMeasNorth = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _centerMeasNorth=" + this.centerMeasNorth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Centre measured elevation, read from reader column 62 and written to column
    /// _centerMeasElevation.
    /// </summary>
    public override double CenterMeasElevation
    {
        get
        {
            return this.centerMeasElevation;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.centerMeasElevation))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _centerMeasElevation=" + this.centerMeasElevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.centerMeasElevation = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _centerMeasElevation=" + this.centerMeasElevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Centre reference east, read from reader column 63 and written to column _centerRefEast. It
    /// is separate from RefEast.
    /// </summary>
    public override double CenterRefEast
    {
        get
        {
            return this.centerRefEast;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.centerRefEast))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _centerRefEast=" + this.centerRefEast.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.centerRefEast = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _centerRefEast=" + this.centerRefEast.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Centre reference north, read from reader column 64 and written to column _centerRefNorth.
    /// </summary>
    public override double CenterRefNorth
    {
        get
        {
            return this.centerRefNorth;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.centerRefNorth))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _centerRefNorth=" + this.centerRefNorth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.centerRefNorth = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _centerRefNorth=" + this.centerRefNorth.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Centre reference elevation, read from reader column 65 and written to column
    /// _centerRefElevation.
    /// </summary>
    public override double CenterRefElevation
    {
        get
        {
            return this.centerRefElevation;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.centerRefElevation))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _centerRefElevation=" + this.centerRefElevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.centerRefElevation = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _centerRefElevation=" + this.centerRefElevation.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Left per-rail value, read from reader column 75 and written to column _leftRailInc.
    /// </summary>
    public override double LeftRailInc
    {
        get
        {
            return this.leftRailInc;
        }
        set
        {
            // Same equality guard.
            if (!Values.IsEqual(value, this.leftRailInc))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _leftRailInc=" + this.leftRailInc.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.leftRailInc = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _leftRailInc=" + this.leftRailInc.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Right per-rail value, read from reader column 76 and written to column _rightRailInc. It is
    /// the last double in both the reader and Assign orders.
    /// </summary>
    public override double RightRailInc
    {
        get
        {
            return this.rightRailInc;
        }
        set
        {
            // An unchanged value does nothing.
            if (!Values.IsEqual(value, this.rightRailInc))
            {
                if (this.undoEnabled)
                {
                    // Old value captured for undo.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _rightRailInc=" + this.rightRailInc.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString());
                }
                this.rightRailInc = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // Writes the new value.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _rightRailInc=" + this.rightRailInc.ToString(this.context.NumberFormat) + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Timestamp, stored as the long from TimestampConverter.ToLongDB in column _timestamp and read
    /// from reader column 77.
    /// </summary>
    public override DateTime Timestamp
    {
        get
        {
            return this.timestamp;
        }
        set
        {
            // DateTime.Equals compares ticks only, so two values with the same ticks but different
            // Kind count as unchanged and cause no write.
            bool unchanged = this.timestamp.Equals(value);
            if (!unchanged)
            {
                if (this.undoEnabled)
                {
                    // The old timestamp is converted to its stored long before the field changes,
                    // so undo restores the stored form.
                    this.undoStack.PushBack("UPDATE " + this.tableName + " SET _timestamp=" + TimestampConverter.ToLongDB(this.timestamp).ToString() + " WHERE _pointID=" + this.id.ToString());
                }
                this.timestamp = value;
                using (DbCommand dbCommand = this.context.DbManager.Open(true))
                {
                    try
                    {
                        // The new timestamp is converted the same way, so the undo text and the
                        // write use one encoding.
                        dbCommand.CommandText = "UPDATE " + this.tableName + " SET _timestamp=" + TimestampConverter.ToLongDB(this.timestamp).ToString() + " WHERE _pointID=" + this.id.ToString();
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                        {
                            ((IDisposable)dbCommand).Dispose();
                        }
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Sets intId in memory only, with no undo entry and no database write. The long constructor
    /// uses it for a value just read from the row.
    /// </summary>
    private void SetIntId(int a)
    {
        this.intId = a;
    }

    /// <summary>
    /// Always returns 0, so Assign writes 0 into _intid for every newly created record.
    /// </summary>
    private int CalculateIntId()
    {
        return 0;
    }
    /// <summary>
    /// Changes intId with the same pattern as the property setters: compare, push the old value,
    /// assign, write column _intid, close. For example, intId 0 with argument 5 pushes _intid=0,
    /// stores 5 and writes 5; an argument equal to intId does nothing.
    /// </summary>
    private void UpdateIntId(int a)
    {
        int app = a;
        int current = this.intId;
        // Plain integer comparison, so equal values return without any database work.
        if (app != current)
        {
            if (this.undoEnabled)
            {
                // Old intId captured for undo before it is replaced.
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET _intid=" + this.intId.ToString() + " WHERE _pointID=" + this.id.ToString());
            }
            this.intId = a;
            using (DbCommand dbCommand = this.context.DbManager.Open(true))
            {
                try
                {
                    // Writes the new intId for the current row.
                    dbCommand.CommandText = "UPDATE " + this.tableName + " SET _intid=" + this.intId.ToString() + " WHERE _pointID=" + this.id.ToString();
                    dbCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (dbCommand != null)
                    {
                        ((IDisposable)dbCommand).Dispose();
                    }
                }
            }
            // Closed only when the write completed without an exception.
            this.context.DbManager.Close();
        }
    }

    /// <summary>
    /// Tests bit b of a. Shift binds tighter than &amp;, so this is a &amp; (1 &lt;&lt; b).
    /// Example: a=6 (binary 110) and b=1 gives 6 &amp; 2 = 2, so true; with b=0 it gives 0, so
    /// false. C# masks an int shift count to its low five bits, so b=32 tests bit 0.
    /// </summary>
    private bool IsBitSet(int a, int b)
    {
        return (a & 1 << b) != 0;
    }

    /// <summary>
    /// Sets or clears bit j of a in place through ref. Example: a=6 with b true and j=0 gives 7;
    /// a=6 with b false and j=2 gives 2. The same five-bit masking of the shift count applies to j.
    /// </summary>
    private void SetBit(ref int a, bool b, int j)
    {
        if (b)
        {
            // ORs in the single-bit mask and returns early, so the clearing step is skipped.
            a |= 1 << j;
            return;
        }
        // ANDs with the inverted mask, which clears only bit j and keeps every other bit of a.
        a &= ~(1 << j);
    }
}
