using AlneLor.Data.Cylenix.Import.JobXml.Enums;

internal static class RecordMethodParser
{
    /// <summary>
    /// converts the text of a point record method
    /// </summary>
    /// <param name="method">method text</param>
    /// <returns>record method or Unsupported</returns>
    public static TAPointRecordMethod ParseRecordMethod(string method)
    {
        // method must not be null, because Trim throws NullReferenceException on null. Lowering
        // uses the current culture, so the table strings must be lowercase to match.
        string value = method.Trim().ToLower();

        // A string of only whitespace becomes empty after Trim and is reported as Unsupported.
        if (string.IsNullOrEmpty(value))
            return TAPointRecordMethod.Unsupported;

        if (value == StringTable.pao(149764))
            return TAPointRecordMethod.Coordinates;
        if (value == StringTable.pao(149784))
            return TAPointRecordMethod.DirectReading;
        if (value == StringTable.pao(149802))
            return TAPointRecordMethod.AngleOnly;
        if (value == StringTable.pao(149792))
            return TAPointRecordMethod.HorizontalAngleOnly;

        return TAPointRecordMethod.Unsupported;
    }

    /// <summary>
    /// weight of a record method
    /// </summary>
    /// <param name="method">record method</param>
    /// <returns>2 for horizontal angle only, 3 otherwise</returns>
    public static int GetRecordMethodWeight(TAPointRecordMethod method)
    {
        // Every method except HorizontalAngleOnly weighs 3, including Unsupported.
        int weight = 3;
        if (method == TAPointRecordMethod.HorizontalAngleOnly)
            weight = 2;

        return weight;
    }
}
