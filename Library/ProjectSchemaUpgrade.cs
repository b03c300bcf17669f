using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;

using AlneLor;
using AlneLor.Data.Configuration;

/// <summary>
/// Brings the tables of a project opened for import up to the current schema on the caller's open
/// command, so that its job data can be read with the current records.
/// </summary>
internal static class ProjectSchemaUpgrade
{
    /// <summary>
    /// Runs the schema steps for the project type in version order; each step adds only what the
    /// file lacks. Stops at the first step that fails and returns false; true when all succeeded.
    /// </summary>
    public static bool UpgradeProject(ProjectType projectType, DbCommand command)
    {
        NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
        OpenConfiguration configuration = new OpenConfiguration();
        configuration.ProjectType = projectType;
        List<IDataUpgrade> upgrades = new List<IDataUpgrade>
        {
            new SchemaUpgrade19(nfi), new SchemaUpgrade20(nfi), new SchemaUpgrade21(nfi), new SchemaUpgrade22(nfi),
            new SchemaUpgrade23(nfi), new SchemaUpgrade24(nfi), new SchemaUpgrade25(nfi), new SchemaUpgrade26(nfi),
            new DatabaseUpgrade27(nfi), new DatabaseUpgrade28(nfi), new DatabaseUpgrade29(nfi), new DatabaseUpgrade30(nfi),
            new SchemaUpgrade31(nfi), new SchemaUpgrade32(nfi), new SchemaUpgrade33(nfi)
        };
        upgrades.Sort((a, b) => a.TargetVersion.CompareTo(b.TargetVersion));
        foreach (IDataUpgrade upgrade in upgrades)
        {
            if (!upgrade.Apply(command, configuration))
            {
                return false;
            }
        }
        return true;
    }
}
