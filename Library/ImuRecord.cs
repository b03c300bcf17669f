using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;

using AlneLor.Data.Cylenix;

/// <summary>
/// Ein Device-Setzwert.
/// </summary>
class ImuRecord : Imu, IIdentifiable {
  private DatabaseContext db;

  /// <summary>
  /// Die Zeilen-ID. Der Wert ist statisch und ändert sich für dieses Objekt nicht.
  /// </summary>
  int id;

  /// <summary>
  /// Die Tabelle, in der die Einträge verwaltet werden.
  /// </summary>
  string tableName = StringTable.pao(105535);

  /// <summary>
  /// Die Seriennummer des MMT.
  /// </summary>
  string serial = "";

  /// <summary>
  /// Die Seriennummer der MainBoard-Platine.
  /// </summary>
  string boardSerial = "";

  /// <summary>
  /// Die MainBoard-Version.
  /// </summary>
  string boardVersion = "";

  /// <summary>
  /// Die Seriennummer der IMU.
  /// </summary>
  string imuSerial = "";

  /// <summary>
  /// Das Modell der IMU.
  /// </summary>
  string imuModel = "";

  /// <summary>
  /// Der Anbieter der IMU, zum Beispiel VTI Technologies.
  /// </summary>
  string imuProvider = "";

  /// <summary>
  /// Die Version der MKB-Firmware.
  /// </summary>
  string fwVersion = "";

  /// <summary>
  /// Das Erstellungsdatum der MKB-Firmware.
  /// </summary>
  string fwBuildDate = "";

  /// <summary>
  /// Die Webserver-Version des MMT.
  /// </summary>
  string fwWebServiceVersion = "";

  /// <summary>
  /// Erstellt einen Setzwert, der in einer Imu-Gruppe verwaltet wird.
  /// </summary>
  /// <param name="db">Die zugrundeliegende Datenbankverbindung.</param>
  public ImuRecord(DatabaseContext db) {
    this.db = db;
  }

  /// <summary>
  /// Erstellt einen Setzwert, der in einer Imu-Gruppe verwaltet wird. Der
  /// Primärschlüssel wird per Parameter gesetzt. 
  /// </summary>
  /// <param name="id">Primärschlüssel.</param>
  /// <param name="serial">Die Seriennummer des MMT.</param>
  /// <param name="boardSerial">Die Seriennummer des MainBoard.</param>
  /// <param name="boardVersion">Die Versionsnummer des MainBoards.</param>
  /// <param name="fwVersion">Die Version der MKB-Firmware.</param>
  /// <param name="fwBuildDate">Das Erstellungsdatum der MKB-Firmware.</param>
  /// <param name="fwWebServiceVersion">Die Webserver-Version des MMT.</param>
  /// <param name="imuSerial">Die Seriennummer der IMU.</param>
  /// <param name="imuModel">Das Modell der IMU.</param>
  /// <param name="imuProvider">Der Anbieter der IMU, zum Beispiel VTI Technologie.</param>
  /// <param name="db">Die zugrundeliegende Datenbankverbindung.</param>
  public ImuRecord(int id, string serial, string boardSerial, string boardVersion,
    string fwVersion, string fwBuildDate, string fwWebServiceVersion, 
    string imuSerial, string imuModel, string imuProvider, int imuId, DatabaseContext db)
      : this(db) {

    this.id = id;
    this.serial = serial;
    this.boardSerial = boardSerial;
    this.boardVersion = boardVersion;
    this.fwVersion = fwVersion;
    this.fwBuildDate = fwBuildDate;
    this.fwWebServiceVersion = fwWebServiceVersion;
    this.imuSerial = imuSerial;
    this.imuModel = imuModel;
    this.imuProvider = imuProvider;
  }

  /// <summary>
  /// Every setter in this class follows one pattern: a changed value is stored and then UpdateEntry
  /// runs, which searches for a row with all current values and inserts one if none exists. The
  /// existing row is never updated, so after a change Id can point to a different or new row.
  /// </summary>
  public override string Serial {
    get {
      return serial;
    }

    set {
      // Equals is called on the stored field. If a field was set to null through the constructor
      // or Init, this throws NullReferenceException. Setting the same value again writes nothing.
      if (serial.Equals(value) == false) {
        serial = value;
        UpdateEntry();
      }
    }
  }

  public override string BoardSerial {
    get {
      return boardSerial;
    }

    set {
      if (boardSerial.Equals(value) == false) {
        boardSerial = value;
        UpdateEntry();
      }
    }
  }

  public override string BoardVersion {
    get {
      return boardVersion;
    }

    set {
      if (boardVersion.Equals(value) == false) {
        boardVersion = value;
        UpdateEntry();
      }
    }
  }

  public override string FwVersion {
    get {
      return fwVersion;
    }

    set {
      if (fwVersion.Equals(value) == false) {
        fwVersion = value;
        UpdateEntry();
      }
    }
  }

  public override string FwBuildDate {
    get {
      return fwBuildDate;
    }

    set {
      if (fwBuildDate.Equals(value) == false) {
        fwBuildDate = value;
        UpdateEntry();
      }
    }
  }

  public override string FwWebServiceVersion {
    get {
      return fwWebServiceVersion;
    }

    set {
      if (fwWebServiceVersion.Equals(value) == false) {
        fwWebServiceVersion = value;
        UpdateEntry();
      }
    }
  }

  public override string ImuSerial {
    get {
      return imuSerial;
    }

    set {
      if (imuSerial.Equals(value) == false) {
        imuSerial = value;
        UpdateEntry();
      }
    }
  }

  public override string ImuModel {
    get {
      return imuModel;
    }

    set {
      if (imuModel.Equals(value) == false) {
        imuModel = value;
        UpdateEntry();
      }
    }
  }

  public override string ImuProvider {
    get {
      return imuProvider;
    }

    set {
      if (imuProvider.Equals(value) == false) {
        imuProvider = value;
        UpdateEntry();
      }
    }
  }

  /// <summary>
  /// Stores the values first and then looks for a row that matches all nine columns. If one exists,
  /// its id is taken over; otherwise a new row is inserted. Two calls with the same values
  /// therefore share one row and never create a duplicate.
  /// </summary>
  public override void Init(
    string serial, string boardSerial, string boardVersion, string fwVersion,
    string fwBuildDate, string fwWebServiceVersion, string imuSerial,
    string imuModel, string imuProvider) {

    this.serial = serial;
    this.boardSerial = boardSerial;
    this.boardVersion = boardVersion;
    this.fwVersion = fwVersion;
    this.fwBuildDate = fwBuildDate;
    this.fwWebServiceVersion = fwWebServiceVersion;
    this.imuProvider = imuProvider;
    this.imuModel = imuModel;
    this.imuSerial = imuSerial;

    object o = null;
    using (DbCommand c = db.DbManager.Open(true)) {

      // BoardVersion alone is compared through ifnull, so a NULL stored in that column matches an
      // empty string. The other columns use plain equality, and a NULL there never matches, so the
      // lookup falls through to an insert.
      c.CommandText = "SELECT * FROM " + tableName
                    + " WHERE Serial = @Serial "
                    + "   AND BoardSerial = @BoardSerial "
                    + "   AND ifnull(BoardVersion, '') = @BoardVersion "
                    + "   AND FwVersion = @FwVersion "
                    + "   AND FwBuildDate = @FwBuildDate "
                    + "   AND FwWebServiceVersion = @FwWebServiceVersion "
                    + "   AND ImuSerial = @ImuSerial "
                    + "   AND ImuModel = @ImuModel "
                    + "   AND ImuProvider = @ImuProvider ";

      c.Parameters.Add(new SQLiteParameter("@Serial", this.serial));
      c.Parameters.Add(new SQLiteParameter("@BoardSerial", this.boardSerial));
      c.Parameters.Add(new SQLiteParameter("@BoardVersion", this.boardVersion));
      c.Parameters.Add(new SQLiteParameter("@FwVersion", this.fwVersion));
      c.Parameters.Add(new SQLiteParameter("@FwBuildDate", this.fwBuildDate));
      c.Parameters.Add(new SQLiteParameter("@FwWebServiceVersion", this.fwWebServiceVersion));
      c.Parameters.Add(new SQLiteParameter("@ImuSerial", this.imuSerial));
      c.Parameters.Add(new SQLiteParameter("@ImuModel", this.imuModel));
      c.Parameters.Add(new SQLiteParameter("@ImuProvider", this.imuProvider));

      // ExecuteScalar returns the first column of the first hit. The id is only read correctly if
      // the table has its key as the first column.
      o = c.ExecuteScalar();

    }
    // Close runs after the using block, so the command is already disposed. If ExecuteScalar
    // throws, this line is skipped.
    db.DbManager.Close();

    // Both null (no row) and DBNull (NULL in the first column) lead to an insert.
    if ((o is DBNull) == false && (o != null)) {
      this.id = Convert.ToInt32(o);
    } else {
      CreateEntry();
    }
  }

  /// <summary>
  /// Erstellt einen neuen Eintrag in der Device-Tabelle. Dabei wird der automatisch
  /// erstellte Primärschlüssel übernommen.
  /// </summary>
  private void CreateEntry() {

    using (DbCommand c = db.DbManager.Open(true)) {
      c.CommandText = StringTable.pao(106345) + tableName + StringTable.pao(106364);

      c.Parameters.Add(new SQLiteParameter("@Serial", this.serial));
      c.Parameters.Add(new SQLiteParameter("@BoardSerial", this.boardSerial));
      c.Parameters.Add(new SQLiteParameter("@BoardVersion", this.boardVersion));
      c.Parameters.Add(new SQLiteParameter("@FwVersion", this.fwVersion));
      c.Parameters.Add(new SQLiteParameter("@FwBuildDate", this.fwBuildDate));
      c.Parameters.Add(new SQLiteParameter("@FwWebServiceVersion", this.fwWebServiceVersion));
      c.Parameters.Add(new SQLiteParameter("@ImuSerial", this.imuSerial));
      c.Parameters.Add(new SQLiteParameter("@ImuModel", this.imuModel));
      c.Parameters.Add(new SQLiteParameter("@ImuProvider", this.imuProvider));

      // The new key is read only if the insert reported affected rows. Otherwise id keeps its
      // previous value.
      if (c.ExecuteNonQuery() != 0) {
        c.CommandText = StringTable.pao(106106) + tableName + StringTable.pao(106116);
        // Runs on the same command, and so on the same opened connection, because a follow-up
        // query for the last inserted key only sees its own connection.
        this.id = Convert.ToInt32(c.ExecuteScalar());
      }
    }
    db.DbManager.Close();
  }

  /// <summary>
  /// Initialisiert den Eintrag mit den aktuellen Werten neu. 
  /// </summary>
  private void UpdateEntry() {
    // Goes through Init instead of an UPDATE, with the search-or-insert behaviour described for
    // the setters.
    Init(serial, boardSerial, boardVersion, fwVersion, fwBuildDate, fwWebServiceVersion, 
      imuSerial, imuModel, imuProvider); 
  }

  /// <summary>
  /// Die Zeilen-ID des Datensatzes
  /// </summary>
  public int Id {
    get { return id; }
  }

  /// <summary>
  /// Vergleicht diese Setzung mit einer anderen. 
  /// </summary>
  /// <param name="obj">Eine andere Setzung zum Vergleichen.</param>
  /// <returns>True, falls die Objekte gleich sind.</returns>
  /// <example>
  /// Dieser Code vergleicht zwei Setzungen miteinander:
  /// <code>
  ///  if (device1.Equals(device2)) {
  ///    // Code, falls die Objekte den gleichen Inhalt haben
  ///  }
  /// </code>
  /// </example>
  public override bool Equals(object obj) {
    // Only the Id is compared, so any IIdentifiable with the same number counts as equal, even one
    // of another class. GetHashCode is not overridden to match this.
    IIdentifiable ho = obj as IIdentifiable;
    if (ho != null) {
      return ho.Id == id;
    }
    return false;
  }

  /// <summary>
  /// Erstellt eine neues Setzungsobjekt anhand der i-ten Datenzeile
  /// des Readers.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Bei mehrmaliger Verwendung der Funktion kann die Zeile herum-
  /// gewandert werden. 
  /// </para>
  /// </remarks>
  /// <param name="r">Ein Daten-Reader</param>
  /// <param name="db">Zugrundeliegende Datenbank.</param>
  /// <param name="lazyImu">True, wenn die IMU faul geladen werden soll.</param>
  /// <returns>Ein neues Setzungsobjekt oder null bei EOF.</returns>
  /// <exception cref="System.Exception">
  /// Falls Lesefehler auftreten.
  /// </exception>
  public static ImuRecord FromReader(DbDataReader r, DatabaseContext db, bool lazyImu) {
    if (r != null) {
      // Columns 0 to 10 are read by position, so the table's column order must match these
      // parameters. GetString throws on a NULL column. Column 10 is passed to imuId, which the
      // constructor does not store, and lazyImu goes unused.
      return new ImuRecord(r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetString(3),
                        r.GetString(4), r.GetString(5), r.GetString(6), r.GetString(7),
                        r.GetString(8), r.GetString(9), r.GetInt32(10), db);
    }
    return null;
  }

  /// <summary>
  /// Liest eine Setzung anhand ihrer ID aus der Datenbank.
  /// </summary>
  /// <param name="id">ID der Setzung.</param>
  /// <param name="db">Die Datenbank, aus der die Setzung genommen werden soll.</param>
  /// <param name="lazyImu">True, wenn die IMU faul geladen werden soll.</param>
  /// <returns>Das gefundene Setzungsobjekt oder null.</returns>
  public static ImuRecord FindById(int id, DatabaseContext db, bool lazyImu) {
    ImuRecord device = null;
    // Ids of zero or below count as not stored and return null without any database access.
    if (id > 0) {
      DbCommand c = db.DbManager.Open(true);
      try {
        // The id is an int and is put into the SQL text as digits only.
        c.CommandText = StringTable.pao(106113) + id.ToString();
        using (DbDataReader r = c.ExecuteReader()) {
          if (r.Read()) {
            device = FromReader(r, db, lazyImu);
          }
        }
      } catch (Exception) {
        // On a read error the transaction is marked for rollback and closed before the exception
        // is passed on. The Close after the try block is then not reached, so Close runs only
        // once.
        db.DbManager.RollBack = true;
        db.DbManager.Close();
        throw;
      } finally {
        c.Dispose();
      }
      db.DbManager.Close();
    }
    return device;
  }
}
