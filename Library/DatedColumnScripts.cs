/*
 * On Desktop, runs two statements built by joining string-table fragments with a numeric text and
 * a fixed fragment; other platforms return at once. The numeric text is a table prefix followed by
 * 1E+08 rendered through numberFormat, which gives the digits 100000000. Both statements end with
 * the same closing fragment and share two middle fragments, so changing those table entries
 * changes both statements.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class DatedColumnScripts
{
	public static void AddDatedColumns(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		string numberText = StringTable.pao(118604) + 1E+08.ToString(numberFormat);
		string columnText = StringTable.pao(118594);
		command.CommandText = StringTable.pao(118615) + numberText + StringTable.pao(118704) + numberText + StringTable.pao(118728) + numberText + StringTable.pao(118720) + numberText + StringTable.pao(118744) + numberText + StringTable.pao(118736) + numberText + StringTable.pao(118760) + numberText + StringTable.pao(118752) + columnText + StringTable.pao(118773);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(118771) + numberText + StringTable.pao(118398) + numberText + StringTable.pao(118390) + numberText + StringTable.pao(118414) + numberText + StringTable.pao(118406) + numberText + StringTable.pao(118430) + numberText + StringTable.pao(118422) + numberText + StringTable.pao(118446) + numberText + StringTable.pao(118438) + numberText + StringTable.pao(118720) + numberText + StringTable.pao(118744) + numberText + StringTable.pao(118462) + numberText + StringTable.pao(118453) + columnText + StringTable.pao(118773);
		command.ExecuteNonQuery();
	}
}
