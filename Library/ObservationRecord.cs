using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.TalvoDor.Constants;

/// <summary>
/// Eine Observation, die in der Datenbank verwaltet wird.
/// </summary>
class ObservationRecord : Observation, IIdentifiable {

  /// <summary>
  /// Die Datenbank. 
  /// </summary>
  private DatabaseContext db;

  /// <summary>
  /// Gibt an, ob die Observation aktiviert ist. 
  /// </summary>
  protected bool isEnabled;

  /// <summary>
  /// Die Id
  /// </summary>
  int id;

  /// <summary>
  /// Die Setzung-Id
  /// </summary>
  int deviceId;

  /// <summary>
  /// Der Sensortyp
  /// </summary>
  ChannelMode imuType;

  /// <summary>
  /// Die Sensorrollichtung
  /// </summary>
  Face sensorFace;

  /// <summary>
  /// Die Sensorrolllage
  /// </summary>
  int sensorRound;

  /// <summary>
  /// Azimut in Gon
  /// </summary>
  double hz;

  /// <summary>
  /// Vertikalwinkel in Gon
  /// </summary>
  double v;

  /// <summary>
  /// Schrägentfernung
  /// </summary>
  double sd;

  /// <summary>
  /// Rohwert horizontaler Richtungswinkel in Gon
  /// </summary>
  double rawHz;

  /// <summary>
  /// Rohwert vertikaler Richtungswinkel in Gon
  /// </summary>
  double rawV;

  /// <summary>
  /// Zeitstempel des Makrowinkelpunkts.
  /// </summary>
  DateTime timestamp;

  /// <summary>
  /// Statusbytes der Setzung. 
  /// </summary>
  int status;

  /// <summary>
  /// Die Tabelle, in der Observationen verwaltet werden.
  /// </summary>
  readonly string table = "rohmesswertdaten";

  /// <summary>
  /// Erstellt einen neues Punktobjekt.
  /// </summary>
  /// <param name="db"></param>
  /// <param name="isEnabled"></param>
  public ObservationRecord(DatabaseContext db, bool isEnabled) {
    this.db = db;
    this.isEnabled = isEnabled;
  }

  /// <summary>
  /// Erstellt einen neues Punktobjekt.
  /// </summary>
  /// <param name="id">Die Zeilen-ID.</param>
  /// <param name="deviceId">Die Zeilen-ID der Setzung.</param>
  /// <param name="imuType">Der Sensortyp.</param>
  /// <param name="hz">Azimut in Gon.</param>
  /// <param name="v">Vertikalwinkel in Gon.</param>
  /// <param name="sd">Schrägentfernung in m (Meter).</param>
  /// <param name="rawHz">Rohwert horizontaler Richtungswinkel in Gon</param>
  /// <param name="rawV">Rohwert vertikaler Richtungswinkel in Gon</param>
  /// <param name="sensorFace">Die Sensorrollichtung.</param>
  /// <param name="sensorRound">Die Sensorrolllage.</param>
  /// <param name="timestamp">Zeitstempel des Makrowinkelpunkts.</param>
  /// <param name="status">Statusbytes der Setzung.</param>
  public ObservationRecord(int id, int deviceId, ChannelMode imuType, double hz, double v, 
    double sd, double rawHz, double rawV, Face sensorFace, 
    int sensorRound, DateTime timestamp, int status, 
    DatabaseContext db, bool isEnabled)
    : this(db, isEnabled) {

    // Overwrites the initial value of the readonly field, which is only allowed in a constructor.
    // Objects built from a database row therefore use this table name, while the two-parameter
    // constructor keeps "rohmesswertdaten".
    this.table = StringTable.pao(106205);

    this.id = id;
    this.deviceId = deviceId;
    this.imuType = imuType;

    this.rawHz = rawHz;
    this.rawV = rawV;

    this.hz = hz;
    this.v = v;
    this.sd = sd;

    this.sensorRound = sensorRound;
    this.sensorFace = sensorFace;

    this.timestamp = timestamp;

    // Takes over the stored status unchanged, unlike Init, which always starts at 0.
    InitStatus(status);
  }

  /// <summary>
  /// Setzt die Werte der Observation und legt einen neuen Eintrag in der Datenbank an.
  /// </summary>
  /// <param name="deviceId">Die Zeilen-ID der Setzung.</param>
  /// <param name="imuType">Typ</param>
  /// <param name="hz">Azimut in Gon</param>
  /// <param name="v">Vertikalwinkel in Gon</param>
  /// <param name="sd">Schrägentfernung in m (Meter)</param>
  /// <param name="rawHz">Rohwert horizontaler Richtungswinkel in Gon</param>
  /// <param name="rawV">Rohwert vertikaler Richtungswinkel in Gon</param>
  /// <param name="sensorFace">Die Sensorrollichtung.</param>
  /// <param name="sensorRound">Die Sensorrolllage.</param>
  /// <param name="timestamp">Zeitstempel des Makrowinkelpunkts.</param>
  public void Update(int deviceId, ChannelMode imuType, double hz, double v, double sd, double rawHz,
          double rawV, Face sensorFace, int sensorRound, DateTime timestamp) {
    // Despite its name, this inserts a new row and takes over its id. The row loaded so far stays
    // in the database unchanged.
    Init(deviceId, imuType, hz, v, sd, rawHz, rawV, sensorFace, sensorRound, timestamp);
  }

  /// <summary>
  /// Initialisiert den Punkt und erstellt einen neuen Eintrag in der Datenbank.
  /// </summary>
  private void Init(int deviceId, ChannelMode imuType, double hz, double v, double sd, double rawHz,
          double rawV, Face sensorFace, int sensorRound, DateTime timestamp) {
    this.deviceId = deviceId;
    this.imuType = imuType;

    this.hz = hz;
    this.v = v;
    this.sd = sd;

    this.rawHz = rawHz;
    this.rawV = rawV;

    this.sensorFace = sensorFace;
    this.sensorRound = sensorRound;

    this.timestamp = timestamp;

    // Every new observation starts with status 0.
    this.status = InitStatus();

    DbCommand c = db.DbManager.Open(true);
    try {
      // Values are put into the SQL text. db.NumberFormat fixes the decimal separator so the text
      // stays a valid number regardless of the system culture. Enums are written as their int
      // value, and the timestamp as the long from ToLongDB. The order must match the column list
      // from GetTableName, whose id is left to the database (NULL).
      c.CommandText = "INSERT INTO " + table + StringTable.pao(106217) + GetTableName() +
                      StringTable.pao(106215) + "NULL" +
                      StringTable.pao(106230) + this.deviceId.ToString() +
                      StringTable.pao(106230) + Convert.ToInt32(this.imuType).ToString() +
                      StringTable.pao(106230) + this.hz.ToString(db.NumberFormat) +
                      StringTable.pao(106230) + this.v.ToString(db.NumberFormat) +
                      StringTable.pao(106230) + this.sd.ToString(db.NumberFormat) +
                      StringTable.pao(106230) + this.rawHz.ToString(db.NumberFormat) +
                      StringTable.pao(106230) + this.rawV.ToString(db.NumberFormat) +
                      StringTable.pao(106230) + Convert.ToInt32(this.sensorFace).ToString() +
                      StringTable.pao(106230) + this.sensorRound.ToString(db.NumberFormat) +
                      StringTable.pao(106230) + TimestampConverter.ToLongDB(this.timestamp).ToString() +
                      StringTable.pao(106230) + status.ToString() +
                      StringTable.pao(106228);
      // The new key is read only if the insert reported affected rows. Otherwise id keeps its
      // previous value.
      if (c.ExecuteNonQuery() != 0) {
        c.CommandText = StringTable.pao(106226) + table + StringTable.pao(102684);
        // Runs on the same command, and so on the same opened connection, because a follow-up
        // query for the last inserted key only sees its own connection.
        this.id = Convert.ToInt32(c.ExecuteScalar());
      }
    } finally {
      c.Dispose();
    }
    // Close is called only on success. An exception from the insert propagates after Dispose
    // without Close or rollback.
    db.DbManager.Close();
  }

  /// <summary>
  /// Der Sensorrollichtung.
  /// </summary>
  public override Face Face {
    // Each setter below writes only the one changed column, identified by id. If id is 0 or -1
    // (not stored, or deleted), no row matches and only the field changes.
    get {
      return sensorFace;
    }

    set {
      Face tmpFace = value;
      Face face = sensorFace;

      if (tmpFace != face) {
        sensorFace = value;

        DbCommand c = db.DbManager.Open(true);
        try {
          c.CommandText = "UPDATE " + table + " SET SensorRichtung = " +
                          Convert.ToInt32(sensorFace).ToString() + " WHERE id = " + id.ToString();
          c.ExecuteNonQuery();
        } finally {
          c.Dispose();
        }
        db.DbManager.Close();
      }
    }

  }

  /// <summary>
  /// Azimut in Gon
  /// </summary>
  public override double Hz {
    get {
      return hz;
    }
    set {
      // Doubles are compared with Values.IsEqual instead of ==, so a change within its tolerance
      // triggers no write.
      bool isEqual = Values.IsEqual(value, hz);

      if (isEqual == false) {
        hz = value;
        DbCommand c = db.DbManager.Open(true);
        try {
          c.CommandText = "UPDATE " + table + " SET RichtungI = " +
                          hz.ToString(db.NumberFormat) + " WHERE id = " + id.ToString();
          c.ExecuteNonQuery();
        } finally {
          c.Dispose();
        }
        db.DbManager.Close();
      }
    }
  }

  /// <summary>
  /// Vertikalwinkel im Gon
  /// </summary>
  public override double V {
    get {
      return v;
    }

    set {
      bool isEqual = Values.IsEqual(value, v);

      if (isEqual == false) {
        v = value;
        DbCommand c = db.DbManager.Open(true);
        try {
          c.CommandText = "UPDATE " + table + " SET VertikalwinkelI = " +
                  v.ToString(db.NumberFormat) + " WHERE id = " + id.ToString();
          c.ExecuteNonQuery();
        } finally {
          c.Dispose();
        }
        db.DbManager.Close();
      }
    }
  }

  /// <summary>
  /// Schrägentfernung.
  /// </summary>
  public override double Sd {
    get {
      return sd;
    }

    set {
      bool isEqual = Values.IsEqual(value, sd);

      if (isEqual == false) {
        sd = value;
        DbCommand c = db.DbManager.Open(true);
        try {
          c.CommandText = "UPDATE " + table + " SET SchraegeStrecke = " +
                          sd.ToString(db.NumberFormat) + " WHERE id = " + id.ToString();
          c.ExecuteNonQuery();
        } finally {
          c.Dispose();
        }
        db.DbManager.Close();
      }
    }
  }

  /// <summary>
  /// Rohwert des horizontales Richtungswinkels in Gon.
  /// </summary>
  public override double RawHz {
    get {
      return rawHz;
    }

    set {
      bool isEqual = Values.IsEqual(value, rawHz);

      if (isEqual == false) {
        rawHz = value;
        DbCommand c = db.DbManager.Open(true);
        try {
          c.CommandText = "UPDATE " + table + " SET Rohwertrichtung = " +
                          rawHz.ToString(db.NumberFormat) + " WHERE id = " + id.ToString();
          c.ExecuteNonQuery();
        } finally {
          c.Dispose();
        }
        db.DbManager.Close();
      }
    }
  }

  /// <summary>
  /// Rohwert des Vertikalwinkels in Gon.
  /// </summary>
  public override double RawV {
    get {
      return rawV;
    }

    set {
      bool isEqual = Values.IsEqual(value, rawV);

      if (isEqual == false) {
        rawV = value;
        DbCommand c = db.DbManager.Open(true);
        try {
          c.CommandText = "UPDATE " + table + " SET Rohwertvertikalwinkel = " +
                          rawV.ToString(db.NumberFormat) + " WHERE id = " + id.ToString();
          c.ExecuteNonQuery();
        } finally {
          c.Dispose();
        }
        db.DbManager.Close();
      }
    }
  }

  /// <summary>
  /// Die Runde, bei der der Winkel gemessen wurde.
  /// </summary>
  public override int Round {
    get {
      return sensorRound;
    }
    set {
      int tmpSensorRound = value;
      int oldSensorLage = sensorRound;

      if (tmpSensorRound != oldSensorLage) {
        sensorRound = value;
        DbCommand c = db.DbManager.Open(true);
        try {
          c.CommandText = "UPDATE " + table + " SET SensorLage = " +
            sensorRound.ToString() + " WHERE id = " + id.ToString();
          c.ExecuteNonQuery();
        } finally {
          c.Dispose();
        }
        db.DbManager.Close();
      }
    }
  }

  /// <summary>
  /// Der Timestamp der Observation. 
  /// </summary>
  public override DateTime Timestamp {
    get {
      return timestamp;
    }

    set {
      // DateTime is compared exactly. A change that ToLongDB maps to the same stored value still
      // causes a write.
      bool b = value != timestamp;

      if (b == true) {
        timestamp = value;
        DbCommand c = db.DbManager.Open(true);
        try {
          c.CommandText = "UPDATE " + table + " SET Zeitstempel = " +
            TimestampConverter.ToLongDB(timestamp).ToString() + 
            " WHERE id = " + id.ToString();
          c.ExecuteNonQuery();
        } finally {
          c.Dispose();
        }
        db.DbManager.Close();
      }
    }
  }

  /// <summary>
  /// Löscht die Observation.
  /// </summary>
  public override void Delete() {
    DbCommand c = db.DbManager.Open(true);
    try {
      c.CommandText = "DELETE FROM " + table + " WHERE id = " + id.ToString() + StringTable.pao(102433);
      c.ExecuteNonQuery();
    } finally {
      c.Dispose();
    }
    db.DbManager.Close();
    // Resetting id to 0 makes FindById and the setters treat the object as not stored. Equals and
    // GetHashCode then see 0, so the hash changes while the object may sit in a hash set.
    id = 0;
  }

  /// <summary>
  /// Initialisiert die Status-Eigenschaften anhand des übergebenen values.
  /// </summary>
  /// <param name="value">Integerwert der aus der Datenbank geholt wird und die Statuseigenschaften enthält.</param>
  private void InitStatus(int value) { 
    status = value;
  }

  /// <summary>
  /// Liefert den Anfangswert des Status-Felds der Observation. 
  /// </summary>
  private int InitStatus() {
    return 0;
  }

  /// <summary>
  /// Ändert den Statuswert und schreibt den neuen Wert in die Datenbank. 
  /// </summary>
  private void SetStatus(int value) {
    int tmpVal = value;
    int oldVal = status;

    if (tmpVal != oldVal) {
      status = value;

      DbCommand c = db.DbManager.Open(true);
      try {
        c.CommandText = "UPDATE " + table + " SET Messwertstatus = " +
                        status.ToString() + " WHERE id = " + id.ToString();
        c.ExecuteNonQuery();
      } finally {
        c.Dispose();
      }
      db.DbManager.Close();
    }
  }

  /// <summary>
  /// Liest ein Bit des Status-Werts aus. 
  /// </summary>
  /// <param name="status">Wert des ganzen Status-Werts</param>
  /// <param name="bitPos">Wert der BitPosition im FlagStatus</param>
  /// <returns>Wert der jetzigen BitPosition im FlagStatus</returns>
  private bool _schrattenBit(int status, int bitPos) {
    // Example: status 5 (binary 101) with bitPos 2 gives true, and with bitPos 1 gives false.
    // bitPos must be 0 to 31, since the shift count of int is taken modulo 32.
    return (status & (1 << bitPos)) != 0;
  }

  /// <summary>
  /// Setzt oder löscht ein Bit des Status-Werts. 
  /// </summary>
  private void _setzenBit(ref int status, bool newBitValue, int bitPos) {
    if (newBitValue) {
      // Example: status 4 with bit 0 set gives 5. Clearing bit 2 of 5 gives 1. The result is only
      // written to the ref parameter, not to the database.
      status = status | (1 << bitPos);
    }
    else {
      status = status & ~(1 << bitPos);
    }
  }

  /// <summary>
  /// Vergleicht zwei Observationen miteinander. 
  /// </summary>
  /// <param name="obj">Die zu vergleichenden Observation</param>
  /// <returns>True, falls die Observationen die gleiche Id haben, sonst false.</returns>
  public override bool Equals(object obj) {
    // Unlike ImuRecord and ProfileRecord, this accepts only ObservationRecord, so other
    // IIdentifiable objects with the same Id are not equal. Consistent with GetHashCode, which
    // returns the id.
    ObservationRecord ho = obj as ObservationRecord;
    if (ho != null) {
      return ho.Id == Id;
    }
    return false;
  }

  /// <summary>
  /// Gibt den Hashcode des Objekt zurück. 
  /// </summary>
  /// <returns>Hashcode des Objekts</returns>
  public override int GetHashCode() {
    return id;
  }

  /// <summary>
  /// Die Id
  /// </summary>
  public int Id {
    get {
      return id;
    }
  }

  /// <summary>
  /// Gibt die Liste der Spaltennamen der Tabelle zurück, die von dieser Klasse
  /// verwendet wird, mit Komma getrennt. 
  /// </summary>
  /// <returns>Liste der Spaltennamen.</returns>
  public static string GetTableName() {
    // Despite the name, this returns the column list. The order matches the reader indices in
    // FromReader.
    return "id, Setzung_FK, ImuType, RichtungI, " +
           "VertikalwinkelI, SchraegeStrecke, " +
           "Rohwertrichtung, Rohwertvertikalwinkel, SensorRichtung, " +
           "SensorLage, Zeitstempel, messwertstatus ";
  }

  /// <summary>
  /// Erstellt eine neue Observationen anhand der i-ten Datenzeile
  /// des Readers.
  /// </summary>
  /// <remarks>
  /// <para>
  /// Bei mehrmaliger Verwendung der Funktion kann die Zeile herum-
  /// gewandert werden (siehe auch <see cref="System.Data.IDataReader.Read"/>).
  /// </para>
  /// <para>
  /// Der Reader sollte auch bereits auf der ersten Zeile stehen, denn
  /// der Reader wird nicht initialisiert.
  /// </para>
  /// <para>
  /// Die Reihenfolge muss stimmen. 
  /// </para>
  /// </remarks>
  /// <param name="r">Ein Daten-Reader</param>
  /// <param name="db">Zugrundeliegende Datenbank.</param>
  /// <param name="isEnabled">Gibt an, ob die Observation aktiviert ist.</param>
  /// <returns>Ein neuer Punkt oder null bei EOF</returns>
  /// <exception cref="Exception">
  /// Falls Lesefehler auftreten.
  /// </exception>
  public static ObservationRecord FromReader(DbDataReader r, DatabaseContext db, bool isEnabled) {
    if (r != null) {
      // Indices 0 to 11 follow the order of GetTableName. Enum.ToObject also accepts numbers that
      // have no named member. GetInt64 on column 10 expects the timestamp as an integer.
      return new ObservationRecord(r.GetInt32(0), r.GetInt32(1), (ChannelMode)Enum.ToObject(typeof(ChannelMode), r.GetInt32(2)), 
                            r.GetDouble(3), r.GetDouble(4), r.GetDouble(5),
                            r.GetDouble(6), r.GetDouble(7), (Face)Enum.ToObject(typeof(Face), r.GetInt32(8)), 
                            r.GetInt32(9), TimestampConverter.ConvertTimeStamp(r.GetInt64(10)), 
                            r.GetInt32(11), db, isEnabled);
    }
    return null;
  }

  /// <summary>
  /// Suche nach einem Punkt mit dieser ID-Position.
  /// Die erste Spalte in der Datenbank muss hierbei korrekt als ID
  /// angelegt sein.
  /// </summary>
  /// <param name="id">Die ID-Position.</param>
  /// <param name="db">Die Datenbank, aus die der Punkt herausgenommen wird.</param>
  /// <param name="isEnabled">Gibt an, ob die Observation aktiviert ist.</param>
  /// <returns>Punkt oder null</returns>
  public static ObservationRecord FindById(int id, DatabaseContext db, bool isEnabled) {
    ObservationRecord point = null;

    // Ids of zero or below return null without any database access.
    if (id > 0) {
      DbCommand con = db.DbManager.Open(true);
      try {
        con.CommandText = "SELECT " + ObservationRecord.GetTableName() +
          StringTable.pao(102515) + id.ToString();

        using (DbDataReader reader = con.ExecuteReader()) {
          if (reader.Read()) {
            point = FromReader(reader, db, isEnabled);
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
        if (con != null)
          con.Dispose();
      }

      db.DbManager.Close();
    }
    return point;
  }
}
