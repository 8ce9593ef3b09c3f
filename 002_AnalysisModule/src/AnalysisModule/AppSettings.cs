namespace LANTENOR.IDBAnalyzer.AnalysisModule
{
    /// <summary>
    /// Names the Analysis module compares with: the statistical package (data provider name),
    /// the names of the variable groups, and the messages sent to the shell.
    /// The independents of a regression are one group with two sub-groups: the categorical variables
    /// (with their contrasts and interactions) and the continuous ones (with the interactions with plausible values).
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// This is read from the resources on each access and compared with the selected data
        /// provider's name.
        /// </summary>
        public static string Spss_Settings => Contracts.Properties.Resource.DataProvider_SPSS;
        public static string R_Settings => Contracts.Properties.Resource.DataProvider_R;
        public const string IndependentVariables = "Independent Variables";
        public const string CategoricalVariables = "Categorical Variables";
        public const string ContinuousVariables = "Continuous Variables";
        /// <summary>
        /// Message names are matched by their exact text, so the sender and receiver must use the
        /// same constant.
        /// </summary>
        public const string VariablesChanged = "VariableGroups";
        /// <summary>
        /// This has the same text as CreateSyntaxMessage, so a receiver cannot tell the two
        /// messages apart by name.
        /// </summary>
        public const string NewAnalysisMessage = "OpenMainModuleView";
        public const string CreateSyntaxMessage = "OpenMainModuleView";
    }

    /// <summary>
    /// Last letter of the syntax file's extension, put back on the name without it (StartAnalysis_Executed).
    /// </summary>
    public static class SpssSyntaxFiles
    {
        public const string ModelRf = "s";
        /// <summary>
        /// This is an alias of ModelRf, so changing ModelRf changes both.
        /// </summary>
        public const string WeighCases = ModelRf;
    }

    public static class RSyntaxFiles
    {
        /// <summary>
        /// R uses an upper-case letter, unlike the SPSS and SAS entries.
        /// </summary>
        public const string ModelRf = "R";
        public const string WeighCases = ModelRf;
    }

    public static class SasSyntaxFiles
    {
        public const string ModelRf = "s";
        public const string WeighCases = ModelRf;
        public const string Syntax = ModelRf;
    }

    /// <summary>
    /// Names of the option check-box groups.
    /// </summary>
    public static class VariableGroupNameEnum
    {
        /// <summary>
        /// Each value equals its constant name, and code that compares group names relies on this
        /// exact text.
        /// </summary>
        public const string ExcludingMissingValues = "ExcludingMissingValues";
        public const string OnlyTwoGroups = "OnlyTwoGroups";
        public const string ReportCasesWithMissings = "ReportCasesWithMissings";
    }
}
