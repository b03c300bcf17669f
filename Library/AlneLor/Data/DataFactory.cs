/*
 * Manages one project file on disk and gives lazy access to its data sections, which subclasses
 * build through the abstract Create methods. Open copies the configuration, creates the target
 * folder and builds a WorkingCopyFiles object. When working copies are on, it also copies the
 * project file to a temporary file and watches that file for changes. Every section getter and
 * FileName then work on ActivePath, which is the temporary file when there is one. Save copies the
 * temporary file back over the target. Close saves if asked, deletes the temporary file and resets
 * all state. Clear drops the built sections so they are made again on next access.
 */
using System;
using System.Collections.Generic;

using System.IO;

using AlneLor.Data.Common;
using AlneLor.Data.Common.ProjectInfo;
using AlneLor.Data.Configuration;
using AlneLor.Data.Errors;
using AlneLor.Data.Cylenix;
using AlneLor.Data.CylenixIms;
using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixTamp;
using AlneLor.Data.Helper;
using AlneLor.Data.Monitoring;
using AlneLor.Data.Provider.Upgrades.Informations;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Specials;
using AlneLor.Data.StakeoutBook;
using AlneLor.Data.ThirdRail;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.Transformation;
using AlneLor.Data.Vorsys;

namespace AlneLor.Data {
  public abstract class DataFactory {
    protected GeoData                    m_GeoData;
    protected CylenixData                   m_CylenixData;
    protected VorsysData                 m_VorsysData;
    protected CylenixImsData                _CylenixImsData;
    protected CylenixRecData                m_CylenixRecData;
    protected CylenixTampData               m_CylenixTampData;
    protected QualityReportData          m_QualityReportData;
    protected ThirdRailData              m_ThirdRailData;
    protected SpecialData                _SpecialData;
    protected MonitoringData             _MonitoringData;
    protected TrafoData                  _TransformationData;
    protected StakeoutBookData           _stakeoutBookData;
    protected TrackSurveyData            m_TrackSurveyData;
    protected Settings                   m_SettingData;
    protected ProjectHistory             _ProjectHistory      = null;

    /// <summary>
    /// Starts non-null, so Platform and ProjectType can be read and set before any Open; InitData
    /// and Open replace it with a fresh object.
    /// </summary>
    protected OpenConfiguration          _OpenConfiguration   = new OpenConfiguration();
    protected string                     _ErrorMsg            = "";

    /// <summary>
    /// Holds the target, temporary and active paths; InitData assigns it, so it is non-null from
    /// construction on, with empty paths until Open.
    /// </summary>
    private   WorkingCopyFiles           m_DbVersions;
    private   FileChangeChecker          m_FileChangeChecker;
    /// <summary>
    /// Set by Open, but the public IsNewProject property reads m_DbVersions.IsNew instead of this
    /// field.
    /// </summary>
    protected bool                       m_IsNewProject;
    protected OpenErrors                 m_OpenErrors;
    /// <summary>
    /// Handed unchanged to the OpenErrorsDataFactory that Open returns.
    /// </summary>
    protected List<BreakingChangeUpgradeInfo>           _BreakingUpgradeInfoList;

    public    bool EnableUndo;

    /// <summary>
    /// Each Create method must assign its matching field. A getter calls it only while the field is
    /// null and ActivePath is non-empty, then returns the field. If the field is left null, the
    /// getter returns null and calls Create again on the next access.
    /// </summary>
    protected abstract void CreateGeoData();
    protected abstract void CreateCylenixData();
    protected abstract void CreateCylenixRecData();
    protected abstract void CreateVorsysData();
    protected abstract void CreateCylenixImsData();
    protected abstract void CreateCylenixTampData();
    protected abstract void CreateQualityReportData();
    protected abstract void CreateThirdRailData();
    protected abstract void CreateSpecialData();
    protected abstract void CreateMonitoringData();
    protected abstract void CreateTransformationData();
    protected abstract void CreateStakeoutBookData();
    protected abstract void CreateTrackSurveyData();
    protected abstract void CreateSettingData();
    protected abstract void CreateProjectHistory();
    /// <summary>
    /// Called by GroupUpdate: BeginGroupUpdate in its constructor, and in Dispose the bool overload
    /// when Undo is true, otherwise the parameterless one.
    /// </summary>
    internal abstract void BeginGroupUpdate();
    internal abstract void EndGroupUpdate();
    internal abstract void EndGroupUpdate(bool register);

    public    abstract bool   Upgrade();
    public    abstract void   Reduce();
    public    abstract string CheckIntegrityString();

    public    abstract int    VersionCheck { get; }
    public    abstract bool   IsOpen       { get; }

    /// <summary>
    /// After InitData all sections are null and ActivePath is empty, so every section getter
    /// returns null until Open succeeds.
    /// </summary>
    public DataFactory () {
      EnableUndo      = true;
      m_OpenErrors    = OpenErrors.NONE;
      InitData();
    }

    /// <summary>
    /// Also run by Close, which puts the factory back into its unopened state with a default
    /// configuration and empty paths.
    /// </summary>
    private void  InitData() {
      Clear();
      m_IsNewProject = false;
      m_FileChangeChecker = null;

      _OpenConfiguration = new OpenConfiguration();
      m_DbVersions = new WorkingCopyFiles();
    }

    ///////////////////////////////////////////////////////////////////////////
    public ProjectPlatform Platform {
      get {
        return _OpenConfiguration.Platform;
      }
      set {
        _OpenConfiguration.Platform = value;
      }
    }
    public ProjectType ProjectType {
      get {
        return _OpenConfiguration.ProjectType;
      }
    }
    public OpenConfiguration OpenConfiguration {
      get {
        // Returns a copy, so callers cannot change the active configuration through it.
        return new OpenConfiguration(_OpenConfiguration);
      }
    }

    ///////////////////////////////////////////////////////////////////////////
    public virtual OpenErrorsDataFactory Open (string fileName, OpenConfiguration configuration) {
      Exception oex   = null;

      _ErrorMsg = "";
      // Copying the configuration means later changes to the caller's object do not affect this
      // project.
      if (configuration == null)
        _OpenConfiguration = new OpenConfiguration();
      else
        _OpenConfiguration = new OpenConfiguration(configuration);

      m_OpenErrors = OpenErrors.NONE;
      if (String.IsNullOrEmpty(fileName)) {
        m_OpenErrors  = OpenErrors.FILENOTFOUND;
        // The message is built from the empty or null name, so it shows empty quotes.
        oex           = new Exception(String.Format("File \"{0}\" not found", fileName));
      }
      else {
        try {
          //create destination directory
          string  dir = Path.GetDirectoryName(fileName);
          // A bare file name gives an empty directory, and then no folder is created.
          if (!String.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            Directory.CreateDirectory(dir);
        }
        catch (Exception ex) {
          m_OpenErrors  = OpenErrors.FILENOTFOUND;
          oex           = ex;
        }
      }
      if (m_OpenErrors == OpenErrors.NONE) {
        // Worked out before ForceNew below, which can change it to true.
        m_IsNewProject = !File.Exists(fileName);

        // The file is deleted before WorkingCopyFiles is built, so that object also sees the
        // target as missing and sets IsNew to true.
        if (_OpenConfiguration.ForceNew && File.Exists(fileName)) {
          File.Delete(fileName);
          m_IsNewProject = true;
        }

        // With WorkingCopy on, TempCount is the number of leftover "~-N-Base.ext" style files. For
        // example, one leftover gives TempCount 1, TempPath "~-1-Base.ext" and HasRecovery true.
        m_DbVersions  = new WorkingCopyFiles(fileName, _OpenConfiguration.WorkingCopy);

        // Leftover working copies block opening unless ForceOpen is set. The existing temporary
        // files are then not overwritten below.
        if (m_DbVersions.HasRecovery && !_OpenConfiguration.ForceOpen)
          m_OpenErrors = OpenErrors.TMPFILE;
        try {
          // A new project has no target file to copy, so it gets no temporary file and no change
          // checker.
          if (_OpenConfiguration.WorkingCopy && !m_DbVersions.IsNew) {
            if (!m_DbVersions.HasRecovery || _OpenConfiguration.ForceOpen)
              File.Copy(m_DbVersions.TargetPath, m_DbVersions.TempPath, true);
            // FileName is ActivePath, which here is the temporary file, so the checker watches the
            // working copy and not the target.
            m_FileChangeChecker = new FileChangeChecker(FileName);
          }
        }
        catch (UnauthorizedAccessException ex) {
          m_OpenErrors  = OpenErrors.NOACCESS;
          oex           = ex;
          try {
            if (File.Exists(m_DbVersions.TempPath)) File.Delete(m_DbVersions.TempPath);
          }
          catch { }
        }
      }
      if (m_OpenErrors == OpenErrors.NONE) {
        // A missing file does not count as a write error, so new projects pass this check.
        if (!Helpers.CheckOpenForWrite(FileName) && File.Exists(FileName))
          m_OpenErrors = OpenErrors.NOWRITEACCESS;
      }

      return new OpenErrorsDataFactory(m_OpenErrors, _BreakingUpgradeInfoList, oex);
    }

    public virtual void Close(bool autosave) {
      // Saving has to come before the temporary file is deleted, or unsaved edits would be lost.
      if (autosave) Save();

      // TempPath is empty when no working copy was used, and then nothing is deleted.
      if ((m_DbVersions.TempPath.Length > 0) && File.Exists(m_DbVersions.TempPath))
        File.Delete(m_DbVersions.TempPath);
      InitData();
    }

    /// <summary>
    /// Returns false when recovery files block saving, when there is no target path, or when there
    /// is no temporary file, as happens when the project was opened without a working copy.
    /// </summary>
    public virtual bool Save() {
      bool     success    = false;
      if (!m_DbVersions.HasRecovery && m_DbVersions.TargetPath.Length > 0) {
        if (File.Exists(m_DbVersions.TempPath)) {
          File.Copy(m_DbVersions.TempPath, m_DbVersions.TargetPath, true);
          success =  true;
        }
      }
      return success;
    }

    public virtual void SaveAs (string filename) {
      if (filename != null && filename.Length>0) {
        // HasRecovery compares the target with the path seen at open. After SaveAs changes it,
        // HasRecovery is false, so Save writes to the new file even if recovery files exist for
        // the old one.
        m_DbVersions.TargetPath = filename;

        Save();
      }
    }

    public virtual bool WriteProtection() {
      return m_DbVersions.HasRecovery;
    }

    public virtual bool IsNewProject {
      get {
        return m_DbVersions != null && m_DbVersions.IsNew;
      }
    }

    public virtual bool UnSaved {
      get {
        // Without a change checker, because there was no working copy or the target was new at
        // open, the project always counts as unsaved.
        return m_FileChangeChecker == null || m_FileChangeChecker.HasChanged;
      }
    }

    ///////////////////////////////////////////////////////////////////////////

    public GeoData GeoData {
      get {
        // Lazy creation: the section is built on first access once a file is active, and it stays
        // cached until Clear or Close.
        if (m_GeoData == null && m_DbVersions.ActivePath.Length > 0)
          CreateGeoData();
        return m_GeoData;
      }
    }

    ///////////////////////////////////////////////////////////////////////////
    public CylenixData Cylenix {
      get {
        if (m_CylenixData == null && m_DbVersions.ActivePath.Length > 0)
          CreateCylenixData();
        return m_CylenixData;
      }
    }
    ///////////////////////////////////////////////////////////////////////////
    public VorsysData VorsysData {
      get {
        if (m_VorsysData == null && m_DbVersions.ActivePath.Length > 0)
          CreateVorsysData();
        return m_VorsysData;
      }
    }
    ///////////////////////////////////////////////////////////////////////////
    public CylenixImsData CylenixImsData {
      get {
        if (_CylenixImsData == null && m_DbVersions.ActivePath.Length > 0)
          CreateCylenixImsData();
        return _CylenixImsData;
      }
    }
    ///////////////////////////////////////////////////////////////////////////
    public CylenixRecData CylenixRecData {
      get {
        if (m_CylenixRecData == null && m_DbVersions.ActivePath.Length > 0)
          CreateCylenixRecData();
        return m_CylenixRecData;
      }
    }
    ///////////////////////////////////////////////////////////////////////////
    public CylenixTampData CylenixTampData {
      get {
        if (m_CylenixTampData == null && m_DbVersions.ActivePath.Length > 0)
          CreateCylenixTampData();
        return m_CylenixTampData;
      }
    }
    ///////////////////////////////////////////////////////////////////////////
    public QualityReportData QualityReportData {
      get {
        if (m_QualityReportData == null && m_DbVersions.ActivePath.Length > 0)
          CreateQualityReportData();
        return m_QualityReportData;
      }
    }
    public ThirdRailData ThirdRailData {
      get {
        if (m_ThirdRailData == null && m_DbVersions.ActivePath.Length > 0)
          CreateThirdRailData();
        return m_ThirdRailData;
      }
    }

    public SpecialData SpecialData {
      get {
        if (_SpecialData == null && m_DbVersions.ActivePath.Length > 0)
          CreateSpecialData();
        return _SpecialData;
      }
    }
    public MonitoringData MonitoringData {
      get {
        if (_MonitoringData == null && m_DbVersions.ActivePath.Length > 0)
          CreateMonitoringData();
        return _MonitoringData;
      }
    }
    public TrafoData TransformationData {
      get {
        if (_TransformationData == null && m_DbVersions.ActivePath.Length > 0)
          CreateTransformationData();
        return _TransformationData;
      }
    }
    public StakeoutBookData StakeoutBookData {
      get {
        // CreateIfMissing receives a copy of the reference, so only the Create method can fill the
        // field; the field is read again after the call.
        CreateIfMissing(_stakeoutBookData, CreateStakeoutBookData);
        return _stakeoutBookData;
      }
    }
    public TrackSurveyData TrackSurveyData {
      get {
        CreateIfMissing(m_TrackSurveyData, CreateTrackSurveyData);
        return m_TrackSurveyData;
      }
    }

    private void CreateIfMissing<T>(T data, Action create) {
      bool hasFile = m_DbVersions.ActivePath.Length > 0;
      if (data == null && hasFile)
        create();
    }

    public Settings Settings {
      get {
        if (m_SettingData == null && m_DbVersions.ActivePath.Length > 0)
          CreateSettingData();
        return m_SettingData;
      }
    }

    public ProjectHistory ProjectHistory {
      get {
        if (_ProjectHistory == null && m_DbVersions.ActivePath.Length > 0)
          CreateProjectHistory();
        return _ProjectHistory;
      }
    }

    /// <summary>
    /// All data sections are reset here and are built again on next access.
    /// </summary>
    public void Clear() {
      m_GeoData             = null;
      m_CylenixRecData         = null;
      m_VorsysData          = null;
      _CylenixImsData          = null;
      m_CylenixTampData        = null;
      m_QualityReportData   = null;
      m_ThirdRailData       = null;
      m_SettingData         = null;
      _ProjectHistory       = null;
      m_CylenixData         = null;
      _SpecialData          = null;
      _MonitoringData       = null;
      _TransformationData   = null;
      _stakeoutBookData     = null;
      m_TrackSurveyData     = null;
    }

    public string ProjectName {
      get {
        return m_DbVersions.BaseName;
      }
    }

    ///////////////////////////////////////////////////////////////////////////
    public bool CheckIntegrity() {
      // Compares case-insensitively, so "OK" or "Ok" gives true; any other text gives false.
      return CheckIntegrityString().ToLower() == "ok";
    }

    ///////////////////////////////////////////////////////////////////////////
    public static int Version {
      get {
        return 34;
      }
    }

    public static string TmpFilename(string filename) {
      // This name is separate from the "~-N-" working copies. For example, "proj\a.sgr" gives
      // "proj\.WorkingInPlease-a.sgr".
      return WorkingCopyFiles.GetTempFileName(filename);
    }

    public string FileName {
      get {
        // This is the temporary file when a working copy exists, and the target otherwise; it is
        // empty before Open.
        return m_DbVersions.ActivePath;
      }
    }

    public string ErrorMsg {
      get {
        return _ErrorMsg;
      }
    }

    #region helper to get database values

    /// <summary>
    /// A DBNull value maps to NaN here, to 0 for int and long (Convert of null), to an empty string
    /// for text, and to false for bool. The argument itself must not be null, because GetType is
    /// called on it.
    /// </summary>
    public static double GetDbDoubleValue(object dbValue) {
      return Convert.ToDouble(GetFieldValue(dbValue, Double.NaN));
    }
    public static int GetDbIntValue(object dbValue) {
      return Convert.ToInt32(GetFieldValue(dbValue, null));
    }
    public static long GetDbLongValue(object dbValue) {
      return Convert.ToInt64(GetFieldValue(dbValue, null));
    }
    public static String GetDbStringValue(object dbValue) {
      return GetFieldValue(dbValue, String.Empty).ToString();
    }
    public static bool GetDbBoolValue(object dbValue) {
      return Convert.ToBoolean(GetFieldValue(dbValue, 0));
    }

    private static object GetFieldValue(object dbValue, object nullValue) {
      // The check is on the exact runtime type, so only DBNull values are replaced; everything
      // else passes through unchanged.
      if (dbValue.GetType() == typeof(DBNull)) return nullValue;
      return dbValue;
    }
    #endregion
  }
}
