/*
 * Mirrors one row of the SQLite Route table in memory and writes each property change back to that
 * row at once, so the object and the row stay in step. A row is either created by Init, which
 * inserts it and takes the new rowid as id, or read back through CreateFromReader, which maps a
 * full row onto the long constructor. The scalar setters share one order: return if the value is
 * unchanged, push an UPDATE holding the old value onto the DbUndoStack when undo is on, assign the
 * field, then open the DbManager, run the UPDATE and close again. Fourteen display and auto-scale
 * booleans are packed into the single show_flags integer, so toggling any one of them rewrites
 * that column. Tamping points, ramp points and the two linked tracks are read or deleted by route
 * id, and the tracks are loaded lazily from their stored ids.
 */
using System.Data.Common;
using System.Data.SQLite;
using System.Collections.Generic;
using System;
using AlneLor;
using AlneLor.Data.CylenixTamp;
using AlneLor.Data.Helper;
using AlneLor.Data.Undo.Ado;
using AlneLor.Undo;
using AlneLor.Data.Common;
using static AlneLor.TalvoDor.Constants.Values;

/// <summary>
/// Implements CylenixTampProject on top of SQLite and exposes its row id through IIdentifiable; an
/// id of 0 means no Route row is bound, as after the short constructor or after Delete.
/// </summary>
internal class SqliteTampProject : CylenixTampProject, IIdentifiable
{
	// Member
	private int id;
	/// <summary>
	/// This flag saves if the undo stack has to be used.
	/// </summary>
	protected bool undoEnabled;
	/// <summary>
	/// The database connection and access
	/// </summary>
	private readonly DatabaseContext db;
	/// <summary>
	/// Save all versusing data, if versioning is activated databasequery
	/// </summary>
	protected DbUndoStack undoStack;
	/// <summary>
	/// The standard routenname, which is used if the names are not set, =  gtamp
	/// </summary>
	private const string sz_stdName = "gtamp";
	/// <summary>
	/// Kept already cleaned by DataChecker.CreateValidName when it comes from Init or the Name
	/// setter.
	/// </summary>
	protected string name;
	/// <summary>
	/// Cached reference track; it may be null while referenceTrackId is set, and the ReferenceTrack
	/// getter then loads it on first access.
	/// </summary>
	protected ReferenceTrack referenceTrack;
	protected int referenceTrackId;
	/// <summary>
	/// Cached spline track paired with measTrackId; the MeasTrack getter loads it only when
	/// measTrackId is greater than 0.
	/// </summary>
	protected SplineTrack measTrack;
	protected int measTrackId;
	protected string dataSourceName;
	protected DataSource dataSourceType;
	protected double zoomFactorX;
	protected double zoomFactorY;
	protected double shiftStation;
	protected double shiftRawDispl;
	protected double shiftDispl;
	protected double shiftRawUplift;
	protected double shiftUplift;
	protected double shiftCantErr;
	/// <summary>
	/// Integer column vertical_scrollbar_max; compared with plain != in its setter, unlike the
	/// doubles.
	/// </summary>
	protected int vScrollMax;
	protected bool qAuto;
	protected bool hAuto;
	protected bool cAuto;
	/// <summary>
	/// The Q, H and C minimum, maximum and grid values are six independent columns; no setter reads
	/// one of them when writing another.
	/// </summary>
	protected double qMin;
	protected double qMax;
	protected double hMin;
	protected double hMax;
	protected double cMin;
	protected double cMax;
	protected double qGrid;
	protected double hGrid;
	protected double cGrid;
	protected bool showNames;
	protected bool showStations;
	protected bool showLines;
	protected bool showHzGrid;
	protected bool showVGrid;
	protected bool showCursorLine;
	protected bool showToolTipInfoMeaPoints;
	protected bool showToolTipInfoRampPoints;
	protected bool showMainPoints;
	protected bool showPointsAlways;
	protected bool showCodes;
	protected EditMode editMode;
	protected TampingType tampingType;
	/// <summary>
	/// Packed copy of the fourteen booleans above, bit 0 for showNames through bit 13 for
	/// showCodes; kept in step by GetShowFlags and SetBooleansFromShowFlags and stored in
	/// show_flags.
	/// </summary>
	protected int displayFlags;
	protected double minLift;
	protected double maxLift;
	protected double maxShift;
	protected double maxRestLift;

	/// <summary>
	/// Creates an object with no row bound: id 0, empty name and no reference track. Every other
	/// field keeps its default until Init inserts a row or the long constructor fills it.
	/// </summary>
	public SqliteTampProject(bool useUndo, DatabaseContext db)
	{
		this.db = db;
		this.undoEnabled = useUndo;
		this.undoStack = null;
		// The undo stack is built on the context's DbManager, and it is created only when undo is
		// requested.
		if (this.undoEnabled)
		{
			this.undoStack = new DbUndoStack(this.db.DbManager);
		}
		this.ClearAll();
	}

	/// <summary>
	/// Rebuilds an object from stored values without touching the database. It chains to the short
	/// constructor for the undo set-up and then overwrites the fields; both tracks are kept only as
	/// ids here and are loaded later by their getters.
	/// </summary>
	public SqliteTampProject(int id,
		string name,
		string dataSourceName,
		DataSource dataSourceType,
		int referenceTrackId,
		double zoomFactorX,
		double zoomFactorY,
		double shiftStation,
		double shiftRawDispl,
		double shiftDispl,
		double shiftRawUplift,
		double shiftUplift,
		double shiftCantError,
		int vScrollMax,
		double q_min,
		double q_max,
		double h_min,
		double h_max,
		double c_min,
		double c_max,
		double q_grid,
		double h_grid,
		double c_grid,
		double maxLift,
		double minLift,
		double maxShift,
		double maxLiftRest,
		int showFlags,
		EditMode editMode,
		TampingType tampType,
		int splineTrackId,
		bool useUndo,
		DatabaseContext db
	) : this(useUndo, db)
	{
		this.id = id;
		this.name = name;
		this.dataSourceName = dataSourceName;
		this.dataSourceType = dataSourceType;
		this.referenceTrackId = referenceTrackId;
		this.zoomFactorX = zoomFactorX;
		this.zoomFactorY = zoomFactorY;
		this.shiftStation = shiftStation;
		this.shiftRawDispl = shiftRawDispl;
		this.shiftDispl = shiftDispl;
		this.shiftRawUplift = shiftRawUplift;
		this.shiftUplift = shiftUplift;
		this.shiftCantErr = shiftCantError;
		this.vScrollMax = vScrollMax;
		this.qMin = q_min;
		this.qMax = q_max;
		this.qGrid = q_grid;
		this.hMin = h_min;
		this.hMax = h_max;
		this.hGrid = h_grid;
		this.cMin = c_min;
		this.cMax = c_max;
		this.cGrid = c_grid;
		this.minLift = minLift;
		this.maxLift = maxLift;
		this.maxShift = maxShift;
		this.maxRestLift = maxLiftRest;
		this.editMode = editMode;
		this.tampingType = tampType;
		this.measTrackId = splineTrackId;
		// Decodes the packed flags into the fourteen booleans and keeps the packed value in
		// displayFlags, so a later toggle is compared against the value that was read.
		this.SetBooleansFromShowFlags(showFlags);
	}

	/// <summary>
	/// Resets the identity fields only; the numeric settings and booleans are left as they are.
	/// </summary>
	private void ClearAll()
	{
		this.id = 0;
		this.name = "";
		this.referenceTrack = null;
		this.referenceTrackId = 0;
	}

	#region Properties
	// Eigenschaften
	public override string Name
	{
		get { return this.name; }
		// Cleans the name with DataChecker.CreateValidName and writes it to Route.name. The change
		// test compares the raw value with the stored name, while the value that is stored and
		// written is the cleaned one.
		set
		{
			string validName = DataChecker.CreateValidName(value);
			if (value != this.name)
			{
				if (this.undoEnabled)
				{
					// The undo entry binds the old name as @name before the field changes; pushing
					// after the assignment would record the new name and make undo restore
					// nothing.
					this.undoStack.PushBack(
						"UPDATE Route SET name=@name WHERE id=" + this.id.ToString(),
						new SQLiteParameter("@name", this.name)
					);
				}
				this.name = validName;
				// Open hands out a command on the shared connection; the finally disposes the
				// command even when the UPDATE throws, and Close is reached only after the try
				// completes.
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText = "UPDATE Route SET name=@name WHERE id=" + this.id.ToString();
					command.Parameters.Add(new SQLiteParameter("@name", this.name));
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}
	#endregion Properties
	#region Methods

	// Methoden
	/// <summary>
	/// This method deletes this cylenix tamping project with all points
	/// </summary>
	public override void Delete()
	{
		// Removes dependants before the Route row itself: first the spline track through
		// DeleteMeasPath, which opens and closes its own command, then the tamping points, the
		// ramp points and finally the row. All three DELETE statements run on one command.
		this.DeleteMeasPath();
		using (DbCommand command = this.db.DbManager.Open(true))
		{
			// TampPoints löschen
			command.CommandText = "DELETE FROM TampPoint WHERE route=" + this.id.ToString() + ";";
			command.ExecuteNonQuery();
			// RampPoints löschen
			command.CommandText = "DELETE FROM RampPoint WHERE route=" + this.id.ToString();
			command.ExecuteNonQuery();
			// Route löschen
			command.CommandText = "DELETE FROM Route WHERE id=" + this.id.ToString() + ";";
			command.ExecuteNonQuery();
		}
		this.db.DbManager.Close();
		// Resetting id to 0 unbinds the object, so later setter writes no longer address the
		// deleted row's id.
		this.id = 0;
	}

	/// <summary>
	/// This method deletes all points with a defined type, e.g: POINT, POLE, POLENOCHORD...
	/// </summary>
	public override void DeletePoints(VorsysPointType type)
	{
		// The point type is written as its integer value, so the type column must hold the same
		// numbers as VorsysPointType. Rows of other types and points of other routes stay.
		using (DbCommand command = this.db.DbManager.Open(true))
		{
			// Punkte entfernen
			command.CommandText = "DELETE FROM TampPoint WHERE route=" + this.id.ToString() + " AND type=" + (Convert.ToInt32(type)).ToString();
			command.ExecuteNonQuery();
		}
		this.db.DbManager.Close();
	}

	/// <summary>
	/// Exposes id for IIdentifiable; Equals and GetHashCode both work from it.
	/// </summary>
	public int Id { get { return this.id; } }

	// using static does not bring the extension method in as a plain call
	private static bool IsEqual(double a, double b) { return AlneLor.TalvoDor.Constants.Values.IsEqual(a, b); }

	#endregion

	/// <summary>
	/// Inserts a fresh Route row with default settings under the given name: zoom 1, all shifts 0,
	/// scrollbar maximum 100, Q, H and C ranges from -0.03 to 0.03 with grid 0.01, and all four
	/// lift limits 0. Of the booleans only showCodes and the three auto flags are true, so Init
	/// stores show_flags with bits 10 to 13 set, 1024 + 2048 + 4096 + 8192 = 15360. The reference
	/// track is null, so reference_track is stored as 0.
	/// </summary>
	private void ClearTo(string name)
	{
		this.Init(name,
			"",
			DataSource.UNKNOWN,
			null,
			1d,
			1d,
			0d, 0d, 0d, 0d, 0d, 0d, 100,
			-0.03d, 0.03d, -0.03d, 0.03d, -0.03d, 0.03d, 0.01, 0.01, 0.01,
			0d, 0d, 0d, 0d,
			false, false, false, false, false, false, false, false, false, false, true, true, true, true,
			EditMode.MEASURE, TampingType.DUA
			);
	}

	/// <summary>
	/// Sets every field and inserts them as a new Route row rather than updating an existing one;
	/// no undo entry is recorded for the insert.
	/// </summary>
	public override void Init(
		string name,
		string dataSourceName,
		DataSource dataSourceType,
		ReferenceTrack referenceTrack,
		double zoomFactorX,
		double zoomFactorY,
		double shiftStation,
		double shiftRawDispl,
		double shiftDispl,
		double shiftRawUplift,
		double shiftUplift,
		double shiftCantError,
		int vScrollMax,
		double q_min,
		double q_max,
		double h_min,
		double h_max,
		double c_min,
		double c_max,
		double q_grid,
		double h_grid,
		double c_grid,
		double maxLift,
		double minLift,
		double maxShift,
		double maxLiftRest,
		bool showPointNames,
		bool showPointStations,
		bool showLines,
		bool showH_grid,
		bool showV_grid,
		bool showCursorLine,
		bool showToolTipMeaPoints,
		bool showToolTipRampPoints,
		bool showMainPoints,
		bool showAllPoints,
		bool showCodes,
		bool q_auto,
		bool h_auto,
		bool c_auto,
		EditMode editMode,
		TampingType tampType)
	{
		// Both track ids start at 0. The reference id is taken from the track only if it
		// implements IIdentifiable, and the spline track id stays 0, so spline_track is inserted
		// as 0.
		this.referenceTrackId = 0;
		this.measTrackId = 0;
		// Both names are cleaned by DataChecker.CreateValidName before they are kept and written.
		this.name = DataChecker.CreateValidName(name);
		IIdentifiable idRead = referenceTrack as IIdentifiable;
		this.referenceTrack = referenceTrack;
		if (idRead != null)
		{
			this.referenceTrackId = idRead.Id;
		}
		this.zoomFactorX = zoomFactorX;
		this.zoomFactorY = zoomFactorY;
		this.shiftStation = shiftStation;
		this.shiftRawDispl = shiftRawDispl;
		this.shiftDispl = shiftDispl;
		this.shiftRawUplift = shiftRawUplift;
		this.shiftUplift = shiftUplift;
		this.shiftCantErr = shiftCantError;
		this.vScrollMax = vScrollMax;
		this.qMin = q_min;
		this.qGrid = q_grid;
		this.qMax = q_max;
		this.hMin = h_min;
		this.hMax = h_max;
		this.hGrid = h_grid;
		this.cMin = c_min;
		this.cMax = c_max;
		this.cGrid = c_grid;
		this.minLift = minLift;
		this.maxLift = maxLift;
		this.maxShift = maxShift;
		this.maxRestLift = maxLiftRest;
		this.editMode = editMode;
		this.tampingType = tampType;
		this.qAuto = q_auto;
		this.hAuto = h_auto;
		this.cAuto = c_auto;
		this.showNames = showPointNames;
		this.showStations = showPointStations;
		this.showLines = showLines;
		this.showHzGrid = showH_grid;
		this.showVGrid = showV_grid;
		this.showCursorLine = showCursorLine;
		this.showToolTipInfoMeaPoints = showToolTipMeaPoints;
		this.showToolTipInfoRampPoints = showToolTipRampPoints;
		this.showMainPoints = showMainPoints;
		this.showPointsAlways = showAllPoints;
		this.showCodes = showCodes;
		// displayFlags is computed from the booleans just assigned, so this line must follow them
		// for the inserted show_flags to match.
		this.displayFlags = this.GetShowFlags();
		this.dataSourceName = DataChecker.CreateValidName(dataSourceName);
		this.dataSourceType = dataSourceType;
		using (DbCommand command = this.db.DbManager.Open(true))
		{
			// Numbers and enum values are put into the SQL text directly, doubles formatted with
			// db.NumberFormat rather than the current culture; only the two strings go in as
			// parameters. The column list and the VALUES list must stay in the same order, and
			// CreateFromReader relies on the table's column order.
			command.CommandText =
				"INSERT INTO Route( " +
				"source_type" +
				", reference_track, zoom_x, zoom_y, shift_station, shift_raw_displ, shift_displ" +
				", shift_raw_uplift, shift_uplift, shift_cant_error, vertical_scrollbar_max" +
				", Q_min, Q_max, H_min, H_max, C_min, C_max" +
				", Q_grid, H_grid, C_grid" +
				", max_lift, min_lift, max_shift, max_lift_rest" +
				", show_flags, edit_mode, tamp_type" +
				", spline_track" +
				", name, data_source_name) " +
				"VALUES(" +
				Convert.ToInt32(this.dataSourceType).ToString() +
				", " + this.referenceTrackId.ToString() +
				", " + this.zoomFactorX.ToString(this.db.NumberFormat) +
				", " + this.zoomFactorY.ToString(this.db.NumberFormat) +
				", " + this.shiftStation.ToString(this.db.NumberFormat) +
				", " + this.shiftRawDispl.ToString(this.db.NumberFormat) +
				", " + this.shiftDispl.ToString(this.db.NumberFormat) +
				", " + this.shiftRawUplift.ToString(this.db.NumberFormat) +
				", " + this.shiftUplift.ToString(this.db.NumberFormat) +
				", " + this.shiftCantErr.ToString(this.db.NumberFormat) +
				", " + this.vScrollMax.ToString() +
				", " + this.qMin.ToString(this.db.NumberFormat) +
				", " + this.qMax.ToString(this.db.NumberFormat) +
				", " + this.hMin.ToString(this.db.NumberFormat) +
				", " + this.hMax.ToString(this.db.NumberFormat) +
				", " + this.cMin.ToString(this.db.NumberFormat) +
				", " + this.cMax.ToString(this.db.NumberFormat) +
				", " + this.qGrid.ToString(this.db.NumberFormat) +
				", " + this.hGrid.ToString(this.db.NumberFormat) +
				", " + this.cGrid.ToString(this.db.NumberFormat) +
				", " + this.maxLift.ToString(this.db.NumberFormat) +
				", " + this.minLift.ToString(this.db.NumberFormat) +
				", " + this.maxShift.ToString(this.db.NumberFormat) +
				", " + this.maxRestLift.ToString(this.db.NumberFormat) +
				", " + this.displayFlags.ToString() +
				", " + Convert.ToInt32(this.editMode).ToString() +
				", " + Convert.ToInt32(this.tampingType).ToString() +
				", " + this.measTrackId.ToString() +
				",@name,@dataSourceName)";
			command.Parameters.Add(new SQLiteParameter("@name", this.name));
			command.Parameters.Add(new SQLiteParameter("@dataSourceName", this.dataSourceName));
			// last_insert_rowid is read on the same command, hence the same connection, before
			// Close. If no row was inserted, id keeps its previous value.
			if (command.ExecuteNonQuery() != 0)
			{
				command.CommandText = "SELECT last_insert_rowid();";
				this.id = Convert.ToInt32(command.ExecuteScalar());
			}
		}
		this.db.DbManager.Close();
	}

	/// <summary>
	/// This method clears all stored tamping points in the database.
	/// </summary>
	public override void ClearTampPoints()
	{
		// Removes every TampPoint row of this route, including those marked isDeleted; ramp points
		// are left alone.
		using (DbCommand command = this.db.DbManager.Open(true))
		{
			command.CommandText = "DELETE FROM TampPoint WHERE route=" + this.id.ToString();
			command.ExecuteNonQuery();
		}
		this.db.DbManager.Close();
	}

	public override void ClearDeletedMarkedTampPoints()
	{
		// Removes only rows whose isDeleted column is 1, the integer Convert.ToInt32(true) gives;
		// rows with isDeleted 0 remain and still appear in ValidTampPointList.
		using (DbCommand command = this.db.DbManager.Open(true))
		{
			command.CommandText =
				"DELETE FROM TampPoint WHERE route=" + this.id.ToString() + " AND isDeleted=" +
				Convert.ToInt32(true).ToString();
			command.ExecuteNonQuery();
		}
		this.db.DbManager.Close();
	}

	/// <summary>
	/// Single writer of the show_flags column. Each boolean display setter and SetBooleans go
	/// through it, so a change gives at most one undo entry and one UPDATE, and a value equal to
	/// the current flags writes nothing.
	/// </summary>
	private int ShowFlags
	{
		get
		{
			return this.displayFlags;
		}
		set
		{
			int newValue = value;
			int oldValue = this.displayFlags;
			if (newValue != oldValue)
			{
				if (this.undoEnabled)
				{
					// The undo entry carries the old packed value and is pushed before
					// displayFlags changes, so replaying it restores all fourteen booleans'
					// previous column state at once.
					this.undoStack.PushBack(
						"UPDATE Route SET show_flags=" + this.displayFlags.ToString() + " WHERE id=" + this.id.ToString());
				}
				this.displayFlags = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText = "UPDATE Route SET show_flags=" + this.displayFlags.ToString() + " WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// Sets all fourteen booleans and persists them through ShowFlags in one UPDATE; if the packed
	/// result equals the stored flags nothing is written. Example: with only showNames and
	/// showLines true the bits are 0 and 2, so 1 + 4 = 5 is stored.
	/// </summary>
	public override void SetBooleans(bool showPointNames, bool showPointStations, bool showLines, bool showH_grid,
		bool showV_grid, bool showCursorLine, bool showToolTipMeaPoints, bool showToolTipRampPoints, bool showMainPoints, bool showAllPoints, bool showCodes, bool q_auto, bool h_auto, bool c_auto)
	{
		this.showNames = showPointNames;
		this.showStations = showPointStations;
		this.showLines = showLines;
		this.showHzGrid = showH_grid;
		this.showVGrid = showV_grid;
		this.showCursorLine = showCursorLine;
		this.showToolTipInfoMeaPoints = showToolTipMeaPoints;
		this.showToolTipInfoRampPoints = showToolTipRampPoints;
		this.showMainPoints = showMainPoints;
		this.showPointsAlways = showAllPoints;
		this.showCodes = showCodes;
		this.qAuto = q_auto;
		this.hAuto = h_auto;
		this.cAuto = c_auto;
		this.ShowFlags = this.GetShowFlags();
	}

	/// <summary>
	/// Inverse of GetShowFlags, and the bit positions here must match that method, including qAuto
	/// at 10, cAuto at 11, hAuto at 12 and showCodes at 13. Nothing is written to the database.
	/// Bits above 13 feed no boolean but are still kept in displayFlags.
	/// </summary>
	private void SetBooleansFromShowFlags(int showFlags)
	{
		this.showNames = this.GetBoolFromShowFlags(showFlags, 0);
		this.showStations = this.GetBoolFromShowFlags(showFlags, 1);
		this.showLines = this.GetBoolFromShowFlags(showFlags, 2);
		this.showHzGrid = this.GetBoolFromShowFlags(showFlags, 3);
		this.showVGrid = this.GetBoolFromShowFlags(showFlags, 4);
		this.showCursorLine = this.GetBoolFromShowFlags(showFlags, 5);
		this.showToolTipInfoMeaPoints = this.GetBoolFromShowFlags(showFlags, 6);
		this.showToolTipInfoRampPoints = this.GetBoolFromShowFlags(showFlags, 7);
		this.showMainPoints = this.GetBoolFromShowFlags(showFlags, 8);
		this.showPointsAlways = this.GetBoolFromShowFlags(showFlags, 9);
		this.qAuto = this.GetBoolFromShowFlags(showFlags, 10);
		this.cAuto = this.GetBoolFromShowFlags(showFlags, 11);
		this.hAuto = this.GetBoolFromShowFlags(showFlags, 12);
		this.showCodes = this.GetBoolFromShowFlags(showFlags, 13);
		this.displayFlags = showFlags;
	}

	/// <summary>
	/// Packs the booleans starting from 0, so the result depends only on the fields and not on the
	/// previous displayFlags. Example: showStations and qAuto true and all others false gives 2 +
	/// 1024 = 1026.
	/// </summary>
	private int GetShowFlags()
	{
		int showFlags = 0;
		showFlags = this.SetFlag(showFlags, this.showNames, 0);
		showFlags = this.SetFlag(showFlags, this.showStations, 1);
		showFlags = this.SetFlag(showFlags, this.showLines, 2);
		showFlags = this.SetFlag(showFlags, this.showHzGrid, 3);
		showFlags = this.SetFlag(showFlags, this.showVGrid, 4);
		showFlags = this.SetFlag(showFlags, this.showCursorLine, 5);
		showFlags = this.SetFlag(showFlags, this.showToolTipInfoMeaPoints, 6);
		showFlags = this.SetFlag(showFlags, this.showToolTipInfoRampPoints, 7);
		showFlags = this.SetFlag(showFlags, this.showMainPoints, 8);
		showFlags = this.SetFlag(showFlags, this.showPointsAlways, 9);
		showFlags = this.SetFlag(showFlags, this.qAuto, 10);
		showFlags = this.SetFlag(showFlags, this.cAuto, 11);
		showFlags = this.SetFlag(showFlags, this.hAuto, 12);
		showFlags = this.SetFlag(showFlags, this.showCodes, 13);
		return showFlags;
	}

	/// <summary>
	/// Tests a single bit. Example: flags 1026 at index 10 gives 1026 &amp; 1024 = 1024, which is
	/// not 0, so true; at index 0 it gives 0, so false.
	/// </summary>
	private bool GetBoolFromShowFlags(int showFlags, int index)
	{
		return (showFlags & (1 << index)) != 0;
	}

	/// <summary>
	/// Sets or clears the bit at index and leaves the others untouched. Example: value 5 with flag
	/// false at index 2 gives 5 &amp; ~4 = 1; value 5 with flag true at index 1 gives 5 | 2 = 7.
	/// </summary>
	private int SetFlag(int value, bool flag, int index)
	{
		if (flag)
		{
			value = value | (1 << index);
		}
		else
		{
			value = value & ~(1 << index);
		}
		return value;
	}

	/// <summary>
	/// This property interacts with the name of the datasource.
	/// </summary>
	public override string DataSourceName
	{
		get
		{
			return this.dataSourceName;
		}
		// Unlike Init, this setter stores the value as given, without DataChecker.CreateValidName.
		// The old source name is bound as a parameter in the undo entry before the field changes.
		set
		{
			string newValue = value;
			string oldValue = this.dataSourceName;
			if (newValue != oldValue)
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET data_source_name=@DataSourceName WHERE id=" + this.id.ToString(), new SQLiteParameter("@DataSourceName", this.dataSourceName));
				}
				this.dataSourceName = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText = "UPDATE Route SET data_source_name=@DataSourceName WHERE id=" + this.id.ToString();
					command.Parameters.Add(new SQLiteParameter("@DataSourceName", this.dataSourceName));
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// This property interacts with the datasource type
	/// </summary>
	public override DataSource DataSourceType
	{
		get
		{
			return this.dataSourceType;
		}
		// Stored as the enum's integer in source_type; the undo entry records the old integer.
		set
		{
			if (value != this.dataSourceType)
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET " +
						"source_type=" + Convert.ToInt32(this.dataSourceType).ToString() +
						" WHERE id=" + this.id.ToString());
				}
				this.dataSourceType = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET " +
						"source_type=" + Convert.ToInt32(this.dataSourceType).ToString() +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override Alignment Alignment
	{
		// Returns null while no reference track id is set; otherwise it goes through
		// ReferenceTrack, which may first load the track from the database.
		get { if (this.referenceTrackId != 0) return this.ReferenceTrack.Alignment; return null; }
	}

	public override ReferenceTrack ReferenceTrack
	{
		get
		{
			// Loads through db.Factory only when nothing is cached and an id is known; the result
			// is cached, so later reads run no query.
			if (this.referenceTrack == null)
			{
				if (this.referenceTrackId != 0)
				{
					this.referenceTrack = this.db.Factory.GetReferenceTrack(this.referenceTrackId);
				}
			}
			return this.referenceTrack;
		}
		set
		{
			// Only a value that implements IIdentifiable with an id different from the stored one
			// is applied; null and other values are ignored and leave the cache and the row
			// unchanged.
			IIdentifiable idRead = value as IIdentifiable;
			if (idRead != null)
			{
				if (idRead.Id != this.referenceTrackId)
				{
					if (this.undoEnabled)
					{
						this.undoStack.PushBack(
							"UPDATE Route SET reference_track=" + this.referenceTrackId.ToString() +
							" WHERE id=" + this.id.ToString());
					}
					// The cached object and the id are changed together, so the getter returns
					// exactly the track that was assigned and does not reload another one.
					this.referenceTrack = value;
					this.referenceTrackId = idRead.Id;
					DbCommand command = this.db.DbManager.Open(true);
					command.CommandText =
						"UPDATE Route SET reference_track=" + this.referenceTrackId.ToString() +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
					command.Dispose();
					this.db.DbManager.Close();
				}
			}
		}
	}

	public override List<TampPoint> TampPointList
	{
		get
		{
			// All points of the route, including those marked as deleted.
			return this.GetTampPointList(true);
		}
	}

	public override List<TampPoint> ValidTampPointList
	{
		get
		{
			// Only points whose isDeleted column is 0.
			return this.GetTampPointList(false);
		}
	}

	private List<TampPoint> GetTampPointList(bool showAllPoints)
	{
		// Reads each row through StoredTampPoint.FromReader and passes along the route id, the
		// context and the undo setting. On any error the DbManager is flagged for rollback and
		// closed before the exception is rethrown; on success Close runs after the reader and
		// command are disposed. A route with no rows gives an empty list.
		List<TampPoint> returnList = new List<TampPoint>();

		DbCommand command = this.db.DbManager.Open(true);
		try
		{
			// isDeleted is compared with Convert.ToInt32(false), which is 0; the semicolon ends
			// both forms of the statement.
			string cmdAdd = showAllPoints
				? ";"
				: " AND isDeleted=" + Convert.ToInt32(false).ToString() + ";";
			command.CommandText =
				"SELECT * " +
				"FROM TampPoint " +
				"WHERE route=" + this.id.ToString() + cmdAdd;
			using (DbDataReader dataReader = command.ExecuteReader())
			{
				while (dataReader.Read())
				{
					returnList.Add(StoredTampPoint.FromReader(dataReader, this.id, this.db, this.undoEnabled));
				}
			}
		}
		catch (Exception)
		{
			this.db.DbManager.RollBack = true;
			this.db.DbManager.Close();
			throw;
		}
		finally
		{
			command.Dispose();
		}
		this.db.DbManager.Close();
		return returnList;
	}

	/// <summary>
	/// This value represents the zoom value by standard for the x-axis.
	/// </summary>
	public override double ZoomFactorX
	{
		get
		{
			return this.zoomFactorX;
		}
		set
		{
			double newValue = value;
			double oldValue = this.zoomFactorX;
			// IsEqual is the tolerant comparison from TalvoDor constants. Values within its
			// tolerance count as unchanged and cause no undo entry and no write. The same rule
			// applies to every double setter below.
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					// As in each scalar setter, the undo UPDATE is built from the field before it
					// changes, so replaying it restores the previous zoom_x.
					this.undoStack.PushBack(
						"UPDATE Route SET zoom_x=" + this.zoomFactorX.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.zoomFactorX = value;
				// Each setter opens and closes the DbManager around its own single statement, so
				// setting several properties in a row gives that many separate writes.
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET zoom_x=" + this.zoomFactorX.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// This value represents the zoom value by standard for the y-axis.
	/// </summary>
	public override double ZoomFactorY
	{
		get
		{
			return this.zoomFactorY;
		}
		set
		{
			double newValue = value;
			double oldValue = this.zoomFactorY;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					// Same order as ZoomFactorX, for zoom_y: the old value goes to the undo stack
					// first, then the field and the column change.
					this.undoStack.PushBack(
						"UPDATE Route SET zoom_y=" + this.zoomFactorY.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.zoomFactorY = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET zoom_y=" + this.zoomFactorY.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double ShiftStation
	{
		get
		{
			return this.shiftStation;
		}
		set
		{
			double newValue = value;
			double oldValue = this.shiftStation;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					// The undo statement formats the old shift with db.NumberFormat, the same
					// format used for the write, so replaying it stores the same text form.
					this.undoStack.PushBack(
						"UPDATE Route SET shift_station=" + this.shiftStation.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.shiftStation = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET shift_station=" + this.shiftStation.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double ShiftRawDispl
	{
		get
		{
			return this.shiftRawDispl;
		}
		set
		{
			double newValue = value;
			double oldValue = this.shiftRawDispl;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					// Undo entry for shift_raw_displ, built from the value before assignment.
					this.undoStack.PushBack(
						"UPDATE Route SET shift_raw_displ=" + this.shiftRawDispl.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.shiftRawDispl = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET shift_raw_displ=" + this.shiftRawDispl.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double ShiftDispl
	{
		get
		{
			return this.shiftDispl;
		}
		set
		{
			double newValue = value;
			double oldValue = this.shiftDispl;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					// Undo entry for shift_displ, built from the value before assignment; the raw
					// and the plain displacement shift are separate columns written independently.
					this.undoStack.PushBack(
						"UPDATE Route SET shift_displ=" + this.shiftDispl.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.shiftDispl = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET shift_displ=" + this.shiftDispl.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double ShiftRawUplift
	{
		get
		{
			return this.shiftRawUplift;
		}
		set
		{
			double newValue = value;
			double oldValue = this.shiftRawUplift;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					// Undo entry for shift_raw_uplift, built from the value before assignment.
					this.undoStack.PushBack(
						"UPDATE Route SET shift_raw_uplift=" + this.shiftRawUplift.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.shiftRawUplift = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET shift_raw_uplift=" + this.shiftRawUplift.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double ShiftUplift
	{
		get
		{
			return this.shiftUplift;
		}
		set
		{
			double newValue = value;
			double oldValue = this.shiftUplift;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					// Undo entry for shift_uplift; like the displacement pair, the raw and plain
					// uplift shifts never update each other.
					this.undoStack.PushBack(
						"UPDATE Route SET shift_uplift=" + this.shiftUplift.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.shiftUplift = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET shift_uplift=" + this.shiftUplift.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double ShiftCantErr
	{
		get
		{
			return this.shiftCantErr;
		}
		set
		{
			double newValue = value;
			double oldValue = this.shiftCantErr;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					// Undo entry for shift_cant_error, built from the value before assignment.
					this.undoStack.PushBack(
						"UPDATE Route SET shift_cant_error=" + this.shiftCantErr.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.shiftCantErr = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET shift_cant_error=" + this.shiftCantErr.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override int VScrollMax
	{
		get
		{
			return this.vScrollMax;
		}
		set
		{
			int newValue = value;
			int oldValue = this.vScrollMax;
			// Integer property, so plain != decides the change instead of the tolerant IsEqual.
			if (newValue != oldValue)
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET vertical_scrollbar_max=" + this.vScrollMax.ToString() +
						" WHERE id=" + this.id.ToString());
				}
				this.vScrollMax = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET vertical_scrollbar_max=" + this.vScrollMax.ToString() +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double Q_Min
	{
		get
		{
			return this.qMin;
		}
		set
		{
			// Q_Min and Q_Max are written independently and neither setter reads the other, so any
			// pair of values is stored as given.
			double newValue = value;
			double oldValue = this.qMin;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET Q_min=" + this.qMin.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.qMin = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET Q_min=" + this.qMin.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double Q_Max
	{
		get
		{
			return this.qMax;
		}
		set
		{
			// Writes Q_max alone, without comparing it to Q_min.
			double newValue = value;
			double oldValue = this.qMax;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET Q_max=" + this.qMax.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.qMax = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET Q_max=" + this.qMax.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double H_Min
	{
		get
		{
			return this.hMin;
		}
		set
		{
			// H_Min and H_Max are stored independently in the same way as the Q pair.
			double newValue = value;
			double oldValue = this.hMin;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET H_min=" + this.hMin.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.hMin = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET H_min=" + this.hMin.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double H_Max
	{
		get
		{
			return this.hMax;
		}
		set
		{
			double newValue = value;
			double oldValue = this.hMax;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET H_max=" + this.hMax.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.hMax = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET H_max=" + this.hMax.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double C_Min
	{
		get
		{
			return this.cMin;
		}
		set
		{
			// C_Min and C_Max are stored independently in the same way as the Q pair.
			double newValue = value;
			double oldValue = this.cMin;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET C_min=" + this.cMin.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.cMin = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET C_min=" + this.cMin.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double C_Max
	{
		get
		{
			return this.cMax;
		}
		set
		{
			double newValue = value;
			double oldValue = this.cMax;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET C_max=" + this.cMax.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.cMax = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET C_max=" + this.cMax.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double Q_Grid
	{
		get
		{
			return this.qGrid;
		}
		set
		{
			// The grid step is stored as given; zero or negative values are written without a
			// check.
			double newValue = value;
			double oldValue = this.qGrid;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET Q_grid=" + this.qGrid.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.qGrid = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET Q_grid=" + this.qGrid.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double H_Grid
	{
		get
		{
			return this.hGrid;
		}
		set
		{
			double newValue = value;
			double oldValue = this.hGrid;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET H_grid=" + this.hGrid.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.hGrid = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET H_grid=" + this.hGrid.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double C_Grid
	{
		get
		{
			return this.cGrid;
		}
		set
		{
			double newValue = value;
			double oldValue = this.cGrid;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET C_grid=" + this.cGrid.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.cGrid = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET C_grid=" + this.cGrid.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override bool ShowNames
	{
		get
		{
			return this.showNames;
		}
		set
		{
			// Assigns the bit 0 boolean first and then re-packs all booleans; ShowFlags records
			// the old packed value for undo and writes show_flags.
			bool newValue = value;
			bool oldValue = this.showNames;
			if (newValue != oldValue)
			{
				this.showNames = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override bool ShowStations
	{
		get
		{
			return this.showStations;
		}
		set
		{
			// Same scheme for bit 1; an unchanged value skips packing and the write entirely.
			bool newValue = value;
			bool oldValue = this.showStations;
			if (newValue != oldValue)
			{
				this.showStations = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override bool ShowLines
	{
		get
		{
			return this.showLines;
		}
		set
		{
			bool newValue = value;
			bool oldValue = this.showLines;
			if (newValue != oldValue)
			{
				this.showLines = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override bool ShowHzGrid
	{
		get
		{
			return this.showHzGrid;
		}
		set
		{
			// Bit 3 in show_flags.
			bool newValue = value;
			bool oldValue = this.showHzGrid;
			if (newValue != oldValue)
			{
				this.showHzGrid = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override bool ShowVGrid
	{
		get
		{
			return this.showVGrid;
		}
		set
		{
			// Bit 4 in show_flags.
			bool newValue = value;
			bool oldValue = this.showVGrid;
			if (newValue != oldValue)
			{
				this.showVGrid = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override bool ShowCursorLine
	{
		get
		{
			return this.showCursorLine;
		}
		set
		{
			bool newValue = value;
			bool oldValue = this.showCursorLine;
			if (newValue != oldValue)
			{
				this.showCursorLine = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override bool ShowToolTipInfoMeaPoints
	{
		get
		{
			return this.showToolTipInfoMeaPoints;
		}
		set
		{
			// Bit 6 in show_flags.
			bool newValue = value;
			bool oldValue = this.showToolTipInfoMeaPoints;
			if (newValue != oldValue)
			{
				this.showToolTipInfoMeaPoints = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override bool ShowToolTipInfoRampPoints
	{
		get
		{
			return this.showToolTipInfoRampPoints;
		}
		set
		{
			// Bit 7 in show_flags.
			bool newValue = value;
			bool oldValue = this.showToolTipInfoRampPoints;
			if (newValue != oldValue)
			{
				this.showToolTipInfoRampPoints = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override bool ShowMainPoints
	{
		get
		{
			return this.showMainPoints;
		}
		set
		{
			bool newValue = value;
			bool oldValue = this.showMainPoints;
			if (newValue != oldValue)
			{
				this.showMainPoints = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	/// <summary>
	/// Diese Eigenschaft kapselt die Markierung ob alle Punkte angezeigt werden sollen.
	/// </summary>
	public override bool ShowPointsAlways
	{
		get
		{
			return this.showPointsAlways;
		}
		set
		{
			// Bit 9 in show_flags; only the packed integer is written, never a column of its own.
			bool newValue = value;
			bool oldValue = this.showPointsAlways;
			if (newValue != oldValue)
			{
				this.showPointsAlways = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override bool ShowCodes
	{
		get
		{
			return this.showCodes;
		}
		set
		{
			// Bit 13, the highest bit that GetShowFlags packs.
			bool newValue = value;
			bool oldValue = this.showCodes;
			if (newValue != oldValue)
			{
				this.showCodes = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override bool Q_Auto
	{
		get
		{
			return this.qAuto;
		}
		set
		{
			// Bit 10; the auto flags share the show_flags column with the display booleans, so
			// undoing a display toggle also restores them to their state at that time.
			bool newValue = value;
			bool oldValue = this.qAuto;
			if (newValue != oldValue)
			{
				this.qAuto = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override bool H_Auto
	{
		get
		{
			return this.hAuto;
		}
		set
		{
			// Bit 12, placed after cAuto's bit 11 even though the H properties come before the C
			// ones elsewhere.
			bool newValue = value;
			bool oldValue = this.hAuto;
			if (newValue != oldValue)
			{
				this.hAuto = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override bool C_Auto
	{
		get
		{
			return this.cAuto;
		}
		set
		{
			// Bit 11 in show_flags.
			bool newValue = value;
			bool oldValue = this.cAuto;
			if (newValue != oldValue)
			{
				this.cAuto = value;
				this.ShowFlags = this.GetShowFlags();
			}
		}
	}

	public override EditMode EditMode
	{
		get
		{
			return this.editMode;
		}
		set
		{
			// Stored as the enum's integer in edit_mode; the undo entry records the old integer
			// before the field changes.
			EditMode value2 = value;
			EditMode editMode = this.editMode;
			if (value2 != editMode)
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET edit_mode=" + Convert.ToInt32(this.editMode).ToString() +
						" WHERE id=" + this.id.ToString());
				}
				this.editMode = value2;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET edit_mode=" + Convert.ToInt32(this.editMode).ToString() +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override TampingType TampingType
	{
		get
		{
			return this.tampingType;
		}
		set
		{
			// Stored as the enum's integer in tamp_type; the undo entry records the old integer
			// before the field changes.
			TampingType value2 = value;
			TampingType tampType = this.tampingType;
			if (value2 != tampType)
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET tamp_type=" + Convert.ToInt32(this.tampingType).ToString() +
						" WHERE id=" + this.id.ToString());
				}
				this.tampingType = value2;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET tamp_type=" + Convert.ToInt32(this.tampingType).ToString() +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double MinLift
	{
		get
		{
			return this.minLift;
		}
		set
		{
			// min_lift and max_lift are written independently, with no check of one against the
			// other.
			double newValue = value;
			double oldValue = this.minLift;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET min_lift=" + this.minLift.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.minLift = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET min_lift=" + this.minLift.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double MaxLift
	{
		get
		{
			return this.maxLift;
		}
		set
		{
			double newValue = value;
			double oldValue = this.maxLift;
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET max_lift=" + this.maxLift.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.maxLift = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET max_lift=" + this.maxLift.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double MaxShift
	{
		get
		{
			return this.maxShift;
		}
		set
		{
			double newValue = value;
			double oldValue = this.maxShift;
			// max_shift is stored as given, with the same undo-then-write order.
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET max_shift=" + this.maxShift.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.maxShift = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET max_shift=" + this.maxShift.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	public override double MaxRestLift
	{
		get
		{
			return this.maxRestLift;
		}
		set
		{
			double newValue = value;
			double oldValue = this.maxRestLift;
			// Writes the column max_lift_rest, whose name differs from the property name.
			if (!IsEqual(newValue, oldValue))
			{
				if (this.undoEnabled)
				{
					this.undoStack.PushBack(
						"UPDATE Route SET max_lift_rest=" + this.maxRestLift.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString());
				}
				this.maxRestLift = value;
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText =
						"UPDATE Route SET max_lift_rest=" + this.maxRestLift.ToString(this.db.NumberFormat) +
						" WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	/// <summary>
	/// This property gets the undocontainer
	/// </summary>
	public override IUndoContainer UndoContainer
	{
		get
		{
			// Returns null when the object was built with undo disabled.
			return this.undoStack;
		}
	}

	public override SplineTrack MeasTrack
	{
		get
		{
			// The loop body runs at most once and acts as an if: it loads through
			// StoredSplineTrack.FindById only when nothing is cached and measTrackId is positive.
			// A null result is not cached, so the next read queries again.
			while (this.measTrack == null)
			{
				if (this.measTrackId > 0)
				{
					this.measTrack = StoredSplineTrack.FindById(this.measTrackId, this.db, this.undoEnabled);
					break;
				}
				break;
			}
			return this.measTrack;
		}
		set
		{
			// Any change first detaches the old track through DeleteMeasPath, which may delete it
			// from the database, and then clears the id and the cache.
			if (value != this.measTrack)
			{
				this.DeleteMeasPath();
				this.measTrackId = 0;
				this.measTrack = null;
				// A value that is null or does not implement IIdentifiable leaves measTrackId at
				// 0, so spline_track is written as 0.
				if (value != null)
				{
					IIdentifiable pathSql = value as IIdentifiable;
					if (pathSql != null)
					{
						this.measTrackId = pathSql.Id;
						this.measTrack = value;
					}
				}

				// No undo entry is recorded for spline_track, unlike the scalar setters.
				DbCommand command = this.db.DbManager.Open(true);
				try
				{
					command.CommandText = "UPDATE Route SET spline_track=" + this.measTrackId.ToString() + " WHERE id=" + this.id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command.Dispose();
				}
				this.db.DbManager.Close();
			}
		}
	}

	private void DeleteMeasPath()
	{
		// Counts Path rows whose routeId equals measTrackId and deletes the track itself only when
		// that count is exactly 1; in every case it then clears measTrackId and the cache. The
		// Route row is not written here; the MeasTrack setter and Delete take care of it.
		int spathId = this.measTrackId;
		if (spathId > 0)
		{
			bool enoughOtherForSameTrack = false;
			DbCommand command = this.db.DbManager.Open(true);
			try
			{
				command.CommandText = "SELECT COUNT(*) FROM Path WHERE routeId=" + this.measTrackId.ToString() + ";";
				enoughOtherForSameTrack = Convert.ToInt32(command.ExecuteScalar()) == 1;
			}
			finally
			{
				command.Dispose();
			}
			// Close runs before the track is loaded or deleted, so those calls start with the
			// DbManager closed.
			this.db.DbManager.Close();
			if (enoughOtherForSameTrack)
			{
				// Uses the MeasTrack getter, which loads the track when it is not cached yet.
				this.MeasTrack.Delete();
			}
			this.measTrackId = 0;
			this.measTrack = null;
		}
	}

	/// <summary>
	/// This method returns all Mastpoints of the rail.
	/// </summary>
	public override List<TampPoint> MastPointList
	{
		get
		{
			// Returns points of type POLE or POLENOCHORD ordered by station, including ones marked
			// isDeleted, since no isDeleted condition is applied. Error handling is the same as in
			// GetTampPointList.
			List<TampPoint> returnList = new List<TampPoint>();

			DbCommand command = this.db.DbManager.Open(true);
			try
			{
				command.CommandText =
					"SELECT * FROM TampPoint WHERE Route=" + this.id.ToString() +
					" AND (type=" + Convert.ToInt32(VorsysPointType.POLE).ToString() +
					" OR type=" + Convert.ToInt32(VorsysPointType.POLENOCHORD).ToString() +
					") ORDER BY station";
				using (DbDataReader dataReader = command.ExecuteReader())
				{
					while (dataReader.Read())
					{
						returnList.Add(StoredTampPoint.FromReader(dataReader, this.id, this.db, this.undoEnabled));
					}
				}
			}
			catch (Exception)
			{
				this.db.DbManager.RollBack = true;
				this.db.DbManager.Close();
				throw;
			}
			finally
			{
				command.Dispose();
			}
			this.db.DbManager.Close();
			return returnList;
		}
	}

	/// <summary>
	/// This method returns the ramp points from database.
	/// </summary>
	/// <param name="type">This parameter defines the type of ramp points, e.g:UP, DOWN, SHIFT, BOTH</param>
	/// <returns>A list of ramp points from database</returns>
	public override List<RampPoint> GetRampPointList(RampPointType type)
	{
		// Builds SqlRampPoint objects by column position: 0 as the id, 1 and 2 as strings, 3 to 5
		// as doubles and 8 as an int; columns 6 and 7 are not read. The type comes from the
		// argument, not from the row, and the third constructor argument is 0. Reordering the
		// RampPoint columns would break this mapping.
		List<RampPoint> rampPoints = new List<RampPoint>();
		DbCommand command = this.db.DbManager.Open(true);
		try
		{
			command.CommandText =
				"SELECT * " +
				"FROM RampPoint " +
				"WHERE route=" + this.id.ToString() + " AND type=" + Convert.ToInt32(type).ToString() + ";";
			using (DbDataReader dataReader = command.ExecuteReader())
			{
				while (dataReader.Read())
				{
					rampPoints.Add(
						new SqlRampPoint(
							dataReader.GetInt32(0),
							this.id,
							0,
							dataReader.GetString(1),
							dataReader.GetString(2),
							dataReader.GetDouble(3),
							dataReader.GetDouble(4),
							dataReader.GetDouble(5),
							type,
							dataReader.GetInt32(8),
							this.db,
							this.undoEnabled
						)
					);
				}
			}
		}
		catch (Exception)
		{
			this.db.DbManager.RollBack = true;
			this.db.DbManager.Close();
			throw;
		}
		finally
		{
			command.Dispose();
		}
		this.db.DbManager.Close();
		return rampPoints;
	}

	public override void ClearRampPoints()
	{
		// Removes every ramp point of the route regardless of type.
		DbCommand command = this.db.DbManager.Open(true);
		try
		{
			command.CommandText = "DELETE FROM RampPoint WHERE route=" + this.id.ToString();
			command.ExecuteNonQuery();
		}
		finally
		{
			command.Dispose();
		}
		this.db.DbManager.Close();

	}

	public override void ClearRampPoints(RampPointType type)
	{
		// Removes only ramp points of the given type, stored as the enum's integer.
		DbCommand command = this.db.DbManager.Open(true);
		try
		{
			command.CommandText = "DELETE FROM RampPoint WHERE route=" + this.id.ToString() + " AND type=" + Convert.ToInt32(type).ToString();
			command.ExecuteNonQuery();
		}
		finally
		{
			command.Dispose();
		}
		this.db.DbManager.Close();
	}

	#region Object-Overrides
	/// <summary>
	/// Überprüft, ob dies gedotampingproject und ein anderen Objekt gleich sind.
	/// </summary>
	/// <param name="obj">Das zu überprüfende Objekt</param>
	/// <returns>True: gleich, False: ungleich</returns>
	public override bool Equals(Object obj)
	{
		// Any IIdentifiable with the same id counts as equal, whatever its type; two objects with
		// no row bound, both at id 0, are therefore equal.
		IIdentifiable o = obj as IIdentifiable;
		if (o != null)
		{
			return this.id == o.Id;
		}
		return false;
	}

	/// <summary>
	/// gibt den hash-code für diese instanz zurück, der von id abgeleitet wird.
	/// </summary>
	/// <returns>Hashcode des gedotampingproject</returns>
	public override int GetHashCode()
	{
		// The hash is the id, so it changes when Init assigns an id or Delete resets it to 0.
		return this.id;
	}
	#endregion
	// Helper
	public static CylenixTampProject CreateFromReader(DbDataReader dataReader, DatabaseContext db, bool useUndo)
	{
		// Expects a reader positioned on a Route row in full column order: 0 id, 1 name, 2 data
		// source name, 3 source type, then 4 to 30 in the order of the long constructor's
		// parameters. A null reader gives null.
		if (dataReader != null)
		{
			// Enum.ToObject accepts any integer, so a stored value outside the enum yields an
			// unnamed enum value rather than an error.
			EditMode editMode = (EditMode)(Enum.ToObject(typeof(EditMode), dataReader.GetInt32(28)));
			TampingType tampType = (TampingType)(Enum.ToObject(typeof(TampingType), dataReader.GetInt32(29)));
			DataSource dataSourceType = (DataSource) Enum.ToObject(typeof(DataSource), dataReader.GetInt32(3));
			// Built with the long constructor, so no database access happens here; the tracks load
			// later on demand.
			return new SqliteTampProject(
				dataReader.GetInt32(0), //this.id
				dataReader.GetString(1), //this.name
				dataReader.GetString(2), //this.dataSourceName
				dataSourceType, //this.dataSourceType
				dataReader.GetInt32(4), //this.referenceTrackId,
				dataReader.GetDouble(5), //this.zoomFactorX
				dataReader.GetDouble(6), //this.zoomFactorY
				dataReader.GetDouble(7), //this.shiftStation
				dataReader.GetDouble(8), //this.shiftRawDispl
				dataReader.GetDouble(9), //this.shiftDispl
				dataReader.GetDouble(10), //this.shiftRawUplift
				dataReader.GetDouble(11), //this.shiftUplift
				dataReader.GetDouble(12), //this.shiftCantErr
				dataReader.GetInt32(13), //this.vScrollMax
				dataReader.GetDouble(14), //this.qMin
				dataReader.GetDouble(15), //this.qMax
				dataReader.GetDouble(16), //this.hMin
				dataReader.GetDouble(17), //this.hMax
				dataReader.GetDouble(18), //this.cMin
				dataReader.GetDouble(19), //this.cMax
				dataReader.GetDouble(20), //this.qGrid
				dataReader.GetDouble(21), //this.hGrid
				dataReader.GetDouble(22), //this.cGrid
				dataReader.GetDouble(23), //this.maxLift
				dataReader.GetDouble(24), //this.minLift
				dataReader.GetDouble(25), //this.maxShift
				dataReader.GetDouble(26), //this.maxRestLift
				dataReader.GetInt32(27), //this.displayFlags
				editMode, //this.editMode
				tampType, //this.tampingType
				dataReader.GetInt32(30), //this.measTrackId
				useUndo, //this.undoEnabled
				db
			);
		}
		return null;
	}
}
