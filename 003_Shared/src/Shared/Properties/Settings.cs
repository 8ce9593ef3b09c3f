/*
 * Exposes the shared application settings as read-only string properties over
 * ApplicationSettingsBase. Each getter looks the value up by the property's name and casts it to
 * string. When the configuration file does not set a value, the one in the property's
 * DefaultSettingValue attribute is used. Default hands out one synchronized instance for the
 * process.
 */
namespace LANTENOR.IDBAnalyzer.Shared.Properties
{
    /// <summary>
    /// The application settings of the shared part (as the settings designer writes them, but public,
    /// since the other parts read them).
    /// </summary>
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so its indexer can be used from several threads. The
        /// field is set once, when the class is first used.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Application-scoped settings are read-only at run time, which is why no property has a
        /// setter. The indexer key must equal the property name, or the lookup throws
        /// SettingsPropertyNotFoundException.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.0.0")]
        public string VersionNumber
        {
            get { return ((string)(this["VersionNumber"])); }
        }

        /// <summary>
        /// The default is a relative path that ends in a .txt file name, so the value points at a
        /// file inside the Help folder, not only at a folder.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Help\\IDB Analyzer Help.txt")]
        public string HelpDirectory
        {
            get { return ((string)(this["HelpDirectory"])); }
        }

        /// <summary>
        /// The default is one space, kept apart from R_CV_SEPARATOR, whose default is a comma.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(" ")]
        public string CV_SEPARATOR
        {
            get { return ((string)(this["CV_SEPARATOR"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string R_CV_SEPARATOR
        {
            get { return ((string)(this["R_CV_SEPARATOR"])); }
        }

        /// <summary>
        /// R_TRUE and R_FALSE default to the spelling of R's logical constants TRUE and FALSE.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TRUE")]
        public string R_TRUE
        {
            get { return ((string)(this["R_TRUE"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("FALSE")]
        public string R_FALSE
        {
            get { return ((string)(this["R_FALSE"])); }
        }

        /// <summary>
        /// The default "PLUMBER" differs from the property name, as do those of CIV1BCG,
        /// TIMSSAdvanced, CNTRYUserMiss and CNTRYAllValid. Callers must compare with the value, not
        /// the name.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PLUMBER")]
        public string INTERCENSAL_PLUMBER
        {
            get { return ((string)(this["INTERCENSAL_PLUMBER"])); }
        }

        /// <summary>
        /// TIM1 through ST3 default to their own property names.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TIM1")]
        public string TIM1
        {
            get { return ((string)(this["TIM1"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TIMSS")]
        public string TIMSS
        {
            get { return ((string)(this["TIMSS"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TIMSSA")]
        public string TIMSSA
        {
            get { return ((string)(this["TIMSSA"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TIMSSC")]
        public string TIMSSC
        {
            get { return ((string)(this["TIMSSC"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CIV1")]
        public string CIV1
        {
            get { return ((string)(this["CIV1"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ICC1")]
        public string ICC1
        {
            get { return ((string)(this["ICC1"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PIR1")]
        public string PIR1
        {
            get { return ((string)(this["PIR1"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ST3")]
        public string ST3
        {
            get { return ((string)(this["ST3"])); }
        }

        /// <summary>
        /// Key and property are CIV1BCG, but the default value is just "BCG".
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BCG")]
        public string CIV1BCG
        {
            get { return ((string)(this["CIV1BCG"])); }
        }

        /// <summary>
        /// The default is "Advanced", not the full property name.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Advanced")]
        public string TIMSSAdvanced
        {
            get { return ((string)(this["TIMSSAdvanced"])); }
        }

        /// <summary>
        /// CNTRYUserMiss and CNTRYAllValid default to the upper-case form of the part of their name
        /// after CNTRY.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("USERMISS")]
        public string CNTRYUserMiss
        {
            get { return ((string)(this["CNTRYUserMiss"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ALLVALID")]
        public string CNTRYAllValid
        {
            get { return ((string)(this["CNTRYAllValid"])); }
        }
    }
}
