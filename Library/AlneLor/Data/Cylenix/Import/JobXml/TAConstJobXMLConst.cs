namespace AlneLor.Data.Cylenix.Import.JobXml
{
    /// <summary>
    /// Element names and values of the TA track job file that the track import classifies its
    /// point records by: offline pass-over records and the station results they refer to.
    /// </summary>
    public static class TAConstJobXMLConst
    {
        public const string XML_ATTR_VALUE_UEBERFAHRUNG = "Ueberfahrung";
        public const string XML_ATTR_VALUE_OFFLINE = "Offline";
        public const string XML_ATTR_VALUE_NONE = "None";

        public const string XPATH_RESULTREF_STATIONERGEBNIS = "Stationergebnis/ResultRef";
        public const string XML_ATTR_ID_REF = "IdRef";
        public const string XPATH_SETTINGREF_ZIELPUNKTGRUPPE = "SettingRef/Zielpunktgruppe";

        public const string XML_ATTR_TYPE_RESULT_BOHRBILD = "Bohrbild";
        public const string XML_ATTR_TYPE_RESULT_CUSTOM1 = "Custom1";
        public const string XML_ATTR_TYPE_RESULT_CUSTOM2 = "Custom2";
        public const string XML_ATTR_TYPE_RESULT_TOPO = "Topo";
    }
}
