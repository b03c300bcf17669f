/*
 * For VORSYS projects on any platform, runs a sequence of seven statements, plus an eighth only
 * when the platform is Desktop. Unlike the Desktop-only scripts, the project type is the gate
 * here, and the platform decides only the last statement. Statements are built from string-table
 * fragments around three reusable texts: a numeric text, a column fragment and a table fragment.
 * Many fragment ids recur across statements, so one table entry can shape several of them. Each
 * statement runs before the command's text is replaced.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class VorsysSchemaScripts
{
	public static void CreateVorsysSchema(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		// Only the project type is checked here. Non-VORSYS projects return before any statement
		// is built, whatever the platform.
		if (projectType != ProjectType.VORSYS)
		{
			return;
		}
		// The prefix is followed by 1E+08 in general format, which prints 100000000 with no
		// separators in any culture.
		string numberText = StringTable.pao(75202) + 1E+08.ToString(numberFormat);
		string columnText = StringTable.pao(75224);
		string tableText = StringTable.pao(75243);
		// The first statement begins with the table fragment and then alternates fragments with
		// the numeric text. After one column fragment, it ends with a run of table fragments
		// closed by the shared terminator fragment.
		command.CommandText = StringTable.pao(75232) + tableText + StringTable.pao(74820) + numberText + StringTable.pao(74855) + numberText + StringTable.pao(74879) + numberText + StringTable.pao(74870) + numberText + StringTable.pao(74893) + numberText + StringTable.pao(74884) + numberText + StringTable.pao(74907) + numberText + StringTable.pao(74898) + numberText + StringTable.pao(74921) + numberText + StringTable.pao(74913) + numberText + StringTable.pao(74937) + numberText + StringTable.pao(74928) + numberText + StringTable.pao(74951) + columnText + StringTable.pao(74974) + tableText + StringTable.pao(74962) + tableText + StringTable.pao(74982) + tableText + StringTable.pao(75002) + tableText + StringTable.pao(75534) + tableText + StringTable.pao(75521) + tableText + StringTable.pao(75541) + tableText + StringTable.pao(75561) + tableText + StringTable.pao(75581) + tableText + StringTable.pao(75570) + tableText + StringTable.pao(75590);
		command.ExecuteNonQuery();
		// The second statement reuses most of the first one's fragment ids in the same order and
		// adds a few of its own, so its text closely follows the first's.
		command.CommandText = StringTable.pao(75588) + tableText + StringTable.pao(74820) + numberText + StringTable.pao(74855) + numberText + StringTable.pao(74879) + numberText + StringTable.pao(74870) + numberText + StringTable.pao(75689) + numberText + StringTable.pao(74893) + numberText + StringTable.pao(74884) + numberText + StringTable.pao(74907) + numberText + StringTable.pao(74898) + numberText + StringTable.pao(74921) + numberText + StringTable.pao(74913) + numberText + StringTable.pao(74937) + numberText + StringTable.pao(75681) + tableText + StringTable.pao(75701) + tableText + StringTable.pao(75718) + tableText + StringTable.pao(75002) + tableText + StringTable.pao(75534) + tableText + StringTable.pao(75521) + tableText + StringTable.pao(75541) + tableText + StringTable.pao(75561) + tableText + StringTable.pao(75590);
		command.ExecuteNonQuery();
		// The third statement has its own opening fragments but later reuses several earlier ids,
		// and it also ends with the shared terminator.
		command.CommandText = StringTable.pao(75737) + tableText + StringTable.pao(75320) + numberText + StringTable.pao(75365) + numberText + StringTable.pao(75388) + numberText + StringTable.pao(75379) + numberText + StringTable.pao(75401) + numberText + StringTable.pao(75392) + numberText + StringTable.pao(75415) + numberText + StringTable.pao(75438) + numberText + StringTable.pao(75429) + numberText + StringTable.pao(75452) + numberText + StringTable.pao(75443) + numberText + StringTable.pao(75466) + numberText + StringTable.pao(75457) + numberText + StringTable.pao(75480) + numberText + StringTable.pao(75502) + numberText + StringTable.pao(75505) + numberText + StringTable.pao(74893) + numberText + StringTable.pao(80136) + numberText + StringTable.pao(80159) + numberText + StringTable.pao(80149) + numberText + StringTable.pao(80183) + numberText + StringTable.pao(80205) + numberText + StringTable.pao(80195) + numberText + StringTable.pao(80217) + numberText + StringTable.pao(80239) + numberText + StringTable.pao(80229) + tableText + StringTable.pao(74982) + tableText + StringTable.pao(80249) + tableText + StringTable.pao(75570) + tableText + StringTable.pao(80269) + tableText + StringTable.pao(80257) + tableText + StringTable.pao(80277) + tableText + StringTable.pao(75534) + tableText + StringTable.pao(80297) + tableText + StringTable.pao(80317) + tableText + StringTable.pao(80305) + tableText + StringTable.pao(80324) + tableText + StringTable.pao(80343) + tableText + StringTable.pao(75561) + tableText + StringTable.pao(80364) + tableText + StringTable.pao(75590);
		command.ExecuteNonQuery();
		// The fourth statement mixes table fragments and numeric texts from the start and also
		// ends with the shared terminator.
		command.CommandText = StringTable.pao(80353) + tableText + StringTable.pao(79942) + tableText + StringTable.pao(79962) + numberText + StringTable.pao(80010) + numberText + StringTable.pao(80001) + numberText + StringTable.pao(74884) + numberText + StringTable.pao(80036) + numberText + StringTable.pao(74907) + numberText + StringTable.pao(75002) + tableText + StringTable.pao(80059) + numberText + StringTable.pao(80050) + numberText + StringTable.pao(80073) + numberText + StringTable.pao(80064) + numberText + StringTable.pao(80087) + numberText + StringTable.pao(80110) + numberText + StringTable.pao(74893) + numberText + StringTable.pao(80101) + numberText + StringTable.pao(80124) + numberText + StringTable.pao(74879) + numberText + StringTable.pao(80115) + tableText + StringTable.pao(75521) + tableText + StringTable.pao(75541) + tableText + StringTable.pao(80647) + tableText + StringTable.pao(75681) + tableText + StringTable.pao(80667) + tableText + StringTable.pao(75590);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(80687);
		command.ExecuteNonQuery();
		// The sixth statement uses only fragments around the table text, with no numeric text.
		command.CommandText = StringTable.pao(80720) + tableText + StringTable.pao(75581) + tableText + StringTable.pao(80343) + tableText + StringTable.pao(74982) + tableText + StringTable.pao(80871) + tableText + StringTable.pao(80891) + tableText + StringTable.pao(75590);
		command.ExecuteNonQuery();
		// The seventh statement pairs the table fragment with numeric texts and shares one
		// fragment with the fourth statement, so editing that entry changes both.
		command.CommandText = StringTable.pao(80880) + tableText + StringTable.pao(80471) + tableText + StringTable.pao(80492) + numberText + StringTable.pao(80010) + numberText + StringTable.pao(80484) + numberText + StringTable.pao(75590);
		command.ExecuteNonQuery();
		// Only this last statement depends on the platform. On other platforms the method ends
		// after the seventh statement.
		if (platform == ProjectPlatform.Desktop)
		{
			// Unlike the others, this statement ends with its own closing fragment rather than the
			// shared terminator.
			command.CommandText = StringTable.pao(80508) + tableText + StringTable.pao(80623) + tableText + StringTable.pao(80364) + tableText + StringTable.pao(80612);
			command.ExecuteNonQuery();
		}
	}
}
