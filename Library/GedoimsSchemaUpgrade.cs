/*
 * Runs the object statements for GEDOIMS projects only; other project types return before anything
 * runs. Each statement is joined from StringTable fragments, a shared fragment, and a fragment
 * followed by 100000000 formatted with the caller's NumberFormatInfo. Eleven statements run for
 * every platform, and two more follow when the platform value is 0. They execute in order on one
 * command, and a failure throws out of the method, leaving the statements after it unrun.
 */
using System.Data.Common;
using System.Globalization;
using System.Text;

using AlneLor;

internal class GedoimsSchemaUpgrade
{
    public static void CreateGedoimsObjects(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
    {
        // The return comes before any fragment lookup, so non-GEDOIMS projects cause no
        // StringTable access and no database call.
        if (projectType != ProjectType.GEDOIMS)
            return;

        // 100000000d formatted through a provider with no format string gives the digits
        // "100000000", so numbered is fragment 67081 followed by those digits.
        var numbered = StringTable.pao(67081) + 100000000d.ToString(numberFormat);
        var part = StringTable.pao(67103);

        Run(command, 67092, part, 67230, part, 67219, part, 67240, part, 67260, part, 67249, part, 67266, part, 67285, part, 67304, part, 67323, part, 67312, part, 71941);
        Run(command, 71939, part, 72041, numbered, 72058, part, 72079, part, 72068, part, 72088, part, 67219, part, 72108, part, 72096, part, 72115, part, 72134, part, 72154, part, 67260, part, 67249, part, 67266, part, 72174, part, 67304, part, 72161, part, 67323, part, 67312, part, 71941);
        // This statement is a single fragment with no shared values, so its text does not vary
        // with the arguments.
        Run(command, 72181);
        Run(command, 71773, part, 71842, part, 71863, part, 71883, part, 71889, numbered, 71913, numbered, 71904, numbered, 71928, numbered, 72463, numbered, 72454, numbered, 72477, numbered, 72468, numbered, 72492, part, 72481, part, 72501, part, 72522, part, 72542, part, 72108, part, 72096, part, 72115, part, 72134, part, 72154, part, 67260, part, 72529, part, 67323, part, 71941);
        Run(command, 72549, numbered, 72644, numbered, 72667, numbered, 71913, numbered, 71904, numbered, 72477, numbered, 72684, part, 72691, numbered, 72202, numbered, 72192, numbered, 72215, numbered, 72238, numbered, 72108, part, 72096, part, 72115, part, 72134, part, 72154, part, 72229, part, 71863, part, 67323, part, 71941);
        Run(command, 72249, part, 72348, part, 72382, numbered, 72373, numbered, 72192, numbered, 72215, numbered, 72396, part, 67323, part, 71941);
        Run(command, 72384, numbered, 73016, numbered, 73039, numbered, 73030, numbered, 73053, numbered, 73044, numbered, 73067, numbered, 73058, part, 72396, part, 67323, part, 71941);
        Run(command, 73078, part, 73175, part, 67323, part, 71941);
        Run(command, 73193, numbered, 72796, numbered, 72786, numbered, 72809, numbered, 72800, numbered, 72192, numbered, 72823, numbered, 72396, part, 67323, part, 71941);
        Run(command, 72846, numbered, 72796, numbered, 72917, numbered, 72809, numbered, 72800, numbered, 72192, numbered, 72823, numbered, 72956, numbered, 72947, numbered, 73482, numbered, 73473, numbered, 73496, numbered, 73519, numbered, 73511, numbered, 73535, numbered, 73527, numbered, 73550, numbered, 73541, numbered, 73564, numbered, 73555, numbered, 73578, numbered, 73569, numbered, 73591, numbered, 73613, numbered, 73603, numbered, 73626, numbered, 73616, numbered, 72396, part, 73639, part, 73659, part, 72108, part, 73679, part, 67323, part, 71941);
        Run(command, 73667, part, 72917, numbered, 72809, numbered, 72800, numbered, 73255, numbered, 73277, numbered, 73267, numbered, 72823, numbered, 72192, numbered, 73289, numbered, 73639, part, 73311, part, 73299, part, 67323, part, 71941);

        // Platform value 0 only; these two statements run after all the others, so anything they
        // rely on from the earlier statements already exists by then.
        if (platform == 0)
        {
            Run(command, 73319, part, 67323, part, 71941);
            Run(command, 73415, part, 69931, part, 73016, numbered, 72192, numbered, 72215, numbered, 72396, part, 69943, part, 67323, part, 71941);
        }
    }

    /// <summary>
    /// Concatenates the parts, sets CommandText and executes it immediately. The affected-row count
    /// is ignored, and the CommandText set here stays on the caller's command afterwards.
    /// </summary>
    private static void Run(DbCommand command, params object[] parts)
    {
        var text = new StringBuilder();
        foreach (var part in parts)
            text.Append(part is int id ? StringTable.pao(id) : (string)part);
        command.CommandText = text.ToString();
        command.ExecuteNonQuery();
    }
}
