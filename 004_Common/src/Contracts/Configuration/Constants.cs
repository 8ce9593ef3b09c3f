namespace LANTENOR.IDBAnalyzer.Contracts.Configuration
{
    /// <summary>
    /// Names of the files kept in the user's application data folder (Settings.InstallationDirectory).
    /// </summary>
    public static class Constants
    {
        public const string COUNTRY_XML_FILENAME = "CountryList.xml";
        public const string USERCONFIG_XML_FILENAME = "UserConfiguration.xml";

        // Survey codes (first letter / letters 2-3 of an analysis file's IDBID) of the studies whose analysis types are filtered.
        public const string NAEP = "N";
        public const string NAEP_4 = "04";
        public const string NAEP_8 = "08";
        public const string NAEP_12 = "12";
        public const string ELS2017 = "E";
        public const string ELS2017HS = "ELS2017HS";
        public const string ELS2017EIGHTH = "08";
    }
}
