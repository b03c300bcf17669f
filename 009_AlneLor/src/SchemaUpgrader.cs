using System;
using System.Data.Common;
using System.Globalization;
using System.Collections.Generic;

using AlneLor.Data.Configuration;


/// <summary>
/// Runs the registered schema upgrades against a project file.
/// </summary>
internal class SchemaUpgrader
{
    private DbConnection m_Connection;
    private NumberFormatInfo m_NumberFormatInfo;

    private List<IDataUpgrade> m_Upgrades = new List<IDataUpgrade>();
    private string m_strError = "";

    //---------------------------------------------------------------------
    public SchemaUpgrader(DbConnection dbConnection, NumberFormatInfo nfi)
    {
        m_NumberFormatInfo = nfi;
        m_Connection = dbConnection;

        InitUpgrades();
    }


    //---------------------------------------------------------------------
    private void InitUpgrades()
    {

    }
    //---------------------------------------------------------------------
    public bool ExecuteScripts(int version, OpenConfiguration configuration)
    {
        // With nothing registered it reports success without opening the connection.
        if (m_Upgrades.Count <= 0)
            return true;

        bool bRet = false;
        m_strError = "";

        DbCommand dbCommand = m_Connection.CreateCommand();

        try
        {
            dbCommand.Connection = m_Connection;
            dbCommand.Connection.Open();
            bRet = true;

            foreach (IDataUpgrade iup in m_Upgrades)
            {
                // After the first failure the remaining upgrades are skipped.
                if (bRet && iup.IsApplicableTo(version, configuration))
                {
                    bRet = iup.Apply(dbCommand, configuration);
                    if (bRet == false)
                    {
                        // Failed upgrade versions are appended, so several may collect in one
                        // string.
                        m_strError += iup.BreakingChangeVersion;
                    }
                }
            }
        }
        catch (System.Data.SQLite.SQLiteException e)
        {
            bRet = false;
            m_strError = e.ToString();
        }
        finally
        {
            dbCommand.Connection.Close();
            dbCommand.Dispose();
            dbCommand = null;
        }
        return bRet;   
    }
    //---------------------------------------------------------------------

}
