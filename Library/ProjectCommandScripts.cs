/*
 * On Desktop, runs three statements in order through the shared command. The first wraps a numeric
 * text (a prefix plus 1E+08, printed as 100000000) in two fragments; the other two are single
 * fixed table strings.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class ProjectCommandScripts
{
	public static void ApplyProjectCommands(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		string numberText = StringTable.pao(78652) + 1E+08.ToString(numberFormat);
		command.CommandText = StringTable.pao(78642) + numberText + StringTable.pao(78822);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(78361);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(79106);
		command.ExecuteNonQuery();
	}
}
