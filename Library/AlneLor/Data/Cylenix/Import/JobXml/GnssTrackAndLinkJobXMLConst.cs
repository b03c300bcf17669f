namespace AlneLor.Data.Cylenix.Import.JobXml
{
    /// <summary>
    /// Element names and values of the GNSS track job file that the GNSS track import reads its
    /// point records by.
    /// </summary>
    public static class GnssTrackAndLinkJobXMLConst
    {
        public const string XPATH_JOB_DATA_POINTRECORD = "JobData/PointRecord";
        public const string XML_ATTR_ID = "ID";
        public const string XML_ELEMENT_NAME = "Name";

        public const string XML_POINTRECORD_SELECT_METHOD = "Method";
        public const string XML_POINTRECORD_SELECT_SURVEYMETHOD = "SurveyMethod";
        public const string XPATH_MESSUNG_CLASSIFICATION = "Classification";

        public const string XML_ATTR_VALUE_UEBERFAHRUNG = "Ueberfahrung";
        public const string XML_ATTR_VALUE_UEBERFAHRUNG_GNSS = "UeberfahrungGnss";
        public const string XML_ATTR_VALUE_NONE = "None";
        public const string XML_ATTR_VALUE_TOPO = "Topo";

        /// <summary>
        /// Survey methods that count as GNSS; a survey method text containing one of them does.
        /// </summary>
        public static readonly string[] GNSS_SURVEY_METHODS = { "GNSS" };
    }
}
