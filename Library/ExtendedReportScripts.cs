/*
 * Builds and runs two long statements on Desktop only and leaves other platforms alone. Each is
 * joined from string-table fragments, with the numeric text (a table prefix followed by 1E+08,
 * printed as 100000000) between most of them and a fixed fragment near the end. The second
 * statement repeats many fragments of the first in a different order, and both end with the same
 * closing fragment.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class ExtendedReportScripts
{
	public static void BuildExtendedReport(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		// This text is built once and reused at every insertion, so both statements carry the same
		// numeric text.
		string numberText = StringTable.pao(119114) + 1E+08.ToString(numberFormat);
		string columnText = StringTable.pao(119104);
		// The first statement opens with the fixed fragment and then alternates fragments with the
		// numeric text. It must run before CommandText is reassigned below, because both
		// statements share one command object.
		command.CommandText = StringTable.pao(119125) + columnText + StringTable.pao(119243) + numberText + StringTable.pao(119235) + numberText + StringTable.pao(119259) + numberText + StringTable.pao(119251) + numberText + StringTable.pao(119275) + numberText + StringTable.pao(119267) + numberText + StringTable.pao(119291) + numberText + StringTable.pao(119283) + numberText + StringTable.pao(118795) + numberText + StringTable.pao(118787) + numberText + StringTable.pao(118811) + numberText + StringTable.pao(118803) + numberText + StringTable.pao(118827) + numberText + StringTable.pao(118819) + numberText + StringTable.pao(118843) + numberText + StringTable.pao(118835) + columnText + StringTable.pao(118856);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(118854) + numberText + StringTable.pao(118962) + numberText + StringTable.pao(119243) + numberText + StringTable.pao(119235) + numberText + StringTable.pao(119259) + numberText + StringTable.pao(118827) + numberText + StringTable.pao(118819) + numberText + StringTable.pao(118843) + numberText + StringTable.pao(119251) + numberText + StringTable.pao(119275) + numberText + StringTable.pao(119267) + numberText + StringTable.pao(119291) + numberText + StringTable.pao(119283) + numberText + StringTable.pao(118795) + numberText + StringTable.pao(118787) + numberText + StringTable.pao(118811) + numberText + StringTable.pao(118803) + numberText + StringTable.pao(118986) + numberText + StringTable.pao(118978) + numberText + StringTable.pao(119002) + numberText + StringTable.pao(118994) + numberText + StringTable.pao(119018) + numberText + StringTable.pao(119010) + numberText + StringTable.pao(119034) + numberText + StringTable.pao(119026) + numberText + StringTable.pao(119561) + numberText + StringTable.pao(119552) + numberText + StringTable.pao(119575) + numberText + StringTable.pao(119598) + numberText + StringTable.pao(119589) + columnText + StringTable.pao(119609) + columnText + StringTable.pao(118856);
		// If this call throws, the first statement has already run, and nothing in this method
		// undoes it.
		command.ExecuteNonQuery();
	}
}
