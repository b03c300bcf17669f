/*
 * On Desktop, runs a fixed statement, then a second one that embeds the integer value of
 * Side.NONE. That value is converted by Convert.ToInt32 and written as decimal text.
 */
using System;
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class SideNoneScripts
{
	public static void SetNoneSideText(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		command.CommandText = StringTable.pao(116922);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(117689) + Convert.ToInt32(Side.NONE).ToString() + StringTable.pao(117479);
		command.ExecuteNonQuery();
	}
}
