using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;

using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;

namespace LANTENOR.IDBAnalyzer.Contracts.Services
{
    public interface IAnalysisModuleService
    {
        string Benchmarks_Percentiles_CutPoints { get; set; }
        string LogRegCutPoint { get; set; }
        string LogRegEvent { get; set; }
        string LogRegLink { get; set; }
        bool LogRegPVSelected { get; set; }


        bool IsMergedDataSource(string filename);
        string GetIDBID(string filename);
        string GetTALIS2024PV(string filename);

        bool IsPISADataSource(string filename);

        /// <summary>
        /// Determines whether analysis can be run
        /// </summary>
        /// <returns>  true if analysis can be run, otherwise false</returns>
        bool CanRunAnalysis(out string msg);

        /// <summary>
        /// Gets or sets the number of decimal places.
        /// </summary>
        /// <value>Valid values are: "0".."9".</value>
        string NbrOfDecimals { get; set; }

        /// <summary>
        /// Computes percents at each level of the analysis variable within each of the cumulative benchmarkVariables.
        /// </summary>
        /// <value>
        /// true if compute percents.
        /// </value>
        bool Cumulative { get; set; }

        /// <summary>
        /// Gets or sets the working directory.
        /// </summary>
        /// <value>
        /// The working directory.
        /// </value>
        string WorkingDirectory { get; set; }

        /// <summary>
        /// Gets or sets the output file.
        /// </summary>
        /// <value>
        /// The output file path.
        /// </value>
        string OutputFile { get; set; }

        MissingDataOptionsEnum MissingDataOption { get; set; }
        ContrastTypeOptionsEnum ContrastTypeOption { get; set; }

        string Hicat { get; set; }
        string Contrast { get; set; }
        string RefCats { get; set; }
        string NumOfCats { get; set; }
        string Interactions { get; set; }
        string InteractionsPV { get; set; }

        /// <summary>
        /// Selects data source file and checks for data consistency between data and ID files
        /// </summary>
        /// <param name="datasource">Data source (SPSS syntax) file.</param>
        /// <param name="idbid">IDBID file</param>
        /// <returns>Collection of variables in data source file. Case of error returns empty collection.</returns>
         ObservableCollection<IDBFileVariable> SelectDataSource(string datasource, string idbid, AnalysisType selectedAnalysisType, ObservableCollection<AnalysisType> analysistypes, out string strerror, bool analysisFileHAsChanged);

        /// <summary>
        /// Selects the analyze type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        List<IParameterType> SelectAnalyzeType(AnalyzeTypeEnum type);

        /// <summary>
        /// Selects filter variable.
        /// </summary>
        /// <param name="type"></param>
        /// <returns>List of selected variables. Case of error returns empty list.</returns>
        ObservableCollection<IDBFileVariable> SelectFilter(EnParameterTypeEnum type);

        /// <summary>
        /// Runs the analysis.
        /// </summary>
        /// <param name="exludMissings">if set to <c>true</c> [exlud missings].</param>
        /// <param name="notClassifiedCases">if set to <c>true</c> [not classified cases].</param>
        /// <param name="showGraphs"></param>
        /// <param name="reportCasesWithMissingValues"></param>
        /// <param name="isComputePercentsWithinBenchmarksChecked">If true, it indicates that the flag "_ComputePercentsWithinBenchmarks" should be
        /// set to true, so that the user is allowed to compute percents at each level of the analysis variable within the benchmark variables</param>
        /// <exception cref="ValidationError">validation error</exception>
        /// <exception cref="InternalEngineError">internal engine error</exception>
        void RunAnalysis(bool exludMissings, bool notClassifiedCases, bool showGraphs, bool twoGroups, bool reportCasesWithMissingValues, bool isComputePercentsWithinBenchmarksChecked,string syntaxFile);

        /// <summary>
        /// Selects the classification variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectClassificationVariables(String[] variables);

        /// <summary>
        /// Deselects the classification variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectClassificationVariables(String[] variables);

        /// <summary>
        /// Selects the weight variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectWeightVariables(String[] variables);

        /// <summary>
        /// Deselects the weight variables.
        /// </summary>
        /// <param name="variable">The variables.</param>
        void DeselectWeightVariables(String[] variable);

        /// <summary>
        /// Selects the replicate weight variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectReplicateWeightVariables(String[] variables);

        /// <summary>
        /// Deselects the replicate weight variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectReplicateWeightVariables(String[] variables);

        /// <summary>
        /// Selects the jack variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectJackVariables(String[] variables);

        /// <summary>
        /// Selects dependent PV/Non-PV variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectDependentVariables(String[] variables);

        /// <summary>
        /// Deselects dependent PV/Non-PV variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectDependentVariables(String[] variables);

        /// <summary>
        /// Selects dependent non-PV variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectDependentNonPVVariables(string[] variables);

        /// <summary>
        /// Deselects the dependent non-PV variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectDependentNonPVVariables(string[] variables);

        /// <summary>
        /// Selects the dependent PV variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectDependentPVVariables(string[] variables);

        /// <summary>
        /// Deselects the dependent PV variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectDependentPVVariables(string[] variables);

        /// <summary>
        /// Selects the independent variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectIndependentVariables(String[] variables);

        /// <summary>
        /// Deselects the independent variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectIndependentVariables(String[] variables);

        /// <summary>
        /// Selects independent non-PV variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectIndependentNonPVVariables(string[] variables);

        /// <summary>
        /// Deselects the independent non-PV variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectIndependentNonPVVariables(string[] variables);

        /// <summary>
        /// Selects the independent PV variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectIndependentPVVariables(string[] variables);

        /// <summary>
        /// Deselects the independent PV variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectIndependentPVVariables(string[] variables);

        /// <summary>
        /// Selects the achievement scores.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectAchievementScores(String[] variables);

        /// <summary>
        /// Deselects the achievement scores.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectAchievementScores(String[] variables);
         
        
        /// <summary>
        /// Selects the analysis variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectAnalysisVariables(String[] variables);

        /// <summary>
        /// Deselects the analysis variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectAnalysisVariables(String[] variables);

        /// <summary>
        /// Selects the analysis group variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectAnalysisGroupVariables(String[] variables);

        /// <summary>
        /// Deselects the analysis group variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectAnalysisGroupVariables(String[] variables);

        /// <summary>
        /// Selects the almanac variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectAlmanacVariables(String[] variables);

        /// <summary>
        /// Deselects the almanac variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectAlmanacVariables(String[] variables);
         
        /// <summary>
        /// Selects the performance variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectPerformanceVariables(String[] variables);

        /// <summary>
        /// Deselects the performance variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectPerformanceVariables(String[] variables);

        /// <summary>
        /// Selects the categorical variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectCategoricalVariables(String[] variables);

        /// <summary>
        /// Deselects the categorical variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectCategoricalVariables(String[] variables);

        /// <summary>
        /// Selects the continuous variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void SelectContinuousVariables(String[] variables);

        /// <summary>
        /// Deselects the continuous variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        void DeselectContinuousVariables(String[] variables);

        /// <summary>
        /// Gets the variable information.
        /// </summary>
        /// <param name="variablename">The variablename.</param>
        /// <returns></returns>
        IVariableInfo GetVariableInfo(String variablename);

        /// <summary>
        /// Recalculates sort IDs
        /// </summary>
        /// <param name="resetOrder"> true if sort should be recalculatd  from original order of varaibles imported</param>
        /// <param name="variableNamesInGrid"> list of variables names in current grid, in current order</param>
        /// <remarks>In case true is passed to resetOrder, method ignores variableNamesInGrid parameter</remarks>
        void RecalculateSortIDs(bool resetOrder,List<string> variableNamesInGrid);
    }

    public interface IModuleService
    {
        IModule CreateModule(ModuleDescriptor descriptor);
        ObservableCollection<ModuleDescriptor> GetModulesMetadata();
    }

    public interface IMergeModuleService
    {
        ObservableCollection<LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext.Country> Countries { get; set; }
        Study CurrentStudy { get; }
        string DataSourceDirectory { get; }
        string OutputFile { get; }
        SelectStatus SelectStatus { get; }

        ObservableCollection<FileType> GetFileTypes();
        ObservableCollection<IDBFileVariable> GetBackgroundAndScoreVariables(FileType ft);
        ObservableCollection<IDBFileVariable> GetIDAndSamplingVariables(FileType ft);
        void SelectBackgroundAndScoreVariables(string fileTypeID, List<IDBFileVariable> variables);
        void DeselectBackgroundAndScoreVariables(string fileTypeID, List<IDBFileVariable> variables);
        void DeselectAllFileTypes();

        // countries
        IEnumerable<Study> SelectDataSource(string datasource);
        ObservableCollection<Survey> SelectStudy(string StudyID);
        ObservableCollection<Population> SelectSurvey(string SurveyID);
        ObservableCollection<LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext.Country> SelectPopulation(string PopID);
        void SelectAllCountries();
        void SelectCountries(IEnumerable<string> countryIDs);
        void DeselectCountries(IEnumerable<string> countryIDs);
        void DeselectAllCountries();

        // file & run
        void SelectOutputFile(string filename);
        void Merge(string syntaxFile);

        // weights
        void InitIDB(string datasource);
        IFilterWeightsStrategy GetFilterWeightsStrategy();
    }
}
