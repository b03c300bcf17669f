/*
 * Keeps one row of the CTPPSlab table in step with an in-memory object. Each field has a backing
 * member, and each property setter writes its new value straight to the database with its own
 * UPDATE. A new record has Id 0 and gets a row only when Init passes its values to InsertRecord,
 * which then reads back the generated row id. Stored rows are rebuilt through FromReader and the
 * long constructor without touching the database. With undo enabled, each setter first pushes an
 * UPDATE that restores the previous value, so that push must stay ahead of the assignment.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Helper;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Undo.Ado;
using AlneLor.TalvoDor.Constants;

// Correction Track point
internal class SlabTrackPointRecord : SlabTrackRil2018Record, IIdentifiable
{
    /// <summary>
    /// Supplies the DbManager behind every read and write and the NumberFormat that turns doubles
    /// into SQL literals. Both constructors set it and nothing replaces it afterwards.
    /// </summary>
    readonly DatabaseContext _context;
    /// <summary>
    /// Decides whether setters push restoring statements. When it is false, UndoStack is never
    /// created and stays null, which is why every push sits behind this flag.
    /// </summary>
    protected bool UndoEnabled;
    /// <summary>
    /// Created only in the constructors and only when undo is enabled, one stack per record, built
    /// with the same DbManager the record writes through.
    /// </summary>
    protected DbUndoStack UndoStack;

    // private values
    int _id;

    // Correction info
    int _undoLevel;
    /// <summary>
    /// Both are kept in normalised form: null becomes an empty string, and other values pass
    /// through the DataChecker helpers in InsertRecord and the setters. The long constructor stores
    /// them exactly as given.
    /// </summary>
    string _pointName, _code;

    // Slab track point info
    SlabTrackPointType _pointType;
    /// <summary>
    /// Stored in CorrLength and CorrkmTrack respectively, read back from ordinals 5 and 6. The two
    /// are independent, and neither setter changes the other.
    /// </summary>
    double _chainage, _globalChainage;
    /// <summary>
    /// Stored as its integer value in CorrPStatus, just as _pointType is stored in CorrPType.
    /// </summary>
    SlabTrackPointStatus _pointStatus;
    /// <summary>
    /// A plain integer written to ClassOfCorr, read back from ordinal 8.
    /// </summary>
    int _correctionLevel;

    /// <summary>
    /// Written through named parameters to MastNo and SleepNo. Null input is kept as an empty
    /// string, with no further normalisation.
    /// </summary>
    string _mastNumber, _sleeperNumber;

    /// <summary>
    /// Measured positions: axis easting and northing plus the MeasRHA value, then easting, northing
    /// and elevation for each rail. Each has its own column in the MeasAxis, MeasRHA, MeasEleL and
    /// MeasEleR groups and its own setter, so moving one rail point means three separate UPDATEs.
    /// </summary>
    double _measEastingAxis, _measNorthingAxis, _measElevationGradient, _measEastingLeftRail, _measNorthingLeftRail,
        _measElevationLeftRail, _measEastingRightRail, _measNorthingRightRail, _measElevationRightRail;
    /// <summary>
    /// Side values stored as integers in HeightRef and PositionRef and restored with Enum.ToObject
    /// from ordinals 20 and 21.
    /// </summary>
    Side _heightRefSide, _positionRefSide;
    /// <summary>
    /// Written to DirOfTrack and read back from ordinal 22.
    /// </summary>
    double _trackAzimuth;

    /// <summary>
    /// Kept in DHRHA, DHEleL, DHAxis, DHEleR, RefCant, MeasCant, RefGauge and MeasGauge. The
    /// lateral rail deltas use the DHEleL and DHEleR columns, the same DH prefix as the height
    /// delta.
    /// </summary>
    double _deltaHeightGradient, _deltaLateralLeftRail, _deltaLateralAxis, _deltaLateralRightRail, _refCant, _measCant,
        _refGauge, _measGauge;
    /// <summary>
    /// Each proof point name is paired with the double declared after it. The six names are always
    /// bound as named parameters, while their numeric partners are inlined as formatted literals.
    /// </summary>
    string _proofPointNameVertShortWave; // CorrPName1
    /// <summary>
    /// Stored in Cor1; its long wave partner below uses Cor1L.
    /// </summary>
    double _diffDeltaHeightGradientShortWave;
    string _proofPointNameVertLongWave; // CorrPName2
    double _diffDeltaHeightGradientLongWave; // Cor1L
    string _proofPointNameHorShortWave; // CorrPName3
    /// <summary>
    /// Stored in Cor2; its long wave partner below uses Cor2L.
    /// </summary>
    double _diffDeltaLateralAxisShortWave;
    string _proofPointNameHorLongWave; // CorrPName4
    double _diffDeltaLateralAxisLongWave; // Cor2L
    string _proofPointNameTwist; // CorrPName5
    double _nominalTwist, _actualTwist; // Fars, Actsl
    string _proofPointNameGaugeChange; // CorrPName6
    /// <summary>
    /// Nomgl and Actgl hold the gauge change pair. The four corr values on this line and the next
    /// go to Ciergl, Cierav, Ciergr and Cierrv, in that order.
    /// </summary>
    double _nominalGaugeChange, _actualGaugeChange, _corrLateralLeftRail, _corrElevationLeftRail;
    /// <summary>
    /// Reference positions mirror the measured ones in RefAxisEas, RefAxisNor, RefRHA and the
    /// RefEleL and RefEleR column groups, and come last before Station in both the INSERT and the
    /// reader ordinals.
    /// </summary>
    double _corrLateralRightRail, _corrElevationRightRail, _refEastingAxis, _refNorthingAxis, _refElevationGradient;
    double _refEastingLeftRail, _refNorthingLeftRail, _refElevationLeftRail;
    double _refEastingRightRail, _refNorthingRightRail, _refElevationRightRail;
    string _stationName; // Station

    /// <summary>
    /// Every statement in the class is built by concatenating this name into its text, so it must
    /// match the table that FromReader rows come from. The long constructor assigns the same text
    /// again.
    /// </summary>
    readonly string _tableName = "CTPPSlab";

    /// <summary>
    /// Builds an empty record with Id 0 and no row. Until Init assigns a real id, each setter's
    /// UPDATE targets Id=0.
    /// </summary>
    public SlabTrackPointRecord(bool undoEnabled, DatabaseContext context)
    {
        _context = context;
        UndoEnabled = undoEnabled;
        if (undoEnabled) UndoStack = new DbUndoStack(_context.DbManager);
        // Only the id is reset. All other fields keep their language defaults (zero numbers,
        // zero-valued enums, null strings) until Init fills them, so string getters return null
        // before then.
        ResetValues();
    }

    /// <summary>
    /// Rebuilds a record from stored values, as FromReader does. Strings are taken as given,
    /// without the null-to-empty step or DataChecker normalisation that the setters and
    /// InsertRecord apply.
    /// </summary>
    public SlabTrackPointRecord(int id, int sourceId, string pointName, string code, SlabTrackPointType pointType,
        double chainage, double globalChainage, SlabTrackPointStatus pointStatus, int correctionLevel,
        string mastNumber, string sleeperNumber, double measEastingAxis, double measNorthingAxis,
        double measElevationGradient, double measEastingLeftRail, double measNorthingLeftRail,
        double measElevationLeftRail, double measEastingRightRail, double measNorthingRightRail,
        double measElevationRightRail, Side heightRefSide, Side positionRefSide, double trackAzimuth,
        double deltaHeightGradient, double deltaLateralLeftRail, double deltaLateralAxis,
        double deltaLateralRightRail, double refCant, double measCant, double refGauge, double measGauge,
        string proofPointNameVertShortWave, double diffDeltaHeightGradientShortWave,
        string proofPointNameVertLongWave, double diffDeltaHeightGradientLongWave,
        string proofPointNameHorShortWave, double diffDeltaLateralAxisShortWave, string proofPointNameHorLongWave,
        double diffDeltaLateralAxisLongWave, string proofPointNameTwist, double nominalTwist, double actualTwist,
        string proofPointNameGaugeChange, double nominalGaugeChange, double actualGaugeChange,
        double corrLateralLeftRail, double corrElevationLeftRail, double corrLateralRightRail,
        double corrElevationRightRail, double refEastingAxis, double refNorthingAxis, double refElevationGradient,
        double refEastingLeftRail, double refNorthingLeftRail, double refElevationLeftRail,
        double refEastingRightRail, double refNorthingRightRail, double refElevationRightRail, string stationName,
        int undoLevel, bool undoEnabled, DatabaseContext context)
    {
        _tableName = "CTPPSlab";
        _context = context;
        UndoEnabled = undoEnabled;
        if (undoEnabled) UndoStack = new DbUndoStack(_context.DbManager);
        _id = id;
        _pointName = pointName;
        _code = code;
        _pointType = pointType;
        _chainage = chainage;
        _globalChainage = globalChainage;
        _pointStatus = pointStatus;
        _correctionLevel = correctionLevel;
        _mastNumber = mastNumber;
        _sleeperNumber = sleeperNumber;
        _measEastingAxis = measEastingAxis;
        _measNorthingAxis = measNorthingAxis;
        _measElevationGradient = measElevationGradient;
        _measEastingLeftRail = measEastingLeftRail;
        _measNorthingLeftRail = measNorthingLeftRail;
        _measElevationLeftRail = measElevationLeftRail;
        _measEastingRightRail = measEastingRightRail;
        _measNorthingRightRail = measNorthingRightRail;
        _measElevationRightRail = measElevationRightRail;
        _heightRefSide = heightRefSide;
        _positionRefSide = positionRefSide;
        _trackAzimuth = trackAzimuth;
        _deltaHeightGradient = deltaHeightGradient;
        _deltaLateralLeftRail = deltaLateralLeftRail;
        _deltaLateralAxis = deltaLateralAxis;
        _deltaLateralRightRail = deltaLateralRightRail;
        _refCant = refCant;
        _measCant = measCant;
        _refGauge = refGauge;
        _measGauge = measGauge;
        _proofPointNameVertShortWave = proofPointNameVertShortWave;
        _diffDeltaHeightGradientShortWave = diffDeltaHeightGradientShortWave;
        _proofPointNameVertLongWave = proofPointNameVertLongWave;
        _diffDeltaHeightGradientLongWave = diffDeltaHeightGradientLongWave;
        _proofPointNameHorShortWave = proofPointNameHorShortWave;
        _diffDeltaLateralAxisShortWave = diffDeltaLateralAxisShortWave;
        _proofPointNameHorLongWave = proofPointNameHorLongWave;
        _diffDeltaLateralAxisLongWave = diffDeltaLateralAxisLongWave;
        _proofPointNameTwist = proofPointNameTwist;
        _nominalTwist = nominalTwist;
        _actualTwist = actualTwist;
        _proofPointNameGaugeChange = proofPointNameGaugeChange;
        _nominalGaugeChange = nominalGaugeChange;
        _actualGaugeChange = actualGaugeChange;
        _corrLateralLeftRail = corrLateralLeftRail;
        _corrElevationLeftRail = corrElevationLeftRail;
        _corrLateralRightRail = corrLateralRightRail;
        _corrElevationRightRail = corrElevationRightRail;
        _refEastingAxis = refEastingAxis;
        _refNorthingAxis = refNorthingAxis;
        _refElevationGradient = refElevationGradient;
        _refEastingLeftRail = refEastingLeftRail;
        _refNorthingLeftRail = refNorthingLeftRail;
        _refElevationLeftRail = refElevationLeftRail;
        _refEastingRightRail = refEastingRightRail;
        _refNorthingRightRail = refNorthingRightRail;
        _refElevationRightRail = refElevationRightRail;
        _stationName = stationName;
        // The stored undo level is assigned directly, like every other field, so loading writes
        // nothing back to the row and pushes nothing onto the stack.
        _undoLevel = undoLevel;
    }

    /// <summary>
    /// Clears the id so that a fresh record is tied to no row until InsertRecord sets one.
    /// </summary>
    void ResetValues()
    {
        // private values
        _id = 0;
    }

    /// <summary>
    /// Column Station, ordinal 58. This setter shows the pattern every setter below follows:
    /// compare, push the old value when undo is on, assign, then open a command, write and close.
    /// </summary>
    public override string StationName
    {
        get => _stationName;
        set
        {
            // Strings are compared with == before normalising. A null input therefore never equals
            // a stored empty string, and still goes on to push an entry and write an empty string.
            if (value == _stationName) return;
            // The restoring statement carries the old value as a named parameter and is pushed
            // before the field changes. Placing it after the assignment would capture the new
            // value, and undoing it would change nothing.
            if (UndoEnabled)
                UndoStack.PushBack(
                    "UPDATE " + _tableName + " SET Station=:Station WHERE Id=" + _id,
                    new SQLiteParameter(":Station", _stationName));

            // Null is stored as an empty string both in memory and in the column.
            _stationName = value ?? "";

            // Each setter opens its own command. Changing several properties therefore means
            // several separate UPDATEs, each with its own undo entry.
            using (var dbCommand = _context.DbManager.Open(true))
            {
                // The id is concatenated into the text, while the value travels in the :Station
                // parameter, so quotes in a station name need no escaping.
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Station=:Station WHERE Id=" + _id;
                dbCommand.Parameters.Add(new SQLiteParameter(":Station", _stationName));
                dbCommand.ExecuteNonQuery();
            }
            // If ExecuteNonQuery throws, the field already holds the new value and the undo entry
            // is already on the stack, because both steps happen before the write.
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column CorrPName, ordinal 2. This is the only name field normalised by CreateValidPointName.
    /// </summary>
    public override string PointName
    {
        get => _pointName;
        set
        {
            if (value == _pointName) return;
            // The undo entry holds the previous name, which was already normalised when it was
            // stored.
            if (UndoEnabled)
                UndoStack.PushBack(
                    "UPDATE " + _tableName + " SET CorrPName=:CorrPName WHERE Id=" + _id,
                    new SQLiteParameter(":CorrPName", _pointName));

            // A non-null name passes through DataChecker.CreateValidPointName, so the getter can
            // return text that differs from what was set. If normalisation changed the text,
            // setting the same raw input again no longer matches the stored value, and it is
            // pushed and written again.
            _pointName = value == null ? "" : DataChecker.CreateValidPointName(value);

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET CorrPName=:CorrPName WHERE Id=" + _id;
                dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName", _pointName));
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column CorrPCode, ordinal 3, bound as a named parameter like the other strings.
    /// </summary>
    public override string Code
    {
        get => _code;
        set
        {
            if (value == _code) return;
            if (UndoEnabled)
                UndoStack.PushBack(
                    "UPDATE " + _tableName + " SET CorrPCode=:CorrPCode WHERE Id=" + _id,
                    new SQLiteParameter(":CorrPCode", _code));

            // Codes pass through DataChecker.CreateValidCode, the same way names pass through
            // CreateValidPointName; null becomes empty.
            _code = value == null ? "" : DataChecker.CreateValidCode(value);

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET CorrPCode=:CorrPCode WHERE Id=" + _id;
                dbCommand.Parameters.Add(new SQLiteParameter(":CorrPCode", _code));
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column CorrPType, ordinal 4.
    /// </summary>
    public override SlabTrackPointType PointType
    {
        get => _pointType;
        set
        {
            // Enums compare with ==, so only a change to a different member is written.
            if (value == _pointType) return;
            // Enum values are written as integer literals through Convert.ToInt32, not as
            // parameters. The restoring statement bakes in the old integer, so it needs no
            // parameter.
            if (UndoEnabled)
                UndoStack.PushBack(
                    "UPDATE " + _tableName + " SET CorrPType=" + System.Convert.ToInt32(_pointType) + " WHERE Id=" + _id);

            _pointType = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                // CorrPType receives the enum's integer value, which FromReader turns back into a
                // SlabTrackPointType with Enum.ToObject.
                dbCommand.CommandText = "UPDATE " + _tableName + " SET CorrPType=" + System.Convert.ToInt32(_pointType) +
                                        " WHERE Id=" + _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column CorrLength, ordinal 5. Example with undo on: changing 10 to 12.5 pushes an UPDATE
    /// setting CorrLength to 10 for this Id, stores 12.5, then writes CorrLength = 12.5, both
    /// numbers formatted with NumberFormat.
    /// </summary>
    public override double Chainage
    {
        get => _chainage;
        set
        {
            // Doubles are compared through the IsEqual extension instead of ==. Whenever it
            // reports equal, nothing is pushed or written.
            if (value.IsEqual(_chainage)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET CorrLength = " + _chainage.ToString(_context.NumberFormat) + " WHERE Id=" +
                                   _id);

            _chainage = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                // Passing the context's NumberFormat keeps the literal from depending on the
                // thread's current culture. A decimal comma would otherwise be spliced straight
                // into the SQL text.
                dbCommand.CommandText = "UPDATE " + _tableName + " SET CorrLength = " + _chainage.ToString(_context.NumberFormat) +
                                        " WHERE Id=" + _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column CorrkmTrack, ordinal 6. It follows the same pattern as Chainage, and the two values
    /// are never derived from each other here.
    /// </summary>
    public override double GlobalChainage
    {
        get => _globalChainage;
        set
        {
            if (value.IsEqual(_globalChainage)) return;
            if (UndoEnabled)
                UndoStack.PushBack(
                    "UPDATE " + _tableName + " SET CorrkmTrack = " + _globalChainage.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _globalChainage = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET CorrkmTrack = " + _globalChainage.ToString(_context.NumberFormat) +
                                        " WHERE Id=" + _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column CorrPStatus, ordinal 7, stored as the enum's integer value.
    /// </summary>
    public override SlabTrackPointStatus PointStatus
    {
        get => _pointStatus;
        set
        {
            if (value == _pointStatus) return;
            if (UndoEnabled)
                UndoStack.PushBack(
                    "UPDATE " + _tableName + " SET CorrPStatus=" + System.Convert.ToInt32(_pointStatus) + " WHERE Id=" + _id);

            _pointStatus = value;
            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET CorrPStatus=" + System.Convert.ToInt32(_pointStatus) +
                                        " WHERE Id=" + _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column ClassOfCorr, ordinal 8.
    /// </summary>
    public override int CorrectionLevel
    {
        get => _correctionLevel;
        set
        {
            if (value == _correctionLevel) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET ClassOfCorr=" + _correctionLevel + " WHERE Id=" + _id);

            _correctionLevel = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET ClassOfCorr=" + _correctionLevel + " WHERE Id=" + _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column MastNo, ordinal 9. Null becomes empty and nothing else is changed.
    /// </summary>
    public override string MastNumber
    {
        get => _mastNumber;
        set
        {
            if (value == _mastNumber) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET MastNo=:MastNo WHERE Id=" + _id,
                    new SQLiteParameter(":MastNo", _mastNumber));

            _mastNumber = value ?? "";

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET MastNo=:MastNo WHERE Id=" + _id;
                dbCommand.Parameters.Add(new SQLiteParameter(":MastNo", _mastNumber));
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column SleepNo, ordinal 10, handled the same way as MastNumber.
    /// </summary>
    public override string SleeperNumber
    {
        get => _sleeperNumber;
        set
        {
            if (value == _sleeperNumber) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET SleepNo=:SleepNo WHERE Id=" + _id,
                    new SQLiteParameter(":SleepNo", _sleeperNumber));

            _sleeperNumber = value ?? "";

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET SleepNo=:SleepNo WHERE Id=" + _id;
                dbCommand.Parameters.Add(new SQLiteParameter(":SleepNo", _sleeperNumber));
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column MeasAxisEas, ordinal 11. The measured coordinate setters below share this shape, and
    /// each touches only its own column.
    /// </summary>
    public override double MeasEastingAxis
    {
        get => _measEastingAxis;
        set
        {
            if (value.IsEqual(_measEastingAxis)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET MeasAxisEas=" + _measEastingAxis.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _measEastingAxis = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET MeasAxisEas=" + _measEastingAxis.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column MeasAxisNor, ordinal 12, immediately after MeasAxisEas in the INSERT.
    /// </summary>
    public override double MeasNorthingAxis
    {
        get => _measNorthingAxis;
        set
        {
            if (value.IsEqual(_measNorthingAxis)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET MeasAxisNor=" + _measNorthingAxis.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _measNorthingAxis = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET MeasAxisNor=" + _measNorthingAxis.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column MeasRHA, ordinal 13, the last of the three axis values.
    /// </summary>
    public override double MeasElevationGradient
    {
        get => _measElevationGradient;
        set
        {
            if (value.IsEqual(_measElevationGradient)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET MeasRHA=" + _measElevationGradient.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _measElevationGradient = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET MeasRHA=" + _measElevationGradient.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column MeasEleL_Eas, ordinal 14. The left rail's elevation lives separately in MeasEleL.
    /// </summary>
    public override double MeasEastingLeftRail
    {
        get => _measEastingLeftRail;
        set
        {
            if (value.IsEqual(_measEastingLeftRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET MeasEleL_Eas=" + _measEastingLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                   _id);

            _measEastingLeftRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET MeasEleL_Eas=" + _measEastingLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column MeasEleL_Nor, ordinal 15.
    /// </summary>
    public override double MeasNorthingLeftRail
    {
        get => _measNorthingLeftRail;
        set
        {
            if (value.IsEqual(_measNorthingLeftRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET MeasEleL_Nor=" + _measNorthingLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                   _id);

            _measNorthingLeftRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET MeasEleL_Nor=" + _measNorthingLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column MeasEleL, ordinal 16, which closes the left rail group.
    /// </summary>
    public override double MeasElevationLeftRail
    {
        get => _measElevationLeftRail;
        set
        {
            if (value.IsEqual(_measElevationLeftRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET MeasEleL=" + _measElevationLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _measElevationLeftRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET MeasEleL=" + _measElevationLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column MeasEleR_Eas, ordinal 17, which starts the right rail group.
    /// </summary>
    public override double MeasEastingRightRail
    {
        get => _measEastingRightRail;
        set
        {
            if (value.IsEqual(_measEastingRightRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET MeasEleR_Eas=" + _measEastingRightRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                   _id);

            _measEastingRightRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET MeasEleR_Eas=" + _measEastingRightRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column MeasEleR_Nor, ordinal 18.
    /// </summary>
    public override double MeasNorthingRightRail
    {
        get => _measNorthingRightRail;
        set
        {
            if (value.IsEqual(_measNorthingRightRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET MeasEleR_Nor=" + _measNorthingRightRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                   _id);

            _measNorthingRightRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET MeasEleR_Nor=" + _measNorthingRightRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column MeasEleR, ordinal 19, the last measured coordinate before the two Side columns.
    /// </summary>
    public override double MeasElevationRightRail
    {
        get => _measElevationRightRail;
        set
        {
            if (value.IsEqual(_measElevationRightRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET MeasEleR=" + _measElevationRightRail.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _measElevationRightRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET MeasEleR=" + _measElevationRightRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column RefAxisEas, ordinal 49. The reference setters sit between the measured setters and
    /// HeightRefSide here, but come near the end in the INSERT column list.
    /// </summary>
    public override double RefEastingAxis
    {
        get => _refEastingAxis;
        set
        {
            if (value.IsEqual(_refEastingAxis)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET RefAxisEas=" + _refEastingAxis.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _refEastingAxis = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET RefAxisEas=" + _refEastingAxis.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column RefAxisNor, ordinal 50.
    /// </summary>
    public override double RefNorthingAxis
    {
        get => _refNorthingAxis;
        set
        {
            if (value.IsEqual(_refNorthingAxis)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET RefAxisNor=" + _refNorthingAxis.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _refNorthingAxis = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET RefAxisNor=" + _refNorthingAxis.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column RefRHA, ordinal 51, the reference counterpart of MeasRHA.
    /// </summary>
    public override double RefElevationGradient
    {
        get => _refElevationGradient;
        set
        {
            if (value.IsEqual(_refElevationGradient)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET RefRHA=" + _refElevationGradient.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _refElevationGradient = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET RefRHA=" + _refElevationGradient.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column RefEleL_Eas, ordinal 52.
    /// </summary>
    public override double RefEastingLeftRail
    {
        get => _refEastingLeftRail;
        set
        {
            if (value.IsEqual(_refEastingLeftRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET RefEleL_Eas=" + _refEastingLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                   _id);

            _refEastingLeftRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET RefEleL_Eas=" + _refEastingLeftRail.ToString(_context.NumberFormat) +
                                        " WHERE Id=" + _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column RefEleL_Nor, ordinal 53.
    /// </summary>
    public override double RefNorthingLeftRail
    {
        get => _refNorthingLeftRail;
        set
        {
            if (value.IsEqual(_refNorthingLeftRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET RefEleL_Nor=" + _refNorthingLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                   _id);

            _refNorthingLeftRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET RefEleL_Nor=" + _refNorthingLeftRail.ToString(_context.NumberFormat) +
                                        " WHERE Id=" + _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column RefEleL, ordinal 54.
    /// </summary>
    public override double RefElevationLeftRail
    {
        get => _refElevationLeftRail;
        set
        {
            if (value.IsEqual(_refElevationLeftRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET RefEleL=" + _refElevationLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _refElevationLeftRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET RefEleL=" + _refElevationLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column RefEleR_Eas, ordinal 55.
    /// </summary>
    public override double RefEastingRightRail
    {
        get => _refEastingRightRail;
        set
        {
            if (value.IsEqual(_refEastingRightRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET RefEleR_Eas=" + _refEastingRightRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                   _id);

            _refEastingRightRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET RefEleR_Eas=" + _refEastingRightRail.ToString(_context.NumberFormat) +
                                        " WHERE Id=" + _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column RefEleR_Nor, ordinal 56.
    /// </summary>
    public override double RefNorthingRightRail
    {
        get => _refNorthingRightRail;
        set
        {
            if (value.IsEqual(_refNorthingRightRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET RefEleR_Nor=" + _refNorthingRightRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                   _id);

            _refNorthingRightRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET RefEleR_Nor=" + _refNorthingRightRail.ToString(_context.NumberFormat) +
                                        " WHERE Id=" + _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column RefEleR, ordinal 57, the last numeric column before Station.
    /// </summary>
    public override double RefElevationRightRail
    {
        get => _refElevationRightRail;
        set
        {
            if (value.IsEqual(_refElevationRightRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET RefEleR=" + _refElevationRightRail.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _refElevationRightRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET RefEleR=" + _refElevationRightRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column HeightRef, ordinal 20, stored as the Side's integer value. Enum.ToObject in
    /// FromReader accepts even integers that match no named Side.
    /// </summary>
    public override Side HeightRefSide
    {
        get => _heightRefSide;
        set
        {
            if (value == _heightRefSide) return;
            if (UndoEnabled)
                UndoStack.PushBack(
                    "UPDATE " + _tableName + " SET HeightRef=" + System.Convert.ToInt32(_heightRefSide) + " WHERE Id=" + _id);

            _heightRefSide = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET HeightRef=" + System.Convert.ToInt32(_heightRefSide) +
                                        " WHERE Id=" + _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column PositionRef, ordinal 21, handled exactly like HeightRefSide.
    /// </summary>
    public override Side PositionRefSide
    {
        get => _positionRefSide;
        set
        {
            if (value == _positionRefSide) return;
            if (UndoEnabled)
                UndoStack.PushBack(
                    "UPDATE " + _tableName + " SET PositionRef=" + System.Convert.ToInt32(_positionRefSide) + " WHERE Id=" +
                    _id);

            _positionRefSide = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET PositionRef=" + System.Convert.ToInt32(_positionRefSide) +
                                        " WHERE Id=" + _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column DirOfTrack, ordinal 22.
    /// </summary>
    public override double TrackAzimuth
    {
        get => _trackAzimuth;
        set
        {
            if (value.IsEqual(_trackAzimuth)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET DirOfTrack=" + _trackAzimuth.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _trackAzimuth = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET DirOfTrack=" + _trackAzimuth.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column DHRHA, ordinal 23.
    /// </summary>
    public override double DeltaHeightGradient
    {
        get => _deltaHeightGradient;
        set
        {
            if (value.IsEqual(_deltaHeightGradient)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET DHRHA=" + _deltaHeightGradient.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _deltaHeightGradient = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET DHRHA=" + _deltaHeightGradient.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column DHEleL, ordinal 24. The lateral deltas use the DH prefix like the height delta above.
    /// </summary>
    public override double DeltaLateralLeftRail
    {
        get => _deltaLateralLeftRail;
        set
        {
            if (value.IsEqual(_deltaLateralLeftRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET DHEleL=" + _deltaLateralLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _deltaLateralLeftRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET DHEleL=" + _deltaLateralLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column DHAxis, ordinal 25, which sits between the left and right rail deltas in both the
    /// INSERT and the reader.
    /// </summary>
    public override double DeltaLateralAxis
    {
        get => _deltaLateralAxis;
        set
        {
            if (value.IsEqual(_deltaLateralAxis)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET DHAxis=" + _deltaLateralAxis.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _deltaLateralAxis = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET DHAxis=" + _deltaLateralAxis.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column DHEleR, ordinal 26.
    /// </summary>
    public override double DeltaLateralRightRail
    {
        get => _deltaLateralRightRail;
        set
        {
            if (value.IsEqual(_deltaLateralRightRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET DHEleR=" + _deltaLateralRightRail.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _deltaLateralRightRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET DHEleR=" + _deltaLateralRightRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }


    /// <summary>
    /// Column RefCant, ordinal 27, which comes before MeasCant in the INSERT and the reader.
    /// </summary>
    public override double RefCant
    {
        get => _refCant;
        set
        {
            if (value.IsEqual(_refCant)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET RefCant=" + _refCant.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _refCant = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET RefCant=" + _refCant.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column MeasCant, ordinal 28.
    /// </summary>
    public override double MeasCant
    {
        get => _measCant;
        set
        {
            if (value.IsEqual(_measCant)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET MeasCant=" + _measCant.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _measCant = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET MeasCant=" + _measCant.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }


    /// <summary>
    /// Column MeasGauge, ordinal 30. The setters run MeasGauge before RefGauge, but the INSERT and
    /// FromReader put RefGauge at ordinal 29 first.
    /// </summary>
    public override double MeasGauge
    {
        get => _measGauge;
        set
        {
            if (value.IsEqual(_measGauge)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET MeasGauge=" + _measGauge.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _measGauge = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET MeasGauge=" + _measGauge.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column RefGauge, ordinal 29.
    /// </summary>
    public override double RefGauge
    {
        get => _refGauge;
        set
        {
            if (value.IsEqual(_refGauge)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET RefGauge=" + _refGauge.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _refGauge = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET RefGauge=" + _refGauge.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column CorrPName1, ordinal 31. Proof point names get only the null-to-empty step, with no
    /// DataChecker normalisation.
    /// </summary>
    public override string ProofPointNameVertShortWave
    {
        get => _proofPointNameVertShortWave;
        set
        {
            if (value == _proofPointNameVertShortWave) return;
            // Like every string setter, this pushes the old name as a parameter so the restoring
            // statement needs no quoting.
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET CorrPName1=:CorrPName1 WHERE Id=" + _id,
                    new SQLiteParameter(":CorrPName1", _proofPointNameVertShortWave));

            _proofPointNameVertShortWave = value ?? "";

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET CorrPName1=:CorrPName1 WHERE Id=" + _id;
                dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName1", _proofPointNameVertShortWave));
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column Cor1, ordinal 32, paired with the name at ordinal 31.
    /// </summary>
    public override double DiffDeltaHeightGradientShortWave
    {
        get => _diffDeltaHeightGradientShortWave;
        set
        {
            if (value.IsEqual(_diffDeltaHeightGradientShortWave)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET Cor1=" + _diffDeltaHeightGradientShortWave.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _diffDeltaHeightGradientShortWave = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Cor1=" + _diffDeltaHeightGradientShortWave.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column CorrPName2, ordinal 33.
    /// </summary>
    public override string ProofPointNameVertLongWave
    {
        get => _proofPointNameVertLongWave;
        set
        {
            if (value == _proofPointNameVertLongWave) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET CorrPName2=:CorrPName2 WHERE Id=" + _id,
                    new SQLiteParameter(":CorrPName2", _proofPointNameVertLongWave));

            _proofPointNameVertLongWave = value ?? "";

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET CorrPName2=:CorrPName2 WHERE Id=" + _id;
                dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName2", _proofPointNameVertLongWave));
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column Cor1L, ordinal 34.
    /// </summary>
    public override double DiffDeltaHeightGradientLongWave
    {
        get => _diffDeltaHeightGradientLongWave;
        set
        {
            if (value.IsEqual(_diffDeltaHeightGradientLongWave)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET Cor1L=" + _diffDeltaHeightGradientLongWave.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _diffDeltaHeightGradientLongWave = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Cor1L=" + _diffDeltaHeightGradientLongWave.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column CorrPName3, ordinal 35.
    /// </summary>
    public override string ProofPointNameHorShortWave
    {
        get => _proofPointNameHorShortWave;
        set
        {
            if (value == _proofPointNameHorShortWave) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET CorrPName3=:CorrPName3 WHERE Id=" + _id,
                    new SQLiteParameter(":CorrPName3", _proofPointNameHorShortWave));

            _proofPointNameHorShortWave = value ?? "";

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET CorrPName3=:CorrPName3 WHERE Id=" + _id;
                dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName3", _proofPointNameHorShortWave));
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column Cor2, ordinal 36.
    /// </summary>
    public override double DiffDeltaLateralAxisShortWave
    {
        get => _diffDeltaLateralAxisShortWave;
        set
        {
            if (value.IsEqual(_diffDeltaLateralAxisShortWave)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET Cor2=" + _diffDeltaLateralAxisShortWave.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _diffDeltaLateralAxisShortWave = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Cor2=" + _diffDeltaLateralAxisShortWave.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column CorrPName4, ordinal 37.
    /// </summary>
    public override string ProofPointNameHorLongWave
    {
        get => _proofPointNameHorLongWave;
        set
        {
            if (value == _proofPointNameHorLongWave) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET CorrPName4=:CorrPName4 WHERE Id=" + _id,
                    new SQLiteParameter(":CorrPName4", _proofPointNameHorLongWave));

            _proofPointNameHorLongWave = value ?? "";

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET CorrPName4=:CorrPName4 WHERE Id=" + _id;
                dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName4", _proofPointNameHorLongWave));
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column Cor2L, ordinal 38.
    /// </summary>
    public override double DiffDeltaLateralAxisLongWave
    {
        get => _diffDeltaLateralAxisLongWave;
        set
        {
            if (value.IsEqual(_diffDeltaLateralAxisLongWave)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET Cor2L=" + _diffDeltaLateralAxisLongWave.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _diffDeltaLateralAxisLongWave = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Cor2L=" + _diffDeltaLateralAxisLongWave.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column CorrPName5, ordinal 39, followed by its two values rather than one.
    /// </summary>
    public override string ProofPointNameTwist
    {
        get => _proofPointNameTwist;
        set
        {
            if (value == _proofPointNameTwist) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET CorrPName5=:CorrPName5 WHERE Id=" + _id,
                    new SQLiteParameter(":CorrPName5", _proofPointNameTwist));

            _proofPointNameTwist = value ?? "";

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET CorrPName5=:CorrPName5 WHERE Id=" + _id;
                dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName5", _proofPointNameTwist));
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column Fars, ordinal 40.
    /// </summary>
    public override double NominalTwist
    {
        get => _nominalTwist;
        set
        {
            if (value.IsEqual(_nominalTwist)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET Fars=" + _nominalTwist.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _nominalTwist = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Fars=" + _nominalTwist.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column Actsl, ordinal 41.
    /// </summary>
    public override double ActualTwist
    {
        get => _actualTwist;
        set
        {
            if (value.IsEqual(_actualTwist)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET Actsl=" + _actualTwist.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _actualTwist = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Actsl=" + _actualTwist.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column CorrPName6, ordinal 42, the last bound name before Station.
    /// </summary>
    public override string ProofPointNameGaugeChange
    {
        get => _proofPointNameGaugeChange;
        set
        {
            if (value == _proofPointNameGaugeChange) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET CorrPName6=:CorrPName6 WHERE Id=" + _id,
                    new SQLiteParameter(":CorrPName6", _proofPointNameGaugeChange));

            _proofPointNameGaugeChange = value ?? "";

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET CorrPName6=:CorrPName6 WHERE Id=" + _id;
                dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName6", _proofPointNameGaugeChange));
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column Nomgl, ordinal 43.
    /// </summary>
    public override double NominalGaugeChange
    {
        get => _nominalGaugeChange;
        set
        {
            if (value.IsEqual(_nominalGaugeChange)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET Nomgl=" + _nominalGaugeChange.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _nominalGaugeChange = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Nomgl=" + _nominalGaugeChange.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }


    /// <summary>
    /// Column Actgl, ordinal 44.
    /// </summary>
    public override double ActualGaugeChange
    {
        get => _actualGaugeChange;
        set
        {
            if (value.IsEqual(_actualGaugeChange)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET Actgl=" + _actualGaugeChange.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _actualGaugeChange = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Actgl=" + _actualGaugeChange.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column Ciergl, ordinal 45.
    /// </summary>
    public override double CorrLateralLeftRail
    {
        get => _corrLateralLeftRail;
        set
        {
            if (value.IsEqual(_corrLateralLeftRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET Ciergl=" + _corrLateralLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _corrLateralLeftRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Ciergl=" + _corrLateralLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column Cierav, ordinal 46.
    /// </summary>
    public override double CorrElevationLeftRail
    {
        get => _corrElevationLeftRail;
        set
        {
            if (value.IsEqual(_corrElevationLeftRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET Cierav=" + _corrElevationLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _corrElevationLeftRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Cierav=" + _corrElevationLeftRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column Ciergr, ordinal 47.
    /// </summary>
    public override double CorrLateralRightRail
    {
        get => _corrLateralRightRail;
        set
        {
            if (value.IsEqual(_corrLateralRightRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET Ciergr=" + _corrLateralRightRail.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _corrLateralRightRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Ciergr=" + _corrLateralRightRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Column Cierrv, ordinal 48.
    /// </summary>
    public override double CorrElevationRightRail
    {
        get => _corrElevationRightRail;
        set
        {
            if (value.IsEqual(_corrElevationRightRail)) return;
            if (UndoEnabled)
                UndoStack.PushBack("UPDATE " + _tableName + " SET Cierrv=" + _corrElevationRightRail.ToString(_context.NumberFormat) + " WHERE Id=" + _id);

            _corrElevationRightRail = value;

            using (var dbCommand = _context.DbManager.Open(true))
            {
                dbCommand.CommandText = "UPDATE " + _tableName + " SET Cierrv=" + _corrElevationRightRail.ToString(_context.NumberFormat) + " WHERE Id=" +
                                        _id;
                dbCommand.ExecuteNonQuery();
            }
            _context.DbManager.Close();
        }
    }

    /// <summary>
    /// Fills every field from the arguments, writes them as one new row, then stores the row id
    /// SQLite assigned. Strings are normalised exactly as the setters do it, and the insert itself
    /// pushes no undo entry.
    /// </summary>
    void InsertRecord(SlabTrackRil2018 owner, string pointName, string code, SlabTrackPointType pointType,
        double chainage, double globalChainage, SlabTrackPointStatus pointStatus, int correctionLevel,
        string mastNumber, string sleeperNumber, double measEastingAxis, double measNorthingAxis,
        double measElevationGradient, double measEastingLeftRail, double measNorthingLeftRail,
        double measElevationLeftRail, double measEastingRightRail, double measNorthingRightRail,
        double measElevationRightRail, Side heightRefSide, Side positionRefSide, double trackAzimuth,
        double deltaHeightGradient, double deltaLateralLeftRail, double deltaLateralAxis,
        double deltaLateralRightRail, double refCant, double measCant, double refGauge, double measGauge,
        string proofPointNameVertShortWave, double diffDeltaHeightGradientShortWave,
        string proofPointNameVertLongWave, double diffDeltaHeightGradientLongWave,
        string proofPointNameHorShortWave, double diffDeltaLateralAxisShortWave, string proofPointNameHorLongWave,
        double diffDeltaLateralAxisLongWave, string proofPointNameTwist, double nominalTwist, double actualTwist,
        string proofPointNameGaugeChange, double nominalGaugeChange, double actualGaugeChange,
        double corrLateralLeftRail, double corrElevationLeftRail, double corrLateralRightRail,
        double corrElevationRightRail, double refEastingAxis, double refNorthingAxis, double refElevationGradient,
        double refEastingLeftRail, double refNorthingLeftRail, double refElevationLeftRail,
        double refEastingRightRail, double refNorthingRightRail, double refElevationRightRail, string stationName)
    {
        // A null owner, or one that does not implement IIdentifiable, leaves Src at 0. Otherwise
        // Src holds the owner's Id.
        IIdentifiable identifiableOwner = owner as IIdentifiable;
        var ownerId = 0;
        if (identifiableOwner != null)
            ownerId = identifiableOwner.Id;
        // Name and code run through DataChecker here too, so a freshly inserted row holds the same
        // forms the setters would write.
        _pointName = pointName == null ? "" : DataChecker.CreateValidPointName(pointName);
        _code = code == null ? "" : DataChecker.CreateValidCode(code);
        _pointType = pointType;
        _chainage = chainage;
        _globalChainage = globalChainage;
        _pointStatus = pointStatus;
        _correctionLevel = correctionLevel;
        // The remaining strings only go through the null-to-empty step.
        _mastNumber = mastNumber == null ? "" : mastNumber;
        _sleeperNumber = sleeperNumber == null ? "" : sleeperNumber;
        _measEastingAxis = measEastingAxis;
        _measNorthingAxis = measNorthingAxis;
        _measElevationGradient = measElevationGradient;
        _measEastingLeftRail = measEastingLeftRail;
        _measNorthingLeftRail = measNorthingLeftRail;
        _measElevationLeftRail = measElevationLeftRail;
        _measEastingRightRail = measEastingRightRail;
        _measNorthingRightRail = measNorthingRightRail;
        _measElevationRightRail = measElevationRightRail;
        _heightRefSide = heightRefSide;
        _positionRefSide = positionRefSide;
        _trackAzimuth = trackAzimuth;
        _deltaHeightGradient = deltaHeightGradient;
        _deltaLateralLeftRail = deltaLateralLeftRail;
        _deltaLateralAxis = deltaLateralAxis;
        _deltaLateralRightRail = deltaLateralRightRail;
        _refCant = refCant;
        _measCant = measCant;
        _refGauge = refGauge;
        _measGauge = measGauge;
        _proofPointNameVertShortWave = proofPointNameVertShortWave == null ? "" : proofPointNameVertShortWave;
        _diffDeltaHeightGradientShortWave = diffDeltaHeightGradientShortWave;
        _proofPointNameVertLongWave = proofPointNameVertLongWave == null ? "" : proofPointNameVertLongWave;
        _diffDeltaHeightGradientLongWave = diffDeltaHeightGradientLongWave;
        _proofPointNameHorShortWave = proofPointNameHorShortWave == null ? "" : proofPointNameHorShortWave;
        _diffDeltaLateralAxisShortWave = diffDeltaLateralAxisShortWave;
        _proofPointNameHorLongWave = proofPointNameHorLongWave == null ? "" : proofPointNameHorLongWave;
        _diffDeltaLateralAxisLongWave = diffDeltaLateralAxisLongWave;
        _proofPointNameTwist = proofPointNameTwist == null ? "" : proofPointNameTwist;
        _nominalTwist = nominalTwist;
        _actualTwist = actualTwist;
        _proofPointNameGaugeChange = proofPointNameGaugeChange == null ? "" : proofPointNameGaugeChange;
        _nominalGaugeChange = nominalGaugeChange;
        _actualGaugeChange = actualGaugeChange;
        _corrLateralLeftRail = corrLateralLeftRail;
        _corrElevationLeftRail = corrElevationLeftRail;
        _corrLateralRightRail = corrLateralRightRail;
        _corrElevationRightRail = corrElevationRightRail;
        _refEastingAxis = refEastingAxis;
        _refNorthingAxis = refNorthingAxis;
        _refElevationGradient = refElevationGradient;
        _refEastingLeftRail = refEastingLeftRail;
        _refNorthingLeftRail = refNorthingLeftRail;
        _refElevationLeftRail = refElevationLeftRail;
        _refEastingRightRail = refEastingRightRail;
        _refNorthingRightRail = refNorthingRightRail;
        _refElevationRightRail = refElevationRightRail;
        _stationName = stationName == null ? "" : stationName;
        // This is always 0 here. It goes into the Undo column through the second value, right
        // after Src.
        _undoLevel = GetInitialUndoLevel();
        using (var dbCommand = _context.DbManager.Open(true))
        {
            // Values match columns by position only: Src, then the columns GetColumnList adds,
            // then CorrPName through Station. A new column needs its name and value at the same
            // position in both lists, and its matching ordinal in FromReader.
            dbCommand.CommandText = "INSERT INTO " + _tableName +
                                    "(Src" +
                                    GetColumnList() +
                                    ",CorrPName,CorrPCode,CorrPType,CorrLength,CorrkmTrack,CorrPStatus," +
                                    "ClassOfCorr,MastNo,SleepNo,MeasAxisEas,MeasAxisNor,MeasRHA,MeasEleL_Eas,MeasEleL_Nor," +
                                    "MeasEleL,MeasEleR_Eas,MeasEleR_Nor,MeasEleR,HeightRef,PositionRef,DirOfTrack," +
                                    "DHRHA,DHEleL,DHAxis,DHEleR,RefCant,MeasCant,RefGauge,MeasGauge,CorrPName1,Cor1,CorrPName2," +
                                    "Cor1L,CorrPName3,Cor2,CorrPName4,Cor2L,CorrPName5,Fars,Actsl,CorrPName6,Nomgl,Actgl,Ciergl," +
                                    "Cierav,Ciergr,Cierrv,RefAxisEas,RefAxisNor,RefRHA,RefEleL_Eas,RefEleL_Nor,RefEleL," +
                                    "RefEleR_Eas,RefEleR_Nor,RefEleR,Station) VALUES(" +
                                    ownerId + "," + _undoLevel.ToString() + ",:CorrPName,:CorrPCode," + System.Convert.ToInt32(_pointType) +
                                    "," + _chainage.ToString(_context.NumberFormat) + "," + _globalChainage.ToString(_context.NumberFormat) + "," +
                                    System.Convert.ToInt32(_pointStatus) + "," + _correctionLevel.ToString() + ",:MastNo,:SleepNo" +
                                    "," + _measEastingAxis.ToString(_context.NumberFormat) + "," + _measNorthingAxis.ToString(_context.NumberFormat) + "," +
                                    _measElevationGradient.ToString(_context.NumberFormat) + "," + _measEastingLeftRail.ToString(_context.NumberFormat) + "," +
                                    _measNorthingLeftRail.ToString(_context.NumberFormat) + "," + _measElevationLeftRail.ToString(_context.NumberFormat) + "," +
                                    _measEastingRightRail.ToString(_context.NumberFormat) + "," + _measNorthingRightRail.ToString(_context.NumberFormat) + "," +
                                    _measElevationRightRail.ToString(_context.NumberFormat) + "," + System.Convert.ToInt32(_heightRefSide) + "," +
                                    System.Convert.ToInt32(_positionRefSide) + "," +
                                    _trackAzimuth.ToString(_context.NumberFormat) + "," + _deltaHeightGradient.ToString(_context.NumberFormat) + "," +
                                    _deltaLateralLeftRail.ToString(_context.NumberFormat) + "," + _deltaLateralAxis.ToString(_context.NumberFormat) + "," +
                                    _deltaLateralRightRail.ToString(_context.NumberFormat) + "," + _refCant.ToString(_context.NumberFormat) + "," +
                                    _measCant.ToString(_context.NumberFormat) + "," + _refGauge.ToString(_context.NumberFormat) + "," +
                                    _measGauge.ToString(_context.NumberFormat) + ",:CorrPName1," +
                                    _diffDeltaHeightGradientShortWave.ToString(_context.NumberFormat) + ",:CorrPName2," + _diffDeltaHeightGradientLongWave.ToString(_context.NumberFormat) +
                                    ",:CorrPName3," + _diffDeltaLateralAxisShortWave.ToString(_context.NumberFormat) + ",:CorrPName4," + _diffDeltaLateralAxisLongWave.ToString(_context.NumberFormat) +
                                    ",:CorrPName5," + _nominalTwist.ToString(_context.NumberFormat) + "," + _actualTwist.ToString(_context.NumberFormat) +
                                    ",:CorrPName6," + _nominalGaugeChange.ToString(_context.NumberFormat) + "," + _actualGaugeChange.ToString(_context.NumberFormat) +
                                    "," + _corrLateralLeftRail.ToString(_context.NumberFormat) + "," + _corrElevationLeftRail.ToString(_context.NumberFormat) +
                                    "," + _corrLateralRightRail.ToString(_context.NumberFormat) + "," + _corrElevationRightRail.ToString(_context.NumberFormat) +
                                    "," + _refEastingAxis.ToString(_context.NumberFormat) + "," + _refNorthingAxis.ToString(_context.NumberFormat) +
                                    "," + _refElevationGradient.ToString(_context.NumberFormat) + "," + _refEastingLeftRail.ToString(_context.NumberFormat) +
                                    "," + _refNorthingLeftRail.ToString(_context.NumberFormat) + "," + _refElevationLeftRail.ToString(_context.NumberFormat) +
                                    "," + _refEastingRightRail.ToString(_context.NumberFormat) + "," + _refNorthingRightRail.ToString(_context.NumberFormat) +
                                    "," + _refElevationRightRail.ToString(_context.NumberFormat) + ",:Station)";
            // The eleven string columns are bound here to placeholders embedded in the text. Every
            // numeric and enum value was inlined as a literal.
            dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName", _pointName));
            dbCommand.Parameters.Add(new SQLiteParameter(":CorrPCode", _code));
            dbCommand.Parameters.Add(new SQLiteParameter(":MastNo", _mastNumber));
            dbCommand.Parameters.Add(new SQLiteParameter(":SleepNo", _sleeperNumber));
            dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName1", _proofPointNameVertShortWave));
            dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName2", _proofPointNameVertLongWave));
            dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName3", _proofPointNameHorShortWave));
            dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName4", _proofPointNameHorLongWave));
            dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName5", _proofPointNameTwist));
            dbCommand.Parameters.Add(new SQLiteParameter(":CorrPName6", _proofPointNameGaugeChange));
            dbCommand.Parameters.Add(new SQLiteParameter(":Station", _stationName));
            dbCommand.ExecuteNonQuery();
            // last_insert_rowid() reports the rowid of the latest insert on this connection, so it
            // runs on the same command before Close. With the FROM clause it repeats that value on
            // every table row, and ExecuteScalar takes the first.
            dbCommand.CommandText = "SELECT last_insert_rowid() FROM " + _tableName;
            // Convert.ToInt32 throws if the rowid exceeds the int range. The stored id then tags
            // every later UPDATE and DELETE for this record.
            _id = System.Convert.ToInt32(dbCommand.ExecuteScalar());
        }
        _context.DbManager.Close();
    }

    /// <summary>
    /// Removes the row and resets the id to 0. The in-memory values remain readable, but setters
    /// afterwards target Id=0.
    /// </summary>
    public override void Delete()
    {
        using (var dbCommand = _context.DbManager.Open(true))
        {
            try
            {
                dbCommand.CommandText = "DELETE FROM " + _tableName + " WHERE Id=" + _id + ";";
                dbCommand.ExecuteNonQuery();

                // The id is reset only after the DELETE succeeds, so on failure the record keeps
                // pointing at its row.
                _id = 0;
            }
            catch (Exception)
            {
                // On failure, the DbManager is flagged for rollback and closed here before
                // rethrowing, because the throw skips the Close after the using block. Each path
                // therefore calls Close once.
                _context.DbManager.RollBack = true;
                _context.DbManager.Close();
                throw;
            }
        }

        _context.DbManager.Close();
    }

    /// <summary>
    /// Zero until InsertRecord or the loading constructor sets it, and zero again after Delete.
    /// </summary>
    public int Id => _id;

    /// <summary>
    /// Public entry for creating a row: it forwards every argument unchanged to InsertRecord. A
    /// second call inserts another row and moves this object's id to it.
    /// </summary>
    public override void Init(SlabTrackRil2018 owner, string pointName, string code, SlabTrackPointType pointType,
        double chainage, double globalChainage, SlabTrackPointStatus pointStatus, int correctionLevel,
        string mastNumber, string sleeperNumber, double measEastingAxis, double measNorthingAxis,
        double measElevationGradient, double measEastingLeftRail, double measNorthingLeftRail,
        double measElevationLeftRail, double measEastingRightRail, double measNorthingRightRail,
        double measElevationRightRail, Side heightRefSide, Side positionRefSide, double trackAzimuth,
        double deltaHeightGradient, double deltaLateralLeftRail, double deltaLateralAxis,
        double deltaLateralRightRail, double refCant, double measCant, double refGauge, double measGauge,
        string proofPointNameVertShortWave, double diffDeltaHeightGradientShortWave,
        string proofPointNameVertLongWave, double diffDeltaHeightGradientLongWave,
        string proofPointNameHorShortWave, double diffDeltaLateralAxisShortWave, string proofPointNameHorLongWave,
        double diffDeltaLateralAxisLongWave, string proofPointNameTwist, double nominalTwist, double actualTwist,
        string proofPointNameGaugeChange, double nominalGaugeChange, double actualGaugeChange,
        double corrLateralLeftRail, double corrElevationLeftRail, double corrLateralRightRail,
        double corrElevationRightRail, double refEastingAxis, double refNorthingAxis, double refElevationGradient,
        double refEastingLeftRail, double refNorthingLeftRail, double refElevationLeftRail,
        double refEastingRightRail, double refNorthingRightRail, double refElevationRightRail, string stationName)
    {
        InsertRecord(owner, pointName, code, pointType, chainage, globalChainage, pointStatus, correctionLevel,
            mastNumber, sleeperNumber, measEastingAxis, measNorthingAxis, measElevationGradient, measEastingLeftRail,
            measNorthingLeftRail, measElevationLeftRail, measEastingRightRail, measNorthingRightRail,
            measElevationRightRail, heightRefSide, positionRefSide, trackAzimuth, deltaHeightGradient,
            deltaLateralLeftRail, deltaLateralAxis, deltaLateralRightRail, refCant, measCant, refGauge, measGauge,
            proofPointNameVertShortWave, diffDeltaHeightGradientShortWave, proofPointNameVertLongWave,
            diffDeltaHeightGradientLongWave, proofPointNameHorShortWave, diffDeltaLateralAxisShortWave,
            proofPointNameHorLongWave, diffDeltaLateralAxisLongWave, proofPointNameTwist, nominalTwist, actualTwist,
            proofPointNameGaugeChange, nominalGaugeChange, actualGaugeChange, corrLateralLeftRail,
            corrElevationLeftRail, corrLateralRightRail, corrElevationRightRail, refEastingAxis, refNorthingAxis,
            refElevationGradient, refEastingLeftRail, refNorthingLeftRail, refElevationLeftRail, refEastingRightRail,
            refNorthingRightRail, refElevationRightRail, stationName);
    }

    /// <summary>
    /// Returns 0, so each inserted row starts with Undo = 0.
    /// </summary>
    int GetInitialUndoLevel()
    {
        return 0;
    }

    // Undo support functions
    void SetUndoLevel(int undoLevel)
    {
        // Follows the same check, push, assign and write sequence as the property setters, applied
        // to the Undo column. An equal level returns before anything is pushed.
        if (undoLevel == _undoLevel) return;
        if (UndoEnabled)
            UndoStack.PushBack("UPDATE " + _tableName + " SET Undo=" + _undoLevel.ToString() + " WHERE Id=" + _id);
        _undoLevel = undoLevel;
        using (var dbCommand = _context.DbManager.Open(true))
        {
            dbCommand.CommandText = "UPDATE " + _tableName + " SET Undo=" + _undoLevel.ToString() + " WHERE Id=" + _id;
            dbCommand.ExecuteNonQuery();
        }
        _context.DbManager.Close();
    }

    /// <summary>
    /// Tests one bit of a flag word. Flags 5 (binary 101) with bit 2 gives 5 &amp; 4 = 4, so true;
    /// with bit 1 it gives 5 &amp; 2 = 0, so false. C# masks an int shift count to its low five
    /// bits, so bit 32 tests bit 0.
    /// </summary>
    bool IsBitSet(int flags, int bit)
    {
        return (flags & (1 << bit)) != 0;
    }

    /// <summary>
    /// Sets or clears one bit in place through ref. Flags 5 with set true and bit 1 becomes 5 | 2 =
    /// 7; flags 5 with set false and bit 0 becomes 5 &amp; ~1 = 4. Setting a bit that is already
    /// set leaves flags unchanged.
    /// </summary>
    void SetBit(ref int flags, bool set, int bit)
    {
        if (set)
            flags |= 1 << bit;
        else
        {
            flags &= ~(1 << bit);
        }
    }

    /// <summary>
    /// Lists the extra column names placed after Src in the INSERT. The leading comma is needed
    /// because the text is appended directly to (Src, and InsertRecord supplies the undo level in
    /// the matching value slot.
    /// </summary>
    public static string GetColumnList()
    {
        return ",Undo";
    }

    // Static function
    public static SlabTrackPointRecord FromReader(DbDataReader reader, DatabaseContext context, bool undoEnabled)
    {
        // A null reader yields null rather than an exception. Otherwise the caller must already
        // have moved the reader onto a row, which is then turned into a record by the loading
        // constructor.
        if (reader != null)
        {
            // Enum.ToObject converts the stored integers without a range check, so an out-of-range
            // integer still produces a value of the enum type.
            var pointType = (SlabTrackPointType)Enum.ToObject(typeof(SlabTrackPointType), reader.GetInt32(4));
            var pointStatus = (SlabTrackPointStatus)Enum.ToObject(typeof(SlabTrackPointStatus), reader.GetInt32(7));
            var heightRefSide = (Side)Enum.ToObject(typeof(Side), reader.GetInt32(20));
            var positionRefSide = (Side)Enum.ToObject(typeof(Side), reader.GetInt32(21));

            // Ordinals follow the constructor's parameters: 0 is Id, 1 is Src, 2 to 58 are the
            // INSERT's columns from CorrPName to Station in the same order, and 59 is Undo, even
            // though the INSERT writes Undo second. The typed getters have no null handling, so
            // each cell must hold a value.
            return new SlabTrackPointRecord(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2), reader.GetString(3), pointType, reader.GetDouble(5),
                reader.GetDouble(6), pointStatus, reader.GetInt32(8), reader.GetString(9), reader.GetString(10),
                reader.GetDouble(11), reader.GetDouble(12), reader.GetDouble(13), reader.GetDouble(14), reader.GetDouble(15), reader.GetDouble(16),
                reader.GetDouble(17), reader.GetDouble(18), reader.GetDouble(19), heightRefSide, positionRefSide,
                reader.GetDouble(22), reader.GetDouble(23), reader.GetDouble(24), reader.GetDouble(25), reader.GetDouble(26), reader.GetDouble(27),
                reader.GetDouble(28), reader.GetDouble(29), reader.GetDouble(30), reader.GetString(31), reader.GetDouble(32), reader.GetString(33),
                reader.GetDouble(34), reader.GetString(35), reader.GetDouble(36), reader.GetString(37), reader.GetDouble(38), reader.GetString(39),
                reader.GetDouble(40), reader.GetDouble(41), reader.GetString(42), reader.GetDouble(43),
                reader.GetDouble(44), reader.GetDouble(45), reader.GetDouble(46), reader.GetDouble(47), reader.GetDouble(48), reader.GetDouble(49),
                reader.GetDouble(50), reader.GetDouble(51), reader.GetDouble(52), reader.GetDouble(53),
                reader.GetDouble(54), reader.GetDouble(55), reader.GetDouble(56), reader.GetDouble(57), reader.GetString(58), reader.GetInt32(59), undoEnabled, context);
        }

        // Reached only when the reader is null; callers must check the result before use.
        return null;
    }
}
