/*
 * Stores projects in SQLite files for the DbDataFactory base. Open and Close pass straight to the
 * base, which calls CreateProvider, ExtractProjectType and CreateTables in that order.
 * CreateProvider builds the connection that every other method here uses. Each method below opens
 * m_Connection itself and closes it when done, without going through DbManager, so no group
 * transaction wraps its statements. Upgrade relies on m_ProjectVersion, which the base
 * VersionCheck sets first, and it writes the new version back only when every upgrade step
 * succeeds.
 */
using System;
using System.Data.SQLite;
using System.Data.Common;

using AlneLor.Data.Common;

using AlneLor.Data.Configuration;


namespace AlneLor.Data.Provider
{
    /// <summary>
    /// SQLite file storage for projects.
    /// </summary>
    public class SqLiteProvider : DbDataFactory
    {
        //------------------------------------------------------------------------	
        public SqLiteProvider()
            : base()
        {
            
        }
        //------------------------------------------------------------------------	


        //------------------------------------------------------------------------	
        public override AlneLor.Data.Errors.OpenErrorsDataFactory Open(string fileName, OpenConfiguration configuration)
        {
            // The base Open calls the overrides below and decides the returned status. An older
            // file whose upgrade fails ends as OLDPROJECTFILE and is closed again.
            return base.Open(fileName, configuration);
        }
        //------------------------------------------------------------------------
        public override void Close(bool autosave)
        {
            base.Close(autosave);
        }
        //------------------------------------------------------------------------
        #region CreateProvider

        protected override bool CreateProvider()
        {

            // Foreign keys are enforced; BinaryGUID=False stores GUIDs as text.
            string strConn = @"Data Source=" + FileName + @";Version=3;foreign keys = true; page size=1024;BinaryGUID=False";
            // A fresh, unopened connection replaces m_Connection on every call. The base factory
            // calls this once per Create method, so each call swaps the object.
            m_Connection = new SQLiteConnection(strConn);


            // A constructor never returns null, so this is true whenever the line above did not
            // throw.
            return m_Connection != null;
        }
        #endregion
        //------------------------------------------------------------------------
        protected override ProjectType ExtractProjectType(ProjectType type)
        {
            // A new project returns the requested type unchanged.
            ProjectType project = type;

            // A new file has no SETTINGS row yet, so the requested type is kept.
            if (m_IsNewProject == false)
            {
                DbCommand dbCommand = m_Connection.CreateCommand();

                dbCommand.Connection = m_Connection;

                try
                {
                    // The connection is opened only for this one query and closed again before
                    // CreateTables opens it.
                    dbCommand.Connection.Open();

                    // LIKE on the setting name makes the match case-insensitive in SQLite.
                    dbCommand.CommandText = "SELECT projecttype FROM SETTINGS WHERE name LIKE '" + Settings.PROJECT_TYPE + "'";
                    // A missing row gives null, which converts to 0.
                    int enumValue = Convert.ToInt32(dbCommand.ExecuteScalar());

                    // Enum.ToObject does not check that the number names a defined member, so any
                    // stored integer passes through as a ProjectType.
                    project = (ProjectType)Enum.ToObject(typeof(ProjectType), enumValue);
                }
                finally
                {
                    // The finally block closes the connection even when the query throws, for
                    // example on a file without a SETTINGS table. The exception still reaches
                    // Open.
                    dbCommand.Connection.Close();
                    dbCommand.Dispose();
                    dbCommand = null;
                }
            }

            return project;
        }
        //------------------------------------------------------------------------
        protected override bool CreateTables()
        {
            // bRet is never set to false, so the method always returns true. A failing script
            // surfaces as an exception instead.
            bool bRet = true;
            // All scripts share one command on one open connection. No transaction is started
            // here, so each statement SQLite runs commits on its own.
            DbCommand dbCommand = m_Connection.CreateCommand();

            try
            {
                dbCommand.Connection = m_Connection;
                dbCommand.Connection.Open();
                //---- Create all tables according to the parameters --------
                CoreSchemaUpgrade.CreateCoreSchema(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                AuditSchemaUpgrade.CreateAuditObjects(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                VorsysSchemaScripts.CreateVorsysSchema(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                LookupSchemaUpgrade.CreateLookupTables(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);

                // Track survey tables only for the GMS platform; the dated update runs only with
                // them.
                if (_OpenConfiguration.ProjectType == AlneLor.ProjectType.TRACKSURVEY && OpenConfiguration.Platform == ProjectPlatform.GMS)
                {
                    TrackSurveySetup.CreateTrackSurveyTables(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    DatedUpdateScripts.ExecuteDatedUpdate(dbCommand, m_Nfi);
                }
                // Called for every project type and platform, unlike the guarded blocks around it.
                GedoimsSchemaUpgrade.CreateGedoimsObjects(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);

                // These project types share the platform flag and reporting scripts.
                if (_OpenConfiguration.ProjectType == AlneLor.ProjectType.GEDOREC || _OpenConfiguration.ProjectType == AlneLor.ProjectType.VORSYS || _OpenConfiguration.ProjectType == AlneLor.ProjectType.GEDOTRACK || _OpenConfiguration.ProjectType == AlneLor.ProjectType.GEDOIMS)
                {
                    FlagSchemaUpgrade.CreatePlatformFlags(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    SideNoneScripts.SetNoneSideText(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    ExtendedReportScripts.BuildExtendedReport(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    DatedColumnScripts.AddDatedColumns(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    ColumnSummaryScripts.BuildColumnSummary(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    ReportTableScripts.BuildReportTables(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    SideNoneUpdateScripts.UpdateSideNoneText(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    CommandTextScripts.ApplyCommandText(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    TrackTypeScripts.UpdateTrackTypeFlags(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    PendingTextScripts.ApplyPendingText(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    VorsysPlatformScripts.AddVorsysSyncColumns(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    ProjectCommandScripts.ApplyProjectCommands(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    VorsysDataScripts.CreateVorsysDataTables(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    PlatformNoteScripts.AppendPlatformNote(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    ReportingSchemaScripts.BuildReportingSchema(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                    ReportingScripts.BuildReportingScript(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);
                }

                // The PSR reset runs last and depends only on the EnablePsr flag, not on the
                // project type.
                if (_OpenConfiguration.EnablePsr == true)
                    SideResetScripts.ResetSideText(dbCommand, _OpenConfiguration.ProjectType, _OpenConfiguration.Platform, m_Nfi);

                dbCommand.Connection.Close();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }


            return bRet;
        }

        //------------------------------------------------------------------------	
        public override bool Upgrade()
        {
            // bRet stays false when the file is already at or above this build's version. Open
            // still calls this whenever UpgradeData is set.
            bool bRet = false;

            // Only older files are upgraded; a newer one is left untouched.
            if (m_ProjectVersion < DataFactory.Version)
            {
                // The upgrader gets the raw connection and starts from the version VersionCheck
                // read. For example, stored 12 with build 14 applies the steps after 12.
                DatabaseUpgrader obUpgrades = new DatabaseUpgrader(m_Connection, m_Nfi);
                bRet = obUpgrades.ApplyUpgrades(m_ProjectVersion, _OpenConfiguration);
                try
                {
                    // Only a fully successful run stores the new version and replaces the
                    // breaking-change list reported by Open.
                    if (bRet == true)
                    {
                        if (m_SettingData != null)
                        {
                            // The new version is stored only after all upgrades succeed, so a
                            // failed run is retried on the next open.
                            m_SettingData.SetSetting(Settings.CURRENT_VERSION, DataFactory.Version.ToString());
                            // Keeps the field equal to the stored setting. CheckTables later
                            // passes this field to ApplyUpgrades.
                            m_ProjectVersion = DataFactory.Version;
                            _BreakingUpgradeInfoList = obUpgrades.BreakingChanges;
                        }
                    }
                }
                catch (SQLiteException)
                { ;}

                // On failure the stored version is untouched, so the VersionCheck re-read in Open
                // stays negative and the file is reported as OLDPROJECTFILE.
                if (bRet == false)
                {
                    _ErrorMsg = obUpgrades.ErrorMessage;
                }


            }
            return bRet;
        }
        //------------------------------------------------------------------------
        public override void Reduce()
        {
            // Uses a plain command on m_Connection rather than DbManager, so VACUUM runs outside
            // any transaction.
            DbCommand dbCommand = m_Connection.CreateCommand();

            try
            {
                dbCommand.Connection = m_Connection;
                dbCommand.Connection.Open();

                // VACUUM rewrites the file to reclaim free pages and cannot run inside a
                // transaction.
                dbCommand.CommandText = "VACUUM";

                dbCommand.ExecuteNonQuery();
            }

            finally
            {
                // There is no catch block, so a failed VACUUM still propagates, but only after the
                // connection is closed.
                if (dbCommand.Connection != null)
                    dbCommand.Connection.Close();
                if (dbCommand != null)
                    dbCommand.Dispose();

                dbCommand = null;
            }
        }
        //------------------------------------------------------------------------
        //Check project
        public override string CheckIntegrityString()
        {
            // Returns the first result row of the check; an intact file gives "ok".
            string strRes = "Projekt Error";
            // ExecuteScalar reads only the first column of the first row, so when several problems
            // are found only the first is returned.
            DbCommand dbCommand = m_Connection.CreateCommand();
            dbCommand.Connection = m_Connection;

            try
            {
                dbCommand.Connection.Open();

                dbCommand.CommandText = "PRAGMA integrity_check";
                strRes = Convert.ToString(dbCommand.ExecuteScalar());

            }
            catch
            {


                strRes = "Severe error detected while checking the project files";
            }
            finally
            {
                dbCommand.Connection.Close();
                dbCommand.Dispose();
                dbCommand = null;
            }


            return strRes;

        }
        //------------------------------------------------------------------------
    }
}
