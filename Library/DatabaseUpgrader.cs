/*
 * Collects the known schema and data upgrades, orders them by target version, and applies those
 * that match a project's stored version and configuration through one command on one connection.
 * ApplyUpgrades opens the connection, runs matching upgrades in ascending order until one fails,
 * gathers the failing upgrade's error text and the breaking-change records of the successful ones,
 * and closes the connection and disposes the command in its finally block.
 */
using System;
using System.Data.Common;
using System.Globalization;
using System.Collections.Generic;

using AlneLor.Data.Configuration;
using AlneLor.Data.Provider.Upgrades.Informations;


internal class DatabaseUpgrader
{
    private DbConnection m_Connection;
    private NumberFormatInfo m_NumberFormatInfo;

    /// <summary>
    /// Filled and sorted by InitUpgrades in the constructor, so ApplyUpgrades walks it in ascending
    /// target version.
    /// </summary>
    private List<IDataUpgrade> m_Upgrades = new List<IDataUpgrade>();
    private string m_strError = "";
    private List<BreakingChangeUpgradeInfo> m_BreakingChanges = new List<BreakingChangeUpgradeInfo>();

    //---------------------------------------------------------------------
    public DatabaseUpgrader(DbConnection dbConnection, NumberFormatInfo nfi)
    {
        m_NumberFormatInfo = nfi;
        m_Connection = dbConnection;

        InitUpgrades();
    }


    //---------------------------------------------------------------------
    private void InitUpgrades()
    {
        m_Upgrades.Add(new Version6Upgrade());
        m_Upgrades.Add(new Version7Upgrade());
        m_Upgrades.Add(new Version8Upgrade());
        m_Upgrades.Add(new SchemaUpgrade19(m_NumberFormatInfo));
        m_Upgrades.Add(new SchemaUpgrade20(m_NumberFormatInfo));
        m_Upgrades.Add(new SchemaUpgrade21(m_NumberFormatInfo));
        m_Upgrades.Add(new SchemaUpgrade22(m_NumberFormatInfo));
        m_Upgrades.Add(new SchemaUpgrade23(m_NumberFormatInfo));
        m_Upgrades.Add(new SchemaUpgrade24(m_NumberFormatInfo));
        m_Upgrades.Add(new SchemaUpgrade25(m_NumberFormatInfo));
        m_Upgrades.Add(new SchemaUpgrade26(m_NumberFormatInfo));
        m_Upgrades.Add(new DatabaseUpgrade27(m_NumberFormatInfo));
        m_Upgrades.Add(new DatabaseUpgrade28(m_NumberFormatInfo));
        m_Upgrades.Add(new DatabaseUpgrade29(m_NumberFormatInfo));
        m_Upgrades.Add(new DatabaseUpgrade30(m_NumberFormatInfo));
        m_Upgrades.Add(new SchemaUpgrade31(m_NumberFormatInfo));
        m_Upgrades.Add(new SchemaUpgrade32(m_NumberFormatInfo));
        m_Upgrades.Add(new SchemaUpgrade33(m_NumberFormatInfo));
        // Sorting makes the Add order irrelevant; List.Sort is not stable, so two upgrades with
        // the same target version have no fixed order.
        m_Upgrades.Sort((a, b) => a.TargetVersion.CompareTo(b.TargetVersion));
    }
    //---------------------------------------------------------------------
    public string ErrorMessage
    {
        get { return m_strError; }
    }
    //---------------------------------------------------------------------
    public List<BreakingChangeUpgradeInfo> BreakingChanges
    {
        get { return m_BreakingChanges; }
    }
    //---------------------------------------------------------------------
    public bool ApplyUpgrades(int version, OpenConfiguration configuration)
    {
        // With no upgrades the connection is not touched and the call succeeds.
        if (m_Upgrades.Count <= 0)
            return true;

        bool bRet = false;
        // The error text is reset per call, while breaking changes keep accumulating across calls
        // on the same instance.
        m_strError = "";

        DbCommand dbCommand = m_Connection.CreateCommand();

        try
        {
            dbCommand.Connection = m_Connection;
            dbCommand.Connection.Open();
            bRet = true;

            foreach (IDataUpgrade iup in m_Upgrades)
            {
                // Once an upgrade fails, bRet stays false and every later upgrade is skipped, so
                // nothing is applied past a failure.
                if (bRet && iup.IsApplicableTo(version, configuration))
                {
                    bRet = iup.Apply(dbCommand, configuration);
                    if (bRet == false)
                    {
                        m_strError += iup.LastError;
                    }
                    else
                    {
                        // Breaking-change records come only from upgrades that succeeded.
                        m_BreakingChanges.AddRange(iup.GetUpgradeInfos(configuration));
                    }
                }
            }
        }
        catch (System.Data.SQLite.SQLiteException e)
        {
            // An SQLite exception fails the whole call and replaces any text gathered so far;
            // other exceptions propagate after the finally block.
            bRet = false;
            m_strError = e.ToString();
        }
        finally
        {
            // The connection opened above is closed here whatever happened.
            dbCommand.Connection.Close();
            dbCommand.Dispose();
            dbCommand = null;
        }
        return bRet;   
    }
    //---------------------------------------------------------------------

}
