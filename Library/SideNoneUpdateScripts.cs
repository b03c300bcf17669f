/*
 * On Desktop only, executes a fixed table statement, then one that inserts Side.NONE as its
 * integer text between two fragments. Other platforms return with the command untouched.
 */
using System;
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class SideNoneUpdateScripts
{
	public static void UpdateSideNoneText(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		command.CommandText = StringTable.pao(122102);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(122791) + Convert.ToInt32(Side.NONE).ToString() + StringTable.pao(119095);
		command.ExecuteNonQuery();
	}
}
