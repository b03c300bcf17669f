using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data.Basic;
using AlneLor.Data.TrackSurvey.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado
{
  /// <summary>
  /// Database entry for a stakeout point of an analysis/report (<c>sg_mainpoint</c> 
  /// table).
  /// </summary>
  /// <remarks>
  /// Stakeout is a term for collecting survey information after
  /// a topographic survey in order to propose design elements to 
  /// the site.
  /// </remarks>
  public class DbAnalysisStakeoutPoint : DbAnalysisMainPoint,
                                         AnalysisStakeoutPoint
  {
    /// <summary>
    /// Access to the specific table.
    /// </summary>
    public override TableMainPoint Table
    {
      // This override routes all base-class reads and writes to the analysis stakeout table
      // instead of the plain main point table.
      get { return m_tabAnalysisStakeoutPoint; }
    }

    #region Fields

    /// <summary>
    /// Access to the specific table.
    /// </summary>
    private readonly TableAnalysisStakeoutPoint
      m_tabAnalysisStakeoutPoint = new TableAnalysisStakeoutPoint();

    #endregion // Fields

    #region ctors

    /// <summary>
    /// Standard constructor.
    /// </summary>
    /// <param name="dbManager">
    /// Database manager for handling.
    /// </param>
    internal DbAnalysisStakeoutPoint(DatabaseContext dbManager)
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
    internal static DbAnalysisStakeoutPoint LoadById(
      DatabaseContext manager, int intId)
    {
      // The object is constructed first and then filled from the row with this ID.
      var rpt = new DbAnalysisStakeoutPoint(manager);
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
    internal static DbAnalysisStakeoutPoint LoadFromReader(
      DatabaseContext generator, DbDataReader reader)
    {
      var result = new DbAnalysisStakeoutPoint(generator);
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
    internal static List<AnalysisStakeoutPoint> LoadAll(
      DatabaseContext manager, DbReportSetup parent)
    {
      // A fresh table instance only supplies the table and column layout for the query.
      var tab = new TableAnalysisStakeoutPoint();

      // Selects the rows whose ReportSetup column refers to the parent, building each one through
      // LoadFromReader.
      var list = SelectList(manager, parent, tab,
        TableMainPoint.EColumns.ReportSetup,
        LoadFromReader);

      // Converts the list to the interface type so callers never see the concrete DB class.
      return DbMisc.Transform(list, elem => (AnalysisStakeoutPoint) elem);
    }

    #endregion // Initialization

    #region Verify

    /// <summary>
    /// Returns whether this instance has the same persisted data as a second 
    /// one.
    /// </summary>
    /// <param name="other">
    /// Other stakeout point.
    /// </param>
    /// <returns>
    /// Flag, if both instances have the same persisted data.
    /// </returns>
    /// <remarks>
    /// Only the values compared in
    /// <see cref="DbBasicMainPoint.HasEqualValues"/> are compared.
    /// The member <see cref="Table"/> is left out.
    /// </remarks>
    public bool HasEqualValues(AnalysisStakeoutPoint other)
    {
      // The cast throws if the other object is not derived from DbBasicMainPoint. This override
      // adds no checks beyond the base comparison.
      if (!base.HasEqualValues((DbBasicMainPoint) other))
        return false;

      return true;
    }

    #endregion // Verify

    #region Access to calculated fields (independent from DB)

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
      return Id == ((DbAnalysisStakeoutPoint)other).Id;
    }

    /// <summary>
    /// Invalidation of calculated delta values to have them recalculated on 
    /// request, if possible.
    /// </summary>
    public void InvalidateDeltas()
    {
      // NaN marks a delta as not calculated, so it can be recomputed on the next request. All
      // eight deltas, actual and expected, horizontal and inclined, are cleared together.
      DeltaLateralActual = Double.NaN;
      DeltaHeightActual = Double.NaN;

      DeltaLateralInclinedActual = Double.NaN;
      DeltaHeightInclinedActual = Double.NaN;

      DeltaLateralExpected = Double.NaN;
      DeltaHeightExpected = Double.NaN;

      DeltaLateralInclinedExpected = Double.NaN;
      DeltaHeightInclinedExpected = Double.NaN;
    }

    #endregion // Access to calculated fields (independent from DB)

    #region Copy of DB tables

    /// <summary>
    /// Creates the analysis stakeout point table.
    /// </summary>
    /// <param name="command">
    /// Database command.
    /// </param>
    public static void CreateTable(DbCommand command)
    {
      // Only the analysis stakeout table is created; the tables it depends on must be created by
      // other calls.
      new TableAnalysisStakeoutPoint().CreateTable(command);
    }

    #endregion // Copy of DB tables
  } // DbAnalysisStakeoutPoint
} // AlneLor.Data.TrackSurvey.Ado
