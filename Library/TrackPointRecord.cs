/*
 * Keeps one track point row in a SQLite table in step with the fields held in memory. A record is
 * either rebuilt from a positioned reader through FromReader, which fills every field from
 * ordinals 0 to 28 without any database write, or created empty and then written through an Init
 * overload, which inserts a new row and takes the scalar result of a follow-up command as its id.
 * After that, every property setter that sees a changed value pushes an undo command carrying the
 * old value when undo is enabled. It then stores the new value and runs a command built from that
 * value and the record's id. Every command is opened through the shared DatabaseContext's
 * DbManager, and the manager is closed after each one.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Helper;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Undo.Ado;
using AlneLor.TalvoDor.Constants;

/// <summary>
/// Every property here overrides a MksRecord member, so code that holds only a MksRecord still
/// reaches these setters, and each of them writes to the database immediately.
/// </summary>
internal class TrackPointRecord : MksRecord, IIdentifiable
{
  /// <summary>
  /// The shared context supplies both the DbManager used for every command and the NumberFormat
  /// used to format every double. It is set once in the constructor and never replaced.
  /// </summary>
  private DatabaseContext databaseContext;
  /// <summary>
  /// Table name taken from the string table and spliced into every command text this class builds,
  /// so the insert, the id query, each setter and each undo entry all address this one table.
  /// </summary>
  private string tableName = StringTable.pao(14393);
  /// <summary>
  /// Created only when the constructor receives undo as true, and otherwise left null. That is
  /// consistent because every setter touches it only when undoEnabled is true.
  /// </summary>
  protected DbUndoStack undoStack;
  protected bool undoEnabled;
  /// <summary>
  /// Row id. It is 0 after InitDefaults, replaced by column 0 in FromReader or by the scalar result
  /// in Insert, and appended at the end of every setter's command and undo text.
  /// </summary>
  private int id;
  /// <summary>
  /// Owner id written as the first inserted value. Insert sets it to 0 when the Mks passed in is
  /// null or does not implement IIdentifiable.
  /// </summary>
  private int mksId;
  /// <summary>
  /// Name and code are the only text fields. They reach the database as bound SQLiteParameters,
  /// never spliced into command text the way the numbers are.
  /// </summary>
  protected string pointNameValue;
  private string codeValue;
  protected double eastValue;
  protected double northValue;
  protected double elevationValue;
  private double chainageValue;
  private double globalChainageValue;
  private double refEastValue;
  private double refNorthValue;
  private double refElevationValue;
  private double measCantValue;
  private double measGaugeValue;
  private double refCantValue;
  private double refGaugeValue;
  private double deltaCantValue;
  private double deltaHeightValue;
  private double deltaLateralValue;
  private double refDirValue;
  private double measDirValue;
  private double peakDirValue;
  private double refHeightValue;
  private double measHeightValue;
  private double peakHeightValue;
  private double twistValue;
  /// <summary>
  /// The three enum fields are written as integers through Convert.ToInt32 and read back with
  /// Enum.ToObject, so the numeric values of VorsysPointType and Side members must stay stable for
  /// stored rows to keep their meaning.
  /// </summary>
  private VorsysPointType pointTypeValue;
  private Side heightRefSideValue;
  private Side horRefSideValue;

  /// <summary>
  /// Builds an unsaved record: id 0, empty name and code, and every double and enum at its default.
  /// Call an Init overload to insert the row before using the setters; until then, their commands
  /// carry id 0.
  /// </summary>
  public TrackPointRecord( bool undo, DatabaseContext spiegel )
  {
    this.databaseContext = spiegel;
    this.undoEnabled = undo;
    // The undo stack is built on the same DbManager as the record's own commands. With undo false,
    // no stack exists and the setters skip the undo step entirely.
    if (undo) {
      this.undoStack = new DbUndoStack(this.databaseContext.DbManager);
    }
    this.InitDefaults();
  }

  /// <summary>
  /// Rebuilds a record from values already stored, and is the path FromReader uses. Unlike Insert,
  /// it neither passes name and code through DataChecker nor writes anything. Its parameter order
  /// (chainage before east, deltaLateral before deltaHeight and deltaCant) must match the reader
  /// ordinals in FromReader.
  /// </summary>
  public TrackPointRecord( int Id, int mksId, string name, string codeTemplate, double chainage, double globalChainage, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double measCant, double measGauge, double refCant, double refGauge, double deltaLateral, double deltaHeight, double deltaCant, double refDir, double measDir, double peakDir, double refHeight, double measHeight, double peakHeight, double twist, VorsysPointType type, Side heightRefSide, Side horRefSide, bool undo, DatabaseContext spiegel )
    : this(undo, spiegel) {
    this.id = Id;
    this.mksId = mksId;
    this.pointNameValue = name;
    this.codeValue = codeTemplate;
    this.eastValue = east;
    this.northValue = north;
    this.elevationValue = elevation;
    this.chainageValue = chainage;
    this.globalChainageValue = globalChainage;
    this.refEastValue = refEast;
    this.refNorthValue = refNorth;
    this.refElevationValue = refElevation;
    this.measCantValue = measCant;
    this.measGaugeValue = measGauge;
    this.refCantValue = refCant;
    this.refGaugeValue = refGauge;
    this.deltaCantValue = deltaCant;
    this.deltaHeightValue = deltaHeight;
    this.deltaLateralValue = deltaLateral;
    this.refDirValue = refDir;
    this.measDirValue = measDir;
    this.peakDirValue = peakDir;
    this.refHeightValue = refHeight;
    this.measHeightValue = measHeight;
    this.peakHeightValue = peakHeight;
    this.twistValue = twist;
    this.pointTypeValue = type;
    this.heightRefSideValue = heightRefSide;
    this.horRefSideValue = horRefSide;
  }

  /// <summary>
  /// Column list text for the insert, exposed as internal static so other code can use the same
  /// list. The value order Insert produces after it must correspond to this list.
  /// </summary>
  internal static string GetColumnNames()
  {
    return StringTable.pao(15863);
  }

  /// <summary>
  /// Only id, name and code get explicit values. The doubles rely on the language default of 0, and
  /// each enum on the member whose value is 0.
  /// </summary>
  private void InitDefaults()
  {
    this.id = 0;
    this.pointNameValue = "";
    this.codeValue = "";
  }

  /// <summary>
  /// Writes a new row for this record and adopts the result of a second command as its id. The
  /// order is: copy every argument into its field (cleaning name and code), run the insert with
  /// name and code bound as parameters, then reuse the same command object for a scalar query whose
  /// result becomes id.
  /// </summary>
  private void Insert( Mks mks, string name, string code, double chainage, double globalChainage, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double measCant, double measGauge, double refCant, double refGauge, double deltaLateral, double deltaHeight, double deltaCant, double refDir, double measDir, double peakDir, double refHeight, double measHeight, double peakHeight, double twist, VorsysPointType pointType, Side heightRefSide, Side horRefSide )
  {
    // The as operator yields null both for a null mks and for one that is not IIdentifiable, and
    // either way mksId stays at 0. An Mks whose Id is 7 gives mksId 7, which is written as the
    // first value.
    IIdentifiable identifiable = mks as IIdentifiable;
    this.mksId = 0;
    if (identifiable != null)
      this.mksId = identifiable.Id;
    // Name and code are cleaned by DataChecker before storing, so Name and Code can later return
    // text that differs from what the caller passed in.
    this.pointNameValue = DataChecker.CreateValidPointName(name);
    this.codeValue = DataChecker.CreateValidCode(code);
    // All fields are assigned before any database work. If a command throws, the object keeps the
    // new values while id keeps whatever value it had before.
    this.eastValue = east;
    this.northValue = north;
    this.elevationValue = elevation;
    this.chainageValue = chainage;
    this.globalChainageValue = globalChainage;
    this.refEastValue = refEast;
    this.refNorthValue = refNorth;
    this.refElevationValue = refElevation;
    this.measCantValue = measCant;
    this.measGaugeValue = measGauge;
    this.refCantValue = refCant;
    this.refGaugeValue = refGauge;
    this.deltaCantValue = deltaCant;
    this.deltaHeightValue = deltaHeight;
    this.deltaLateralValue = deltaLateral;
    this.refDirValue = refDir;
    this.measDirValue = measDir;
    this.peakDirValue = peakDir;
    this.refHeightValue = refHeight;
    this.measHeightValue = measHeight;
    this.peakHeightValue = peakHeight;
    this.twistValue = twist;
    this.pointTypeValue = pointType;
    this.heightRefSideValue = heightRefSide;
    this.horRefSideValue = horRefSide;
    // Open(true) hands back a command, which the using block disposes. DbManager.Close is called
    // separately after the block, once both commands have run.
    using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
    {
      // After mksId, the values follow the same field order FromReader reads at ordinals 4 to 28.
      // Doubles are formatted with the context NumberFormat rather than the thread culture. For
      // example, 12.5 keeps the separator that format defines even when the current culture would
      // write 12,5. Enums are written as integers, and name and code are bound below instead.
      dbCommand.CommandText = StringTable.pao(14386) + this.tableName + StringTable.pao(14405) + GetColumnNames() + StringTable.pao(14403) + this.mksId.ToString() + StringTable.pao(14419) + this.chainageValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.globalChainageValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.eastValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.northValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.elevationValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.refEastValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.refNorthValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.refElevationValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.measCantValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.measGaugeValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.refCantValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.refGaugeValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.deltaLateralValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.deltaHeightValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.deltaCantValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.refDirValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.measDirValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.peakDirValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.refHeightValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.measHeightValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.peakHeightValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + this.twistValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14435) + Convert.ToInt32( (object) this.pointTypeValue).ToString() + StringTable.pao(14435) + Convert.ToInt32( (object) this.heightRefSideValue).ToString() + StringTable.pao(14435) + Convert.ToInt32( (object) this.horRefSideValue).ToString() + StringTable.pao(14433);
      // Both parameter names come from the string table and must match placeholders inside the
      // insert text above, or the name and code will not be bound.
      dbCommand.Parameters.Add( (DbParameter) new SQLiteParameter( StringTable.pao(14460), (object) this.pointNameValue));
      dbCommand.Parameters.Add( (DbParameter) new SQLiteParameter( StringTable.pao(14453), (object) this.codeValue));
      // The insert must finish before the scalar query below, because that query reuses this same
      // command object with new text.
      dbCommand.ExecuteNonQuery();
      // Changing CommandText does not clear the Parameters collection, so the two parameters added
      // for the insert stay attached while the scalar query runs.
      dbCommand.CommandText = StringTable.pao(14478) + this.tableName + StringTable.pao(14488);
      // Convert.ToInt32 turns whatever numeric type the provider returns into the id, and a null
      // scalar becomes 0. If the query returns 42, every later setter command ends with 42.
      this.id = Convert.ToInt32( dbCommand.ExecuteScalar());
    }
    this.databaseContext.DbManager.Close();
  }

  /// <summary>
  /// Chainage maps to reader ordinal 4. Like every numeric setter below, it returns early when
  /// Values.IsEqual judges the new value equal to the stored one, so no command runs and no undo
  /// entry is pushed.
  /// </summary>
  public override double Chainage
  {
    get
    {
      return this.chainageValue;
    }
    set
    {
      if (Values.IsEqual( value, this.chainageValue))
        return;
      // The undo text is built before the field changes, so it captures the old value. Its
      // fragments match the command below and differ only in the number. Changing chainage from
      // 100 to 120 pushes text carrying 100, then runs text carrying 120.
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(14485) + this.tableName + StringTable.pao(14509) + this.chainageValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14499) + this.id.ToString());
      // The field is assigned before the command is built because the command text reads the
      // field, not value.
      this.chainageValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(14485) + this.tableName + StringTable.pao(14509) + this.chainageValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14499) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      // The manager is opened and closed once per write, so setting several properties in a row
      // runs one separate command for each.
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 5. It uses the same equality guard, undo capture with the old value, and write order
  /// as Chainage.
  /// </summary>
  public override double GlobalChainage
  {
    get
    {
      return this.globalChainageValue;
    }
    set
    {
      if (Values.IsEqual( value, this.globalChainageValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(14518) + this.tableName + StringTable.pao(14542) + this.globalChainageValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14532) + this.id.ToString());
      this.globalChainageValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(14518) + this.tableName + StringTable.pao(14542) + this.globalChainageValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14532) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 9. The undo text carries the old refEastValue, formatted with the same NumberFormat as
  /// the write.
  /// </summary>
  public override double RefEast
  {
    get
    {
      return this.refEastValue;
    }
    set
    {
      if (Values.IsEqual( value, this.refEastValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(14551) + this.tableName + StringTable.pao(14575) + this.refEastValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14565) + this.id.ToString());
      this.refEastValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(14551) + this.tableName + StringTable.pao(14575) + this.refEastValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14565) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 10. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double RefNorth
  {
    get
    {
      return this.refNorthValue;
    }
    set
    {
      if (Values.IsEqual( value, this.refNorthValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(14584) + this.tableName + StringTable.pao(14576) + this.refNorthValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15110) + this.id.ToString());
      this.refNorthValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(14584) + this.tableName + StringTable.pao(14576) + this.refNorthValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15110) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 11. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double RefElevation
  {
    get
    {
      return this.refElevationValue;
    }
    set
    {
      if (Values.IsEqual( value, this.refElevationValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15129) + this.tableName + StringTable.pao(15121) + this.refElevationValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15143) + this.id.ToString());
      this.refElevationValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15129) + this.tableName + StringTable.pao(15121) + this.refElevationValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15143) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 16. It is the first of the three delta columns, which are read and inserted in the
  /// order lateral, height, cant.
  /// </summary>
  public override double DeltaLateral
  {
    get
    {
      return this.deltaLateralValue;
    }
    set
    {
      if (Values.IsEqual( value, this.deltaLateralValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15162) + this.tableName + StringTable.pao(15154) + this.deltaLateralValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15176) + this.id.ToString());
      this.deltaLateralValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15162) + this.tableName + StringTable.pao(15154) + this.deltaLateralValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15176) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 17. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double DeltaHeight
  {
    get
    {
      return this.deltaHeightValue;
    }
    set
    {
      if (Values.IsEqual( value, this.deltaHeightValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15195) + this.tableName + StringTable.pao(15187) + this.deltaHeightValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15209) + this.id.ToString());
      this.deltaHeightValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15195) + this.tableName + StringTable.pao(15187) + this.deltaHeightValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15209) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 18. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double DeltaCant
  {
    get
    {
      return this.deltaCantValue;
    }
    set
    {
      if (Values.IsEqual( value, this.deltaCantValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15228) + this.tableName + StringTable.pao(15220) + this.deltaCantValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15242) + this.id.ToString());
      this.deltaCantValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15228) + this.tableName + StringTable.pao(15220) + this.deltaCantValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15242) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 15. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double RefGauge
  {
    get
    {
      return this.refGaugeValue;
    }
    set
    {
      if (Values.IsEqual( value, this.refGaugeValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15261) + this.tableName + StringTable.pao(15253) + this.refGaugeValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15275) + this.id.ToString());
      this.refGaugeValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15261) + this.tableName + StringTable.pao(15253) + this.refGaugeValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15275) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 13. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double MeasGauge
  {
    get
    {
      return this.measGaugeValue;
    }
    set
    {
      if (Values.IsEqual( value, this.measGaugeValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15294) + this.tableName + StringTable.pao(15286) + this.measGaugeValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15308) + this.id.ToString());
      this.measGaugeValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15294) + this.tableName + StringTable.pao(15286) + this.measGaugeValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15308) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 14. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double RefCant
  {
    get
    {
      return this.refCantValue;
    }
    set
    {
      if (Values.IsEqual( value, this.refCantValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15327) + this.tableName + StringTable.pao(15319) + this.refCantValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15341) + this.id.ToString());
      this.refCantValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15327) + this.tableName + StringTable.pao(15319) + this.refCantValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15341) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 12. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double MeasCant
  {
    get
    {
      return this.measCantValue;
    }
    set
    {
      if (Values.IsEqual( value, this.measCantValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15328) + this.tableName + StringTable.pao(15352) + this.measCantValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14862) + this.id.ToString());
      this.measCantValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15328) + this.tableName + StringTable.pao(15352) + this.measCantValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14862) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 20. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double MeasDir
  {
    get
    {
      return this.measDirValue;
    }
    set
    {
      if (Values.IsEqual( value, this.measDirValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(14849) + this.tableName + StringTable.pao(14873) + this.measDirValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14895) + this.id.ToString());
      this.measDirValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(14849) + this.tableName + StringTable.pao(14873) + this.measDirValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14895) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 21. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double PeakDir
  {
    get
    {
      return this.peakDirValue;
    }
    set
    {
      if (Values.IsEqual( value, this.peakDirValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(14882) + this.tableName + StringTable.pao(14906) + this.peakDirValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14896) + this.id.ToString());
      this.peakDirValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(14882) + this.tableName + StringTable.pao(14906) + this.peakDirValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14896) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 19, the first of the three direction columns, which are read and inserted in the order
  /// ref, meas, peak.
  /// </summary>
  public override double RefDir
  {
    get
    {
      return this.refDirValue;
    }
    set
    {
      if (Values.IsEqual( value, this.refDirValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(14915) + this.tableName + StringTable.pao(14939) + this.refDirValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14929) + this.id.ToString());
      this.refDirValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(14915) + this.tableName + StringTable.pao(14939) + this.refDirValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14929) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 23. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double MeasHeight
  {
    get
    {
      return this.measHeightValue;
    }
    set
    {
      if (Values.IsEqual( value, this.measHeightValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(14948) + this.tableName + StringTable.pao(14972) + this.measHeightValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14962) + this.id.ToString());
      this.measHeightValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(14948) + this.tableName + StringTable.pao(14972) + this.measHeightValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14962) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 24. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double PeakHeight
  {
    get
    {
      return this.peakHeightValue;
    }
    set
    {
      if (Values.IsEqual( value, this.peakHeightValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(14981) + this.tableName + StringTable.pao(15005) + this.peakHeightValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14995) + this.id.ToString());
      this.peakHeightValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(14981) + this.tableName + StringTable.pao(15005) + this.peakHeightValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(14995) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 22, the first of the three height columns, which are read and inserted in the order
  /// ref, meas, peak.
  /// </summary>
  public override double RefHeight
  {
    get
    {
      return this.refHeightValue;
    }
    set
    {
      if (Values.IsEqual( value, this.refHeightValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15014) + this.tableName + StringTable.pao(15038) + this.refHeightValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15028) + this.id.ToString());
      this.refHeightValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15014) + this.tableName + StringTable.pao(15038) + this.refHeightValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15028) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 25, the last double column. It follows the Chainage pattern: guard, undo with the old
  /// value, assign, then write.
  /// </summary>
  public override double Twist
  {
    get
    {
      return this.twistValue;
    }
    set
    {
      if (Values.IsEqual( value, this.twistValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15047) + this.tableName + StringTable.pao(15071) + this.twistValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15061) + this.id.ToString());
      this.twistValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15047) + this.tableName + StringTable.pao(15071) + this.twistValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15061) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 26. Enum setters compare with == instead of Values.IsEqual. Both the undo entry and
  /// the write carry the member's integer value.
  /// </summary>
  public override VorsysPointType PointType
  {
    get
    {
      return this.pointTypeValue;
    }
    set
    {
      // Equal values return before any undo entry or write. Changing from the member with value 1
      // to the member with value 2 pushes text carrying 1, then writes text carrying 2.
      VorsysPointType vorsysPointType = value;
      VorsysPointType pointType = this.pointTypeValue;
      if (vorsysPointType == pointType)
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15080) + this.tableName + StringTable.pao(15072) + Convert.ToInt32( (object) this.pointTypeValue).ToString() + StringTable.pao(15094) + this.id.ToString());
      this.pointTypeValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15080) + this.tableName + StringTable.pao(15072) + Convert.ToInt32( (object) this.pointTypeValue).ToString() + StringTable.pao(15094) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 27. It uses the same integer-based guard, undo capture and write as PointType.
  /// </summary>
  public override Side HeightRefSide
  {
    get
    {
      return this.heightRefSideValue;
    }
    set
    {
      Side side = value;
      Side heightRefSide = this.heightRefSideValue;
      if (side == heightRefSide)
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15625) + this.tableName + StringTable.pao(15617) + Convert.ToInt32( (object) this.heightRefSideValue).ToString() + StringTable.pao(15639) + this.id.ToString());
      this.heightRefSideValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15625) + this.tableName + StringTable.pao(15617) + Convert.ToInt32( (object) this.heightRefSideValue).ToString() + StringTable.pao(15639) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 28, the last column FromReader reads. It uses the same integer-based guard, undo
  /// capture and write as PointType.
  /// </summary>
  public override Side HorRefSide
  {
    get
    {
      return this.horRefSideValue;
    }
    set
    {
      Side side = value;
      Side horRefSide = this.horRefSideValue;
      if (side == horRefSide)
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15658) + this.tableName + StringTable.pao(15650) + Convert.ToInt32( (object) this.horRefSideValue).ToString() + StringTable.pao(15671) + this.id.ToString());
      this.horRefSideValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15658) + this.tableName + StringTable.pao(15650) + Convert.ToInt32( (object) this.horRefSideValue).ToString() + StringTable.pao(15671) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 2. Because the name is never spliced into command text, the undo entry carries the old
  /// name as a separately bound SQLiteParameter. That entry is pushed before the field changes, so
  /// it still holds the old value.
  /// </summary>
  public override string Name
  {
    get
    {
      return this.pointNameValue;
    }
    set
    {
      // The string != operator is case-sensitive, so a name that differs only in letter case still
      // produces a write and an undo entry.
      if (!(value != this.pointNameValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15690) + this.tableName + StringTable.pao(15682) + this.id.ToString(), (object) new SQLiteParameter( StringTable.pao(15718), (object) this.pointNameValue));
      // The stored value is the DataChecker-cleaned form. That cleaned form is what gets bound
      // below and what later reads return.
      this.pointNameValue = DataChecker.CreateValidPointName( value);
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15690) + this.tableName + StringTable.pao(15682) + this.id.ToString();
        // This parameter name must match the placeholder in the command text, and it is the same
        // name the undo entry binds for the old value.
        dbCommand.Parameters.Add( (DbParameter) new SQLiteParameter( StringTable.pao(15718), (object) this.pointNameValue));
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 3. It follows the same scheme as Name: raw-value guard, an undo entry with the old
  /// code as a bound parameter, cleaning through CreateValidCode, then a parameterised write.
  /// </summary>
  public override string Code
  {
    get
    {
      return this.codeValue;
    }
    set
    {
      if (!(value != this.codeValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15743) + this.tableName + StringTable.pao(15735) + this.id.ToString(), (object) new SQLiteParameter( StringTable.pao(15771), (object) this.codeValue));
      this.codeValue = DataChecker.CreateValidCode( value);
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15743) + this.tableName + StringTable.pao(15735) + this.id.ToString();
        dbCommand.Parameters.Add( (DbParameter) new SQLiteParameter( StringTable.pao(15771), (object) this.codeValue));
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 6. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double East
  {
    get
    {
      return this.eastValue;
    }
    set
    {
      if (Values.IsEqual( value, this.eastValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15764) + this.tableName + StringTable.pao(15788) + this.eastValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15778) + this.id.ToString());
      this.eastValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15764) + this.tableName + StringTable.pao(15788) + this.eastValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15778) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 7. It follows the Chainage pattern: guard, undo with the old value, assign, then
  /// write.
  /// </summary>
  public override double North
  {
    get
    {
      return this.northValue;
    }
    set
    {
      if (Values.IsEqual( value, this.northValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15797) + this.tableName + StringTable.pao(15821) + this.northValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15811) + this.id.ToString());
      this.northValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15797) + this.tableName + StringTable.pao(15821) + this.northValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15811) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Ordinal 8, the last of the measured position columns. It follows the Chainage pattern.
  /// </summary>
  public override double Elevation
  {
    get
    {
      return this.elevationValue;
    }
    set
    {
      if (Values.IsEqual( value, this.elevationValue))
        return;
      if (this.undoEnabled)
        this.undoStack.PushBack(StringTable.pao(15830) + this.tableName + StringTable.pao(15854) + this.elevationValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15844) + this.id.ToString());
      this.elevationValue = value;
      using (DbCommand dbCommand = this.databaseContext.DbManager.Open(true))
      {
        dbCommand.CommandText = StringTable.pao(15830) + this.tableName + StringTable.pao(15854) + this.elevationValue.ToString( (IFormatProvider) this.databaseContext.NumberFormat) + StringTable.pao(15844) + this.id.ToString();
        dbCommand.ExecuteNonQuery();
      }
      this.databaseContext.DbManager.Close();
    }
  }

  /// <summary>
  /// Inserts a new row from explicit values. Insert always adds a row and replaces id rather than
  /// updating an existing one, so calling Init twice stores two rows and the record keeps the id
  /// from the second.
  /// </summary>
  public override void Init( Mks mks, string name, string code, double chainage, double globalChainage, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double measCant, double measGauge, double refCant, double refGauge, double deltaLateral, double deltaHeight, double deltaCant, double refDir, double measDir, double peakDir, double refHeight, double measHeight, double peakHeight, double twist, VorsysPointType pointType, Side heightRefSide, Side horRefSide )
  {
    this.Insert(mks, name, code, chainage, globalChainage, east, north, elevation, refEast, refNorth, refElevation, measCant, measGauge, refCant, refGauge, deltaLateral, deltaHeight, deltaCant, refDir, measDir, peakDir, refHeight, measHeight, peakHeight, twist, pointType, heightRefSide, horRefSide);
  }

  /// <summary>
  /// Copies every value from another MksRecord into a new row of this table. The source's name and
  /// code pass through DataChecker again, mks supplies the owner id, and the source record's own id
  /// is not carried over. record must not be null, because every property is read from it.
  /// </summary>
  public override void Init( Mks mks, MksRecord record )
  {
    this.Insert(mks, record.Name, record.Code, record.Chainage, record.GlobalChainage, record.East, record.North, record.Elevation, record.RefEast, record.RefNorth, record.RefElevation, record.MeasCant, record.MeasGauge, record.RefCant, record.RefGauge, record.DeltaLateral, record.DeltaHeight, record.DeltaCant, record.RefDir, record.MeasDir, record.PeakDir, record.RefHeight, record.MeasHeight, record.PeakHeight, record.Twist, record.PointType, record.HeightRefSide, record.HorRefSide);
  }

  /// <summary>
  /// Returns null for a null reader. Otherwise the reader must already be positioned on a row,
  /// because this method reads it without advancing it. The columns follow ordinals 0 to 28: id,
  /// owner id, name, code, 22 doubles, then the point type and two sides as integers.
  /// </summary>
  public static TrackPointRecord FromReader( DbDataReader runDeviationInfoReader, DatabaseContext spiegel, bool undo )
  {
    // Enum.ToObject accepts any integer, so a stored value with no matching member still yields a
    // value of that enum type instead of failing. For example, 5 in column 27 becomes (Side)5.
    return runDeviationInfoReader == null ? (TrackPointRecord) null : new TrackPointRecord(runDeviationInfoReader.GetInt32( 0), runDeviationInfoReader.GetInt32( 1), runDeviationInfoReader.GetString( 2), runDeviationInfoReader.GetString( 3), runDeviationInfoReader.GetDouble( 4), runDeviationInfoReader.GetDouble( 5), runDeviationInfoReader.GetDouble( 6), runDeviationInfoReader.GetDouble( 7), runDeviationInfoReader.GetDouble( 8), runDeviationInfoReader.GetDouble( 9), runDeviationInfoReader.GetDouble( 10), runDeviationInfoReader.GetDouble( 11), runDeviationInfoReader.GetDouble( 12), runDeviationInfoReader.GetDouble( 13), runDeviationInfoReader.GetDouble( 14), runDeviationInfoReader.GetDouble( 15), runDeviationInfoReader.GetDouble( 16), runDeviationInfoReader.GetDouble( 17), runDeviationInfoReader.GetDouble( 18), runDeviationInfoReader.GetDouble( 19), runDeviationInfoReader.GetDouble( 20), runDeviationInfoReader.GetDouble( 21), runDeviationInfoReader.GetDouble( 22), runDeviationInfoReader.GetDouble( 23), runDeviationInfoReader.GetDouble( 24), runDeviationInfoReader.GetDouble( 25), (VorsysPointType) Enum.ToObject( typeof (VorsysPointType), runDeviationInfoReader.GetInt32( 26)), (Side) Enum.ToObject( typeof (Side), runDeviationInfoReader.GetInt32( 27)), (Side) Enum.ToObject( typeof (Side), runDeviationInfoReader.GetInt32( 28)), undo, spiegel);
  }

  /// <summary>
  /// Read-only for callers, and it satisfies IIdentifiable. Only the full constructor (used by
  /// FromReader), InitDefaults and Insert assign the field.
  /// </summary>
  public int Id
  {
    get
    {
      return this.id;
    }
  }
}
