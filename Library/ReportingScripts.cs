/*
 * On Desktop only, executes two statements built from string-table fragments, a numeric text and a
 * fixed column fragment. The numeric text is a table prefix followed by 1E+08 formatted through
 * numberFormat, which comes out as 100000000. The first statement puts its numeric texts before
 * its column fragments. The second opens with a column fragment, runs a long series of numeric
 * texts, and closes with the same two final fragments as the first.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class ReportingScripts
{
	public static void BuildReportingScript(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		string numberText = StringTable.pao(79534) + 1E+08.ToString(numberFormat);
		string columnText = StringTable.pao(79524);
		command.CommandText = StringTable.pao(79545) + numberText + StringTable.pao(117008) + numberText + StringTable.pao(117031) + numberText + StringTable.pao(117054) + numberText + StringTable.pao(117045) + numberText + StringTable.pao(117068) + columnText + StringTable.pao(117056) + columnText + StringTable.pao(117076) + columnText + StringTable.pao(117096);
		command.ExecuteNonQuery();
		// This statement is set only after the first one has executed, since both use this one
		// command object.
		command.CommandText = StringTable.pao(117094) + columnText + StringTable.pao(117185) + numberText + StringTable.pao(117224) + numberText + StringTable.pao(117247) + numberText + StringTable.pao(117237) + numberText + StringTable.pao(116747) + numberText + StringTable.pao(116737) + numberText + StringTable.pao(116760) + numberText + StringTable.pao(116783) + numberText + StringTable.pao(116774) + numberText + StringTable.pao(116797) + numberText + StringTable.pao(116788) + numberText + StringTable.pao(116811) + numberText + StringTable.pao(116802) + numberText + StringTable.pao(116825) + numberText + StringTable.pao(116816) + numberText + StringTable.pao(116839) + numberText + StringTable.pao(116862) + numberText + StringTable.pao(116853) + numberText + StringTable.pao(116876) + numberText + StringTable.pao(116866) + numberText + StringTable.pao(116888) + numberText + StringTable.pao(116911) + numberText + StringTable.pao(116902) + columnText + StringTable.pao(117076) + columnText + StringTable.pao(117096);
		command.ExecuteNonQuery();
	}
}
