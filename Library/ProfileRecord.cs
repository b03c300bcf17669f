using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;

using AlneLor.Data.Cylenix;
using AlneLor.TalvoDor.Constants;

/// <summary>
/// Ein Profiler kann Messungen in Querabweichung verschneiden.
/// </summary>
class ProfileRecord : Profiler, IIdentifiable {
  
  /// <summary>
  /// Der Name des Profilbereichs.
  /// </summary>
  string name;

  /// <summary>
  /// Die Verschneidung in Station.
  /// </summary>
  double deltaChainage;

  /// <summary>
  /// Die Verschneidung in in Distanzrichtung.
  /// </summary>
  double deltaDistance;

  /// <summary>
  /// Die Verschneidung in Höhenrichtung.
  /// </summary>
  double deltaHeight;

  /// <summary>
  /// Die Verschneidung in Lateralrichtung.
  /// </summary>
  double deltaLateral;

  /// <summary>
  /// Die Länge des Lineal-Grenz-Prisma
  /// </summary>
  double lpEx;

  /// <summary>
  /// Die Höhe des LPE-Einführungsadapters.
  /// </summary>
  double adapterHeight;

  /// <summary>
  /// Die Id des Profilers.
  /// </summary>
  int id;

  /// <summary>
  /// Die Id des Trolleys.
  /// </summary>
  int trolleyId;

  /// <summary>
  /// Der Trolley.
  /// </summary>
  Trolley trolley;

  /// <summary>
  /// Die Datenbank.
  /// </summary>
  DatabaseContext db;

  /// <summary>
  /// Erstellt einen Profiler. 
  /// </summary>
  public ProfileRecord(DatabaseContext db) {
    // Init runs before db is set, but it does not use db. The sentinel values are in place before
    // any database access.
    Init();
    this.db = db;
  }

  /// <summary>
  /// Erstellt einen Profiler und lädt ihn anhand seines Schlüssels.
  /// </summary>
  /// <param name="id">Der Schlüssel zum Profiler.</param>
  /// <param name="db">Die zugrundeliegende Datenbank.</param>
  public ProfileRecord(int id, DatabaseContext db) : this(db) {
    Init(id);
  }

  /// <summary>
  /// Erstellt einen Profiler mit den angegebenen Werten.
  /// </summary>
  /// <param name="id">Die Id des Profilers.</param>
  /// <param name="trolleyId">Die Id des Trolleys.</param>
  /// <param name="name">Der Name des Profilbereichs.</param>
  /// <param name="deltaChainage">Die Verschneidung in Station.</param>
  /// <param name="deltaLateral">Die Verschneidung in Querrichtung.</param>
  /// <param name="deltaDistance">Die Verschneidung in Distanzrichtung.</param>
  /// <param name="deltaHeight">Die Verschneidung in Höhenrichtung.</param>
  /// <param name="lpEx">Die Länge des Lineal-Grenz-Prismas.</param>
  /// <param name="adapterHeight">Die Höhe des LPE-Einführungsadapters.</param>
  /// <param name="db">Die zugrundeliegende Datenbank.</param>
  public ProfileRecord(int id, int trolleyId, string name, double deltaChainage, 
    double deltaLateral, double deltaDistance, double deltaHeight, 
    double lpEx, double adapterHeight,
    DatabaseContext db) : this(db) {
    this.id = id;
    this.trolleyId = trolleyId;
    this.name = name;
    this.deltaChainage = deltaChainage;
    this.deltaDistance = deltaDistance;
    this.deltaHeight = deltaHeight;
    this.deltaLateral = deltaLateral;
    this.lpEx = lpEx;
    this.adapterHeight = adapterHeight;
  }

  /// <summary>
  /// Initialisiert den Profiler.
  /// </summary>
  private void Init() {
    // id -1 makes IsSaved false. 1.0e08 marks offsets as not set, not as zero.
    id = -1;
    trolley = null;
    name = "";
    trolleyId = 0;
    deltaLateral = 1.0e08;
    deltaChainage = 1.0e08;
    deltaHeight = 1.0e08;
    deltaDistance = 1.0e08;
    lpEx = 1.0e08;
    adapterHeight = 1.0e08;
  }

  /// <summary>
  /// Initialisiert den Profiler anhand der Id.
  /// </summary>
  private void Init(int id) {
    DbCommand c = db.DbManager.Open(true);
    try {
      c.CommandText = "SELECT trolley_id_fk, profiler_name, deltaChainage, deltaLateral, "
                 + "deltaDistance, deltaHeight, deltaLPEx, deltaAdapterHeight FROM PROFILER WHERE profiler_id = "
                 + id.ToString() + StringTable.pao(102594);
      using (DbDataReader r = c.ExecuteReader()) {
        // If no row exists, the sentinel values from Init() stay and id stays -1.
        if (r.Read()) {
          this.id = id;
          this.trolleyId = r.GetInt32(0);
          this.name = r.GetString(1);
          this.deltaChainage = r.GetDouble(2);
          this.deltaLateral = r.GetDouble(3);
          this.deltaDistance = r.GetDouble(4);
          this.deltaHeight = r.GetDouble(5);
          this.lpEx = r.GetDouble(6);
          this.adapterHeight = r.GetDouble(7);
        }
      }
    } finally {
      if (c != null)
        c.Dispose();
    }
    db.DbManager.Close();
  }

  /// <summary>
  /// Der Name des Profilbereichs.
  /// </summary>
  public override string Name {
    get {
      return name;
    }

    set {
      // The comparison uses the raw value, but CreateValidPointName stores a converted name.
      // Setting the same raw name again can cause another write.
      bool b = value != name;
      if (b == true) {
        // Like all setters here, this goes through UpdateEntry and so through a search or insert.
        // Id can then point to another row, or to a new one, and the old row stays.
        name = AlneLor.Data.Helper.DataChecker.CreateValidPointName(value);
        UpdateEntry();
      }
    }
  }

  /// <summary>
  /// Die Verschneidung in Station.
  /// </summary>
  public override double DeltaChainage {
    get {
      return deltaChainage;
    }

    set {
      bool isEqual = Values.IsEqual(value, deltaChainage);

      if (isEqual == false) {
        deltaChainage = value;
        UpdateEntry();
      }
    }
  }

  /// <summary>
  /// Die Verschneidung in Distanzrichtung.
  /// </summary>
  public override double DeltaDistance {
    get {
      return deltaDistance;
    }

    set {
      bool isEqual = Values.IsEqual(value, deltaDistance);

      if (isEqual == false) {
        deltaDistance = value;
        UpdateEntry();
      }
    }
  }

  /// <summary>
  /// Die Verschneidung in Höhenrichtung.
  /// </summary>
  public override double DeltaHeight {
    get {
      return deltaHeight;
    }

    set {
      bool isEqual = Values.IsEqual(value, deltaHeight);

      if (isEqual == false) {
        deltaHeight = value;
        UpdateEntry();
      }
    }
  }

  /// <summary>
  /// Die Verschneidung in Lateralrichtung.
  /// </summary>
  public override double DeltaLateral {
    get {
      return deltaLateral;
    }

    set {
      bool isEqual = Values.IsEqual(value, deltaLateral);

      if (isEqual == false) {
        deltaLateral = value;
        UpdateEntry();
      }
    }
  }

  /// <summary>
  /// Die Länge des Lineal-Grenz-Prismas.
  /// </summary>
  public override double LPEx {
    get {
      return lpEx;
    }

    set {
      bool isEqual = Values.IsEqual(value, lpEx);

      if (isEqual == false) {
        lpEx = value;
        UpdateEntry();
      }
    }
  }

  /// <summary>
  /// Die Höhe des LPE-Einführungsadapters.
  /// </summary>
  public override double AdapterHeight {
    get {
      return adapterHeight;
    }

    set {
      bool isEqual = Values.IsEqual(value, adapterHeight);

      if (isEqual == false) {
        adapterHeight = value;
        UpdateEntry();
      }
    }
  }

  /// <summary>
  /// Der Trolley dieses Profilers.
  /// </summary>
  public override Trolley Trolley {
    get {
      if (trolley == null) {
        // Loaded only on first access and then cached. If trolleyId is 0, the result depends on
        // the factory.
        trolley = db.Factory.GetTrolley(trolleyId);
      }
      return trolley;
    }
  }

  /// <summary>
  /// Initialisiert das Objekt neu. Das Prisma wird dabei nicht verändert. 
  /// Lediglich der Name und die Offsets werden überschrieben.
  /// </summary>
  /// <param name="name">Der Name des Profilers.</param>
  /// <param name="deltaChainage">Die Verschneidung in Station.</param>
  /// <param name="deltaLateral">Die Verschneidung in Querrichtung.</param>
  /// <param name="deltaDistance">Die Verschneidung in Distanzrichtung.</param>
  /// <param name="deltaHeight">Die Verschneidung in Höhenrichtung.</param>
  /// <param name="lpEx">Die Länge des Lineal-Grenz-Prismas.</param>
  /// <param name="adapterHeight">Die Höhe des LPE-Einführungsadapters.</param>
  /// <param name="trolley">Der Trolley.</param>
  public override void Init(string name, double deltaChainage,
    double deltaLateral, double deltaDistance, double deltaHeight,
    double lpEx, double adapterHeight, Trolley trolley) {

    int trolleyId = 0;
    // A trolley that is null or not IIdentifiable yields trolleyId 0.
    if (trolley is IIdentifiable idbTrolley) {
      trolleyId = idbTrolley.Id;
    }

    // Prüfe, ob der Datensatz bereits vorhanden ist.
    object o = null;
    using (DbCommand c = db.DbManager.Open(true)) {

      // Stored and passed values are both rounded to four decimals in SQLite before they are
      // compared, so a stored 0.25 matches the value 0.25 from the parameter. The name is compared in
      // its converted form, like the form that is stored.
      c.CommandText = "SELECT profiler_id FROM PROFILER WHERE profiler_name = @profiler_name " +
                  " AND trolley_id_fk = " + trolleyId.ToString() +
                  " AND round(deltaChainage,4) = round(" + deltaChainage.ToString(db.NumberFormat) + ",4)" +
                  " AND round(deltaLateral,4) = round(" + deltaLateral.ToString(db.NumberFormat) + ",4)" +
                  " AND round(deltaDistance,4) = round(" + deltaDistance.ToString(db.NumberFormat) + ",4)" +
                  " AND round(deltaHeight,4) = round(" + deltaHeight.ToString(db.NumberFormat) + ",4)" +
                  " AND round(deltaLPEx,4) = round(" + lpEx.ToString(db.NumberFormat) + ",4)" + 
                  " AND round(deltaAdapterHeight,4) = round(" + adapterHeight.ToString(db.NumberFormat) + ",4)" +
                  StringTable.pao(103228);
      c.Parameters.Add(new SQLiteParameter("@profiler_name", AlneLor.Data.Helper.DataChecker.CreateValidPointName(name)));

      o = c.ExecuteScalar();
    }

    db.DbManager.Close();

    // Either a hit is taken over or a row is inserted. In both cases the fields are only
    // overwritten afterwards, so CreateEntry receives its values as parameters.
    if ((o is DBNull) == false && (o != null)) {

      this.id = Convert.ToInt32(o);
    } else {
   
      CreateEntry(
        trolleyId,
        name, deltaChainage,
        deltaLateral, deltaDistance, deltaHeight,
        lpEx, adapterHeight);
    }

    // namen überschreiben
    this.name = AlneLor.Data.Helper.DataChecker.CreateValidPointName(name);

    this.deltaChainage = deltaChainage;
    this.deltaLateral = deltaLateral;
    this.deltaDistance = deltaDistance;
    this.deltaHeight = deltaHeight;
    this.lpEx = lpEx;
    this.adapterHeight = adapterHeight;

    this.trolleyId = trolleyId;
    this.trolley = trolley;
  }

  /// <summary>
  /// Erstellt einen neuen Eintrag in der Profiler-Tabelle.
  /// </summary>
  /// <param name="trolleyId">Der Trolley.</param>
  /// <param name="name">Der Name des Profilbereichs.</param>
  /// <param name="deltaChainage">Die Verschneidung in Station.</param>
  /// <param name="deltaLateral">Die Verschneidung in Querrichtung.</param>
  /// <param name="deltaDistance">Die Verschneidung in Distanzrichtung.</param>
  /// <param name="deltaHeight">Die Verschneidung in Höhenrichtung.</param>
  /// <param name="lpEx">Die Länge des Lineal-Grenz-Prismas.</param>
  /// <param name="adapterHeight">Die Höhe des LPE-Einführungsadapters.</param>
  private void CreateEntry(int trolleyId, string name,
    double deltaChainage, double deltaLateral, double deltaDistance, double deltaHeight,
    double lpEx, double adapterHeight) {

    using (DbCommand c = db.DbManager.Open(true)) {
      // The numbers are written as quoted text. In SQLite, a column with numeric affinity converts
      // them back to numbers.
      c.CommandText = "INSERT INTO PROFILER " +
                  "(trolley_id_fk, profiler_name, " +
                  " deltaChainage, deltaLateral, " +
                  " deltaDistance, deltaHeight, " +
                  " deltaLPEx, deltaAdapterHeight) " +
                  "VALUES ('" +
                  trolleyId.ToString() + "', @profiler_name, '" +
                  deltaChainage.ToString(db.NumberFormat) + "', '" +
                  deltaLateral.ToString(db.NumberFormat) + "', '" +
                  deltaDistance.ToString(db.NumberFormat) + "', '" +
                  deltaHeight.ToString(db.NumberFormat) + "', '" +
                  lpEx.ToString(db.NumberFormat) + "', '" +
                  adapterHeight.ToString(db.NumberFormat) +
                  "');";
      c.Parameters.Add(new SQLiteParameter("@profiler_name", AlneLor.Data.Helper.DataChecker.CreateValidPointName(name)));
      // The new key is read only if the insert reported affected rows. Otherwise id keeps its
      // previous value.
      if (c.ExecuteNonQuery() != 0) {
        // Runs on the same command, and so on the same opened connection, because
        // last_insert_rowid only sees its own connection.
        c.CommandText = "SELECT last_insert_rowid()";
        this.id = Convert.ToInt32(c.ExecuteScalar());
      }
    }
    db.DbManager.Close();

  }

  /// <summary>
  /// Der Schlüssel des Profilers.
  /// </summary>
  public int Id {
    get { return id; }
  }

  /// <summary>
  /// Schreibt die aktuellen Werte erneut über eine Neuinitialisierung
  /// in die Datenbank.
  /// </summary>
  private void UpdateEntry() {
    // Reads the Trolley property, not the field, so an unloaded trolley is fetched first. Without
    // this, trolleyId would become 0.
    Init(name, deltaChainage, deltaLateral, deltaDistance, 
      deltaHeight, lpEx, adapterHeight, Trolley);
  }

  /// <summary>
  /// Zeigt an, dass das Objekt bereits gespeichert wurde.
  /// </summary>
  public bool IsSaved {
    get {
      // Also false for id 0, not only for the initial value -1.
      return id > 0;
    }
  }

  /// <summary>
  /// Initialisiert diesen Profiler mit einem anderen.
  /// </summary>
  public override void Init(Profiler profiler) {
    if (profiler != null) {
      Trolley t = null;
      if (profiler.Trolley != null) {
        // Creates a new Trolley and copies the other profiler's trolley into it, so this object
        // does not share that instance.
        t = db.Factory.GetTrolley();
        t.Init(profiler.Trolley);
      }
      Init(profiler.Name, profiler.DeltaChainage, profiler.DeltaLateral, 
        profiler.DeltaDistance, profiler.DeltaHeight, profiler.LPEx, 
        profiler.AdapterHeight, t);
    }
  }

  /// <summary>
  /// Prüft Gleichheit mit übergebenen Objekt. 
  /// </summary>
  /// <param name="obj">Objekt zur Gleichheitsprüfung</param>
  /// <returns>True, falls gleich.</returns>
  public override bool Equals(object obj) {
    IIdentifiable ho = obj as IIdentifiable;
    if (ho != null) {
      // Only the Id is compared, so any IIdentifiable with the same number counts as equal. All
      // unsaved profilers (id -1) are equal to one another.
      return this.id == ho.Id;
    }
    return false;
  }
}
