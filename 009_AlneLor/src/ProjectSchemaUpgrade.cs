using System.Data.Common;
using System.Globalization;

using AlneLor;
using AlneLor.Data.Configuration;

/// <summary>
/// Brings the tables of a project opened as an import source to the layout of this build, inside
/// the transaction of the caller's command.
/// </summary>
internal static class ProjectSchemaUpgrade
{
    /// <summary>
    /// Runs the registered schema upgrades for the project type in version order, as the provider
    /// does for a file without a stored version. As in DatabaseUpgrader, the steps after the first
    /// failure are skipped and false is returned.
    /// </summary>
    public static bool UpgradeProject(ProjectType projectType, DbCommand command)
    {
        NumberFormatInfo numberFormat = new NumberFormatInfo { NumberDecimalSeparator = ".", CurrencyDecimalSeparator = "." };
        OpenConfiguration configuration = new OpenConfiguration { ProjectType = projectType };
        bool result = true;

        foreach (IDataUpgrade upgrade in new DatabaseUpgrader(command.Connection, numberFormat).Upgrades)
        {
            if (result && upgrade.IsApplicableTo(0, configuration))
                result = upgrade.Apply(command, configuration);
        }

        return result;
    }
}
