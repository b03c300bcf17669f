/*
 * Hands the command to TrackSurveyTables.CreateTables only when the project type is TRACKSURVEY
 * and the platform is Desktop. Every other combination returns.
 */
using System.Data.Common;
using System.Globalization;
using AlneLor;

internal class TrackSurveySetup
{
	public static void CreateTrackSurveyTables(DbCommand cmd, ProjectType type, ProjectPlatform platform, NumberFormatInfo nfi)
	{
		if (type != ProjectType.TRACKSURVEY || platform != ProjectPlatform.Desktop)
		{
			return;
		}
		global::AlneLor.Data.TrackSurvey.Ado.TrackSurveyTables.CreateTables(cmd);
	}
}
