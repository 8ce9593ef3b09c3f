/*
 * Study IDs, survey IDs, data provider names and short study codes as plain string constants.
 * Several constants share a value, so a comparison cannot tell those names apart.
 */
namespace LANTENOR.IDBAnalyzer.Contracts.Model
{
    /// <summary>
    /// Study IDs (as in StudyConfiguration.xml), survey IDs, data provider names and IDB file prefixes.
    /// </summary>
    public static class IDBConstants
    {
        public const string ICCSStudyID = "ICCS";
        public const string TALISStudyID = "TALIS";
        public const string TEDSStudyID = "TEDS";
        public const string PIRLSStudyID = "PIRLS";
        public const string PIRLSPrePIRLS2016StudyID = "PIRLSPrePIRLS2016";
        public const string TIMSSStudyID = "TIMSS";
        public const string TIPIStudyID = "TIPI";
        public const string ICILSStudyID = "ICILS";
        public const string TIMSSAdvancedStudyID = "TIMSSADVANCED";
        public const string StartingStrongSurveyStudyID = "STARTINGSTRONG";
        public const string REDSStudyID = "REDS";

        /// <summary>
        /// Both codebook survey IDs are "CODEBOOK", so this value alone does not show whether PIRLS
        /// or TIMSS is meant.
        /// </summary>
        public const string PIRLSCodebookSurveyID = "CODEBOOK";
        public const string TIMSSCodebookSurveyID = "CODEBOOK";

        public const string SPSSDataProviderName = "SPSS.NETFramework";
        public const string SASDataProviderName = "SAS/SAS7bdat.dll";

        /// <summary>
        /// Same value as ICCSStudyID; PIRLS and TIMSS below likewise equal their study IDs.
        /// </summary>
        public const string ICCS = "ICCS";
        public const string ICCS2009 = "ICCS2009";
        public const string ICCS2016 = "ICCS2016";
        /// <summary>
        /// "ICCS2016B" begins with "ICCS2016", so a StartsWith test for ICCS2016 also matches the
        /// booster.
        /// </summary>
        public const string ICCS2016_BOOSTER = "ICCS2016B";
        public const string ICCS_INITIAL = "I";
        public const string ICILS = "ICILS";
        public const string PIRLS = "PIRLS";
        /// <summary>
        /// PIRLS_INITIAL and TIMSS_INITIAL differ from the first letter of their study names, so
        /// use these constants rather than deriving the letter from the name.
        /// </summary>
        public const string PIRLS_INITIAL = "R";
        public const string TALIS = "TALIS";
        public const string TIMSS = "TIMSS";
        public const string TIMSS_INITIAL = "M";
    }
}
