using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;

/// <summary>
/// Database entry for a point of an analysis/report <c>sg_auxpoint</c>
/// table).
/// </summary>
internal class DbAnalysisTopoPoint : DbAnalysisAuxPoint, AnalysisTopoPoint
{
  #region Properties

  /// <summary>
  /// Access to the specific table.
  /// </summary>
  public override TableAuxPoint Table
  {
    // This override routes all base-class reads and writes to the analysis topo point table
    // instead of the plain aux point table.
    get { return m_tabAnalysisTopoPoint; }
  }

  #endregion // Properties

  #region Fields

  /// <summary>
  /// Access to the specific table.
  /// </summary>
  private readonly TableAnalysisTopoPoint m_tabAnalysisTopoPoint =
    new TableAnalysisTopoPoint();

  #endregion // Fields

  #region ctors

  /// <summary>
  /// Standard constructor.
  /// </summary>
  /// <param name="dbManager">
  /// Database manager for handling.
  /// </param>
  public DbAnalysisTopoPoint(DatabaseContext dbManager)
    : base(dbManager)
  {
    // Nothing special here.
  }

  #endregion // ctors

  #region Initialization

  /// <summary>
  /// Creates a new database entry with a given ID.
  /// </summary>
  /// <param name="manager">
  /// Database manager for handling.
  /// </param>
  /// <param name="intId">
  /// ID of the point.
  /// </param>
  /// <returns>
  /// The method returns the new instance.
  /// </returns>
  internal static DbAnalysisTopoPoint LoadById(
    DatabaseContext manager, int intId)
  {
    // The object is constructed first and then filled from the row with this ID.
    var rpt = new DbAnalysisTopoPoint(manager);
    rpt.InitFromDb(intId);
    return rpt;
  }

  /// <summary>
  /// Initializes an instance from a data reader.
  /// </summary>
  /// <param name="generator">
  /// Database manager.
  /// </param>
  /// <param name="reader">
  /// Data reader.
  /// </param>
  /// <returns>
  /// The new instance.
  /// </returns>
  internal static DbAnalysisTopoPoint LoadFromReader(
    DatabaseContext generator, DbDataReader reader)
  {
    var result = new DbAnalysisTopoPoint(generator);
    // Reads the current row of the reader; advancing the reader is the caller's job.
    result.LoadFromReader(reader);
    return result;
  }

  /// <summary>
  /// Lists all database instances belonging to the report setup
  /// <paramref name="parent"/>.
  /// </summary>
  /// <param name="manager">
  /// Database manager for handling.
  /// </param>
  /// <param name="parent">
  /// Parent report setup.
  /// </param>
  /// <returns>
  /// The method returns the found instances.
  /// </returns>
  internal static List<AnalysisTopoPoint> LoadAll(
    DatabaseContext manager, DbReportSetup parent)
  {
    // A fresh table instance only supplies the table and column layout for the query.
    var tab = new TableAnalysisTopoPoint();

    // Selects the rows whose ReportSetup column refers to the parent, building each one through
    // LoadFromReader.
    var list = SelectEntries(manager, parent, tab,
      TableAuxPoint.EColumns.ReportSetup,
      LoadFromReader);

    // Converts the list to the interface type.
    return DbMisc.Transform(list, elem => (AnalysisTopoPoint) elem);
  }

  #endregion // Initialization

  #region Verify

  /// <summary>
  /// Returns whether this instance has the same persisted data as a second 
  /// one.
  /// </summary>
  /// <param name="other">
  /// Other database entry for analysis points.
  /// </param>
  /// <returns>
  /// Flag, if both instances have the same persisted data.
  /// </returns>
  /// <remarks>
  /// Only the values compared in
  /// <see cref="DbBasicAuxPoint.HasEqualValues"/> are compared.
  /// The member <see cref="Table"/> is left out.
  /// </remarks>
  public bool HasEqualValues(AnalysisTopoPoint other)
  {
    // The cast throws if the other object is not a DbBasicAuxPoint. The setup comparison in
    // DbAnalysisAuxPoint is not reached through this call.
    return base.HasEqualValues((DbBasicAuxPoint) other);
  }

  /// <summary>
  /// CType-safe equality test.
  /// Attention: This method does NOT compare the result value only!
  /// </summary>
  /// <param name="other">
  /// Object to compare with.
  /// </param>
  /// <returns>
  /// Flag, if both objects have the same type and database ID.
  /// </returns>
  public override bool Equals(object other)
  {
    // Be careful, this object type may inherit from a non-analysis type.
    if (other == null || GetType().Equals(other.GetType()) == false)
      return false;

    // Other types may hold additional data not physically stored (thus not 
    // in the DB), so exactly test the physical database ID.
    return Id == ((DbAnalysisTopoPoint) other).Id;
  }

  #endregion // Verify

  #region Copy of DB tables

  /// <summary>
  /// Creates the analysis tachymeter topo point table.
  /// </summary>
  /// <param name="command">
  /// Database command.
  /// </param>
  public static void CreateSchema(DbCommand command)
  {
    // Only the analysis topo point table is created; the topo record table refers to these points
    // and is created by a separate call.
    new TableAnalysisTopoPoint().CreateTable(command);
  }

  #endregion // Copy of DB tables
} // DbAnalysisTopoPoint
