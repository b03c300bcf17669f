/*
 * Keeps one row of the SlabTrackRil2018 table in step with an in-memory object. Each setter writes
 * its column through databaseContext.DbManager as soon as the value changes. When undo recording
 * is on, the setter first pushes onto a DbUndoStack an UPDATE that restores the old value. Init
 * creates the row by inserting all 81 non-Id columns in GetTablePrefix order and then takes
 * MAX(Id) as the new id. FromDataReader rebuilds an object from a reader row without any SQL, and
 * child rows in SlabTrackRil2018Record are linked by SourceId, read through SlabTrackPointRecord
 * and deleted before the parent row. Three booleans share the Properties column as bits 0 to 2.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Undo.Ado;

/// <summary>
/// The override members read and write this report's fields and columns, and IIdentifiable is
/// satisfied by Id, the primary key held in the id field.
/// </summary>
internal class SlabTrackReport : SlabTrackRil2018, IIdentifiable
{
	/// <summary>
	/// Supplies DbManager for every statement, Factory for loading the reference track and
	/// NumberFormat for writing numbers into SQL text; it is set once in the first constructor and
	/// never replaced.
	/// </summary>
	private DatabaseContext databaseContext;

	#region Variables

	/// <summary>
	/// Set once from the constructor flag; every write path tests it before touching undoStack,
	/// because undoStack is only created when this is true.
	/// </summary>
	protected bool recordUndo;
	/// <summary>
	/// Receives, just before each column change, an UPDATE statement that puts back the previous
	/// value; it stays null when undo recording is off.
	/// </summary>
	protected DbUndoStack undoStack;

	/// <summary>
	/// Primary key of the row. It is 0 after the first constructor, taken from the reader in the
	/// second, set from MAX(Id) by Init and put back to 0 by Delete; every UPDATE and DELETE here
	/// uses it in its WHERE clause.
	/// </summary>
	private int id;
	/// <summary>
	/// Bit mask mirrored in the Properties column: bit 0 is ApplyTwistCalc, bit 1
	/// ApplyGaugeChangeCalc, bit 2 UseLogoImageFile. UpdateProperties compares each new mask with
	/// it to skip unchanged writes.
	/// </summary>
	private int properties;
	/// <summary>
	/// Used as the table name in every statement of this class, so each field below maps onto a
	/// column of that table whose name is the field name with a capital first letter.
	/// </summary>
	private string className = "SlabTrackRil2018";

	private string name;
	private string dataSource;
	/// <summary>
	/// Cached track object, loaded lazily by the ReferenceTrack getter; the value actually stored
	/// in the RefLine column is refLineId, where 0 means no track is linked.
	/// </summary>
	private ReferenceTrack refLine;
	private int refLineId;
	private string company;
	private string slabTrackConstructionType;
	private string description;
	private string instrument;
	private string measureDate;
	private string measuredBy;
	private string acceptedDate;
	private string acceptedBy;
	private string railwayLine;
	private string railwayDirection;

	/// <summary>
	/// Each field from here down has exactly one column, and its setter follows the same sequence:
	/// compare, push undo, assign, write the column.
	/// </summary>
	private double zeroChainage;
	private SlabTrackReportType reportType;
	private double minSleeperDistance;
	private double maxSleeperDistance;
	private double toleranceSleeperDistance;
	private double minMeasPointDistance;
	private double maxMeasPointDistance;
	private double toleranceMeasPointDistance;

	/// <summary>
	/// Start and end of the calculation range each consist of a type, a chainage and a point name,
	/// stored in six separate columns.
	/// </summary>
	private SlabTrackCalcStartType calculationStartType;
	private double calculationStartChainage;
	private string calculationStartPointName;
	private SlabTrackCalcStartType calculationEndType;
	private double calculationEndChainage;
	private string calculationEndPointName;

	private SignOfDifferences signOfDifferences;
	private int decPlacesCount;

	/// <summary>
	/// Tolerances come as Min and Max pairs for height, lateral, cant and gauge, and as single
	/// values for twist, gauge change and the four wave checks; no code here ties a Min to its Max.
	/// </summary>
	private GaugeErrorDistributionMethod gaugeErrorDistribution;
	private double toleranceDeltaHeightMin;
	private double toleranceDeltaLateralMin;
	private double toleranceDeltaHeightMax;
	private double toleranceDeltaLateralMax;
	private double toleranceDeltaCantMin;
	private double toleranceDeltaGaugeMin;
	private double toleranceDeltaCantMax;
	private double toleranceDeltaGaugeMax;
	private double toleranceTwist;
	private double toleranceGaugeChange;
	private double toleranceVertShortWave;
	private double toleranceVertLongWave;
	private double toleranceHorShortWave;
	private double toleranceHorLongWave;

	/// <summary>
	/// Ten percentages, one for each tolerance kind above, each stored and undone like any other
	/// double column.
	/// </summary>
	private double usedPercentToleranceDeltaHeight;
	private double usedPercentToleranceDeltaLateral;
	private double usedPercentToleranceDeltaCant;
	private double usedPercentToleranceDeltaGauge;
	private double usedPercentToleranceTwist;
	private double usedPercentToleranceGaugeChange;
	private double usedPercentToleranceVertShortWave;
	private double usedPercentToleranceVertLongWave;
	private double usedPercentToleranceHorShortWave;
	private double usedPercentToleranceHorLongWave;

	private double distToProofPointVertShortWave;
	private double distToProofPointVertLongWave;
	private double distToProofPointHorShortWave;
	private double distToProofPointHorLongWave;

	/// <summary>
	/// The two apply flags and useLogoImageFile below have no column of their own; they reach the
	/// database only as bits of properties.
	/// </summary>
	private bool applyTwistCalc;
	private SlabTrackCalcMethod twistCalcMethod;
	private double twistCalcFixDistance;
	private bool applyGaugeChangeCalc;
	private SlabTrackCalcMethod gaugeChangeCalcMethod;
	private double gaugeChangeCalcFixDistance;

	/// <summary>
	/// Iteration limit and the min, max and step values for lateral and height corrections; the
	/// class stores them and applies no range or step checks.
	/// </summary>
	private int maxIterationsCorrectionList;
	private double lateralCorrectionMinValue;
	private double lateralCorrectionMaxValue;
	private double lateralCorrectionStepSize;
	private double heightCorrectionMinValue;
	private double heightCorrectionMaxValue;
	private double heightCorrectionStepSize;

	private bool useLogoImageFile;
	private string fileNameLogoImageFile;

	/// <summary>
	/// Counters that are only stored here. The constructor takes them in the table's column order,
	/// while Init takes them in a different order.
	/// </summary>
	private int tolExceedDeltaLateralCount;
	private int tolExceedHorShortWaveCount;
	private int tolExceedHorLongWaveCount;
	private int tolExceedGaugeDiffCount;
	private int tolExceedGaugeChangeCount;
	private int tolExceedDeltaHeightCount;
	private int tolExceedVertShortWaveCount;
	private int tolExceedVertLongWaveCount;
	private int tolExceedDeltaCantCount;
	private int tolExceedTwistCount;

	#endregion Variables

	#region Constructor / Init

	/// <summary>
	/// Builds an empty, unsaved object; no row exists until Init runs. The undo stack is created on
	/// the context's DbManager only when undo recording is requested, which keeps recordUndo and
	/// undoStack consistent.
	/// </summary>
	public SlabTrackReport(bool nUseUndoStack, DatabaseContext kd) : base()
	{
		databaseContext = kd;
		recordUndo = nUseUndoStack;

		if (nUseUndoStack)
			undoStack = new DbUndoStack(databaseContext.DbManager);

		// Resets the database identity so a fresh object has id 0, no RefLine and no cached track.
		InitDbAttributes();
	}

	/// <summary>
	/// Rebuilds an object for a row that already exists, as FromDataReader does; it only assigns
	/// fields and issues no SQL. Unlike Init, it does not replace null strings with empty ones, and
	/// the three flags are not parameters but come out of nProperties.
	/// </summary>
	public SlabTrackReport(int nId,
		string nName,
		string nDataSource,
		int nRefLineId,
		string nCompany,
		string nSlabTrackConstructionType,
		string nDescription,
		string nMeasureDate,
		string nMeasuredBy,
		string nAcceptedDate,
		string nAcceptedBy,
		string nInstrument,
		string nRailwayLine,
		string nRailwayDirection,
		double nZeroChainage,
		SlabTrackReportType nReportType,
		double nMinSleeperDistance,
		double nMaxSleeperDistance,
		double nToleranceSleeperDistance,
		double nMinMeasPointDistance,
		double nMaxMeasPointDistance,
		double nToleranceMeasPointDistance,
		SlabTrackCalcStartType nCalculationStartType,
		double nCalculationStartChainage,
		string nCalculationStartPointName,
		SlabTrackCalcStartType nCalculationEndType,
		double nCalculationEndChainage,
		string nCalculationEndPointName,
		SignOfDifferences nSignOfDifferences,
		int nDecPlacesCount,
		GaugeErrorDistributionMethod nGaugeErrorDistribution,
		double nToleranceDeltaHeightMin,
		double nToleranceDeltaHeightMax,
		double nToleranceDeltaLateralMin,
		double nToleranceDeltaLateralMax,
		double nToleranceDeltaCantMin,
		double nToleranceDeltaCantMax,
		double nToleranceDeltaGaugeMin,
		double nToleranceDeltaGaugeMax,
		double nToleranceTwist,
		double nToleranceGaugeChange,
		double nToleranceVertShortWave,
		double nToleranceVertLongWave,
		double nToleranceHorShortWave,
		double nToleranceHorLongWave,
		double nUsedPercentToleranceDeltaHeight,
		double nUsedPercentToleranceDeltaLateral,
		double nUsedPercentToleranceDeltaCant,
		double nUsedPercentToleranceDeltaGauge,
		double nUsedPercentToleranceTwist,
		double nUsedPercentToleranceGaugeChange,
		double nUsedPercentToleranceVertShortWave,
		double nUsedPercentToleranceVertLongWave,
		double nUsedPercentToleranceHorShortWave,
		double nUsedPercentToleranceHorLongWave,
		double nDistToProofPointVertShortWave,
		double nDistToProofPointVertLongWave,
		double nDistToProofPointHorShortWave,
		double nDistToProofPointHorLongWave,
		SlabTrackCalcMethod nTwistCalcMethod,
		double nTwistCalcFixDistance,
		SlabTrackCalcMethod nGaugeChangeCalcMethod,
		double nGaugeChangeCalcFixDistance,
		int nMaxIterationsCorrectionList,
		double nLateralCorrectionMinValue,
		double nLateralCorrectionMaxValue,
		double nLateralCorrectionStepSize,
		double nHeightCorrectionMinValue,
		double nHeightCorrectionMaxValue,
		double nHeightCorrectionStepSize,
		string nFileNameLogoImageFile,
		int nTolExceedDeltaLateralCount,
		int nTolExceedHorShortWaveCount,
		int nTolExceedHorLongWaveCount,
		int nTolExceedGaugeDiffCount,
		int nTolExceedGaugeChangeCount,
		int nTolExceedDeltaHeightCount,
		int nTolExceedVertShortWaveCount,
		int nTolExceedVertLongWaveCount,
		int nTolExceedDeltaCantCount,
		int nTolExceedTwistCount,
		int nProperties,
		bool nUseUndoStack, DatabaseContext kd) : this(nUseUndoStack, kd)
	{
		// Unpacks the three flag bits and keeps the whole mask in properties; the assignments that
		// follow do not depend on it.
		SetProperties(nProperties);

		id = nId;

		name = nName;
		dataSource = nDataSource;
		refLineId = nRefLineId;
		company = nCompany;
		slabTrackConstructionType = nSlabTrackConstructionType;
		description = nDescription;
		measureDate = nMeasureDate;
		measuredBy = nMeasuredBy;
		acceptedDate = nAcceptedDate;
		acceptedBy = nAcceptedBy;
		instrument = nInstrument;
		railwayLine = nRailwayLine;
		railwayDirection = nRailwayDirection;

		zeroChainage = nZeroChainage;
		reportType = nReportType;
		minSleeperDistance = nMinSleeperDistance;
		maxSleeperDistance = nMaxSleeperDistance;
		toleranceSleeperDistance = nToleranceSleeperDistance;
		minMeasPointDistance = nMinMeasPointDistance;
		maxMeasPointDistance = nMaxMeasPointDistance;
		toleranceMeasPointDistance = nToleranceMeasPointDistance;

		calculationStartType = nCalculationStartType;
		calculationStartChainage = nCalculationStartChainage;
		calculationStartPointName = nCalculationStartPointName;
		calculationEndType = nCalculationEndType;
		calculationEndChainage = nCalculationEndChainage;
		calculationEndPointName = nCalculationEndPointName;

		signOfDifferences = nSignOfDifferences;
		decPlacesCount = nDecPlacesCount;
		gaugeErrorDistribution = nGaugeErrorDistribution;

		toleranceDeltaHeightMin = nToleranceDeltaHeightMin;
		toleranceDeltaHeightMax = nToleranceDeltaHeightMax;
		toleranceDeltaLateralMin = nToleranceDeltaLateralMin;
		toleranceDeltaLateralMax = nToleranceDeltaLateralMax;
		toleranceDeltaCantMin = nToleranceDeltaCantMin;
		toleranceDeltaCantMax = nToleranceDeltaCantMax;
		toleranceDeltaGaugeMin = nToleranceDeltaGaugeMin;
		toleranceDeltaGaugeMax = nToleranceDeltaGaugeMax;
		toleranceTwist = nToleranceTwist;
		toleranceGaugeChange = nToleranceGaugeChange;
		toleranceVertShortWave = nToleranceVertShortWave;
		toleranceVertLongWave = nToleranceVertLongWave;
		toleranceHorShortWave = nToleranceHorShortWave;
		toleranceHorLongWave = nToleranceHorLongWave;

		usedPercentToleranceDeltaHeight = nUsedPercentToleranceDeltaHeight;
		usedPercentToleranceDeltaLateral = nUsedPercentToleranceDeltaLateral;
		usedPercentToleranceDeltaCant = nUsedPercentToleranceDeltaCant;
		usedPercentToleranceDeltaGauge = nUsedPercentToleranceDeltaGauge;
		usedPercentToleranceTwist = nUsedPercentToleranceTwist;
		usedPercentToleranceGaugeChange = nUsedPercentToleranceGaugeChange;
		usedPercentToleranceVertShortWave = nUsedPercentToleranceVertShortWave;
		usedPercentToleranceVertLongWave = nUsedPercentToleranceVertLongWave;
		usedPercentToleranceHorShortWave = nUsedPercentToleranceHorShortWave;
		usedPercentToleranceHorLongWave = nUsedPercentToleranceHorLongWave;

		distToProofPointVertShortWave = nDistToProofPointVertShortWave;
		distToProofPointVertLongWave = nDistToProofPointVertLongWave;
		distToProofPointHorShortWave = nDistToProofPointHorShortWave;
		distToProofPointHorLongWave = nDistToProofPointHorLongWave;

		twistCalcMethod = nTwistCalcMethod;
		twistCalcFixDistance = nTwistCalcFixDistance;
		gaugeChangeCalcMethod = nGaugeChangeCalcMethod;
		gaugeChangeCalcFixDistance = nGaugeChangeCalcFixDistance;

		maxIterationsCorrectionList = nMaxIterationsCorrectionList;
		lateralCorrectionMinValue = nLateralCorrectionMinValue;
		lateralCorrectionMaxValue = nLateralCorrectionMaxValue;
		lateralCorrectionStepSize = nLateralCorrectionStepSize;
		heightCorrectionMinValue = nHeightCorrectionMinValue;
		heightCorrectionMaxValue = nHeightCorrectionMaxValue;
		heightCorrectionStepSize = nHeightCorrectionStepSize;

		fileNameLogoImageFile = nFileNameLogoImageFile;

		tolExceedDeltaLateralCount = nTolExceedDeltaLateralCount;
		tolExceedHorShortWaveCount = nTolExceedHorShortWaveCount;
		tolExceedHorLongWaveCount = nTolExceedHorLongWaveCount;
		tolExceedGaugeDiffCount = nTolExceedGaugeDiffCount;
		tolExceedGaugeChangeCount = nTolExceedGaugeChangeCount;
		tolExceedDeltaHeightCount = nTolExceedDeltaHeightCount;
		tolExceedVertShortWaveCount = nTolExceedVertShortWaveCount;
		tolExceedVertLongWaveCount = nTolExceedVertLongWaveCount;
		tolExceedDeltaCantCount = nTolExceedDeltaCantCount;
		tolExceedTwistCount = nTolExceedTwistCount;
	}

	/// <summary>
	/// Called only from the first constructor, which every other way of building the object chains
	/// through.
	/// </summary>
	private void InitDbAttributes()
	{
		id = 0;
		refLineId = 0;
		refLine = null;
	}

	#endregion Init

	#region Properties

	/// <summary>
	/// Read-only from outside; it changes only through Init, Delete and the row-loading
	/// constructor.
	/// </summary>
	public int Id
	{
		get { return id; }
	}

	/// <summary>
	/// Shows the sequence every column setter here follows: compare, record undo with the old
	/// value, assign, then write one column with one UPDATE.
	/// </summary>
	public override string Name
	{
		get { return name; }
		set
		{
			// Equals is called on the incoming value, so setters of this form need a non-null
			// string; an empty string is accepted and stored as empty.
			if(!value.Equals(name))
			{
				// The undo entry is built before name is reassigned, so its parameter carries the
				// previous name; swapping the two steps would record the new value and make the
				// undo do nothing.
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET Name=:nName WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nName", name));

				// The stored and written value is the CreateValidName result, not the raw text.
				// The comparison above uses the raw text, so raw input that differs from the
				// stored name triggers a write even when its cleaned form is the same.
				name = string.IsNullOrEmpty(value) ? "" : DataChecker.CreateValidName(value);

				// Each setter opens the manager, runs one statement and closes it again, so a
				// change reaches the database at once rather than on a later save.
				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET Name=:nName WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nName", name));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					// The finally only disposes the command; if ExecuteNonQuery throws, the field
					// and the undo entry already hold the new state and the Close below is not
					// reached.
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Unlike Name, the text is stored as given, and an empty value is written as an empty string;
	/// undo carries the old text in the nDataSource parameter.
	/// </summary>
	public override string DataSource
	{
		get { return dataSource; }
		set
		{
			if(!value.Equals(dataSource))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET DataSource=:nDataSource WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nDataSource", dataSource));

				dataSource = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET DataSource=:nDataSource WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nDataSource", dataSource));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Only the Id of the linked track goes into the RefLine column; the object itself is kept as a
	/// cache next to it.
	/// </summary>
	public override ReferenceTrack ReferenceTrack
	{
		get
		{
			// Loads on first access only when an Id is known; with refLineId 0 the getter returns
			// null on every call and never queries.
			if (refLine == null)
			{
				if (refLineId != 0)
					refLine = databaseContext.Factory.GetReferenceTrack(refLineId);
			}

			return refLine;
		}
		set
		{
			// A null value, or one that does not implement IIdentifiable, fails this test and is
			// ignored, so this setter cannot unlink a track; assigning a track with the current Id
			// is skipped as well.
			IIdentifiable src = value as IIdentifiable;
			if (src != null && src.Id != refLineId)
			{
				// The previous Id is written into the SQL text as a number; for example, switching
				// from track 4 to track 9 pushes SET RefLine=4 for this row's Id.
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET RefLine=" + refLineId.ToString() + " WHERE Id=" + id.ToString());

				// Cache and Id change together, so the getter never hands out an object that
				// disagrees with the RefLine column.
				refLine = value;
				refLineId = src.Id;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET RefLine=" + refLineId.ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Free-text column written through the nCompany parameter; the undo entry keeps the previous
	/// text in a parameter of the same name, so it can be replayed with identical SQL.
	/// </summary>
	public override string Company
	{
		get { return company; }
		set
		{
			if(!value.Equals(company))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET Company=:nCompany WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nCompany", company));

				company = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET Company=:nCompany WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nCompany", company));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Stored as free text, not as an enum; empty input becomes an empty string and is still
	/// written to the database.
	/// </summary>
	public override string SlabTrackConstructionType
	{
		get { return slabTrackConstructionType; }
		set
		{
			if (!value.Equals(slabTrackConstructionType))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET SlabTrackConstructionType=:nSlabTrackConstructionType WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nSlabTrackConstructionType", slabTrackConstructionType));

				slabTrackConstructionType = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET SlabTrackConstructionType=:nSlabTrackConstructionType WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nSlabTrackConstructionType", slabTrackConstructionType));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Same write path as Company; the text travels as a bound parameter, so quotes inside it do
	/// not change the statement.
	/// </summary>
	public override string Description
	{
		get { return description; }
		set
		{
			if(!value.Equals(description))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET Description=:nDescription WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nDescription", description));

				description = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET Description=:nDescription WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nDescription", description));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Kept exactly as given after the null-or-empty check; the old text is pushed for undo before
	/// the column is updated.
	/// </summary>
	public override string Instrument
	{
		get { return instrument; }
		set
		{
			if (!value.Equals(instrument))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET Instrument=:nInstrument WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nInstrument", instrument));

				instrument = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET Instrument=:nInstrument WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nInstrument", instrument));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Held as a string, not a DateTime; no parsing or format check happens, so the stored text is
	/// exactly what the caller passed.
	/// </summary>
	public override string MeasureDate
	{
		get { return measureDate; }
		set
		{
			if (!value.Equals(measureDate))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET MeasureDate=:nMeasureDate WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nMeasureDate", measureDate));

				measureDate = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET MeasureDate=:nMeasureDate WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nMeasureDate", measureDate));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Plain text column with the standard string-setter sequence; only an unchanged value skips
	/// the database write.
	/// </summary>
	public override string MeasuredBy
	{
		get { return measuredBy; }
		set
		{
			if (!value.Equals(measuredBy))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET MeasuredBy=:nMeasuredBy WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nMeasuredBy", measuredBy));

				measuredBy = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET MeasuredBy=:nMeasuredBy WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nMeasuredBy", measuredBy));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Like MeasureDate, a plain string column with no date handling of any kind.
	/// </summary>
	public override string AcceptedDate
	{
		get { return acceptedDate; }
		set
		{
			if (!value.Equals(acceptedDate))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET AcceptedDate=:nAcceptedDate WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nAcceptedDate", acceptedDate));

				acceptedDate = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET AcceptedDate=:nAcceptedDate WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nAcceptedDate", acceptedDate));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Plain text column; the undo parameter nAcceptedBy holds the text that was stored before this
	/// call.
	/// </summary>
	public override string AcceptedBy
	{
		get { return acceptedBy; }
		set
		{
			if (!value.Equals(acceptedBy))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET AcceptedBy=:nAcceptedBy WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nAcceptedBy", acceptedBy));

				acceptedBy = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET AcceptedBy=:nAcceptedBy WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nAcceptedBy", acceptedBy));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Double columns compare through Values.IsEqual instead of ==, and the number is written into
	/// the SQL text with databaseContext.NumberFormat rather than as a parameter. With a point as
	/// decimal separator, an old value of 1250.5 on row 7 gives the undo statement UPDATE
	/// SlabTrackRil2018 SET ZeroChainage=1250.5 WHERE Id=7.
	/// </summary>
	public override double ZeroChainage
	{
		get { return zeroChainage; }
		set
		{
			if (!Values.IsEqual(value, zeroChainage))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ZeroChainage=" + zeroChainage.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				zeroChainage = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ZeroChainage=" + zeroChainage.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();

					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Text column written through the nRailwayLine parameter; an empty value is stored and written
	/// as an empty string.
	/// </summary>
	public override string RailwayLine
	{
		get { return railwayLine; }
		set
		{
			if (!value.Equals(railwayLine))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET RailwayLine=:nRailwayLine WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nRailwayLine", railwayLine));

				railwayLine = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET RailwayLine=:nRailwayLine WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nRailwayLine", railwayLine));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Text column paired with RailwayLine but set on its own, so changing both produces two
	/// separate updates and two undo entries.
	/// </summary>
	public override string RailwayDirection
	{
		get { return railwayDirection; }
		set
		{
			if (!value.Equals(railwayDirection))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET RailwayDirection=:nRailwayDirection WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nRailwayDirection", railwayDirection));

				railwayDirection = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET RailwayDirection=:nRailwayDirection WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nRailwayDirection", railwayDirection));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Enum columns hold the integer of the value via Convert.ToInt32, and FromDataReader turns it
	/// back with Enum.ToObject; enums compare with != directly. If the old value's integer is 2,
	/// the undo entry reads SET ReportType=2.
	/// </summary>
	public override SlabTrackReportType ReportType
	{
		get { return reportType; }
		set
		{
			if (value != reportType)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ReportType=" + Convert.ToInt32(reportType).ToString() + " WHERE Id=" + id.ToString());

				reportType = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ReportType=" + Convert.ToInt32(reportType).ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Lower sleeper distance; nothing here checks it against MaxSleeperDistance, so a minimum
	/// above the maximum is stored as given.
	/// </summary>
	public override double MinSleeperDistance
	{
		get { return minSleeperDistance; }
		set
		{
			if (!Values.IsEqual(value, minSleeperDistance))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET MinSleeperDistance=" + minSleeperDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				minSleeperDistance = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET MinSleeperDistance=" + minSleeperDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Upper sleeper distance, set independently of the minimum; each change is its own UPDATE and
	/// its own undo entry.
	/// </summary>
	public override double MaxSleeperDistance
	{
		get { return maxSleeperDistance; }
		set
		{
			if (!Values.IsEqual(value, maxSleeperDistance))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET MaxSleeperDistance=" + maxSleeperDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				maxSleeperDistance = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET MaxSleeperDistance=" + maxSleeperDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Tolerance for the sleeper distance, stored as a double formatted with NumberFormat; a
	/// negative value is not rejected here.
	/// </summary>
	public override double ToleranceSleeperDistance
	{
		get { return toleranceSleeperDistance; }
		set
		{
			if (!Values.IsEqual(value, toleranceSleeperDistance))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceSleeperDistance=" + toleranceSleeperDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceSleeperDistance = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceSleeperDistance=" + toleranceSleeperDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Lower measuring-point distance; compared through Values.IsEqual, so only a change that
	/// method reports as unequal produces a write.
	/// </summary>
	public override double MinMeasPointDistance
	{
		get { return minMeasPointDistance; }
		set
		{
			if (!Values.IsEqual(value, minMeasPointDistance))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET MinMeasPointDistance=" + minMeasPointDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				minMeasPointDistance = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET MinMeasPointDistance=" + minMeasPointDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Upper measuring-point distance; no ordering against MinMeasPointDistance is kept in this
	/// class.
	/// </summary>
	public override double MaxMeasPointDistance
	{
		get { return maxMeasPointDistance; }
		set
		{
			if (!Values.IsEqual(value, maxMeasPointDistance))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET MaxMeasPointDistance=" + maxMeasPointDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				maxMeasPointDistance = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET MaxMeasPointDistance=" + maxMeasPointDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Tolerance for the measuring-point distance; the old number goes into the undo SQL as text
	/// built with the same NumberFormat as the update.
	/// </summary>
	public override double ToleranceMeasPointDistance
	{
		get { return toleranceMeasPointDistance; }
		set
		{
			if (!Values.IsEqual(value, toleranceMeasPointDistance))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceMeasPointDistance=" + toleranceMeasPointDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceMeasPointDistance = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceMeasPointDistance=" + toleranceMeasPointDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Enum describing how the calculation start is given; stored as its integer and undone by an
	/// UPDATE that carries the old integer.
	/// </summary>
	public override SlabTrackCalcStartType CalculationStartType
	{
		get { return calculationStartType; }
		set
		{
			if (value != calculationStartType)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET CalculationStartType=" + Convert.ToInt32(calculationStartType).ToString() + " WHERE Id=" + id.ToString());

				calculationStartType = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET CalculationStartType=" + Convert.ToInt32(calculationStartType).ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Chainage of the calculation start, held next to CalculationStartType and
	/// CalculationStartPointName; the three are saved by separate setters.
	/// </summary>
	public override double CalculationStartChainage
	{
		get { return calculationStartChainage; }
		set
		{
			if (!Values.IsEqual(value, calculationStartChainage))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET CalculationStartChainage=" + calculationStartChainage.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				calculationStartChainage = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET CalculationStartChainage=" + calculationStartChainage.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Point name of the calculation start, written through the nCalculationStartPointName
	/// parameter with the same old-value undo as the other text columns.
	/// </summary>
	public override string CalculationStartPointName
	{
		get { return calculationStartPointName; }
		set
		{
			if (!value.Equals(calculationStartPointName))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET CalculationStartPointName=:nCalculationStartPointName WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nCalculationStartPointName", calculationStartPointName));

				calculationStartPointName = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET CalculationStartPointName=:nCalculationStartPointName WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nCalculationStartPointName", calculationStartPointName));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Same enum type as CalculationStartType but for the end of the range, written to its own
	/// column.
	/// </summary>
	public override SlabTrackCalcStartType CalculationEndType
	{
		get { return calculationEndType; }
		set
		{
			if (value != calculationEndType)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET CalculationEndType=" + Convert.ToInt32(calculationEndType).ToString() + " WHERE Id=" + id.ToString());

				calculationEndType = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET CalculationEndType=" + Convert.ToInt32(calculationEndType).ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Chainage of the calculation end; no check against the start chainage, so an end before the
	/// start is stored as given.
	/// </summary>
	public override double CalculationEndChainage
	{
		get { return calculationEndChainage; }
		set
		{
			if (!Values.IsEqual(value, calculationEndChainage))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET CalculationEndChainage=" + calculationEndChainage.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				calculationEndChainage = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET CalculationEndChainage=" + calculationEndChainage.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Point name of the calculation end, a text column with a bound parameter and an empty-string
	/// default for empty input.
	/// </summary>
	public override string CalculationEndPointName
	{
		get { return calculationEndPointName; }
		set
		{
			if (!value.Equals(calculationEndPointName))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET CalculationEndPointName=:nCalculationEndPointName WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nCalculationEndPointName", calculationEndPointName));

				calculationEndPointName = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET CalculationEndPointName=:nCalculationEndPointName WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nCalculationEndPointName", calculationEndPointName));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Stored as the enum's integer; a change pushes the previous integer for undo before the
	/// column is rewritten.
	/// </summary>
	public override SignOfDifferences SignOfDifferences
	{
		get { return signOfDifferences; }
		set
		{
			if (value != signOfDifferences)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET SignOfDifferences=" + Convert.ToInt32(signOfDifferences).ToString() + " WHERE Id=" + id.ToString());

				signOfDifferences = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET SignOfDifferences=" + Convert.ToInt32(signOfDifferences).ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Integer written with plain ToString; there is no range check, so a negative count is stored
	/// unchanged.
	/// </summary>
	public override int DecPlacesCount
	{
		get { return decPlacesCount; }
		set
		{
			if (value != decPlacesCount)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET DecPlacesCount=" + decPlacesCount.ToString() + " WHERE Id=" + id.ToString());

				decPlacesCount = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET DecPlacesCount=" + decPlacesCount.ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Enum column for the gauge error distribution method, handled like ReportType: an integer in
	/// SQL, compared with !=.
	/// </summary>
	public override GaugeErrorDistributionMethod GaugeErrorDistribution
	{
		get { return gaugeErrorDistribution; }
		set
		{
			if (value != gaugeErrorDistribution)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET GaugeErrorDistribution=" + Convert.ToInt32(gaugeErrorDistribution).ToString() + " WHERE Id=" + id.ToString());

				gaugeErrorDistribution = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET GaugeErrorDistribution=" + Convert.ToInt32(gaugeErrorDistribution).ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Lower height tolerance; each of the eight Min and Max tolerances has its own setter, and
	/// nothing keeps Min at or below Max.
	/// </summary>
	public override double ToleranceDeltaHeightMin
	{
		get { return toleranceDeltaHeightMin; }
		set
		{
			if (!Values.IsEqual(value, toleranceDeltaHeightMin))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceDeltaHeightMin=" + toleranceDeltaHeightMin.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceDeltaHeightMin = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceDeltaHeightMin=" + toleranceDeltaHeightMin.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Lower lateral tolerance, saved independently of ToleranceDeltaLateralMax.
	/// </summary>
	public override double ToleranceDeltaLateralMin
	{
		get { return toleranceDeltaLateralMin; }
		set
		{
			if (!Values.IsEqual(value, toleranceDeltaLateralMin))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceDeltaLateralMin=" + toleranceDeltaLateralMin.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceDeltaLateralMin = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceDeltaLateralMin=" + toleranceDeltaLateralMin.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Upper height tolerance; with undo on, its undo entry restores only this column and leaves
	/// ToleranceDeltaHeightMin as it is.
	/// </summary>
	public override double ToleranceDeltaHeightMax
	{
		get { return toleranceDeltaHeightMax; }
		set
		{
			if (!Values.IsEqual(value, toleranceDeltaHeightMax))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceDeltaHeightMax=" + toleranceDeltaHeightMax.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceDeltaHeightMax = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceDeltaHeightMax=" + toleranceDeltaHeightMax.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();

					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Upper lateral tolerance, compared through Values.IsEqual and written through NumberFormat.
	/// </summary>
	public override double ToleranceDeltaLateralMax
	{
		get { return toleranceDeltaLateralMax; }
		set
		{
			if (!Values.IsEqual(value, toleranceDeltaLateralMax))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceDeltaLateralMax=" + toleranceDeltaLateralMax.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceDeltaLateralMax = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceDeltaLateralMax=" + toleranceDeltaLateralMax.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Lower cant tolerance; its old value is captured for undo before the field changes.
	/// </summary>
	public override double ToleranceDeltaCantMin
	{
		get { return toleranceDeltaCantMin; }
		set
		{
			if (!Values.IsEqual(value, toleranceDeltaCantMin))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceDeltaCantMin=" + toleranceDeltaCantMin.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceDeltaCantMin = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceDeltaCantMin=" + toleranceDeltaCantMin.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Lower gauge tolerance, stored as a double with no bound checks.
	/// </summary>
	public override double ToleranceDeltaGaugeMin
	{
		get { return toleranceDeltaGaugeMin; }
		set
		{
			if (!Values.IsEqual(value, toleranceDeltaGaugeMin))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceDeltaGaugeMin=" + toleranceDeltaGaugeMin.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceDeltaGaugeMin = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceDeltaGaugeMin=" + toleranceDeltaGaugeMin.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Upper cant tolerance, the Max partner of ToleranceDeltaCantMin, set and saved on its own.
	/// </summary>
	public override double ToleranceDeltaCantMax
	{
		get { return toleranceDeltaCantMax; }
		set
		{
			if (!Values.IsEqual(value, toleranceDeltaCantMax))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceDeltaCantMax=" + toleranceDeltaCantMax.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceDeltaCantMax = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceDeltaCantMax=" + toleranceDeltaCantMax.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Upper gauge tolerance; it sits between ToleranceDeltaGaugeMin and ToleranceTwist in both the
	/// INSERT and the reader order.
	/// </summary>
	public override double ToleranceDeltaGaugeMax
	{
		get { return toleranceDeltaGaugeMax; }
		set
		{
			if (!Values.IsEqual(value, toleranceDeltaGaugeMax))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceDeltaGaugeMax=" + toleranceDeltaGaugeMax.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceDeltaGaugeMax = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceDeltaGaugeMax=" + toleranceDeltaGaugeMax.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Single twist tolerance value, with no Min and Max pair; TwistCalcMethod and
	/// TwistCalcFixDistance are stored in separate columns.
	/// </summary>
	public override double ToleranceTwist
	{
		get { return toleranceTwist; }
		set
		{
			if (!Values.IsEqual(value, toleranceTwist))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceTwist=" + toleranceTwist.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceTwist = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceTwist=" + toleranceTwist.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Single gauge-change tolerance, used alongside ApplyGaugeChangeCalc and the gauge-change
	/// method columns but saved independently.
	/// </summary>
	public override double ToleranceGaugeChange
	{
		get { return toleranceGaugeChange; }
		set
		{
			if (!Values.IsEqual(value, toleranceGaugeChange))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceGaugeChange=" + toleranceGaugeChange.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceGaugeChange = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceGaugeChange=" + toleranceGaugeChange.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Tolerance for the vertical short wave; its proof-point distance is kept separately in
	/// DistToProofPointVertShortWave.
	/// </summary>
	public override double ToleranceVertShortWave
	{
		get { return toleranceVertShortWave; }
		set
		{
			if (!Values.IsEqual(value, toleranceVertShortWave))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceVertShortWave=" + toleranceVertShortWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceVertShortWave = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceVertShortWave=" + toleranceVertShortWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Tolerance for the vertical long wave, a double column with the standard compare, undo and
	/// update sequence.
	/// </summary>
	public override double ToleranceVertLongWave
	{
		get { return toleranceVertLongWave; }
		set
		{
			if (!Values.IsEqual(value, toleranceVertLongWave))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceVertLongWave=" + toleranceVertLongWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceVertLongWave = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceVertLongWave=" + toleranceVertLongWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Tolerance for the horizontal short wave; the number goes into the SQL text, not into a
	/// parameter.
	/// </summary>
	public override double ToleranceHorShortWave
	{
		get { return toleranceHorShortWave; }
		set
		{
			if (!Values.IsEqual(value, toleranceHorShortWave))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceHorShortWave=" + toleranceHorShortWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceHorShortWave = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceHorShortWave=" + toleranceHorShortWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();

					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Tolerance for the horizontal long wave, the last of the fourteen tolerance columns in the
	/// table's order.
	/// </summary>
	public override double ToleranceHorLongWave
	{
		get { return toleranceHorLongWave; }
		set
		{
			if (!Values.IsEqual(value, toleranceHorLongWave))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET ToleranceHorLongWave=" + toleranceHorLongWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				toleranceHorLongWave = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET ToleranceHorLongWave=" + toleranceHorLongWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Percentage for the height tolerance; no range check, so 150 or -5 would be stored as given.
	/// </summary>
	public override double UsedPercentToleranceDeltaHeight
	{
		get { return usedPercentToleranceDeltaHeight; }
		set
		{
			if (!Values.IsEqual(value, usedPercentToleranceDeltaHeight))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET UsedPercentToleranceDeltaHeight=" + usedPercentToleranceDeltaHeight.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				usedPercentToleranceDeltaHeight = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET UsedPercentToleranceDeltaHeight=" + usedPercentToleranceDeltaHeight.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();

					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Percentage for the lateral tolerance, written as a formatted number and undone by an UPDATE
	/// carrying the old number.
	/// </summary>
	public override double UsedPercentToleranceDeltaLateral
	{
		get { return usedPercentToleranceDeltaLateral; }
		set
		{
			if (!Values.IsEqual(value, usedPercentToleranceDeltaLateral))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET UsedPercentToleranceDeltaLateral=" + usedPercentToleranceDeltaLateral.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				usedPercentToleranceDeltaLateral = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET UsedPercentToleranceDeltaLateral=" + usedPercentToleranceDeltaLateral.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Percentage for the cant tolerance; a setter call with a value equal to the current one by
	/// Values.IsEqual issues no SQL.
	/// </summary>
	public override double UsedPercentToleranceDeltaCant
	{
		get { return usedPercentToleranceDeltaCant; }
		set
		{
			if (!Values.IsEqual(value, usedPercentToleranceDeltaCant))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET UsedPercentToleranceDeltaCant=" + usedPercentToleranceDeltaCant.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				usedPercentToleranceDeltaCant = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET UsedPercentToleranceDeltaCant=" + usedPercentToleranceDeltaCant.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Percentage for the gauge tolerance, stored next to the other nine percentages in the table's
	/// column order.
	/// </summary>
	public override double UsedPercentToleranceDeltaGauge
	{
		get { return usedPercentToleranceDeltaGauge; }
		set
		{
			if (!Values.IsEqual(value, usedPercentToleranceDeltaGauge))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET UsedPercentToleranceDeltaGauge=" + usedPercentToleranceDeltaGauge.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				usedPercentToleranceDeltaGauge = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET UsedPercentToleranceDeltaGauge=" + usedPercentToleranceDeltaGauge.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Percentage for the twist tolerance; only the stored number is kept here, with no link to
	/// ApplyTwistCalc.
	/// </summary>
	public override double UsedPercentToleranceTwist
	{
		get { return usedPercentToleranceTwist; }
		set
		{
			if (!Values.IsEqual(value, usedPercentToleranceTwist))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET UsedPercentToleranceTwist=" + usedPercentToleranceTwist.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				usedPercentToleranceTwist = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET UsedPercentToleranceTwist=" + usedPercentToleranceTwist.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Percentage for the gauge-change tolerance, held as a plain double.
	/// </summary>
	public override double UsedPercentToleranceGaugeChange
	{
		get { return usedPercentToleranceGaugeChange; }
		set
		{
			if (!Values.IsEqual(value, usedPercentToleranceGaugeChange))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET UsedPercentToleranceGaugeChange=" + usedPercentToleranceGaugeChange.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				usedPercentToleranceGaugeChange = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET UsedPercentToleranceGaugeChange=" + usedPercentToleranceGaugeChange.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Percentage for the vertical short-wave tolerance; its change is written at once with its own
	/// open and close of the manager.
	/// </summary>
	public override double UsedPercentToleranceVertShortWave
	{
		get { return usedPercentToleranceVertShortWave; }
		set
		{
			if (!Values.IsEqual(value, usedPercentToleranceVertShortWave))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET UsedPercentToleranceVertShortWave=" + usedPercentToleranceVertShortWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				usedPercentToleranceVertShortWave = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET UsedPercentToleranceVertShortWave=" + usedPercentToleranceVertShortWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Percentage for the vertical long-wave tolerance, formatted with the context's NumberFormat
	/// in both the update and the undo text.
	/// </summary>
	public override double UsedPercentToleranceVertLongWave
	{
		get { return usedPercentToleranceVertLongWave; }
		set
		{
			if (!Values.IsEqual(value, usedPercentToleranceVertLongWave))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET UsedPercentToleranceVertLongWave=" + usedPercentToleranceVertLongWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				usedPercentToleranceVertLongWave = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET UsedPercentToleranceVertLongWave=" + usedPercentToleranceVertLongWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Percentage for the horizontal short-wave tolerance; the undo entry is pushed only when
	/// recordUndo is set.
	/// </summary>
	public override double UsedPercentToleranceHorShortWave
	{
		get { return usedPercentToleranceHorShortWave; }
		set
		{
			if (!Values.IsEqual(value, usedPercentToleranceHorShortWave))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET UsedPercentToleranceHorShortWave=" + usedPercentToleranceHorShortWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				usedPercentToleranceHorShortWave = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET UsedPercentToleranceHorShortWave=" + usedPercentToleranceHorShortWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Percentage for the horizontal long-wave tolerance, the last of the ten percentage columns.
	/// </summary>
	public override double UsedPercentToleranceHorLongWave
	{
		get { return usedPercentToleranceHorLongWave; }
		set
		{
			if (!Values.IsEqual(value, usedPercentToleranceHorLongWave))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET UsedPercentToleranceHorLongWave=" + usedPercentToleranceHorLongWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				usedPercentToleranceHorLongWave = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET UsedPercentToleranceHorLongWave=" + usedPercentToleranceHorLongWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Proof-point distance for the vertical short wave, one of four distance columns, each with
	/// its own setter.
	/// </summary>
	public override double DistToProofPointVertShortWave
	{
		get { return distToProofPointVertShortWave; }
		set
		{
			if (!Values.IsEqual(value, distToProofPointVertShortWave))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET DistToProofPointVertShortWave=" + distToProofPointVertShortWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				distToProofPointVertShortWave = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET DistToProofPointVertShortWave=" + distToProofPointVertShortWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Proof-point distance for the vertical long wave, stored as a double with no bound checks.
	/// </summary>
	public override double DistToProofPointVertLongWave
	{
		get { return distToProofPointVertLongWave; }
		set
		{
			if (!Values.IsEqual(value, distToProofPointVertLongWave))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET DistToProofPointVertLongWave=" + distToProofPointVertLongWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				distToProofPointVertLongWave = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET DistToProofPointVertLongWave=" + distToProofPointVertLongWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Proof-point distance for the horizontal short wave, undone by an UPDATE carrying the
	/// previous formatted number.
	/// </summary>
	public override double DistToProofPointHorShortWave
	{
		get { return distToProofPointHorShortWave; }
		set
		{
			if (!Values.IsEqual(value, distToProofPointHorShortWave))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET DistToProofPointHorShortWave=" + distToProofPointHorShortWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				distToProofPointHorShortWave = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET DistToProofPointHorShortWave=" + distToProofPointHorShortWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Proof-point distance for the horizontal long wave; it comes before TwistCalcMethod in both
	/// the INSERT and the reader layout.
	/// </summary>
	public override double DistToProofPointHorLongWave
	{
		get { return distToProofPointHorLongWave; }
		set
		{
			if (!Values.IsEqual(value, distToProofPointHorLongWave))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET DistToProofPointHorLongWave=" + distToProofPointHorLongWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				distToProofPointHorLongWave = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET DistToProofPointHorLongWave=" + distToProofPointHorLongWave.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Has no column of its own: flipping it rebuilds the mask with GetProperties and writes the
	/// whole Properties column. With only the gauge-change bit set (mask 2), turning this on gives
	/// mask 3.
	/// </summary>
	public override bool ApplyTwistCalc
	{
		get { return applyTwistCalc; }
		set
		{
			if (value != applyTwistCalc)
			{
				// The field must change before GetProperties runs, because that method reads it;
				// the undo entry for the old mask is pushed inside UpdateProperties.
				applyTwistCalc = value;
				UpdateProperties(GetProperties());
			}
		}
	}

	/// <summary>
	/// Enum choosing the twist calculation method, stored as an integer; it is independent of the
	/// ApplyTwistCalc bit.
	/// </summary>
	public override SlabTrackCalcMethod TwistCalcMethod
	{
		get { return twistCalcMethod; }
		set
		{
			if (value != twistCalcMethod)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET TwistCalcMethod=" + Convert.ToInt32(twistCalcMethod).ToString() + " WHERE Id=" + id.ToString());

				twistCalcMethod = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET TwistCalcMethod=" + Convert.ToInt32(twistCalcMethod).ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Fixed distance used with the twist method, a double column; no check ties it to the chosen
	/// TwistCalcMethod.
	/// </summary>
	public override double TwistCalcFixDistance
	{
		get { return twistCalcFixDistance; }
		set
		{
			if (!Values.IsEqual(value, twistCalcFixDistance))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET TwistCalcFixDistance=" + twistCalcFixDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				twistCalcFixDistance = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET TwistCalcFixDistance=" + twistCalcFixDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Bit 1 of the Properties mask; for example, with mask 5 (twist and logo on), enabling this
	/// gives 7 and one UPDATE of Properties.
	/// </summary>
	public override bool ApplyGaugeChangeCalc
	{
		get { return applyGaugeChangeCalc; }
		set
		{
			if (value != applyGaugeChangeCalc)
			{
				// Assigned first for the same reason as in ApplyTwistCalc: GetProperties reads the
				// field to build the new mask.
				applyGaugeChangeCalc = value;
				UpdateProperties(GetProperties());
			}
		}
	}

	/// <summary>
	/// Enum for the gauge-change calculation method, written as its integer with the same undo
	/// handling as TwistCalcMethod.
	/// </summary>
	public override SlabTrackCalcMethod GaugeChangeCalcMethod
	{
		get { return gaugeChangeCalcMethod; }
		set
		{
			if (value != gaugeChangeCalcMethod)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET GaugeChangeCalcMethod=" + Convert.ToInt32(gaugeChangeCalcMethod).ToString() + " WHERE Id=" + id.ToString());

				gaugeChangeCalcMethod = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET GaugeChangeCalcMethod=" + Convert.ToInt32(gaugeChangeCalcMethod).ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Fixed distance for the gauge-change calculation, a double column with the standard setter
	/// sequence.
	/// </summary>
	public override double GaugeChangeCalcFixDistance
	{
		get { return gaugeChangeCalcFixDistance; }
		set
		{
			if (!Values.IsEqual(value, gaugeChangeCalcFixDistance))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET GaugeChangeCalcFixDistance=" + gaugeChangeCalcFixDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				gaugeChangeCalcFixDistance = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET GaugeChangeCalcFixDistance=" + gaugeChangeCalcFixDistance.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Integer column written with plain ToString; zero or negative values are not rejected here.
	/// </summary>
	public override int MaxIterationsCorrectionList
	{
		get { return maxIterationsCorrectionList; }
		set
		{
			if (value != maxIterationsCorrectionList)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET MaxIterationsCorrectionList=" + maxIterationsCorrectionList.ToString() + " WHERE Id=" + id.ToString());

				maxIterationsCorrectionList = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET MaxIterationsCorrectionList=" + maxIterationsCorrectionList.ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Lower bound for the lateral correction, saved on its own with no check against
	/// LateralCorrectionMaxValue.
	/// </summary>
	public override double LateralCorrectionMinValue
	{
		get { return lateralCorrectionMinValue; }
		set
		{
			if (!Values.IsEqual(value, lateralCorrectionMinValue))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET LateralCorrectionMinValue=" + lateralCorrectionMinValue.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				lateralCorrectionMinValue = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET LateralCorrectionMinValue=" + lateralCorrectionMinValue.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Upper bound for the lateral correction; the old value is inlined in the undo SQL with
	/// NumberFormat.
	/// </summary>
	public override double LateralCorrectionMaxValue
	{
		get { return lateralCorrectionMaxValue; }
		set
		{
			if (!Values.IsEqual(value, lateralCorrectionMaxValue))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET LateralCorrectionMaxValue=" + lateralCorrectionMaxValue.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				lateralCorrectionMaxValue = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET LateralCorrectionMaxValue=" + lateralCorrectionMaxValue.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Lower bound for the height correction, compared through Values.IsEqual before any write.
	/// </summary>
	public override double HeightCorrectionMinValue
	{
		get { return heightCorrectionMinValue; }
		set
		{
			if (!Values.IsEqual(value, heightCorrectionMinValue))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET HeightCorrectionMinValue=" + heightCorrectionMinValue.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				heightCorrectionMinValue = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET HeightCorrectionMinValue=" + heightCorrectionMinValue.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();

					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Upper bound for the height correction, paired by name with HeightCorrectionMinValue but not
	/// checked against it.
	/// </summary>
	public override double HeightCorrectionMaxValue
	{
		get { return heightCorrectionMaxValue; }
		set
		{
			if (!Values.IsEqual(value, heightCorrectionMaxValue))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET HeightCorrectionMaxValue=" + heightCorrectionMaxValue.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				heightCorrectionMaxValue = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET HeightCorrectionMaxValue=" + heightCorrectionMaxValue.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Step size for the lateral correction; zero or negative values are stored as given.
	/// </summary>
	public override double LateralCorrectionStepSize
	{
		get { return lateralCorrectionStepSize; }
		set
		{
			if (!Values.IsEqual(value, lateralCorrectionStepSize))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET LateralCorrectionStepSize=" + lateralCorrectionStepSize.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				lateralCorrectionStepSize = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET LateralCorrectionStepSize=" + lateralCorrectionStepSize.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Step size for the height correction, the last double column before FileNameLogoImageFile in
	/// the table order.
	/// </summary>
	public override double HeightCorrectionStepSize
	{
		get { return heightCorrectionStepSize; }
		set
		{
			if (!Values.IsEqual(value, heightCorrectionStepSize))
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET HeightCorrectionStepSize=" + heightCorrectionStepSize.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString());

				heightCorrectionStepSize = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET HeightCorrectionStepSize=" + heightCorrectionStepSize.ToString(databaseContext.NumberFormat) + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Bit 2 of the Properties mask; turning it off when the mask is 7 writes 3, leaving
	/// FileNameLogoImageFile untouched.
	/// </summary>
	public override bool UseLogoImageFile
	{
		get { return useLogoImageFile; }
		set
		{
			if (value != useLogoImageFile)
			{
				useLogoImageFile = value;
				UpdateProperties(GetProperties());
			}
		}
	}

	/// <summary>
	/// Compares with the string != operator rather than Equals, so a null value is accepted here
	/// and stored and written as an empty string. Setting null while the field is already empty
	/// still runs the update, because null != "" is true.
	/// </summary>
	public override string FileNameLogoImageFile
	{
		get { return fileNameLogoImageFile; }
		set
		{
			if (value != fileNameLogoImageFile)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET FileNameLogoImageFile=:nFileNameLogoImageFile WHERE Id=" + id.ToString(), new System.Data.SQLite.SQLiteParameter("nFileNameLogoImageFile", fileNameLogoImageFile));

				fileNameLogoImageFile = string.IsNullOrEmpty(value) ? "" : value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET FileNameLogoImageFile=:nFileNameLogoImageFile WHERE Id=" + id.ToString();
					dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nFileNameLogoImageFile", fileNameLogoImageFile));
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Counter column written with plain ToString; the class never computes or increments it
	/// itself.
	/// </summary>
	public override int TolExceedDeltaLateralCount
	{
		get { return tolExceedDeltaLateralCount; }
		set
		{
			if (value != tolExceedDeltaLateralCount)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET TolExceedDeltaLateralCount=" + tolExceedDeltaLateralCount.ToString() + " WHERE Id=" + id.ToString());

				tolExceedDeltaLateralCount = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET TolExceedDeltaLateralCount=" + tolExceedDeltaLateralCount.ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Counter for the horizontal short wave; the undo entry carries the previous count as a
	/// literal integer.
	/// </summary>
	public override int TolExceedHorShortWaveCount
	{
		get { return tolExceedHorShortWaveCount; }
		set
		{
			if (value != tolExceedHorShortWaveCount)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET TolExceedHorShortWaveCount=" + tolExceedHorShortWaveCount.ToString() + " WHERE Id=" + id.ToString());

				tolExceedHorShortWaveCount = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET TolExceedHorShortWaveCount=" + tolExceedHorShortWaveCount.ToString() + " WHERE Id=" + id.ToString();

					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Counter for the horizontal long wave, updated only when the new count differs from the
	/// stored one.
	/// </summary>
	public override int TolExceedHorLongWaveCount
	{
		get { return tolExceedHorLongWaveCount; }
		set
		{
			if (value != tolExceedHorLongWaveCount)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET TolExceedHorLongWaveCount=" + tolExceedHorLongWaveCount.ToString() + " WHERE Id=" + id.ToString());

				tolExceedHorLongWaveCount = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET TolExceedHorLongWaveCount=" + tolExceedHorLongWaveCount.ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Counter for the gauge difference; in the table it follows the two horizontal-wave counters.
	/// </summary>
	public override int TolExceedGaugeDiffCount
	{
		get { return tolExceedGaugeDiffCount; }
		set
		{
			if (value != tolExceedGaugeDiffCount)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET TolExceedGaugeDiffCount=" + tolExceedGaugeDiffCount.ToString() + " WHERE Id=" + id.ToString());

				tolExceedGaugeDiffCount = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET TolExceedGaugeDiffCount=" + tolExceedGaugeDiffCount.ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Counter for the gauge change, written through its own UPDATE with an undo entry when
	/// recording is on.
	/// </summary>
	public override int TolExceedGaugeChangeCount
	{
		get { return tolExceedGaugeChangeCount; }
		set
		{
			if (value != tolExceedGaugeChangeCount)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET TolExceedGaugeChangeCount=" + tolExceedGaugeChangeCount.ToString() + " WHERE Id=" + id.ToString());

				tolExceedGaugeChangeCount = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET TolExceedGaugeChangeCount=" + tolExceedGaugeChangeCount.ToString() + " WHERE Id=" + id.ToString();

					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Counter for the height difference; in Init's parameter list it comes later than in the table
	/// and the constructor.
	/// </summary>
	public override int TolExceedDeltaHeightCount
	{
		get { return tolExceedDeltaHeightCount; }
		set
		{
			if (value != tolExceedDeltaHeightCount)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET TolExceedDeltaHeightCount=" + tolExceedDeltaHeightCount.ToString() + " WHERE Id=" + id.ToString());

				tolExceedDeltaHeightCount = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET TolExceedDeltaHeightCount=" + tolExceedDeltaHeightCount.ToString() + " WHERE Id=" + id.ToString();

					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Counter for the vertical short wave, stored as an integer column with no range check.
	/// </summary>
	public override int TolExceedVertShortWaveCount
	{
		get { return tolExceedVertShortWaveCount; }
		set
		{
			if (value != tolExceedVertShortWaveCount)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET TolExceedVertShortWaveCount=" + tolExceedVertShortWaveCount.ToString() + " WHERE Id=" + id.ToString());

				tolExceedVertShortWaveCount = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET TolExceedVertShortWaveCount=" + tolExceedVertShortWaveCount.ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Counter for the vertical long wave; it is read from reader column 78 by FromDataReader.
	/// </summary>
	public override int TolExceedVertLongWaveCount
	{
		get { return tolExceedVertLongWaveCount; }
		set
		{
			if (value != tolExceedVertLongWaveCount)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET TolExceedVertLongWaveCount=" + tolExceedVertLongWaveCount.ToString() + " WHERE Id=" + id.ToString());

				tolExceedVertLongWaveCount = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET TolExceedVertLongWaveCount=" + tolExceedVertLongWaveCount.ToString() + " WHERE Id=" + id.ToString();

					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Counter for the cant difference, the ninth of the ten counters in the table order.
	/// </summary>
	public override int TolExceedDeltaCantCount
	{
		get { return tolExceedDeltaCantCount; }
		set
		{
			if (value != tolExceedDeltaCantCount)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET TolExceedDeltaCantCount=" + tolExceedDeltaCantCount.ToString() + " WHERE Id=" + id.ToString());

				tolExceedDeltaCantCount = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET TolExceedDeltaCantCount=" + tolExceedDeltaCantCount.ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Counter for the twist, the last counter column, followed by Properties in GetTablePrefix.
	/// </summary>
	public override int TolExceedTwistCount
	{
		get { return tolExceedTwistCount; }
		set
		{
			if (value != tolExceedTwistCount)
			{
				if (recordUndo)
					undoStack.PushBack("UPDATE " + className + " SET TolExceedTwistCount=" + tolExceedTwistCount.ToString() + " WHERE Id=" + id.ToString());

				tolExceedTwistCount = value;

				DbCommand dbCmd = databaseContext.DbManager.Open(true);
				try
				{
					dbCmd.CommandText = "UPDATE " + className + " SET TolExceedTwistCount=" + tolExceedTwistCount.ToString() + " WHERE Id=" + id.ToString();
					dbCmd.ExecuteNonQuery();
				}
				finally
				{
					if (dbCmd != null)
						dbCmd.Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
	}

	#endregion Properties

	#region Methods

	/// <summary>
	/// Removes the child rows first and then this row, all in one opened command, and resets id so
	/// the object no longer names a row. A setter called afterwards would send its UPDATE for Id 0.
	/// </summary>
	public override void Delete()
	{
		DbCommand dbCmd = databaseContext.DbManager.Open(true);
		try
		{
			// Child rows are matched on SourceId, the column linking them back to this report's
			// Id.
			dbCmd.CommandText = "DELETE FROM SlabTrackRil2018Record WHERE SourceId=" + id.ToString() + "; ";
			dbCmd.ExecuteNonQuery();
			dbCmd.CommandText = "DELETE FROM " + className + " WHERE Id=" + id.ToString() + "; ";
			dbCmd.ExecuteNonQuery();
		}
		finally
		{
			if (dbCmd != null)
				dbCmd.Dispose();
		}
		databaseContext.DbManager.Close();

		id = 0;
	}

	/// <summary>
	/// Deletes only the child row whose Id is nId and whose SourceId is this report; an nId
	/// belonging to another report matches nothing.
	/// </summary>
	public override void DeleteRecords(int nId)
	{
		using (DbCommand dbCmd = databaseContext.DbManager.Open(true))
		{
			dbCmd.CommandText = "DELETE FROM SlabTrackRil2018Record WHERE SourceId=" + id.ToString() + " AND Id=" + nId.ToString() + ";";
			dbCmd.ExecuteNonQuery();
		}
		databaseContext.DbManager.Close();
	}

	/// <summary>
	/// Clears every child row of this report but keeps the report row itself; the using block
	/// disposes the command even when the delete throws.
	/// </summary>
	public override void DeleteRecordsAll()
	{
		using (DbCommand dbCmd = databaseContext.DbManager.Open(true))
		{
			dbCmd.CommandText = "DELETE FROM SlabTrackRil2018Record WHERE SourceId=" + id.ToString() + ";";
			dbCmd.ExecuteNonQuery();
		}
		databaseContext.DbManager.Close();
	}

	/// <summary>
	/// Creates the database row: assigns every field from the arguments without undo or per-column
	/// updates, then inserts all 81 non-Id columns in one statement and reads back the new Id. The
	/// tolerance-exceed counters are taken here with the vertical-wave ones right after lateral,
	/// unlike the constructor and table order, so positional callers must follow this signature.
	/// </summary>
	public override void Init(string nName, string nDataSource, ReferenceTrack nRefLine, string nCompany, string nSlabTrackConstructionType,
		string nDescription, string nMeasureDate, string nMeasuredBy, string nAcceptedDate, string nAcceptedBy, string nInstrument,
		string nRailwayLine, string nRailwayDirection, double nZeroChainage, SlabTrackReportType nReportType, double nMinSleeperDistance,
		double nMaxSleeperDistance, double nToleranceSleeperDistance, double nMinMeasPointDistance, double nMaxMeasPointDistance,
		double nToleranceMeasPointDistance, SlabTrackCalcStartType nCalculationStartType, double nCalculationStartChainage,
		string nCalculationStartPointName, SlabTrackCalcStartType nCalculationEndType, double nCalculationEndChainage,
		string nCalculationEndPointName, SignOfDifferences nSignOfDifferences, int nDecPlacesCount, GaugeErrorDistributionMethod nGaugeErrorDistribution,
		double nToleranceDeltaHeightMin, double nToleranceDeltaHeightMax, double nToleranceDeltaLateralMin, double nToleranceDeltaLateralMax,
		double nToleranceDeltaCantMin, double nToleranceDeltaCantMax, double nToleranceDeltaGaugeMin, double nToleranceDeltaGaugeMax,
		double nToleranceTwist, double nToleranceGaugeChange, double nToleranceVertShortWave, double nToleranceVertLongWave,
		double nToleranceHorShortWave, double nToleranceHorLongWave, double nUsedPercentToleranceDeltaHeight, double nUsedPercentToleranceDeltaLateral,
		double nUsedPercentToleranceDeltaCant, double nUsedPercentToleranceDeltaGauge, double nUsedPercentToleranceTwist,
		double nUsedPercentToleranceGaugeChange, double nUsedPercentToleranceVertShortWave, double nUsedPercentToleranceVertLongWave,
		double nUsedPercentToleranceHorShortWave, double nUsedPercentToleranceHorLongWave, double nDistToProofPointVertShortWave,
		double nDistToProofPointVertLongWave, double nDistToProofPointHorShortWave, double nDistToProofPointHorLongWave, bool nApplyTwistCalc,
		SlabTrackCalcMethod nTwistCalcMethod, double nTwistCalcFixDistance, bool nApplyGaugeChangeCalc, SlabTrackCalcMethod nGaugeChangeCalcMethod,
		double nGaugeChangeCalcFixDistance, int nMaxIterationsCorrectionList, double nLateralCorrectionMinValue, double nLateralCorrectionMaxValue,
		double nLateralCorrectionStepSize, double nHeightCorrectionMinValue, double nHeightCorrectionMaxValue, double nHeightCorrectionStepSize,
		bool nUseLogoImageFile, string nFileNameLogoImageFile, int nTolExceedDeltaLateralCount, int nTolExceedVertShortWaveCount,
		int nTolExceedVertLongWaveCount, int nTolExceedHorShortWaveCount, int nTolExceedHorLongWaveCount,
		int nTolExceedGaugeDiffCount, int nTolExceedGaugeChangeCount, int nTolExceedDeltaHeightCount, int nTolExceedDeltaCantCount,
		int nTolExceedTwistCount)
	{
		#region Properties

		// Cleared first, so a reference without IIdentifiable leaves RefLine at 0 while refLine
		// still holds the given object.
		refLineId = 0;

		IIdentifiable src = nRefLine as IIdentifiable;
		refLine = nRefLine;
		if (src != null)
			refLineId = src.Id;

		// name first gets the CreateValidName result; the null check further down replaces it with
		// an empty string when nName is null.
		name = DataChecker.CreateValidName(nName);
		// The three flags are set directly and only turned into the mask by GetProperties further
		// down.
		applyTwistCalc = nApplyTwistCalc;
		applyGaugeChangeCalc = nApplyGaugeChangeCalc;
		useLogoImageFile = nUseLogoImageFile;

		name = (nName == null) ? "" : name;
		dataSource = (nDataSource == null) ? "" : nDataSource;
		company = (nCompany == null) ? "" : nCompany;
		slabTrackConstructionType = (nSlabTrackConstructionType == null) ? "" : nSlabTrackConstructionType;
		description = (nDescription == null) ? "" : nDescription;
		measureDate = (nMeasureDate == null) ? "" : nMeasureDate;
		measuredBy = (nMeasuredBy == null) ? "" : nMeasuredBy;
		acceptedDate = (nAcceptedDate == null) ? "" : nAcceptedDate;
		acceptedBy = (nAcceptedBy == null) ? "" : nAcceptedBy;
		instrument = (nInstrument == null) ? "" : nInstrument;
		railwayLine = (nRailwayLine == null) ? "" : nRailwayLine;
		railwayDirection = (nRailwayDirection == null) ? "" : nRailwayDirection;
		zeroChainage = nZeroChainage;
		reportType = nReportType;

		minSleeperDistance = nMinSleeperDistance;
		maxSleeperDistance = nMaxSleeperDistance;
		toleranceSleeperDistance = nToleranceSleeperDistance;
		minMeasPointDistance = nMinMeasPointDistance;
		maxMeasPointDistance = nMaxMeasPointDistance;
		toleranceMeasPointDistance = nToleranceMeasPointDistance;
		calculationStartType = nCalculationStartType;
		calculationStartChainage = nCalculationStartChainage;
		calculationStartPointName = nCalculationStartPointName;
		calculationEndType = nCalculationEndType;
		calculationEndChainage = nCalculationEndChainage;
		calculationEndPointName = nCalculationEndPointName;

		signOfDifferences = nSignOfDifferences;
		decPlacesCount = nDecPlacesCount;
		gaugeErrorDistribution = nGaugeErrorDistribution;
		toleranceDeltaHeightMin = nToleranceDeltaHeightMin;
		toleranceDeltaHeightMax = nToleranceDeltaHeightMax;
		toleranceDeltaLateralMin = nToleranceDeltaLateralMin;
		toleranceDeltaLateralMax = nToleranceDeltaLateralMax;
		toleranceDeltaCantMin = nToleranceDeltaCantMin;
		toleranceDeltaCantMax = nToleranceDeltaCantMax;
		toleranceDeltaGaugeMin = nToleranceDeltaGaugeMin;
		toleranceDeltaGaugeMax = nToleranceDeltaGaugeMax;
		toleranceTwist = nToleranceTwist;
		toleranceGaugeChange = nToleranceGaugeChange;
		toleranceVertShortWave = nToleranceVertShortWave;
		toleranceVertLongWave = nToleranceVertLongWave;
		toleranceHorShortWave = nToleranceHorShortWave;
		toleranceHorLongWave = nToleranceHorLongWave;
		usedPercentToleranceDeltaHeight = nUsedPercentToleranceDeltaHeight;
		usedPercentToleranceDeltaLateral = nUsedPercentToleranceDeltaLateral;
		usedPercentToleranceDeltaCant = nUsedPercentToleranceDeltaCant;
		usedPercentToleranceDeltaGauge = nUsedPercentToleranceDeltaGauge;
		usedPercentToleranceTwist = nUsedPercentToleranceTwist;
		usedPercentToleranceGaugeChange = nUsedPercentToleranceGaugeChange;
		usedPercentToleranceVertShortWave = nUsedPercentToleranceVertShortWave;
		usedPercentToleranceVertLongWave = nUsedPercentToleranceVertLongWave;
		usedPercentToleranceHorShortWave = nUsedPercentToleranceHorShortWave;
		usedPercentToleranceHorLongWave = nUsedPercentToleranceHorLongWave;
		distToProofPointVertShortWave = nDistToProofPointVertShortWave;
		distToProofPointVertLongWave = nDistToProofPointVertLongWave;
		distToProofPointHorShortWave = nDistToProofPointHorShortWave;
		distToProofPointHorLongWave = nDistToProofPointHorLongWave;
		twistCalcMethod = nTwistCalcMethod;
		twistCalcFixDistance = nTwistCalcFixDistance;
		gaugeChangeCalcMethod = nGaugeChangeCalcMethod;
		gaugeChangeCalcFixDistance = nGaugeChangeCalcFixDistance;
		maxIterationsCorrectionList = nMaxIterationsCorrectionList;
		lateralCorrectionMinValue = nLateralCorrectionMinValue;
		lateralCorrectionMaxValue = nLateralCorrectionMaxValue;
		lateralCorrectionStepSize = nLateralCorrectionStepSize;
		heightCorrectionMinValue = nHeightCorrectionMinValue;
		heightCorrectionMaxValue = nHeightCorrectionMaxValue;
		heightCorrectionStepSize = nHeightCorrectionStepSize;
		// The logo file name gets the same null-to-empty treatment as the other text columns.
		fileNameLogoImageFile = (nFileNameLogoImageFile == null) ? "" : nFileNameLogoImageFile;
		tolExceedDeltaLateralCount = nTolExceedDeltaLateralCount;
		tolExceedVertShortWaveCount = nTolExceedVertShortWaveCount;
		tolExceedVertLongWaveCount = nTolExceedVertLongWaveCount;
		tolExceedHorShortWaveCount = nTolExceedHorShortWaveCount;
		tolExceedHorLongWaveCount = nTolExceedHorLongWaveCount;
		tolExceedGaugeDiffCount = nTolExceedGaugeDiffCount;
		tolExceedGaugeChangeCount = nTolExceedGaugeChangeCount;
		tolExceedDeltaHeightCount = nTolExceedDeltaHeightCount;
		tolExceedDeltaCantCount = nTolExceedDeltaCantCount;
		tolExceedTwistCount = nTolExceedTwistCount;

		#endregion Properties

		// Recomputed from the three flags so the inserted Properties value matches them; for
		// example, twist on, gauge change off and logo on give 1 + 4 = 5.
		properties = GetProperties();

		// One command carries both the INSERT and the following SELECT, and the manager is closed
		// only after both have run.
		using (DbCommand dbCmd = databaseContext.DbManager.Open(true))
		{
			// The value list must follow GetTablePrefix column by column. Numbers are written
			// through databaseContext.NumberFormat so that the decimal separator in the SQL text matches the
			// one the context uses. Free text goes through named parameters.
			dbCmd.CommandText = "INSERT INTO " + className + " (" + GetTablePrefix() + ") VALUES ('" +
				refLineId.ToString() + "', '" + zeroChainage.ToString(databaseContext.NumberFormat) + "', '" + Convert.ToInt32(reportType).ToString() + "', '" + minSleeperDistance.ToString(databaseContext.NumberFormat) + "', '" +
				maxSleeperDistance.ToString(databaseContext.NumberFormat) + "', '" + toleranceSleeperDistance.ToString(databaseContext.NumberFormat) + "', '" + minMeasPointDistance.ToString(databaseContext.NumberFormat) + "', '" + maxMeasPointDistance.ToString(databaseContext.NumberFormat) + "', '" +
				toleranceMeasPointDistance.ToString(databaseContext.NumberFormat) + "', '" + Convert.ToInt32(calculationStartType).ToString() + "', '" + calculationStartChainage.ToString(databaseContext.NumberFormat) + "', :nCalculationStartPointName, '" +
				Convert.ToInt32(calculationEndType).ToString() + "', '" + calculationEndChainage.ToString(databaseContext.NumberFormat) + "', :nCalculationEndPointName, '" + Convert.ToInt32(signOfDifferences).ToString() + "', '" + decPlacesCount.ToString() + "', '" +
				Convert.ToInt32(gaugeErrorDistribution).ToString() + "', '" + toleranceDeltaHeightMin.ToString(databaseContext.NumberFormat) + "', '" + toleranceDeltaHeightMax.ToString(databaseContext.NumberFormat) + "', '" +
				toleranceDeltaLateralMin.ToString(databaseContext.NumberFormat) + "', '" + toleranceDeltaLateralMax.ToString(databaseContext.NumberFormat) + "', '" + toleranceDeltaCantMin.ToString(databaseContext.NumberFormat) + "', '" +
				toleranceDeltaCantMax.ToString(databaseContext.NumberFormat) + "', '" + toleranceDeltaGaugeMin.ToString(databaseContext.NumberFormat) + "', '" + toleranceDeltaGaugeMax.ToString(databaseContext.NumberFormat) + "', '" +
				toleranceTwist.ToString(databaseContext.NumberFormat) + "', '" + toleranceGaugeChange.ToString(databaseContext.NumberFormat) + "', '" + toleranceVertShortWave.ToString(databaseContext.NumberFormat) + "', '" +
				toleranceVertLongWave.ToString(databaseContext.NumberFormat) + "', '" + toleranceHorShortWave.ToString(databaseContext.NumberFormat) + "', '" +
				toleranceHorLongWave.ToString(databaseContext.NumberFormat) + "', '" + usedPercentToleranceDeltaHeight.ToString(databaseContext.NumberFormat) + "', '" + usedPercentToleranceDeltaLateral.ToString(databaseContext.NumberFormat) +
				"', '" + usedPercentToleranceDeltaCant.ToString(databaseContext.NumberFormat) + "', '" + usedPercentToleranceDeltaGauge.ToString(databaseContext.NumberFormat) + "', '" +
				usedPercentToleranceTwist.ToString(databaseContext.NumberFormat) + "', '" + usedPercentToleranceGaugeChange.ToString(databaseContext.NumberFormat) + "', '" + usedPercentToleranceVertShortWave.ToString(databaseContext.NumberFormat) + "', '" +
				usedPercentToleranceVertLongWave.ToString(databaseContext.NumberFormat) + "', '" + usedPercentToleranceHorShortWave.ToString(databaseContext.NumberFormat) + "', '" + usedPercentToleranceHorLongWave.ToString(databaseContext.NumberFormat) + "', '" +
				distToProofPointVertShortWave.ToString(databaseContext.NumberFormat) + "', '" + distToProofPointVertLongWave.ToString(databaseContext.NumberFormat) + "', '" + distToProofPointHorShortWave.ToString(databaseContext.NumberFormat) + "', '" + distToProofPointHorLongWave.ToString(databaseContext.NumberFormat) + "', '" +
				Convert.ToInt32(twistCalcMethod).ToString() + "', '" + twistCalcFixDistance.ToString(databaseContext.NumberFormat) + "', '" + Convert.ToInt32(gaugeChangeCalcMethod).ToString() + "', '" +
				gaugeChangeCalcFixDistance.ToString(databaseContext.NumberFormat) + "', '" + maxIterationsCorrectionList.ToString() + "', '" +
				lateralCorrectionMinValue.ToString(databaseContext.NumberFormat) + "', '" + lateralCorrectionMaxValue.ToString(databaseContext.NumberFormat) + "', '" + lateralCorrectionStepSize.ToString(databaseContext.NumberFormat) + "', '" +
				heightCorrectionMinValue.ToString(databaseContext.NumberFormat) + "', '" + heightCorrectionMaxValue.ToString(databaseContext.NumberFormat) + "', '" + heightCorrectionStepSize.ToString(databaseContext.NumberFormat) + "', :nFileNameLogoImageFile, '" +
				tolExceedDeltaLateralCount.ToString() + "', '" + tolExceedHorShortWaveCount.ToString() + "', '" + tolExceedHorLongWaveCount.ToString() + "', '" + tolExceedGaugeDiffCount.ToString() + "', '" + tolExceedGaugeChangeCount.ToString() + "', '" +
				tolExceedDeltaHeightCount.ToString() + "', '" + tolExceedVertShortWaveCount.ToString() + "', '" + tolExceedVertLongWaveCount.ToString() + "', '" + tolExceedDeltaCantCount.ToString() + "', '" +
				tolExceedTwistCount.ToString() + "', '" + properties.ToString() +
				"', :nName, :nDataSource, :nCompany, :nSlabTrackConstructionType, :nDescription, :nMeasureDate, :nMeasuredBy, :nAcceptedDate, :nAcceptedBy, :nInstrument, :nRailwayLine, :nRailwayDirection)";

			// Fifteen named parameters supply the free-text columns; their names must match the
			// placeholders, three of which sit inside the value list and twelve in the block at
			// its end.
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nName", name));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nDataSource", dataSource));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nCompany", company));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nSlabTrackConstructionType", slabTrackConstructionType));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nDescription", description));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nMeasureDate", measureDate));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nMeasuredBy", measuredBy));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nAcceptedDate", acceptedDate));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nAcceptedBy", acceptedBy));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nInstrument", instrument));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nRailwayLine", railwayLine));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nRailwayDirection", railwayDirection));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nCalculationStartPointName", calculationStartPointName));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nCalculationEndPointName", calculationEndPointName));
			dbCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("nFileNameLogoImageFile", fileNameLogoImageFile));

			dbCmd.ExecuteNonQuery();

			// The new id is the largest Id in the table after the insert, which relies on the
			// inserted row having the highest Id; Convert.ToInt32 narrows whatever numeric type
			// ExecuteScalar returns.
			dbCmd.CommandText = "SELECT MAX(Id) FROM " + className + ";";
			id = Convert.ToInt32(dbCmd.ExecuteScalar());
		}
		databaseContext.DbManager.Close();
	}

	/// <summary>
	/// Returns a list, but filters on both SourceId and the record Id, so it holds only the
	/// children of this report whose Id equals nId.
	/// </summary>
	public override List<SlabTrackRil2018Record> GetRecords(int nId)
	{
		List<SlabTrackRil2018Record> list = new List<SlabTrackRil2018Record>();

		using (DbCommand dbCmd = databaseContext.DbManager.Open(true))
		{
			dbCmd.CommandText = "SELECT " + SlabTrackPointRecord.GetColumnList() + " FROM SlabTrackRil2018Record WHERE SourceId=" + id.ToString() + " AND Id=" + nId.ToString() + ";";
			// Counts rows read so the wrapped exception can say how far reading got; i is raised
			// before FromReader, so a failure while converting the third row reports 3 reads.
			int i = 0;
			try
			{
				using (DbDataReader reader = dbCmd.ExecuteReader())
				{
					while (reader.Read())
					{
						++i;
						// FromReader builds each element from the columns named by GetColumnList
						// in the SELECT, and its result is cast to SlabTrackRil2018Record.
						list.Add((SlabTrackRil2018Record)SlabTrackPointRecord.FromReader(reader, databaseContext, recordUndo));
					}
				}
			}
			catch (Exception ex)
			{
				// On any failure the manager is marked for rollback and closed before rethrowing,
				// because the Close after the using block is skipped once the exception leaves.
				databaseContext.DbManager.RollBack = true;
				databaseContext.DbManager.Close();
				// Wraps instead of rethrowing, so callers get a plain Exception whose message
				// holds the read count and the original text, with the original as InnerException.
				throw new Exception(string.Format("Exception after {0} reads : {1}", i, ex.ToString()), ex);
			}
		}
		databaseContext.DbManager.Close();

		return list;
	}

	/// <summary>
	/// Reads every child row of this report in whatever order the database returns them, since the
	/// query has no ORDER BY.
	/// </summary>
	public override List<SlabTrackRil2018Record> GetRecordsAll()
	{
		List<SlabTrackRil2018Record> list = new List<SlabTrackRil2018Record>();

		using (DbCommand dbCmd = databaseContext.DbManager.Open(true))
		{
			dbCmd.CommandText = "SELECT " + SlabTrackPointRecord.GetColumnList() + " FROM SlabTrackRil2018Record WHERE SourceId=" + id.ToString() + ";";
			try
			{
				using (DbDataReader reader = dbCmd.ExecuteReader())
				{
					while (reader.Read())
					{
						list.Add((SlabTrackRil2018Record)SlabTrackPointRecord.FromReader(reader, databaseContext, recordUndo));
					}
				}
			}
			catch (Exception)
			{
				// The same rollback-and-close step as in GetRecords, needed because the Close
				// after the using block is not reached on failure.
				databaseContext.DbManager.RollBack = true;
				databaseContext.DbManager.Close();
				// throw; keeps the original exception and its stack, unlike GetRecords, which
				// wraps it.
				throw;
			}
		}
		databaseContext.DbManager.Close();

		return list;
	}

	/// <summary>
	/// Reads bits 0 to 2 into the three flags and keeps the whole mask; for example, 6 gives twist
	/// off, gauge change on and logo on.
	/// </summary>
	private void SetProperties(int nValue)
	{
		bool a = getProperty(nValue, 0);
		applyGaugeChangeCalc = getProperty(nValue, 1);
		useLogoImageFile = getProperty(nValue, 2);
		applyTwistCalc = a;
		properties = nValue;
	}

	/// <summary>
	/// Builds the mask from zero, so bits above 2 in a loaded mask are not carried over; a stored 9
	/// with the twist flag on comes back as 1.
	/// </summary>
	private int GetProperties()
	{
		int csReturn = 0;

		bool nProp1 = applyTwistCalc,
			nProp2 = applyGaugeChangeCalc;

		setProperty(ref csReturn, nProp1, 0);
		setProperty(ref csReturn, nProp2, 1);
		setProperty(ref csReturn, useLogoImageFile, 2);

		return csReturn;
	}

	/// <summary>
	/// Skips the write when the mask is unchanged; otherwise it pushes the old mask for undo,
	/// stores the new one and writes the Properties column.
	/// </summary>
	private void UpdateProperties(int nValue)
	{
		if (nValue == properties)
			return;

		if (recordUndo)
			undoStack.PushBack("UPDATE " + className + " SET Properties=" + properties.ToString() + " WHERE Id=" + id.ToString());

		properties = nValue;

		DbCommand dbCmd = databaseContext.DbManager.Open(true);
		try
		{
			dbCmd.CommandText = "UPDATE " + className + " SET Properties=" + properties.ToString() + " WHERE Id=" + id.ToString();
			dbCmd.ExecuteNonQuery();
		}
		finally
		{
			if (dbCmd != null)
				dbCmd.Dispose();
		}
		databaseContext.DbManager.Close();
	}

	/// <summary>
	/// Shift binds tighter than &amp;, so this tests nValue &amp; (1 &lt;&lt; nBit); for nBit 2 the
	/// mask is 4, and 6 &amp; 4 is non-zero, giving true.
	/// </summary>
	private bool getProperty(int nValue, int nBit)
	{
		return (nValue & 1 << nBit) != 0;
	}

	/// <summary>
	/// Sets or clears exactly one bit and leaves the others; clearing bit 0 of 5 gives 5 &amp; ~1 =
	/// 4, and setting bit 1 of 4 gives 6.
	/// </summary>
	private void setProperty(ref int nValue, bool nSet, int nBit)
	{
		if (nSet)
		{
			nValue = nValue | 1 << nBit;
			return;
		}
		nValue = nValue & ~(1 << nBit);
	}

	/// <summary>
	/// Copies another report into a new row: all values go through the long Init, which inserts the
	/// row and assigns the new id, and then each of the source's child records is copied.
	/// </summary>
	public override void Init(SlabTrackRil2018 slR)
	{
		Init(slR.Name, slR.DataSource, slR.ReferenceTrack, slR.Company, slR.SlabTrackConstructionType, slR.Description,
			slR.MeasureDate, slR.MeasuredBy, slR.AcceptedDate, slR.AcceptedBy, slR.Instrument, slR.RailwayLine,
			slR.RailwayDirection, slR.ZeroChainage, slR.ReportType, slR.MinSleeperDistance, slR.MaxSleeperDistance,
			slR.ToleranceSleeperDistance, slR.MinMeasPointDistance, slR.MaxMeasPointDistance, slR.ToleranceMeasPointDistance, slR.CalculationStartType,
			slR.CalculationStartChainage, slR.CalculationStartPointName, slR.CalculationEndType, slR.CalculationEndChainage, slR.CalculationEndPointName,
			slR.SignOfDifferences, slR.DecPlacesCount, slR.GaugeErrorDistribution,
			slR.ToleranceDeltaHeightMin, slR.ToleranceDeltaHeightMax, slR.ToleranceDeltaLateralMin, slR.ToleranceDeltaLateralMax, slR.ToleranceDeltaCantMin,
			slR.ToleranceDeltaCantMax, slR.ToleranceDeltaGaugeMin, slR.ToleranceDeltaGaugeMax, slR.ToleranceTwist, slR.ToleranceGaugeChange,
			slR.ToleranceVertShortWave, slR.ToleranceVertLongWave, slR.ToleranceHorShortWave, slR.ToleranceHorLongWave, slR.UsedPercentToleranceDeltaHeight,
			slR.UsedPercentToleranceDeltaLateral, slR.UsedPercentToleranceDeltaCant, slR.UsedPercentToleranceDeltaGauge, slR.UsedPercentToleranceTwist,
			slR.UsedPercentToleranceGaugeChange, slR.UsedPercentToleranceVertShortWave, slR.UsedPercentToleranceVertLongWave, slR.UsedPercentToleranceHorShortWave, slR.UsedPercentToleranceHorLongWave,
			slR.DistToProofPointVertShortWave, slR.DistToProofPointVertLongWave, slR.DistToProofPointHorShortWave, slR.DistToProofPointHorLongWave,
			slR.ApplyTwistCalc, slR.TwistCalcMethod, slR.TwistCalcFixDistance, slR.ApplyGaugeChangeCalc, slR.GaugeChangeCalcMethod, slR.GaugeChangeCalcFixDistance, slR.MaxIterationsCorrectionList,
			slR.LateralCorrectionMinValue, slR.LateralCorrectionMaxValue, slR.LateralCorrectionStepSize, slR.HeightCorrectionMinValue, slR.HeightCorrectionMaxValue, slR.HeightCorrectionStepSize, slR.UseLogoImageFile, slR.FileNameLogoImageFile,
			slR.TolExceedDeltaLateralCount, slR.TolExceedVertShortWaveCount, slR.TolExceedVertLongWaveCount, slR.TolExceedHorShortWaveCount, slR.TolExceedHorLongWaveCount, slR.TolExceedGaugeDiffCount, slR.TolExceedGaugeChangeCount, slR.TolExceedDeltaHeightCount, slR.TolExceedDeltaCantCount, slR.TolExceedTwistCount);

		// Records anlegen
		List<SlabTrackRil2018Record> nRecords = slR.GetRecordsAll();
		// Runs after the insert, so this report already carries its new id when it is handed,
		// together with the source record, to each new SlabTrackPointRecord.
		foreach (SlabTrackRil2018Record curRecord in nRecords)
		{
			SlabTrackPointRecord nRecord = new SlabTrackPointRecord(recordUndo, databaseContext);
			nRecord.Init(this, curRecord);
		}
	}

	/// <summary>
	/// Lists 81 columns, every one but Id, in the order the INSERT in Init writes its values.
	/// FromDataReader expects a different order, with Id first and most text columns near the
	/// front.
	/// </summary>
	public static string GetTablePrefix()
	{
		return "RefLine, ZeroChainage, ReportType, MinSleeperDistance, MaxSleeperDistance, ToleranceSleeperDistance, MinMeasPointDistance, MaxMeasPointDistance, ToleranceMeasPointDistance, CalculationStartType, CalculationStartChainage, CalculationStartPointName, CalculationEndType, CalculationEndChainage, CalculationEndPointName, SignOfDifferences, DecPlacesCount, GaugeErrorDistribution, ToleranceDeltaHeightMin, ToleranceDeltaHeightMax, ToleranceDeltaLateralMin, ToleranceDeltaLateralMax, ToleranceDeltaCantMin, ToleranceDeltaCantMax, ToleranceDeltaGaugeMin, ToleranceDeltaGaugeMax, ToleranceTwist, ToleranceGaugeChange, ToleranceVertShortWave, ToleranceVertLongWave, ToleranceHorShortWave, ToleranceHorLongWave, UsedPercentToleranceDeltaHeight, UsedPercentToleranceDeltaLateral, UsedPercentToleranceDeltaCant, UsedPercentToleranceDeltaGauge, UsedPercentToleranceTwist, UsedPercentToleranceGaugeChange, UsedPercentToleranceVertShortWave, UsedPercentToleranceVertLongWave, UsedPercentToleranceHorShortWave, UsedPercentToleranceHorLongWave, DistToProofPointVertShortWave, DistToProofPointVertLongWave, DistToProofPointHorShortWave, DistToProofPointHorLongWave, TwistCalcMethod, TwistCalcFixDistance, GaugeChangeCalcMethod, GaugeChangeCalcFixDistance, MaxIterationsCorrectionList, LateralCorrectionMinValue, LateralCorrectionMaxValue, LateralCorrectionStepSize, HeightCorrectionMinValue, HeightCorrectionMaxValue, HeightCorrectionStepSize, FileNameLogoImageFile, TolExceedDeltaLateralCount, TolExceedHorShortWaveCount, TolExceedHorLongWaveCount, TolExceedGaugeDiffCount, TolExceedGaugeChangeCount, TolExceedDeltaHeightCount, TolExceedVertShortWaveCount, TolExceedVertLongWaveCount, TolExceedDeltaCantCount, TolExceedTwistCount, Properties, Name, DataSource, Company, SlabTrackConstructionType, Description, MeasureDate, MeasuredBy, AcceptedDate, AcceptedBy, Instrument, RailwayLine, RailwayDirection";
	}

	/// <summary>
	/// Reads 82 columns by position: 0 Id, 1 Name, 2 DataSource, 3 RefLine, 4 to 13 the other text
	/// fields, then from 14 ZeroChainage on in constructor order up to 70 FileNameLogoImageFile, 71
	/// to 80 the counters and 81 Properties. The caller's SELECT must deliver exactly that order.
	/// </summary>
	public static SlabTrackReport FromDataReader(DbDataReader r, DatabaseContext kd, bool undoStackUsed)
	{
		// A null reader yields null rather than an exception.
		if (r != null)
		{
			// Enum columns are read as Int32 and turned back with Enum.ToObject, which also
			// accepts integers that have no named member.
			return new SlabTrackReport(r.GetInt32(0), r.GetString(1),
				r.GetString(2), r.GetInt32(3), r.GetString(4), r.GetString(5), r.GetString(6), r.GetString(7),
				r.GetString(8), r.GetString(9), r.GetString(10), r.GetString(11), r.GetString(12), r.GetString(13), r.GetDouble(14),
				(SlabTrackReportType)Enum.ToObject(typeof(SlabTrackReportType), r.GetInt32(15)), r.GetDouble(16), r.GetDouble(17),
				r.GetDouble(18), r.GetDouble(19), r.GetDouble(20), r.GetDouble(21), (SlabTrackCalcStartType)Enum.ToObject(typeof(SlabTrackCalcStartType), r.GetInt32(22)),
				r.GetDouble(23), r.GetString(24), (SlabTrackCalcStartType)Enum.ToObject(typeof(SlabTrackCalcStartType), r.GetInt32(25)), r.GetDouble(26), r.GetString(27),
				(SignOfDifferences)Enum.ToObject(typeof(SignOfDifferences), r.GetInt32(28)), r.GetInt32(29), (GaugeErrorDistributionMethod)Enum.ToObject(typeof(GaugeErrorDistributionMethod), r.GetInt32(30)),
				r.GetDouble(31), r.GetDouble(32), r.GetDouble(33), r.GetDouble(34), r.GetDouble(35), r.GetDouble(36), r.GetDouble(37), r.GetDouble(38), r.GetDouble(39), r.GetDouble(40), r.GetDouble(41), r.GetDouble(42),
				r.GetDouble(43), r.GetDouble(44), r.GetDouble(45), r.GetDouble(46), r.GetDouble(47), r.GetDouble(48), r.GetDouble(49), r.GetDouble(50), r.GetDouble(51), r.GetDouble(52), r.GetDouble(53), r.GetDouble(54), r.GetDouble(55),
				r.GetDouble(56), r.GetDouble(57), r.GetDouble(58), (SlabTrackCalcMethod)Enum.ToObject(typeof(SlabTrackCalcMethod), r.GetInt32(59)), r.GetDouble(60),
				(SlabTrackCalcMethod)Enum.ToObject(typeof(SlabTrackCalcMethod), r.GetInt32(61)), r.GetDouble(62), r.GetInt32(63), r.GetDouble(64), r.GetDouble(65), r.GetDouble(66), r.GetDouble(67), r.GetDouble(68),
				r.GetDouble(69), r.GetString(70), r.GetInt32(71), r.GetInt32(72), r.GetInt32(73), r.GetInt32(74), r.GetInt32(75),
				r.GetInt32(76), r.GetInt32(77), r.GetInt32(78), r.GetInt32(79), r.GetInt32(80), r.GetInt32(81), undoStackUsed, kd);
		}

		return null;
	}

	#endregion Methods
}
