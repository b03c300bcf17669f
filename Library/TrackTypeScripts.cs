/*
 * Runs two fixed string-table statements only for Desktop projects whose type is TRACK or GEONAV.
 * If either check fails, the method returns before the command is touched.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class TrackTypeScripts
{
	public static void UpdateTrackTypeFlags(DbCommand cmd, ProjectType type, ProjectPlatform platform, NumberFormatInfo nfi)
	{
		if (platform != ProjectPlatform.Desktop)
		{
			return;
		}
		if (type != ProjectType.TRACK && type != ProjectType.GEONAV)
		{
			return;
		}
		cmd.CommandText = StringTable.pao(77836);
		cmd.ExecuteNonQuery();
		cmd.CommandText = StringTable.pao(77922);
		cmd.ExecuteNonQuery();
	}
}
