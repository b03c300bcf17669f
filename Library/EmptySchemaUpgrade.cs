/*
 * Takes the same arguments as the other schema steps and runs nothing.
 */
using System.Data.Common;
using System.Globalization;

using AlneLor;

internal class EmptySchemaUpgrade
{
    public static void DoNothing(DbCommand command, ProjectType projectType, ProjectPlatform platform, NumberFormatInfo numberFormat)
    {
    }
}
