/*
 * On Desktop only, runs two fixed statements from the string table, in order, on the same command.
 * Any other platform leaves the command untouched.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class SideResetScripts
{
	public static void ResetSideText(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		command.CommandText = StringTable.pao(79719);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(79868);
		command.ExecuteNonQuery();
	}
}
