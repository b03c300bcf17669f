/*
 * On Desktop only, runs two statements built by joining string-table fragments with four kinds of
 * inserted text: a numeric text, a fixed column fragment, a zero timestamp text and the integer
 * value of Side.NONE. The first statement begins with the column fragment and then alternates
 * fragments with numeric texts. The second is much longer, repeats many of the first statement's
 * fragments in a new order, and carries the other three texts near its end. The one command is
 * reused, so the first statement executes before its text is replaced.
 */
using System;
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class VorsysDataScripts
{
	public static void CreateVorsysDataTables(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		// The prefix is followed by 1E+08. The general format prints 100000000 with no separators,
		// so the culture in numberFormat does not change these digits.
		string numberText = StringTable.pao(119629) + 1E+08.ToString(numberFormat);
		string columnText = StringTable.pao(119619);
		// This uses the same prefix as numberText but appends DateTime.MinValue.Ticks, which is 0,
		// so the result is that prefix followed by "0".
		string stampText = StringTable.pao(119629) + DateTime.MinValue.Ticks.ToString();
		// The fragment ids in this statement appear again in the second statement, so editing one
		// table entry changes both statements.
		command.CommandText = StringTable.pao(119640) + columnText + StringTable.pao(119771) + numberText + StringTable.pao(119763) + numberText + StringTable.pao(119787) + numberText + StringTable.pao(119779) + numberText + StringTable.pao(119803) + numberText + StringTable.pao(119795) + numberText + StringTable.pao(119307) + numberText + StringTable.pao(119299) + numberText + StringTable.pao(119323) + numberText + StringTable.pao(119315) + numberText + StringTable.pao(119339) + numberText + StringTable.pao(119331) + numberText + StringTable.pao(119355) + numberText + StringTable.pao(119347) + numberText + StringTable.pao(119371) + numberText + StringTable.pao(119363);
		command.ExecuteNonQuery();
		// Side.NONE is converted twice with Convert.ToInt32 and written in decimal, so the
		// statement holds its underlying integer rather than its name. The timestamp text comes
		// before these values, and column fragments close the statement.
		command.CommandText = StringTable.pao(119383) + numberText + StringTable.pao(119489) + numberText + StringTable.pao(119513) + numberText + StringTable.pao(119779) + numberText + StringTable.pao(119795) + numberText + StringTable.pao(119315) + numberText + StringTable.pao(119803) + numberText + StringTable.pao(119307) + numberText + StringTable.pao(119771) + numberText + StringTable.pao(119763) + numberText + StringTable.pao(119787) + numberText + StringTable.pao(119355) + numberText + StringTable.pao(119347) + numberText + StringTable.pao(119504) + numberText + StringTable.pao(119299) + numberText + StringTable.pao(119323) + numberText + StringTable.pao(119339) + numberText + StringTable.pao(119331) + numberText + StringTable.pao(119371) + numberText + StringTable.pao(119528) + numberText + StringTable.pao(119520) + numberText + StringTable.pao(119544) + numberText + StringTable.pao(119536) + numberText + StringTable.pao(120072) + numberText + StringTable.pao(120064) + numberText + StringTable.pao(120087) + numberText + StringTable.pao(120110) + numberText + StringTable.pao(120101) + numberText + StringTable.pao(120124) + numberText + StringTable.pao(120115) + numberText + StringTable.pao(120138) + numberText + StringTable.pao(120129) + numberText + StringTable.pao(120152) + numberText + StringTable.pao(120175) + numberText + StringTable.pao(120166) + numberText + StringTable.pao(120189) + numberText + StringTable.pao(120180) + numberText + StringTable.pao(120203) + numberText + StringTable.pao(120194) + numberText + StringTable.pao(120217) + numberText + StringTable.pao(120208) + numberText + StringTable.pao(120231) + numberText + StringTable.pao(120254) + numberText + StringTable.pao(120245) + numberText + StringTable.pao(120268) + numberText + StringTable.pao(120259) + numberText + StringTable.pao(120282) + numberText + StringTable.pao(120273) + numberText + StringTable.pao(120296) + numberText + StringTable.pao(120319) + numberText + StringTable.pao(120310) + numberText + StringTable.pao(119821) + numberText + StringTable.pao(119812) + numberText + StringTable.pao(119835) + numberText + StringTable.pao(119826) + numberText + StringTable.pao(119849) + numberText + StringTable.pao(119840) + numberText + StringTable.pao(119863) + numberText + StringTable.pao(119886) + numberText + StringTable.pao(119877) + numberText + StringTable.pao(119900) + numberText + StringTable.pao(119891) + numberText + StringTable.pao(119914) + numberText + StringTable.pao(119906) + numberText + StringTable.pao(119929) + numberText + StringTable.pao(119920) + numberText + StringTable.pao(119943) + numberText + StringTable.pao(119966) + numberText + StringTable.pao(119957) + numberText + StringTable.pao(119980) + numberText + StringTable.pao(119970) + numberText + StringTable.pao(119993) + numberText + StringTable.pao(119984) + numberText + StringTable.pao(120007) + stampText + StringTable.pao(120026) + columnText + StringTable.pao(120045) + Convert.ToInt32(Side.NONE).ToString() + StringTable.pao(120056) + Convert.ToInt32(Side.NONE).ToString() + StringTable.pao(120578) + columnText + StringTable.pao(120597) + columnText + StringTable.pao(120616);
		// If this call throws, the first statement has already run, and this method does not
		// revert it.
		command.ExecuteNonQuery();
	}
}
