/*
 * String constants for IDB family ID prefixes, a method code and a study type.
 */
namespace LANTENOR.IDBAnalyzer.Contracts.Messages
{
    /// <summary>
    /// Prefixes of the IDs of the IDB families that the R benchmark macros tell apart.
    /// </summary>
    public static class IDBFamilyHelper
    {
        public const string ACS_PREFIX = "ACS";
        public const string CENSUS_HOUSE_PREFIX = "CENH";
        public const string CENSUS_PERSON_PREFIX = "CENP";
        /// <summary>
        /// "CEN" is itself a prefix of "CENH", "CENP" and "CENSTF", so a prefix test for it also
        /// matches those. Test the longer prefixes first when telling them apart.
        /// </summary>
        public const string CENSUS_PREFIX = "CEN";
        public const string CENSUS_STF_PREFIX = "CENSTF";
        public const string INTERCENSAL_LFS_PREFIX = "ICLFS";
        public const string INTERCENSAL_STF_PREFIX = "ICSTF";
        public const string INTERNATIONAL_PREFIX = "INT";
        public const string LFS_PREFIX = "LFS";
        public const string SVY_PPA_PREFIX = "PPA";
    }

    public static class IDBMethod
    {
        /// <summary>
        /// Same value as IDBAnalysisMethodConst.JackknifeTwoReweighting.
        /// </summary>
        public const string JK2 = "JK2";
    }

    public static class IDBStudyType
    {
        public const string NHIS = "NHIS";
    }
}
