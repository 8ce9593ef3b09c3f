/*
 * Command handlers for the analysis screen's partial view model, which read the user's selections
 * from VariableGroups and the selected options. The start handler chooses syntax file names by
 * data provider, asks before overwriting existing output, and builds newline-joined contrast,
 * reference-category and category-count strings plus interaction text from the
 * independent-variable subgroups. It sets those on _analysisModuleService before calling
 * RunAnalysis and then opens the output file. The other handlers send notifications, add or remove
 * interactions in the categorical subgroup, and decide when commands are enabled, based on
 * variable counts in the categorical and continuous subgroups. _analysisStarted is set by the
 * start handler and read by the syntax handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using LANTENOR.IDBAnalyzer.AnalysisModule.Model;
using LANTENOR.IDBAnalyzer.Contracts;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Services;
using LANTENOR.IDBAnalyzer.Shared;
using LANTENOR.IDBAnalyzer.AnalysisModule.Properties;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    public partial class AnalysisModuleViewModel : ModelBase, IModule, IDataErrorInfo
    {
        #region Commands

        #region StartAnalysisCommand
        private void StartAnalysis_Executed(object parameter)
        {
            try
            {
                // The flag is set before the overwrite prompt and before any failure, so it stays
                // true even if the user cancels below or the catch block runs.
                _analysisStarted = true;

                // Drops the last character of SyntaxFilename; for "abc_" the base is "abc". An
                // empty SyntaxFilename makes Substring throw, which the catch block reports.
                string filename = (SyntaxFilename.Substring(0, SyntaxFilename.Length - 1));
                string rf = String.Empty;
                string weightsFilename = String.Empty;

                // Any provider that is neither SPSS nor R falls through to the SAS file names.
                if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == AppSettings.Spss_Settings)
                {
                    rf = SpssSyntaxFiles.ModelRf;
                    weightsFilename = SpssSyntaxFiles.WeighCases;
                }
                else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == AppSettings.R_Settings)
                {
                    rf = RSyntaxFiles.ModelRf;
                    weightsFilename = RSyntaxFiles.WeighCases;
                }
                else
                {
                    rf = SasSyntaxFiles.ModelRf;
                    weightsFilename = SasSyntaxFiles.WeighCases;
                }

                // Check if files are generated already, if yes warn and let the user cancel.
                if (File.Exists(filename + rf) || File.Exists(filename + weightsFilename) || File.Exists(filename + SasSyntaxFiles.Syntax))
                {
                    // SPSS and R warnings include the full SyntaxFilename, while the SAS warning
                    // does not. No is the default, and choosing it returns before the service is
                    // touched.
                    if (MessageBox.Show((ProjectManager.Instance.SelectedDataProvider.DataProviderName == AppSettings.Spss_Settings || ProjectManager.Instance.SelectedDataProvider.DataProviderName == AppSettings.R_Settings) ? Resource.Warning_StartAnalysis + Environment.NewLine + SyntaxFilename + Environment.NewLine + Resource.Warning_Continue :
                        Resource.Warning_StartAnalysis_SAS + Environment.NewLine + Resource.Warning_Continue, Resource.Warning_Title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                        return;
                }

                // This path is passed to RunAnalysis and then opened by Process.Start.
                string analysisFile = filename + rf;

                // Cumulative is true only for the Cumulative benchmark option; every other option
                // sets false.
                _analysisModuleService.Cumulative = SelectedBenchmarkOption == BenchmarkOptionsEnum.Cumulative;
                _analysisModuleService.MissingDataOption = SelectedMissingDataOption;
                _analysisModuleService.Benchmarks_Percentiles_CutPoints = Benchmarks_Percentiles_CutPoints;

                // Both statistic types look up the same categorical subgroup of the independent
                // variables. For any other statistic type the group stays null, so contrast,
                // refCats and numOfCats are passed as empty strings.
                VariableGroup contrastVariableGroup = null;
                if (SelectedStatisticType == StatisticTypeEnum.LogisticRegression)
                    contrastVariableGroup = VariableGroups.FirstOrDefault(a => a.VariableGroupName == AppSettings.IndependentVariables)?.SubVariableGroups.FirstOrDefault(s => s.VariableGroupName == AppSettings.CategoricalVariables);
                else if (SelectedStatisticType == StatisticTypeEnum.Regression)
                    contrastVariableGroup = VariableGroups.FirstOrDefault(a => a.VariableGroupName == AppSettings.IndependentVariables)?.SubVariableGroups.FirstOrDefault(s => s.VariableGroupName == AppSettings.CategoricalVariables);

                string contrast = string.Empty;
                string refCatsString = string.Empty;
                string numOfCatsString = string.Empty;

                if (contrastVariableGroup != null)
                {
                    // Every joined string is ordered by SortID, so line n of contrast, numOfCats
                    // and refCats describes the same variable.
                    if (SelectedStatisticType == StatisticTypeEnum.LogisticRegression)
                        contrast = String.Join("\n", contrastVariableGroup.VariableGroupCategoricalVariables.OrderBy(a => a.SortID).Select(x => x.ToString()).ToArray());
                    
                    if (SelectedStatisticType == StatisticTypeEnum.Regression)
                    {
                        contrast = String.Join("\n", contrastVariableGroup.VariableGroupCategoricalVariables.OrderBy(a => a.SortID).Select(x => x.ToString()).ToArray());
                        // The category counts are built only for Regression. For
                        // LogisticRegression numOfCatsString stays empty.
                        numOfCatsString = String.Join("\n", contrastVariableGroup.VariableGroupCategoricalVariables.OrderBy(a => a.SortID).Select(x => x.NumOfCatsString).ToArray());
                    }

                    // For variables with SortID 2 (RefCatString "b") and 1 (RefCatString "a"), the
                    // result is "a\nb".
                    refCatsString = String.Join("\n", contrastVariableGroup.VariableGroupCategoricalVariables.OrderBy(a => a.SortID).Select(x => x.RefCatString).ToArray());
                }

                // This categorical lookup runs for every statistic type, so interactions are built
                // even when no contrast is.
                VariableGroup iveVariableGroup = VariableGroups.FirstOrDefault(a => a.VariableGroupName == AppSettings.IndependentVariables)?.SubVariableGroups.FirstOrDefault(s => s.VariableGroupName == AppSettings.CategoricalVariables);
                VariableGroup iveVariableGroupPV = VariableGroups.FirstOrDefault(a => a.VariableGroupName == AppSettings.IndependentVariables)?.SubVariableGroups.FirstOrDefault(s => s.VariableGroupName == AppSettings.ContinuousVariables);
                var interactions = string.Empty;
                string interactionspv = string.Empty;
                if (iveVariableGroup != null)
                {
                    #region space between variables int
                    // Interactions
                    if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == AppSettings.Spss_Settings)
                    {
                        foreach (var interaction in iveVariableGroup.VariableGroupInteractions)
                        {
                            interactions += string.Format("VAR {0} BY {1}\r\n", interaction.SelectedVariable1.Name, interaction.SelectedVariable2.Name);
                        }
                    }
                    else
                    {
                        foreach (var interaction in iveVariableGroup.VariableGroupInteractions)
                        {
                            interactions += string.Format("{0}*{1} ", interaction.SelectedVariable1.Name, interaction.SelectedVariable2.Name);
                        }
                    }
                    #endregion
                }

                if (iveVariableGroupPV != null)
                {
                    #region space between variables in
                    // PVInteractions
                    foreach (var interaction in iveVariableGroupPV.VariableGroupInteractionsPV)
                    {
                        // Each pass assigns the same join of all PV interactions, so the result is
                        // those items separated by "\n". An empty list leaves interactionspv
                        // empty.
                        interactionspv = String.Join("\n", iveVariableGroupPV.VariableGroupInteractionsPV.Select(x => x.ToString()).ToArray());
                    }
                    #endregion
                }

                // All five strings are set on the service before RunAnalysis is called.
                _analysisModuleService.Contrast = contrast;
                _analysisModuleService.RefCats = refCatsString;
                _analysisModuleService.NumOfCats = numOfCatsString;
                _analysisModuleService.Interactions = interactions;
                _analysisModuleService.InteractionsPV = interactionspv;

                // Run analysis and open the analysis file.
                _analysisModuleService.RunAnalysis(IsExcludeMissingChecked, IsNotClassifiedCasesChecked, SelectedShowGraphOption == ShowGraphOptionsEnum.Yes, IsOnlyTwoGroupsChecked, IsReportCasesWithMissingsChecked, IsComputePercentsWithinBenchmarksChecked, analysisFile);

                // Runs only after RunAnalysis returns without throwing.
                Process.Start(analysisFile);

            }

            catch (Exception ex)
            {
                // Any exception from file checks, string building, RunAnalysis or Process.Start
                // ends up here as a message box.
                MessageBox.Show(ex.Message, Resource.Error_Title);
            }
        }
        /// <summary>
        /// The start command is always enabled.
        /// </summary>
        private bool StartAnalysis_CanExecute(object parameter)
        {
            return true;
        }

        #endregion

        #region NewProjectCommand
        private void NewProject_Executed(object parameter)
        {
            // The handler only constructs a NotificationScope with the message broker and the
            // new-analysis message; any effect comes from that constructor.
            new NotificationScope(_applicationContext.MessageBroker, AppSettings.NewAnalysisMessage);
        }
        
        private bool NewProject_CanExecute(object parameter)
        {
            return true;
        }

        #endregion

        #region CreateSyntaxCommand
        private void CreateSyntax_Executed(object parameter)
        {
            // The confirmation appears only while no analysis has been started in this view model,
            // and No is the default answer.
            if (!_analysisStarted && MessageBox.Show(Resource.Confirmation_CreateSyntax, Resource.Confirmation_Header, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                return;

            // Both paths are cleared before the create-syntax message is sent.
            AnalysisFile = string.Empty;
            LastAnalyzeFilesSurvey = string.Empty;

            new NotificationScope(_applicationContext.MessageBroker, AppSettings.CreateSyntaxMessage);
        }
        
        private bool CreateSyntax_CanExecute(object parameter)
        {
            // Enabled only when the available-variable collection exists and holds at least one
            // item.
            return _availableVariables != null && _availableVariables.Count() > 0;
        }

        #endregion

        #region ShowVariableCommand
        private void ShowVariable_Executed(object parameter)
        {
            SelectVariable();
        }
        
        private bool ShowVariable_CanExecute(object parameter)
        {
            // The top-level independent group is used directly unless it has subgroups. In that
            // case only its continuous subgroup is checked, and the command is disabled if that
            // subgroup is absent.
            var ivg = VariableGroups.Where(a => a.VariableGroupName == AppSettings.IndependentVariables).FirstOrDefault();
            if (ivg == null)
                return false;

            if (ivg.HasSubGroups)
            {
                ivg = ivg.SubVariableGroups.Where(s => s.VariableGroupName == AppSettings.ContinuousVariables).FirstOrDefault();
                if (ivg == null)
                    return false;
            }

            // The group's Type decides which list is counted: categorical entries or plain
            // variables.
            if (ivg.Type == EnParameterTypeEnum.CategoricalVariable)
                return ivg.VariableGroupCategoricalVariables.Count > 0;
            else return ivg.VariableGroupVariables.Count > 0;

        }

        #endregion

        #region AddNewInteractionCommand

        private void AddNewInteraction_Executed(object parameter)
        {
            // A parameter that is not an IList reaches AddInteraction_Executed as null.
            AddInteraction_Executed(parameter as IList);
        }

        /// <summary>
        /// An interaction needs two variables, so the categorical and continuous subgroups must
        /// hold more than one between them. One categorical plus one continuous gives i = 2 and
        /// enables the command, while a single variable gives 1 and disables it.
        /// </summary>
        private bool AddInteraction_CanExecute(IList parameter)
        {
            if (VariableGroups == null)
                return false;

            var ive = VariableGroups.FirstOrDefault(a => a.VariableGroupName == AppSettings.IndependentVariables);
            if (ive == null)
                return false;

            var ivg1 = ive.SubVariableGroups.FirstOrDefault(s => s.VariableGroupName == AppSettings.CategoricalVariables);
            var ivg2 = ive.SubVariableGroups.FirstOrDefault(s => s.VariableGroupName == AppSettings.ContinuousVariables);
            if (ivg1 == null && ivg2 == null)
                return false;

            int i = 0;

            if (ivg1 != null)
                i += ivg1.VariableGroupCategoricalVariables.Count;

            if (ivg2 != null)
                i += ivg2.VariableGroupVariables.Count;

            return i > 1;

        }

        #endregion

        #region AddInteractionCommand

        private void AddInteraction_Executed(IList selectedVariables)
        {
            var ivgs = VariableGroups.FirstOrDefault(a => a.VariableGroupName == AppSettings.IndependentVariables);
            var ivg1 = ivgs.SubVariableGroups.FirstOrDefault(s => s.VariableGroupName == AppSettings.CategoricalVariables);
            var ivg2 = ivgs.SubVariableGroups.FirstOrDefault(s => s.VariableGroupName == AppSettings.ContinuousVariables);

            IList<IDBFileVariable> variables = new List<IDBFileVariable>();

            // The candidate list holds the categorical variables' underlying Variable objects
            // first, then the continuous variables, in collection order.
            foreach (CategoricalVariable categoricalVariable in ivg1.VariableGroupCategoricalVariables)
            {
                variables.Add(categoricalVariable.Variable);
            }

            foreach (IDBFileVariable variable in ivg2.VariableGroupVariables)
            {
                variables.Add(variable);
            }

            // The new interaction gets the whole candidate list together with the display-name and
            // change callbacks. It is stored in the categorical subgroup, which is where
            // StartAnalysis reads VariableGroupInteractions.
            Interaction interaction = new Interaction(variables, GetInteractionDisplayName, NotifyChanged);
            ivg1.VariableGroupInteractions.Add(interaction);
            // The change notification is raised first, then the selected-variable count is
            // recomputed.
            OnPropertyChanged(AppSettings.VariablesChanged);
            DetermineCountOfSelectedVariables();
        }

        /// <summary>
        /// Enabling depends only on the grid selection count; the command parameter is not
        /// consulted.
        /// </summary>
        private bool DeleteSelectedInteractions_CanExecute(IList selectedVariables)
        {
            return SelectedInteractionsInGrid.Count > 0;
        }

        #endregion

        #region DeleteInteractionCommand

        private void DeleteSelectedInteractions_Executed(IList selectedVariables)
        {
            // Interactions are removed from the categorical subgroup, the same list
            // AddInteraction_Executed fills.
            var ive = VariableGroups.FirstOrDefault(a => a.VariableGroupName == AppSettings.IndependentVariables).SubVariableGroups.FirstOrDefault(s => s.VariableGroupName == AppSettings.CategoricalVariables);

            IList<Interaction> selectedInteractions = new List<Interaction>();

            // cast first
            foreach (Interaction interaction in SelectedInteractionsInGrid)
            {
                selectedInteractions.Add(interaction);
            }

            // Removal iterates the copied list, so VariableGroupInteractions changes while
            // SelectedInteractionsInGrid is not being enumerated. This matters if that selection
            // shrinks as rows disappear.
            foreach (Interaction interaction in selectedInteractions)
            {
                ive.VariableGroupInteractions.Remove(interaction);
            }

            // As after adding, the notification comes before the count update.
            OnPropertyChanged(AppSettings.VariablesChanged);
            DetermineCountOfSelectedVariables();

        }

        /// <summary>
        /// This check has the same lookups as AddInteraction_CanExecute but a lower threshold. A
        /// single variable in either subgroup gives i = 1 and enables it, and only zero variables
        /// disables it.
        /// </summary>
        private bool CanAddNewInteractionPV(IList selectedVariables)
        {
            if (VariableGroups == null)
                return false;

            var ivgs = VariableGroups.FirstOrDefault(a => a.VariableGroupName == AppSettings.IndependentVariables);
            if (ivgs == null)
                return false;

            var ive = ivgs.SubVariableGroups.FirstOrDefault(s => s.VariableGroupName == AppSettings.CategoricalVariables);
            var ivg2 = ivgs.SubVariableGroups.FirstOrDefault(s => s.VariableGroupName == AppSettings.ContinuousVariables);
            if (ive == null && ivg2 == null)
                return false;

            int i = 0;

            if (ive != null)
                i += ive.VariableGroupCategoricalVariables.Count;

            if (ivg2 != null)
                i += ivg2.VariableGroupVariables.Count;

            return i != 0;

        }

        #endregion

        #endregion  
    }
}
