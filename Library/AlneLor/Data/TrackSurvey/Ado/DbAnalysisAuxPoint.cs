using System.Data.Common;
using AlneLor.Data.Basic;
using AlneLor.Data.TrackSurvey.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado
{
  /// <summary>
  /// Database entry for a point of an analysis/report (<c>sg_auxpoint</c> table).
  /// </summary>
  public class DbAnalysisAuxPoint : DbBasicAuxPoint
  {
    #region Properties

    /// <summary>
    /// Report setup applied in the report.
    /// </summary>
    public ReportSetup SetupReport
    {
      // Returns the cached setup object; reading it does not query the database.
      get { return m_oReportSetup; }
      // Assigning goes through the table so the stored column and the cached value stay in step.
      set { _UpdateSetup(value); }
    }

    /// <summary>
    /// Updates the report setup identification.
    /// </summary>
    /// <param name="setup">
    /// New value for identification.
    /// </param>
    private void _UpdateSetup(ReportSetup setup)
    {
      // The casts require both the old and new setup to be DbReportSetup instances (or null); any
      // other ReportSetup implementation throws an InvalidCastException here.
      m_oReportSetup = Table.UpdateReferenceIfChanged(
        (DbReportSetup) m_oReportSetup, (DbReportSetup) setup, Id,
        TableAuxPoint.EColumns.ReportSetup, DbManager);
    }

    #endregion // Properties

    #region ctors

    /// <summary>
    /// Standard constructor.
    /// </summary>
    /// <param name="dbManager">
    /// Database manager for handling.
    /// </param>
    internal DbAnalysisAuxPoint(DatabaseContext dbManager) : base(dbManager)
    {
      // Nothing special here.
    }

    #endregion // ctors

    #region Initialization

    /// <summary>
    /// Creates a new database entry from "raw" data.
    /// </summary>
    /// <param name="point">
    /// Point to be initialized.
    /// </param>
    /// <param name="strCode">
    /// Code of the point.
    /// </param>
    /// <param name="strTime">
    /// Time tag of the point.
    /// </param>
    /// <param name="oReportSetup">
    /// Account for measurement values.
    /// </param>
    public void Init(
      VelreRo point, string strCode, string strTime,
      ReportSetup oReportSetup)
    {
      // The three nulls fill the base initializer's optional slots, so a point made this way
      // carries no values for them.
      Init(point, strCode, strTime, null, null, oReportSetup, null);
    }

    /// <summary>
    /// Creates a new database entry from an actual survey point.
    /// </summary>
    /// <param name="point">
    /// Actual survey point.
    /// </param>
    /// <param name="oReportSetup">
    /// Account for measurement values.
    /// </param>
    public void Init(
      ISurveyAuxPoint point, ReportSetup oReportSetup)
    {
      // The trailing 0 is passed unchanged to CreateNewDbEntry together with the setup.
      CreateNewDbEntry(point, oReportSetup, 0);
    }

    #endregion // Initialization

    #region Verify

    /// <summary>
    /// Returns whether this instance has the same persisted data as a second 
    /// one.
    /// </summary>
    /// <param name="other">
    /// Other database entry for report point.
    /// </param>
    /// <returns>
    /// Flag, if both instances have the same persisted data.
    /// </returns>
    /// <remarks>
    /// The member <see cref="Table"/> is left out.
    /// </remarks>
    public bool HasEqualValues(DbAnalysisAuxPoint other)
    {
      // Base values are checked first so a mismatch there returns before the setup is looked at.
      if (!base.HasEqualValues(other))
        return false;

      // The setup is compared through CompareOptionalValues, unlike the main point, which compares
      // its setup by reference.
      return DbMisc.CompareOptionalValues(SetupReport, other.SetupReport);
    }

    #endregion // Verify
  } // DbAnalysisAuxPoint
} // AlneLor.Data.TrackSurvey.Ado
