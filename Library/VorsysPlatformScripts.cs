/*
 * Executes two statements on Desktop and nothing on other platforms. The first joins a long run of
 * string-table fragments, each followed by the numeric text (a prefix plus 1E+08, printed as
 * 100000000), and then a run of fixed column fragments. The second is short and reuses one of the
 * first statement's fragments around two column fragments. They run in that order on the shared
 * command.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class VorsysPlatformScripts
{
	public static void AddVorsysSyncColumns(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		string numberText = StringTable.pao(80635) + 1E+08.ToString(numberFormat);
		string columnText = StringTable.pao(80625);
		// Every numeric text here is the same string built once above, so all these insertions are
		// identical and only the surrounding table entries differ.
		command.CommandText = StringTable.pao(81158) + numberText + StringTable.pao(81273) + numberText + StringTable.pao(81264) + numberText + StringTable.pao(81286) + numberText + StringTable.pao(81308) + numberText + StringTable.pao(81298) + numberText + StringTable.pao(81320) + numberText + StringTable.pao(81342) + numberText + StringTable.pao(81332) + numberText + StringTable.pao(81354) + numberText + StringTable.pao(81344) + numberText + StringTable.pao(81366) + numberText + StringTable.pao(81388) + numberText + StringTable.pao(81378) + numberText + StringTable.pao(81400) + numberText + StringTable.pao(80910) + numberText + StringTable.pao(80900) + numberText + StringTable.pao(80922) + numberText + StringTable.pao(80912) + numberText + StringTable.pao(80934) + numberText + StringTable.pao(80956) + numberText + StringTable.pao(80946) + numberText + StringTable.pao(80968) + numberText + StringTable.pao(80990) + numberText + StringTable.pao(80980) + numberText + StringTable.pao(81002) + numberText + StringTable.pao(80992) + numberText + StringTable.pao(81014) + columnText + StringTable.pao(81100) + columnText + StringTable.pao(81117) + columnText + StringTable.pao(81135) + columnText + StringTable.pao(81122) + columnText + StringTable.pao(81140) + columnText + StringTable.pao(81673);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(81671) + columnText + StringTable.pao(81140) + columnText + StringTable.pao(81785);
		command.ExecuteNonQuery();
	}
}
