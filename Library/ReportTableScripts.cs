/*
 * Executes two statements when the platform is Desktop and returns at once otherwise. The first
 * places a fixed fragment twice between table strings. The second joins a run of numeric texts (a
 * prefix followed by 1E+08, printed as 100000000) with a run of that fixed fragment. Both end with
 * the same closing fragment, and the first is executed before CommandText is overwritten.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class ReportTableScripts
{
	public static void BuildReportTables(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		string numberText = StringTable.pao(122177) + 1E+08.ToString(numberFormat);
		string columnText = StringTable.pao(122199);
		command.CommandText = StringTable.pao(122220) + columnText + StringTable.pao(122306) + columnText + StringTable.pao(122327);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(122325) + numberText + StringTable.pao(121935) + numberText + StringTable.pao(121927) + numberText + StringTable.pao(121951) + numberText + StringTable.pao(121943) + numberText + StringTable.pao(121967) + numberText + StringTable.pao(121959) + numberText + StringTable.pao(121983) + numberText + StringTable.pao(121975) + numberText + StringTable.pao(121999) + columnText + StringTable.pao(121988) + columnText + StringTable.pao(122009) + columnText + StringTable.pao(122020) + columnText + StringTable.pao(122041) + columnText + StringTable.pao(122062) + columnText + StringTable.pao(122051) + columnText + StringTable.pao(122072) + columnText + StringTable.pao(122093) + columnText + StringTable.pao(122081) + columnText + StringTable.pao(122327);
		command.ExecuteNonQuery();
	}
}
