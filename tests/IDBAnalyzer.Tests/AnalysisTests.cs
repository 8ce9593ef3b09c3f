/*
 * Tests the analysis module from AnalyzeType onward. It checks which parameter types each
 * statistic asks for, their capacities, and the defaults they take from the selected analysis type
 * and the variable registry. It also checks a regression's categorical-variable texts, the
 * analysis-type workbook against the study configuration, and that every resource string is
 * filled. The preset test writes to the shared ProjectManager and IDBMergeFileVariableRegistry
 * singletons, so it clears the registry before and after its checks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Aspose.Cells;
using Contracts.Configuration;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter;
using LANTENOR.IDBAnalyzer.AnalysisModule.Model;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using Xunit;

namespace IDBAnalyzer.Tests
{
    // The Analysis module's jobs from the point Mono can run them: the view model, the service and IDBMergeFile
    // reach WPF or ConfigurationManager, so the tests start at AnalyzeType and the parameter types it creates.
    public class AnalysisTests
    {
        /// <summary>
        /// Keys the parameter types by their Type so a test can pick one out; ToDictionary throws
        /// if a statistic returned two parameters of the same Type, which fails the test.
        /// </summary>
        private static Dictionary<EnParameterTypeEnum, ParameterType> SelectAnalyzeType(AnalyzeTypeEnum type)
        {
            return new AnalyzeType().SelectAnalyzeType(type).Cast<ParameterType>().ToDictionary(p => p.Type);
        }

        [Theory]
        [InlineData(AnalyzeTypeEnum.Background, new[] { EnParameterTypeEnum.Analysis, EnParameterTypeEnum.Classification, EnParameterTypeEnum.Weight, EnParameterTypeEnum.ReplicateWeight, EnParameterTypeEnum.Jackknife, EnParameterTypeEnum.AlmanacVars })]
        [InlineData(AnalyzeTypeEnum.RegressionScores, new[] { EnParameterTypeEnum.Classification, EnParameterTypeEnum.CategoricalVariable, EnParameterTypeEnum.ContinuousVariable, EnParameterTypeEnum.AchievementScores, EnParameterTypeEnum.Dependent_NonPV, EnParameterTypeEnum.Dependent_PV, EnParameterTypeEnum.Weight, EnParameterTypeEnum.Jackknife, EnParameterTypeEnum.ReplicateWeight })]
        [InlineData(AnalyzeTypeEnum.LogisticRegression, new[] { EnParameterTypeEnum.Classification, EnParameterTypeEnum.CategoricalVariable, EnParameterTypeEnum.ContinuousVariable, EnParameterTypeEnum.DependentLogisticRegression, EnParameterTypeEnum.Weight, EnParameterTypeEnum.Jackknife, EnParameterTypeEnum.ReplicateWeight })]
        [InlineData(AnalyzeTypeEnum.UNKNOWN, new[] { EnParameterTypeEnum.Classification, EnParameterTypeEnum.Weight, EnParameterTypeEnum.ReplicateWeight, EnParameterTypeEnum.Jackknife })]
        public void AnalyzeType_AsksForTheParametersOfTheStatistic(AnalyzeTypeEnum type, EnParameterTypeEnum[] expected)
        {
            // Compares ordered arrays, so the test fixes the order in which SelectAnalyzeType
            // builds the parameters as well as the set; even UNKNOWN yields the four types shared
            // by every statistic.
            Assert.Equal(expected, new AnalyzeType().SelectAnalyzeType(type).Cast<ParameterType>().Select(p => p.Type).ToArray());
        }

        [Fact]
        public void AnalyzeType_PresetsWeightsReplicatesJackknifeAndGroupsOfTheAnalysisType()
        {
            // The 21 strings fill the analysis type's columns in order. The assertions below look
            // for the groups "IDCNTRY,IDSCHOOL", the weight "TOTWGT", the count "12" with the
            // prefix "RWGT", and "JKZONE" and "JKREP".
            ProjectManager.Instance.SelectedAnalysisType = new AnalysisType("TIMSS", "Student (TOTWGT)", "", "IDCNTRY,IDSCHOOL", "TOTWGT", "12", "RWGT",
                "JKZONE", "JKREP", "", "", "5", "N", "JK2", "1", "2", "", "N", "Y", "N", "FULL");
            IDBMergeFileVariableRegistry registry = IDBMergeFileVariableRegistry.GETINSTANCE();
            // Empties the shared registry so variables left by earlier tests can't supply or hide
            // defaults.
            registry.Clear();
            // Builds RWGT01 through RWGT12 from the count "12" and prefix "RWGT" with a two-digit
            // number; for example, i = 3 gives "RWGT03".
            string[] replicates = Enumerable.Range(1, 12).Select(i => "RWGT" + i.ToString("00")).ToArray();
            foreach (string name in new[] { "IDCNTRY", "IDSCHOOL", "TOTWGT", "JKZONE", "JKREP" }.Concat(replicates))
            {
                // Registers every name the analysis type refers to, so each preset checked below
                // has a variable to find.
                registry.SetVariable(new IDBFileVariable(name, name, 0, EnIDBFileVariableTypes.Weight, null));
            }

            Dictionary<EnParameterTypeEnum, ParameterType> parameters = SelectAnalyzeType(AnalyzeTypeEnum.Background);

            Assert.Equal(new[] { "TOTWGT" }, parameters[EnParameterTypeEnum.Weight].DefaultVariables);
            Assert.Equal(replicates, parameters[EnParameterTypeEnum.ReplicateWeight].DefaultVariables);
            Assert.Equal(new[] { "JKZONE", "JKREP" }, parameters[EnParameterTypeEnum.Jackknife].DefaultVariables);
            // The group variables come back lower-cased, while the weight, replicate and jackknife
            // names keep the case given in the analysis type.
            Assert.Equal(new[] { "idcntry", "idschool" }, parameters[EnParameterTypeEnum.Classification].DefaultVariables);
            // Clears again so these variables don't leak into later tests that share the
            // singleton.
            registry.Clear();
        }

        [Fact]
        public void ParameterCapacities_FollowTheStatistic()
        {
            // A scores statistic needs at least one achievement score while a regression of scores
            // may have none; a background regression's dependent and the analysis group of group
            // differences by performance take at most one variable.
            Assert.Equal(1, SelectAnalyzeType(AnalyzeTypeEnum.Scores)[EnParameterTypeEnum.AchievementScores].MinimumCapacity);
            Assert.Equal(0, SelectAnalyzeType(AnalyzeTypeEnum.RegressionScores)[EnParameterTypeEnum.AchievementScores].MinimumCapacity);
            Assert.Equal(1, SelectAnalyzeType(AnalyzeTypeEnum.RegressionBackground)[EnParameterTypeEnum.Dependent].MaximumCapacity);
            Assert.Equal(1, SelectAnalyzeType(AnalyzeTypeEnum.GroupDifferencesByPerformance)[EnParameterTypeEnum.AnalysisGroup].MaximumCapacity);
        }

        [Fact]
        public void CategoricalVariableOfARegression_GivesTheSyntaxItsContrastCategoriesAndReferenceCategory()
        {
            // AddVariableHelper makes one per categorical variable of a regression; StartAnalysis_Executed joins these texts
            // into the macro's CONTRAST, CATEGORIES and REFCAT (the variables themselves come from the merged file).
            CategoricalVariable variable = new CategoricalVariable(new IDBFileVariable("ASBG01", "ASBG01", 0, EnIDBFileVariableTypes.Background, null), StatisticTypeEnum.Regression);

            // For a regression, the text is the coding name, and a freshly made variable reports 2
            // categories with reference category 1.
            Assert.Equal("EffectCoding", variable.ToString());
            Assert.Equal("2", variable.NumOfCatsString);
            Assert.Equal("1", variable.RefCatString);
        }

        [Fact]
        public void AnalysisWorkbook_HoldsCompleteRowsGroupedByTheStudiesOfTheStudyConfiguration()
        {
            // Read behind the licence check, which refuses in the program (Aspose.Cells License.SetLicense).
            string[,] types = new AnalysisTypeConfiguration(new Workbook(ProjectManager.Instance.GetAnalysisConfigurationFilename()).Worksheets[0]).GetAnalysisTypes();
            // Study names are the name attribute of every study element anywhere in the study
            // configuration file.
            string[] studies = XDocument.Load(ProjectManager.Instance.GetStudyConfigurationFilename()).Descendants("study").Select(s => (string)s.Attribute("name")).ToArray();

            // Each row has 21 columns, as many as the strings the AnalysisType constructor takes
            // above.
            Assert.Equal(21, types.GetLength(1));
            List<string> blocks = new List<string>();
            for (int i = 0; i < types.GetLength(0); i++)
            {
                Assert.Contains(types[i, 0], studies);
                // Column 5 must be a positive integer and column 11 a non-negative one; the row
                // above has "12" and "5" there. int.Parse throws on a non-numeric cell, which
                // fails the test as well.
                Assert.True(int.Parse(types[i, 5]) > 0 && int.Parse(types[i, 11]) >= 0);
                // Records one entry per run of consecutive rows of the same study; for example,
                // rows TIMSS, TIMSS, PIRLS give blocks TIMSS, PIRLS.
                if (blocks.LastOrDefault() != types[i, 0]) blocks.Add(types[i, 0]);
            }
            // A study split into two runs, such as TIMSS, PIRLS, TIMSS, would appear twice in
            // blocks and fail here, so each study's rows must be contiguous.
            Assert.Equal(blocks.Distinct().Count(), blocks.Count);
            // Every block is a configured study and no block repeats, so with distinct study names
            // this means every configured study has rows.
            Assert.Equal(studies.Length, blocks.Count);
        }

        [Fact]
        public void Resources_HoldEveryStringTheModuleAsksFor()
        {
            // Reflection picks up every public static string property of the resource class, so a
            // newly added string is checked without changing the test.
            foreach (PropertyInfo property in typeof(LANTENOR.IDBAnalyzer.AnalysisModule.Properties.Resource).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string)))
            {
                // The property name is the failure message, so a failure names the empty string.
                Assert.False(string.IsNullOrEmpty((string)property.GetValue(null)), property.Name);
            }
        }
    }
}
