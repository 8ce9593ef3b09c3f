/*
 * Maps the chosen statistic and plausible-value option to an analysis type and rebuilds the
 * variable list of each variable group from the currently selected available variables. It also
 * exposes the command objects the view binds to. SetAnalyzeType sets StatisticsType and, unless
 * that result is UNKNOWN, raises a VariableGroups notification and calls UpdateVariableGroups.
 * RefreshVariableGroups drops the cached available variables and raises notifications, then leaves
 * early if the cache is still null or no analysis type is known. Otherwise it fills each group or
 * subgroup by selection type. Each command property is a backing-field wrapper that raises a
 * property-changed notification when set.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using LANTENOR.IDBAnalyzer.AnalysisModule.Model;
using LANTENOR.IDBAnalyzer.AnalysisModule.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Shared.Helpers;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System.ComponentModel;
using System.Windows;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    public partial class AnalysisModuleViewModel : ModelBase, IModule, IDataErrorInfo
    {
        #region Public Properties

        private void SetAnalyzeType()
        {
            // pv is true only for UsePVs and picks the Scores variant of statistics that have one:
            // Regression with UsePVs gives RegressionScores, and any other plausible-value option
            // gives RegressionBackground.
            var pv = SelectedPlausibleValueOption == PlausibleValueOptionsEnum.UsePVs;
            // The order of this chain matters. The Benchmarks branch that also checks
            // DiscreteWithAnalysisVariables must be tested before the plain Benchmarks branch, or
            // that option would always resolve to Benchmarks. PercentagesOnly and
            // CorrelationsSpearman ignore pv, and any unlisted statistic ends as UNKNOWN.
            if (SelectedStatisticType == StatisticTypeEnum.PercentageAndMeans)
                StatisticsType = pv ? AnalyzeTypeEnum.Scores : AnalyzeTypeEnum.Background;
            else if (SelectedStatisticType == StatisticTypeEnum.PercentagesOnly)
                StatisticsType = AnalyzeTypeEnum.Percentages;
            else if (SelectedStatisticType == StatisticTypeEnum.Regression)
                StatisticsType = pv ? AnalyzeTypeEnum.RegressionScores : AnalyzeTypeEnum.RegressionBackground;
            else if (SelectedStatisticType == StatisticTypeEnum.Correlations)
                StatisticsType = pv ? AnalyzeTypeEnum.CorrelationScores : AnalyzeTypeEnum.Correlation;
            else if (SelectedStatisticType == StatisticTypeEnum.CorrelationsSpearman)
                StatisticsType = AnalyzeTypeEnum.CorrelationSpearman;
            else if (SelectedStatisticType == StatisticTypeEnum.Benchmarks && SelectedBenchmarkOption == BenchmarkOptionsEnum.DiscreteWithAnalysisVariables)
                StatisticsType = AnalyzeTypeEnum.BenchmarksWithAnalysisVar;
            else if (SelectedStatisticType == StatisticTypeEnum.Benchmarks)
                StatisticsType = AnalyzeTypeEnum.Benchmarks;
            else if (SelectedStatisticType == StatisticTypeEnum.Percentiles)
                StatisticsType = pv ? AnalyzeTypeEnum.PercentilesScores : AnalyzeTypeEnum.Percentiles;
            else if (SelectedStatisticType == StatisticTypeEnum.GroupDifferencesByPerformance)
                StatisticsType = pv ? AnalyzeTypeEnum.GroupDifferencesByPerformanceScores : AnalyzeTypeEnum.GroupDifferencesByPerformance;
            else if (SelectedStatisticType == StatisticTypeEnum.LogisticRegression)
                StatisticsType = pv ? AnalyzeTypeEnum.LogisticRegressionScores : AnalyzeTypeEnum.LogisticRegression;
            else
                StatisticsType = AnalyzeTypeEnum.UNKNOWN;

            // StatisticsType has already been set to UNKNOWN at this point, but the groups and
            // commands are left as they were.
            if (StatisticsType == AnalyzeTypeEnum.UNKNOWN)
                return;

            OnPropertyChanged(@"VariableGroups");
            UpdateVariableGroups();
            SelectVariableCommand.CanExecute(null);
            DeselectVariableCommand.CanExecute(null);
        }

        /// <summary>
        /// Rebuilds VariableGroupVariables for every group and subgroup from _availableVariables.
        /// It is a no-op when the cache, the parameter types or the analysis type is missing.
        /// </summary>
        private void RefreshVariableGroups()
        {
            // Clearing the cache before raising the notifications means the null check below only
            // passes if something reacting to them fills _availableVariables again.
            _availableVariables = null;
            OnPropertyChanged(@"AvailableVariables");
            OnPropertyChanged(@"VariableGroups");

            if (_availableVariables == null || this._analysisParameterTypes == null || StatisticsType == AnalyzeTypeEnum.UNKNOWN)
                return;

            // The flag is true only while the loops below run and is reset after them. An
            // exception inside the loops would leave it set.
            VariableGroupsRefreshed = true;

            ObservableCollection<IDBFileVariable> maxPossibleVariables;

            foreach (var varGroup in VariableGroups)
            {
                maxPossibleVariables = new ObservableCollection<IDBFileVariable>();
                // Groups with subgroups are filled per subgroup. The group's own
                // maxPossibleVariables list is then left unused and not assigned.
                if (varGroup.HasSubGroups)
                {
                    foreach (var subVarGroup in varGroup.SubVariableGroups)
                    {
                        var maxSubPossibleVariables = new ObservableCollection<IDBFileVariable>();
                        // Dependent, Interaction and InteractionPV subgroups are only emptied
                        // here, not refilled from the available variables. Every other subgroup
                        // type gets a fresh filtered list.
                        if (subVarGroup.Type == EnParameterTypeEnum.Dependent)
                        {
                            subVarGroup.VariableGroupCategoricalVariables.Clear();
                        }
                        else if (subVarGroup.Type == EnParameterTypeEnum.Interaction)
                        {
                            subVarGroup.VariableGroupInteractions.Clear();
                        }
                        else if (subVarGroup.Type == EnParameterTypeEnum.InteractionPV)
                        {
                            subVarGroup.VariableGroupInteractionsPV.Clear();
                        }
                        else
                        {
                            foreach (var variable in _availableVariables)
                            {
                                // A variable qualifies when its SelectionType equals the subgroup
                                // type, it is marked Selected, and its lower-cased name is neither
                                // "idstud" nor "idcntry". Because the name is lower-cased,
                                // "IDSTUD" is excluded too.
                                if (variable.SelectionType == subVarGroup.Type && variable.Selected
                                    && variable.Name.ToLower().CompareTo(@"idstud") != 0 && variable.Name.ToLower().CompareTo(@"idcntry") != 0)
                                {
                                    maxSubPossibleVariables.Add(variable);
                                }
                            }
                            // A new collection instance is assigned instead of mutating the
                            // existing one, so anything holding the old collection keeps the old
                            // contents.
                            subVarGroup.VariableGroupVariables = maxSubPossibleVariables;
                        }
                    }
                }
                else
                {
                    foreach (var variable in _availableVariables)
                    {
                        // Uses the same filter as for subgroups, applied against the group's own
                        // type.
                        if (variable.SelectionType == varGroup.Type && variable.Selected
                            && variable.Name.ToLower().CompareTo(@"idstud") != 0 && variable.Name.ToLower().CompareTo(@"idcntry") != 0)
                        {
                            maxPossibleVariables.Add(variable);
                        }
                    }

                    // Only the Independent group under the linear/logistic regression method is
                    // reshaped. All other groups keep the filtered variables in their
                    // _availableVariables order.
                    if (varGroup.Type == EnParameterTypeEnum.Independent &&
                        SelectedAnalysisType.Method == Resource.LinearLogisticRegressionAnalysis)
                    {
                        // The ObservableCollection constructor copies the sorted sequence at once,
                        // so clearing maxPossibleVariables on the next line does not empty this
                        // copy.
                        var orderedMaxPossibleVariables = new ObservableCollection<IDBFileVariable>(maxPossibleVariables.OrderBy(a => a.Name));
                        maxPossibleVariables.Clear();

                        // For logistic regression all qualifying independent variables are kept,
                        // sorted by name.
                        if (SelectedAnalysisType.Name == Resource.LogisticRegressionAnalysis)
                        {
                            foreach (var variable in orderedMaxPossibleVariables)
                            {
                                maxPossibleVariables.Add(variable);
                            }
                        }
                        else
                        {
                            // Otherwise exactly three entries are added: the first name (in sorted
                            // order) containing "cm", then "hm", then "dh". With names acm1, bhm,
                            // cdh, zcm the result is acm1, bhm, cdh. Contains matches anywhere in
                            // the name, so one variable can fill two slots, and a missing match
                            // adds null.
                            maxPossibleVariables.Add(orderedMaxPossibleVariables.FirstOrDefault(var => var.Name.ToLower().Contains(@"cm")));
                            maxPossibleVariables.Add(orderedMaxPossibleVariables.FirstOrDefault(var => var.Name.ToLower().Contains(@"hm")));
                            maxPossibleVariables.Add(orderedMaxPossibleVariables.FirstOrDefault(var => var.Name.ToLower().Contains(@"dh")));
                        }
                    }
                    // Assigns the freshly built list whether or not the regression reshaping ran.
                    varGroup.VariableGroupVariables = maxPossibleVariables;
                }
            }

            VariableGroupsRefreshed = false;
            // Raised again so bindings see the availability state after the groups have been
            // filled.
            OnPropertyChanged(@"AvailableVariables");
            SelectVariableCommand.CanExecute(null);
            DeselectVariableCommand.CanExecute(null);
            // The group named "Country" is selected after each completed rebuild. The match is
            // exact and case-sensitive.
            VariableGroups.Where(v => v.Name == @"Country").FirstOrDefault().IsVariableGroupSelected = true; 
        }

        /// <summary>
        /// Every command property below follows this pattern. The notification string must match
        /// the property name exactly, so renaming a property requires changing the string as well.
        /// </summary>
        public DelegateCommand BackCommand
        {
            get
            {
                return _backCommand;
            }
            set
            {
                _backCommand = value;
                OnPropertyChanged(@"BackCommand");
            }
        }

        public DelegateCommand SelectAnalysisFileCommand
        {
            get
            {
                return _selectAnalysisFileCommand;
            }
            set
            {
                _selectAnalysisFileCommand = value;
                OnPropertyChanged(@"SelectAnalysisFileCommand");
            }
        }

        public DelegateCommand HelpCommand
        {
            get
            {
                return _helpCommand;
            }
            set
            {
                _helpCommand = value;
                OnPropertyChanged(@"HelpCommand");
            }
        }

        public DelegateCommand SelectVariableCommand
        {
            get
            {
                return _selectVariableCommand;
            }
            set
            {
                _selectVariableCommand = value;
                OnPropertyChanged(@"SelectVariableCommand");
            }
        }

        public DelegateCommand DeselectVariableCommand
        {
            get
            {
                return _deselectVariableCommand;
            }
            set
            {
                _deselectVariableCommand = value;
                OnPropertyChanged(@"DeselectVariableCommand");
            }
        }

        /// <summary>
        /// The interaction commands are typed to receive an IList parameter, unlike the
        /// parameterless-typed DelegateCommand properties.
        /// </summary>
        public DelegateCommandEx<IList> AddInteractionCommand
        {
            get
            {
                return _addInteractionCommand;
            }
            set
            {
                _addInteractionCommand = value;
                OnPropertyChanged(@"AddInteractionCommand");
            }
        }

        public DelegateCommandEx<IList> RemoveInteractionCommand
        {
            get
            {
                return _removeInteractionsCommand;
            }
            set
            {
                _removeInteractionsCommand = value;
                OnPropertyChanged(@"RemoveInteractionCommand");
            }
        }

        public DelegateCommandEx<IList> AddInteractionPVCommand
        {
            get
            {
                return _addInteractionPVCommand;
            }
            set
            {
                _addInteractionPVCommand = value;
                OnPropertyChanged(@"AddInteractionPVCommand");
            }
        }

        public DelegateCommandEx<IList> RemoveInteractionPVCommand
        {
            get
            {
                return _removeInteractionPVsCommand;
            }
            set
            {
                _removeInteractionPVsCommand = value;
                OnPropertyChanged(@"RemoveInteractionPVCommand");
            }
        }

        public DelegateCommand DefineSyntaxFileCommand
        {
            get
            {
                return _defineSyntaxFileCommand;
            }
            set
            {
                _defineSyntaxFileCommand = value;
                OnPropertyChanged(@"DefineSyntaxFileCommand");
            }
        }

        public DelegateCommand StartAnalysisCommand
        {
            get
            {
                return _startAnalysisCommand;
            }
            set
            {
                _startAnalysisCommand = value;
                OnPropertyChanged(@"StartAnalysisCommand");
            }
        }

        public DelegateCommand ExitCommand
        {
            get
            {
                return _exitCommand;
            }
            set
            {
                _exitCommand = value;
                OnPropertyChanged(@"ExitCommand");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Ignores its parameter and returns true in every case.
        /// </summary>
        private bool SelectExternalExutable(object parameter)
        {
            return true;
        }
        #endregion
    }
}
