/*
 * Command handlers and helpers for the analysis view model. They add and remove plausible-value
 * interactions, run the file dialogs for the input data file and the syntax output file, check
 * interactions for duplicates, pass selection changes on to the analysis service, and check group
 * capacity limits. Interaction handlers work on the continuous-variables subgroup of the
 * Independent group. After each change they raise "SelectedVariableGroups" and call
 * DetermineCountOfSelectedVariables. New InteractionPV objects receive GetInteractionPVDisplayName
 * and NotifyChanged as delegates. Dialog filters and the output extension depend on the selected
 * data provider: SPSS, SAS, or R for anything else.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using System.ComponentModel;
using LANTENOR.IDBAnalyzer.AnalysisModule.AnalysisContext.Parameter;
using LANTENOR.IDBAnalyzer.AnalysisModule.Model;
using LANTENOR.IDBAnalyzer.AnalysisModule.Properties;
using LANTENOR.IDBAnalyzer.Contracts;
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Services;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Shared.Properties;

using MessageBox = System.Windows.MessageBox;

#endregion

namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    public partial class AnalysisModuleViewModel : ModelBase, IModule, IDataErrorInfo
    {
        #region Commands

        /// <summary>
        ///     Adds a new interaction between independent variables and plausible values.
        /// </summary>
        /// <param name="parameter">
        ///     The parameter representing the variable group to which the interaction between independent
        ///     variables and plausible values will be added.
        /// </param>
        private void OnAddNewInteractionPV(IList parameter)
        {
            // Requires an Independent group with a subgroup named AppSettings.ContinuousVariables,
            // because both FirstOrDefault results are dereferenced directly.
            var selectedVariableGroup = VariableGroups.FirstOrDefault(vg => vg.Type == EnParameterTypeEnum.Independent)
                .SubVariableGroups.FirstOrDefault(sub => sub.VariableGroupName == AppSettings.ContinuousVariables);
            // Builds the candidate variable list. Categorical entries are unwrapped through their
            // Variable property and added first, then the continuous variables. With 2 categorical
            // and 3 continuous variables the list holds 5 entries, and indexes 0–1 are the
            // categorical ones.
            IList<IDBFileVariable> selectedVariableList = new List<IDBFileVariable>();
            foreach (var categoricalVariable in selectedVariableGroup.VariableGroupCategoricalVariables)
                selectedVariableList.Add(categoricalVariable.Variable);
            foreach (var continuousVariable in selectedVariableGroup.VariableGroupVariables)
                selectedVariableList.Add(continuousVariable);

            // Hands the new interaction the PV duplicate check and NotifyChanged as delegates, so
            // it can call back into this view model.
            var interaction = new InteractionPV(selectedVariableList,
                GetInteractionPVDisplayName, NotifyChanged);
            selectedVariableGroup.VariableGroupInteractionsPV.Add(interaction);
            // The notification and recount follow the add so bound views and the selected-variable
            // count match the new list.
            OnPropertyChanged("SelectedVariableGroups");
            DetermineCountOfSelectedVariables();
        }

        /// <summary>
        /// The delete command is enabled only while at least one interaction row is selected in the
        /// grid.
        /// </summary>
        private bool CanDeleteInteractionPV(IList parameter)
        {
            return SelectedInteractionsPVInGrid.Count > 0;
        }

        private void OnDeleteInteractionPV(IList parameter)
        {
            var selectedVariableGroup =
                VariableGroups.FirstOrDefault(vg => vg.Type == EnParameterTypeEnum.Independent).SubVariableGroups
                    .FirstOrDefault(sub => sub.VariableGroupName == AppSettings.ContinuousVariables);

            // Copies the selected rows into a separate list first, so the removal loop enumerates
            // a fixed snapshot rather than the live selection collection.
            IList<InteractionPV> list = new List<InteractionPV>();
            foreach (var t in SelectedInteractionsPVInGrid) list.Add(t);

            foreach (var t in list)
                selectedVariableGroup.VariableGroupInteractionsPV.Remove(t);

            // Raises the same notification and recount as the add handler, so counts stay
            // consistent after deletion.
            OnPropertyChanged("SelectedVariableGroups");
            DetermineCountOfSelectedVariables();
        }

        private bool CanOpenInputFile(object commandParameter)
        {
            // The open-file command is always enabled.
            return true;
        }

        /// <summary>
        ///     Triggers a file open dialog box and prompts the user to select his desired input file.
        /// </summary>
        private void OnOpenInputFile(object commandParameter)
        {
            try
            {
                // Stores the current file as the previous one and clears the cancelled flag before
                // the dialog opens. Both assignments stay in effect even if the user then cancels.
                PreviousSelectedAnalysisFile = AnalysisFile;
                AnalyisFileChangeCancelled = false;


                var dialog = new OpenFileDialog();

                // The provider name picks the filter and title: SPSS and SAS have their own, and
                // any other provider gets the R data file settings.
                if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SPSS)
                {
                    dialog.Filter = Resource.Label_SPSSFile;
                    dialog.Title = Resource.Label_SelectSavTitle;
                }
                else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SAS)
                {
                    dialog.Filter = Resource.Label_SASFile;
                    dialog.Title = Resource.Label_SelectSasTitle;
                }
                else
                {
                    dialog.Filter = Resource.Label_RFile;
                    dialog.Title = Resource.Label_SelectRdataTitle;
                }

                dialog.ShowReadOnly = true;
                // Only one input file can be picked.
                dialog.Multiselect = false;

                // GetValueOrDefault turns a null dialog result into false, so closing the dialog
                // counts as a cancel and leaves all state untouched.
                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    // An empty file name is ignored even after the user confirms the dialog.
                    if (dialog.FileName == null || dialog.FileName.Length == 0)
                        return;

                    // Clears the survey recorded for the last analysed file and stores the new
                    // path in the UserReferenceContext singleton as well as in AnalysisFile.
                    LastAnalyzeFilesSurvey = string.Empty;
                    AnalysisFile = dialog.FileName;
                    UserReferenceContext.GetInstance().LastAnalyzeFile = AnalysisFile;

                    // Raises notifications for the properties computed from the selected file and
                    // the provider, so bound controls refresh.
                    OnPropertyChanged("AnalysisFile");
                    OnPropertyChanged("IsFileSelected");
                    OnPropertyChanged("IsVariablesExtracted");
                    OnPropertyChanged("IsVariablesExtractedAndStudySelected");

                    OnPropertyChanged("IsSPSS");
                    OnPropertyChanged("IsSAS");

                    // Discards the benchmark sets and notifies, so views bound to them are emptied
                    // for the new file.
                    BenchmarkSets = null;
                    OnPropertyChanged(nameof(BenchmarkSets));

                    // Resets the analysis option checkboxes: exclude-missing is turned on, and
                    // two-groups-only and report-cases-with-missings are turned off.
                    IsExcludeMissingChecked = true;

                    IsOnlyTwoGroupsChecked = false;
                    IsReportCasesWithMissingsChecked = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown in a message box and not rethrown. Properties already
                // assigned before the failure keep their new values.
                MessageBox.Show(ex.Message, Resource.Error_Title);
            }
        }

        /// <summary>
        ///     Opens the file containing the help content to be viewed.
        /// </summary>
        private void OnOpenHelpFile(object commandParameter)
        {
            // GetDirectoryName strips the trailing separator that BaseDirectory usually has, so
            // "C:\App\" becomes "C:\App". The separator and the HelpDirectory setting are then
            // appended, for example "C:\App\Help".
            var codeBase = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            var separator = Path.DirectorySeparatorChar;
            Process.Start(codeBase + separator + Settings.Default.HelpDirectory);
        }

        private bool CanOpenHelpFile(object commandParameter)
        {
            return true;
        }

        /// <summary>
        ///     Allows user to select the destination directory and file name.
        /// </summary>
        private void OnChangeOuputDir(object commandParameter)

        {
            var dialog = new SaveFileDialog();
            // The filter follows the same provider choice as the extension appended below: SPSS,
            // SAS, otherwise R.
            dialog.Filter = ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SPSS ? Resource.Label_SyntaxDataFilesSPSS :
                ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SAS ? Resource.Label_SyntaxDataFilesSAS : Resource.Label_SyntaxDataFilesR;
            // OverwritePrompt is off, so choosing an existing file shows no warning.
            dialog.OverwritePrompt = false;
            dialog.Title = Resource.Label_SaveAsFile;
            // Pre-fills the dialog with the current syntax file name without its extension, when
            // one is set.
            if (!(SyntaxFilename == null || SyntaxFilename.Length == 0))
            {
                dialog.FileName = Path.GetFileNameWithoutExtension(SyntaxFilename);
            }

            if (dialog.ShowDialog().GetValueOrDefault())
            {
                // The user's extension is discarded and replaced by the provider's extension. For
                // example, "C:\out\report.txt" with SAS selected becomes "C:\out\report.sas".
                var dir = Path.GetDirectoryName(dialog.FileName);
                var name = Path.GetFileNameWithoutExtension(dialog.FileName);
                var output = Path.Combine(dir, name + (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SPSS ? ".sps" : ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SAS ? ".sas" : ".R"));

                // Only the bare name is passed to FileUtility.CheckFilename. If the check fails,
                // SyntaxFilename is cleared and the service keeps its previous OutputFile and
                // WorkingDirectory.
                if (FileUtility.CheckFilename(name))
                {
                    SyntaxFilename = output;

                    // The service receives the name without extension and the directory
                    // separately, while SyntaxFilename holds the full path with extension.
                    _analysisModuleService.OutputFile = name;
                    _analysisModuleService.WorkingDirectory = dir;
                }
                else
                {
                    SyntaxFilename = string.Empty;
                }
            }
            else
            {
                // On cancel an information message is shown and SyntaxFilename keeps its earlier
                // value.
                MessageBox.Show(Resource.Information_NoOutputFiles, Resource.Information_OutputFiles,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }

            // These notifications and the recount run on every branch, whether the user confirmed
            // or cancelled.
            OnPropertyChanged("SelectedVariableGroups");
            OnPropertyChanged("SelectedOutputFile");
            DetermineCountOfSelectedVariables();
        }

        private bool CanChangeOuputDir(object commandParameter)
        {
            return true;
        }

        /// <summary>
        /// Despite its name, returns a validation message for a categorical interaction:
        /// Resource.Error_DuplicateInteraction if another interaction in the categorical subgroup
        /// holds the same pair in either order, otherwise an empty string. For example, an existing
        /// (A,B) makes a new (B,A) a duplicate. Both variables must be non-null on both sides, at
        /// least one name must be non-empty, and the reference check stops an interaction from
        /// matching itself.
        /// </summary>
        private string GetInteractionDisplayName(Interaction interaction)
        {
            foreach (var variableGroupInteraction in VariableGroups
                .FirstOrDefault(vg => vg.Type == EnParameterTypeEnum.Independent)
                .SubVariableGroups.FirstOrDefault(sub => sub.VariableGroupName == AppSettings.CategoricalVariables)
                .VariableGroupInteractions)
                if (variableGroupInteraction.SelectedVariable1 != null &&
                    interaction.SelectedVariable1 != null
                    && variableGroupInteraction.SelectedVariable2 != null &&
                    interaction.SelectedVariable2 != null)
                    if ( variableGroupInteraction.SelectedVariable1 == interaction.SelectedVariable1 && variableGroupInteraction.SelectedVariable2 == interaction.SelectedVariable2
                        || variableGroupInteraction.SelectedVariable1 == interaction.SelectedVariable2 && variableGroupInteraction.SelectedVariable2 == interaction.SelectedVariable1)

                        if (!string.IsNullOrEmpty(interaction.SelectedVariable1.Name) ||
                            !string.IsNullOrEmpty(interaction.SelectedVariable2.Name))
                            if (variableGroupInteraction != interaction)
                                return Resource.Error_DuplicateInteraction;

            // An empty string means no duplicate was found.
            return string.Empty;
        }

        /// <summary>
        /// PV counterpart of the check above. Each InteractionPV has one SelectedVariable, so a
        /// duplicate is another interaction in the continuous subgroup with the same variable under
        /// ==. Unnamed variables never count as duplicates.
        /// </summary>
        private string GetInteractionPVDisplayName(InteractionPV interaction)
        {
            foreach (var variableGroupInteraction in VariableGroups
                .FirstOrDefault(vg => vg.Type == EnParameterTypeEnum.Independent)
                .SubVariableGroups.FirstOrDefault(sub => sub.VariableGroupName == AppSettings.ContinuousVariables)
                .VariableGroupInteractionsPV)
                if (variableGroupInteraction.SelectedVariable != null && interaction.SelectedVariable != null
                    && variableGroupInteraction.SelectedVariable == interaction.SelectedVariable)
                    if (!string.IsNullOrEmpty(interaction.SelectedVariable.Name))
                        if (variableGroupInteraction != interaction)
                            return Resource.Error_DuplicateInteraction;

            return string.Empty;
        }

        #endregion


        /// <summary>
        /// Assigns each interaction's selected variable to itself, which leaves the data unchanged.
        /// Any effect comes from the property setters, and it reaches every categorical and PV
        /// interaction. Each subgroup is null-checked, but the Independent group itself must exist.
        /// </summary>
        private void NotifyChanged()
        {
            var independentVariableGroup = VariableGroups.FirstOrDefault(vg => vg.Type == EnParameterTypeEnum.Independent)
                .SubVariableGroups.FirstOrDefault(sub => sub.VariableGroupName == AppSettings.CategoricalVariables);

            if (independentVariableGroup != null)
                foreach (var interaction in independentVariableGroup.VariableGroupInteractions)
                    interaction.SelectedVariable1 = interaction.SelectedVariable1;

            var interactionPVGroup = VariableGroups.FirstOrDefault(vg => vg.Type == EnParameterTypeEnum.Independent)
                .SubVariableGroups.FirstOrDefault(sub => sub.VariableGroupName == AppSettings.ContinuousVariables);
            if (interactionPVGroup != null)
                foreach (var interactionPV in interactionPVGroup.VariableGroupInteractionsPV)
                    interactionPV.SelectedVariable = interactionPV.SelectedVariable;


            // After the interactions are touched, raises the group notification and recounts, just
            // as the add and delete handlers do.
            OnPropertyChanged("SelectedVariableGroups");
            DetermineCountOfSelectedVariables();
        }

        /// <summary>
        ///     Detects changes in variable group which requires inner settings calibration.
        /// </summary>
        /// <param name="selectedVariables">The list of selected variables.</param>
        /// <param name="isSelected">Is selected or not</param>
        private void SelectMatrixFactor(VariableGroup group, List<string> selectedVariables,
            bool isSelected)
        {
            // Maps the group type to the matching service select or deselect call, converting the
            // list to an array. Types without a case, such as NOTSELECTED, do nothing.
            switch (group.Type)
            {
                case EnParameterTypeEnum.Classification:
                    if (isSelected)
                        _analysisModuleService.SelectClassificationVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectClassificationVariables(selectedVariables.ToArray());
                    break;

                // A logistic-regression type shares its service call with its plain counterpart.
                // The same pairing holds for the NonPV and PV variants below.
                case EnParameterTypeEnum.Dependent:
                case EnParameterTypeEnum.DependentLogisticRegression:
                    if (isSelected)
                        _analysisModuleService.SelectDependentVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectDependentVariables(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.Dependent_NonPV:
                case EnParameterTypeEnum.DependentLogReg_NonPV:
                    if (isSelected)
                        _analysisModuleService.SelectDependentNonPVVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectDependentNonPVVariables(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.Dependent_PV:
                case EnParameterTypeEnum.DependentLogReg_PV:
                    if (isSelected)
                        _analysisModuleService.SelectDependentPVVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectDependentPVVariables(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.AchievementScores:
                    if (isSelected)
                        _analysisModuleService.SelectAchievementScores(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectAchievementScores(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.Analysis:
                    if (isSelected)
                        _analysisModuleService.SelectAnalysisVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectAnalysisVariables(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.AnalysisGroup:
                    if (isSelected)
                        _analysisModuleService.SelectAnalysisGroupVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectAnalysisGroupVariables(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.AlmanacVars:
                    if (isSelected)
                        _analysisModuleService.SelectAlmanacVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectAlmanacVariables(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.PerformanceVariable:
                    if (isSelected)
                        _analysisModuleService.SelectPerformanceVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectPerformanceVariables(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.CategoricalVariable:
                    if (isSelected)
                        _analysisModuleService.SelectCategoricalVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectCategoricalVariables(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.ContinuousVariable:
                    if (isSelected)
                        _analysisModuleService.SelectContinuousVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectContinuousVariables(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.Independent:
                    if (isSelected)
                        _analysisModuleService.SelectIndependentVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectIndependentVariables(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.Independent_NonPV:
                    if (isSelected)
                        _analysisModuleService.SelectIndependentNonPVVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectIndependentNonPVVariables(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.Independent_PV:
                    if (isSelected)
                        _analysisModuleService.SelectIndependentPVVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectIndependentPVVariables(selectedVariables.ToArray());
                    break;

                case EnParameterTypeEnum.Weight:
                    if (isSelected)
                        _analysisModuleService.SelectWeightVariables(selectedVariables.ToArray());
                    else
                        _analysisModuleService.DeselectWeightVariables(selectedVariables.ToArray());

                    break;
            }
        }

        /// <summary>
        ///     Validates if the selected number of variables will exceed the maximum capacity.
        /// </summary>
        /// <param name="type">The type of the variable group.</param>
        /// <param name="selectedNumberOfVariables">The number of selected variables.</param>
        private bool CheckMaximumCapacity(EnParameterTypeEnum type, int selectedNumberOfVariables)
        {
            // Finds the top-level group whose own type matches, or one that has a subgroup of that
            // type.
            var selectedVariableGroup = VariableGroups.FirstOrDefault(vg => vg.Type == type ||
                                                                            vg.SubVariableGroups.Any(s => s.Type == type));

            // NOTSELECTED and an unknown group both report that the limit is not exceeded.
            if (type == EnParameterTypeEnum.NOTSELECTED) return false;
            if (selectedVariableGroup == null) return false;

            // For a group with subgroups, the count must come from the subgroup of the requested
            // type. If only the parent's type matches, the method returns false.
            if (selectedVariableGroup.HasSubGroups)
            {
                selectedVariableGroup = selectedVariableGroup.SubVariableGroups.Where(vg => vg.Type == type)
                    .FirstOrDefault();

                if (selectedVariableGroup == null) return false;
            }

            // Only VariableGroupVariables count toward the limit. Categorical entries and
            // interactions are not included.
            var selectedVariableCount = selectedVariableGroup.VariableGroupVariables.Count;
            var maximumCapacity = 0;

            // If several parameter types match, the last one wins. If none matches, the maximum
            // stays 0, so any positive request exceeds it.
            foreach (ParameterType parameterType in ParameterTypes)
                if (parameterType.Type == type)
                    maximumCapacity = parameterType.MaximumCapacity;
            // For example, with a maximum of 5 and 3 already selected, 2 remain. Adding 3 shows
            // the message and returns true, while adding 2 returns false.
            var remainingCapacity = maximumCapacity - selectedVariableCount;
            if (selectedNumberOfVariables > remainingCapacity)
            {
                // The message text is followed by the maximum capacity number. A return of true
                // means the requested selection would exceed the limit.
                MessageBox.Show(Resource.Msg_ExceedAllowedVarNumber + maximumCapacity, Resource.Msg_Title);
                return true;
            }

            return false;
        }
    }
}
