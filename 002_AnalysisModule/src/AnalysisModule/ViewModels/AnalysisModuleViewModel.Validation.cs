/*
 * Handles part of the analysis view model: moving selected variables into variable groups, keeping
 * group selections exclusive, checking the numeric text the user types for cut points and events,
 * and opening a details dialog for one variable. The view binds through IDataErrorInfo, so the
 * indexer runs ValidateNumericValue for three text properties and sets matching HasErrors flags as
 * a side effect. Two events let the view model ask the view to clear or change the selection in
 * the variables grid. Several methods first find the selected top-level group and then, if it has
 * subgroups, the selected subgroup, and work on that one. Private predicates compare option items
 * with the stored selection fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using LANTENOR.IDBAnalyzer.AnalysisModule.Model;
using LANTENOR.IDBAnalyzer.AnalysisModule.Properties;
using LANTENOR.IDBAnalyzer.Contracts;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Repositories;
using LANTENOR.IDBAnalyzer.Contracts.Services;
using LANTENOR.IDBAnalyzer.Shared;
using LANTENOR.IDBAnalyzer.Shared.Repositories;
using LANTENOR.IDBAnalyzer.Shared.ViewModels;
using LANTENOR.IDBAnalyzer.Shared.Views;
using System.Globalization;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Shared.DialogPresenter;
using System.Windows;
using static LANTENOR.IDBAnalyzer.Contracts.Interfaces.IModule;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    public partial class AnalysisModuleViewModel : ModelBase, IModule, IDataErrorInfo
    {
        #region Commands

        /// <summary>
        /// Moves the variables selected in the grid into the selected group, or into its selected
        /// subgroup when it has subgroups, and returns quietly if no group or subgroup is selected.
        /// </summary>
        private void OnSelectVariable()
        {
            VariableGroup varGroup = VariableGroups.Where(x => x.IsSelected == true).FirstOrDefault();

            if (varGroup == null)
                return;

            if (varGroup != null && varGroup.HasSubGroups == true)
            {
                varGroup = varGroup.SubVariableGroups.Where(x => x.IsSelected == true).FirstOrDefault();
                if (varGroup == null)
                    return;
            }

            // Only one of these lists is filled, depending on whether the target group holds
            // categorical variables; the other stays null, so the checks below test for null
            // before counting.
            IEnumerable<IDBFileVariable> selAvailableVars = null;
            IEnumerable<CategoricalVariable> selAvailableCatVar = null;
            if (varGroup.Type == EnParameterTypeEnum.CategoricalVariable)
            {
                selAvailableCatVar = SelectedCategoricalVariablesInGrid.ToList();
            }
            else
            {
                selAvailableVars = SelectedVariablesInGrid.ToList();
            }

            // Shows a warning and stops when the list for the target group's type is empty, or
            // when the focus is on the available-variables grid rather than a group grid.
            if ((selAvailableVars != null && selAvailableVars.Count() == 0 && varGroup.Type != EnParameterTypeEnum.CategoricalVariable) ||
                (selAvailableCatVar != null && selAvailableCatVar.Any() == false && varGroup.Type == EnParameterTypeEnum.CategoricalVariable ) || AvailableVariablesGridSelected)
            {
                MessageBox.Show(Resource.Messagebox_Item, Resource.Msg_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (!AvailableVariablesGridSelected)
            {
                AddVariableHelper(selAvailableVars, varGroup);
                OnPropertyChanged(nameof(VariableGroups));
                ClearSelections();
                SelectVariableCommand.CanExecute(null);
                DeselectVariableCommand.CanExecute(null);
            }
        }



        /// <summary>
        /// With a null argument, clears the selection of every group, or of every subgroup for
        /// groups that have them. With a group, first asks the view to clear the
        /// available-variables grid, then clears every group and subgroup except that one.
        /// Top-level groups that have subgroups are not cleared in either case, only their
        /// subgroups.
        /// </summary>
        public void RefreshVariableGroupSelection(VariableGroup vg)
        {
            if (vg != null)
            {
                ClearSelectionOfAvailableVariables();
            }

            foreach (VariableGroup vGroup in VariableGroups)
            {
                if (vg == null)
                {
                    if (vGroup.HasSubGroups)
                    {
                        foreach (VariableGroup subGroup in vGroup.SubVariableGroups)
                        {
                            subGroup.ClearSelection();
                        }
                    }
                    else
                    {
                        vGroup.ClearSelection();
                    }
                }

                if (vg != null)
                {
                    if (vGroup.HasSubGroups)
                    {
                        foreach (VariableGroup subGroup in vGroup.SubVariableGroups)
                        {
                            if (vg != subGroup)
                            {
                                subGroup.ClearSelection();
                            }
                        }
                    }
                    else
                    {
                        if (vg != vGroup)
                        {
                            vGroup.ClearSelection();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Handlers subscribed here are stored in _toggleExportSAV and run by
        /// ClearSelectionOfAvailableVariables.
        /// </summary>
        public event Action ClearSelectionInAvailableVariablesGrid
        {
            add { _toggleExportSAV += value; }
            remove { _toggleExportSAV -= value; }
        }

        public void ClearSelectionOfAvailableVariables()
        {
            // Nothing happens when no handler is subscribed.
            if (_toggleExportSAV != null)
            {
                _toggleExportSAV();
            }
        }


        /// <summary>
        /// Handlers subscribed here are stored in _removeVariablesFromVariableGroup and receive the
        /// variable list passed to ChangeSelectionOfAvailableVariables.
        /// </summary>
        public event Action<IList<IDBFileVariable>> ChangeVariableSelectionInGrid
        {
            add { _removeVariablesFromVariableGroup += value; }
            remove { _removeVariablesFromVariableGroup -= value; }
        }

        private void ChangeSelectionOfAvailableVariables(IList<IDBFileVariable> varName)
        {
            if (_removeVariablesFromVariableGroup != null)
            {
                _removeVariablesFromVariableGroup(varName);
            }
        }

        //ViewModel validation
        public void ValidateNumericValue(string str, out string error)
        {
            // Leaves error null when the text is valid and sets it to a resource message
            // otherwise; parse failures are found by letting Parse throw and mapping the exception
            // in the catch block. Null input and statistic types without a branch below are always
            // valid.
            NumberFormatInfo numberFormatInfo;
            string[] split;
            int temp = -1;

            error = null;

            try
            {
                if (str != null)
                {
                    numberFormatInfo = CultureInfo.CurrentCulture.NumberFormat;
                    // Values are separated by spaces; repeated spaces give empty entries, which
                    // are dropped, so "10  20" yields two values.
                    split = str.Split(' ');
                    split = split.Where(x => !string.IsNullOrEmpty(x)).ToArray();

                    if (SelectedStatisticType == StatisticTypeEnum.Benchmarks || SelectedStatisticType == StatisticTypeEnum.GroupDifferencesByPerformance)
                    {
                        foreach (string s in split)
                        {
                            // The separator is taken from CurrencyDecimalSeparator of the current
                            // culture. With "." as separator, "2,5" is rejected with the separator
                            // message before parsing; with ",", "2.5" is rejected the same way.
                            if (numberFormatInfo.CurrencyDecimalSeparator.Equals(".") && s.Contains(','))
                            {
                                error = string.Format(Resource.Error_DecimalSeperator, numberFormatInfo.CurrencyDecimalSeparator);
                                return;
                            }

                            if (numberFormatInfo.CurrencyDecimalSeparator.Equals(",") && s.Contains('.'))
                            {
                                error = string.Format(Resource.Error_DecimalSeperator, numberFormatInfo.CurrencyDecimalSeparator);
                                return;
                            }

                            // The parsed value is not kept; a non-number throws and reaches the
                            // catch block.
                            float.Parse(s, numberFormatInfo);
                        }
                    }
                    else if (SelectedStatisticType == StatisticTypeEnum.Percentiles)
                    {
                        foreach (string p in split)
                        {
                            // Each percentile must be a whole number from 1 to 99. "25 50 75"
                            // passes, "0" or "100" gives the range message, and "12.5" or "abc"
                            // throws and gives the integer message in the catch block.
                            temp = short.Parse(p);

                            if (temp < 1 || temp > 99)
                            {
                                error = Properties.Resource.Error_PercentilesRange;
                                return;
                            }
                        }
                    }
                    else if (SelectedStatisticType == StatisticTypeEnum.LogisticRegression)
                    {
                        // Logistic regression checks the whole text as one value, not split on
                        // spaces, and an empty text is accepted.
                        if (str != string.Empty)
                        {
                            // Without plausible values the value must be an integer; with them a
                            // decimal is allowed under the same separator rule as benchmarks.
                            if (!IsLogRegPVSelected)
                            {
                                int.Parse(str);
                            }
                            else
                            {
                                if (numberFormatInfo.CurrencyDecimalSeparator.Equals(".") && str.Contains(','))
                                {
                                    error = string.Format(Resource.Error_DecimalSeperator, numberFormatInfo.CurrencyDecimalSeparator);
                                    return;
                                }

                                if (numberFormatInfo.CurrencyDecimalSeparator.Equals(",") && str.Contains('.'))
                                {
                                    error = string.Format(Resource.Error_DecimalSeperator, numberFormatInfo.CurrencyDecimalSeparator);
                                    return;
                                }

                                float.Parse(str, numberFormatInfo);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Picks the message by statistic type: logistic regression and benchmarks get
                // their own numeric messages, and every other type, including percentiles and
                // group differences by performance, gets the integer message.
                if (SelectedStatisticType == StatisticTypeEnum.LogisticRegression)
                {
                    error = Resource.Error_NumercicValue;
                }
                else if (SelectedStatisticType == StatisticTypeEnum.Benchmarks)
                {
                    error = Resource.Error_NumercicValues;
                }
                else
                {
                    error = Resource.Error_IntegerValues;
                }
            }
        }


        /// <summary>
        /// Whole-object error text for IDataErrorInfo, read from and written to _error; the
        /// per-property checks are in the indexer.
        /// </summary>
        public string Error
        {
            get { return _error; }
            set { _error = value; }
        }


        /// <summary>
        /// Called by the binding with a property name; only the three names below are checked, and
        /// any other name returns null. Each check also sets that property's HasErrors flag, so the
        /// flags follow the last validation the binding asked for.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                string error = null;

                if (propertyName == "Benchmarks_Percentiles_CutPoints")
                {
                    ValidateNumericValue(Benchmarks_Percentiles_CutPoints, out error);

                    if (error == null)
                    {
                        Benchmark_Percentiles_HasErrors = false;
                    }
                    else
                    {
                        Benchmark_Percentiles_HasErrors = true;
                    }
                }

                if (propertyName == "LogRegCutPoint")
                {
                    ValidateNumericValue(LogRegCutPoint, out error);

                    if (error == null)
                    {
                        LogRegCutPoint_HasErrors = false;
                    }
                    else
                    {
                        LogRegCutPoint_HasErrors = true;
                    }

                }

                if (propertyName == "LogRegEvent")
                {
                    ValidateNumericValue(LogRegEvent, out error);

                    if (error == null)
                    {
                        LogRegEvent_HasErrors = false;
                    }
                    else
                    {
                        LogRegEvent_HasErrors = true;
                    }

                }

                return error;
            }
        }


        /// <summary>
        /// Opens a modal details dialog for the first selected variable. When a group grid has
        /// focus, a categorical group takes the variable from its first selected categorical item
        /// if there is one, and otherwise the first selected grid variable is used.
        /// </summary>
        public void ShowVariableDetails()
        {
            IDBFileVariable selectedVariable = null;

            if (AvailableVariablesGridSelected == false)
            {
                VariableGroup varGroup = VariableGroups.Where(x => x.IsSelected == true).FirstOrDefault();

                if (varGroup == null)
                    return;

                if (varGroup.HasSubGroups == true)
                {
                    varGroup = varGroup.SubVariableGroups.Where(x => x.IsSelected == true).FirstOrDefault();

                    if (varGroup == null)
                        return;
                }
                if (varGroup.Type == EnParameterTypeEnum.CategoricalVariable && SelectedCategoricalVariablesInGrid.Count > 0)
                    selectedVariable = SelectedCategoricalVariablesInGrid.FirstOrDefault()?.Variable;
                else
                    selectedVariable = SelectedVariablesInGrid.FirstOrDefault();
            }
            else
            {
                selectedVariable = SelectedVariablesInGrid.FirstOrDefault();
            }
            
            // For a variable that is a group of variables, the information lookup uses the name of
            // its first member; for a single variable it uses that variable's own name.
            IDBFileVariableGroup Group = selectedVariable as IDBFileVariableGroup;
            var attribute = Group != null ? Group.VariableGroup[0].Name : selectedVariable.Name;
            var varinfo = _analysisModuleService.GetVariableInfo(attribute);

            // Owning the dialog by the main window keeps it in front of the application while
            // ShowDialog blocks until it closes.
            var view = new VariableDetailsDialog { Owner = Application.Current.MainWindow };
            var viewModel = new VariableDetailsDialogViewModel(selectedVariable, varinfo);

            view.DataContext = viewModel;
            view.ShowDialog();
            
        }


        /// <summary>
        /// Passes the reset flag and the grid's variable names to the analysis module service,
        /// which does the recalculation.
        /// </summary>
        public void RecalculateSortIDs (bool resetOrder, List<string> variableNamesInGrid)
        {
            _analysisModuleService.RecalculateSortIDs(resetOrder, variableNamesInGrid);
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Builds display names for the selected analysis type, statistic type, plausible value
        /// option and benchmark option, leaving each empty when nothing is selected or its list is
        /// null. It then sends one message, chosen by which of them are set, by creating a
        /// NotificationScope on the application's message broker. Nothing happens when no
        /// application context is set.
        /// </summary>
        private void ValidateSelectAvailableVariableCommand()
        {
            if (_applicationContext != null)
            {
                string selectedAnalysisType = string.Empty;
                string selectedStatisticType = string.Empty;
                string selectedPlausibleValueOption = string.Empty;
                string selectedBenchmarkOption = string.Empty;

                if (_selectedAnalysisType != null && AnalysisTypes != null)
                {
                    selectedAnalysisType = _selectedAnalysisType.Name;
                }

                if (_selectedStatisticType != StatisticTypeEnum.UNKNOWN && StatisticTypes != null)
                {
                    selectedStatisticType = StatisticTypes.Where(x => x.Type == _selectedStatisticType).FirstOrDefault().Name;
                }

                if (_selectedPlausibleValueOption != PlausibleValueOptionsEnum.UNKNOWN && PlausibleValueOptions != null)
                {
                    selectedPlausibleValueOption = PlausibleValueOptions.Where(x => x.Type == _selectedPlausibleValueOption).FirstOrDefault().Name;
                }

                if (_selectedBenchmarkOption != BenchmarkOptionsEnum.UNKNOWN && BenchmarkOptions != null)
                {
                    selectedBenchmarkOption = BenchmarkOptions.Where(x => x.Type == _selectedBenchmarkOption).FirstOrDefault().Name;
                }

                // A missing analysis file takes precedence over every other message.
                if (AnalysisFile == string.Empty)
                {
                    new NotificationScope(_applicationContext.MessageBroker, string.Format(Properties.Resource.IDBAnalyzer_SelectAvailableVariable_NoGenerateFile, ProjectManager.Instance.SelectedDataProvider.DataProviderName));
                    return;
                }

                // Any() on a string is true when it has at least one character, so these tests ask
                // which of the four names are non-empty.
                if (!selectedAnalysisType.Any() && !selectedStatisticType.Any() && !selectedPlausibleValueOption.Any() && !selectedBenchmarkOption.Any())
                {
                    new NotificationScope(_applicationContext.MessageBroker, string.Format(Properties.Resource.IDBAnalyzer_SelectAvailableVariable_NoAnalysisStatisticsBenchmarkPlausibleValues, ProjectManager.Instance.SelectedDataProvider.DataProviderName, System.Environment.UserName));
                    return;
                }
                if (selectedAnalysisType.Any() && !selectedStatisticType.Any() && !selectedPlausibleValueOption.Any() && !selectedBenchmarkOption.Any())
                {
                    new NotificationScope(_applicationContext.MessageBroker, string.Format(Properties.Resource.IDBAnalyzer_SelectAvailableVariable_NoStatisticsBenchmarkPlausibleValues, ProjectManager.Instance.SelectedDataProvider.DataProviderName, selectedAnalysisType, System.Environment.UserName));
                    return;
                }
                // Only the case with analysis, statistic and plausible value set but no benchmark
                // gets its own message; any combination not matched above falls through to the
                // full message below.
                if (selectedAnalysisType.Any() && selectedStatisticType.Any() && selectedPlausibleValueOption.Any() && !selectedBenchmarkOption.Any())
                {
                    new NotificationScope(_applicationContext.MessageBroker, string.Format(Properties.Resource.IDBAnalyzer_SelectAvailableVariable_NoBenchmark, ProjectManager.Instance.SelectedDataProvider.DataProviderName, selectedAnalysisType, selectedStatisticType, selectedPlausibleValueOption, System.Environment.UserName));
                    return;
                }
                new NotificationScope(_applicationContext.MessageBroker, string.Format(Properties.Resource.IDBAnalyzer_SelectAvailableVariable_AnalysisStatisticsBenchmarkPlausibleValues, ProjectManager.Instance.SelectedDataProvider.DataProviderName, selectedAnalysisType, selectedStatisticType, selectedPlausibleValueOption, selectedBenchmarkOption, System.Environment.UserName));
            }
        }

        /// <summary>
        /// Raises change notifications for the groups, option lists and selected analysis type so
        /// the bound controls read their current state again.
        /// </summary>
        private void ClearSelections()
        {
            OnPropertyChanged(nameof(VariableGroups));
            OnPropertyChanged(nameof(BenchmarkOptions));
            OnPropertyChanged(nameof(StatisticTypes));
            OnPropertyChanged(nameof(PlausibleValueOptions));
            OnPropertyChanged(nameof(SelectedAnalysisType));
        }


        /// <summary>
        /// Predicate that is true when the link option's type equals the stored link selection.
        /// </summary>
        private bool IfLogRegPV(LinkValueOption e)
        {
            return e.Type == _selectedLinkOption;
        }


        /// <summary>
        /// Overload for event options, true when the type equals the stored event selection.
        /// </summary>
        private bool IfLogRegPV(EventValueOption e)
        {
            return e.Type == _selectedEventOption;
        }

        /// <summary>
        /// True for the benchmark set whose index equals _countOfBenchmarkSets.
        /// </summary>
        private bool IfSelectedBenchmarkSet(BenchmarkSet set)
        {
            return (set.BenchmarkSetIndex == _countOfBenchmarkSets);
        }


        /// <summary>
        /// Predicates that match an item whose type equals the stored selection of the same kind.
        /// </summary>
        private bool IsSelectedStatType(StatisticType st)
        {
            return st.Type == _selectedStatisticType;
        }


        private bool IsSelectedPlausibleValOption(PlausibleValueOption pv)
        {
            return pv.Type == _selectedPlausibleValueOption;
        }


        private bool IsSelectedBenchmarkOption(BenchmarkOption b)
        {
            return b.Type == _selectedBenchmarkOption;
        }

        #endregion
    }
}
