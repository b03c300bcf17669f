/*
 * Decides whether a measure line or its info counts as finished: it must be complete and not of
 * survey type RefPointCheckEx.
 */
using AlneLor;
using AlneLor.Data.CylenixIms;
using AlneLor.Data.CylenixIms.Info;

internal class MeasureLineFilter
{
    public static bool IsInfoFinished(MeasureLineInfo info)
    {
        return IsFinished(info.IsComplete, info.SurveyType);
    }

    public static bool IsLineFinished(MeasureLine line)
    {
        return IsFinished(line.IsComplete, line.SurveyType);
    }

    /// <summary>
    /// Both public checks share this rule, so a complete RefPointCheckEx line still returns false.
    /// </summary>
    private static bool IsFinished(bool isComplete, ImsSurveyType surveyType)
    {
        return isComplete && surveyType != ImsSurveyType.RefPointCheckEx;
    }
}
