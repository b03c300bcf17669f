/*
 * Runs two SQL statements through the caller's command when the platform is Desktop, and does
 * nothing on any other platform. Both statements are built by joining string-table fragments
 * around two shared pieces: a numeric text made of a prefix and 1E+08, and a fixed fragment. Each
 * statement is assigned to CommandText and executed before the next assignment overwrites it.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class ColumnSummaryScripts
{
	public static void BuildColumnSummary(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		// 1E+08 in general format has no fraction, exponent or group separator, so it prints as
		// 100000000 in any culture that numberFormat describes. The table prefix comes before it.
		string numberText = StringTable.pao(120614) + 1E+08.ToString(numberFormat);
		string columnText = StringTable.pao(120636);
		command.CommandText = StringTable.pao(120625) + columnText + StringTable.pao(120742) + columnText + StringTable.pao(120763);
		command.ExecuteNonQuery();
		// This second statement reuses the closing fragment of the first, so editing that table
		// entry changes both statements.
		command.CommandText = StringTable.pao(120761) + numberText + StringTable.pao(120411) + numberText + StringTable.pao(120403) + numberText + StringTable.pao(120427) + numberText + StringTable.pao(120419) + numberText + StringTable.pao(120443) + numberText + StringTable.pao(120435) + numberText + StringTable.pao(120459) + numberText + StringTable.pao(120451) + numberText + StringTable.pao(120475) + numberText + StringTable.pao(120467) + numberText + StringTable.pao(120491) + numberText + StringTable.pao(120483) + numberText + StringTable.pao(120507) + numberText + StringTable.pao(120499) + numberText + StringTable.pao(120522) + numberText + StringTable.pao(120513) + numberText + StringTable.pao(120537) + numberText + StringTable.pao(120529) + numberText + StringTable.pao(120553) + numberText + StringTable.pao(120545) + numberText + StringTable.pao(120569) + numberText + StringTable.pao(120561) + numberText + StringTable.pao(125193) + numberText + StringTable.pao(125185) + numberText + StringTable.pao(125209) + columnText + StringTable.pao(125229) + columnText + StringTable.pao(120763);
		command.ExecuteNonQuery();
	}
}
