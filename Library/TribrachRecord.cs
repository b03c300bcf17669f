/*
 * Keeps one tribrach's type, instrument heights, three deltas and three orientation polynomial
 * factors in memory, and writes them to the database whenever a setter sees a change. Each setter
 * stores the new value and calls Save, which passes all current fields to Init. Init runs a scalar
 * command built from those values and takes a non-null result as the Id; otherwise Create runs a
 * non-query and then reads the new Id with a second scalar. FindById and FromReader build a record
 * from one reader row, and the row's column order must match the full constructor. Each command
 * gets a connection from the shared DbManager and closes it afterwards.
 */
using System;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;

internal class TribrachRecord : AlneLor.Data.Cylenix.Tribrach, IIdentifiable {

	/// <summary>
	/// Supplies DbManager for every command and NumberFormat for turning doubles into command text,
	/// so every database path in this class depends on it being set.
	/// </summary>
	private DatabaseContext databaseContext;
	/// <summary>
	/// Init sets this to 0 until a lookup or Create assigns one. Equals and GetHashCode use only
	/// this value, so a record's hash changes whenever Save assigns a different Id.
	/// </summary>
	private int _Id;
	/// <summary>
	/// The full constructor sets this from the reader, but Init replaces it with CreateVersion's
	/// result, 0, before Create writes it.
	/// </summary>
	private int versionInt;
	private double _OrientationFactorPolynomA;
	private double _OrientationFactorPolynomB;
	private double _OrientationFactorPolynomC;
	private double _Ihu;
	private double _Iho;
	private double _DeltaHeight;
	private double _DeltaLateral;
	private double _DeltaChainage;
	private TrolleyTribrach _TribrachType;
	/// <summary>
	/// This table fragment is placed into the command text of Init and Create; Create also inserts
	/// GetTableName(), which reads a different table entry.
	/// </summary>
	private string tableName = StringTable.Get(107313);

	/// <summary>
	/// Leaves every value field at its default, with Id 0, so Init must run before the record has
	/// stored values or a real Id.
	/// </summary>
	public TribrachRecord(DatabaseContext db) {
		this.databaseContext = db;
	}

	/// <summary>
	/// Rebuilds a record that is already stored, without touching the database. Iho comes before
	/// Ihu here, the reverse of Init's order, and FromReader relies on this parameter order.
	/// </summary>
	public TribrachRecord(int Id, TrolleyTribrach TribrachType, double Iho, double Ihu, double DeltaLateral, double DeltaHeight, double DeltaChainage, double OrientationFactorPolynomA, double OrientationFactorPolynomB, double OrientationFactorPolynomC, int version, DatabaseContext db) : this(db) {
		this._Id = Id;
		this._TribrachType = TribrachType;
		this._Iho = Iho;
		this._Ihu = Ihu;
		this._DeltaLateral = DeltaLateral;
		this._DeltaHeight = DeltaHeight;
		this._DeltaChainage = DeltaChainage;
		this._OrientationFactorPolynomA = OrientationFactorPolynomA;
		this._OrientationFactorPolynomB = OrientationFactorPolynomB;
		this._OrientationFactorPolynomC = OrientationFactorPolynomC;
		this.SetRawVersion(version);
	}

	public override double DeltaHeight {
		get {
			return this._DeltaHeight;
		}
		set {
			// Saves only when Values.IsEqual reports a change, so assigning an equal value causes
			// no database work; each double setter below follows this pattern.
			if (!Values.IsEqual(this._DeltaHeight, value)) {
				this._DeltaHeight = value;
				this.Save();
			}
		}
	}
	public override double DeltaLateral {
		get {
			return this._DeltaLateral;
		}
		set {
			if (!Values.IsEqual(this._DeltaLateral, value)) {
				this._DeltaLateral = value;
				this.Save();
			}
		}
	}
	public override double DeltaChainage {
		get {
			return this._DeltaChainage;
		}
		set {
			if (!Values.IsEqual(this._DeltaChainage, value)) {
				this._DeltaChainage = value;
				this.Save();
			}
		}
	}
	public override double OrientationFactorPolynomA {
		get {
			return this._OrientationFactorPolynomA;
		}
		set {
			if (!Values.IsEqual(this._OrientationFactorPolynomA, value)) {
				this._OrientationFactorPolynomA = value;
				this.Save();
			}
		}
	}
	public override double OrientationFactorPolynomB {
		get {
			return this._OrientationFactorPolynomB;
		}
		set {
			if (!Values.IsEqual(this._OrientationFactorPolynomB, value)) {
				this._OrientationFactorPolynomB = value;
				this.Save();
			}
		}
	}
	public override double OrientationFactorPolynomC {
		get {
			return this._OrientationFactorPolynomC;
		}
		set {
			if (!Values.IsEqual(this._OrientationFactorPolynomC, value)) {
				this._OrientationFactorPolynomC = value;
				this.Save();
			}
		}
	}
	public override double InstrumentHeightUpper {
		get {
			return this._Ihu;
		}
		set {
			if (!Values.IsEqual(this._Ihu, value)) {
				this._Ihu = value;
				this.Save();
			}
		}
	}
	public override double InstrumentHeightOffset {
		get {
			return this._Iho;
		}
		set {
			if (!Values.IsEqual(this._Iho, value)) {
				this._Iho = value;
				this.Save();
			}
		}
	}
	public override TrolleyTribrach TribrachType {
		get {
			return this._TribrachType;
		}
		set {
			// The enum is compared directly with != rather than through Values.IsEqual.
			if (this._TribrachType != value) {
				this._TribrachType = value;
				this.Save();
			}
		}
	}
	/// <summary>
	/// Used only by the full constructor, so the reader's version survives until the first Save.
	/// </summary>
	private void SetRawVersion(int version) {
		this.versionInt = version;
	}
	/// <summary>
	/// Returns 0 in every case, so each Init call resets the version to 0 before Create stores it.
	/// </summary>
	private int CreateVersion() {
		return 0;
	}
	/// <summary>
	/// Overwrites all fields and resets Id to 0 and the version through CreateVersion. It then runs
	/// a scalar command whose text joins the table name, the type as its integer value, and the
	/// eight doubles formatted with the context's NumberFormat. A result that is neither null nor
	/// DBNull becomes the Id; otherwise Create runs with the fields just set. If Create affects no
	/// rows, Id stays 0.
	/// </summary>
	public override void Init(TrolleyTribrach TribrachType, double Ihu, double Iho, double DeltaLateral, double DeltaHeight, double DeltaChainage, double OrientationFactorPolynomA, double OrientationFactorPolynomB, double OrientationFactorPolynomC) {
		this._Id = 0;
		this._TribrachType = TribrachType;
		this._Iho = Iho;
		this._Ihu = Ihu;
		this._DeltaLateral = DeltaLateral;
		this._DeltaHeight = DeltaHeight;
		this._DeltaChainage = DeltaChainage;
		this._OrientationFactorPolynomA = OrientationFactorPolynomA;
		this._OrientationFactorPolynomB = OrientationFactorPolynomB;
		this._OrientationFactorPolynomC = OrientationFactorPolynomC;
		this.versionInt = this.CreateVersion();
		object id = null;
		// The command is disposed at the end of the using block and the connection is closed
		// before Create opens its own.
		using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true)) {
			dbCommand.CommandText = StringTable.Get(107369) + this.tableName + StringTable.Get(107385) + Convert.ToInt32((object)this._TribrachType) + StringTable.Get(107404) + this._Iho.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107392) + this._Ihu.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107412) + this._DeltaLateral.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107433) + this._DeltaHeight.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107454) + this._DeltaChainage.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107443) + this._OrientationFactorPolynomA.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107464) + this._OrientationFactorPolynomB.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107485) + this._OrientationFactorPolynomC.ToString((IFormatProvider)this.databaseContext.NumberFormat);
			id = dbCommand.ExecuteScalar();
		}
		this.databaseContext.DbManager.Close();
		// Both checks are needed, because ExecuteScalar returns null when no row comes back and
		// DBNull when the first column is null.
		if (!(id is DBNull) && id != null) {
			this._Id = Convert.ToInt32(id);
		} else {
			this.Create();
		}
	}
	/// <summary>
	/// Runs a non-query whose text joins both table names, the type, the eight doubles and
	/// versionInt. Only when it reports affected rows does a second scalar over tableName supply
	/// the Id, so with zero rows the 0 set by Init remains.
	/// </summary>
	private void Create() {
		using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true)) {
			dbCommand.CommandText = StringTable.Get(107474) + this.tableName + StringTable.Get(107493) + GetTableName() + StringTable.Get(107491) + Convert.ToInt32((object)this._TribrachType) + StringTable.Get(107506) + this._Iho.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107506) + this._Ihu.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107506) + this._DeltaLateral.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107506) + this._DeltaHeight.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107506) + this._DeltaChainage.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107506) + this._OrientationFactorPolynomA.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107506) + this._OrientationFactorPolynomB.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107506) + this._OrientationFactorPolynomC.ToString((IFormatProvider)this.databaseContext.NumberFormat) + StringTable.Get(107506) + this.versionInt + StringTable.Get(107504);
			if (dbCommand.ExecuteNonQuery() != 0) {
				dbCommand.CommandText = StringTable.Get(107020) + this.tableName + StringTable.Get(107030);
				this._Id = Convert.ToInt32(dbCommand.ExecuteScalar());
			}
		}
		this.databaseContext.DbManager.Close();
	}
	/// <summary>
	/// Feeds the current fields back into Init, which repeats the lookup-or-create sequence; Ihu
	/// and Iho are passed in Init's order, not the constructor's.
	/// </summary>
	private void Save() {
		this.Init(this._TribrachType, this._Ihu, this._Iho, this._DeltaLateral, this._DeltaHeight, this._DeltaChainage, this._OrientationFactorPolynomA, this._OrientationFactorPolynomB, this._OrientationFactorPolynomC);
	}
	public int Id => this._Id;
	/// <summary>
	/// Any IIdentifiable with the same Id counts as equal, including objects of other types, so two
	/// records that both still have Id 0 compare equal.
	/// </summary>
	public override bool Equals(object obj) {
		return obj is IIdentifiable identifiable && identifiable.Id == this._Id;
	}
	public override int GetHashCode() {
		return this._Id;
	}
	public static string GetTableName() {
		return StringTable.Get(107027);
	}
	/// <summary>
	/// An id of 0 or below returns null without opening a connection, and a missing row also yields
	/// null. If the command or the reader throws, RollBack is set and the connection closed before
	/// the exception is rethrown; otherwise Close runs after the command is disposed.
	/// </summary>
	public static TribrachRecord FindById(int id, DatabaseContext db, bool addParent) {
		TribrachRecord tribrach = null;
		if (id > 0) {
			using (DbCommand dbCommand = db.DbManager.Open(true)) {
				dbCommand.CommandText = StringTable.Get(107056) + GetTableName() + StringTable.Get(107080) + id;
				try {
					using (DbDataReader dbDataReader = dbCommand.ExecuteReader()) {
						if (dbDataReader.Read()) {
							tribrach = FromReader(dbDataReader, db, addParent);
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
		return tribrach;
	}
	/// <summary>
	/// Reads the current row by position: 0 is Id, 1 is the type as an integer converted with
	/// Enum.ToObject, 2 to 9 are Iho, Ihu, DeltaLateral, DeltaHeight, DeltaChainage and polynomial
	/// A, B and C, and 10 is the version. A null reader gives null.
	/// </summary>
	public static TribrachRecord FromReader(DbDataReader dbReader, DatabaseContext db, bool addParent) {
		if (dbReader != null) {
			return new TribrachRecord(dbReader.GetInt32(0), (TrolleyTribrach)Enum.ToObject(typeof(TrolleyTribrach), dbReader.GetInt32(1)), dbReader.GetDouble(2), dbReader.GetDouble(3), dbReader.GetDouble(4), dbReader.GetDouble(5), dbReader.GetDouble(6), dbReader.GetDouble(7), dbReader.GetDouble(8), dbReader.GetDouble(9), dbReader.GetInt32(10), db);
		}
		return null;
	}
}
