/*
 * On Desktop only, executes one statement made of three table fragments, with the same looked-up
 * text inserted twice between them. Any other platform returns without touching the command.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class PlatformNoteScripts
{
	public static void AppendPlatformNote(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		string nameText = StringTable.pao(118473);
		command.CommandText = StringTable.pao(118494) + nameText + StringTable.pao(115068) + nameText + StringTable.pao(115057);
		command.ExecuteNonQuery();
	}
}
