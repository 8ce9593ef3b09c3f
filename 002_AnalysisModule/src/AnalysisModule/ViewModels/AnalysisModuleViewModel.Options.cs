/*
 * Builds the option lists and selections behind the analysis settings of the view model, such as
 * statistic types, graph choice, plausible values, missing data handling, logistic regression link
 * and event, benchmark sets and benchmark options. Each option list is built on its first read and
 * cached in a field, so conditions that decide which entries are enabled are read only at that
 * moment. Setting SelectedStatisticType starts a cascade: it clears Do_UI_Updates, resets the
 * plausible value, benchmark and missing data selections, sets the flag back, and resets
 * checkboxes and cut point texts. It then raises notifications for the dependent enabled and
 * visible flags and ends with UnloadModule. Throughout, an enum value cast from -1 stands for
 * "nothing selected", and setters that receive it skip most of their work.
 */
#region

using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Contracts;
using LANTENOR.IDBAnalyzer.AnalysisModule.Model;
using LANTENOR.IDBAnalyzer.AnalysisModule.Properties;
using LANTENOR.IDBAnalyzer.Contracts;
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.DataProvider;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Utils;

#endregion

namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    /// <summary>
    /// This is the main ViewModel class for the Analysis module.
    /// This class implements the IDataErrorInfo interface so that the view can automatically 
    /// display validation errors.
    /// </summary>
    // ReSharper disable once RedundantExtendsListEntry
    public partial class AnalysisModuleViewModel : ModelBase, IModule, System.ComponentModel.IDataErrorInfo

    {
        #region Properties

        /// <summary>
        /// Built once on first read, then the cached list is returned unchanged.
        /// HasAchievementScores, the selected data provider and SelectedAnalysisType are therefore
        /// evaluated only when the list is first created. Entries are added in the order they
        /// appear below, and that order is the order the view shows.
        /// </summary>
        public ObservableCollection<StatisticType> StatisticTypes
        {
            get
            {
                if (_statisticTypes == null)
                {
                    _statisticTypes = new ObservableCollection<StatisticType>();
                    var percentagesAndMeans = new StatisticType(StatisticTypeEnum.PercentageAndMeans, Resource.StatisticType_PercentagesAndMeans, true);
                    _statisticTypes.Add(percentagesAndMeans);

                    var percentagesOnly = new StatisticType(StatisticTypeEnum.PercentagesOnly,
                        Resource.StatisticType_PercentagesOnly, true);
                    _statisticTypes.Add(percentagesOnly);

                    var regression = new StatisticType(StatisticTypeEnum.Regression, Resource.StatisticType_Regression, true);
                    _statisticTypes.Add(regression);

                    var correlations = new StatisticType(StatisticTypeEnum.Correlations, Resource.StatisticType_Correlations, true);
                    _statisticTypes.Add(correlations);

                    var benchmarks = new StatisticType(StatisticTypeEnum.Benchmarks, Resource.StatisticType_Benchmarks, true);

                    // Without achievement scores the Benchmarks entry is listed but disabled, the
                    // same condition IsBenchmarkOptionsEnabled checks.
                    if (!HasAchievementScores)
                    {
                        benchmarks.IsEnabled = false;
                    }
                    _statisticTypes.Add(benchmarks);

                    var percentiles = new StatisticType(StatisticTypeEnum.Percentiles, Resource.StatisticType_Percentiles, true);
                    _statisticTypes.Add(percentiles);

                    var groupDifferences = new StatisticType(StatisticTypeEnum.GroupDifferencesByPerformance, Resource.StatisticType_GroupDifferencesByPerformance, true);
                    _statisticTypes.Add(groupDifferences);
                    // Group differences is added disabled here, and no branch in this getter
                    // enables it again.
                    groupDifferences.IsEnabled = false;

                    var logRegression = new StatisticType(StatisticTypeEnum.LogisticRegression, Resource.StatisticType_LogisticRegression, true);
                    _statisticTypes.Add(logRegression);

                    var correlationsSpearman = new StatisticType(StatisticTypeEnum.CorrelationsSpearman, Resource.StatisticType_CorrelationsSpearman, true);
                    _statisticTypes.Add(correlationsSpearman);

                    // The provider is identified by comparing its display name with the R provider
                    // resource string; with that provider, logistic regression is disabled.
                    if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_R)
                    {
                        logRegression.IsEnabled = false;
                    }

                    // For the "MPlus Mixture" method only percentages and means, percentages only,
                    // Spearman correlations and, when achievement scores exist, benchmarks stay
                    // enabled.
                    if (SelectedAnalysisType != null && SelectedAnalysisType.Method == "MPlus Mixture")
                    {
                        regression.IsEnabled = false;
                        correlations.IsEnabled = false;
                        percentiles.IsEnabled = false;
                        groupDifferences.IsEnabled = false;
                        logRegression.IsEnabled = false;
                    }

                    // Raised only on the pass that builds the list, so views bound earlier re-read
                    // the finished collection.
                    OnPropertyChanged(@"StatisticTypes");
                }
                return _statisticTypes;
            }
        }

        /// <summary>
        /// True only when an analysis type is selected and the analysis type list has been created.
        /// </summary>
        public bool IsStatisticTypeEnabled => SelectedAnalysisType != null && _analysisTypes != null;

        /// <summary>
        /// Gates the reset block in SelectedPlausibleValueOption. SelectedStatisticType sets it to
        /// false while it changes the plausible value option, so that setter's own resets do not
        /// run in the middle of the cascade.
        /// </summary>
        private bool _doUiUpdates;

        public bool Do_UI_Updates
        {
            get
            {
                return _doUiUpdates;
            }
            set
            {
                _doUiUpdates = value;
                OnPropertyChanged(@"Do_UI_Updates");
            }
        }

        /// <summary>
        /// Holds and notifies the value only; nothing in this code links it to
        /// SelectedStatisticType.
        /// </summary>
        public StatisticTypeEnum StatisticTypeIndex
        {
            get { return _indexStatisticType; }
            set
            {
                _indexStatisticType = value;
                OnPropertyChanged(@"StatisticTypeIndex");
            }
        }

        /// <summary>
        /// The order of the steps in this setter matters. The plausible value, benchmark and
        /// missing data options are changed while Do_UI_Updates is false. After that come the
        /// checkbox and text resets, the notifications, and finally UnloadModule.
        /// </summary>
        public StatisticTypeEnum SelectedStatisticType
        {
            get { return _selectedStatisticType; }
            set
            {
                _selectedStatisticType = value;
                OnPropertyChanged(@"SelectedStatisticType");
                // A value of -1 means the selection was cleared. Only the variable box check and
                // unload run, and the option resets below are skipped.
                if (_selectedStatisticType.Equals((StatisticTypeEnum)(-1)))
                {
                    Check_Variable_Box();
                    UnloadModule();
                    return;
                }
                Do_UI_Updates = false;

                // There are three cases. Any type other than Benchmarks with achievement scores
                // uses PVs. Any type other than Benchmarks without scores uses no PVs. Benchmarks
                // uses PVs with Discrete benchmarks. Example: choosing Regression with scores sets
                // UsePVs, clears the benchmark option to -1 and hides both benchmark checkboxes.
                if (!_selectedStatisticType.Equals(StatisticTypeEnum.Benchmarks) && HasAchievementScores)
                {
                    SelectedPlausibleValueOption = PlausibleValueOptionsEnum.UsePVs;
                    SelectedBenchmarkOption = (BenchmarkOptionsEnum)(-1);
                    // VariableGroups must contain groups named "GroupMembership" and
                    // "BenchmarkCalc". Otherwise FirstOrDefault returns null and this member
                    // access throws a NullReferenceException.
                    VariableGroups.FirstOrDefault(vartype => vartype.Name == "GroupMembership").IsVariableGroupCheckBoxVisible = false;
                    VariableGroups.FirstOrDefault(vartype => vartype.Name == "BenchmarkCalc").IsVariableGroupCheckBoxVisible = false;
                }
                
                else if (!_selectedStatisticType.Equals(StatisticTypeEnum.Benchmarks) && !HasAchievementScores)
                {
                    SelectedPlausibleValueOption = PlausibleValueOptionsEnum.NoneUsed;
                    SelectedBenchmarkOption = (BenchmarkOptionsEnum)(-1);
                    VariableGroups.FirstOrDefault(vartype => vartype.Name == "GroupMembership").IsVariableGroupCheckBoxVisible = false;
                    VariableGroups.FirstOrDefault(vartype => vartype.Name == "BenchmarkCalc").IsVariableGroupCheckBoxVisible = false;
                }
                else
                {
                    // The Benchmarks case also lands here when there are no achievement scores,
                    // though that entry is then disabled in StatisticTypes.
                    SelectedPlausibleValueOption = PlausibleValueOptionsEnum.UsePVs;
                    SelectedBenchmarkOption = BenchmarkOptionsEnum.Discrete;
                    VariableGroups.FirstOrDefault(vartype => vartype.Name == "GroupMembership").IsVariableGroupCheckBoxVisible = true;
                    VariableGroups.FirstOrDefault(vartype => vartype.Name == "BenchmarkCalc").IsVariableGroupCheckBoxVisible = true;
                }

                // These are the same three types for which IsMissingDataOptionsEnabled is true.
                // They default to Listwise and drop the remembered graph choice, while every other
                // type gets the -1 "none" value.
                if (_selectedStatisticType.Equals(StatisticTypeEnum.Correlations) ||
                    _selectedStatisticType.Equals(StatisticTypeEnum.CorrelationsSpearman) ||
                    _selectedStatisticType.Equals(StatisticTypeEnum.Regression))
                {
                    _lastSelectedShowGraphOption = null;
                    OnPropertyChanged("ShowGraphOptionIndex");
                    SelectedMissingDataOption = MissingDataOptionsEnum.Listwise;
                }
                else
                {
                    SelectedMissingDataOption = (MissingDataOptionsEnum)(-1);
                }
                // Turned back on before Check_Variable_Box and the later resets, so property
                // changes made from here on behave as normal UI updates.
                Do_UI_Updates = true;
                Check_Variable_Box();
                Clear_Benchmark_Fields();
                // The flags notified below are computed from SelectedStatisticType and have no
                // setters of their own, so the view re-reads them only through these
                // notifications.
                OnPropertyChanged("IsStatisticTypeEnabled");
                OnPropertyChanged("IsMissingDataOptionsEnabled");
                OnPropertyChanged("IsPercentileOptionsEnabled");
                OnPropertyChanged("IsPlausibleValueOptionsEnabled");
                OnPropertyChanged("IsBenchmarkOptionsEnabled");
                OnPropertyChanged("IsSubGroupOptionsEnabled");
                OnPropertyChanged("IsShowGraphOptionsEnabled");
                OnPropertyChanged("SelectedStatisticType");
                OnPropertyChanged("SelectedPercentileType");
                OnPropertyChanged("PVSelectionByVariable");
                OnPropertyChanged("IsComputePercentsWithinBenchmarksVisible");
                OnPropertyChanged("EventValueOptionIndex");
                OnPropertyChanged("IsLogRegSubGroupCheckBoxVisible");
                OnPropertyChanged("IsLinkVisible");
                OnPropertyChanged("IsPlausibleValueOptionVisible");
                OnPropertyChanged("IsEventVisible");
                OnPropertyChanged("IsCutpointVisible");
                // Every change of statistic type returns these checkboxes and the cut point, event
                // and link texts to their defaults, so no entry made for the previous type carries
                // over.
                IsExcludeMissingChecked = true;
                IsOnlyTwoGroupsChecked = false;
                IsReportCasesWithMissingsChecked = false;
                ShowOrHideVariableGroupCheckBox();
                HideOrShowVisibilityVariableGroupCheckBox();
                Benchmarks_Percentiles_CutPoints = string.Empty;
                LogRegCutPoint = string.Empty;
                LogRegEvent = string.Empty;
                UnloadModule();
                // The BenchmarkCalc checkbox may have changed visibility above, and its proxy
                // property raises no notification of its own.
                OnPropertyChanged("IsComputePercentsWithinBenchmarksChecked");
            }
        }

        /// <summary>
        /// Has no storage of its own. It reads and writes the checkbox of the "GroupMembership"
        /// variable group, and setting it raises no change notification here.
        /// </summary>
        public bool IsNotClassifiedCasesChecked
        {
            get { return VariableGroups.FirstOrDefault(a => a.Name == "GroupMembership").IsVariableGroupCheckBoxChecked; }
            set { VariableGroups.FirstOrDefault(a => a.Name == "GroupMembership").IsVariableGroupCheckBoxChecked = value; }
        }

        /// <summary>
        /// Proxies the checkbox of the "BenchmarkCalc" variable group in the same way.
        /// </summary>
        public bool IsComputePercentsWithinBenchmarksChecked
        {
            get { return VariableGroups.FirstOrDefault(a => a.Name == "BenchmarkCalc").IsVariableGroupCheckBoxChecked; }
            set { VariableGroups.FirstOrDefault(a => a.Name == "BenchmarkCalc").IsVariableGroupCheckBoxChecked = value; }
        }

        /// <summary>
        /// Shown only for Regression.
        /// </summary>
        public bool IsComputePercentsWithinBenchmarksVisible => SelectedStatisticType.Equals(StatisticTypeEnum.Regression);

        public ShowGraphOptionsEnum ShowGraphOptionIndex
        {
            get { return _indexShowGraphOption; }
            set
            {
                _indexShowGraphOption = value;
                OnPropertyChanged(@"ShowGraphOptionIndex");
            }
        }

        /// <summary>
        /// Holds two entries, Yes and No, labelled with the contrast option resource texts.
        /// </summary>
        public ObservableCollection<ShowGraphOption> ShowGraphOptions
        {
            get
            {
                if (_showGraphOptions == null)
                {
                    _showGraphOptions = new ObservableCollection<ShowGraphOption>();

                    var showGraphYes = new ShowGraphOption(ShowGraphOptionsEnum.Yes, Resource.CreateContrastOption_Yes);
                    _showGraphOptions.Add(showGraphYes);

                    var showGraphNo = new ShowGraphOption(ShowGraphOptionsEnum.No, Resource.CreateContrastOption_No);
                    _showGraphOptions.Add(showGraphNo);
                }
                return _showGraphOptions;
            }
        }

        public ShowGraphOptionsEnum SelectedShowGraphOption
        {
            get { return _selectedShowGraphOption; }
            set
            {
                _selectedShowGraphOption = value;
                OnPropertyChanged(@"SelectedShowGraphOption");
            }
        }
        
        /// <summary>
        /// Requires achievement scores and a selected type other than PercentagesOnly or
        /// Benchmarks. Example: with Benchmarks this is false even though the statistic type setter
        /// has just set UsePVs.
        /// </summary>
        public bool IsPlausibleValueOptionsEnabled =>
            SelectedStatisticType != StatisticTypeEnum.PercentagesOnly &&
            SelectedStatisticType != StatisticTypeEnum.Benchmarks &&
            (int) SelectedStatisticType != -1 && HasAchievementScores;

        public PlausibleValueOptionsEnum PlausibleValueOptionIndex
        {
            get { return _indexPlausibleValueOption; }
            set
            {
                _indexPlausibleValueOption = value;
                OnPropertyChanged(@"PlausibleValueOptionIndex");
            }
        }

        /// <summary>
        /// Holds two entries: no PVs and use PVs.
        /// </summary>
        public ObservableCollection<PlausibleValueOption> PlausibleValueOptions
        {
            get
            {
                if (_plausibleValueOptions == null)
                {
                    _plausibleValueOptions = new ObservableCollection<PlausibleValueOption>();

                    var pvNone = new PlausibleValueOption(PlausibleValueOptionsEnum.NoneUsed, Resource.PVOption_NoneUsed);
                    _plausibleValueOptions.Add(pvNone);

                    var usePvs = new PlausibleValueOption(PlausibleValueOptionsEnum.UsePVs, Resource.PVOption_UsePVs);
                    _plausibleValueOptions.Add(usePvs);
                }
                return _plausibleValueOptions;
            }
        }

        /// <summary>
        /// Enabled for Pearson and Spearman correlations and for regression, matching the Listwise
        /// default in SelectedStatisticType.
        /// </summary>
        public bool IsMissingDataOptionsEnabled =>
            SelectedStatisticType == StatisticTypeEnum.Correlations ||
            SelectedStatisticType == StatisticTypeEnum.CorrelationsSpearman ||
            SelectedStatisticType == StatisticTypeEnum.Regression;

        /// <summary>
        /// Holds three entries: listwise, pairwise and mean substitution.
        /// </summary>
        public ObservableCollection<MissingDataOption> MissingDataOptions
        {
            get
            {
                if (_missingDataOptions == null)
                {
                    _missingDataOptions = new ObservableCollection<MissingDataOption>();

                    var listwise = new MissingDataOption(MissingDataOptionsEnum.Listwise, Resource.MissingDataOption_Listwise);
                    _missingDataOptions.Add(listwise);

                    var pairwise = new MissingDataOption(MissingDataOptionsEnum.Pairwise, Resource.MissingDataOption_Pairwise);
                    _missingDataOptions.Add(pairwise);

                    var meanSubstitution = new MissingDataOption(MissingDataOptionsEnum.MeanSubstitution, Resource.MissingDataOption_MeanSubstituion);
                    _missingDataOptions.Add(meanSubstitution);
                }
                return _missingDataOptions;
            }
        }

        /// <summary>
        /// Notifications and the logistic regression reset run for every value, including -1 and
        /// whatever the state of Do_UI_Updates.
        /// </summary>
        public PlausibleValueOptionsEnum SelectedPlausibleValueOption
        {
            get { return _selectedPlausibleValueOption; }
            set
            {
                _selectedPlausibleValueOption = value;
                OnPropertyChanged(@"SelectedPlausibleValueOption");
                OnPropertyChanged(@"IsMissingDataOptionsEnabled");
                // For logistic regression, any PV change switches back to the non-PV mode and
                // clears the cut point, the event text, and the link and event selections.
                if (SelectedStatisticType == StatisticTypeEnum.LogisticRegression)
                {
                    IsLogRegNonPVSelected = true;
                    IsLogRegPVSelected = false;
                    LogRegCutPoint = string.Empty;
                    LogRegEvent = string.Empty;
                    SelectedLinkValueOption = (LinkOptionsEnum) (-1);
                    SelectedEventValueOption = (EventOptionsEnum) (-1);
                    OnPropertyChanged(@"LinkValueOptionIndex");
                    OnPropertyChanged(@"EventValueOptionIndex");
                    OnPropertyChanged(@"IsLogRegSubGroupCheckBoxVisible");
                }
                    
                // A cleared selection stops here, after the notifications and the logistic
                // regression reset.
                if (_selectedPlausibleValueOption.Equals((PlausibleValueOptionsEnum) (-1)))
                {
                    return;
                }
                // This block is skipped while SelectedStatisticType runs its cascade, because it
                // clears Do_UI_Updates first. It runs only when the option is set while the flag
                // is true.
                if (Do_UI_Updates)
                {
                    ShowOrHideVariableGroupCheckBox();
                    Check_Variable_Box();
                    HideOrShowVisibilityVariableGroupCheckBox();
                    Benchmarks_Percentiles_CutPoints = string.Empty;  
                    LogRegCutPoint = string.Empty;
                    LogRegEvent = string.Empty;
                    IsExcludeMissingChecked = true;
                    IsOnlyTwoGroupsChecked = false;
                    IsReportCasesWithMissingsChecked = false;
                    UnloadModule();
                }
            }
        }
        public LinkOptionsEnum LinkValueOptionIndex
        {
            get { return _indexLinkOption; }
            set
            {
                _indexLinkOption = value;
                OnPropertyChanged(@"LinkValueOptionIndex");
            }
        }

        /// <summary>
        /// Holds four entries: logit, cloglog, glogit and probit.
        /// </summary>
        public ObservableCollection<LinkValueOption> LinkValueOptions
        {
            get
            {
                if (_linkValueOptions == null)
                {
                    _linkValueOptions = new ObservableCollection<LinkValueOption>();

                    var linkLogit = new LinkValueOption(LinkOptionsEnum.Logit, Resource.LinkOption_Logit);
                    _linkValueOptions.Add(linkLogit);

                    var linkCLogLog = new LinkValueOption(LinkOptionsEnum.Cloglog, Resource.LinkOption_Cloglog);
                    _linkValueOptions.Add(linkCLogLog);

                    var linkGLogit = new LinkValueOption(LinkOptionsEnum.Glogit, Resource.LinkOption_Glogit);
                    _linkValueOptions.Add(linkGLogit);

                    var linkProbit = new LinkValueOption(LinkOptionsEnum.Probit, Resource.LinkOption_Probit);
                    _linkValueOptions.Add(linkProbit);
                }
                return _linkValueOptions;
            }
        }

        /// <summary>
        /// Holds two entries: first and last.
        /// </summary>
        public ObservableCollection<EventValueOption> EventValueOptions
        {
            get
            {
                if (_eventValueOptions == null)
                {
                    _eventValueOptions = new ObservableCollection<EventValueOption>();

                    var eventFirst = new EventValueOption(EventOptionsEnum.First, Resource.EventOption_First);
                    _eventValueOptions.Add(eventFirst);

                    var eventLast = new EventValueOption(EventOptionsEnum.Last, Resource.EventOption_Last);
                    _eventValueOptions.Add(eventLast);
                }
                return _eventValueOptions;
            }
        }

        /// <summary>
        /// Copies the display name of the chosen link into the service's LogRegLink, with -1 mapped
        /// to an empty string. When no service exists, the value is only stored and notified.
        /// </summary>
        public LinkOptionsEnum SelectedLinkValueOption
        {
            get { return _selectedLinkOption; }
            set
            {
                _selectedLinkOption = value;
                if (_analysisModuleService != null)
                {
                    // The lookup reads LinkValueOptions, building that list if needed. A value
                    // that matches no entry makes FirstOrDefault return null, and reading Name
                    // then throws.
                    _analysisModuleService.LogRegLink = _selectedLinkOption.Equals((LinkOptionsEnum)(-1)) ? string.Empty : LinkValueOptions.FirstOrDefault(x => x.Type == SelectedLinkValueOption).Name;
                }
                OnPropertyChanged(@"SelectedLinkValueOption");
                OnPropertyChanged(@"LogRegLink");
            }
        }

        /// <summary>
        /// Mirrors SelectedLinkValueOption: the chosen event's display name goes into the service's
        /// LogRegEvent, and -1 maps to an empty string.
        /// </summary>
        public EventOptionsEnum SelectedEventValueOption
        {
            get { return _selectedEventOption; }
            set
            {
                _selectedEventOption = value;
                if (_analysisModuleService != null)
                {
                    _analysisModuleService.LogRegEvent = _selectedEventOption.Equals((EventOptionsEnum) (-1)) ? string.Empty : EventValueOptions.FirstOrDefault(x => x.Type == SelectedEventValueOption).Name;
                }
                OnPropertyChanged(@"SelectedEventValueOption");
                OnPropertyChanged(@"LogRegEvent");
            }
        }
        /// <summary>
        /// Built on the first read for which a survey name is set. The first character of that name
        /// selects the study reference whose AnalysisTypesAbbreviation matches, and that entry's
        /// CutPoints table supplies the sets.
        /// </summary>
        public ObservableCollection<BenchmarkSet> BenchmarkSets
        {
            get
            {
                if (_benchmarkSetsContext == null && LastAnalyzeFilesSurvey != string.Empty)
                {
                    _benchmarkSetsContext = new ObservableCollection<BenchmarkSet>();

                    var survey = LastAnalyzeFilesSurvey.Substring(0, 1);
                    var benchmarkArray = StudyReferenceContext.GetInstance().StudiesReference.FirstOrDefault(s => s.AnalysisTypesAbbreviation == survey).CutPoints;
                    var counter = 0;
                    // For studies "T" and "E" only, when the culture's currency decimal separator
                    // is a period, commas in the cut point text are turned into periods. Example:
                    // "400,5" becomes "400.5". Other studies keep the text as stored.
                    if (survey == "T" || survey == "E")
                    {
                        if (CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator == @".")
                        {
                            // The table has two columns, so Length / 2 is the row count. Example:
                            // a 4×2 table has Length 8, giving rows 0 to 3.
                            for (var i = 0; i < benchmarkArray.Length / 2; i++)
                            {
                                var _cutpoint = benchmarkArray[i, 0].Replace(',', '.');
                                // The counter numbers the sets from 0 in row order, alongside the
                                // two column texts of that row.
                                var set = new BenchmarkSet(counter, _cutpoint, benchmarkArray[i, 1]);
                                _benchmarkSetsContext.Add(set);
                                counter++;
                            }
                        }
                        else
                        {
                            for (var i = 0; i < benchmarkArray.Length / 2; i++)
                            {
                                var set = new BenchmarkSet(counter, benchmarkArray[i, 0], benchmarkArray[i, 1]);
                                _benchmarkSetsContext.Add(set);
                                counter++;
                            }
                        }
                    }
                    else
                    {
                        for (var i = 0; i < benchmarkArray.Length / 2; i++)
                        {
                            var set = new BenchmarkSet(counter, benchmarkArray[i, 0], benchmarkArray[i, 1]);
                            _benchmarkSetsContext.Add(set);
                            counter++;
                        }
                    }
                }
                return _benchmarkSetsContext;
            }
            // Replaces the cached sets. Assigning null lets the next read rebuild them from the
            // study reference.
            set
            {
                _benchmarkSetsContext = value;
                OnPropertyChanged("BenchmarkSets");
            }
        }

        /// <summary>
        /// A null value is ignored and the previous selection is kept. Any other value copies the
        /// Benchmarks text of the set with that BenchmarkSetIndex into
        /// Benchmarks_Percentiles_CutPoints, and a value that matches no set throws.
        /// </summary>
        public int? SelectedBenchmarkSetIndex
        {
            get { return _countOfBenchmarkSets; }
            set
            {

                if (value.HasValue)
                {
                    _countOfBenchmarkSets = value;
                    OnPropertyChanged("SelectedBenchmarkSetIndex");

                    if (_countOfBenchmarkSets != null)
                    {
                        Benchmarks_Percentiles_CutPoints = BenchmarkSets.FirstOrDefault(a => a.BenchmarkSetIndex==_countOfBenchmarkSets).Benchmarks;
                    }
                }
            }
        }

        /// <summary>
        /// True only for the Benchmarks statistic, and only when achievement scores exist.
        /// </summary>
        public bool IsBenchmarkOptionsEnabled =>
            HasAchievementScores && SelectedStatisticType.Equals(StatisticTypeEnum.Benchmarks);

        public BenchmarkOptionsEnum BenchmarkOptionIndex
        {
            get { return _indexBenchmarkOption; }
            set
            {
                _indexBenchmarkOption = value;
                OnPropertyChanged(@"BenchmarkOptionIndex");
            }
        }

        /// <summary>
        /// Holds three entries. Discrete is the one SelectedStatisticType chooses by default for
        /// Benchmarks.
        /// </summary>
        public ObservableCollection<BenchmarkOption> BenchmarkOptions
        {
            get
            {
                if (_benchmarkValueOptions == null)
                {
                    _benchmarkValueOptions = new ObservableCollection<BenchmarkOption>();

                    var benchmarkDiscrete = new BenchmarkOption(BenchmarkOptionsEnum.Discrete, Resource.BenchmarkOption_Discrete);
                    _benchmarkValueOptions.Add(benchmarkDiscrete);

                    var benchmarkDiscreteAndAnalysisVariables = new BenchmarkOption(BenchmarkOptionsEnum.DiscreteWithAnalysisVariables, Resource.BenchmarkOption_DiscreteWithAnalysisVariables);
                    _benchmarkValueOptions.Add(benchmarkDiscreteAndAnalysisVariables);

                    var benchmarkCumulativePercentActive = new BenchmarkOption(BenchmarkOptionsEnum.Cumulative, Resource.BenchmarkOption_Cumulative);
                    _benchmarkValueOptions.Add(benchmarkCumulativePercentActive);
                }
                return _benchmarkValueOptions;
            }
        }
        #endregion
    }
}
