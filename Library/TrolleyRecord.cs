/*
 * Holds one trolley's name, fixed-side, moving-side and center offsets, joint distance, gauge,
 * tribrach type, orientation polynomial factors, right-adapter deltas and version, and saves them
 * through the shared DbManager. Each setter changes one field and calls Save, which feeds all
 * current fields into Init. Init runs a scalar command with the name bound as an SQLite parameter
 * and the numbers formatted into the text. It takes a non-null result as the Id, or else calls
 * Create, which runs a non-query and reads the new Id with a second scalar. FindById and
 * FromReader rebuild a record from one reader row without writing.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;

internal class TrolleyRecord : AlneLor.Data.Cylenix.Trolley, IIdentifiable {

	/// <summary>
	/// Supplies DbManager for every command and NumberFormat for turning doubles into command text;
	/// the context is only stored here, never replaced.
	/// </summary>
	private DatabaseContext databaseContext;
	/// <summary>
	/// Clear sets this to -1, so IsPersisted stays false until Init, Create or the full constructor
	/// sets a positive Id.
	/// </summary>
	private int _Id;
	private string _Name;
	private double _FixSideHorOffset;
	private double _FixSideVertOffset;
	private double _MovingSideHorOffset;
	private double _MovingSideVertOffset;
	private double _CenterHorOffset;
	private double _CenterVertOffset;
	private double _JointDist;
	private double _TrolleyGauge;
	private TrolleyTribrach _Tribrach;
	private double _OrientationFactPolynomA;
	private double _OrientationFactPolynomB;
	private double _OrientationFactPolynomC;
	private double _DeltaRightAdapterStationOffset;
	private double _DeltaRightAdapterHeightOffset;
	private double _DeltaRightAdapterLateralOffset;
	/// <summary>
	/// Stored as a double, unlike the tribrach record's integer version. No setter changes it; Init
	/// stores whatever value it receives, and Save passes the current one back unchanged.
	/// </summary>
	private double _version;

	/// <summary>
	/// Clear runs before the context is stored, so a new record starts unpersisted with placeholder
	/// values and no database work happens.
	/// </summary>
	public TrolleyRecord(DatabaseContext db) {
		this.Clear();
		this.databaseContext = db;
	}

	/// <summary>
	/// Restores a stored row without touching the database or cleaning Name. The argument order
	/// must match FromReader's columns, and the right-adapter offsets come as lateral, height,
	/// station, the reverse of the field order.
	/// </summary>
	public TrolleyRecord(int Id, string Name, double FixSideHorOffset, double FixSideVertOffset, double MovingSideHorOffset, double MovingSideVertOffset, double CenterHorOffset, double CenterVertOffset, double JointDist, double TrolleyGauge, TrolleyTribrach Tribrach, double OrientationFactPolynomA, double OrientationFactPolynomB, double OrientationFactPolynomC, double DeltaRightAdapterLateralOffset, double DeltaRightAdapterHeightOffset, double DeltaRightAdapterStationOffset, double version, DatabaseContext db) {
		this.databaseContext = db;
		this._Id = Id;
		this._Name = Name;
		this._FixSideHorOffset = FixSideHorOffset;
		this._FixSideVertOffset = FixSideVertOffset;
		this._MovingSideHorOffset = MovingSideHorOffset;
		this._MovingSideVertOffset = MovingSideVertOffset;
		this._CenterHorOffset = CenterHorOffset;
		this._CenterVertOffset = CenterVertOffset;
		this._TrolleyGauge = TrolleyGauge;
		this._Tribrach = Tribrach;
		this._OrientationFactPolynomA = OrientationFactPolynomA;
		this._OrientationFactPolynomB = OrientationFactPolynomB;
		this._JointDist = JointDist;
		this._OrientationFactPolynomC = OrientationFactPolynomC;
		this._DeltaRightAdapterLateralOffset = DeltaRightAdapterLateralOffset;
		this._DeltaRightAdapterHeightOffset = DeltaRightAdapterHeightOffset;
		this._DeltaRightAdapterStationOffset = DeltaRightAdapterStationOffset;
		this._version = version;
	}

	/// <summary>
	/// Sets Id to -1 and Name to empty. JointDist, the three polynomial factors and the version
	/// become 0 and Tribrach becomes its Default member, while the remaining offsets, the adapter
	/// deltas and the gauge become 100000000.0. Id must stay non-positive here for IsPersisted to
	/// read false.
	/// </summary>
	private void Clear() {
		this._Id = -1;
		this._Name = "";
		this._FixSideHorOffset = 100000000.0;
		this._FixSideVertOffset = 100000000.0;
		this._MovingSideHorOffset = 100000000.0;
		this._MovingSideVertOffset = 100000000.0;
		this._CenterHorOffset = 100000000.0;
		this._CenterVertOffset = 100000000.0;
		this._JointDist = 0.0;
		this._TrolleyGauge = 100000000.0;
		this._Tribrach = TrolleyTribrach.Default;
		this._OrientationFactPolynomA = 0.0;
		this._OrientationFactPolynomB = 0.0;
		this._OrientationFactPolynomC = 0.0;
		this._DeltaRightAdapterStationOffset = 100000000.0;
		this._DeltaRightAdapterHeightOffset = 100000000.0;
		this._DeltaRightAdapterLateralOffset = 100000000.0;
		this._version = 0.0;
	}

	public override string Name {
		get {
			return this._Name;
		}
		set {
			// Compares the raw value with the stored name, which is already cleaned, so a value
			// that DataChecker.CreateValidPointName turns into the current name still triggers
			// Save.
			if (value != this._Name) {
				this._Name = DataChecker.CreateValidPointName(value);
				this.Save();
			}
		}
	}
	public override double FixSideHorOffset {
		get {
			return this._FixSideHorOffset;
		}
		set {
			// Saves only when Values.IsEqual reports a change; each double setter in this class,
			// including JointDist and OrientationFactPolynomC further down, follows the same
			// pattern.
			if (!Values.IsEqual(value, this._FixSideHorOffset)) {
				this._FixSideHorOffset = value;
				this.Save();
			}
		}
	}
	public override double FixSideVertOffset {
		get {
			return this._FixSideVertOffset;
		}
		set {
			if (!Values.IsEqual(value, this._FixSideVertOffset)) {
				this._FixSideVertOffset = value;
				this.Save();
			}
		}
	}
	public override double MovingSideHorOffset {
		get {
			return this._MovingSideHorOffset;
		}
		set {
			if (!Values.IsEqual(value, this._MovingSideHorOffset)) {
				this._MovingSideHorOffset = value;
				this.Save();
			}
		}
	}
	public override double MovingSideVertOffset {
		get {
			return this._MovingSideVertOffset;
		}
		set {
			if (!Values.IsEqual(value, this._MovingSideVertOffset)) {
				this._MovingSideVertOffset = value;
				this.Save();
			}
		}
	}
	public override double CenterHorOffset {
		get {
			return this._CenterHorOffset;
		}
		set {
			if (!Values.IsEqual(value, this._CenterHorOffset)) {
				this._CenterHorOffset = value;
				this.Save();
			}
		}
	}
	public override double CenterVertOffset {
		get {
			return this._CenterVertOffset;
		}
		set {
			if (!Values.IsEqual(value, this._CenterVertOffset)) {
				this._CenterVertOffset = value;
				this.Save();
			}
		}
	}
	public override double OrientationFactPolynomA {
		get {
			return this._OrientationFactPolynomA;
		}
		set {
			if (!Values.IsEqual(value, this._OrientationFactPolynomA)) {
				this._OrientationFactPolynomA = value;
				this.Save();
			}
		}
	}
	public override double OrientationFactPolynomB {
		get {
			return this._OrientationFactPolynomB;
		}
		set {
			if (!Values.IsEqual(value, this._OrientationFactPolynomB)) {
				this._OrientationFactPolynomB = value;
				this.Save();
			}
		}
	}
	public override double DeltaRightAdapterLateralOffset {
		get {
			return this._DeltaRightAdapterLateralOffset;
		}
		set {
			if (!Values.IsEqual(value, this._DeltaRightAdapterLateralOffset)) {
				this._DeltaRightAdapterLateralOffset = value;
				this.Save();
			}
		}
	}
	public override double DeltaRightAdapterHeightOffset {
		get {
			return this._DeltaRightAdapterHeightOffset;
		}
		set {
			if (!Values.IsEqual(value, this._DeltaRightAdapterHeightOffset)) {
				this._DeltaRightAdapterHeightOffset = value;
				this.Save();
			}
		}
	}
	public override double DeltaRightAdapterStationOffset {
		get {
			return this._DeltaRightAdapterStationOffset;
		}
		set {
			if (!Values.IsEqual(value, this._DeltaRightAdapterStationOffset)) {
				this._DeltaRightAdapterStationOffset = value;
				this.Save();
			}
		}
	}
	public override double TrolleyGauge {
		get {
			return this._TrolleyGauge;
		}
		set {
			if (!Values.IsEqual(value, this._TrolleyGauge)) {
				this._TrolleyGauge = value;
				this.Save();
			}
		}
	}
	/// <summary>
	/// Read-only; only the full constructor and Init's version argument change it.
	/// </summary>
	public override double Version => this._version;
	public override TrolleyTribrach Tribrach {
		get {
			return this._Tribrach;
		}
		set {
			// The enum is compared with != rather than through Values.IsEqual.
			if (value != this._Tribrach) {
				this._Tribrach = value;
				this.Save();
			}
		}
	}
	/// <summary>
	/// Unlike the tribrach record, this Init does not reset Id first, and it assigns the fields
	/// only after the database work, so an exception from a direct Init call leaves the in-memory
	/// values as they were. The lookup text holds every number formatted with NumberFormat and the
	/// tribrach as its integer, but not the version or a table name; only the name is bound as a
	/// parameter.
	/// </summary>
	public override void Init(string Name, double FixSideHorOffset, double FixSideVertOffset, double MovingSideHorOffset, double MovingSideVertOffset, double CenterHorOffset, double CenterVertOffset, double JointDist, double TrolleyGauge, TrolleyTribrach Tribrach, double OrientationFactPolynomA, double OrientationFactPolynomB, double OrientationFactPolynomC, double DeltaRightAdapterLateralOffset, double DeltaRightAdapterHeightOffset, double DeltaRightAdapterStationOffset, double version) {
		object id = null;
		using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true)) {
			DbCommand dbCommand2 = dbCommand;
			string commandText = StringTable.Get(107117) + FixSideHorOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107156) + FixSideVertOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107175) + MovingSideHorOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107194) + MovingSideVertOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107213) + CenterHorOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107201) + CenterVertOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107221) + JointDist.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107240) + TrolleyGauge.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107261) + Convert.ToInt32((object)Tribrach) + StringTable.Get(107249) + OrientationFactPolynomA.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107781) + OrientationFactPolynomB.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107801) + OrientationFactPolynomC.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107822) + DeltaRightAdapterLateralOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107809) + DeltaRightAdapterHeightOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107828) + DeltaRightAdapterStationOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107847);
			dbCommand2.CommandText = commandText;
			// Name is bound exactly as given, while Create binds the cleaned form from
			// DataChecker.CreateValidPointName and the field also stores the cleaned form.
			dbCommand2.Parameters.Add((object)new SQLiteParameter(StringTable.Get(107845), (object)Name));
			id = dbCommand.ExecuteScalar();
		}
		this.databaseContext.DbManager.Close();
		// Null or DBNull means the scalar returned no id, so Create receives the same arguments,
		// including the version.
		if (!(id is DBNull) && id != null) {
			this._Id = Convert.ToInt32(id);
		} else {
			this.Create(Name, FixSideHorOffset, FixSideVertOffset, MovingSideHorOffset, MovingSideVertOffset, CenterHorOffset, CenterVertOffset, JointDist, TrolleyGauge, Tribrach, OrientationFactPolynomA, OrientationFactPolynomB, OrientationFactPolynomC, DeltaRightAdapterLateralOffset, DeltaRightAdapterHeightOffset, DeltaRightAdapterStationOffset, version);
		}
		// These assignments run on both branches; Name is stored in its cleaned form, and the rest
		// are copied unchanged.
		this._Name = DataChecker.CreateValidPointName(Name);
		this._FixSideHorOffset = FixSideHorOffset;
		this._FixSideVertOffset = FixSideVertOffset;
		this._MovingSideHorOffset = MovingSideHorOffset;
		this._MovingSideVertOffset = MovingSideVertOffset;
		this._CenterHorOffset = CenterHorOffset;
		this._CenterVertOffset = CenterVertOffset;
		this._JointDist = JointDist;
		this._TrolleyGauge = TrolleyGauge;
		this._Tribrach = Tribrach;
		this._OrientationFactPolynomA = OrientationFactPolynomA;
		this._OrientationFactPolynomB = OrientationFactPolynomB;
		this._OrientationFactPolynomC = OrientationFactPolynomC;
		this._DeltaRightAdapterLateralOffset = DeltaRightAdapterLateralOffset;
		this._DeltaRightAdapterHeightOffset = DeltaRightAdapterHeightOffset;
		this._DeltaRightAdapterStationOffset = DeltaRightAdapterStationOffset;
		this._version = version;
	}
	public override double JointDist {
		get {
			return this._JointDist;
		}
		set {
			if (!Values.IsEqual(value, this._JointDist)) {
				this._JointDist = value;
				this.Save();
			}
		}
	}

	public override double OrientationFactPolynomC {
		get {
			return this._OrientationFactPolynomC;
		}
		set {
			if (!Values.IsEqual(value, this._OrientationFactPolynomC)) {
				this._OrientationFactPolynomC = value;
				this.Save();
			}
		}
	}
	/// <summary>
	/// Joins GetTableName() with the fifteen values in Init's order, where the tribrach is written
	/// as an integer, followed by the version, and binds the cleaned name as a parameter. When rows
	/// are affected, a fixed scalar command supplies the Id. Otherwise Id keeps its earlier value,
	/// for example -1 for a record fresh from Clear, or a loaded Id such as 5.
	/// </summary>
	private void Create(string Name, double FixSideHorOffset, double FixSideVertOffset, double MovingSideHorOffset, double MovingSideVertOffset, double CenterHorOffset, double CenterVertOffset, double JointDist, double TrolleyGauge, TrolleyTribrach Tribrach, double OrientationFactPolynomA, double OrientationFactPolynomB, double OrientationFactPolynomC, double DeltaRightAdapterLateralOffset, double DeltaRightAdapterHeightOffset, double DeltaRightAdapterStationOffset, double version) {
		using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true)) {
			DbCommand dbCommand2 = dbCommand;
			dbCommand2.CommandText = StringTable.Get(107866) + GetTableName() + StringTable.Get(107877) + FixSideHorOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + FixSideVertOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + MovingSideHorOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + MovingSideVertOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + CenterHorOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + CenterVertOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + JointDist.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + TrolleyGauge.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + Convert.ToInt32((object)Tribrach) + StringTable.Get(107913) + OrientationFactPolynomA.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + OrientationFactPolynomB.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + OrientationFactPolynomC.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + DeltaRightAdapterLateralOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + DeltaRightAdapterHeightOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + DeltaRightAdapterStationOffset.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107913) + version.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107911);
			dbCommand2.Parameters.Add((object)new SQLiteParameter(StringTable.Get(107907), (object)DataChecker.CreateValidPointName(Name)));
			if (dbCommand.ExecuteNonQuery() != 0) {
				// The same command object is reused with new text, so the scalar runs right after
				// the non-query, before the connection is closed.
				dbCommand.CommandText = StringTable.Get(107928);
				this._Id = Convert.ToInt32(dbCommand.ExecuteScalar());
			}
		}
		this.databaseContext.DbManager.Close();
	}

	public int Id => this._Id;

	/// <summary>
	/// Replays all current fields through Init, including the unchanged version, so a single setter
	/// change resends every value.
	/// </summary>
	private void Save() {
		this.Init(this._Name, this._FixSideHorOffset, this._FixSideVertOffset, this._MovingSideHorOffset, this._MovingSideVertOffset, this._CenterHorOffset, this._CenterVertOffset, this._JointDist, this._TrolleyGauge, this._Tribrach, this._OrientationFactPolynomA, this._OrientationFactPolynomB, this._OrientationFactPolynomC, this._DeltaRightAdapterLateralOffset, this._DeltaRightAdapterHeightOffset, this._DeltaRightAdapterStationOffset, this._version);
	}

	/// <summary>
	/// True only for a positive Id; a cleared record with -1, or any record with Id 0, reads false.
	/// </summary>
	public bool IsPersisted => this._Id > 0;
	/// <summary>
	/// Matches any IIdentifiable by Id alone, so two cleared records, both with -1, compare equal.
	/// </summary>
	public override bool Equals(object obj) {
		return obj is IIdentifiable identifiable && this._Id == identifiable.Id;
	}
	public static string GetTableName() {
		return StringTable.Get(107961);
	}
	/// <summary>
	/// An id of 0 or below returns null without opening a connection, and a missing row also yields
	/// null. If the command or the reader throws, RollBack is set and the connection closed before
	/// the exception is rethrown; otherwise Close runs after the command is disposed.
	/// </summary>
	internal static TrolleyRecord FindById(int id, DatabaseContext db, bool addParent) {
		TrolleyRecord trolley = null;
		if (id > 0) {
			using (DbCommand dbCommand = db.DbManager.Open(true)) {
				dbCommand.CommandText = StringTable.Get(107523) + GetTableName() + StringTable.Get(107547) + id;
				try {
					using (DbDataReader dbDataReader = dbCommand.ExecuteReader()) {
						if (dbDataReader.Read()) {
							trolley = FromReader(dbDataReader, db, addParent);
						}
					}
				}
				catch (Exception) {
					db.DbManager.RollBack = true;
					db.DbManager.Close();
					throw;
				}
			}
			db.DbManager.Close();
		}
		return trolley;
	}
	/// <summary>
	/// Reads the row by position: 0 is Id, 1 is Name, 2 to 9 are the fixed-side, moving-side and
	/// center horizontal and vertical offsets, joint distance and gauge. 10 is the tribrach as an
	/// integer, 11 to 13 are polynomials A to C, 14 to 16 are the adapter lateral, height and
	/// station offsets, and 17 is the version. A null reader gives null.
	/// </summary>
	internal static TrolleyRecord FromReader(DbDataReader dbReader, DatabaseContext db, bool addParent) {
		return (dbReader == null) ? null : new TrolleyRecord(dbReader.GetInt32(0), dbReader.GetString(1), dbReader.GetDouble(2), dbReader.GetDouble(3), dbReader.GetDouble(4), dbReader.GetDouble(5), dbReader.GetDouble(6), dbReader.GetDouble(7), dbReader.GetDouble(8), dbReader.GetDouble(9), (TrolleyTribrach)Enum.ToObject(typeof(TrolleyTribrach), dbReader.GetInt32(10)), dbReader.GetDouble(11), dbReader.GetDouble(12), dbReader.GetDouble(13), dbReader.GetDouble(14), dbReader.GetDouble(15), dbReader.GetDouble(16), dbReader.GetDouble(17), db);
	}
}
