/*
 * Holds one chosen analysis type and the parameter objects it needs, and turns them into a script
 * for the active data provider. SelectAnalyzeType must be called first: it stores the type and
 * rebuilds the shared parameter list, which CanRunAnalysis and RunAnalysis then validate against a
 * merge file. The CanRunAnalysis overload with an out message also runs cross-parameter selection
 * checks for the current type and hands back the first failure's message. RunAnalysis validates
 * again, picks one of three macro loaders by comparing the provider name with resource strings,
 * asks the macro for its script and writes it to the syntax file, then clears the macro field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Services;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SPSSMacros;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.SASMacros;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Macros.RMacros;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext
{
    /// <summary>
    /// Defines an analysis to run on an IDBMergeFile. The Type is defined using the <see cref="SelectAnalyzeType"/> method.
    /// </summary>
    public class AnalyzeType
    {
        #region Private Fields
        /// <summary>
        /// The macro generated for the analysis, if any.
        /// </summary>
        AnalyzeMacro macro;
        /// <summary>
        /// The list of parameters to define for this specific Analysis. This depends on what type of analsysis has been set (<see cref="Type"/>).
        /// </summary>
        List<IParameterType> parameterTypes = new List<IParameterType>();
        /// <summary>
        /// The type of Analysis.
        /// </summary>
        private AnalyzeTypeEnum type = AnalyzeTypeEnum.UNKNOWN;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyzeType"/> instance.
        /// </summary>
        public AnalyzeType()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The <paramref name="type"/> defines what Analysis to run. The list of parameters required are set in Analysis context. 
        /// </summary>
        public List<IParameterType> SelectAnalyzeType(AnalyzeTypeEnum type)
        {
            // Store the type before rebuilding, because LoadParameterCollection switches on this
            // field to decide which parameter objects to create.
            this.type = type;
            // Clears and refills parameterTypes, so the parameter objects made for the previous
            // type are removed and new ones are created for this type.
            LoadParameterCollection();
            // Returns the field itself, not a copy, so the caller holds the same instance that
            // later calls to SelectAnalyzeType clear and refill.
            return parameterTypes;
        }

        /// <summary>
        /// Returns the Analysis Type set  using <see cref="SelectAnalyzeType"/> method.
        /// </summary>
        public AnalyzeTypeEnum Type
        {
            // Stays UNKNOWN until SelectAnalyzeType is called, and CanRunAnalysis treats UNKNOWN
            // as never runnable.
            get { return type; }
        }
        /// <summary>
        /// Returns the list of analysis parameters depending on the set Analysis type (<see cref="Type"/> and <see cref="SelectAnalyzeType"/>).
        /// </summary>
        public List<IParameterType> ParameterTypeCollection
        {
            // Same list instance that SelectAnalyzeType returns; it is empty until a type has been
            // selected.
            get { return parameterTypes; }
        }

        /// <summary>
        /// Validates the selected parameters, builds the macro for the specified Analysis (<seealso cref="Type"/>)
        /// and the selected data provider, and writes its script to the syntax file.
        /// </summary>
        public void RunAnalysis(IDBMergeFile mfile, bool exludMissings, bool notClassifiedCases, bool showGraphs, bool isTwoGroupsChecked, bool isReportCasesWithMissingsChecked, string benchmarksOrPercentilesOrCutpoints, string syntaxFile, string outputFile, string workingDirectory, string nbrOfDecimals, bool cumulative, MissingDataOptionsEnum missingDataOption, ContrastTypeOptionsEnum contrastType, string hicat, string contrast, string refCats, string numOfCats, string interactions, string interactionsPV, string logRegCutPoint, string logRegEvent, string logRegLink, bool logRegPVSelected, bool isComputeWithinBenchmarksChecked)
        {
            // Each parameter is checked against the merge file first; if a Validate call throws,
            // the exception leaves RunAnalysis before any macro is built or any file is written.
            foreach (IParameterType pt in parameterTypes)
            {
                ((ParameterType)pt).Validate(mfile);
            }

            // The provider is matched by comparing its DataProviderName with the Mnu_SPSS, Mnu_SAS
            // and Mnu_R resource strings; if none of the three matches, no loader runs and macro
            // is not assigned.
            if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Resources.ProfileStrings.Mnu_SPSS)
            {
                // Calls the 23-argument LoadMacro overload, which takes no logRegEvent or
                // logRegLink; the compiler picks the overload from the argument count.
                LoadMacro(mfile, exludMissings, notClassifiedCases, showGraphs, isTwoGroupsChecked, isReportCasesWithMissingsChecked, benchmarksOrPercentilesOrCutpoints, syntaxFile, outputFile, workingDirectory, nbrOfDecimals, cumulative, missingDataOption, contrastType, hicat, contrast, refCats, numOfCats, interactions, interactionsPV, logRegCutPoint, logRegPVSelected, isComputeWithinBenchmarksChecked);
            }
            else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Resources.ProfileStrings.Mnu_SAS)
            {
                // Same method name with 25 arguments, so logRegEvent and logRegLink reach the
                // logistic regression macros built by that overload.
                LoadMacro(mfile, exludMissings, notClassifiedCases, showGraphs, isTwoGroupsChecked, isReportCasesWithMissingsChecked, benchmarksOrPercentilesOrCutpoints, syntaxFile, outputFile, workingDirectory, nbrOfDecimals, cumulative, missingDataOption, contrastType, hicat, contrast, refCats, numOfCats, interactions, interactionsPV, logRegCutPoint, logRegEvent, logRegLink, logRegPVSelected, isComputeWithinBenchmarksChecked);
            }
            else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Resources.ProfileStrings.Mnu_R)
            {
                // LoadMacroR takes the same parameters as the 25-argument overload under a
                // separate name, and builds macros only for the background, scores, regression,
                // correlation, percentage, benchmark and percentile types.
                LoadMacroR(mfile, exludMissings, notClassifiedCases, showGraphs, isTwoGroupsChecked, isReportCasesWithMissingsChecked, benchmarksOrPercentilesOrCutpoints, syntaxFile, outputFile, workingDirectory, nbrOfDecimals, cumulative, missingDataOption, contrastType, hicat, contrast, refCats, numOfCats, interactions, interactionsPV, logRegCutPoint, logRegEvent, logRegLink, logRegPVSelected, isComputeWithinBenchmarksChecked);
            }
            // A null macro here means no provider matched or the chosen loader had no case for the
            // current type, including UNKNOWN; for example GroupDifferencesByPerformance with the
            // Mnu_R provider ends in the exception below.
            if (macro != null)
            {
                // GetScript returns the whole script as one string; RunAnalysis only writes it out
                // and does not run it.
                string script = macro.GetScript();
                // StreamWriter opened on a path creates the file or overwrites an existing syntax
                // file instead of appending to it.
                StreamWriter sw = new StreamWriter(syntaxFile);
                sw.Write(script);
                sw.Close();
            }
            else
            {
                // This is a plain ApplicationException, distinct from the
                // InvalidParameterSelectionException thrown by the selection checks, so callers
                // can tell the two cases apart by type.
                throw new ApplicationException("Invalid Macro");
            }
            // Clearing the field means InterruptProcess and StopAndQuitProcess find no macro once
            // a run has finished, and each later run must build a fresh macro.
            macro = null;
        }

        /// <summary>
        /// Method to off-hand check that all nesessary paramters are checked.
        /// </summary>
        public bool CanRunAnalysis(IDBMergeFile file)
        {
            // Quick check with no message: any exception from a parameter's Validate is caught and
            // reported only as false.
            try
            {
                // UNKNOWN still receives four parameters from LoadParameterCollection, but this
                // line makes it never runnable.
                if (type == AnalyzeTypeEnum.UNKNOWN) return false;
                // Despite its name, this overload only validates the list built by the last
                // SelectAnalyzeType call; it does not rebuild it.
                LoadParameterCollection(file);
                // Unlike the overload with an out message, none of the cross-parameter checks run
                // here, so true does not mean those checks would pass.
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Method to off-hand check that all nesessary paramters are checked.
        /// </summary>
        public bool CanRunAnalysis(IDBMergeFile file, out string msg)
        {
            // Stays empty unless a check throws; returning false for UNKNOWN also leaves it empty.
            msg = string.Empty;
            try
            {
                // For UNKNOWN the caller gets false with no message to show.
                if (type == AnalyzeTypeEnum.UNKNOWN) return false;
                // Per-parameter validation runs before the combined checks, so a parameter-level
                // failure is the message reported even when a combined check would also fail.
                LoadParameterCollection(file);
                // The four checks handle disjoint types, so for any type at most one of them does
                // work and the rest return without reading the list; this first one handles only
                // CorrelationScores.
                SetReferenceGroupWarning(file);
                // Handles only RegressionBackground and requires a categorical or continuous
                // selection.
                SetLogRegContrastWarning(file);
                // Handles only RegressionScores and requires plausible values, an independent
                // variable and a dependent variable.
                SetLogRegWarning(file);
                // Handles only LogisticRegression and LogisticRegressionScores.
                SetAchievementScoreMin(file);
                return true;
            }
            catch (Exception ex)
            {
                // The message of whichever check threw first is handed back to the caller together
                // with false.
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Interupts the process is the macro running.
        /// </summary>
        public void InterruptProcess()
        {
            // Acts only while a macro is held; because RunAnalysis sets macro to null after
            // writing the script, a call made outside a run does nothing.
            if (macro != null)
            {
                // The interrupt is forwarded to the macro object, whose own class decides how it
                // is carried out.
                macro.InterruptProcess();
            }
        }

        /// <summary>
        /// Terminates the process and quits the macro running.
        /// </summary>
        public void StopAndQuitProcess()
        {
            // Same null guard as InterruptProcess: with no macro held, nothing is stopped.
            if (macro != null)
            {
                // Forwarded to the macro object, which carries out the stop and quit itself.
                macro.StopAndQuitProcess();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Assign the necessary paramters to <seealso cref="parameterTypes"/> based upon which out
        /// of the possible AnalysisTypes that has been selected.  
        /// </summary>
        private void LoadParameterCollection()
        {
            // Clear first so that switching from one type to another never leaves parameters of
            // the previous type in the list.
            parameterTypes.Clear();

            // The order of the Add calls matters: the selection checks walk the list in order, and
            // SetReferenceGroupWarning relies on Analysis coming before AchievementScores for
            // CorrelationScores.
            switch (type)
            {
                // UNKNOWN gets only the four parameters every type shares, although both
                // CanRunAnalysis overloads refuse it anyway.
                case AnalyzeTypeEnum.UNKNOWN:
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    break;
                // Correlation and CorrelationSpearman build identical lists; they are told apart
                // only when the macro is created, since the loaders pass type to it.
                case AnalyzeTypeEnum.Correlation:
                    parameterTypes.Add(new AnalysisParameter(EnParameterTypeEnum.Analysis, type));
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    break;
                case AnalyzeTypeEnum.CorrelationSpearman:
                    parameterTypes.Add(new AnalysisParameter(EnParameterTypeEnum.Analysis, type));
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    break;
                // Background is the common set plus an AnalysisParameter first and an
                // AlmanacParameter last.
                case AnalyzeTypeEnum.Background:
                    parameterTypes.Add(new AnalysisParameter(EnParameterTypeEnum.Analysis, type));
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    parameterTypes.Add(new AlmanacParameter(EnParameterTypeEnum.AlmanacVars, type));
                    break;
                // Same shape as Background, with AchievementScoresParameter in place of
                // AnalysisParameter.
                case AnalyzeTypeEnum.Scores:
                    parameterTypes.Add(new AchievementScoresParameter(EnParameterTypeEnum.AchievementScores, type));
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    parameterTypes.Add(new AlmanacParameter(EnParameterTypeEnum.AlmanacVars, type));
                    break;
                // Categorical is added before Continuous; SetLogRegContrastWarning accepts a
                // selection in either one.
                case AnalyzeTypeEnum.RegressionBackground:
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new CategoricalParameter(EnParameterTypeEnum.CategoricalVariable, type));
                    parameterTypes.Add(new ContinuousParameter(EnParameterTypeEnum.ContinuousVariable, type));
                    parameterTypes.Add(new DependantParameter(EnParameterTypeEnum.Dependent, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    break;
                // RegressionScores adds both a non-PV and a PV dependent next to the achievement
                // scores, and SetLogRegWarning weighs all three together.
                case AnalyzeTypeEnum.RegressionScores:
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new CategoricalParameter(EnParameterTypeEnum.CategoricalVariable, type));
                    parameterTypes.Add(new ContinuousParameter(EnParameterTypeEnum.ContinuousVariable, type));
                    parameterTypes.Add(new AchievementScoresParameter(EnParameterTypeEnum.AchievementScores, type));
                    parameterTypes.Add(new DependantNonPVParameter(EnParameterTypeEnum.Dependent_NonPV, type));
                    parameterTypes.Add(new DependantPVParameter(EnParameterTypeEnum.Dependent_PV, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    break;
                // Analysis comes before AchievementScores here, so SetReferenceGroupWarning sees
                // the Analysis count first and, if it is above zero, skips the AchievementScores
                // minimum.
                case AnalyzeTypeEnum.CorrelationScores:
                    parameterTypes.Add(new AnalysisParameter(EnParameterTypeEnum.Analysis, type));
                    parameterTypes.Add(new AchievementScoresParameter(EnParameterTypeEnum.AchievementScores, type));
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    break;
                // Percentages takes neither an analysis nor an achievement parameter, only
                // classification, almanac and the weighting parameters.
                case AnalyzeTypeEnum.Percentages:
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new AlmanacParameter(EnParameterTypeEnum.AlmanacVars, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    break;
                // Benchmarks uses achievement scores and no analysis variable.
                case AnalyzeTypeEnum.Benchmarks:
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new AchievementScoresParameter(EnParameterTypeEnum.AchievementScores, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    break;
                // Identical to Benchmarks except for the AnalysisParameter appended at the end.
                case AnalyzeTypeEnum.BenchmarksWithAnalysisVar:
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new AchievementScoresParameter(EnParameterTypeEnum.AchievementScores, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    parameterTypes.Add(new AnalysisParameter(EnParameterTypeEnum.Analysis, type));
                    break;
                // Percentiles works on analysis variables, and the AnalysisParameter is added
                // last.
                case AnalyzeTypeEnum.Percentiles:
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    parameterTypes.Add(new AnalysisParameter(EnParameterTypeEnum.Analysis, type));
                    break;
                // PercentilesScores uses AchievementScoresParameter where Percentiles uses
                // AnalysisParameter.
                case AnalyzeTypeEnum.PercentilesScores:
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new AchievementScoresParameter(EnParameterTypeEnum.AchievementScores, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    break;
                // Both group-difference types fall through to one shared list; only the macro
                // loader builds different macros for them.
                case AnalyzeTypeEnum.GroupDifferencesByPerformance:
                case AnalyzeTypeEnum.GroupDifferencesByPerformanceScores:
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new AnalysisParameter(EnParameterTypeEnum.Analysis, type));
                    parameterTypes.Add(new AnalysisGroupParameter(EnParameterTypeEnum.AnalysisGroup, type));
                    parameterTypes.Add(new PerformanceParameter(EnParameterTypeEnum.PerformanceVariable, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    break;
                // The dependent here uses the DependentLogisticRegression enum value, which
                // SetAchievementScoreMin never inspects, so only the independent variables are
                // checked for this type.
                case AnalyzeTypeEnum.LogisticRegression:
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new CategoricalParameter(EnParameterTypeEnum.CategoricalVariable, type));
                    parameterTypes.Add(new ContinuousParameter(EnParameterTypeEnum.ContinuousVariable, type));
                    parameterTypes.Add(new DependantParameter(EnParameterTypeEnum.DependentLogisticRegression, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    break;
                // The PV dependent is added before the non-PV one here, the reverse of
                // RegressionScores; SetAchievementScoreMin keeps separate flags for them, so this
                // order does not change its outcome.
                case AnalyzeTypeEnum.LogisticRegressionScores:
                    parameterTypes.Add(new ClassificationParameter(EnParameterTypeEnum.Classification, type));
                    parameterTypes.Add(new CategoricalParameter(EnParameterTypeEnum.CategoricalVariable, type));
                    parameterTypes.Add(new ContinuousParameter(EnParameterTypeEnum.ContinuousVariable, type));
                    parameterTypes.Add(new AchievementScoresParameter(EnParameterTypeEnum.AchievementScores, type));
                    parameterTypes.Add(new DependantPVParameter(EnParameterTypeEnum.DependentLogReg_PV, type));
                    parameterTypes.Add(new DependantNonPVParameter(EnParameterTypeEnum.DependentLogReg_NonPV, type));
                    parameterTypes.Add(new WeightsParameter(EnParameterTypeEnum.Weight, type));
                    parameterTypes.Add(new JackknifeParameter(EnParameterTypeEnum.Jackknife, type));
                    parameterTypes.Add(new ReplicateWeightsParameter(EnParameterTypeEnum.ReplicateWeight, type));
                    break;
            }
        }

        /// <summary>
        /// Assigns the selecte Data file to the defined parameters.
        /// </summary>
        private void LoadParameterCollection(IDBMergeFile file)
        {
            // Only validates the existing entries against the file; if a Validate call throws, the
            // loop stops at that parameter and the exception reaches the caller.
            foreach (IParameterType pt in parameterTypes)
            {
                ((ParameterType)pt).Validate(file);
            }
        }

        /// <summary>
        /// Checks that an independent variable is selected for a logistic regression and, when plausible values are used,
        /// that a dependent variable and enough Achievment scores (at least 5) are selected.
        /// If not, throws exceptions.
        /// </summary>
        private void SetAchievementScoreMin(IDBMergeFile file)
        {

            // Only the two logistic types are checked; every other type returns without reading
            // the list.
            if (type == AnalyzeTypeEnum.LogisticRegression || type == AnalyzeTypeEnum.LogisticRegressionScores)
            {

                // Set by any categorical or continuous selection and, for
                // LogisticRegressionScores, also by five or more achievement scores.
                bool frmphbCont = false;
                // Set for LogisticRegressionScores by five or more achievement scores or five or
                // more PV dependents.
                bool achieveOk = false;
                // Set for LogisticRegressionScores by one non-PV dependent or five or more PV
                // dependents.
                bool gropOk = false;
                // The foreach casts each entry to ParameterType; every test reads its count
                // through GetNoOfSelectedParameters for the given file.
                foreach (ParameterType pt in parameterTypes)
                {

                    // A single categorical selection is enough to satisfy the independent-variable
                    // rule.
                    if (pt.Type == EnParameterTypeEnum.CategoricalVariable)
                    {
                        if (pt.GetNoOfSelectedParameters(file) > 0)
                        {
                            frmphbCont = true;
                        }
                    }
                    else if ((pt.Type == EnParameterTypeEnum.ContinuousVariable) && (!frmphbCont) && (pt.GetNoOfSelectedParameters(file) > 0))
                    {
                        // The !frmphbCont test only skips the count call when a categorical
                        // selection was already found, so the result is the same either way.
                        frmphbCont = true;
                    }
                    // For LogisticRegressionScores, five or more achievement scores satisfy both
                    // the independent-variable rule and the plausible-value rule; 5 selected sets
                    // both flags, 4 selected sets neither.
                    if (pt.Type == EnParameterTypeEnum.AchievementScores && type == AnalyzeTypeEnum.LogisticRegressionScores)
                    {
                        if (pt.GetNoOfSelectedParameters(file) >= 5)
                        {
                            frmphbCont = true;
                            achieveOk = true;
                        }
                    }
                    // For plain LogisticRegression these enum values are never in the list, so
                    // this block only takes effect for the scores type.
                    if (pt.Type == EnParameterTypeEnum.DependentLogReg_NonPV || pt.Type == EnParameterTypeEnum.DependentLogReg_PV)
                    {
                        if (type == AnalyzeTypeEnum.LogisticRegressionScores)
                        {
                            if (pt.Type == EnParameterTypeEnum.DependentLogReg_NonPV)
                            {
                                // One non-PV dependent is enough for gropOk but does not set
                                // achieveOk.
                                if (pt.GetNoOfSelectedParameters(file) > 0)
                                {
                                    gropOk = true;
                                    // continue ends this parameter's pass; no later test in the
                                    // loop body applies to a dependent parameter anyway.
                                    continue;
                                }
                            }
                            if (pt.Type == EnParameterTypeEnum.DependentLogReg_PV)
                            {
                                // Five or more PV dependents count both as a dependent and as the
                                // plausible-value requirement, so achievement scores are then not
                                // needed; 4 PV dependents with no non-PV dependent set neither
                                // flag.
                                if (pt.GetNoOfSelectedParameters(file) >= 5)
                                {
                                    gropOk = true;
                                    achieveOk = true;
                                    continue;
                                }
                            }
                        }

                    }
                }
                // Failures are reported in a fixed order, independent first, then dependent, then
                // plausible values. Example for LogisticRegressionScores: 1 categorical, 1 non-PV
                // dependent, 2 achievement scores and no PV dependent pass the first two tests and
                // fail the third.
                if (!frmphbCont)
                {
                    // Thrown for either logistic type when no categorical or continuous variable
                    // is selected and, for the scores type, fewer than five achievement scores.
                    throw new InvalidParameterSelectionException(Resources.ProfileStrings.Prf_Err_NoFrameworkVar);
                }
                // Only the scores type needs a dependent; for plain LogisticRegression gropOk is
                // never set and never read.
                if (type == AnalyzeTypeEnum.LogisticRegressionScores && !gropOk)
                {
                    throw new InvalidParameterSelectionException(Resources.ProfileStrings.Prf_Err_AchieveCond);
                }
                // Reached only when a dependent exists but neither five achievement scores nor
                // five PV dependents were selected.
                if (type == AnalyzeTypeEnum.LogisticRegressionScores && !achieveOk)
                {
                    throw new InvalidParameterSelectionException(Resources.ProfileStrings.Prf_Err_NoReference);
                }
            }
        }

        /// <summary>
        /// Checks that there is a defined reference group. Throws an exception is this is not the case.
        /// </summary>
        private void SetReferenceGroupWarning(IDBMergeFile file)
        {
            // Only CorrelationScores is checked; every other type returns at once.
            if (type == AnalyzeTypeEnum.CorrelationScores)
            {
                // Set once the Analysis parameter has a selection, and read when the
                // AchievementScores entry is reached later in the list.
                bool nbrofGroup = false;
                foreach (ParameterType pt in parameterTypes)
                {
                    if (pt.Type == EnParameterTypeEnum.Analysis)
                    {
                        // Any analysis variable at all lifts the achievement-score minimum below.
                        if (pt.GetNoOfSelectedParameters(file) > 0)
                        {
                            nbrofGroup = true;
                        }
                    }
                    else if ((pt.Type == EnParameterTypeEnum.AchievementScores) && (!nbrofGroup) && (pt.GetNoOfSelectedParameters(file) < 10))
                    {
                        // Throws only when no analysis variable was found and fewer than 10
                        // achievement scores are selected: 0 analysis variables with 6 scores
                        // throws, 0 with 10 passes, 1 with 0 passes. The number in the message
                        // comes from MinimumCapacity plus one.
                        throw new InvalidParameterSelectionException(String.Format(Resources.ProfileStrings.Prf_Err_RefGroup,(pt.MinimumCapacity +1)));
                    }
                }

            }
        }

        /// <summary>
        /// Checks that at least one independent variable is selected. Throws an eception if this is not the case.
        /// </summary>
        private void SetLogRegContrastWarning(IDBMergeFile file)
        {
            // Only RegressionBackground is checked here.
            if (type == AnalyzeTypeEnum.RegressionBackground)
            {
                // Set by a selection in either the categorical or the continuous parameter.
                bool frmphbClass = false;
                foreach (ParameterType pt in parameterTypes)
                {
                    if (pt.Type == EnParameterTypeEnum.CategoricalVariable)
                    {
                        if (pt.GetNoOfSelectedParameters(file) > 0)
                        {
                            frmphbClass = true;
                        }
                    }
                    else if ((pt.Type == EnParameterTypeEnum.ContinuousVariable) && (!frmphbClass) && (pt.GetNoOfSelectedParameters(file) > 0))
                    {
                        // The !frmphbClass test only saves a count call when a categorical
                        // selection was already found.
                        frmphbClass = true;
                    }
                }
                // Example: 0 categorical and 2 continuous passes, 0 and 0 throws the same
                // Prf_Err_NoFrameworkVar message that SetAchievementScoreMin uses.
                if (!frmphbClass)
                {
                    throw new InvalidParameterSelectionException(Resources.ProfileStrings.Prf_Err_NoFrameworkVar);
                }

            }
        }

        /// <summary>
        /// Checks that all necessary parameters have been selected for a regression with plausible values.
        /// Throws an exception is this is not true.
        /// </summary>
        private void SetLogRegWarning(IDBMergeFile file)
        {

            // Only RegressionScores is checked here.
            if (type == AnalyzeTypeEnum.RegressionScores)
            {

                // The three flags are collected in one pass and tested only after it, so the list
                // order does not change which message is thrown.
                bool frmphbClass = false;
                bool pvOk = false;
                bool dependantOk = false;
                foreach (ParameterType pt in parameterTypes)
                {
                    // A selected PV dependent satisfies both the plausible-value and the dependent
                    // requirement.
                    if (pt.Type == EnParameterTypeEnum.Dependent_PV)
                    {
                        if (pt.GetNoOfSelectedParameters(file) > 0)
                        {
                            pvOk = true;
                            dependantOk = true;
                        }
                    }
                    else if ((pt.Type == EnParameterTypeEnum.Dependent_NonPV) && (pt.GetNoOfSelectedParameters(file) > 0))
                    {
                        // A selected non-PV dependent satisfies only the dependent requirement.
                        dependantOk = true;
                    }
                    // This second chain is tested for every parameter as well, separately from the
                    // dependent chain above.
                    if (pt.Type == EnParameterTypeEnum.CategoricalVariable)
                    {
                        if (pt.GetNoOfSelectedParameters(file) > 0)
                        {
                            frmphbClass = true;
                        }
                    }
                    else if (pt.Type == EnParameterTypeEnum.ContinuousVariable)
                    {
                        // Skips the count call once a categorical selection has already set the
                        // flag.
                        if (!frmphbClass)
                        {
                            if (pt.GetNoOfSelectedParameters(file) > 0)
                            {
                                frmphbClass = true;
                            }
                        }
                    }
                    else if (pt.Type == EnParameterTypeEnum.AchievementScores)
                    {
                        // Five or more achievement scores count both as plausible values and as an
                        // independent variable; 4 scores count as neither.
                        if (pt.GetNoOfSelectedParameters(file) >= 5)
                        {
                            frmphbClass = true;
                            pvOk = true;
                        }
                    }
                }
                // Reported in order plausible values, independent, dependent. Example: 5
                // achievement scores and no dependent pass the first two tests and throw
                // Prf_Err_AchieveCond; 4 scores and nothing else throw Prf_Err_NoPVSelected.
                if (!pvOk)
                {
                    throw new InvalidParameterSelectionException(Resources.ProfileStrings.Prf_Err_NoPVSelected);
                }
                // Reached only when plausible values are present but no categorical, continuous or
                // five-score selection exists, which can happen with a PV dependent and fewer than
                // five scores.
                if (!frmphbClass)
                {
                    throw new InvalidParameterSelectionException(Resources.ProfileStrings.Prf_Err_NoIndependentVar);
                }
                if (!dependantOk)
                {
                    throw new InvalidParameterSelectionException(Resources.ProfileStrings.Prf_Err_AchieveCond);
                }

            }
        }
        #endregion

        #region Macro loading
        /// <summary>
        /// Loads the SPSS macro for the selected analysis type.
        /// </summary>
        private void LoadMacro(IDBMergeFile mfile, bool excludeMissings, bool notClassifiedCases, bool showGraphs, bool isTwoGroupsChecked, bool isReportCasesWithMissingsChecked, string benchmarksOrPercentilesOrCutpoints, string syntaxFile, string outputFile, string workingDirectory, string nbrOfDecimals, bool cumulative, MissingDataOptionsEnum missingDataOption, ContrastTypeOptionsEnum contrastType, string hicat, string contrast, string refCats, string numOfCats, string interactions, string interactionsPV, string logRegCutPoint, bool logRegPVSelected, bool isComputeWithinBenchmarksChecked)
        {
            // Every case assigns macro; types with no case, including UNKNOWN, leave the field
            // untouched, so RunAnalysis sees null.
            switch (type)
            {
                case AnalyzeTypeEnum.Background:

                    // The background and scores macros take showGraphs but no missing-data option.
                    macro = new JB_GenMacro(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;
                case AnalyzeTypeEnum.Scores:

                    macro = new JB_PVMacro(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;
                case AnalyzeTypeEnum.RegressionBackground:

                    // Both regression macros receive contrast, refCats, numOfCats and
                    // missingDataOption as given.
                    macro = new JB_RegGMacro(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, contrast, refCats, numOfCats, missingDataOption);
                    break;
                case AnalyzeTypeEnum.RegressionScores:
                    macro = new JB_RegGPMacro(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, contrast, refCats, numOfCats, missingDataOption);
                    break;
                case AnalyzeTypeEnum.Correlation:
                case AnalyzeTypeEnum.CorrelationSpearman:

                    // Both correlation types share one macro class, which receives type to tell
                    // them apart.
                    macro = new JB_CorMacro(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, missingDataOption, type);
                    break;
                case AnalyzeTypeEnum.CorrelationScores:

                    // The scores correlation macro takes the missing-data option but not the type.
                    macro = new JB_CorPMacro(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, missingDataOption);
                    break;

                case AnalyzeTypeEnum.Percentages:

                    // Percentages gets showGraphs and no benchmark or percentile string.
                    macro = new JB_PCTMacro(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;
                case AnalyzeTypeEnum.Benchmarks:
                    // cumulative picks the Bench3 macro, which receives neither showGraphs nor
                    // isComputeWithinBenchmarksChecked; otherwise Bench1 receives both.
                    if (cumulative)
                        macro = new JB_Bench3Macro(mfile, excludeMissings, notClassifiedCases, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals);
                    else
                        macro = new JB_Bench1Macro(mfile, excludeMissings, notClassifiedCases, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals, showGraphs, isComputeWithinBenchmarksChecked);
                    break;
                case AnalyzeTypeEnum.BenchmarksWithAnalysisVar:

                    // The analysis-variable variant always receives showGraphs and
                    // isComputeWithinBenchmarksChecked, with no cumulative choice.
                    macro = new JB_Bench2Macro(mfile, excludeMissings, notClassifiedCases, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals, showGraphs, isComputeWithinBenchmarksChecked);
                    break;
                case AnalyzeTypeEnum.PercentilesScores:

                    // The shared benchmarksOrPercentilesOrCutpoints string is passed on as given
                    // to the percentile macros.
                    macro = new JB_PctilesPMacro(mfile, excludeMissings, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;
                case AnalyzeTypeEnum.Percentiles:

                    macro = new JB_PctilesGMacro(mfile, excludeMissings, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;

                case AnalyzeTypeEnum.GroupDifferencesByPerformance:

                    // Both group-difference types have cases only in this loader; the other two
                    // loaders leave macro null for them.
                    macro = new JB_DifMacro(mfile, excludeMissings, isTwoGroupsChecked, isReportCasesWithMissingsChecked, showGraphs, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals);
                    break;
                case AnalyzeTypeEnum.GroupDifferencesByPerformanceScores:

                    macro = new JB_DifPMacro(mfile, excludeMissings, isTwoGroupsChecked, isReportCasesWithMissingsChecked, showGraphs, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals);
                    break;

                case AnalyzeTypeEnum.LogisticRegression:
                    // Plain logistic regression receives interactions but neither interactionsPV
                    // nor a cut point.
                    macro = new JB_LogRegMacro(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, contrast, refCats, interactions);
                    break;
                case AnalyzeTypeEnum.LogisticRegressionScores:
                    // logRegPVSelected picks the P2 macro, the only one in this loader that
                    // receives logRegCutPoint.
                    if (logRegPVSelected)
                        macro = new JB_LogRegP2Macro(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, contrast, refCats, interactions, interactionsPV, logRegCutPoint);
                    else
                        macro = new JB_LogRegPMacro(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, contrast, refCats, interactions, interactionsPV);
                    break;

            }
        }

        /// <summary>
        /// Loads the SAS macro for the selected analysis type.
        /// </summary>
        private void LoadMacro(IDBMergeFile mfile, bool excludeMissings, bool notClassifiedCases, bool showGraphs, bool isTwoGroupsChecked, bool isReportCasesWithMissingsChecked, string benchmarksOrPercentilesOrCutpoints, string syntaxFile, string outputFile, string workingDirectory, string nbrOfDecimals, bool cumulative, MissingDataOptionsEnum missingDataOption, ContrastTypeOptionsEnum contrastType, string hicat, string contrast, string refCats, string numOfCats, string interactions, string interactionsPV, string logRegCutPoint, string logRegEvent, string logRegLink, bool logRegPVSelected, bool isComputeWithinBenchmarksChecked)
        {
            // Same type-to-macro mapping as the first overload, with no case for the two
            // group-difference types, which therefore end in the Invalid Macro exception.
            switch (type)
            {
                case AnalyzeTypeEnum.Background:

                    macro = new JB_GenMacro_SAS(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;
                case AnalyzeTypeEnum.Scores:

                    macro = new JB_PVMacro_SAS(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;
                case AnalyzeTypeEnum.RegressionBackground:

                    macro = new JB_RegGMacro_SAS(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, contrast, refCats, numOfCats, missingDataOption);
                    break;
                case AnalyzeTypeEnum.RegressionScores:

                    macro = new JB_RegGPMacro_SAS(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, contrast, refCats, numOfCats, missingDataOption);
                    break;
                case AnalyzeTypeEnum.Correlation:
                case AnalyzeTypeEnum.CorrelationSpearman:

                    // As in the first overload, type is passed so the shared correlation macro can
                    // tell Correlation from CorrelationSpearman.
                    macro = new JB_CorMacro_SAS(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, missingDataOption, type);
                    break;
                case AnalyzeTypeEnum.CorrelationScores:

                    macro = new JB_CorPMacro_SAS(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, missingDataOption);
                    break;

                case AnalyzeTypeEnum.Percentages:

                    macro = new JB_PCTMacro_SAS(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;

                case AnalyzeTypeEnum.Benchmarks:
                    // cumulative picks Bench3 with fewer arguments, following the same rule as the
                    // first overload.
                    if (cumulative)
                        macro = new JB_Bench3Macro_SAS(mfile, excludeMissings, notClassifiedCases, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals);
                    else
                        macro = new JB_Bench1Macro_SAS(mfile, excludeMissings, notClassifiedCases, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals, showGraphs, isComputeWithinBenchmarksChecked);
                    break;

                case AnalyzeTypeEnum.BenchmarksWithAnalysisVar:

                    macro = new JB_Bench2Macro_SAS(mfile, excludeMissings, notClassifiedCases, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals, showGraphs, isComputeWithinBenchmarksChecked);
                    break;
                case AnalyzeTypeEnum.PercentilesScores:

                    macro = new JB_PctilesPMacro_SAS(mfile, excludeMissings, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;

                case AnalyzeTypeEnum.Percentiles:

                    macro = new JB_PctilesGMacro_SAS(mfile, excludeMissings, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;


                case AnalyzeTypeEnum.LogisticRegression:

                    // Unlike the first overload, this logistic macro also receives logRegLink and
                    // logRegEvent.
                    macro = new JB_LogRegMacro_SAS(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, contrast, refCats, interactions, logRegLink, logRegEvent);
                    break;

                case AnalyzeTypeEnum.LogisticRegressionScores:
                    // The P2 macro gets logRegLink and logRegCutPoint; the other gets logRegLink
                    // and logRegEvent.
                    if (logRegPVSelected)
                        macro = new JB_LogRegP2Macro_SAS(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, contrast, refCats, interactions, interactionsPV, logRegLink, logRegCutPoint);
                    else
                        macro = new JB_LogRegPMacro_SAS(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, contrast, refCats, interactions, interactionsPV, logRegLink, logRegEvent);
                    break;

            }
        }

        /// <summary>
        /// Loads the R macro for the selected analysis type.
        /// </summary>
        private void LoadMacroR(IDBMergeFile mfile, bool excludeMissings, bool notClassifiedCases, bool showGraphs, bool isTwoGroupsChecked, bool isReportCasesWithMissingsChecked, string benchmarksOrPercentilesOrCutpoints, string syntaxFile, string outputFile, string workingDirectory, string nbrOfDecimals, bool cumulative, MissingDataOptionsEnum missingDataOption, ContrastTypeOptionsEnum contrastType, string hicat, string contrast, string refCats, string numOfCats, string interactions, string interactionsPV, string logRegCutPoint, string logRegEvent, string logRegLink, bool logRegPVSelected, bool isComputeWithinBenchmarksChecked)
        {
            // Only the background, scores, regression, correlation, percentage, benchmark and
            // percentile types have cases; the group-difference and both logistic types leave
            // macro null, ending in the Invalid Macro exception.
            switch (type)
            {
                case AnalyzeTypeEnum.Background:

                    macro = new JB_GenMacro_R(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;
                case AnalyzeTypeEnum.Scores:

                    macro = new JB_PVMacro_R(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;
                case AnalyzeTypeEnum.RegressionBackground:

                    macro = new JB_RegGMacro_R(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, contrast, refCats, numOfCats, missingDataOption);
                    break;
                case AnalyzeTypeEnum.RegressionScores:

                    macro = new JB_RegGPMacro_R(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, contrast, refCats, numOfCats, missingDataOption);
                    break;
                case AnalyzeTypeEnum.Correlation:
                case AnalyzeTypeEnum.CorrelationSpearman:

                    // type is passed so the shared correlation macro can tell Correlation from
                    // CorrelationSpearman.
                    macro = new JB_CorMacro_R(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, missingDataOption, type);
                    break;
                case AnalyzeTypeEnum.CorrelationScores:

                    macro = new JB_CorPMacro_R(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, missingDataOption);
                    break;

                case AnalyzeTypeEnum.Percentages:

                    macro = new JB_PCTMacro_R(mfile, excludeMissings, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;

                case AnalyzeTypeEnum.Benchmarks:
                    // cumulative picks Bench3 without showGraphs or
                    // isComputeWithinBenchmarksChecked, following the same rule as the other two
                    // loaders.
                    if (cumulative)
                        macro = new JB_Bench3Macro_R(mfile, excludeMissings, notClassifiedCases, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals);
                    else
                        macro = new JB_Bench1Macro_R(mfile, excludeMissings, notClassifiedCases, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals, showGraphs, isComputeWithinBenchmarksChecked);
                    break;

                case AnalyzeTypeEnum.BenchmarksWithAnalysisVar:

                    macro = new JB_Bench2Macro_R(mfile, excludeMissings, notClassifiedCases, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals, showGraphs, isComputeWithinBenchmarksChecked);
                    break;
                case AnalyzeTypeEnum.PercentilesScores:

                    macro = new JB_PctilesPMacro_R(mfile, excludeMissings, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;

                case AnalyzeTypeEnum.Percentiles:

                    macro = new JB_PctilesGMacro_R(mfile, excludeMissings, benchmarksOrPercentilesOrCutpoints, outputFile, workingDirectory, nbrOfDecimals, showGraphs);
                    break;

            }
        }
        #endregion
    }
}
