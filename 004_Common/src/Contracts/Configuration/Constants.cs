namespace LANTENOR.IDBAnalyzer.Contracts.Configuration
{
    /// <summary>
    /// Names of the files kept in the user's application data folder (Settings.InstallationDirectory).
    /// </summary>
    public static class Constants
    {
        public const string COUNTRY_XML_FILENAME = "CountryList.xml";
        public const string USERCONFIG_XML_FILENAME = "UserConfiguration.xml";
    }
}
