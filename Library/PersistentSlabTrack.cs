/*
 * Keeps a slab-track report object and its database row in step. Each property setter compares the
 * new value with its field and returns early when they match. Otherwise it pushes a restoring
 * statement onto the undo stack when undo is on, updates the field, and runs one statement built
 * from the table name, the value and the report id through the connection manager's Open and
 * Close. The five boolean options share one stored integer, so their setters rebuild that mask and
 * route it through SaveSelectionMask. A new report gets its row from Init, which runs one
 * statement from the column list and all field values and then reads back the new id. FromReader
 * and the long constructor rebuild an object from an existing row. GetRecords, DeleteRecords and
 * Delete work on the point records keyed by that same id, so every one of them depends on _id
 * being set first.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Undo.Ado;

#region SlabTrack

/// <summary>
/// Persistent form of a slab-track report. Each property setter writes its new value to the report
/// row at once. When undo is on, the setter first pushes a statement that restores the old value.
/// </summary>
internal class PersistentSlabTrack : SlabTrack, IIdentifiable
{
	#region Konstanten

	/// <summary>
	/// Table name used in every statement below. It is an instance field, so each object resolves
	/// it when constructed.
	/// </summary>
	private readonly string TABLE = StringTable.pao(52358);

	#endregion

	#region Felder

	/// <summary>
	/// Supplies the connection manager, the number format used when writing doubles into
	/// statements, and the factory for reference tracks.
	/// </summary>
	private DatabaseContext databaseContext;
	/// <summary>
	/// Fixed at construction. Records returned by GetRecords are created with the same setting.
	/// </summary>
	protected bool UndoEnabled;
	/// <summary>
	/// Created only when undo is enabled. Every PushBack call is guarded by UndoEnabled, so it is
	/// never touched while null.
	/// </summary>
	protected DbUndoStack UndoStack;

	/// <summary>
	/// Row id of this report. It is 0 until Init reads back the generated id, and 0 again after
	/// Delete. Every setter and every point query writes it into the statement text as digits to
	/// pick the row.
	/// </summary>
	private int _id;
	/// <summary>
	/// Packed form of the five boolean options. Bit 0 is versines left/right, 1 is twist, 2 is
	/// gauge change, 3 is logo, and 4 is the display side. Only this int is stored in the database,
	/// not the five booleans.
	/// </summary>
	private int _selectionMask;
	/// <summary>
	/// Init and the Name setter store the text after DataChecker.CreateValidName. The long
	/// constructor stores whatever it receives from the reader, without cleaning it.
	/// </summary>
	private string _name;
	/// <summary>
	/// Can hold null, because the DataSource setter compares with == and Init copies its argument
	/// as given.
	/// </summary>
	private string _datasource;
	/// <summary>
	/// Id of the linked reference track, as written to the row. 0 stands for no link, and the
	/// ReferenceTrack getter then returns null without calling the factory.
	/// </summary>
	private int _referenceTrackId;
	/// <summary>
	/// Loaded lazily from _referenceTrackId by the ReferenceTrack getter. An id of 0 means no link.
	/// </summary>
	private ReferenceTrack _referenceTrack;
	private string _company;
	private string _slabTrackConstructionType;
	private string _description;
	/// <summary>
	/// The date fields are kept and written as plain strings. Nothing in this class parses them or
	/// checks their format.
	/// </summary>
	private string _measureDate;
	private string _measuredBy;
	private string _acceptedDate;
	private string _acceptedBy;
	private string _instrument;
	/// <summary>
	/// Like every double field below, this goes into statement text through
	/// ToString(databaseContext.NumberFormat). That provider therefore decides how the number is
	/// spelled in both the write and the undo entry.
	/// </summary>
	private double _zeroChainage;
	/// <summary>
	/// Enum fields like this one are written as Convert.ToInt32 of the value. FromReader reads them
	/// back through Enum.ToObject from an integer column.
	/// </summary>
	private SlabTrackReportType _reportType;
	private double _minSleeperDistance;
	private double _maxSleeperDistance;
	private double _toleranceSleeperDistance;
	/// <summary>
	/// An int that goes into the statement text as digits through string concatenation, with no
	/// format provider.
	/// </summary>
	private int _everyNthSleeperMeasured;
	private double _minMeasPointDistance;
	private double _maxMeasPointDistance;
	private double _toleranceMeasPointDistance;
	private SlabTrackCalcStartType _calculationStartType;
	private double _calculationStartChainage;
	private string _calculationStartPointName;
	private SignOfDifferences _signOfDifferences;
	/// <summary>
	/// Stored and compared as a plain int. The setter accepts any value, negative numbers included.
	/// </summary>
	private int _decPlacesCount;
	private GaugeErrorDistributionMethod _gaugeErrorDistribution;
	/// <summary>
	/// Mirror of bit 0 of _selectionMask, with no column of its own. CheckSelectionMask fills it
	/// when the object is loaded, and GetSelectionMask folds it back into the mask when it is
	/// saved.
	/// </summary>
	private bool _calcVersinesLeftAndRightRails;
	private double _toleranceDeltaHeight;
	private double _toleranceDeltaLateral;
	private double _toleranceDeltaCantMin;
	private double _toleranceDeltaCantMax;
	private double _toleranceDeltaGaugeMin;
	private double _toleranceDeltaGaugeMax;
	private double _toleranceTwist;
	private double _toleranceGaugeChange;
	private double _toleranceShortVertChord;
	private double _toleranceLongVertChord;
	private double _toleranceShortHorChord;
	private double _toleranceLongHorChord;
	/// <summary>
	/// First of ten used-percent values. Like the tolerances above, they are doubles written
	/// through NumberFormat, and no setter here checks their range.
	/// </summary>
	private double _usedPercentToleranceDeltaHeight;
	private double _usedPercentToleranceDeltaLateral;
	private double _usedPercentToleranceDeltaCant;
	private double _usedPercentToleranceDeltaGauge;
	private double _usedPercentToleranceTwist;
	private double _usedPercentToleranceGaugeChange;
	private double _usedPercentToleranceShortVertChord;
	private double _usedPercentToleranceLongVertChord;
	private double _usedPercentToleranceShortHorChord;
	private double _usedPercentToleranceLongHorChord;
	/// <summary>
	/// Four chord lengths, followed by four distances at the next group. Each has its own setter
	/// and undo entry, and nothing here links a length to the distance of the same chord.
	/// </summary>
	private double _lengthShortVertChord;
	private double _lengthLongVertChord;
	private double _lengthShortHorChord;
	private double _lengthLongHorChord;
	private double _distToProofPointShortVertChord;
	private double _distToProofPointLongVertChord;
	private double _distToProofPointShortHorChord;
	private double _distToProofPointLongHorChord;
	/// <summary>
	/// Mirror of bit 1 of _selectionMask. It is saved only as part of the mask.
	/// </summary>
	private bool _applyTwistCalc;
	private SlabTrackCalcMethod _twistCalcMethod;
	private double _twistCalcFixDistance;
	/// <summary>
	/// Mirror of bit 2 of _selectionMask. It is saved only as part of the mask.
	/// </summary>
	private bool _applyGaugeChangeCalc;
	private SlabTrackCalcMethod _gaugeChangeCalcMethod;
	private double _gaugeChangeCalcFixDistance;
	/// <summary>
	/// Written as a plain int. Zero or negative counts are not rejected.
	/// </summary>
	private int _maxIterationsCorrectionList;
	private double _lateralCorrectionMinValue;
	private double _lateralCorrectionMaxValue;
	private double _heightCorrectionMinValue;
	private double _heightCorrectionMaxValue;
	/// <summary>
	/// Mirror of bit 3 of _selectionMask. The file name in the next field has a column of its own,
	/// but this on/off flag does not.
	/// </summary>
	private bool _useLogoImageFile;
	/// <summary>
	/// Bound as a parameter in both Init and its setter, so any characters in a path reach the row
	/// unchanged. It may be null.
	/// </summary>
	private string _fileNameLogoImageFile;
	/// <summary>
	/// Mirror of bit 4 of _selectionMask, the highest bit that GetSelectionMask writes.
	/// </summary>
	private bool _displayDiffAbsGeometryOnRightSide;
	/// <summary>
	/// First of ten breach counts. Their order here matches the long constructor, the value order
	/// of the insert in Init and columns 67 to 76 in FromReader. It does not match the order of
	/// Init's own parameter list, which lists the vertical chord counts earlier.
	/// </summary>
	private int _tolExceedDeltaLateralCount;
	private int _tolExceedShortHorChordCount;
	private int _tolExceedLongHorChordCount;
	private int _tolExceedGaugeDiffCount;
	private int _tolExceedGaugeChangeCount;
	private int _tolExceedDeltaHeightCount;
	private int _tolExceedShortVertChordCount;
	private int _tolExceedLongVertChordCount;
	private int _tolExceedDeltaCantCount;
	private int _tolExceedTwistCount;


	#endregion

	#region Konstruktor

	/// <summary>
	/// Base constructor for an object not yet in the database. The id and the reference link start
	/// at 0/null until Init inserts a row.
	/// </summary>
	public PersistentSlabTrack(bool useUndo, DatabaseContext ado)
	{
		// Set before the undo stack below, because that stack is built from this context's
		// DbManager.
		databaseContext = ado;
		UndoEnabled = useUndo;

		// The undo stack is given the same connection manager that the setters use for their own
		// writes.
		if (useUndo)
			UndoStack = new DbUndoStack(databaseContext.DbManager);
		// For the long constructor these zeros are only a starting point. Its body runs after this
		// one and overwrites _id and _referenceTrackId with the row's values.
		ResetIdentity();
	}

	/// <summary>
	/// Erstellt eine neue Instanz der Klasse PersistentSlabTrack
	/// </summary>
	public PersistentSlabTrack(int id,
					   string name,
					   string datasource,
					   int referenceTrackId,
					   string company,
					   string slabTrackConstructionType,
					   string description,
					   string measureDate,
					   string measuredBy,
					   string acceptedDate,
					   string acceptedBy,
					   string instrument,
					   double zeroChainage,
					   SlabTrackReportType reportType,
					   double minSleeperDistance,
					   double maxSleeperDistance,
					   double toleranceSleeperDistance,
					   int everyNthSleeperMeasured,
					   double minMeasPointDistance,
					   double maxMeasPointDistance,
					   double toleranceMeasPointDistance,
					   SlabTrackCalcStartType calculationStartType,
					   double calculationStartChainage,
					   string calculationStartPointName,
					   SignOfDifferences signOfDifferences,
					   int decPlacesCount,
					   GaugeErrorDistributionMethod gaugeErrorDistribution,
					   double toleranceDeltaHeight,
					   double toleranceDeltaLateral,
					   double toleranceDeltaCantMin,
					   double toleranceDeltaCantMax,
					   double toleranceDeltaGaugeMin,
					   double toleranceDeltaGaugeMax,
					   double toleranceTwist,
					   double toleranceGaugeChange,
					   double toleranceShortVertChord,
					   double toleranceLongVertChord,
					   double toleranceShortHorChord,
					   double toleranceLongHorChord,
					   double usedPercentToleranceDeltaHeight,
					   double usedPercentToleranceDeltaLateral,
					   double usedPercentToleranceDeltaCant,
					   double usedPercentToleranceDeltaGauge,
					   double usedPercentToleranceTwist,
					   double usedPercentToleranceGaugeChange,
					   double usedPercentToleranceShortVertChord,
					   double usedPercentToleranceLongVertChord,
					   double usedPercentToleranceShortHorChord,
					   double usedPercentToleranceLongHorChord,
					   double lengthShortVertChord,
					   double lengthLongVertChord,
					   double lengthShortHorChord,
					   double lengthLongHorChord,
					   double distToProofPointShortVertChord,
					   double distToProofPointLongVertChord,
					   double distToProofPointShortHorChord,
					   double distToProofPointLongHorChord,
					   SlabTrackCalcMethod twistCalcMethod,
					   double twistCalcFixDistance,
					   SlabTrackCalcMethod gaugeChangeCalcMethod,
					   double gaugeChangeCalcFixDistance,
					   int maxIterationsCorrectionList,
					   double lateralCorrectionMinValue,
					   double lateralCorrectionMaxValue,
					   double heightCorrectionMinValue,
					   double heightCorrectionMaxValue,
					   string fileNameLogoImageFile,
					   int tolExceedDeltaLateralCount,
					   int tolExceedShortHorChordCount,
					   int tolExceedLongHorChordCount,
					   int tolExceedGaugeDiffCount,
					   int tolExceedGaugeChangeCount,
					   int tolExceedDeltaHeightCount,
					   int tolExceedShortVertChordCount,
					   int tolExceedLongVertChordCount,
					   int tolExceedDeltaCantCount,
					   int tolExceedTwistCount,
					   int selectionMask,
					   bool useUndo,
					   DatabaseContext ado)
		: this(useUndo, ado)
	{
		// The five boolean options are not passed separately. They are decoded from selectionMask,
		// so the caller must pass the stored mask unchanged.
		CheckSelectionMask(selectionMask);

		// _id comes straight from the row, so setters on a loaded object update that row at once,
		// with no insert needed.
		_id = id;
		_name = name;
		_datasource = datasource;
		// Only the id is kept here. _referenceTrack stays null until the ReferenceTrack getter
		// asks the factory for it.
		_referenceTrackId = referenceTrackId;
		_company = company;
		_slabTrackConstructionType = slabTrackConstructionType;
		_description = description;
		_measureDate = measureDate;
		_measuredBy = measuredBy;
		_acceptedDate = acceptedDate;
		_acceptedBy = acceptedBy;
		_instrument = instrument;
		// Doubles from the row are stored as they are read. Nothing is rounded or checked here.
		_zeroChainage = zeroChainage;
		_reportType = reportType;
		_minSleeperDistance = minSleeperDistance;
		_maxSleeperDistance = maxSleeperDistance;
		_toleranceSleeperDistance = toleranceSleeperDistance;
		_everyNthSleeperMeasured = everyNthSleeperMeasured;
		_minMeasPointDistance = minMeasPointDistance;
		_maxMeasPointDistance = maxMeasPointDistance;
		_toleranceMeasPointDistance = toleranceMeasPointDistance;
		_calculationStartType = calculationStartType;
		_calculationStartChainage = calculationStartChainage;
		_calculationStartPointName = calculationStartPointName;
		_signOfDifferences = signOfDifferences;
		_decPlacesCount = decPlacesCount;
		_gaugeErrorDistribution = gaugeErrorDistribution;
		_toleranceDeltaHeight = toleranceDeltaHeight;
		_toleranceDeltaLateral = toleranceDeltaLateral;
		_toleranceDeltaCantMin = toleranceDeltaCantMin;
		_toleranceDeltaCantMax = toleranceDeltaCantMax;
		_toleranceDeltaGaugeMin = toleranceDeltaGaugeMin;
		_toleranceDeltaGaugeMax = toleranceDeltaGaugeMax;
		_toleranceTwist = toleranceTwist;
		_toleranceGaugeChange = toleranceGaugeChange;
		_toleranceShortVertChord = toleranceShortVertChord;
		_toleranceLongVertChord = toleranceLongVertChord;
		_toleranceShortHorChord = toleranceShortHorChord;
		_toleranceLongHorChord = toleranceLongHorChord;
		_usedPercentToleranceDeltaHeight = usedPercentToleranceDeltaHeight;
		_usedPercentToleranceDeltaLateral = usedPercentToleranceDeltaLateral;
		_usedPercentToleranceDeltaCant = usedPercentToleranceDeltaCant;
		_usedPercentToleranceDeltaGauge = usedPercentToleranceDeltaGauge;
		_usedPercentToleranceTwist = usedPercentToleranceTwist;
		_usedPercentToleranceGaugeChange = usedPercentToleranceGaugeChange;
		_usedPercentToleranceShortVertChord = usedPercentToleranceShortVertChord;
		_usedPercentToleranceLongVertChord = usedPercentToleranceLongVertChord;
		_usedPercentToleranceShortHorChord = usedPercentToleranceShortHorChord;
		_usedPercentToleranceLongHorChord = usedPercentToleranceLongHorChord;
		_lengthShortVertChord = lengthShortVertChord;
		_lengthLongVertChord = lengthLongVertChord;
		_lengthShortHorChord = lengthShortHorChord;
		_lengthLongHorChord = lengthLongHorChord;
		_distToProofPointShortVertChord = distToProofPointShortVertChord;
		_distToProofPointLongVertChord = distToProofPointLongVertChord;
		_distToProofPointShortHorChord = distToProofPointShortHorChord;
		_distToProofPointLongHorChord = distToProofPointLongHorChord;
		_twistCalcMethod = twistCalcMethod;
		_twistCalcFixDistance = twistCalcFixDistance;
		_gaugeChangeCalcMethod = gaugeChangeCalcMethod;
		_gaugeChangeCalcFixDistance = gaugeChangeCalcFixDistance;
		_maxIterationsCorrectionList = maxIterationsCorrectionList;
		_lateralCorrectionMinValue = lateralCorrectionMinValue;
		_lateralCorrectionMaxValue = lateralCorrectionMaxValue;
		_heightCorrectionMinValue = heightCorrectionMinValue;
		_heightCorrectionMaxValue = heightCorrectionMaxValue;
		// Copied unchanged, null included. The UseLogoImageFile flag was already decoded from the
		// mask at the top of this constructor.
		_fileNameLogoImageFile = fileNameLogoImageFile;
		// The counts are assigned in the same order as the parameters, which is the order
		// FromReader reads from columns 67 to 76.
		_tolExceedDeltaLateralCount = tolExceedDeltaLateralCount;
		_tolExceedShortHorChordCount = tolExceedShortHorChordCount;
		_tolExceedLongHorChordCount = tolExceedLongHorChordCount;
		_tolExceedGaugeDiffCount = tolExceedGaugeDiffCount;
		_tolExceedGaugeChangeCount = tolExceedGaugeChangeCount;
		_tolExceedDeltaHeightCount = tolExceedDeltaHeightCount;
		_tolExceedShortVertChordCount = tolExceedShortVertChordCount;
		_tolExceedLongVertChordCount = tolExceedLongVertChordCount;
		_tolExceedDeltaCantCount = tolExceedDeltaCantCount;
		_tolExceedTwistCount = tolExceedTwistCount;
	}

	/// <summary>
	/// Clears every value that ties this object to a database row. An id of 0 therefore means "not
	/// inserted" or "deleted".
	/// </summary>
	private void ResetIdentity()
	{
		// Delete also leaves _id at 0, so a new object and a deleted one look alike through Id.
		_id = 0;
		_referenceTrackId = 0;
		// The cached object is dropped together with its id, so the getter cannot return a track
		// that no longer matches _referenceTrackId.
		_referenceTrack = null;
	}

	#endregion

	#region Eigenschaften

	/// <summary>
	/// Id
	/// </summary>
	public int Id => _id;

	/// <summary>
	/// Loads the measured points of this report. The filter is placed into the query as an integer.
	/// The reader's column order must match the PersistentSlabTrackPoint constructor argument by
	/// argument, so adding or moving a column means changing both places.
	/// </summary>
	public override List<SlabTrackRecord> GetRecords(int filter)
	{
		// Rows are added in reader order, so the list follows the order the query returns. An
		// empty result set gives an empty list, not null.
		var result = new List<SlabTrackRecord>();

		// Open(true) returns a command on the shared connection. Every path below must end in
		// DbManager.Close, or the connection stays open.
		var command = databaseContext.DbManager.Open(true);
		// Everything after Open sits inside this try, so an exception while building the text,
		// reading or constructing a point all reach the rollback path below.
		try
		{
			// _id and filter are ints, so only digits enter the statement text.
			command.CommandText = StringTable.pao(52352) + _id + StringTable.pao(53178) + filter + StringTable.pao(53169);
			// The using block disposes the reader before finally disposes the command that
			// produced it.
			using (var reader = command.ExecuteReader())
			{
				// One PersistentSlabTrackPoint is built per row, in a single forward pass over the
				// reader.
				while (reader.Read())
				{
					// Enum.ToObject also accepts integers that are not defined in the enum. Such
					// values pass through as they are instead of failing here.
					var slabTrackPointStatus =
						(SlabTrackPointStatus)Enum.ToObject(typeof(SlabTrackPointStatus), reader.GetInt32(6));
					// Columns 19 and 20 are cast to Side and passed as the 20th and 21st
					// constructor arguments, right after column 18. Columns 21 onward then follow
					// in plain order.
					var sideLeft = (Side)Enum.ToObject(typeof(Side), reader.GetInt32(19));
					var sideRight = (Side)Enum.ToObject(typeof(Side), reader.GetInt32(20));
					// Each point shares this report's undo setting and database context, so its
					// own edits write to the same database.
					result.Add(new PersistentSlabTrackPoint(reader.GetInt32(0),
									  reader.GetInt32(1),
									  reader.GetString(2),
									  reader.GetString(3),
									  reader.GetDouble(4),
									  reader.GetDouble(5),
									  slabTrackPointStatus,
									  reader.GetInt32(7),
									  reader.GetString(8),
									  reader.GetString(9),
									  reader.GetDouble(10),
									  reader.GetDouble(11),
									  reader.GetDouble(12),
									  reader.GetDouble(13),
									  reader.GetDouble(14),
									  reader.GetDouble(15),
									  reader.GetDouble(16),
									  reader.GetDouble(17),
									  reader.GetDouble(18),
									  sideLeft,
									  sideRight,
									  reader.GetDouble(21),
									  reader.GetDouble(22),
									  reader.GetDouble(23),
									  reader.GetDouble(24),
									  reader.GetDouble(25),
									  reader.GetDouble(26),
									  reader.GetDouble(27),
									  reader.GetDouble(28),
									  reader.GetDouble(29),
									  reader.GetString(30),
									  reader.GetDouble(31),
									  reader.GetDouble(32),
									  reader.GetDouble(33),
									  reader.GetDouble(34),
									  reader.GetDouble(35),
									  reader.GetDouble(36),
									  reader.GetString(37),
									  reader.GetDouble(38),
									  reader.GetDouble(39),
									  reader.GetDouble(40),
									  reader.GetDouble(41),
									  reader.GetDouble(42),
									  reader.GetDouble(43),
									  reader.GetString(44),
									  reader.GetDouble(45),
									  reader.GetDouble(46),
									  reader.GetDouble(47),
									  reader.GetDouble(48),
									  reader.GetDouble(49),
									  reader.GetDouble(50),
									  reader.GetString(51),
									  reader.GetDouble(52),
									  reader.GetDouble(53),
									  reader.GetDouble(54),
									  reader.GetDouble(55),
									  reader.GetDouble(56),
									  reader.GetDouble(57),
									  reader.GetString(58),
									  reader.GetString(59),
									  reader.GetString(60),
									  reader.GetString(61),
									  reader.GetString(62),
									  reader.GetString(63),
									  reader.GetString(64),
									  reader.GetString(65),
									  reader.GetString(66),
									  reader.GetDouble(67),
									  reader.GetDouble(68),
									  reader.GetString(69),
									  reader.GetDouble(70),
									  reader.GetDouble(71),
									  reader.GetDouble(72),
									  reader.GetDouble(73),
									  reader.GetDouble(74),
									  reader.GetDouble(75),
									  reader.GetDouble(76),
									  reader.GetDouble(77),
									  reader.GetDouble(78),
									  reader.GetDouble(79),
									  reader.GetDouble(80),
									  reader.GetDouble(81),
									  reader.GetDouble(82),
									  reader.GetDouble(83),
									  reader.GetDouble(84),
									  reader.GetString(85),
									  reader.GetInt32(86),
									  UndoEnabled,
									  databaseContext) as SlabTrackRecord);
				}
			}
		}
		catch (Exception)
		{
			// On any read or construction error, the pending work is marked for rollback and the
			// connection is closed before rethrowing. The finally block still disposes the
			// command.
			databaseContext.DbManager.RollBack = true;
			// Close is needed here because the rethrow on the next line skips the Close after the
			// try block.
			databaseContext.DbManager.Close();
			// A bare throw passes the original exception, with its original stack trace, on to the
			// caller.
			throw;
		}
		finally
		{
			// The null-conditional call makes sure finally itself does not throw when Open
			// returned null. In that case the first exception is the one that reaches the caller.
			command?.Dispose();
		}
		// Reached only on success. The command has already been disposed by finally at this point.
		databaseContext.DbManager.Close();

		// Returned only after Close, so this call does not keep the connection open once the list
		// is handed back.
		return result;
	}

	/// <summary>
	/// Decodes the stored mask into the five boolean fields and keeps the raw mask. Bits above 4
	/// are kept in _selectionMask but are not used for anything else here.
	/// </summary>
	private void CheckSelectionMask(int selectionMask)
	{
		// Example: a stored mask of 9 (binary 01001) sets CalcVersinesLeftAndRightRails and
		// UseLogoImageFile and clears the other three options.
		var newUseCalcVersLeftRight = GetBitValue(selectionMask, 0);
		var newUseTwistCalc = GetBitValue(selectionMask, 1);
		var newUseGaugeChangeCalc = GetBitValue(selectionMask, 2);
		var newUseLogoImageFile = GetBitValue(selectionMask, 3);
		var newDisplayDiffAbsGeometryOnRightSide = GetBitValue(selectionMask, 4);
		// The decoded bits go straight into the fields, not through the properties. Loading a row
		// therefore writes nothing back and pushes no undo entry.
		_calcVersinesLeftAndRightRails = newUseCalcVersLeftRight;
		_applyTwistCalc = newUseTwistCalc;
		_applyGaugeChangeCalc = newUseGaugeChangeCalc;
		_useLogoImageFile = newUseLogoImageFile;
		_displayDiffAbsGeometryOnRightSide = newDisplayDiffAbsGeometryOnRightSide;
		// The raw value is kept so that SaveSelectionMask can compare against what the row holds
		// and skip the write when nothing changed.
		_selectionMask = selectionMask;
	}

	#region Selection-Funktionen

	/// <summary>
	/// `&lt;&lt;` binds tighter than `&amp;`, so this is maskedValue &amp; (1 &lt;&lt; bit).
	/// Example: mask 22 (binary 10110) gives bit 0 = false, bit 1 = true, bit 2 = true.
	/// </summary>
	private bool GetBitValue(int maskedValue, int bit)
	{
		// Example: GetBitValue(16, 4) tests 16 & 16 and returns true, while GetBitValue(16, 3)
		// tests 16 & 8 and returns false.
		return (maskedValue & 1 << bit) != 0;
	}

	/// <summary>
	/// Sets or clears one bit and leaves the others unchanged. Example: mask 22 with bit 0 set
	/// gives 23, and 22 with bit 1 cleared gives 20.
	/// </summary>
	private void SetSelectionMask(ref int selectionMask, bool value, int bit)
	{
		// 1 << bit is evaluated before | or &, as in GetBitValue. Clearing uses the inverted
		// single-bit mask: ~(1 << 2) keeps every bit except the one worth 4.
		if (value)
			selectionMask = selectionMask | 1 << bit;
		else
			selectionMask = selectionMask & ~(1 << bit);
	}

	/// <summary>
	/// Rebuilds the mask from the five booleans, starting from 0. Any bit above 4 that was loaded
	/// from the database is dropped. Example: a stored 32 becomes 0 once any option is saved.
	/// </summary>
	private int GetSelectionMask()
	{
		// Starting from 0 makes the result depend only on the five fields, whatever _selectionMask
		// held before.
		var selectionMask = 0;
		SetSelectionMask(ref selectionMask, _calcVersinesLeftAndRightRails, 0);
		SetSelectionMask(ref selectionMask, _applyTwistCalc, 1);
		SetSelectionMask(ref selectionMask, _applyGaugeChangeCalc, 2);
		SetSelectionMask(ref selectionMask, _useLogoImageFile, 3);
		SetSelectionMask(ref selectionMask, _displayDiffAbsGeometryOnRightSide, 4);
		// Example: with only twist and logo on, bits 1 and 3 are set, which gives 2 + 8 = 10. With
		// all five on, the result is 31.
		return selectionMask;
	}

	/// <summary>
	/// Shared save path for all five boolean options. A change to any one of them rewrites the
	/// whole mask column.
	/// </summary>
	private void SaveSelectionMask(int selectionMask)
	{
		// No write and no undo entry when the rebuilt mask equals the stored one.
		if (selectionMask == _selectionMask) return;
		// The undo entry holds the whole old mask, so undoing restores all five options in the
		// row, not just the one that changed.
		if (UndoEnabled)
			UndoStack.PushBack(StringTable.pao(53199) + TABLE + StringTable.pao(53191) + _selectionMask +
							   StringTable.pao(53212) + _id);
		// Updated before the write. If the write throws, memory already holds the new mask while
		// the row still holds the old one.
		_selectionMask = selectionMask;
		// Unlike GetRecords, there is no rollback on failure in this and the other setters. An
		// exception skips Close and passes straight to the caller.
		var command = databaseContext.DbManager.Open(true);
		// The command from Open(true) carries this one statement and is disposed before Close.
		try
		{
			// The mask is a plain int, so it goes into the text as digits rather than as a bound
			// parameter. The undo entry above uses the same text with the old mask instead.
			command.CommandText = StringTable.pao(53199) + TABLE + StringTable.pao(53191) + _selectionMask +
								  StringTable.pao(53212) + _id;
			// The undo entry is pushed before this write, so it stays on the stack even if this
			// statement throws.
			command.ExecuteNonQuery();
		}
		finally
		{
			command?.Dispose();
		}

		databaseContext.DbManager.Close();
	}

	#endregion

	/// <summary>
	/// Name
	/// </summary>
	public override string Name
	{
		// Returns the cleaned name, which can differ from the text last passed to the setter.
		get => _name;
		set
		{
			// value.Equals throws NullReferenceException when value is null. The comparison uses
			// the raw value, but the stored value is the cleaned one. If cleaning changes the
			// text, setting the same raw value again writes again.
			if (value.Equals(_name)) return;
			// The old name goes in as a parameter instead of being written into the statement
			// text, so any characters survive the undo.
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(53231) + TABLE + StringTable.pao(53223) + _id,
									new SQLiteParameter(StringTable.pao(52746), _name));
			// Memory and database receive the cleaned name, not the value as given.
			_name = DataChecker.CreateValidName(value);
			// The connection is opened only after the undo entry and the field are updated. By the
			// time the statement runs, the undo stack already holds the old name.
			var command = databaseContext.DbManager.Open(true);
			try
			{
				// command2 refers to the same object as command. The text set through one and the
				// parameter added through the other end up on a single command.
				var command2 = command;
				// This text is identical to the undo statement pushed above. Only the bound value
				// differs: the old name there, the cleaned new name here.
				var commandText = StringTable.pao(53231) + TABLE + StringTable.pao(53223) + _id;
				command2.CommandText = commandText;
				// Parameter name must match the placeholder in the statement text above.
				command.Parameters.Add(new SQLiteParameter(StringTable.pao(52746), _name));
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// Datenquelle
	/// </summary>
	public override string DataSource
	{
		// May return null, since Init and this setter both accept it.
		get => _datasource;
		set
		{
			// Uses == rather than Equals, so null is accepted here and can be stored.
			if (value == _datasource) return;
			// The undo entry binds the old value as it is, so a null that was stored before is
			// what an undo carries back.
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(52739) + TABLE + StringTable.pao(52763) + _id,
									new SQLiteParameter(StringTable.pao(52798), _datasource));
			_datasource = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				var command2 = command;
				// Same statement text as the undo entry. The == above compares string contents, so
				// an equal copy of the current text writes nothing.
				var commandText = StringTable.pao(52739) + TABLE + StringTable.pao(52763) + _id;
				command2.CommandText = commandText;
				command.Parameters.Add(new SQLiteParameter(StringTable.pao(52798), _datasource));
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// Referenzgleis
	/// </summary>
	public override ReferenceTrack ReferenceTrack
	{
		// Loads the linked track once, on first access. With id 0 it returns null and asks the
		// factory nothing. A later change of _referenceTrackId through the setter also replaces
		// this cache.
		get
		{
			// The factory is called only when nothing is cached and an id exists. If the factory
			// returns null, the next get asks again, because the cache is still null.
			if (_referenceTrack == null)
				if (_referenceTrackId != 0)
					_referenceTrack = databaseContext.Factory.GetReferenceTrack(_referenceTrackId);
			return _referenceTrack;
		}
		set
		{
			// Only values that implement IIdentifiable are accepted. Null or any other
			// ReferenceTrack leaves the link unchanged, with no write and no undo entry.
			if (value is IIdentifiable id && id.Id != _referenceTrackId)
			{
				// The undo entry records the old id as digits, so an undo restores the link in the
				// row. The old object itself is not part of the entry.
				if (UndoEnabled)
					UndoStack.PushBack(StringTable.pao(52791) + TABLE + StringTable.pao(52815) + _referenceTrackId + StringTable.pao(52804) +
										_id);
				// Object and id are set together, so the getter does not reload from the factory
				// after this.
				_referenceTrack = value;
				// Example: with current id 3, a value with Id 7 writes 7. A different object that
				// also has Id 3 fails the id test above, so the cached object stays the earlier
				// one.
				_referenceTrackId = id.Id;
				var command = databaseContext.DbManager.Open(true);
				try
				{
					// The id goes into the text as digits, with no parameter, as in the other
					// integer setters.
					command.CommandText = StringTable.pao(52791) + TABLE + StringTable.pao(52815) + _referenceTrackId + StringTable.pao(52804) +
										  _id;
					command.ExecuteNonQuery();
				}
				finally
				{
					command?.Dispose();
				}

				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Firma
	/// </summary>
	public override string Company
	{
		// Returns the stored text exactly as last set or loaded. No cleaning step applies to this
		// field.
		get => _company;
		set
		{
			// Equals on a null value throws here, as in the other string setters that use Equals.
			// Only DataSource and FileNameLogoImageFile compare with ==.
			if (value.Equals(_company)) return;
			// Equals on strings is ordinal and case-sensitive, so changing "abc" to "ABC" counts
			// as a change and is written.
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(52823) + TABLE + StringTable.pao(52847) + _id,
									new SQLiteParameter(StringTable.pao(52850), _company));
			// A company loaded as null can still be replaced, because Equals is called on the new
			// value, not on the stored one.
			_company = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				var command2 = command;
				var commandText = StringTable.pao(52823) + TABLE + StringTable.pao(52847) + _id;
				command2.CommandText = commandText;
				// The parameter name must match the placeholder in the text above. It is the same
				// name the undo entry binds the old value under.
				command.Parameters.Add(new SQLiteParameter(StringTable.pao(52850), _company));
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// Plattenbeschreibung
	/// </summary>
	public override string SlabTrackConstructionType
	{
		get => _slabTrackConstructionType;
		set
		{
			// Compared against the raw stored text. Unlike Name, no cleaning runs, so memory and
			// row both hold exactly the given string.
			if (value.Equals(_slabTrackConstructionType)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(52875) + TABLE + StringTable.pao(52867) + _id,
									new SQLiteParameter(StringTable.pao(52902), _slabTrackConstructionType));
			_slabTrackConstructionType = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				var command2 = command;
				var commandText = StringTable.pao(52875) + TABLE + StringTable.pao(52867) + _id;
				command2.CommandText = commandText;
				// Bound under the same parameter name as in the undo entry, so both statements
				// share one text and differ only in the bound value.
				command.Parameters.Add(new SQLiteParameter(StringTable.pao(52902), _slabTrackConstructionType));
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// Beschreibung
	/// </summary>
	public override string Description
	{
		get => _description;
		set
		{
			// Any length of text passes. Nothing here trims or limits it before it is bound.
			if (value.Equals(_description)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(52927) + TABLE + StringTable.pao(52919) + _id,
									new SQLiteParameter(StringTable.pao(52954), _description));
			_description = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				var command2 = command;
				var commandText = StringTable.pao(52927) + TABLE + StringTable.pao(52919) + _id;
				command2.CommandText = commandText;
				// Binding the description as a parameter keeps quotes and line breaks in the text
				// out of the statement itself.
				command.Parameters.Add(new SQLiteParameter(StringTable.pao(52954), _description));
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// Messdatum
	/// </summary>
	public override string MeasureDate
	{
		get => _measureDate;
		set
		{
			// A date is handled as text. The same date written with and without leading zeros
			// gives two different strings, so switching between them counts as a change.
			if (value.Equals(_measureDate)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(52947) + TABLE + StringTable.pao(52971) + _id,
									new SQLiteParameter(StringTable.pao(49422), _measureDate));
			_measureDate = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				var command2 = command;
				var commandText = StringTable.pao(52947) + TABLE + StringTable.pao(52971) + _id;
				command2.CommandText = commandText;
				// Bound as text. No date conversion happens on the way into the row.
				command.Parameters.Add(new SQLiteParameter(StringTable.pao(49422), _measureDate));
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// Gemessen durch
	/// </summary>
	public override string MeasuredBy
	{
		get => _measuredBy;
		set
		{
			// Ordinal comparison: a trailing space makes the new name differ and causes a write.
			if (value.Equals(_measuredBy)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49415) + TABLE + StringTable.pao(49439) + _id,
									new SQLiteParameter(StringTable.pao(49442), _measuredBy));
			_measuredBy = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				var command2 = command;
				var commandText = StringTable.pao(49415) + TABLE + StringTable.pao(49439) + _id;
				command2.CommandText = commandText;
				// Same shape as the other string setters: text from three parts, then one bound
				// parameter carrying the new value.
				command.Parameters.Add(new SQLiteParameter(StringTable.pao(49442), _measuredBy));
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// Geprüft am
	/// </summary>
	public override string AcceptedDate
	{
		get => _acceptedDate;
		set
		{
			// Kept as a string like MeasureDate, with no check that it parses as a date or is
			// later than the measure date.
			if (value.Equals(_acceptedDate)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49467) + TABLE + StringTable.pao(49459) + _id,
									new SQLiteParameter(StringTable.pao(49494), _acceptedDate));
			_acceptedDate = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				var command2 = command;
				var commandText = StringTable.pao(49467) + TABLE + StringTable.pao(49459) + _id;
				command2.CommandText = commandText;
				// The undo entry above and this write share the statement text, so an undo rebinds
				// the previous accepted-date string.
				command.Parameters.Add(new SQLiteParameter(StringTable.pao(49494), _acceptedDate));
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// Geprüft durch
	/// </summary>
	public override string AcceptedBy
	{
		get => _acceptedBy;
		set
		{
			// Compared with Equals on the new value, so a null stored earlier can still be
			// overwritten here.
			if (value.Equals(_acceptedBy)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49519) + TABLE + StringTable.pao(49511) + _id,
									new SQLiteParameter(StringTable.pao(49546), _acceptedBy));
			_acceptedBy = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				var command2 = command;
				var commandText = StringTable.pao(49519) + TABLE + StringTable.pao(49511) + _id;
				command2.CommandText = commandText;
				// Bound as a parameter, so the name reaches the row with its characters unchanged.
				command.Parameters.Add(new SQLiteParameter(StringTable.pao(49546), _acceptedBy));
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// Messmittel
	/// </summary>
	public override string Instrument
	{
		get => _instrument;
		set
		{
			// The instrument text is stored as given, with no lookup or validation against any
			// list.
			if (value.Equals(_instrument)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49539) + TABLE + StringTable.pao(49563) + _id,
									new SQLiteParameter(StringTable.pao(49598), _instrument));
			_instrument = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				var command2 = command;
				var commandText = StringTable.pao(49539) + TABLE + StringTable.pao(49563) + _id;
				command2.CommandText = commandText;
				// Same parameter name as the undo entry above. Both statements use one text and
				// differ in the bound string.
				command.Parameters.Add(new SQLiteParameter(StringTable.pao(49598), _instrument));
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// NullKM
	/// </summary>
	public override double ZeroChainage
	{
		get => _zeroChainage;
		set
		{
			// For doubles, Equals also treats NaN as equal to NaN, so setting NaN twice writes
			// only once. Values that differ in the last bit still count as a change and cause a
			// write.
			if (value.Equals(_zeroChainage)) return;
			// The undo text carries the old value formatted by databaseContext.NumberFormat, the
			// same provider used for the write below.
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49591) + TABLE + StringTable.pao(49615) + _zeroChainage.ToString(databaseContext.NumberFormat) +
									StringTable.pao(49604) + _id);
			// Example: 0.0 and -0.0 compare equal in Equals above, so switching between them
			// writes nothing.
			_zeroChainage = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49591) + TABLE + StringTable.pao(49615) + _zeroChainage.ToString(databaseContext.NumberFormat) +
									  StringTable.pao(49604) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	public override SlabTrackReportType ReportType
	{
		get => _reportType;
		set
		{
			// Enums are stored as their integer value through Convert.ToInt32. Renumbering an enum
			// member changes the meaning of rows already stored.
			var oldValue = _reportType;
			// Enum == compares the underlying numbers. A value outside the defined members still
			// differs from the current one and is written as its number.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49623) + TABLE + StringTable.pao(49647) + Convert.ToInt32(_reportType) +
									StringTable.pao(49636) + _id);
			_reportType = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				// Convert.ToInt32 of the enum gives its underlying number, so a member with value
				// 2 goes into the text as 2.
				command.CommandText = StringTable.pao(49623) + TABLE + StringTable.pao(49647) + Convert.ToInt32(_reportType) +
									  StringTable.pao(49636) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// MinSchwF
	/// </summary>
	public override double MinSleeperDistance
	{
		get => _minSleeperDistance;
		set
		{
			// Min and max sleeper distances are set independently. Nothing here keeps the minimum
			// at or below the maximum.
			if (value.Equals(_minSleeperDistance)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49655) + TABLE + StringTable.pao(49167) +
									_minSleeperDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(49156) + _id);
			// Updated before the write, as in the other double setters, so Open and the statement
			// see the new value.
			_minSleeperDistance = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49655) + TABLE + StringTable.pao(49167) +
									  _minSleeperDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(49156) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// MaxSchwF
	/// </summary>
	public override double MaxSleeperDistance
	{
		get => _maxSleeperDistance;
		set
		{
			// The counterpart of MinSleeperDistance, with its own statement and its own undo
			// entry. Undoing one of them does not touch the other.
			if (value.Equals(_maxSleeperDistance)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49175) + TABLE + StringTable.pao(49199) +
									_maxSleeperDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(49188) + _id);
			_maxSleeperDistance = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49175) + TABLE + StringTable.pao(49199) +
									  _maxSleeperDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(49188) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// TolSchwF
	/// </summary>
	public override double ToleranceSleeperDistance
	{
		get => _toleranceSleeperDistance;
		set
		{
			// No sign or range check: a negative tolerance is formatted and written as given.
			if (value.Equals(_toleranceSleeperDistance)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49207) + TABLE + StringTable.pao(49231) +
									_toleranceSleeperDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(49220) + _id);
			_toleranceSleeperDistance = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49207) + TABLE + StringTable.pao(49231) +
									  _toleranceSleeperDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(49220) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// MFWNn
	/// </summary>
	public override int EveryNthSleeperMeasured
	{
		get => _everyNthSleeperMeasured;
		set
		{
			// Ints are written into the statement as they are. Zero and negative counts are not
			// rejected here.
			var oldValue = _everyNthSleeperMeasured;
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49239) + TABLE + StringTable.pao(49263) +
									_everyNthSleeperMeasured + StringTable.pao(49252) + _id);
			// Example: a value of 3 becomes the text 3 through string concatenation, with no
			// format provider applied.
			_everyNthSleeperMeasured = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49239) + TABLE + StringTable.pao(49263) +
									  _everyNthSleeperMeasured + StringTable.pao(49252) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// MinMP
	/// </summary>
	public override double MinMeasPointDistance
	{
		get => _minMeasPointDistance;
		set
		{
			// Independent of MaxMeasPointDistance. Setting a minimum above the current maximum is
			// accepted.
			if (value.Equals(_minMeasPointDistance)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49271) + TABLE + StringTable.pao(49295) +
									_minMeasPointDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(49284) + _id);
			_minMeasPointDistance = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49271) + TABLE + StringTable.pao(49295) +
									  _minMeasPointDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(49284) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// MaxMP
	/// </summary>
	public override double MaxMeasPointDistance
	{
		get => _maxMeasPointDistance;
		set
		{
			// Written through NumberFormat like the minimum, so both values appear in the same
			// numeric form.
			if (value.Equals(_maxMeasPointDistance)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49303) + TABLE + StringTable.pao(49327) +
									_maxMeasPointDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(49316) + _id);
			_maxMeasPointDistance = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49303) + TABLE + StringTable.pao(49327) +
									  _maxMeasPointDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(49316) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// TolMP
	/// </summary>
	public override double ToleranceMeasPointDistance
	{
		get => _toleranceMeasPointDistance;
		set
		{
			// Any double passes. The value is not compared with the min or max distance.
			if (value.Equals(_toleranceMeasPointDistance)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49335) + TABLE + StringTable.pao(49359) +
									_toleranceMeasPointDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(49348) + _id);
			_toleranceMeasPointDistance = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49335) + TABLE + StringTable.pao(49359) +
									  _toleranceMeasPointDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(49348) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	public override SlabTrackCalcStartType CalculationStartType
	{
		get => _calculationStartType;
		set
		{
			var oldValue = _calculationStartType;
			// The start type does not clear or check CalculationStartChainage or
			// CalculationStartPointName. All three are stored independently.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49367) + TABLE + StringTable.pao(49391) +
									Convert.ToInt32(_calculationStartType) + StringTable.pao(49380) + _id);
			_calculationStartType = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				// Written as Convert.ToInt32 of the enum and read back through Enum.ToObject in
				// FromReader, so the numbering of members must stay fixed.
				command.CommandText = StringTable.pao(49367) + TABLE + StringTable.pao(49391) +
									  Convert.ToInt32(_calculationStartType) + StringTable.pao(49380) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// BerStartKM
	/// </summary>
	public override double CalculationStartChainage
	{
		get => _calculationStartChainage;
		set
		{
			// Changing the start type does not clear this value, and setting it does not change
			// the start type.
			if (value.Equals(_calculationStartChainage)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49399) + TABLE + StringTable.pao(49935) +
									_calculationStartChainage.ToString(databaseContext.NumberFormat) + StringTable.pao(49924) + _id);
			_calculationStartChainage = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49399) + TABLE + StringTable.pao(49935) +
									  _calculationStartChainage.ToString(databaseContext.NumberFormat) + StringTable.pao(49924) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// StartPunktName
	/// </summary>
	public override string CalculationStartPointName
	{
		get => _calculationStartPointName;
		set
		{
			// Ordinal string comparison: a point name that differs only in case is written as a
			// new value.
			if (value.Equals(_calculationStartPointName)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49943) + TABLE + StringTable.pao(49967) + _id,
									new SQLiteParameter(StringTable.pao(49970), _calculationStartPointName));
			_calculationStartPointName = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				var command2 = command;
				var commandText = StringTable.pao(49943) + TABLE + StringTable.pao(49967) + _id;
				command2.CommandText = commandText;
				// Bound as a parameter under the same name as in the undo entry above.
				command.Parameters.Add(new SQLiteParameter(StringTable.pao(49970), _calculationStartPointName));
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	public override SignOfDifferences SignOfDifferences
	{
		get => _signOfDifferences;
		set
		{
			var oldValue = _signOfDifferences;
			// An unchanged sign returns before anything is pushed or written.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49995) + TABLE + StringTable.pao(49987) + Convert.ToInt32(_signOfDifferences) +
									StringTable.pao(50008) + _id);
			_signOfDifferences = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49995) + TABLE + StringTable.pao(49987) + Convert.ToInt32(_signOfDifferences) +
									  StringTable.pao(50008) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// N_Kom
	/// </summary>
	public override int DecPlacesCount
	{
		get => _decPlacesCount;
		set
		{
			var oldValue = _decPlacesCount;
			// No bound is applied. Values like -1 or 20 are stored as given.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50027) + TABLE + StringTable.pao(50019) + _decPlacesCount + StringTable.pao(50040) + _id);
			_decPlacesCount = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				// The count goes in as digits. The undo entry above holds the previous count in
				// the same text shape.
				command.CommandText = StringTable.pao(50027) + TABLE + StringTable.pao(50019) + _decPlacesCount + StringTable.pao(50040) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	public override GaugeErrorDistributionMethod GaugeErrorDistribution
	{
		get => _gaugeErrorDistribution;
		set
		{
			var oldValue = _gaugeErrorDistribution;
			// Compared with == on the enum. A repeated assignment of the same member does nothing.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50059) + TABLE + StringTable.pao(50051) + Convert.ToInt32(_gaugeErrorDistribution) +
									StringTable.pao(50072) + _id);
			_gaugeErrorDistribution = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				// Stored as its integer value. FromReader turns column 26 back into this enum.
				command.CommandText = StringTable.pao(50059) + TABLE + StringTable.pao(50051) +
									  Convert.ToInt32(_gaugeErrorDistribution) + StringTable.pao(50072) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// Pfeilhöhen für linke und rechte Schiene berechnen
	/// </summary>
	public override bool CalcVersinesLeftAndRightRails
	{
		get => _calcVersinesLeftAndRightRails;
		set
		{
			// Boolean options have no column of their own. The field is set first, so
			// GetSelectionMask below sees the new value.
			var oldValue = _calcVersinesLeftAndRightRails;
			// Example: with stored mask 0, turning this on rebuilds 1 and writes it. Turning it
			// off again rebuilds 0.
			if (value == oldValue) return;
			// No undo entry is pushed here. SaveSelectionMask pushes the old mask.
			_calcVersinesLeftAndRightRails = value;
			// The rebuilt mask, not a single bit, is passed on, so SaveSelectionMask can compare
			// the whole value with the stored one.
			SaveSelectionMask(GetSelectionMask());
		}
	}


	/// <summary>
	/// ToleranzDzH
	/// </summary>
	public override double ToleranceDeltaHeight
	{
		get => _toleranceDeltaHeight;
		set
		{
			// Any double passes, including 0 and negative values. There is no range check before
			// the write.
			if (value.Equals(_toleranceDeltaHeight)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50091) + TABLE + StringTable.pao(50083) +
									_toleranceDeltaHeight.ToString(databaseContext.NumberFormat) + StringTable.pao(50104) + _id);
			_toleranceDeltaHeight = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50091) + TABLE + StringTable.pao(50083) +
									  _toleranceDeltaHeight.ToString(databaseContext.NumberFormat) + StringTable.pao(50104) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// ToleranzDzL
	/// </summary>
	public override double ToleranceDeltaLateral
	{
		get => _toleranceDeltaLateral;
		set
		{
			// Stored independently of ToleranceDeltaHeight. Each tolerance has its own statement
			// and undo entry.
			if (value.Equals(_toleranceDeltaLateral)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50123) + TABLE + StringTable.pao(50115) +
									_toleranceDeltaLateral.ToString(databaseContext.NumberFormat) + StringTable.pao(50136) + _id);
			_toleranceDeltaLateral = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50123) + TABLE + StringTable.pao(50115) +
									  _toleranceDeltaLateral.ToString(databaseContext.NumberFormat) + StringTable.pao(50136) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// ToleranzDuz
	/// </summary>
	public override double ToleranceDeltaCantMin
	{
		get => _toleranceDeltaCantMin;
		set
		{
			// Min and max cant tolerances are set independently. Nothing keeps the minimum at or
			// below the maximum.
			if (value.Equals(_toleranceDeltaCantMin)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50155) + TABLE + StringTable.pao(50147) +
									_toleranceDeltaCantMin.ToString(databaseContext.NumberFormat) + StringTable.pao(50168) + _id);
			_toleranceDeltaCantMin = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50155) + TABLE + StringTable.pao(50147) +
									  _toleranceDeltaCantMin.ToString(databaseContext.NumberFormat) + StringTable.pao(50168) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	public override double ToleranceDeltaCantMax
	{
		get => _toleranceDeltaCantMax;
		set
		{
			// Counterpart of ToleranceDeltaCantMin, with its own undo entry. Undoing one leaves
			// the other as it is.
			if (value.Equals(_toleranceDeltaCantMax)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49675) + TABLE + StringTable.pao(49667) +
									_toleranceDeltaCantMax.ToString(databaseContext.NumberFormat) + StringTable.pao(49688) + _id);
			_toleranceDeltaCantMax = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49675) + TABLE + StringTable.pao(49667) +
									  _toleranceDeltaCantMax.ToString(databaseContext.NumberFormat) + StringTable.pao(49688) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// ToleranzDsp
	/// </summary>
	public override double ToleranceDeltaGaugeMin
	{
		get => _toleranceDeltaGaugeMin;
		set
		{
			// Min and max gauge tolerances are separate setters. Their relative order is not
			// checked here.
			if (value.Equals(_toleranceDeltaGaugeMin)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49707) + TABLE + StringTable.pao(49699) +
									_toleranceDeltaGaugeMin.ToString(databaseContext.NumberFormat) + StringTable.pao(49720) + _id);
			_toleranceDeltaGaugeMin = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49707) + TABLE + StringTable.pao(49699) +
									  _toleranceDeltaGaugeMin.ToString(databaseContext.NumberFormat) + StringTable.pao(49720) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// ToleranzDspMax
	/// </summary>
	public override double ToleranceDeltaGaugeMax
	{
		get => _toleranceDeltaGaugeMax;
		set
		{
			// The undo entry holds the old maximum formatted through NumberFormat, matching the
			// form used by the write.
			if (value.Equals(_toleranceDeltaGaugeMax)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49739) + TABLE + StringTable.pao(49731) +
									_toleranceDeltaGaugeMax.ToString(databaseContext.NumberFormat) + StringTable.pao(49752) + _id);
			_toleranceDeltaGaugeMax = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49739) + TABLE + StringTable.pao(49731) +
									  _toleranceDeltaGaugeMax.ToString(databaseContext.NumberFormat) + StringTable.pao(49752) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// ToleranzKo
	/// </summary>
	public override double ToleranceTwist
	{
		get => _toleranceTwist;
		set
		{
			// Any double passes the equality check. Only an exact match with the stored value
			// skips the write.
			if (value.Equals(_toleranceTwist)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49771) + TABLE + StringTable.pao(49763) +
									_toleranceTwist.ToString(databaseContext.NumberFormat) + StringTable.pao(49784) + _id);
			_toleranceTwist = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49771) + TABLE + StringTable.pao(49763) +
									  _toleranceTwist.ToString(databaseContext.NumberFormat) + StringTable.pao(49784) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// ToleranzSpä
	/// </summary>
	public override double ToleranceGaugeChange
	{
		get => _toleranceGaugeChange;
		set
		{
			// Written regardless of ApplyGaugeChangeCalc. The tolerance is stored even while that
			// option is off.
			if (value.Equals(_toleranceGaugeChange)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49803) + TABLE + StringTable.pao(49795) +
									_toleranceGaugeChange.ToString(databaseContext.NumberFormat) + StringTable.pao(49816) + _id);
			_toleranceGaugeChange = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49803) + TABLE + StringTable.pao(49795) +
									  _toleranceGaugeChange.ToString(databaseContext.NumberFormat) + StringTable.pao(49816) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// ToleranzSeKv
	/// </summary>
	public override double ToleranceShortVertChord
	{
		get => _toleranceShortVertChord;
		set
		{
			// Short and long vertical chord tolerances are independent values with separate
			// statements.
			if (value.Equals(_toleranceShortVertChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49835) + TABLE + StringTable.pao(49827) +
									_toleranceShortVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(49848) + _id);
			_toleranceShortVertChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49835) + TABLE + StringTable.pao(49827) +
									  _toleranceShortVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(49848) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// ToleranzLkv
	/// </summary>
	public override double ToleranceLongVertChord
	{
		get => _toleranceLongVertChord;
		set
		{
			// No check against ToleranceShortVertChord. A long-chord tolerance below the short one
			// is accepted.
			if (value.Equals(_toleranceLongVertChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49867) + TABLE + StringTable.pao(49859) +
									_toleranceLongVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(49880) + _id);
			_toleranceLongVertChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49867) + TABLE + StringTable.pao(49859) +
									  _toleranceLongVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(49880) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// TolSehkz
	/// </summary>
	public override double ToleranceShortHorChord
	{
		get => _toleranceShortHorChord;
		set
		{
			// Compared with Equals, so values that differ only in the last bit still cause a
			// write.
			if (value.Equals(_toleranceShortHorChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(49899) + TABLE + StringTable.pao(49891) +
									_toleranceShortHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(49912) + _id);
			_toleranceShortHorChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(49899) + TABLE + StringTable.pao(49891) +
									  _toleranceShortHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(49912) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// TolLegkz
	/// </summary>
	public override double ToleranceLongHorChord
	{
		get => _toleranceLongHorChord;
		set
		{
			// Same pattern as the other horizontal chord setter: undo entry with the old value,
			// field update, then one write.
			if (value.Equals(_toleranceLongHorChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50443) + TABLE + StringTable.pao(50435) +
									_toleranceLongHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50456) + _id);
			_toleranceLongHorChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50443) + TABLE + StringTable.pao(50435) +
									  _toleranceLongHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50456) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// VzTolDzH
	/// </summary>
	public override double UsedPercentToleranceDeltaHeight
	{
		get => _usedPercentToleranceDeltaHeight;
		set
		{
			// No range check is made on the used-percent values. 150 or -5 would be stored as
			// given.
			if (value.Equals(_usedPercentToleranceDeltaHeight)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50475) + TABLE + StringTable.pao(50467) +
									_usedPercentToleranceDeltaHeight.ToString(databaseContext.NumberFormat) + StringTable.pao(50488) + _id);
			_usedPercentToleranceDeltaHeight = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50475) + TABLE + StringTable.pao(50467) +
									  _usedPercentToleranceDeltaHeight.ToString(databaseContext.NumberFormat) + StringTable.pao(50488) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// VzTolDzL
	/// </summary>
	public override double UsedPercentToleranceDeltaLateral
	{
		get => _usedPercentToleranceDeltaLateral;
		set
		{
			// Stored independently of the matching tolerance. Changing one never rescales the
			// other.
			if (value.Equals(_usedPercentToleranceDeltaLateral)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50507) + TABLE + StringTable.pao(50499) +
									_usedPercentToleranceDeltaLateral.ToString(databaseContext.NumberFormat) + StringTable.pao(50520) + _id);
			_usedPercentToleranceDeltaLateral = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50507) + TABLE + StringTable.pao(50499) +
									  _usedPercentToleranceDeltaLateral.ToString(databaseContext.NumberFormat) + StringTable.pao(50520) +
									  _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// VzTolDzu
	/// </summary>
	public override double UsedPercentToleranceDeltaCant
	{
		get => _usedPercentToleranceDeltaCant;
		set
		{
			// A single used-percent value covers cant, while there are two cant tolerances, min
			// and max.
			if (value.Equals(_usedPercentToleranceDeltaCant)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50539) + TABLE + StringTable.pao(50531) +
									_usedPercentToleranceDeltaCant.ToString(databaseContext.NumberFormat) + StringTable.pao(50552) + _id);
			_usedPercentToleranceDeltaCant = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50539) + TABLE + StringTable.pao(50531) +
									  _usedPercentToleranceDeltaCant.ToString(databaseContext.NumberFormat) + StringTable.pao(50552) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// VzTolDsp
	/// </summary>
	public override double UsedPercentToleranceDeltaGauge
	{
		get => _usedPercentToleranceDeltaGauge;
		set
		{
			// A single used-percent value covers gauge, alongside the separate min and max gauge
			// tolerances.
			if (value.Equals(_usedPercentToleranceDeltaGauge)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50571) + TABLE + StringTable.pao(50563) +
									_usedPercentToleranceDeltaGauge.ToString(databaseContext.NumberFormat) + StringTable.pao(50584) + _id);
			_usedPercentToleranceDeltaGauge = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50571) + TABLE + StringTable.pao(50563) +
									  _usedPercentToleranceDeltaGauge.ToString(databaseContext.NumberFormat) + StringTable.pao(50584) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// VzTolko
	/// </summary>
	public override double UsedPercentToleranceTwist
	{
		get => _usedPercentToleranceTwist;
		set
		{
			// Stored whether or not ApplyTwistCalc is on. No setter here looks at another.
			if (value.Equals(_usedPercentToleranceTwist)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50603) + TABLE + StringTable.pao(50595) +
									_usedPercentToleranceTwist.ToString(databaseContext.NumberFormat) + StringTable.pao(50616) + _id);
			_usedPercentToleranceTwist = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50603) + TABLE + StringTable.pao(50595) +
									  _usedPercentToleranceTwist.ToString(databaseContext.NumberFormat) + StringTable.pao(50616) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// VzTolSpä
	/// </summary>
	public override double UsedPercentToleranceGaugeChange
	{
		get => _usedPercentToleranceGaugeChange;
		set
		{
			// Stored whether or not ApplyGaugeChangeCalc is on.
			if (value.Equals(_usedPercentToleranceGaugeChange)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50635) + TABLE + StringTable.pao(50627) +
									_usedPercentToleranceGaugeChange.ToString(databaseContext.NumberFormat) + StringTable.pao(50648) + _id);
			_usedPercentToleranceGaugeChange = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50635) + TABLE + StringTable.pao(50627) +
									  _usedPercentToleranceGaugeChange.ToString(databaseContext.NumberFormat) + StringTable.pao(50648) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// VzTolSekv
	/// </summary>
	public override double UsedPercentToleranceShortVertChord
	{
		get => _usedPercentToleranceShortVertChord;
		set
		{
			// The undo entry and the write share one text shape and differ only in the formatted
			// number.
			if (value.Equals(_usedPercentToleranceShortVertChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50667) + TABLE + StringTable.pao(50659) +
									_usedPercentToleranceShortVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50680) +
									_id);
			_usedPercentToleranceShortVertChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50667) + TABLE + StringTable.pao(50659) +
									  _usedPercentToleranceShortVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50680) +
									  _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	public override double UsedPercentToleranceLongVertChord
	{
		get => _usedPercentToleranceLongVertChord;
		set
		{
			// Same pattern as the short vertical chord value, with its own statement text.
			if (value.Equals(_usedPercentToleranceLongVertChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50187) + TABLE + StringTable.pao(50179) +
									_usedPercentToleranceLongVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50200) +
									_id);
			_usedPercentToleranceLongVertChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50187) + TABLE + StringTable.pao(50179) +
									  _usedPercentToleranceLongVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50200) +
									  _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// VzTolSehkz
	/// </summary>
	public override double UsedPercentToleranceShortHorChord
	{
		get => _usedPercentToleranceShortHorChord;
		set
		{
			// Compared with Equals. NaN set twice counts as unchanged the second time.
			if (value.Equals(_usedPercentToleranceShortHorChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50219) + TABLE + StringTable.pao(50211) +
									_usedPercentToleranceShortHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50232) +
									_id);
			_usedPercentToleranceShortHorChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50219) + TABLE + StringTable.pao(50211) +
									  _usedPercentToleranceShortHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50232) +
									  _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// VzTolLegkz
	/// </summary>
	public override double UsedPercentToleranceLongHorChord
	{
		get => _usedPercentToleranceLongHorChord;
		set
		{
			// The last of the ten used-percent values. Like the others, it is written as a
			// formatted double with no bounds.
			if (value.Equals(_usedPercentToleranceLongHorChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50251) + TABLE + StringTable.pao(50243) +
									_usedPercentToleranceLongHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50264) +
									_id);
			_usedPercentToleranceLongHorChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50251) + TABLE + StringTable.pao(50243) +
									  _usedPercentToleranceLongHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50264) +
									  _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// LaengeSekv
	/// </summary>
	public override double LengthShortVertChord
	{
		get => _lengthShortVertChord;
		set
		{
			// Any double is written. Zero or negative lengths are not rejected here.
			if (value.Equals(_lengthShortVertChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50283) + TABLE + StringTable.pao(50275) +
									_lengthShortVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50296) + _id);
			_lengthShortVertChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50283) + TABLE + StringTable.pao(50275) +
									  _lengthShortVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50296) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// LaengeLkv
	/// </summary>
	public override double LengthLongVertChord
	{
		get => _lengthLongVertChord;
		set
		{
			// The long chord length is not checked against the short one. Each length has its own
			// statement.
			if (value.Equals(_lengthLongVertChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50315) + TABLE + StringTable.pao(50307) +
									_lengthLongVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50328) + _id);
			_lengthLongVertChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50315) + TABLE + StringTable.pao(50307) +
									  _lengthLongVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50328) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// LaengeSehkz
	/// </summary>
	public override double LengthShortHorChord
	{
		get => _lengthShortHorChord;
		set
		{
			// Stored independently of DistToProofPointShortHorChord. Nothing checks that the
			// distance fits within this length.
			if (value.Equals(_lengthShortHorChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50347) + TABLE + StringTable.pao(50339) +
									_lengthShortHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50360) + _id);
			_lengthShortHorChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50347) + TABLE + StringTable.pao(50339) +
									  _lengthShortHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50360) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// Lengkz
	/// </summary>
	public override double LengthLongHorChord
	{
		get => _lengthLongHorChord;
		set
		{
			// Same setter shape as the other three lengths: undo entry with the old value, field
			// update, then one write.
			if (value.Equals(_lengthLongHorChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50379) + TABLE + StringTable.pao(50371) +
									_lengthLongHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50392) + _id);
			_lengthLongHorChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50379) + TABLE + StringTable.pao(50371) +
									  _lengthLongHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50392) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// MdEPkv
	/// </summary>
	public override double DistToProofPointShortVertChord
	{
		get => _distToProofPointShortVertChord;
		set
		{
			// The distance is not compared with LengthShortVertChord. Any double is accepted.
			if (value.Equals(_distToProofPointShortVertChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50411) + TABLE + StringTable.pao(50403) +
									_distToProofPointShortVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50424) + _id);
			_distToProofPointShortVertChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50411) + TABLE + StringTable.pao(50403) +
									  _distToProofPointShortVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50424) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	public override double DistToProofPointLongVertChord
	{
		get => _distToProofPointLongVertChord;
		set
		{
			// Written through NumberFormat in both the undo entry and the write, so both texts use
			// the same number form.
			if (value.Equals(_distToProofPointLongVertChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50955) + TABLE + StringTable.pao(50947) +
									_distToProofPointLongVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50968) + _id);
			_distToProofPointLongVertChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50955) + TABLE + StringTable.pao(50947) +
									  _distToProofPointLongVertChord.ToString(databaseContext.NumberFormat) + StringTable.pao(50968) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// MdEPsvh
	/// </summary>
	public override double DistToProofPointShortHorChord
	{
		get => _distToProofPointShortHorChord;
		set
		{
			// Independent of LengthShortHorChord. Setting either one never changes the other.
			if (value.Equals(_distToProofPointShortHorChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50987) + TABLE + StringTable.pao(50979) +
									_distToProofPointShortHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(51000) + _id);
			_distToProofPointShortHorChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50987) + TABLE + StringTable.pao(50979) +
									  _distToProofPointShortHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(51000) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// MdEPlvh
	/// </summary>
	public override double DistToProofPointLongHorChord
	{
		get => _distToProofPointLongHorChord;
		set
		{
			// The last distance field. Its undo entry restores only this value.
			if (value.Equals(_distToProofPointLongHorChord)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(51019) + TABLE + StringTable.pao(51011) +
									_distToProofPointLongHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(51032) + _id);
			_distToProofPointLongHorChord = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(51019) + TABLE + StringTable.pao(51011) +
									  _distToProofPointLongHorChord.ToString(databaseContext.NumberFormat) + StringTable.pao(51032) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	public override bool ApplyTwistCalc
	{
		get => _applyTwistCalc;
		set
		{
			// Same pattern as CalcVersinesLeftAndRightRails. The twist flag lives in bit 1 of the
			// stored mask.
			var oldValue = _applyTwistCalc;
			// Example: from stored mask 1, turning twist on rebuilds 1 + 2 = 3 and writes it.
			if (value == oldValue) return;
			_applyTwistCalc = value;
			// The field was set on the line above, so the rebuilt mask already carries the new
			// twist bit.
			SaveSelectionMask(GetSelectionMask());
		}
	}

	public override SlabTrackCalcMethod TwistCalcMethod
	{
		get => _twistCalcMethod;
		set
		{
			var oldValue = _twistCalcMethod;
			// Compared with == on the enum. Switching to another member pushes the old member's
			// number as the undo value.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(51051) + TABLE + StringTable.pao(51043) + Convert.ToInt32(_twistCalcMethod) +
									StringTable.pao(51064) + _id);
			_twistCalcMethod = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				// Convert.ToInt32 writes the member's number. FromReader maps column 57 back
				// through Enum.ToObject.
				command.CommandText = StringTable.pao(51051) + TABLE + StringTable.pao(51043) + Convert.ToInt32(_twistCalcMethod) +
									  StringTable.pao(51064) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// KoFKA
	/// </summary>
	public override double TwistCalcFixDistance
	{
		get => _twistCalcFixDistance;
		set
		{
			// Stored whether or not ApplyTwistCalc is on, and whatever TwistCalcMethod holds. The
			// setters do not look at each other.
			if (value.Equals(_twistCalcFixDistance)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(51083) + TABLE + StringTable.pao(51075) + _twistCalcFixDistance.ToString(databaseContext.NumberFormat) +
									StringTable.pao(51096) + _id);
			_twistCalcFixDistance = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(51083) + TABLE + StringTable.pao(51075) +
									  _twistCalcFixDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(51096) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// SpäKRQ
	/// </summary>
	public override bool ApplyGaugeChangeCalc
	{
		get => _applyGaugeChangeCalc;
		set
		{
			// Stored in bit 2 of the mask.
			var oldValue = _applyGaugeChangeCalc;
			// Example: from 3, turning this on gives 3 + 4 = 7. Turning it off from 7 clears the
			// bit worth 4 and gives 3.
			if (value == oldValue) return;
			_applyGaugeChangeCalc = value;
			// Goes through the same save path as the other four flags, so one mask write covers
			// all five options.
			SaveSelectionMask(GetSelectionMask());
		}
	}


	/// <summary>
	/// SpäKRM
	/// </summary>
	public override SlabTrackCalcMethod GaugeChangeCalcMethod
	{
		get => _gaugeChangeCalcMethod;
		set
		{
			var oldValue = _gaugeChangeCalcMethod;
			// Uses the same enum type as TwistCalcMethod, but is stored separately, and FromReader
			// reads it from column 59.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(51115) + TABLE + StringTable.pao(51107) + Convert.ToInt32(_gaugeChangeCalcMethod) +
									StringTable.pao(51128) + _id);
			_gaugeChangeCalcMethod = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				// The number of the enum member goes into the text, and the undo entry above holds
				// the previous member's number.
				command.CommandText = StringTable.pao(51115) + TABLE + StringTable.pao(51107) +
									  Convert.ToInt32(_gaugeChangeCalcMethod) + StringTable.pao(51128) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// SpäKFA
	/// </summary>
	public override double GaugeChangeCalcFixDistance
	{
		get => _gaugeChangeCalcFixDistance;
		set
		{
			// Kept independently of GaugeChangeCalcMethod and ApplyGaugeChangeCalc. The value
			// stays stored when either one changes.
			if (value.Equals(_gaugeChangeCalcFixDistance)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(51147) + TABLE + StringTable.pao(51139) +
									_gaugeChangeCalcFixDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(51160) + _id);
			_gaugeChangeCalcFixDistance = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(51147) + TABLE + StringTable.pao(51139) +
									  _gaugeChangeCalcFixDistance.ToString(databaseContext.NumberFormat) + StringTable.pao(51160) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// MaxD
	/// </summary>
	public override int MaxIterationsCorrectionList
	{
		get => _maxIterationsCorrectionList;
		set
		{
			var oldValue = _maxIterationsCorrectionList;
			// Zero and negative counts are written as given. There is no lower bound here.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(51179) + TABLE + StringTable.pao(51171) + _maxIterationsCorrectionList +
									StringTable.pao(51192) + _id);
			_maxIterationsCorrectionList = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				// Digits only: an int in the text needs no format provider and no parameter.
				command.CommandText = StringTable.pao(51179) + TABLE + StringTable.pao(51171) + _maxIterationsCorrectionList +
									  StringTable.pao(51192) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// SeitenlageknorrMin
	/// </summary>
	public override double LateralCorrectionMinValue
	{
		get => _lateralCorrectionMinValue;
		set
		{
			// Min and max lateral values are separate setters. Nothing keeps the minimum below the
			// maximum.
			if (value.Equals(_lateralCorrectionMinValue)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50699) + TABLE + StringTable.pao(50691) +
									_lateralCorrectionMinValue.ToString(databaseContext.NumberFormat) + StringTable.pao(50712) + _id);
			_lateralCorrectionMinValue = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50699) + TABLE + StringTable.pao(50691) +
									  _lateralCorrectionMinValue.ToString(databaseContext.NumberFormat) + StringTable.pao(50712) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// SeitenlageknickMax
	/// </summary>
	public override double LateralCorrectionMaxValue
	{
		get => _lateralCorrectionMaxValue;
		set
		{
			// Counterpart of LateralCorrectionMinValue, with its own undo entry.
			if (value.Equals(_lateralCorrectionMaxValue)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50731) + TABLE + StringTable.pao(50723) +
									_lateralCorrectionMaxValue.ToString(databaseContext.NumberFormat) + StringTable.pao(50744) + _id);
			_lateralCorrectionMaxValue = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50731) + TABLE + StringTable.pao(50723) +
									  _lateralCorrectionMaxValue.ToString(databaseContext.NumberFormat) + StringTable.pao(50744) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// HöhenlageknickMin
	/// </summary>
	public override double HeightCorrectionMinValue
	{
		get => _heightCorrectionMinValue;
		set
		{
			// Min and max height values are set independently, like the lateral pair.
			if (value.Equals(_heightCorrectionMinValue)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50763) + TABLE + StringTable.pao(50755) +
									_heightCorrectionMinValue.ToString(databaseContext.NumberFormat) + StringTable.pao(50776) + _id);
			_heightCorrectionMinValue = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50763) + TABLE + StringTable.pao(50755) +
									  _heightCorrectionMinValue.ToString(databaseContext.NumberFormat) + StringTable.pao(50776) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// HöhenlageknickMax
	/// </summary>
	public override double HeightCorrectionMaxValue
	{
		get => _heightCorrectionMaxValue;
		set
		{
			// The last of the four correction bounds. Its undo entry restores only this one value.
			if (value.Equals(_heightCorrectionMaxValue)) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50795) + TABLE + StringTable.pao(50787) +
									_heightCorrectionMaxValue.ToString(databaseContext.NumberFormat) + StringTable.pao(50808) + _id);
			_heightCorrectionMaxValue = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50795) + TABLE + StringTable.pao(50787) +
									  _heightCorrectionMaxValue.ToString(databaseContext.NumberFormat) + StringTable.pao(50808) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// DateiLogoImage
	/// </summary>
	public override bool UseLogoImageFile
	{
		get => _useLogoImageFile;
		set
		{
			// Stored in bit 3 of the mask. The file name itself has its own column.
			var oldValue = _useLogoImageFile;
			// Example: from 7, turning the logo on gives 7 + 8 = 15.
			if (value == oldValue) return;
			_useLogoImageFile = value;
			// Only the mask is written. The logo file name column is left as it is.
			SaveSelectionMask(GetSelectionMask());
		}
	}


	/// <summary>
	/// DateinameLogoImage
	/// </summary>
	public override string FileNameLogoImageFile
	{
		get => _fileNameLogoImageFile;
		set
		{
			// Uses ==, so a null file name can be set and stored.
			if (value == _fileNameLogoImageFile) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50827) + TABLE + StringTable.pao(50819) + _id,
									new SQLiteParameter(StringTable.pao(50854), _fileNameLogoImageFile));
			// Changing the file name does not turn UseLogoImageFile on or off. The two are set
			// independently.
			_fileNameLogoImageFile = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				var command2 = command;
				var commandText = StringTable.pao(50827) + TABLE + StringTable.pao(50819) + _id;
				command2.CommandText = commandText;
				// Bound as a parameter, so a path with quotes or spaces reaches the row unchanged.
				command.Parameters.Add(new SQLiteParameter(StringTable.pao(50854), _fileNameLogoImageFile));
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// blnZeigeIstSolldiffO
	/// </summary>
	public override bool DisplayDiffAbsGeometryOnRightSide
	{
		get => _displayDiffAbsGeometryOnRightSide;
		set
		{
			// Stored in bit 4 of the mask.
			var oldValue = _displayDiffAbsGeometryOnRightSide;
			// Example: from 15, turning this on gives 15 + 16 = 31, with all five option bits set.
			if (value == oldValue) return;
			_displayDiffAbsGeometryOnRightSide = value;
			// Rebuilds from all five fields, so any bit above 4 read from the row is not part of
			// what is written.
			SaveSelectionMask(GetSelectionMask());
		}
	}

	/// <summary>
	/// ÜbersichtTolÜdzLAnz
	/// </summary>
	public override int TolExceedDeltaLateralCount
	{
		get => _tolExceedDeltaLateralCount;
		set
		{
			// The breach counts are stored values set by the caller. Nothing in this class
			// recomputes them from the points.
			var oldValue = _tolExceedDeltaLateralCount;
			// An equal count returns early, so writing the same total again pushes no undo entry.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50879) + TABLE + StringTable.pao(50871) + _tolExceedDeltaLateralCount +
									StringTable.pao(50892) + _id);
			_tolExceedDeltaLateralCount = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50879) + TABLE + StringTable.pao(50871) + _tolExceedDeltaLateralCount +
									  StringTable.pao(50892) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// ÜbersichtTolÜsehkzAnz
	/// </summary>
	public override int TolExceedShortHorChordCount
	{
		get => _tolExceedShortHorChordCount;
		set
		{
			var oldValue = _tolExceedShortHorChordCount;
			// Stored independently of the other nine counts. Each has its own statement and undo
			// entry.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50911) + TABLE + StringTable.pao(50903) + _tolExceedShortHorChordCount +
									StringTable.pao(50924) + _id);
			_tolExceedShortHorChordCount = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50911) + TABLE + StringTable.pao(50903) + _tolExceedShortHorChordCount +
									  StringTable.pao(50924) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// ÜbersichtTolÜlegkzAnz
	/// </summary>
	public override int TolExceedLongHorChordCount
	{
		get => _tolExceedLongHorChordCount;
		set
		{
			var oldValue = _tolExceedLongHorChordCount;
			// Negative counts are not rejected. Any int is written as digits.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(50943) + TABLE + StringTable.pao(50935) + _tolExceedLongHorChordCount +
									StringTable.pao(55564) + _id);
			_tolExceedLongHorChordCount = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(50943) + TABLE + StringTable.pao(50935) + _tolExceedLongHorChordCount +
									  StringTable.pao(55564) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// ÜbersichtTolDspAnz
	/// </summary>
	public override int TolExceedGaugeDiffCount
	{
		get => _tolExceedGaugeDiffCount;
		set
		{
			var oldValue = _tolExceedGaugeDiffCount;
			// One count for gauge difference, although gauge has separate min and max tolerances.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(55583) + TABLE + StringTable.pao(55575) + _tolExceedGaugeDiffCount +
									StringTable.pao(55596) + _id);
			_tolExceedGaugeDiffCount = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(55583) + TABLE + StringTable.pao(55575) + _tolExceedGaugeDiffCount +
									  StringTable.pao(55596) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// ÜbersichtTolSpäAnz
	/// </summary>
	public override int TolExceedGaugeChangeCount
	{
		get => _tolExceedGaugeChangeCount;
		set
		{
			var oldValue = _tolExceedGaugeChangeCount;
			// Written whether or not ApplyGaugeChangeCalc is on.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(55615) + TABLE + StringTable.pao(55607) + _tolExceedGaugeChangeCount +
									StringTable.pao(55628) + _id);
			_tolExceedGaugeChangeCount = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(55615) + TABLE + StringTable.pao(55607) + _tolExceedGaugeChangeCount +
									  StringTable.pao(55628) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// ÜbersichtTolÜdzHAnz
	/// </summary>
	public override int TolExceedDeltaHeightCount
	{
		get => _tolExceedDeltaHeightCount;
		set
		{
			var oldValue = _tolExceedDeltaHeightCount;
			// The undo entry stores the previous count as digits in the same text shape as the
			// write.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(55647) + TABLE + StringTable.pao(55639) + _tolExceedDeltaHeightCount +
									StringTable.pao(55660) + _id);
			_tolExceedDeltaHeightCount = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(55647) + TABLE + StringTable.pao(55639) + _tolExceedDeltaHeightCount +
									  StringTable.pao(55660) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// ÜbersichtTolÜsekvAnz
	/// </summary>
	public override int TolExceedShortVertChordCount
	{
		get => _tolExceedShortVertChordCount;
		set
		{
			var oldValue = _tolExceedShortVertChordCount;
			// Counts follow the field order in the insert and in FromReader, not the order of
			// Init's parameters.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(55679) + TABLE + StringTable.pao(55671) + _tolExceedShortVertChordCount +
									StringTable.pao(55692) + _id);
			_tolExceedShortVertChordCount = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(55679) + TABLE + StringTable.pao(55671) + _tolExceedShortVertChordCount +
									  StringTable.pao(55692) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// ÜbersichtTolÜlekvAnz
	/// </summary>
	public override int TolExceedLongVertChordCount
	{
		get => _tolExceedLongVertChordCount;
		set
		{
			var oldValue = _tolExceedLongVertChordCount;
			// Same pattern as the short vertical chord count, with its own statement text.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(55711) + TABLE + StringTable.pao(55703) + _tolExceedLongVertChordCount +
									StringTable.pao(55724) + _id);
			_tolExceedLongVertChordCount = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(55711) + TABLE + StringTable.pao(55703) + _tolExceedLongVertChordCount +
									  StringTable.pao(55724) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}


	/// <summary>
	/// ÜbersichtTolÜduzAnz
	/// </summary>
	public override int TolExceedDeltaCantCount
	{
		get => _tolExceedDeltaCantCount;
		set
		{
			var oldValue = _tolExceedDeltaCantCount;
			// One count for cant, alongside the two cant tolerances, min and max.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(55743) + TABLE + StringTable.pao(55735) + _tolExceedDeltaCantCount +
									StringTable.pao(55756) + _id);
			_tolExceedDeltaCantCount = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(55743) + TABLE + StringTable.pao(55735) + _tolExceedDeltaCantCount +
									  StringTable.pao(55756) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	public override int TolExceedTwistCount
	{
		get => _tolExceedTwistCount;
		set
		{
			var oldValue = _tolExceedTwistCount;
			// The last breach count. In the insert and in FromReader it sits right before the
			// selection mask.
			if (value == oldValue) return;
			if (UndoEnabled)
				UndoStack.PushBack(StringTable.pao(55775) + TABLE + StringTable.pao(55767) + _tolExceedTwistCount +
									StringTable.pao(55788) + _id);
			_tolExceedTwistCount = value;
			var command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.pao(55775) + TABLE + StringTable.pao(55767) + _tolExceedTwistCount +
									  StringTable.pao(55788) + _id;
				command.ExecuteNonQuery();
			}
			finally
			{
				command?.Dispose();
			}

			databaseContext.DbManager.Close();
		}
	}

	#endregion

	#region Methoden

	/// <param name="name">Name</param>
	/// <param name="datasource">Datenquelle</param>
	/// <param name="referenceTrack">Referenzgleis</param>
	/// <param name="company">Firma</param>
	/// <param name="slabTrackConstructionType">Plattenbeschreibung</param>
	/// <param name="description">Beschreibung</param>
	/// <param name="measureDate">Messdatum</param>
	/// <param name="measuredBy">Gemessen durch</param>
	/// <param name="acceptedDate">Geprüft am</param>
	/// <param name="acceptedBy">Geprüft durch</param>
	/// <param name="instrument">Messmittel</param>
	/// <param name="zeroChainage">NullKM</param>
	/// <param name="reportType">ProtokollArt</param>
	/// <param name="minSleeperDistance">MinSchwF</param>
	/// <param name="maxSleeperDistance">MaxSchwF</param>
	/// <param name="toleranceSleeperDistance">TolSchwF</param>
	/// <param name="everyNthSleeperMeasured">MFWNn</param>
	/// <param name="minMeasPointDistance">MinMP</param>
	/// <param name="maxMeasPointDistance">MaxMP</param>
	/// <param name="toleranceMeasPointDistance">TolMP</param>
	/// <param name="calculationStartType">BerugStartGl</param>
	/// <param name="calculationStartChainage">BerStartKM</param>
	/// <param name="calculationStartPointName">StartPunktName</param>
	/// <param name="signOfDifferences">VorrzVz</param>
	/// <param name="decPlacesCount">N_Kom</param>
	/// <param name="gaugeErrorDistribution">Spurbreitengleichverteilen</param>
	/// <param name="calcVersinesLeftAndRightRails">Überhöhungberrechn</param>
	/// <param name="toleranceDeltaHeight">ToleranzDzH</param>
	/// <param name="toleranceDeltaLateral">ToleranzDzL</param>
	/// <param name="toleranceDeltaCantMin">ToleranzDuz</param>
	/// <param name="toleranceDeltaCantMax">ToleranzDuzMax</param>
	/// <param name="toleranceDeltaGaugeMin">ToleranzDsp</param>
	/// <param name="toleranceDeltaGaugeMax">ToleranzDspMax</param>
	/// <param name="toleranceTwist">ToleranzKo</param>
	/// <param name="toleranceGaugeChange">ToleranzSpä</param>
	/// <param name="toleranceShortVertChord">ToleranzSeKv</param>
	/// <param name="toleranceLongVertChord">ToleranzLkv</param>
	/// <param name="toleranceShortHorChord">TolSehkz</param>
	/// <param name="toleranceLongHorChord">TolLegkz</param>
	/// <param name="usedPercentToleranceDeltaHeight">VzTolDzH</param>
	/// <param name="usedPercentToleranceDeltaLateral">VzTolDzL</param>
	/// <param name="usedPercentToleranceDeltaCant">VzTolDzu</param>
	/// <param name="usedPercentToleranceDeltaGauge">VzTolDsp</param>
	/// <param name="usedPercentToleranceTwist">VzTolko</param>
	/// <param name="usedPercentToleranceGaugeChange">VzTolSpä</param>
	/// <param name="usedPercentToleranceShortVertChord">VzTolSekv</param>
	/// <param name="usedPercentToleranceLongVertChord">VzTolLkv</param>
	/// <param name="usedPercentToleranceShortHorChord">VzTolSehkz</param>
	/// <param name="usedPercentToleranceLongHorChord">VzTolLegkz</param>
	/// <param name="lengthShortVertChord">LängeSekv</param>
	/// <param name="lengthLongVertChord">LängeLkv</param>
	/// <param name="lengthShortHorChord">LängeSehkz</param>
	/// <param name="lengthLongHorChord">Lengkz</param>
	/// <param name="distToProofPointShortVertChord">MdEPkv</param>
	/// <param name="distToProofPointLongVertChord">MdEPlkv</param>
	/// <param name="distToProofPointShortHorChord">MdEPsvh</param>
	/// <param name="distToProofPointLongHorChord">MdEPlvh</param>
	/// <param name="applyTwistCalc">KoRQ</param>
	/// <param name="twistCalcMethod">KoRM</param>
	/// <param name="twistCalcFixDistance">KoFKA</param>
	/// <param name="applyGaugeChangeCalc">SpäKRQ</param>
	/// <param name="gaugeChangeCalcMethod">SpäKRM</param>
	/// <param name="gaugeChangeCalcFixDistance">SpäKFA</param>
	/// <param name="maxIterationsCorrectionList">MaxD</param>
	/// <param name="lateralCorrectionMinValue">SeitenlageknorrMin</param>
	/// <param name="lateralCorrectionMaxValue">SeitenlageknickMax</param>
	/// <param name="heightCorrectionMinValue">HöhenlageknickMin</param>
	/// <param name="heightCorrectionMaxValue">HöhenlageknickMax</param>
	/// <param name="useLogoImageFile">DateiLogoImage</param>
	/// <param name="fileNameLogoImageFile">DateinameLogoImage</param>
	/// <param name="displayDiffAbsGeometryOnRightSide">blnZeigeIstSolldiffO</param>
	/// <param name="tolExceedDeltaLateralCount">ÜbersichtTolÜdzLAnz</param>
	/// <param name="tolExceedShortVertChordCount">ÜbersichtTolÜsekvAnz</param>
	/// <param name="tolExceedLongVertChordCount">ÜbersichtTolÜlekvAnz</param>
	/// <param name="tolExceedShortHorChordCount">ÜbersichtTolÜsehkzAnz</param>
	/// <param name="tolExceedLongHorChordCount">ÜbersichtTolÜlegkzAnz</param>
	/// <param name="tolExceedGaugeDiffCount">ÜbersichtTolDspAnz</param>
	/// <param name="tolExceedGaugeChangeCount">ÜbersichtTolSpäAnz</param>
	/// <param name="tolExceedDeltaHeightCount">ÜbersichtTolÜdzHAnz</param>
	/// <param name="tolExceedDeltaCantCount">ÜbersichtTolÜduzAnz</param>
	/// <param name="tolExceedTwistCount">ÜbersichtTolKoAnz</param>
	public override void Init(string name,
							  string datasource,
							  ReferenceTrack referenceTrack,
							  string company,
							  string slabTrackConstructionType,
							  string description,
							  string measureDate,
							  string measuredBy,
							  string acceptedDate,
							  string acceptedBy,
							  string instrument,
							  double zeroChainage,
							  SlabTrackReportType reportType,
							  double minSleeperDistance,
							  double maxSleeperDistance,
							  double toleranceSleeperDistance,
							  int everyNthSleeperMeasured,
							  double minMeasPointDistance,
							  double maxMeasPointDistance,
							  double toleranceMeasPointDistance,
							  SlabTrackCalcStartType calculationStartType,
							  double calculationStartChainage,
							  string calculationStartPointName,
							  SignOfDifferences signOfDifferences,
							  int decPlacesCount,
							  GaugeErrorDistributionMethod gaugeErrorDistribution,
							  bool calcVersinesLeftAndRightRails,
							  double toleranceDeltaHeight,
							  double toleranceDeltaLateral,
							  double toleranceDeltaCantMin,
							  double toleranceDeltaCantMax,
							  double toleranceDeltaGaugeMin,
							  double toleranceDeltaGaugeMax,
							  double toleranceTwist,
							  double toleranceGaugeChange,
							  double toleranceShortVertChord,
							  double toleranceLongVertChord,
							  double toleranceShortHorChord,
							  double toleranceLongHorChord,
							  double usedPercentToleranceDeltaHeight,
							  double usedPercentToleranceDeltaLateral,
							  double usedPercentToleranceDeltaCant,
							  double usedPercentToleranceDeltaGauge,
							  double usedPercentToleranceTwist,
							  double usedPercentToleranceGaugeChange,
							  double usedPercentToleranceShortVertChord,
							  double usedPercentToleranceLongVertChord,
							  double usedPercentToleranceShortHorChord,
							  double usedPercentToleranceLongHorChord,
							  double lengthShortVertChord,
							  double lengthLongVertChord,
							  double lengthShortHorChord,
							  double lengthLongHorChord,
							  double distToProofPointShortVertChord,
							  double distToProofPointLongVertChord,
							  double distToProofPointShortHorChord,
							  double distToProofPointLongHorChord,
							  bool applyTwistCalc,
							  SlabTrackCalcMethod twistCalcMethod,
							  double twistCalcFixDistance,
							  bool applyGaugeChangeCalc,
							  SlabTrackCalcMethod gaugeChangeCalcMethod,
							  double gaugeChangeCalcFixDistance,
							  int maxIterationsCorrectionList,
							  double lateralCorrectionMinValue,
							  double lateralCorrectionMaxValue,
							  double heightCorrectionMinValue,
							  double heightCorrectionMaxValue,
							  bool useLogoImageFile,
							  string fileNameLogoImageFile,
							  bool displayDiffAbsGeometryOnRightSide,
							  int tolExceedDeltaLateralCount,
							  int tolExceedShortVertChordCount,
							  int tolExceedLongVertChordCount,
							  int tolExceedShortHorChordCount,
							  int tolExceedLongHorChordCount,
							  int tolExceedGaugeDiffCount,
							  int tolExceedGaugeChangeCount,
							  int tolExceedDeltaHeightCount,
							  int tolExceedDeltaCantCount,
							  int tolExceedTwistCount)
	{
		// Reset first so that a reference track that is not IIdentifiable, or null, is saved as id
		// 0.
		_referenceTrackId = 0;

		// as gives null both for a null argument and for a track that does not implement
		// IIdentifiable.
		var rt = referenceTrack as IIdentifiable;
		// The object is kept even when it has no id. The getter then returns it, while the row
		// holds 0.
		_referenceTrack = referenceTrack;
		// Only an IIdentifiable track changes the id from the 0 set above. Its Id is copied as it
		// is, even if that Id is itself 0.
		if (rt != null)
			_referenceTrackId = rt.Id;
		// The name is cleaned before insert, as in the Name setter.
		_name = DataChecker.CreateValidName(name);
		// Copied as it is. A null data source is bound as the matching parameter below.
		_datasource = datasource;
		// The five flags are set here and folded into the mask further down. Each one becomes one
		// bit of the stored value.
		_calcVersinesLeftAndRightRails = calcVersinesLeftAndRightRails;
		_applyTwistCalc = applyTwistCalc;
		_applyGaugeChangeCalc = applyGaugeChangeCalc;
		_useLogoImageFile = useLogoImageFile;
		_displayDiffAbsGeometryOnRightSide = displayDiffAbsGeometryOnRightSide;
		// The plain string fields are stored uncleaned. Only the name went through
		// CreateValidName.
		_company = company;
		_slabTrackConstructionType = slabTrackConstructionType;
		_description = description;
		_measureDate = measureDate;
		_measuredBy = measuredBy;
		_acceptedDate = acceptedDate;
		_acceptedBy = acceptedBy;
		_instrument = instrument;
		// Up to the insert, only fields change. An exception here leaves the database untouched.
		_zeroChainage = zeroChainage;
		_reportType = reportType;
		_minSleeperDistance = minSleeperDistance;
		_maxSleeperDistance = maxSleeperDistance;
		_toleranceSleeperDistance = toleranceSleeperDistance;
		_everyNthSleeperMeasured = everyNthSleeperMeasured;
		_minMeasPointDistance = minMeasPointDistance;
		_maxMeasPointDistance = maxMeasPointDistance;
		_toleranceMeasPointDistance = toleranceMeasPointDistance;
		_calculationStartType = calculationStartType;
		_calculationStartChainage = calculationStartChainage;
		_calculationStartPointName = calculationStartPointName;
		_signOfDifferences = signOfDifferences;
		_decPlacesCount = decPlacesCount;
		_gaugeErrorDistribution = gaugeErrorDistribution;
		_toleranceDeltaHeight = toleranceDeltaHeight;
		_toleranceDeltaLateral = toleranceDeltaLateral;
		_toleranceDeltaCantMin = toleranceDeltaCantMin;
		_toleranceDeltaCantMax = toleranceDeltaCantMax;
		_toleranceDeltaGaugeMin = toleranceDeltaGaugeMin;
		_toleranceDeltaGaugeMax = toleranceDeltaGaugeMax;
		_toleranceTwist = toleranceTwist;
		_toleranceGaugeChange = toleranceGaugeChange;
		_toleranceShortVertChord = toleranceShortVertChord;
		_toleranceLongVertChord = toleranceLongVertChord;
		_toleranceShortHorChord = toleranceShortHorChord;
		_toleranceLongHorChord = toleranceLongHorChord;
		_usedPercentToleranceDeltaHeight = usedPercentToleranceDeltaHeight;
		_usedPercentToleranceDeltaLateral = usedPercentToleranceDeltaLateral;
		_usedPercentToleranceDeltaCant = usedPercentToleranceDeltaCant;
		_usedPercentToleranceDeltaGauge = usedPercentToleranceDeltaGauge;
		_usedPercentToleranceTwist = usedPercentToleranceTwist;
		_usedPercentToleranceGaugeChange = usedPercentToleranceGaugeChange;
		_usedPercentToleranceShortVertChord = usedPercentToleranceShortVertChord;
		_usedPercentToleranceLongVertChord = usedPercentToleranceLongVertChord;
		_usedPercentToleranceShortHorChord = usedPercentToleranceShortHorChord;
		_usedPercentToleranceLongHorChord = usedPercentToleranceLongHorChord;
		_lengthShortVertChord = lengthShortVertChord;
		_lengthLongVertChord = lengthLongVertChord;
		_lengthShortHorChord = lengthShortHorChord;
		_lengthLongHorChord = lengthLongHorChord;
		_distToProofPointShortVertChord = distToProofPointShortVertChord;
		_distToProofPointLongVertChord = distToProofPointLongVertChord;
		_distToProofPointShortHorChord = distToProofPointShortHorChord;
		_distToProofPointLongHorChord = distToProofPointLongHorChord;
		_twistCalcMethod = twistCalcMethod;
		_twistCalcFixDistance = twistCalcFixDistance;
		_gaugeChangeCalcMethod = gaugeChangeCalcMethod;
		_gaugeChangeCalcFixDistance = gaugeChangeCalcFixDistance;
		_maxIterationsCorrectionList = maxIterationsCorrectionList;
		_lateralCorrectionMinValue = lateralCorrectionMinValue;
		_lateralCorrectionMaxValue = lateralCorrectionMaxValue;
		_heightCorrectionMinValue = heightCorrectionMinValue;
		_heightCorrectionMaxValue = heightCorrectionMaxValue;
		_fileNameLogoImageFile = fileNameLogoImageFile;
		// Assigned by field name, so the different parameter order of the counts in Init does not
		// matter. The insert follows the field order.
		_tolExceedDeltaLateralCount = tolExceedDeltaLateralCount;
		_tolExceedShortHorChordCount = tolExceedShortHorChordCount;
		_tolExceedLongHorChordCount = tolExceedLongHorChordCount;
		_tolExceedGaugeDiffCount = tolExceedGaugeDiffCount;
		_tolExceedGaugeChangeCount = tolExceedGaugeChangeCount;
		_tolExceedDeltaHeightCount = tolExceedDeltaHeightCount;
		_tolExceedShortVertChordCount = tolExceedShortVertChordCount;
		_tolExceedLongVertChordCount = tolExceedLongVertChordCount;
		_tolExceedDeltaCantCount = tolExceedDeltaCantCount;
		_tolExceedTwistCount = tolExceedTwistCount;

		// The mask is rebuilt from the five booleans just set, so the inserted row and
		// _selectionMask agree.
		_selectionMask = GetSelectionMask();

		// Inserts a new row. Nothing checks whether this object already has an id, so calling Init
		// twice inserts two rows and keeps the second id.
		var command = databaseContext.DbManager.Open(true);
		// One command carries the insert and then the id query. Both run before it is disposed.
		try
		{
			// Numbers and enums are written into the statement text, and the string fields are
			// bound as parameters below. The value order must follow the column order returned by
			// GetColumnList.
			command.CommandText =
				StringTable.pao(55807) +
				TABLE +
				StringTable.pao(55794) +
				GetColumnList() +
				StringTable.pao(55792) +
				_referenceTrackId +
				StringTable.pao(55314) +
				_zeroChainage.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				Convert.ToInt32(_reportType) +
				StringTable.pao(55393) +
				_minSleeperDistance.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_maxSleeperDistance.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceSleeperDistance.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_everyNthSleeperMeasured +
				StringTable.pao(55393) +
				_minMeasPointDistance.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_maxMeasPointDistance.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceMeasPointDistance.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				Convert.ToInt32(_calculationStartType) +
				StringTable.pao(55393) +
				_calculationStartChainage.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55423) +
				Convert.ToInt32(_signOfDifferences) +
				StringTable.pao(55393) +
				_decPlacesCount +
				StringTable.pao(55393) +
				Convert.ToInt32(_gaugeErrorDistribution) +
				StringTable.pao(55393) +
				_toleranceDeltaHeight.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceDeltaLateral.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceDeltaCantMin.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceDeltaCantMax.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceDeltaGaugeMin.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceDeltaGaugeMax.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceTwist.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceGaugeChange.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceShortVertChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceLongVertChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceShortHorChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_toleranceLongHorChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_usedPercentToleranceDeltaHeight.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_usedPercentToleranceDeltaLateral.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_usedPercentToleranceDeltaCant.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_usedPercentToleranceDeltaGauge.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_usedPercentToleranceTwist.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_usedPercentToleranceGaugeChange.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_usedPercentToleranceShortVertChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_usedPercentToleranceLongVertChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_usedPercentToleranceShortHorChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_usedPercentToleranceLongHorChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_lengthShortVertChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_lengthLongVertChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_lengthShortHorChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_lengthLongHorChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_distToProofPointShortVertChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_distToProofPointLongVertChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_distToProofPointShortHorChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_distToProofPointLongHorChord.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				Convert.ToInt32(_twistCalcMethod) +
				StringTable.pao(55393) +
				_twistCalcFixDistance.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				Convert.ToInt32(_gaugeChangeCalcMethod) +
				StringTable.pao(55393) +
				_gaugeChangeCalcFixDistance.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_maxIterationsCorrectionList +
				StringTable.pao(55393) +
				_lateralCorrectionMinValue.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_lateralCorrectionMaxValue.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_heightCorrectionMinValue.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55393) +
				_heightCorrectionMaxValue.ToString(databaseContext.NumberFormat) +
				StringTable.pao(55409) +
				_tolExceedDeltaLateralCount +
				StringTable.pao(55393) +
				_tolExceedShortHorChordCount +
				StringTable.pao(55393) +
				_tolExceedLongHorChordCount +
				StringTable.pao(55393) +
				_tolExceedGaugeDiffCount +
				StringTable.pao(55393) +
				_tolExceedGaugeChangeCount +
				StringTable.pao(55393) +
				_tolExceedDeltaHeightCount +
				StringTable.pao(55393) +
				_tolExceedShortVertChordCount +
				StringTable.pao(55393) +
				_tolExceedLongVertChordCount +
				StringTable.pao(55393) +
				_tolExceedDeltaCantCount +
				StringTable.pao(55393) +
				_tolExceedTwistCount +
				StringTable.pao(55393) +
				_selectionMask +
				StringTable.pao(55428);
			// Parameters are added after the text is set. Each name must match a placeholder in
			// the insert statement.
			command.Parameters.Add(new SQLiteParameter(StringTable.pao(55424), _name));
			// Bound as it is: a null data source becomes the parameter's value as given.
			command.Parameters.Add(new SQLiteParameter(StringTable.pao(55449), _datasource));
			command.Parameters.Add(new SQLiteParameter(StringTable.pao(55442), _company));
			command.Parameters.Add(new SQLiteParameter(StringTable.pao(55464), _slabTrackConstructionType));
			command.Parameters.Add(new SQLiteParameter(StringTable.pao(55484), _description));
			command.Parameters.Add(new SQLiteParameter(StringTable.pao(55476), _measureDate));
			command.Parameters.Add(new SQLiteParameter(StringTable.pao(55499), _measuredBy));
			command.Parameters.Add(new SQLiteParameter(StringTable.pao(55490), _acceptedDate));
			command.Parameters.Add(new SQLiteParameter(StringTable.pao(55513), _acceptedBy));
			command.Parameters.Add(new SQLiteParameter(StringTable.pao(55504), _instrument));
			command.Parameters.Add(new SQLiteParameter(StringTable.pao(55523), _calculationStartPointName));
			// Twelve strings are bound in all. Together with the numbers written into the text,
			// they fill the columns named by GetColumnList.
			command.Parameters.Add(new SQLiteParameter(StringTable.pao(55543), _fileNameLogoImageFile));
			// The insert pushes no undo entry. Creation cannot be undone through UndoStack.
			command.ExecuteNonQuery();
			// Reads the new id on the same command, before Close. After the connection is closed,
			// the id generated by this insert is no longer available this way.
			command.CommandText = StringTable.pao(56076) + TABLE + StringTable.pao(56086);
			// Convert.ToInt32 turns the scalar result into the int id used by every later setter.
			_id = Convert.ToInt32(command.ExecuteScalar());
		}
		finally
		{
			// If the insert or the id read throws, finally disposes the command, but Close below
			// is not reached and _id keeps its earlier value.
			command?.Dispose();
		}

		// Close runs only after the insert and the id read both succeeded.
		databaseContext.DbManager.Close();
	}


	/// <summary>
	/// Löscht den SlabTrack samt der zugehörigen SlabTrackPoint-Liste (Datensätze).
	/// </summary>
	public override void Delete()
	{
		// Deletes the points first and then the report row, on one open connection. This order
		// leaves no points whose report row is already gone.
		var command = databaseContext.DbManager.Open(true);
		// Both deletes run inside this one try, sharing one command and one Open.
		try
		{
			// The first statement is keyed by _id alone and does not use TABLE.
			command.CommandText =
				StringTable.pao(56083) +
				_id +
				StringTable.pao(56117);
			// There is no catch here. If the first delete succeeds and the second throws, the
			// points are gone while the report row stays.
			command.ExecuteNonQuery();
			// The same command is reused by replacing its text. Nothing is bound, since _id is
			// written as digits.
			command.CommandText =
				StringTable.pao(56114) +
				TABLE +
				StringTable.pao(56133) +
				_id +
				StringTable.pao(56117);
			// Neither delete pushes an undo entry, so removing a report cannot be undone through
			// UndoStack.
			command.ExecuteNonQuery();
		}
		finally
		{
			// The command is disposed whether or not a delete threw.
			command?.Dispose();
		}
		// If either statement throws, Close and the id reset below are skipped, so _id still holds
		// the old id.
		databaseContext.DbManager.Close();
		// Marks the object as no longer in the database. Setters called after this still run
		// statements with id 0.
		_id = 0;
	}

	/// <summary>
	/// Löscht SlabTrackPoint-Liste (Datensätze), die zu diesem entsprechendem SlabTrack gehört.
	/// </summary>
	public override void DeleteRecords()
	{
		// Only the point records tied to _id are targeted. The report row and every field of this
		// object stay as they are.
		var command = databaseContext.DbManager.Open(true);
		try
		{
			// _id is written as digits. With _id 0 the statement still runs, keyed by 0.
			command.CommandText =
				StringTable.pao(56154) +
				_id +
				StringTable.pao(56188);
			command.ExecuteNonQuery();
		}
		finally
		{
			command?.Dispose();
		}

		// No undo entry is pushed, so removed records cannot be restored through UndoStack.
		databaseContext.DbManager.Close();
	}


	/// <summary>
	/// Löscht einen Datensatz der SlabTrackPoint-Liste dieses SlabTrack.
	/// </summary>
	/// <param name="id">Die Id des Datensatzes</param>
	public override void DeleteRecords(int id)
	{
		// Deletes a single point record of this report, chosen by the record id passed in.
		var command = databaseContext.DbManager.Open(true);
		try
		{
			// Both ids go into the text as digits. Example: _id 12 and id 5 put 12 and 5 into the
			// statement.
			command.CommandText =
				StringTable.pao(56185) +
				_id +
				StringTable.pao(56219) +
				id +
				StringTable.pao(56210);
			command.ExecuteNonQuery();
		}
		finally
		{
			command?.Dispose();
		}

		// Reached only if the delete succeeded. No undo entry is pushed for the removed record.
		databaseContext.DbManager.Close();
	}

	/// <summary>
	/// Column list for the insert in Init. Its order must match the value order built there.
	/// </summary>
	public static string GetColumnList()
	{
		// Static and fixed, so it cannot depend on any object's state. Changing it means changing
		// the value order in Init's insert to match.
		return StringTable.pao(56239);
	}


	/// <summary>
	/// Builds an object from a reader that is already on a row. A null reader gives null. The
	/// column order must match the long constructor: 77 is the selection mask, and 67 to 76 are the
	/// breach counts in that constructor's order.
	/// </summary>
	public static PersistentSlabTrack FromReader(DbDataReader dataReader, DatabaseContext ado, bool useUndo)
	{
		// GetString and GetInt32 throw on a NULL database value, so every column read here must
		// hold a value.
		return dataReader == null
				   ? null
				   : new PersistentSlabTrack(
					   dataReader.GetInt32(0),
					   dataReader.GetString(1),
					   dataReader.GetString(2),
					   dataReader.GetInt32(3),
					   dataReader.GetString(4),
					   dataReader.GetString(5),
					   dataReader.GetString(6),
					   dataReader.GetString(7),
					   dataReader.GetString(8),
					   dataReader.GetString(9),
					   dataReader.GetString(10),
					   dataReader.GetString(11),
					   dataReader.GetDouble(12),
					   (SlabTrackReportType)Enum.ToObject(typeof(SlabTrackReportType), dataReader.GetInt32(13)),
					   dataReader.GetDouble(14),
					   dataReader.GetDouble(15),
					   dataReader.GetDouble(16),
					   dataReader.GetInt32(17),
					   dataReader.GetDouble(18),
					   dataReader.GetDouble(19),
					   dataReader.GetDouble(20),
					   (SlabTrackCalcStartType)Enum.ToObject(
						   typeof(SlabTrackCalcStartType),
						   dataReader.GetInt32(21)),
					   dataReader.GetDouble(22),
					   dataReader.GetString(23),
					   (SignOfDifferences)Enum.ToObject(typeof(SignOfDifferences), dataReader.GetInt32(24)),
					   dataReader.GetInt32(25),
					   (GaugeErrorDistributionMethod)Enum.ToObject(
						   typeof(GaugeErrorDistributionMethod),
						   dataReader.GetInt32(26)),
					   dataReader.GetDouble(27),
					   dataReader.GetDouble(28),
					   dataReader.GetDouble(29),
					   dataReader.GetDouble(30),
					   dataReader.GetDouble(31),
					   dataReader.GetDouble(32),
					   dataReader.GetDouble(33),
					   dataReader.GetDouble(34),
					   dataReader.GetDouble(35),
					   dataReader.GetDouble(36),
					   dataReader.GetDouble(37),
					   dataReader.GetDouble(38),
					   dataReader.GetDouble(39),
					   dataReader.GetDouble(40),
					   dataReader.GetDouble(41),
					   dataReader.GetDouble(42),
					   dataReader.GetDouble(43),
					   dataReader.GetDouble(44),
					   dataReader.GetDouble(45),
					   dataReader.GetDouble(46),
					   dataReader.GetDouble(47),
					   dataReader.GetDouble(48),
					   dataReader.GetDouble(49),
					   dataReader.GetDouble(50),
					   dataReader.GetDouble(51),
					   dataReader.GetDouble(52),
					   dataReader.GetDouble(53),
					   dataReader.GetDouble(54),
					   dataReader.GetDouble(55),
					   dataReader.GetDouble(56),
					   (SlabTrackCalcMethod)Enum.ToObject(typeof(SlabTrackCalcMethod), dataReader.GetInt32(57)),
					   dataReader.GetDouble(58),
					   (SlabTrackCalcMethod)Enum.ToObject(typeof(SlabTrackCalcMethod), dataReader.GetInt32(59)),
					   dataReader.GetDouble(60),
					   dataReader.GetInt32(61),
					   dataReader.GetDouble(62),
					   dataReader.GetDouble(63),
					   dataReader.GetDouble(64),
					   dataReader.GetDouble(65),
					   dataReader.GetString(66),
					   dataReader.GetInt32(67),
					   dataReader.GetInt32(68),
					   dataReader.GetInt32(69),
					   dataReader.GetInt32(70),
					   dataReader.GetInt32(71),
					   dataReader.GetInt32(72),
					   dataReader.GetInt32(73),
					   dataReader.GetInt32(74),
					   dataReader.GetInt32(75),
					   dataReader.GetInt32(76),
					   dataReader.GetInt32(77),
					   useUndo,
					   ado);
	}

	#endregion
}

#endregion
