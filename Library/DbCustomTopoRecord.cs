using AlneLor.Data.Basic;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado.Tables;

/// <summary>
/// Topo (reduction) record in a tachymeter point in an analysis.
/// </summary>
internal class DbCustomTopoRecord : TopoRecordEntity
{
  #region Fields

  /// <summary>
  /// Access to the specific table.
  /// </summary>
  private readonly TableAnalysisTopoRecord m_tabAnalysisTopoRecord =
    new TableAnalysisTopoRecord();

  #endregion // Fields

  #region Properties

  /// <summary>
  /// Access to the specific table.
  /// </summary>
  public override TableCustomTopoRecord Table
  {
    // Always returns the analysis topo record table, so every read and write of this record goes
    // to that table.
    get { return m_tabAnalysisTopoRecord; }
  }

  /// <summary>
  /// The parent tachymeter point.
  /// </summary>
  public AnalysisTopoPoint TopoPoint
  {
    // Returns the cached parent point without querying the database.
    get { return analysisPoint; }
    set { UpdateTopoPoint(value); }
  }

  /// <summary>
  /// Updates the parent tachymeter point.
  /// </summary>
  /// <param name="newVal">
  /// New value for the parent tachymeter point.
  /// </param>
  public void UpdateTopoPoint(AnalysisTopoPoint newVal)
  {
    // Both the old and new parent must be DbAnalysisTopoPoint instances (or null), otherwise the
    // casts throw. The table writes the new parent's link into the TopoPointAnalysis column of
    // this record's row.
    analysisPoint = Table.UpdateReferenceIfChanged(
      (DbAnalysisTopoPoint) analysisPoint, (DbAnalysisTopoPoint) newVal, Id,
      TableCustomTopoRecord.EColumns.TopoPointAnalysis, Database);
  }

  #endregion // Properties
 
  #region ctors

  /// <summary>
  /// Standard constructor.
  /// </summary>
  /// <param name="dbManager">
  /// Database information manager.
  /// </param>
  public DbCustomTopoRecord(DatabaseContext dbManager)
    : base(dbManager)
  {
    // Nothing special here.
  }

  #endregion // ctors

  #region Initialization

  /// <summary>
  /// Creates a new database entry from "raw" data.
  /// </summary>
  /// <param name="drParent">
  /// Parent object.
  /// </param>
  /// <param name="dCh">
  /// Chainage of the point.
  /// </param>
  /// <param name="ptPos">
  /// Position of the point.
  /// </param>
  /// <param name="dLateralHoriz">
  /// Lateral position of a positioned point.
  /// </param>
  /// <param name="dHeightHoriz">
  /// Height position of a positioned point.
  /// </param>
  /// <param name="dLateralCanted">
  /// Lateral position of a positioned point.
  /// </param>
  /// <param name="dHeightCanted">
  /// Height position of a positioned point.
  /// </param>
  /// <param name="dSignedCant">
  /// Signed cant around the reference rail.
  /// </param>
  public void Init(
    AnalysisTopoPoint drParent, double dCh, VelreRo ptPos,
    double dLateralHoriz, double dHeightHoriz,
    double dLateralCanted, double dHeightCanted,
    double dSignedCant)
  {
    // The first argument is null for records built from raw data.
    SetFromVelreRo(null, drParent, dCh, ptPos, dLateralHoriz,
      dHeightHoriz, dLateralCanted, dHeightCanted, dSignedCant);
  }

  /// <summary>
  /// Creates a new database entry from an actual survey point.
  /// </summary>
  /// <param name="ptSource">
  /// Actual survey point.
  /// </param>
  /// <param name="drParent">
  /// Parent object.
  /// </param>
  public void Init(SurveyTopoRecord ptSource, AnalysisTopoPoint drParent)
  {
    // The source coordinates are repacked into a BasicPoint in east, north, elevation order;
    // swapping them would store transposed positions.
    var ptPos = new BasicPoint(
      ptSource.East, ptSource.North, ptSource.Elevation);
    // The chainage and the four reduction values are copied from the source unchanged, together
    // with the signed cant.
    SetFromVelreRo(null, drParent, ptSource.Chainage, ptPos,
      ptSource.LateralHoriz, ptSource.HeightHoriz,
      ptSource.LateralCanted, ptSource.HeightCanted, ptSource.SignedCant);
  }

  #endregion // Initialization

  #region Verify

  /// <summary>
  /// Returns whether this instance has the same record data and the same
  /// parent tachymeter point as a second one.
  /// </summary>
  /// <param name="other">
  /// Other topo record.
  /// </param>
  /// <returns>
  /// Flag, if both instances have the same data and parent point.
  /// </returns>
  public bool HasEqualPoint(AnalysisTopoRecord other)
  {
    // The record data is checked before the parent so a data mismatch returns early.
    if (!MatchesData(other))
      return false;

    // Throws a NullReferenceException if this record has no parent point; the parent comparison
    // then uses the point's type-and-ID Equals.
    return TopoPoint.Equals(other.TopoPoint);
  }

  #endregion // Verify
} // DbCustomTopoRecord
