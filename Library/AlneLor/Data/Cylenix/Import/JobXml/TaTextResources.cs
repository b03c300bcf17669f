namespace AlneLor.Data.Cylenix.Import.JobXml
{
    /// <summary>
    /// Texts of the warnings the JobXML import collects.
    /// </summary>
    public static class TaTextResources
    {
        public static class Message
        {
            public const string TA_DUPLICATE_POINT_NAME = "The point name occurs more than once in the job file; the first point is used.";
        }
    }
}
