using System;

namespace LANTENOR.IDBAnalyzer.Contracts.Enums
{
    public enum StatisticTypeEnum
    {
        UNKNOWN = -1,
        PercentageAndMeans = 0,
        PercentagesOnly = 1,
        Regression = 2,
        Correlations = 3,
        Benchmarks = 4,
        Percentiles = 5,
        GroupDifferencesByPerformance = 6,
        LogisticRegression = 7,
        CorrelationsSpearman = 8
    }

    public enum AnalyzeTypeEnum
    {
        Background,
        Scores,
        RegressionBackground,
        RegressionScores,
        RegressionScoresWithDummy,
        Frequencies,
        Correlation,
        CorrelationScores,
        CorrelationSpearman,
        Percentages,
        Benchmarks,
        BenchmarksWithAnalysisVar,
        PercentilesScores,
        Percentiles,
        GroupDifferencesByPerformance,
        GroupDifferencesByPerformanceScores,
        LogisticRegression,
        LogisticRegressionScores,
        UNKNOWN
    }

    public enum BenchmarkOptionsEnum
    {
        UNKNOWN = -1,
        Discrete = 0,
        DiscreteWithAnalysisVariables = 1,
        Cumulative = 2
    }

    public enum EnIDBFileVariableTypes
    {
        ID,
        Background,
        Item,
        Score,
        Weight,
        ReplicateWeight,
        Jacknife,
        UNKNOWN,
        Unknown = UNKNOWN,
        Country
    }

    public enum EnParameterTypeEnum
    {
        Dependent,
        Independent,
        Classification,
        Weight,
        Jackknife,
        Analysis,
        AchievementScores,
        Benchmarks,
        ReplicateWeight,
        Dependent_PV,    // special value used for dependent var. selected for correlation (both choices, PV and non-PV)
        Dependent_NonPV, //         -- << --
        DependentLogReg_PV,
        DependentLogReg_NonPV,
        Independent_PV,   // special value used for independent var. selected for regression (both choices, PV and non-PV)
        Independent_NonPV,//       -- << --
        AnalysisGroup,
        PerformanceVariable,
        IndependentLogisticRegression,
        CategoricalVariable,
        ContinuousVariable,
        Interaction,
        InteractionPV,
        DependentLogisticRegression,
        AlmanacVars,
        NOTSELECTED, // this is, actually, an alternative form for UNKNOWN value.
        // The template kinds that VariableGroupTemplateSelector chooses a variable group's template by
        Grid,
        Covariate,
        CovariateGroup,
        CovariateGroupWithDependents,
        SingleControl,
        ParametersGroup,
        VariableGroup,
        VariableGroupWithDependents,
        VariableGroupWithDependentsWithPriority,
        VariableGroupWithDependentsFixedPriority,
        ProteinVariableGroupWithDependentsFixedPriority,
        VariableGroupCheckPickOne,
        DataFilter,
        VariableGroupFixPriorityDate,
        DevelopmentTime,
        VariableGroupWithoutDependents,
        VariableGroupFixPriorityThreshold
    }

    public enum EnIDBFileVariableSelectionTypes
    {
        Dependent,
        Independent,
        Classification,
        Weight,
        Jackknife,
        NOTSELECTED,
        NOTAPPLICABLE
    }

    public enum EnIDBFileVariableSorting
    {
        Name,
        Index
    }

    public enum EnModules
    {
        MainModule,
        MergeModule,
        AnalysisModule
    }

    public enum EnImageIndex
    {
        ID_Variable, //00&SystemID&Country&Population&Ssex&SampleID&PopulIDF&WeightF&UnitF&TestF&BookId&SPart
        BK_Variable, // “01&Systemid&ParameterSource&ParameterName
        Sample_Variable,//”02&Systemid&WeightName&WeightMethod&JackUnitVariable&JackZoneVariable&JackRepVariable
        Score_Variable, //”04&Systemid&ScoreList&ScoreName&ScoreMin&ScoreMax
        Country,
        Image1Gray,
        Image1Red,
        Image2Gray,
        Image2Red,
        Image3Gray,
        Image3Red,
        Image4Gray,
        Image4Red,
        Image5Gray,
        Image5Red,
        Image6Gray,
        Image6Red,
        Image7Gray,
        Image7Red,
        Image8Gray,
        Image8Red,
        Image9Gray,
        Image9Red,
        None,
        IDBPathSelectionCorrect,
        IDBPathTipSelectionError,
        PopulationTipSetCorrect,
        PopulationTipSetError,
        VariableTipSetCorrect,
        VariableTipSetError,
        DefineSyntaxTipSetCorrect,
        DefineSyntaxTipSetError,
        StartTipSetCorrect,
        StartTipSetError,
        ChapterDone,
        ChapterNotDone
    }

    public enum FilterWeightsStudy
    {
        ICCS,
        TEDS,
        TALIS,
        PIRLS,
        TIMSS,
        TIPI,
        ICILS,
        TIMSSAdvanced,
        StartingStrongSurvey,
        REDS,
        TIMMS,
        TIMSS_Advanced,
        TIMSS_Advanced_QLT,
        STARTINGSTRONGSURVEY
    }

    public enum DataMergePopulationEnum
    {
        Students,
        StudentsImpactedBycurriculum
    }

    public enum FileErrorPolicy
    {
        /// <summary>
        /// When a file operation fails, simply inform the user.
        /// </summary>
        Inform,
        /// <summary>
        /// When a file operation fails, inform the user about
        /// the possibility of illegal characters in the file/folder path and offer
        /// an alternative save location so the work is not lost. 
        /// </summary>
        ProvideAlternative,
    }

    public enum FileOperationResult
    {
        OK,
        Failed,
        SavedAlternatively
    }

    public enum ShowGraphOptionsEnum
    {
        UNKNOWN = -1,
        Yes = 0,
        No = 1
    }

    public enum PlausibleValueOptionsEnum
    {
        UNKNOWN = -1,
        UsePVs = 0,
        NoneUsed = 1
    }

    public enum LinkOptionsEnum
    {
        UNKNOWN = -1,
        Logit = 0,
        Cloglog = 1,
        Glogit = 2,
        Probit = 3
    }

    public enum MissingDataOptionsEnum
    {
        UNKNOWN = -1,
        Pairwise = 0,
        Listwise = 1,
        MeanSubstitution = 2
    }

    public enum ContrastTypeOptionsEnum
    {
        UNKNOWN = -1,
        EffectCoding = 0,
        DummyCoding = 1
    }

    public enum ReferenceCategoryOptionsEnum
    {
        UNKNOWN = -1,
        None = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
        Nine = 9,
        Default = 10,
        First = 11,
        Last = 12
    }

    public enum CreateContrastOptionsEnum
    {
        UNKNOWN = -1,
        Yes = 0,
        No = 1
    }

    public enum EventOptionsEnum
    {
        UNKNOWN = -1,
        First = 0,
        Last = 1
    }

    public enum CategoricalContrastOptionEnum
    {
        UNKNOWN = -1,
        Indicator = 0,     //      Indicator of each category of the variable compared with the reference category
                           //      (ignores any contrast specification).
        Deviation,   //      The mean compared with the specified level; the default reference category
                     //      is the last category.
        Simple,        //     Each level compared to the reference level; level specifications are supported,
                       //     and the default reference category is the last category.
        Difference,   //      Compares the mean of each level(except the first) of Xi with the mean of
                      //      previous levels. (Also called reverse Helmert contrasts.)
        Helmert,      //      Each level compared to the mean of subsequent levels.
        Repeated,    //       Each level compared to the previous one.
        EffectCoding,        //     Effect coding, but in which the last category is omitted rather than the first.
        DummyCoding,        //    Saturated dummy coding, but in which the first category is omitted rather than the last.
        Effect,      //     Each level of the variable compared to the grand mean (also known as sigma-restricted or unweighted
                     //     effect coding). (SPSS, MicroCAT).EFFECT(chi-square coding, CATMOD), DEVIATION (CATMOD), SUM (LOGISTIC),
                     //     CHISQ(GENMOD)

        Ordinal,        //    For an ordinal variable, coefficients for a contrast across its levels. For a nominal variable,
                        //    indicators for all but one of its levels. (The PROC matches the name to one of the above keywords.)
        OrthEffect,   //     ORTHEFFECT Orthogonalized effect coding.
        OrthOrdinal,  //     ORTHORDINAL Orthogonalized ordinal coding (reverse Helmert).
        OrthoTherm,  //      ORTHOTHERM Orthogonalized ordinal coding (Helmert).
        OrthPoly,   //       ORTHPOLY Orthogonal polynomial coding.
        OrthRef,   //        ORTHREF Orthogonalized reference cell coding.
        Polynomial, //       For a numeric variable, complete polynomial contrasts for the powers of the levels of
                    //       the variable. (For nominal variables, the PROC matches the name to one of the
                    //       above keywords.)
        Reference, //        Each level compared to the reference level.
        Thermometer  //   Complete thermometer coding.
    }

    public enum CategoricalContrastOptionEnum_SAS
    {
        UNKNOWN = -1,
        Effect = 0,
        Ord = 1,
        Ordinal = 2,
        OrthEffect = 3,
        OrthOrdinal = 4,
        OrthoTherm = 5,
        OrthPoly = 6,
        OrthRef = 7,
        Poly = 8,
        Polynomial = 9,
        Ref = 10,
        Reference = 11,
        Therm = 12,
        Thermometer = 13
    }

    public enum ESelectionStatisticalSoftware
    {
         NotApplicable= 0,
         SPSS,
         SAS,
         R
    }

    public enum SearchResult
    {
        Filename,
        FilenameWithoutExtensions,
        Path,
        Filename8digitsWithoutExtensions
    }

    public enum SelectStatus
    {
        None,
        DataSource,
        Study,
        Survey,
        Population,
        Country
    }
}
