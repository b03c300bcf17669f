/*
 * On Desktop only, runs one fixed statement from the string table, then a second statement built
 * from table fragments around two looked-up texts. The first of those texts is inserted three
 * times.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class CommandTextScripts
{
	public static void ApplyCommandText(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		string firstText = StringTable.pao(115087);
		string secondText = StringTable.pao(115074);
		command.CommandText = StringTable.pao(115095);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(115357) + firstText + StringTable.pao(116670) + firstText + StringTable.pao(116660) + firstText + StringTable.pao(116682) + secondText + StringTable.pao(116701);
		command.ExecuteNonQuery();
	}
}
