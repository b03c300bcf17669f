/*
 * Runs three statements in a fixed order on the given command, with no platform or project checks.
 * The first is a plain table string. The second embeds DateTime.MinValue.Ticks twice. The third
 * places the numeric text, a prefix plus 1E+08 printed as 100000000, between a long series of
 * fragments.
 */
using System;
using System.Data.Common;
using System.Globalization;

internal abstract class DatedUpdateScripts
{
	public static void ExecuteDatedUpdate(DbCommand command, NumberFormatInfo numberFormat)
	{
		string numberText = StringTable.pao(81805) + 1E+08.ToString(numberFormat);
		command.CommandText = StringTable.pao(81796);
		command.ExecuteNonQuery();
		// MinValue.Ticks is 0, which has no sign or separators, so the text inserted twice is
		// always "0".
		command.CommandText = StringTable.pao(81834) + DateTime.MinValue.Ticks.ToString() + StringTable.pao(81467) + DateTime.MinValue.Ticks.ToString() + StringTable.pao(81509);
		command.ExecuteNonQuery();
		command.CommandText = StringTable.pao(81548) + numberText + StringTable.pao(81638) + numberText + StringTable.pao(81660) + numberText + StringTable.pao(81650) + numberText + StringTable.pao(78087) + numberText + StringTable.pao(78112) + numberText + StringTable.pao(78133) + numberText + StringTable.pao(78154) + numberText + StringTable.pao(78174) + numberText + StringTable.pao(78163) + numberText + StringTable.pao(78184) + numberText + StringTable.pao(78205) + numberText + StringTable.pao(78194) + numberText + StringTable.pao(78216) + numberText + StringTable.pao(78237);
		command.ExecuteNonQuery();
	}
}
