using System.Data.Common;
using AlneLor.Data.Basic;
using AlneLor.Data.TrackSurvey.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado
{
  /// <summary>
  /// Database entry for a point of an analysis/report (<c>sg_mainpoint</c> table).
  /// </summary>
  public class DbAnalysisMainPoint : DbBasicMainPoint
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
      // The casts require DbReportSetup instances (or null). The new value is written to the
      // ReportSetup column of this point's row.
      m_oReportSetup = Table.UpdateReferenceIfChanged(
        (DbReportSetup) m_oReportSetup, (DbReportSetup) setup, Id,
        TableMainPoint.EColumns.ReportSetup, DbManager);
    }

    #endregion // Properties

    #region ctors

    /// <summary>
    /// Standard constructor.
    /// </summary>
    /// <param name="dbManager">
    /// Database manager for handling.
    /// </param>
    internal DbAnalysisMainPoint(DatabaseContext dbManager) : base(dbManager)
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
    /// <param name="measurementsActual">
    /// Container for actual measurements of the point.
    /// </param>
    /// <param name="measurementsExpected">
    /// Container for the expected (= according to plan) of the point.
    /// </param>
    public void Init(
      VelreRo point, string strCode, string strTime,
      ReportSetup oReportSetup, SurveyMeasurementSet measurementsActual,
      SurveyMeasurementSet measurementsExpected)
    {
      // The nulls fill the base initializer's optional slots. The actual and expected measurement
      // sets are passed through unchanged.
      Init(point, strCode, strTime, null, null, oReportSetup, null,
        measurementsActual, measurementsExpected);
    }

    /// <summary>
    /// Creates a new database entry from an actual survey point.
    /// </summary>
    /// <param name="ptSource">
    /// Actual survey point.
    /// </param>
    /// <param name="oReportSetup">
    /// Account for measurement values.
    /// </param>
    public void Init(SurveyStakeoutPoint ptSource, ReportSetup oReportSetup)
    {
      // The trailing 0 is passed unchanged to CreateNewDbEntry together with the setup.
      CreateNewDbEntry(ptSource, oReportSetup, 0);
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
    /// Besides the values compared in
    /// <see cref="DbBasicMainPoint.HasEqualValues"/> the report setup is
    /// compared by reference.
    /// The member <see cref="Table"/> is left out.
    /// </remarks>
    public bool HasEqualValues(DbAnalysisMainPoint other)
    {
      // Base values are checked first so a mismatch returns before the setup is compared.
      if (!base.HasEqualValues(other))
        return false;

      // Check the specific values.
      return SetupReport == other.SetupReport;
    }
    #endregion // Verify
  } // DbAnalysisMainPoint
} // AlneLor.Data.TrackSurvey.Ado
