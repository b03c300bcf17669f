/*
 * On Desktop only, runs a fixed string-table statement, then a second statement that wraps one
 * looked-up text between two table fragments. Other platforms skip both statements.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class PendingTextScripts
{
	public static void ApplyPendingText(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		string nameText = StringTable.pao(116699);
		command.CommandText = StringTable.pao(116688);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(121614) + nameText + StringTable.pao(122179);
		command.ExecuteNonQuery();
	}
}
