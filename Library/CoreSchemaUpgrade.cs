/*
 * Builds and runs the core series of statements on the given command for every project type, then
 * seven more when the platform value is 0. Each statement's text joins StringTable fragments,
 * looked up by id, with three shared strings. One of those strings is a fragment followed by
 * 100000000 formatted with the supplied NumberFormatInfo. The statements run one at a time in the
 * order listed, on the same command. An exception from any of them propagates out of this method,
 * so the later statements are not run and the earlier ones are not undone here.
 */
using System.Data.Common;
using System.Globalization;
using System.Text;

using AlneLor;

internal class CoreSchemaUpgrade
{
    /// <summary>
    /// projectType is never read; only platform decides whether the extra block runs.
    /// </summary>
    public static void CreateCoreSchema(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
    {
        // A double formatted with a provider and no format string uses general formatting, so
        // 100000000d becomes the digits "100000000". Only the provider's symbols could differ, and
        // this positive whole number uses none.
        var numbered = StringTable.pao(91435) + 100000000d.ToString(numberFormat);
        var part1 = StringTable.pao(91425);
        var part2 = StringTable.pao(91444);
        var part3 = StringTable.pao(91465);

        // Run executes each statement as soon as its text is built, so the order of these calls is
        // the order the database sees them; moving a line changes what exists when later
        // statements run.
        Run(command, 91485, part2, 91593, part2, 91609, part2, 91625, part2, 91641, part2, 91146, part2, 91164, part2, 91182, part2, 91199, part2, 91184, part2, 91201, part2, 91218, part2, 91235, part2, 91255, part2, 91272, part2, 91289, part2, 91308, part2, 91327, part1, 91316, part2, 91368, part2, 91387, part2, 91376);
        Run(command, 91917, part3, 91985, part2, 92002, part2, 91376);
        Run(command, 92022, part2, 92116, part2, 92135, numbered, 92156, numbered, 92145, numbered, 91655, numbered, 91672, part2, 91688, part2, 91705, numbered, 91722, numbered, 91741, numbered, 91759, numbered, 91746, numbered, 91769, numbered, 91791);
        Run(command, 91789, part3, 92002, part2, 91791);
        Run(command, 91886, part2, 92116, part2, 92135, numbered, 96585, numbered, 96606, numbered, 91791);
        Run(command, 96595, part3, 92002, part2, 91791);
        Run(command, 96696, part2, 92116, part2, 92135, numbered, 96279, numbered, 96297, numbered, 96317, numbered, 96335, numbered, 96323, numbered, 96343, part2, 91387, part2, 96357, part2, 91791);
        Run(command, 96376, part3, 91985, part2, 92002, part2, 96477, part2, 96464);
        Run(command, 96493, part2, 92135, numbered, 97110, numbered, 97131, numbered, 97151, numbered, 97141, numbered, 97160, numbered, 97181, numbered, 97170, numbered, 97188, numbered, 91791);
        Run(command, 97205, part3, 96794, part2, 91985, part2, 92002, part2, 96810, part2, 91791);
        Run(command, 96831, part2, 92116, part2, 96926, part3, 96915, part3, 96936, part3, 92135, numbered, 97110, numbered, 97131, numbered, 92156, numbered, 91387, part2, 96958);
        Run(command, 96955, part3, 91387, part2, 96958);
        Run(command, 97540, part2, 97640, numbered, 97663, numbered, 97654, numbered, 97678, numbered, 97670, part2, 91387, part2, 91791);
        Run(command, 97691, part3, 91791);
        Run(command, 97762, part2, 97640, numbered, 97350, part2, 97370, part2, 97391, part3, 97383, part2, 91791);
        Run(command, 97404, part3, 97501, part3, 91791);
        Run(command, 97491, part3, 98104, part3, 98127, part2, 98115, part2, 91387, part2, 91791);
        Run(command, 98134, numbered, 98127, part2, 97350, part2, 98250, part2, 91387, part2, 98270);
        Run(command, 98259, part2, 97842, part2, 97862, part3, 97874, part2, 97350, part2, 97894, part2, 97915, part2, 97935, part3, 98127, part2, 96810, part2, 91387, part2, 91791);
        Run(command, 97927, part3, 91387, part2, 91791);
        Run(command, 98028, part2, 97640, numbered, 97663, numbered, 94540, numbered, 94531, part3, 91387, part2, 91791);
        Run(command, 94555, part3, 91387, part2, 91791);
        Run(command, 94624, part2, 94239, part3, 94231, part3, 97640, numbered, 97663, numbered, 94254, numbered, 94245, part2, 94265, part2, 91387, part2, 91791);

        // Only the platform value 0 gets these seven further statements; for any other value the
        // method ends after the statements above.
        if (platform == 0)
        {
            Run(command, 94285, part3, 94359, part2, 94380, part2, 94369, part2, 94390, part2, 94411, part2, 91387, part2, 97894, part2, 91791);
            Run(command, 94400, part3, 92002, part2, 91791);
            Run(command, 95017, numbered, 95145, numbered, 95136, numbered, 95159, numbered, 94540, numbered, 95182, numbered, 95173, numbered, 95195, numbered, 95185, numbered, 95207, numbered, 95229, numbered, 95221, part2, 94730, part2, 97670, part2, 91791);
            Run(command, 94751);
            Run(command, 94843, numbered, 94972, numbered, 97670, part2, 94964, numbered, 97654, numbered, 95229, numbered, 97678, numbered, 94390, part2, 91791);
            Run(command, 95500, part3, 95572, part2, 91387, part2, 91791);
            Run(command, 95593, part2, 95692, part3, 95684, numbered, 95707, numbered, 95698, numbered, 95721, numbered, 95712, part3, 95736, numbered, 95159, numbered, 95247, numbered, 91791);
        }
    }

    /// <summary>
    /// Concatenates the parts into one text, stores it in CommandText, replacing the previous
    /// statement, and executes it at once. The number of affected rows that ExecuteNonQuery returns
    /// is discarded.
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
