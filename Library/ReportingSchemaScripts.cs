/*
 * Runs two statements on Desktop and skips everything on other platforms. They are built from
 * string-table fragments interleaved with three reusable texts: a numeric text (a prefix plus
 * 1E+08, printed as 100000000), a fixed column fragment and a fixed table fragment. Both end with
 * the same closing fragment. The command's text is replaced between executions, so each statement
 * runs before the next assignment.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class ReportingSchemaScripts
{
	public static void BuildReportingSchema(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		// numberFormat affects only this text. With 1E+08 in general format it yields the same
		// digits in any culture, because there is no fraction or group separator.
		string numberText = StringTable.pao(117477) + 1E+08.ToString(numberFormat);
		string columnText = StringTable.pao(117499);
		string tableText = StringTable.pao(117488);
		command.CommandText = StringTable.pao(118020) + tableText + StringTable.pao(118118) + tableText + StringTable.pao(118141) + tableText + StringTable.pao(118132) + columnText + StringTable.pao(118152) + numberText + StringTable.pao(118175) + numberText + StringTable.pao(118166) + numberText + StringTable.pao(118189) + numberText + StringTable.pao(118180) + numberText + StringTable.pao(118203) + numberText + StringTable.pao(118194) + columnText + StringTable.pao(118214) + columnText + StringTable.pao(118234) + columnText + StringTable.pao(118254) + columnText + StringTable.pao(118242) + numberText + StringTable.pao(118265) + numberText + StringTable.pao(118256) + columnText + StringTable.pao(117764) + columnText + StringTable.pao(117784);
		command.ExecuteNonQuery();
		// The second statement opens with the column fragment and places the table fragment in two
		// spots among the numeric texts.
		command.CommandText = StringTable.pao(117782) + columnText + StringTable.pao(117876) + numberText + StringTable.pao(117899) + numberText + StringTable.pao(117890) + tableText + StringTable.pao(117913) + numberText + StringTable.pao(117904) + numberText + StringTable.pao(117927) + numberText + StringTable.pao(117950) + numberText + StringTable.pao(117941) + numberText + StringTable.pao(117964) + numberText + StringTable.pao(117955) + numberText + StringTable.pao(117978) + numberText + StringTable.pao(117969) + numberText + StringTable.pao(117992) + numberText + StringTable.pao(118015) + numberText + StringTable.pao(118006) + numberText + StringTable.pao(118541) + numberText + StringTable.pao(118532) + numberText + StringTable.pao(118555) + columnText + StringTable.pao(118575) + tableText + StringTable.pao(118566) + columnText + StringTable.pao(118585) + columnText + StringTable.pao(117784);
		command.ExecuteNonQuery();
	}
}
