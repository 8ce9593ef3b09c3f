/*
 * Backs the analysis setup screen as a WPF view model: the user picks a data file, an analysis
 * type that depends on the survey, and a statistic, and the model rebuilds the variable groups
 * that receive variables. Setting LastAnalyzeFilesSurvey drops the cached analysis type list. The
 * AnalysisTypes getter then rebuilds that list from the shared reference contexts and filters it
 * by grade or cohort code. Choosing a SelectedAnalysisType resets every statistic option to
 * UNKNOWN and shares the choice through ProjectManager. Option setters write through to
 * _analysisModuleService, which also loads file variables and parameter types for
 * UpdateVariableGroups. The five groups marked NOTSELECTED survive UnloadModule, while groups
 * specific to a statistic are removed and recreated.
 */
using DevExpress.Xpf.Grid;
using LANTENOR.IDBAnalyzer.AnalysisModule.Model;
using LANTENOR.IDBAnalyzer.Contracts;
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Extensions;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Services;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    [ModuleExport("AnalysisModuleViewModel", "Analysis Module", "")]
    public partial class AnalysisModuleViewModel : ModelBase, IModule, IDataErrorInfo
    {
       
        #region Ctor
        /// <summary>
        /// Does nothing itself; every field starts from its initializer below, and
        /// _analysisModuleService stays null until assigned elsewhere, so setters that use it guard
        /// against null or must run later.
        /// </summary>
        public AnalysisModuleViewModel()
        {

        }

        #endregion

        #region Public properties

        /// <summary>
        /// Passed to SelectDataSource as its last argument so the service knows whether to reload.
        /// The AnalysisFile and SelectedAnalysisType setters raise it, and UpdateVariableGroups
        /// clears it only after a load succeeds.
        /// </summary>
        public bool AnalysisFileHasChanged { get; set; }

        public string AnalysisFile
        {
            get => _analysisFile;
            set
            {
                // The flag is raised only for a different, non-empty path. Clearing the file to
                // string.Empty, or assigning the same path again, leaves it unchanged, but the
                // notifications and resets below still run.
                if (_analysisFile != value && value != string.Empty)
                {
                    AnalysisFileHasChanged = true;
                }

                _analysisFile = value;
                OnPropertyChanged("AnalysisFile");
                // AnalysisFileChanged runs after the backing field is stored, so it already sees
                // the new path.
                AnalysisFileChanged();
                OnPropertyChanged("IsLogRegNonPVSelected");
                OnPropertyChanged("IsLogRegPVSelected");
                OnPropertyChanged("IsPlausibleValueOptionVisible");
                OnPropertyChanged("BenchmarkJurisdictionsTooltip");
                PropChanged();
                // Clears _analysisStarted and refreshes the selection indicators, so an analysis
                // prepared for the old file is not treated as started for the new one.
                ResetAnalyzeData();
            }
        }

        public ObservableCollection<AnalysisType> AnalysisTypes
        {
            get
            {

                // The list is built lazily and only once per survey, because the
                // LastAnalyzeFilesSurvey setter nulls _analysisTypes to force a rebuild. With no
                // survey set yet, the getter returns null.
                if (_analysisTypes == null && LastAnalyzeFilesSurvey != null && LastAnalyzeFilesSurvey != string.Empty)
                {
                    ObservableCollection<AnalysisType> filteredTypes;
                    var references = global::Contracts.Configuration.AnalysisTypeReferenceContext.GetInstance().AnalysisReference;
                    var studies = StudyReferenceContext.GetInstance().StudiesReference;

                    _analysisTypes = new ObservableCollection<AnalysisType>();

                    // The first character of the survey code selects the study. For NAEP and
                    // ELS2017 codes, characters 1 and 2 are read later, so those codes need at
                    // least three characters or Substring throws.
                    var earlyAbbreviation = LastAnalyzeFilesSurvey.Substring(0, 1);
                    var studyName = studies.Where(study => study.AnalysisTypesAbbreviation == earlyAbbreviation).FirstOrDefault().Name;
                    // A four-character code whose first character is the ELS2017 abbreviation maps
                    // to the separate ELS2017HS study instead of the name found in the study list.
                    if (earlyAbbreviation == Constants.ELS2017 && LastAnalyzeFilesSurvey.Length == 4)
                    {
                        studyName = Constants.ELS2017HS;
                    }

                    // When the study has no entry, _analysisTypes stays the empty collection
                    // created above. When it has one, the field holds the dictionary's own
                    // collection, so without a filter it is returned as that same instance.
                    if (references.ContainsKey(studyName))
                    {
                        references.TryGetValue(studyName, out _analysisTypes);
                    }

                    filteredTypes = null;

                    switch (earlyAbbreviation)
                    {
                        case Constants.NAEP:
                            // For NAEP, characters 1 and 2 hold the grade. Grade 4, 8 and 12 each
                            // keep the types flagged visible for that grade, and any other grade
                            // keeps types with AdditionalInformation set.
                            var gradeName = LastAnalyzeFilesSurvey.Substring(1, 2);
                            switch (gradeName)
                            {
                                case Constants.NAEP_4:
                                    filteredTypes = _analysisTypes.Where(analysis =>
                                        analysis.IsGrade4Visible == true).Select(analysis => analysis).ToObservableCollection();
                                    break;
                                case Constants.NAEP_8:
                                    filteredTypes = _analysisTypes.Where(analysis =>
                                        analysis.IsGrade8Visible == true).Select(analysis => analysis).ToObservableCollection();
                                    break;
                                case Constants.NAEP_12:
                                    filteredTypes = _analysisTypes.Where(analysis =>
                                        analysis.IsGrade12Visible == true).Select(analysis => analysis).ToObservableCollection();
                                    break;
                                default:
                                    filteredTypes = _analysisTypes.Where(analysis =>
                                        analysis.AdditionalInformation == true).Select(analysis => analysis).ToObservableCollection();
                                    break;
                            }
                            break;
                        case Constants.ELS2017:
                            var firstTwoStrings = LastAnalyzeFilesSurvey.Substring(1, 2);
                            // For ELS2017, characters 1 and 2 decide between the eighth-grade
                            // cohort and the tenth-to-twelfth cohort. Any value other than
                            // ELS2017EIGHTH falls into the second branch.
                            if (firstTwoStrings == Constants.ELS2017EIGHTH)
                            {
                                filteredTypes = _analysisTypes.Where(analysis =>
                                    analysis.IsELS2017EighthVisible == true).Select(analysis => analysis).ToObservableCollection();
                            }
                            else
                            {
                                filteredTypes = _analysisTypes.Where(analysis =>
                                    analysis.IsELS2017TENTwelvethVisible == true).Select(analysis => analysis).ToObservableCollection();
                            }

                            break;
                    }

                    // filteredTypes stays null for every abbreviation outside the switch, so those
                    // studies get the unfiltered reference list. Filtered results are copied into
                    // a fresh collection.
                    if (filteredTypes != null)
                    {
                        _analysisTypes = null;
                        _analysisTypes = new ObservableCollection<AnalysisType>(filteredTypes);
                    }

                    // Clearing the selection runs the full SelectedAnalysisType reset, so no
                    // option survives a survey change. This happens inside a getter, so reading
                    // AnalysisTypes can change state.
                    SelectedAnalysisType = null;
                    OnPropertyChanged("AnalysisTypes");
                }

                return _analysisTypes;
            }
        }

        public AnalysisType SelectedAnalysisType
        {
            get => _selectedAnalysisType;
            set
            {
                _selectedAnalysisType = value;
                // Shares the choice through the ProjectManager singleton, so other parts of the
                // program see the same analysis type.
                ProjectManager.Instance.SelectedAnalysisType = value;
                AnalysisFileHasChanged = true;
                OnPropertyChanged("AnalysisTypes");
                // Do_UI_Updates is lowered during the resets below so that assigning
                // SelectedBenchmarkOption does not call UnloadModule midway. It is raised again
                // only after every option is back to UNKNOWN.
                Do_UI_Updates = false;
                StatisticsType = AnalyzeTypeEnum.UNKNOWN;
                SelectedStatisticType = StatisticTypeEnum.UNKNOWN;
                OnPropertyChanged("StatisticsType");
                StatisticTypeIndex = StatisticTypeEnum.UNKNOWN;
                OnPropertyChanged("StatisticTypeIndex");
                SelectedPlausibleValueOption = PlausibleValueOptionsEnum.UNKNOWN;
                OnPropertyChanged("SelectedPlausibleValueOption");
                PlausibleValueOptionIndex = PlausibleValueOptionsEnum.UNKNOWN;
                OnPropertyChanged("PlausibleValueOptionIndex");
                SelectedBenchmarkOption = BenchmarkOptionsEnum.UNKNOWN;
                OnPropertyChanged("SelectedBenchmarkOption");
                BenchmarkOptionIndex = BenchmarkOptionsEnum.UNKNOWN;
                OnPropertyChanged("BenchmarkOptionIndex");
                SelectedMissingDataOption = MissingDataOptionsEnum.UNKNOWN;
                OnPropertyChanged("SelectedMissingDataOption");
                MissingDataOptionIndex = MissingDataOptionsEnum.UNKNOWN;
                OnPropertyChanged("MissingDataOptionIndex");
                // Resets to the same two decimals the field starts with. This setter also copies
                // the value to the service through tbShowDecPlaces_PreviewTextInput.
                SelectedNumberOfDecimals = "2";
                OnPropertyChanged("SelectedNumberOfDecimals");
                SelectedShowGraphOption = ShowGraphOptionsEnum.UNKNOWN;
                OnPropertyChanged("SelectedShowGraphOption");
                // Dropping the cached statistic list before its notification forces the list to be
                // rebuilt for the new analysis type instead of reusing entries from the previous
                // one.
                _statisticTypes = null;
                OnPropertyChanged("StatisticTypes");
                Do_UI_Updates = true;
                OnPropertyChanged("SelectedStatisticType");
                OnPropertyChanged("IsNumberOfDecimalsVisible");
                OnPropertyChanged("IsNumberOfCategoriesColumnVisible");
                OnPropertyChanged("CategoricalNameWidth");
                OnPropertyChanged("CategoricalContrastWidth");
                OnPropertyChanged("CategoricalReferenceCategoryWidth");
                OnPropertyChanged("IsPlausibleValueOptionVisible");
                OnPropertyChanged("IsBenchmarkOptionVisible");
                OnPropertyChanged("IsLinkVisible");
                OnPropertyChanged("IsEventVisible");
                // Restores the default check box states: excluding missing values on, the
                // two-group and missing-case reporting options off.
                IsExcludeMissingChecked = true;
                IsOnlyTwoGroupsChecked = false;
                IsReportCasesWithMissingsChecked = false;
                BenchmarkSetsRefreshTable();
                OnPropertyChanged("LastAnalyzeFilesSurvey");
                OnPropertyChanged("SelectedShowGraphOption");
                // Any syntax file chosen for the previous analysis type no longer applies, so its
                // name is cleared.
                SyntaxFilename = string.Empty;
                OnPropertyChanged("SyntaxFilename");
                tbShowDecPlaces_PreviewTextInput();
                ResetAnalyzeData();
            }
        }

        public string PreviousSelectedAnalysisFile
        {
            get => _previousSelectedAnalysisFile;
            set
            {
                _previousSelectedAnalysisFile = value;
                OnPropertyChanged("PreviousSelectedAnalysisFile");
            }
        }

        public bool AnalyisFileChangeCancelled { get; set; }

        /// <summary>
        /// Joins the teacher, school and student weight tooltips, one per line.
        /// </summary>
        public string AnalysisTypesTooltip
        {
            get => Properties.Resource.Tooltip_AnalysisTypesTeacherWeights + Environment.NewLine +
                   Properties.Resource.Tooltip_AnalysisTypesSchoolWeights + Environment.NewLine + Properties.Resource.Tooltip_AnalysisTypesStudentWeights;
        }

        public bool IsNumberOfDecimalsVisible => SelectedStatisticType != StatisticTypeEnum.UNKNOWN;

        /// <summary>
        /// Shown only when the survey code starts with the NAEP abbreviation; a null or empty
        /// survey hides it without calling Substring.
        /// </summary>
        public bool IsAnalysisTypesTooltipVisible => !string.IsNullOrEmpty(LastAnalyzeFilesSurvey) &&
                                                     LastAnalyzeFilesSurvey.Substring(0, 1) == Constants.NAEP;

        public bool IsNumberOfCategoriesColumnVisible => SelectedStatisticType == StatisticTypeEnum.Regression;

        /// <summary>
        /// The three width properties size the categorical grid columns: 110, 65 and 50 for
        /// Regression, 92, 40 and 70 for LogisticRegression, and 0 for every other statistic, which
        /// collapses the columns. SetBackgroundOfCategoricalGroup re-raises all three.
        /// </summary>
        public int CategoricalNameWidth
        {
            get
            {
                switch (SelectedStatisticType)
                {
                    case StatisticTypeEnum.Regression:
                        return 110;
                    case StatisticTypeEnum.LogisticRegression:
                        return 92;
                    default:
                        return 0;
                }
            }
        }

        public int CategoricalContrastWidth
        {
            get
            {
                switch (SelectedStatisticType)
                {
                    case StatisticTypeEnum.Regression:
                        return 65;
                    case StatisticTypeEnum.LogisticRegression:
                        return 40;
                    default:
                        return 0;
                }
            }
        }

        public int CategoricalReferenceCategoryWidth
        {
            get
            {
                switch (SelectedStatisticType)
                {
                    case StatisticTypeEnum.Regression:
                        return 50;
                    case StatisticTypeEnum.LogisticRegression:
                        return 70;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>
        /// Requires a selected analysis type with plausible values and the Benchmarks statistic.
        /// For example, Npv "0" hides the option even when Benchmarks is chosen.
        /// </summary>
        public bool IsBenchmarkOptionVisible => HasAchievementScores &&
                                                (SelectedStatisticType ==
                                                 StatisticTypeEnum.Benchmarks);

        /// <summary>
        /// Visible once a statistic other than PercentagesOnly is chosen, and only when the
        /// analysis type has achievement scores.
        /// </summary>
        public bool IsPlausibleValueOptionVisible => HasAchievementScores &&
                                                     SelectedStatisticType != StatisticTypeEnum.UNKNOWN &&
                                                     SelectedStatisticType !=
                                                     StatisticTypeEnum.PercentagesOnly &&
                                                     SelectedStatisticType !=
                                                     StatisticTypeEnum.PercentagesOnly;

        /// <summary>
        /// Link choices appear only for logistic regression when the selected data provider's name
        /// equals the SAS provider resource string.
        /// </summary>
        public bool IsLinkVisible => (ProjectManager.Instance.SelectedDataProvider.DataProviderName ==
                                      Contracts.Properties.Resource.DataProvider_SAS) &&
                                     (SelectedStatisticType != StatisticTypeEnum.UNKNOWN) &&
                                     SelectedStatisticType == StatisticTypeEnum.LogisticRegression;

        /// <summary>
        /// For SAS logistic regression, the event field shows either when no plausible values are
        /// used or when they are used with IsLogRegPVSelected false. With plausible values and
        /// IsLogRegPVSelected true, IsCutpointVisible applies instead.
        /// </summary>
        public bool IsEventVisible => (ProjectManager.Instance.SelectedDataProvider.DataProviderName ==
                                       Contracts.Properties.Resource.DataProvider_SAS) &&
                                      (SelectedStatisticType !=
                                       StatisticTypeEnum.UNKNOWN) &&
                                      SelectedStatisticType ==
                                      StatisticTypeEnum.LogisticRegression &&
                                      (SelectedPlausibleValueOption == PlausibleValueOptionsEnum.NoneUsed ||
                                       (SelectedPlausibleValueOption == PlausibleValueOptionsEnum.UsePVs
                                        && !IsLogRegPVSelected));

        /// <summary>
        /// Unlike IsEventVisible, this does not depend on the data provider; it only needs logistic
        /// regression, UsePVs and IsLogRegPVSelected all true.
        /// </summary>
        public bool IsCutpointVisible => (SelectedStatisticType != StatisticTypeEnum.UNKNOWN) &&
                                         SelectedStatisticType ==
                                         StatisticTypeEnum.LogisticRegression &&
                                         (SelectedPlausibleValueOption ==
                                          PlausibleValueOptionsEnum.UsePVs) && IsLogRegPVSelected;

        public bool IsLogRegSubGroupCheckBoxVisible => SelectedStatisticType == StatisticTypeEnum.LogisticRegression &&
                                                       SelectedPlausibleValueOption == PlausibleValueOptionsEnum.UsePVs;

        /// <summary>
        /// Writes through to _analysisModuleService without a null check, so it may only be set
        /// once the service is assigned. The setter re-raises the cutpoint and event visibilities
        /// because both depend on this flag.
        /// </summary>
        public bool IsLogRegPVSelected
        {
            get => _isLogRegPVSelected;
            set
            {
                _isLogRegPVSelected = value;
                _analysisModuleService.LogRegPVSelected = value;
                OnPropertyChanged("IsLogRegPVSelected");
                OnPropertyChanged("IsCutpointVisible");
                OnPropertyChanged("IsEventVisible");
                OnPropertyChanged("IsReportCasesWithMissingsVisible");
            }
        }

        /// <summary>
        /// Starts true through its field initializer. Unlike IsLogRegPVSelected, it is not passed
        /// to the service.
        /// </summary>
        public bool IsLogRegNonPVSelected
        {
            get => _isLogRegNonPVSelected;
            set
            {
                _isLogRegNonPVSelected = value;
                OnPropertyChanged("IsLogRegNonPVSelected");
                OnPropertyChanged("IsCutpointVisible");
                OnPropertyChanged("IsEventVisible");
                OnPropertyChanged("IsReportCasesWithMissingsVisible");
            }
        }

        public bool VariableGroupsRefreshed
        {
            get => _variableGroupsRefreshed;
            set
            {
                _variableGroupsRefreshed = value;
                OnPropertyChanged("VariableGroupsRefreshed");
            }
        }

        public bool DragAndDropStartFromVariableGroups
        {
            get => _dragAndDropStartFromVariableGroups;
            set
            {
                _dragAndDropStartFromVariableGroups = value;
                OnPropertyChanged("DragAndDropStartFromVariableGroups");
            }
        }

        public string LastAnalyzeFilesSurvey
        {
            get => _lastAnalyzeFilesSurvey;
            set
            {
                _lastAnalyzeFilesSurvey = value;
                OnPropertyChanged("LastAnalyzeFilesSurvey");

                // Only a non-empty survey invalidates the cached analysis types. Setting null or
                // empty keeps the previous list, while the survey property itself still changes.
                if ((_lastAnalyzeFilesSurvey != null) && (_lastAnalyzeFilesSurvey != string.Empty))
                {
                    _analysisTypes = null;
                    OnPropertyChanged("AnalysisTypes");
                }
            }
        }

        public GridControl AvailableVariablesGrid
        {
            get => _availableVariablesGrid;
            set
            {
                _availableVariablesGrid = value;
                OnPropertyChanged("AvailableVariablesGrid");
            }
        }

        public List<GridControl> VariableGroupGrids
        {
            get => _variableGroupGrids;
            set
            {
                _variableGroupGrids = value;
                OnPropertyChanged("VariableGroupGrids");
            }
        }

        /// <summary>
        /// Created on first access with five fixed groups marked NOTSELECTED. UnloadModule removes
        /// only groups of other types, so these five stay until ResetVariableGroups discards the
        /// whole collection.
        /// </summary>
        public ObservableCollection<VariableGroup> VariableGroups
        {
            get
            {
                if (_variableGroups == null)
                {
                    _variableGroups = new ObservableCollection<VariableGroup>
                    {
                        new VariableGroup("GroupMembership", EnParameterTypeEnum.NOTSELECTED),
                        new VariableGroup("BenchmarkCalc", EnParameterTypeEnum.NOTSELECTED),
                        new VariableGroup(VariableGroupNameEnum.ExcludingMissingValues, EnParameterTypeEnum.NOTSELECTED),
                        new VariableGroup(VariableGroupNameEnum.OnlyTwoGroups, EnParameterTypeEnum.NOTSELECTED),
                        new VariableGroup(VariableGroupNameEnum.ReportCasesWithMissings, EnParameterTypeEnum.NOTSELECTED)
                    };
                }
                return _variableGroups;
            }
        }

        /// <summary>
        /// Filled by UpdateVariableGroups from SelectDataSource and stays null until a load
        /// succeeds.
        /// </summary>
        public ObservableCollection<IDBFileVariable> AvailableVariables => _availableVariables;

        /// <summary>
        /// Set only by VariableGroup_PropertyChanged and cleared by UnloadModule.
        /// </summary>
        public VariableGroup SelectedVariableGroup => _selectedVariableGroup;

        public VariableGroup DropVariableGroup { get; set; }

        public bool AllowDrop { get; set; }

        public bool AvailableVariablesGridSelected { get; set; }

        /// <summary>
        /// These selection collections start empty, so ClearSelectedVariables and ClearInteractions
        /// can call Clear right away.
        /// </summary>
        public ObservableCollection<IDBFileVariable> SelectedVariablesInGrid { get; set; } = new ObservableCollection<IDBFileVariable>();

        public ObservableCollection<CategoricalVariable> SelectedCategoricalVariablesInGrid { get; set; } = new ObservableCollection<CategoricalVariable>();

        public ObservableCollection<Interaction> SelectedInteractionsInGrid { get; set; } = new ObservableCollection<Interaction>();

        public ObservableCollection<InteractionPV> SelectedInteractionsPVInGrid { get; set; } = new ObservableCollection<InteractionPV>();

        /// <summary>
        /// Returns a new empty list while no statistic is loaded, so items added to that result are
        /// not kept.
        /// </summary>
        public List<IParameterType> ParameterTypes => _analysisParameterTypes ?? new List<IParameterType>();

        /// <summary>
        /// True only when the analysis type's Npv text parses as a positive integer. For example,
        /// "5" gives true, while "0", null or "n/a" give false.
        /// </summary>
        public bool HasAchievementScores => SelectedAnalysisType != null && int.TryParse(SelectedAnalysisType.Npv, out var npv) && npv > 0;

        public AnalyzeTypeEnum StatisticsType
        {
            get => _statisticsType;
            set
            {
                _statisticsType = value;
                OnPropertyChanged("StatisticsType");
            }
        }

        /// <summary>
        /// Picking a benchmark option while Do_UI_Updates is true rebuilds the variable groups
        /// through UnloadModule. The reset in SelectedAnalysisType avoids this by lowering the flag
        /// first.
        /// </summary>
        public BenchmarkOptionsEnum SelectedBenchmarkOption
        {
            get => _selectedBenchmarkOption;
            set
            {
                _selectedBenchmarkOption = value;
                OnPropertyChanged("SelectedBenchmarkOption");
                if (Do_UI_Updates)
                {
                    UnloadModule();
                }
            }
        }

        public MissingDataOptionsEnum SelectedMissingDataOption
        {
            get => _selectedMissingDataOption;
            set
            {
                _selectedMissingDataOption = value;
                OnPropertyChanged("SelectedMissingDataOption");
            }
        }

        public MissingDataOptionsEnum MissingDataOptionIndex
        {
            get => _indexMissingDataOption;
            set
            {
                _indexMissingDataOption = value;
                OnPropertyChanged("MissingDataOptionIndex");
            }
        }

        /// <summary>
        /// Kept as text and copied to the service on every assignment through
        /// tbShowDecPlaces_PreviewTextInput.
        /// </summary>
        public string SelectedNumberOfDecimals
        {
            get => _selectedNumberOfDecimals;
            set
            {
                _selectedNumberOfDecimals = value;
                OnPropertyChanged("SelectedNumberOfDecimals");
                tbShowDecPlaces_PreviewTextInput();
            }
        }

        public string SyntaxFilename
        {
            get => _syntaxFilename;
            set
            {
                _syntaxFilename = value;
                OnPropertyChanged("SyntaxFilename");
            }
        }

        /// <summary>
        /// Copied to the service only when one is present. The selection indicators are refreshed
        /// afterwards, so clearing the cutpoints through Clear_Benchmark_Fields also updates them.
        /// </summary>
        public string Benchmarks_Percentiles_CutPoints
        {
            get => _benchmarksPercentilesCutPoints;
            set
            {
                _benchmarksPercentilesCutPoints = value;
                if (_analysisModuleService != null)
                {
                    _analysisModuleService.Benchmarks_Percentiles_CutPoints = value;
                }
                OnPropertyChanged("Benchmarks_Percentiles_CutPoints");
                DetermineCountOfSelectedVariables();
            }
        }

        /// <summary>
        /// Passed to the service like the benchmark cutpoints, but without refreshing the selection
        /// indicators.
        /// </summary>
        public string LogRegCutPoint
        {
            get => _logRegCutPoint;
            set
            {
                _logRegCutPoint = value;
                if (_analysisModuleService != null)
                {
                    _analysisModuleService.LogRegCutPoint = value;
                }
                OnPropertyChanged("LogRegCutPoint");
            }
        }

        /// <summary>
        /// Stored locally only; this setter does not pass the event value to the service.
        /// </summary>
        public string LogRegEvent
        {
            get => _logRegEvent;
            set
            {
                _logRegEvent = value;
                OnPropertyChanged("LogRegEvent");
            }
        }

        public bool Benchmark_Percentiles_HasErrors { get; set; }

        public bool LogRegCutPoint_HasErrors { get; set; }

        public bool LogRegEvent_HasErrors { get; set; }

        #endregion

        #region Private methods

        /// <summary>
        /// Raises change notifications for the study logo and image properties, which follow the
        /// selected analysis file.
        /// </summary>
        private void PropChanged()
        {
            OnPropertyChanged("Image1");
            OnPropertyChanged("IsMELSARELStudy");
            OnPropertyChanged("MELSARELLogo_Visibility");
            OnPropertyChanged("StudyLogo_Visibility");
            OnPropertyChanged("TIPILogo_Visibility");
            OnPropertyChanged("StudyLogo");
        }

        /// <summary>
        /// Lowers _analysisStarted so a later start is not treated as already running. Called
        /// whenever the file or the analysis type changes.
        /// </summary>
        private void ResetAnalyzeData()
        {
            _analysisStarted = false;
            DetermineCountOfSelectedVariables();
        }

        /// <summary>
        /// Setting BenchmarkSets to null drops the benchmark set table for the previous analysis
        /// type.
        /// </summary>
        private void BenchmarkSetsRefreshTable()
        {
            BenchmarkSets = null;
        }

        /// <summary>
        /// Does nothing before the service exists; the value is pushed again on the next
        /// SelectedNumberOfDecimals assignment.
        /// </summary>
        private void tbShowDecPlaces_PreviewTextInput()
        {
            if (_analysisModuleService != null)
            {
                _analysisModuleService.NbrOfDecimals = SelectedNumberOfDecimals;
            }
        }

        /// <summary>
        /// Re-raises the four check box properties so the view picks up values changed without
        /// their own notifications.
        /// </summary>
        private void Check_Variable_Box()
        {
            OnPropertyChanged("IsExcludeMissingChecked");
            OnPropertyChanged("IsOnlyTwoGroupsChecked");
            OnPropertyChanged("IsReportCasesWithMissingsChecked");
            OnPropertyChanged("IsNotClassifiedCasesChecked");
        }

        /// <summary>
        /// Clears the cached benchmark set count and re-raises SelectedBenchmarkSetIndex. Assigning
        /// string.Empty to the cutpoints also clears them in the service.
        /// </summary>
        private void Clear_Benchmark_Fields()
        {
            _countOfBenchmarkSets = null;
            OnPropertyChanged("SelectedBenchmarkSetIndex");
            Benchmarks_Percentiles_CutPoints = string.Empty;
        }

        /// <summary>
        /// First throws if a named group is missing, so this relies on the fixed groups created by
        /// VariableGroups. GroupMembership shows its check box only for Benchmarks, and
        /// BenchmarkCalc follows IsComputePercentsWithinBenchmarksVisible.
        /// </summary>
        private void ShowOrHideVariableGroupCheckBox()
        {
            VariableGroups.First(x => x.Name == "GroupMembership").IsVariableGroupCheckBoxVisible = SelectedStatisticType == StatisticTypeEnum.Benchmarks;
            VariableGroups.First(x => x.Name == "BenchmarkCalc").IsVariableGroupCheckBoxVisible = IsComputePercentsWithinBenchmarksVisible;
        }

        /// <summary>
        /// Shows the exclude-missing check box for any chosen statistic, the two-groups check box
        /// only for GroupDifferencesByPerformance, and missing-case reporting only for
        /// LogisticRegression.
        /// </summary>
        private void HideOrShowVisibilityVariableGroupCheckBox()
        {
            VariableGroups.First(x => x.Name == VariableGroupNameEnum.ExcludingMissingValues).IsVariableGroupCheckBoxVisible = SelectedStatisticType != StatisticTypeEnum.UNKNOWN;
            VariableGroups.First(x => x.Name == VariableGroupNameEnum.OnlyTwoGroups).IsVariableGroupCheckBoxVisible = SelectedStatisticType == StatisticTypeEnum.GroupDifferencesByPerformance;
            VariableGroups.First(x => x.Name == VariableGroupNameEnum.ReportCasesWithMissings).IsVariableGroupCheckBoxVisible = SelectedStatisticType == StatisticTypeEnum.LogisticRegression;
        }

        /// <summary>
        /// Drops the variable groups of the previous statistic and sets up those of the current choice.
        /// </summary>
        private void UnloadModule()
        {
            // ToList takes a snapshot first, because removing items from the ObservableCollection
            // while enumerating it would throw. Only groups not marked NOTSELECTED are removed.
            foreach (var group in VariableGroups.Where(x => x.Type != EnParameterTypeEnum.NOTSELECTED).ToList())
            {
                VariableGroups.Remove(group);
            }
            // Clearing the cached parameter types and the selected group before SetAnalyzeType
            // keeps the next statistic from reusing them.
            _analysisParameterTypes = null;
            _selectedVariableGroup = null;
            SetAnalyzeType();
            DetermineCountOfSelectedVariables();
        }

        /// <summary>
        /// Loads the variables of the data file and the parameters of the statistic, with one variable group per parameter.
        /// </summary>
        private void UpdateVariableGroups()
        {
            // Needs both an analysis type and a non-empty file; otherwise nothing is loaded and
            // the existing groups stay as they are.
            if (SelectedAnalysisType == null || string.IsNullOrEmpty(AnalysisFile))
            {
                return;
            }
            string error;
            _availableVariables = _analysisModuleService.SelectDataSource(AnalysisFile, LastAnalyzeFilesSurvey, SelectedAnalysisType, AnalysisTypes, out error, AnalysisFileHasChanged);
            // A null result means the load failed. The service's error text is shown, and
            // AnalysisFileHasChanged stays set, so the next attempt still asks for a reload.
            if (_availableVariables == null)
            {
                MessageBox.Show(error, Properties.Resource.Error_Title);
                return;
            }
            AnalysisFileHasChanged = false;
            _analysisParameterTypes = _analysisModuleService.SelectAnalyzeType(StatisticsType);
            VariableGroup independents = null;
            foreach (IParameterType parameterType in _analysisParameterTypes)
            {
                // Each parameter type is cast to the concrete AnalysisContext ParameterType to
                // read its Type, so any other IParameterType implementation would throw
                // InvalidCastException here.
                var type = ((AnalysisContext.Parameter.ParameterType)parameterType).Type;
                VariableGroup group;
                // Categorical and continuous parameters share one Independent group, created the
                // first time either appears. Their own groups are passed that group rather than
                // added to VariableGroups. For example, parameters CategoricalVariable then
                // ContinuousVariable add one Independent group, while each built group holds its
                // own variables.
                if (type == EnParameterTypeEnum.CategoricalVariable || type == EnParameterTypeEnum.ContinuousVariable)
                {
                    if (independents == null)
                    {
                        independents = new VariableGroup(AppSettings.IndependentVariables, EnParameterTypeEnum.Independent);
                        VariableGroups.Add(independents);
                    }
                    group = new VariableGroup(type == EnParameterTypeEnum.CategoricalVariable ? AppSettings.CategoricalVariables : AppSettings.ContinuousVariables, type, independents);
                }
                else
                {
                    // Every other parameter gets a top-level group named after its enum value.
                    group = new VariableGroup(type.ToString(), type);
                    VariableGroups.Add(group);
                }
                // Each group starts with the available variables already marked Selected whose
                // SelectionType matches the parameter. This restores earlier choices after a
                // reload.
                group.VariableGroupVariables = new ObservableCollection<IDBFileVariable>(_availableVariables.Where(x => x.Selected && x.SelectionType == type));
                group.PropertyChanged += VariableGroup_PropertyChanged;
            }
            OnPropertyChanged("AvailableVariables");
        }

        /// <summary>
        /// The group last selected (in its grid) is the one variables are moved into and out of.
        /// </summary>
        private void VariableGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a group becoming selected replaces _selectedVariableGroup. Deselecting a group
            // leaves it as the target until another group is selected.
            if (e.PropertyName == "IsVariableGroupSelected" && ((VariableGroup)sender).IsVariableGroupSelected)
            {
                _selectedVariableGroup = (VariableGroup)sender;
            }
        }

        private void SetBackgroundOfCategoricalGroup()
        {
            OnPropertyChanged("CategoricalNameWidth");
            OnPropertyChanged("CategoricalContrastWidth");
            OnPropertyChanged("CategoricalReferenceCategoryWidth");
        }

        /// <summary>
        /// Only raises notifications; AreVariablesSelected and the two image properties compute
        /// their values when the view reads them.
        /// </summary>
        private void DetermineCountOfSelectedVariables()
        {
            OnPropertyChanged("AreVariablesSelected");
            OnPropertyChanged("Image3");
            OnPropertyChanged("Image5");
        }

        /// <summary>
        /// Clears only the grid selections of variables and categorical variables. Interaction
        /// selections are left to ClearInteractions.
        /// </summary>
        private void ClearSelectedVariables()
        {
            SelectedVariablesInGrid.Clear();
            SelectedCategoricalVariablesInGrid.Clear();
            AvailableVariablesGridSelected = false;
        }

        /// <summary>
        /// Also clears the interactions stored in every group, including the five fixed ones, so no
        /// interaction from an earlier setup remains.
        /// </summary>
        private void ClearInteractions()
        {
            SelectedInteractionsInGrid.Clear();
            SelectedInteractionsPVInGrid.Clear();
            foreach (var group in VariableGroups)
            {
                group.VariableGroupInteractions.Clear();
                group.VariableGroupInteractionsPV.Clear();
            }
        }

        /// <summary>
        /// Nulling the collection makes the next VariableGroups read create a fresh set of only the
        /// five fixed groups. Any groups specific to a statistic disappear with the old collection.
        /// </summary>
        private void ResetVariableGroups()
        {
            _variableGroups = null;
            _analysisParameterTypes = null;
            OnPropertyChanged("VariableGroups");
        }

        #endregion

        #region Private members

        private UserControl _view;
        private IAnalysisModuleService _analysisModuleService;
        private IApplicationContext _applicationContext;
        /// <summary>
        /// Public mutable flag cleared by ResetAnalyzeData whenever the file or the analysis type
        /// changes.
        /// </summary>
        public bool _analysisStarted;
        private string _analysisFile = string.Empty;
        private ObservableCollection<AnalysisType> _analysisTypes;
        private AnalysisType _selectedAnalysisType;
        private string _previousSelectedAnalysisFile = string.Empty;
        private bool _isLogRegPVSelected;
        /// <summary>
        /// Starts true so the non-plausible-value branch of logistic regression is the default.
        /// </summary>
        private bool _isLogRegNonPVSelected = true;
        private bool _variableGroupsRefreshed;
        private bool _dragAndDropStartFromVariableGroups;
        /// <summary>
        /// Starting empty keeps AnalysisTypes null until a survey code is assigned.
        /// </summary>
        private string _lastAnalyzeFilesSurvey = string.Empty;
        private GridControl _availableVariablesGrid;
        private List<GridControl> _variableGroupGrids = new List<GridControl>();
        private ObservableCollection<StatisticType> _statisticTypes;
        private bool _isStatisticTypeEnabled = true;
        private StatisticTypeEnum _indexStatisticType = StatisticTypeEnum.UNKNOWN;
        private StatisticTypeEnum _selectedStatisticType = StatisticTypeEnum.UNKNOWN;
        private ShowGraphOptionsEnum _indexShowGraphOption = ShowGraphOptionsEnum.UNKNOWN;
        private ObservableCollection<ShowGraphOption> _showGraphOptions;
        private ShowGraphOptionsEnum _selectedShowGraphOption = ShowGraphOptionsEnum.UNKNOWN;
        private PlausibleValueOptionsEnum _indexPlausibleValueOption = PlausibleValueOptionsEnum.UNKNOWN;
        private ObservableCollection<PlausibleValueOption> _plausibleValueOptions;
        private PlausibleValueOptionsEnum _selectedPlausibleValueOption = PlausibleValueOptionsEnum.UNKNOWN;
        private LinkOptionsEnum _indexLinkOption = LinkOptionsEnum.UNKNOWN;
        private ObservableCollection<LinkValueOption> _linkValueOptions;
        private ObservableCollection<EventValueOption> _eventValueOptions;
        private LinkOptionsEnum _selectedLinkOption = LinkOptionsEnum.UNKNOWN;
        private EventOptionsEnum _selectedEventOption = EventOptionsEnum.UNKNOWN;
        private ObservableCollection<BenchmarkSet> _benchmarkSetsContext;
        private int? _countOfBenchmarkSets = null;
        private BenchmarkOptionsEnum _indexBenchmarkOption = BenchmarkOptionsEnum.UNKNOWN;
        private ObservableCollection<BenchmarkOption> _benchmarkValueOptions;
        private BenchmarkOptionsEnum _selectedBenchmarkOption = BenchmarkOptionsEnum.UNKNOWN;
        private MissingDataOptionsEnum _indexMissingDataOption = MissingDataOptionsEnum.UNKNOWN;
        private ObservableCollection<MissingDataOption> _missingDataOptions;
        private MissingDataOptionsEnum _selectedMissingDataOption = MissingDataOptionsEnum.UNKNOWN;
        private ObservableCollection<string> _decimalsOptions;
        /// <summary>
        /// Matches the "2" that the SelectedAnalysisType reset restores.
        /// </summary>
        private string _selectedNumberOfDecimals = "2";

        private ObservableCollection<VariableGroup> _variableGroups;
        private VariableGroup _selectedVariableGroup;
        private List<IParameterType> _analysisParameterTypes;
        private VariableGroup _selectedBackgroundVariableGroup;
        private bool _isVariableGroupsEnabled = true;
        private ObservableCollection<IDBFileVariable> _parameterTypeVariables;
        private AnalyzeTypeEnum _statisticsType = AnalyzeTypeEnum.UNKNOWN;
        private bool _isMDIMLoaded;
        private bool _saveAsMDIM = true;
        private bool _etsAbilityAsPV = true;
        private bool _StratumBalancing = true;
        private bool _SurveyWeight = true;
        private bool _SoftwareCode = true;
        private bool _FRLeveraging;
        private bool _BEBenchmark;
        private bool _TrendInternational = true;
        private bool _Con = true;
        private bool _Rev;
        private bool _TrendEstimateInfoEnglish = true;
        private bool _TrendEstimateInfoFrench;
        private bool _BenchmarkParticipationRates;
        private bool _onlyValidQuestions;
        private bool _runAnalyis = true;
        private bool _continueCommandBuilding;
        private bool _needsMDIM;
        private bool _estimate_multipleComparisionBenjaminiAndHochberg;
        private bool _runIDAApplication = true;
        private bool _estimate_multipleComparisionBonferroni;
        private bool _estimate_multipleComparisionBenjaminiAndYekutieli;
        private bool _isOutputEnabled = true;
        private bool _isExportEnabled = true;
        private bool _isAnalysisRunning;
        private bool _isSyntaxLoaded;
        private string _fileArchive;
        private bool _isFileArchiveSelected;
        private string _decimalComma;
        private bool _isDecimalCommaSelected;
        private string _outputFolder;
        private bool _isOutputFolderSelected;
        private ObservableCollection<IDBFileVariable> _availableVariables;
        private ObservableCollection<CategoricalVariable> _categoricalVariables;
        private ObservableCollection<Interaction> _interactions;
        private ObservableCollection<InteractionPV> _interactionPVs;
        private string _lastLoadedSyntaxFile;
        private bool _isAnalyzeEnabled = true;
        private DelegateCommand _addCategoricalVariableCommand;
        private DelegateCommand _calculateGraphDataCommand;
        private DelegateCommandEx<IList> _addInteractionCommand;
        private DelegateCommandEx<IList> _addInteractionPVCommand;
        private DelegateCommand _startAnalysisCommand;
        private DelegateCommandEx<IList> _removeCategoricalVariablesCommand;
        private DelegateCommandEx<IList> _removeInteractionsCommand;
        private DelegateCommandEx<IList> _removeInteractionPVsCommand;
        private DelegateCommandEx<IList> _addVariableGroupCommand;
        private DelegateCommand _deleteSelectedGroupCommand;
        private DelegateCommand _deleteSelectedBackgroundCommand;
        private DelegateCommand _refreshVariableGroupCommand;
        private Action _toggleExportSAV;
        private Action<IList<IDBFileVariable>> _removeVariablesFromVariableGroup;
        private string _lastSelectedShowGraphOption;
        private DelegateCommand _backCommand;
        private DelegateCommand _selectAnalysisFileCommand;
        private DelegateCommand _helpCommand;
        private DelegateCommand _selectVariableCommand;
        private DelegateCommand _deselectVariableCommand;
        private DelegateCommand _defineSyntaxFileCommand;
        private DelegateCommand _exitCommand;
        private string _error;
        private string _syntaxFilename = string.Empty;
        private string _benchmarksPercentilesCutPoints = string.Empty;
        private string _logRegCutPoint = string.Empty;
        private string _logRegEvent = string.Empty;
        /// <summary>
        /// Flags for the enabled, expanded and visible state of the variable sections. Those
        /// without an initializer, such as AchievementScoresNestedVisible and
        /// DependentNestedVariablesVisible, start false.
        /// </summary>
        private bool GroupingVariablesEnabled = true, GroupingVariablesExpanded = true, AnalysisVariablesEnabled = true, AnalysisVariablesExpanded = true, AnalysisVariablesVisible = true,
            AnalysisGroupVariablesEnabled = true, AnalysisGroupVariablesExpanded = true, AnalysisGroupVariablesVisible = true, AlmanacVariablesEnabled = true, AlmanacVariablesExpanded = true, AlmanacVariablesVisible = true,
            PerformanceVariablesEnabled = true, PerformanceVariablesExpanded = true, PerformanceVariablesVisible = true, AchievementScoresEnabled = true, AchievementScoresExpanded = true, AchievementScoresVisible = true,
            AchievementScoresNestedVisible, BenchmarksEnabled = true, BenchmarksExpanded = true, BenchmarksVisible = true, DependentVariablesEnabled = true, DependentVariablesExpanded = true, DependentVariablesVisible = true,
            DependentNestedVariablesEnabled = true, DependentNestedVariablesExpanded = true, DependentNestedVariablesVisible, DependentLogRegVariablesVisible, DependentNestedLogRegVariablesVisible,
            IndependentNestedVariablesEnabled = true, IndependentNestedVariablesExpanded = true, IndependentNestedVariablesVisible, IndependentLogRegNestedVariablesEnabled = true,
            IndependentLogRegNestedVariablesExpanded = true, IndependentLogRegNestedVariablesVisible, WeightVariablesEnabled = true, WeightVariablesExpanded = true;

        #endregion


    }
}
