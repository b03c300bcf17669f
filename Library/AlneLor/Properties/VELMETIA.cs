namespace AlneLor.Properties
{
    /// <summary>
    /// Date formats of the job files: DateFormat ("2009-03-24T08:03") and the German form
    /// DateFormatDE ("24.03.2009 08:03").
    /// </summary>
    internal static class VELMETIA
    {
        public const string DateFormat = "yyyy-MM-ddTHH:mm";
        public const string DateFormatDE = "dd.MM.yyyy HH:mm";
    }
}
