// Constants the merge module's code names: study, survey, population, file-type and variable IDs as the shipped
// Data/StudyConfiguration.xml gives them, and the data provider names.
namespace LANTENOR.IDBAnalyzer.MergeModule
{
    /// <summary>
    /// IDs used by the SPSS merge visitors and the ICCS, ICILS and TIPI filter weights
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Every member in this file is a const string, so its value is copied into each assembly
        /// that reads it when that assembly is compiled. Changing one means rebuilding those
        /// callers, not only this module.
        /// </summary>
        public const string DHS = "DHS";

        /// <summary>
        /// ICCS is identified by survey "I3" with population "8". ICILS below uses population "8"
        /// as well, so a population ID alone doesn't tell the two studies apart and has to be
        /// checked together with the survey ID.
        /// </summary>
        public const string ICCSSurveyID = "I3";
        public const string ICCSPopulationID = "8";
        public const string TeacherID = "T";
        /// <summary>
        /// The weight IDs from here to INB are three-letter file-type IDs, and each is distinct
        /// from the others. The first nine start with IS and the last five with IN.
        /// </summary>
        public const string ICCSHumanWeightID100 = "ISA";
        public const string ICCSHumanWeightID101 = "ISG";
        public const string ICCSHumanWeightCountryID = "ISC";
        public const string ICCSHumanWeightInternationalID = "ISI";
        public const string ICCSHumanWeightCountryTargetCitizenshipID = "ISE";
        public const string ICCSHumanWeightCountryTargetCitizenshipAltID = "ISL";
        public const string ICCSHumanWeightCountryTargetCitizenshipFoodID = "ISF";
        public const string ICCSHumanWeightCountryTargetCitizenshipRulesID = "ISR";
        public const string ICCSHumanWeightCountryTargetCitizenshipOtherID = "ISO";
        public const string ICCSHumanWeightNationalMathsTargetID = "INM";
        public const string ICCSHumanWeightNationalMathsCitizenshipEmojiID = "INE";
        public const string ICCSHumanWeightNationalMathsCitizenshipTopicYoungchildrenID = "INY";
        public const string ICCSHumanWeightNationalMathsCitizenshipYoungScientistsID = "INS";
        public const string ICCSHumanWeightNationalMathsCitizenshipSocialMobilityID = "INB";

        public const string ICILSSurveyID = "L2";
        public const string ICILSPopulationID = "8";
        public const string InternationalICILSWeight1ID2016 = "BSG";
        public const string InternationalICILSWeight2ID2016 = "BTG";

        public const string TIPISurveyID = "P1";
        /// <summary>
        /// The six TIPI file-type IDs are three-letter codes. The three constants after them are
        /// variable names, not file types, and TOTWGT is the same string as
        /// Injection.Variables.TOTWGT.
        /// </summary>
        public const string TIPIViFileTypeID = "VIF";
        public const string TIPIUpbFileTypeID = "UPB";
        public const string TIPIUpbWeightsFileTypeID = "UPW";
        public const string TIPIPufFileTypeID = "PUF";
        public const string TIPIIndFileTypeID = "IND";
        public const string TIPIAccessWeightsFileTypeID = "ACW";
        public const string TIPIWeightingMethodVariable = "WGTMETH";
        public const string TIPIJackknifeVariable = "JKZONE";
        public const string TIPIFinalWeightVariable = "TOTWGT";
    }

    /// <summary>
    /// PIRLS file type IDs and weight variables (FilterWeightsPIRLS)
    /// </summary>
    public static class Constant
    {
        public static class TextFileID
        {
            public const string PIRLS_2006 = "ASG";
            /// <summary>
            /// PIRLS_2006_ASSESSMENT holds "ASA", the same string as
            /// Injection.SpecialFileTypeIDs.Achv. A value alone can't tell which of the two
            /// constants it came from.
            /// </summary>
            public const string PIRLS_2006_ASSESSMENT = "ASA";
            public const string PIRLS_2006_SCHOOL = "ACG";
            public const string PIRLS_2006_SCHOOL_BACKGROUND = "ACB";
            public const string PIRLS_2006_SCHOOL_TEACHER = "AST";
            public const string PIRLS_2006_TEACHER = "ATG";
            public const string PIRLS_2016 = "ASH";
        }

        public static class IDBFileVariableName
        {
            /// <summary>
            /// These are variable names inside files, not file-type IDs: SCHWGT goes with the
            /// school background file and TCHWGT with the teacher file, as the member names pair
            /// them.
            /// </summary>
            public const string PIRLS_SCHOOLBKGRD_SCHOOL_WEIGHT = "SCHWGT";
            public const string PIRLS_TEACHER_TEACHER_WEIGHT = "TCHWGT";
        }
    }

    /// <summary>
    /// Data provider names (ProjectManager.SelectedDataProvider.DataProviderName) that CombineRule compares with
    /// </summary>
    public static class DataProviderType
    {
        /// <summary>
        /// SPSS takes its value from IDBConstants.SPSSDataProviderName, so the two can't drift
        /// apart. R is a literal here and has to equal the provider name exactly, slash included.
        /// </summary>
        public const string SPSS = Contracts.Model.IDBConstants.SPSSDataProviderName;
        public const string R = "R/R_DATA";
    }
}

namespace LANTENOR.IDBAnalyzer.MergeModule.Models.FilterWeights
{
    // TIMSS Advanced file type IDs, survey and population IDs and file sources (FilterWeightsTIMSSAdvanced)
    public static class CommonSchoolFilesPrefix { public const string SF = "SF"; public const string SW = "SW"; }
    public static class EarlyGradeTeacherLevelQuestionnairePrefix { public const string CT = "CT"; }
    /// <summary>
    /// SchoolLevelAssessmentPrefix.SC holds "SA", while SchoolLevelQuestionnairePrefix.SC holds
    /// "SC". The member name alone doesn't give the value; the class does.
    /// </summary>
    public static class SchoolLevelAssessmentPrefix { public const string SC = "SA"; }
    /// <summary>
    /// SW has the same value here as in CommonSchoolFilesPrefix.
    /// </summary>
    public static class SchoolLevelQuestionnairePrefix { public const string SC = "SC"; public const string SW = "SW"; }
    public static class StudentLevelQuestionnairePrefix { public const string SD = "SD"; public const string ST = "ST"; }
    public static class SurveyLevelPrefix { public const string STU = "STU"; public const string TCH = "TCH"; }
    /// <summary>
    /// Population IDs are strings: "12" here, "4" in SupportedDataMergePopulationIDs and "8" for
    /// ICCS and ICILS. They compare as text, so "12" and "012" would count as different.
    /// </summary>
    public static class PopulationLevelId { public const string Student = "12"; }
    public static class SurveyId { public const string TIMSS = "A3"; }

    /// <summary>
    /// Each file-type ID here has a name equal to its value.
    /// </summary>
    public static class FileTypeId
    {
        public const string BTGTKLN = "BTGTKLN";
        public const string BTGTKMV = "BTGTKMV";
        public const string BTGTMLN = "BTGTMLN";
        public const string BTGTMMV = "BTGTMMV";
        public const string QLTKMV = "QLTKMV";
        public const string QLTMMV = "QLTMMV";
    }
}

namespace LANTENOR.IDBAnalyzer.MergeModule.Injection
{
    // TIMSS file type IDs, score prefixes and weight variables (FilterWeightsTIMSS)
    public static class SpecialFileTypeIDs
    {
        public const string Achv = "ASA";
        public const string Reas = "ASR";
        public const string Cog_Achv = "ASC";
        public const string Cog_Npa = "ASN";
        public const string Cog_Reas = "ASQ";
        /// <summary>
        /// Each combined ID is the matching cognitive ID with ALL appended, e.g. ASC becomes
        /// ASCALL.
        /// </summary>
        public const string Combined_Cog_Achv = "ASCALL";
        public const string Combined_Cog_Npa = "ASNALL";
        public const string Combined_Cog_Reas = "ASQALL";
    }

    public static class ImputationConstants
    {
        public const string IMP_ACHIVE_SCORES_GENERATION03 = "ASMMAT";
        public const string IMP_ACHIVE_SCORES_GENERATION07 = "ASMMTH";
        public const string IMP_PLAUSIBLE_VALUE_ACHIEVEMENT = "ASMPV";
        /// <summary>
        /// ASMREA is the leading part of ASMREA03 and ASMREA07, so a prefix comparison against it
        /// also matches both generation variants.
        /// </summary>
        public const string IMP_REASONING = "ASMREA";
        public const string IMP_REASONING_SCORES_GENERATION03 = "ASMREA03";
        public const string IMP_REASONING_SCORES_GENERATION07 = "ASMREA07";
        public const string IMP_REASONING_SCORE_ACHIEVEMENT = "ASMRSA";
        public const string PLAUSIBLE_SCALE_SCORE_IN_NON_PUBLIC_ACHIEVEMENT = "ASMNPA";
    }

    /// <summary>
    /// The generation is held as the year in a string, "2003".
    /// </summary>
    public static class Generation { public const string GE03 = "2003"; }

    public static class Variables
    {
        public const string WGT = "WGT";
        public const string WGTADJ = "WGTADJ";
        public const string TOTWGT = "TOTWGT";
    }

    public static class SupportedDataMergePopulationIDs { public const string Students = "4"; }
}
