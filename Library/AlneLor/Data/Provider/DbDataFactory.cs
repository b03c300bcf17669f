/*
 * Opens a project stored in a database through a provider supplied by a subclass, and builds the
 * per-area data repositories over one shared DatabaseContext. Open creates the provider and
 * tables, binds a fresh DbManager to the connection, writes default settings, compares the stored
 * version with DataFactory.Version, optionally upgrades, then checks the schema and creates the
 * context. Group updates nest through a counter: the outermost begin opens the manager's
 * connection and transaction, and the outermost end commits or rolls it back, resetting the
 * context's factory after a rollback. Close tears this down in reverse: context, manager
 * transaction, connection, base state, manager.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using AlneLor.Data.Common;
using System.Globalization;

namespace AlneLor.Data.Provider
{
    /// <summary>
    /// Subclasses supply the connection through CreateProvider and the schema through CreateTables;
    /// this base class decides when they run.
    /// </summary>
    public abstract class DbDataFactory : DataFactory
    {
        ///----- Attributs ------------------------------------------------------

        //---- Connection -----------------------------------------------------
        protected DbConnection m_Connection;
        protected DbTransaction m_Transaction;
        /// <summary>
        /// Written as a side effect of every VersionCheck read and passed by CheckTables to the
        /// schema upgrader, so it holds the stored version from the most recent check.
        /// </summary>
        protected int m_ProjectVersion;
        /// <summary>
        /// Nesting depth of group updates on this factory, kept apart from the DbManager's own
        /// depth; only the step from 0 to 1 and back to 0 reaches the manager.
        /// </summary>
        private int m_Transactions;
        //---------------------------------------------------------------------

        //---- Settings formating -----------------------------------------
        protected NumberFormatInfo m_Nfi;
        //---------------------------------------------------------------------

        //---- Database manager ---------------------------------------------
        protected DbManager m_DbManager;
        /// <summary>
        /// Shared by every repository the Create methods build; set in Open only when the stored
        /// version is not older than the running one, and nulled by Close, which makes IsOpen
        /// false.
        /// </summary>
        private DatabaseContext databaseContext;
        //---------------------------------------------------------------------

        ///------ Methods & Functions --------------------------------------------

        protected abstract ProjectType ExtractProjectType(ProjectType type);
        /// <summary>
        /// Called in Open and at the start of every Create method, so it runs many times for one
        /// open; its result decides whether a repository is built.
        /// </summary>
        protected abstract bool CreateProvider();
        protected abstract bool CreateTables();

        //------------------------------------------------------------------------	
        public DbDataFactory()
            : base()
        {
            // breaking changes records related to upgrade processes 
            _BreakingUpgradeInfoList = new List<AlneLor.Data.Provider.Upgrades.Informations.BreakingChangeUpgradeInfo>();

            //---- Connection -----------------------------------------------
            m_Connection = null;
            m_Transaction = null;
            m_Transactions = 0;
            databaseContext = null;
            //---------------------------------------------------------------

            //---- Settings parameters -----------------------------------
            m_Nfi = new NumberFormatInfo();
            // Numbers are written with a point separator whatever the current culture, since this
            // format object is handed to the upgrader and the context.
            m_Nfi.CurrencyDecimalSeparator = ".";
            m_Nfi.NumberDecimalSeparator = ".";
            // NaN and the infinities get numeric symbols so formatted values stay plain numbers;
            // each symbol is itself formatted with this object, which already uses the point
            // separator.
            m_Nfi.NaNSymbol = (1e8).ToString(m_Nfi);
            m_Nfi.PositiveInfinitySymbol = (99999999.0).ToString(m_Nfi);
            m_Nfi.NegativeInfinitySymbol = (-99999999.0).ToString(m_Nfi);
            //---------------------------------------------------------------
        }
        //------------------------------------------------------------------------	
        //Open project
        public override AlneLor.Data.Errors.OpenErrorsDataFactory Open(string fileName, AlneLor.Data.Configuration.OpenConfiguration openConfiguration)
        {
            // The base open sets the file name and the initial error state that the check below
            // reads.
            AlneLor.Data.Errors.OpenErrorsDataFactory ret = base.Open(fileName, openConfiguration);


            // All database work is skipped unless the base open left a file name and reported no
            // error; in that case its error is returned unchanged.
            if (FileName.Length != 0 && m_OpenErrors == OpenErrors.OK)
            {
                _OpenConfiguration = openConfiguration;

                m_Transactions = 0;

                CreateProvider();

                // Runs after CreateProvider, so the subclass can resolve the requested type
                // against the provider it has just made.
                _OpenConfiguration.ProjectType = ExtractProjectType(openConfiguration.ProjectType);

                CreateTables();

                // A manager left from an earlier open is closed and dropped before a new one is
                // bound to the current connection.
                if (m_DbManager != null)
                {
                    m_DbManager.Close();
                    m_DbManager = null;
                }
                m_DbManager = new DbManager();
                m_DbManager.ClearAll();
                m_DbManager.Connection = m_Connection;

                // Needs the new manager, since the settings store is built on it; must run before
                // VersionCheck, which reads CURRENT_VERSION from these settings.
                CreateSettingData();

                // Negative means the file is older than DataFactory.Version, positive newer, zero
                // equal; a stored 25 against a running 28 gives -3.
                int nVersionCheck = VersionCheck;

                if (_OpenConfiguration.UpgradeData)
                {
                    Upgrade();
                    // Read again after Upgrade so the checks below see the stored version as it
                    // now stands.
                    nVersionCheck = VersionCheck;
                }

                // checking
                // but only there is no upgrade issue here!
                //
                if (m_DbManager != null && nVersionCheck >= 0)
                {
                    // Schema checks and the context happen only for equal or newer files, so a
                    // newer file gets a context and reads as open while still reporting
                    // NEWPROJECTFILE.
                    CheckTables();

                    databaseContext = new DatabaseContext(m_DbManager, m_Nfi, _OpenConfiguration);
                }

                if (nVersionCheck != 0)
                {
                    // With -3 the error becomes OLDPROJECTFILE and the project is closed again;
                    // with +1 it becomes NEWPROJECTFILE and stays open.
                    m_OpenErrors = (nVersionCheck < 0) ? OpenErrors.OLDPROJECTFILE : OpenErrors.NEWPROJECTFILE;

                    if (m_OpenErrors == OpenErrors.OLDPROJECTFILE)
                    {
                        Close(false);
                    }
                }

                AlneLor.Data.Errors.OpenErrorsDataFactory openErrors = new AlneLor.Data.Errors.OpenErrorsDataFactory(m_OpenErrors, _BreakingUpgradeInfoList);
                if (openErrors.IsOpenOk)
                {
                    // The version history gets an entry only for an open that
                    // OpenErrorsDataFactory counts as successful.
                    ProjectHistory.AddVersionHistory(_OpenConfiguration.ProjectVersion);
                }
            }

            // The result is built from the final error state and the breaking changes gathered
            // during the upgrade.
            return new AlneLor.Data.Errors.OpenErrorsDataFactory(m_OpenErrors, _BreakingUpgradeInfoList);
        }
        //------------------------------------------------------------------------
        public override void Close(bool autosave)
        {
            if (m_Connection != null)
            {
                // Clearing the context first makes IsOpen report false before the connection goes
                // away.
                databaseContext = null;

                if (m_DbManager != null && m_DbManager.IsOpen)
                {
                    // A forced close drops the manager's depth to one, so any open transaction
                    // ends now, committed or rolled back according to its RollBack flag.
                    m_DbManager.Close(true);
                }

                if (m_Connection.State == ConnectionState.Open)
                {
                    m_Connection.Close();
                }
                // The connection is closed if open, then disposed and dropped, so a later Open
                // must obtain a new one through CreateProvider.
                m_Connection.Dispose();
                m_Connection = null;
            }

            base.Close(autosave);

            // Runs even when there was no connection, so the manager never outlives Close.
            if (m_DbManager != null)
            {
                m_DbManager.ClearAll();
                m_DbManager = null;
            }
        }
        //------------------------------------------------------------------------
        internal override void BeginGroupUpdate()
        {
            // Only the outermost begin opens the manager, which opens the connection and a
            // transaction; the command it returns is not used here.
            if (m_Transactions == 0)
            {
                if (m_DbManager != null && m_Connection != null)
                {
                    // Binds this factory's current connection before opening so the manager works
                    // on it.
                    m_DbManager.Connection = m_Connection;
                    m_DbManager.Open();
                }

            }
            // Counted only once the open has not thrown, so a failed open leaves no group behind
            // and the next Begin opens again.
            m_Transactions++;

        }
        //------------------------------------------------------------------------
        internal override void EndGroupUpdate()
        {
            // Only the outermost end finishes the transaction; inner ends just count down. The
            // count drops first, so a commit that throws still ends the group.
            m_Transactions--;
            if (m_Transactions == 0 && m_DbManager != null)
            {
                // Close(true) forces the manager's own depth down to one, so the transaction ends
                // here even if the manager was opened more than once.
                m_DbManager.Close(true);

                // The manager records false only after a rollback, so the context's factory is
                // reset to match the database.
                if (m_DbManager.LastTransactionOk == false && databaseContext != null)
                {
                    databaseContext.Factory.Reset();
                }
            }

            // Clamps after an unmatched end so the next begin still sees 0 and opens the manager.
            if (m_Transactions < 0)
                m_Transactions = 0;
        }
        //------------------------------------------------------------------------
        internal override void EndGroupUpdate(bool rollback)
        {
            // Same nesting as the overload without a flag; the flag matters only on the outermost
            // end.
            m_Transactions--;
            if (m_Transactions == 0)
            {
                // Set before Close so Close rolls back instead of committing; with true the
                // manager reports the transaction as not ok and the reset below follows.
                m_DbManager.RollBack = rollback;
                m_DbManager.Close(true);

                if (m_DbManager.LastTransactionOk == false)
                {
                    databaseContext.Factory.Reset();
                }
            }

            if (m_Transactions < 0)
                m_Transactions = 0;

        }
        //------------------------------------------------------------------------
        protected override void CreateCylenixRecData()
        {
            // Each Create method follows this pattern: the provider is made or confirmed first,
            // and the repository is built once, only while its field is null and the provider
            // reports true; later calls keep the existing instance.
            bool bCreateDb = CreateProvider();

            if (m_CylenixRecData == null && bCreateDb == true)
            {
                // Receives databaseContext as it stands at call time, which is null until Open has
                // passed the version check.
                m_CylenixRecData = new DbRecordData(_OpenConfiguration.DeleteData, EnableUndo, databaseContext);
            }
        }
        //------------------------------------------------------------------------
        protected override void CreateGeoData()
        {
            bool bCreateDb = CreateProvider();

            if (m_GeoData == null && bCreateDb == true)
            {
                m_GeoData = new DatabaseGeoData(EnableUndo, databaseContext, _OpenConfiguration);
            }
        }
        //------------------------------------------------------------------------
        protected override void CreateCylenixData()
        {
            bool bCreateDb = CreateProvider();

            if (m_CylenixData == null && bCreateDb == true)
            {
                m_CylenixData = new CylenixDataRepository(databaseContext);
            }
        }
        //------------------------------------------------------------------------
        protected override void CreateVorsysData()
        {
            bool bCreateDb = CreateProvider();

            if (m_VorsysData == null && bCreateDb == true)
            {
                m_VorsysData = new SqliteVorsysData(databaseContext);
            }
        }
        //------------------------------------------------------------------------
        protected override void CreateCylenixImsData()
        {
            bool bCreateDb = CreateProvider();

            if (_CylenixImsData == null && bCreateDb == true)
            {
                _CylenixImsData = new CylenixImsDataFactory(Settings, EnableUndo, databaseContext);
            }
        }
        //------------------------------------------------------------------------
        protected override void CreateCylenixTampData()
        {
            bool bCreateDb = CreateProvider();

            if (m_CylenixTampData == null && bCreateDb == true)
            {
                m_CylenixTampData = new DatabaseTampData(EnableUndo, databaseContext);
            }
        }
        //------------------------------------------------------------------------
        protected override void CreateQualityReportData()
        {
            bool bCreateDb = CreateProvider();

            if (m_QualityReportData == null && bCreateDb == true)
            {
                m_QualityReportData = new DbQualityReportData(EnableUndo, databaseContext);
            }
        }
        //------------------------------------------------------------------------
        protected override void CreateThirdRailData()
        {
            bool bCreateDb = CreateProvider();

            if (m_ThirdRailData == null && bCreateDb == true)
            {
                // Receives the project type as resolved by ExtractProjectType during Open.
                m_ThirdRailData = new SqliteThirdRailData(_OpenConfiguration.ProjectType, EnableUndo, databaseContext);
            }
        }
        //------------------------------------------------------------------------
        protected override void CreateSpecialData()
        {
            bool bCreateDb = CreateProvider();

            if (_SpecialData == null && bCreateDb == true)
            {
                _SpecialData = new PsrSpecialData(_OpenConfiguration.ProjectType, EnableUndo, databaseContext);
            }
        }
        //------------------------------------------------------------------------
        protected override void CreateMonitoringData()
        {
            bool bCreateDb = CreateProvider();

            if (_MonitoringData == null && bCreateDb == true)
            {
                _MonitoringData = new DbMonitoringData(databaseContext, EnableUndo);
            }
        }
        //------------------------------------------------------------------------
        protected override void CreateTransformationData()
        {
            bool bCreateDb = CreateProvider();

            if (_TransformationData == null && bCreateDb == true)
            {
                _TransformationData = new DbTrafoData(databaseContext,EnableUndo);
            }
        }

        //------------------------------------------------------------------------
        protected override void CreateStakeoutBookData()
        {
            bool bCreateDb = CreateProvider();
            if (_stakeoutBookData == null && bCreateDb == true)
            {
                _stakeoutBookData = new StakeoutBookData2(databaseContext);
            }
        }
        //------------------------------------------------------------------------
        protected override void CreateTrackSurveyData()
        {
            bool bCreateDb = CreateProvider();

            if (m_TrackSurveyData == null && bCreateDb == true)
            {
                m_TrackSurveyData = new TrackSurveyData2(databaseContext);
            }
        }

        //------------------------------------------------------------------------
        protected override void CreateSettingData()
        {
            bool bCreateDb = CreateProvider();

            if (m_SettingData == null && bCreateDb == true)
            {
                // Built on the DbManager rather than the context, so settings work during Open
                // before the context exists.
                m_SettingData = new ProjectSettings2(m_DbManager);

                //----- Create default Settings -----------------------------
                CreateDefaultSettings();
                //-----------------------------------------------------------
            }
        }
        //------------------------------------------------------------------------
        protected void CreateDefaultSettings()
        {
            // All defaults are written inside one GroupUpdate scope over this factory; each key is
            // set only when missing, so reopening a project keeps its stored values.
            using (GroupUpdate group = new GroupUpdate(this))
            {
                //---- Version --------------------------------------------
                if (m_SettingData.Contains(Settings.CURRENT_VERSION) == false)
                {
                    // A new project gets the running version as both current and original version,
                    // so its VersionCheck reads zero.
                    m_SettingData.SetSetting(Settings.CURRENT_VERSION, DataFactory.Version.ToString());
                }
                //--------------------------------------------------------

                //---- ORIGINAL_VERSION -----------------------------------
                if (m_SettingData.Contains(Settings.ORIGINAL_VERSION) == false)
                {
                    m_SettingData.SetSetting(Settings.ORIGINAL_VERSION, DataFactory.Version.ToString());
                }
                //--------------------------------------------------------

                //---- DateTimeCreated ------------------------------------
                if (m_SettingData.Contains(Settings.DATETIME_CREATED) == false)
                {
                    DateTime now = DateTime.Now;
                    // Local time as four-digit year, month, day, 24-hour hour and minutes, without
                    // seconds.
                    string strNow = now.ToString("yyyy-MM-dd HH:mm");
                    m_SettingData.SetSetting(Settings.DATETIME_CREATED, strNow);
                }
                //--------------------------------------------------------

                //---- DateTimeModified ------------------------------------
                if (m_SettingData.Contains(Settings.DATETIME_MODIFIED) == false)
                {
                    // Sixteen dashes, the same length as the created timestamp format, mark a
                    // project not yet modified.
                    string strNow = @"----------------";
                    m_SettingData.SetSetting(Settings.DATETIME_MODIFIED, strNow);
                }
                //--------------------------------------------------------

                //---- Name -----------------------------------------------
                if (m_SettingData.Contains(Settings.NAME) == false)
                {
                    m_SettingData.SetSetting(Settings.NAME, "");
                }
                //--------------------------------------------------------

                //---- Description ----------------------------------------
                if (m_SettingData.Contains(Settings.DESCRIPTION) == false)
                {
                    m_SettingData.SetSetting(Settings.DESCRIPTION, "");
                }
                //--------------------------------------------------------

                //---- Project Type ---------------------------------------
                if (m_SettingData.Contains(Settings.PROJECT_TYPE) == false)
                {
                    // An undefined type writes nothing, leaving the key absent so a later open
                    // with a known type can still set it.
                    if (_OpenConfiguration.ProjectType != ProjectType.UNDEFINED)
                        m_SettingData.SetSetting(Settings.PROJECT_TYPE, Convert.ToInt32(_OpenConfiguration.ProjectType).ToString());
                }
                //--------------------------------------------------------

                //---- PROJECT_ID ---------------------------------------
                if (m_SettingData.Contains(Settings.PROJECT_ID) == false)
                {
                    // A new random GUID is written once and then kept for the life of the project.
                    string strProjectID = Guid.NewGuid().ToString();
                    m_SettingData.SetSetting(Settings.PROJECT_ID, strProjectID);
                }
                //--------------------------------------------------------
            }
        }
        //------------------------------------------------------------------------
        protected override void CreateProjectHistory()
        {
            bool bCreateDb = CreateProvider();

            if (_ProjectHistory == null && bCreateDb == true)
            {
                _ProjectHistory = new DbProjectHistory(databaseContext);
            }
        }
        //------------------------------------------------------------------------
        public override int VersionCheck
        {
            get
            {
                m_ProjectVersion = 0;
                if (m_SettingData != null)
                {
                    if (m_SettingData.Contains(Settings.CURRENT_VERSION))
                    {
                        // Convert.ToInt32 parses the stored text; a stored "25" gives 25.
                        m_ProjectVersion = Convert.ToInt32(m_SettingData.GetSetting(Settings.CURRENT_VERSION));
                    }
                }
                // Returns stored minus running version; a missing settings store or key counts as
                // version 0, so it reads as older than any positive running version.
                return m_ProjectVersion - DataFactory.Version;
            }
        }
        //------------------------------------------------------------------------
        public override bool IsOpen
        {
            get
            {
                // True only when the manager, connection and context all exist; a file closed as
                // too old has none of them.
                if (m_DbManager != null && m_Connection != null)
                    return databaseContext != null;
                else
                    return false;
            }
        }

        //------------------------------------------------------------------------
        //Check project
        private void CheckTables()
        {
            // Runs the schema upgrades against m_ProjectVersion as last stored by VersionCheck.
            DatabaseUpgrader schemaUpgrader = new DatabaseUpgrader(m_Connection, m_Nfi);
            schemaUpgrader.ApplyUpgrades(m_ProjectVersion, _OpenConfiguration);
        }
        //------------------------------------------------------------------------
    }
}
