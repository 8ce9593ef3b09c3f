/*
 * Derives UI state for the analysis module from its current selections, and sets the module up and
 * tears it down. Read-only properties compute checkbox bindings, graph-combo visibility, five
 * step-indicator images and study logos. They read from VariableGroups, the chosen statistic
 * options and LastAnalyzeFilesSurvey, the survey code of the open file. Initialize wires the
 * module's commands and restores the last analysed file only when its extension matches the active
 * data provider, while Terminate saves the user configuration and resets selections.
 * AnalysisFileChanged validates a newly chosen file, resolves its survey code from the service or
 * a dialog, and reverts to PreviousSelectedAnalysisFile on cancel or error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using LANTENOR.IDBAnalyzer.AnalysisModule.Model;
using LANTENOR.IDBAnalyzer.AnalysisModule.Properties;
using LANTENOR.IDBAnalyzer.AnalysisModule.Services;
using LANTENOR.IDBAnalyzer.AnalysisModule.Views;
using LANTENOR.IDBAnalyzer.Contracts;
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Services;
using LANTENOR.IDBAnalyzer.Contracts.Services.Repositories;
using LANTENOR.IDBAnalyzer.Shared;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Shared.ServiceProvider;
using LANTENOR.TEMAS.Common.Guards;

namespace LANTENOR.IDBAnalyzer.AnalysisModule.ViewModels
{
    public partial class AnalysisModuleViewModel : ModelBase, IModule, IDataErrorInfo
    {
        /// <summary>
        /// Returns false when the first checked sub-group of the first checked top-level group has
        /// an interaction flagged OnlySameVariable or LinearAndSquareTerms, in either its regular
        /// or its plausible-value list. Otherwise the analysis service decides. When VariableGroups
        /// is null, only the service check applies.
        /// </summary>
        public bool AreVariablesSelected
        {
            get
            {
                if (VariableGroups != null)
                {
                    // The null-conditional operator yields null when no top-level group is
                    // checked, which skips the interaction test below.
                    var lastSelectedVariableGroup =
                        VariableGroups.FirstOrDefault(x => x.IsVariableGroupCheckBoxChecked)
                            ?.SubVariableGroups.FirstOrDefault(x => x.IsVariableGroupCheckBoxChecked);

                    if (lastSelectedVariableGroup != null)
                    {
                        if (lastSelectedVariableGroup.VariableGroupInteractions.Any(x => x.OnlySameVariable) ||
                            lastSelectedVariableGroup.VariableGroupInteractions.Any(x => x.LinearAndSquareTerms))
                        {
                            return false;
                        }
                    }

                    // The same sub-group is looked up again, this time to test its plausible-value
                    // interactions.
                    var lastSelectedVariableGroupPV =
                        VariableGroups.FirstOrDefault(x => x.IsVariableGroupCheckBoxChecked)
                            ?.SubVariableGroups.FirstOrDefault(x => x.IsVariableGroupCheckBoxChecked);

                    if (lastSelectedVariableGroupPV != null)
                    {
                        if (lastSelectedVariableGroupPV.VariableGroupInteractionsPV.Any(x => x.OnlySameVariable) ||
                            lastSelectedVariableGroupPV.VariableGroupInteractionsPV.Any(x => x.LinearAndSquareTerms))
                        {
                            return false;
                        }
                    }
                }
                string message;
                // The explanatory message from CanRunAnalysis is discarded; only its boolean
                // reaches the binding and the Image3 indicator.
                return _analysisModuleService.CanRunAnalysis(out message);
            }
        }

        /// <summary>
        /// The getter also writes SelectedShowGraphOption: No when the combo is shown and UNKNOWN
        /// when it is hidden. Each read therefore replaces any graph option chosen earlier.
        /// </summary>
        public bool IsShowGraphComboVisible
        {
            get
            {
                bool isVisible = false;

                // Background, Percentages, Scores, Correlation and Frequencies show the combo
                // regardless of benchmark. RegressionBackground and LogisticRegression show it
                // only with a Discrete or Cumulative benchmark. For example, LogisticRegression
                // with benchmark UNKNOWN gives false.
                if ((StatisticsType != AnalyzeTypeEnum.UNKNOWN) && 
                    (StatisticsType == AnalyzeTypeEnum.Background ||
                     StatisticsType == AnalyzeTypeEnum.Percentages ||
                     StatisticsType == AnalyzeTypeEnum.Scores || 
                     StatisticsType == AnalyzeTypeEnum.Percentages ||
                     StatisticsType == AnalyzeTypeEnum.Percentages ||
                     StatisticsType == AnalyzeTypeEnum.Correlation ||
                     StatisticsType == AnalyzeTypeEnum.Frequencies ||
                     (StatisticsType == AnalyzeTypeEnum.RegressionBackground ||
                      StatisticsType == AnalyzeTypeEnum.LogisticRegression) &&
                     (SelectedBenchmarkOption == BenchmarkOptionsEnum.Discrete ||
                      SelectedBenchmarkOption == BenchmarkOptionsEnum.Cumulative)))
                {
                    isVisible = true;
                }

                if (isVisible == false)
                {
                    SelectedShowGraphOption = ShowGraphOptionsEnum.UNKNOWN;
                }
                else
                {
                    SelectedShowGraphOption = ShowGraphOptionsEnum.No;
                }

                return(isVisible);
            }
        }

        /// <summary>
        /// Maps the ExcludingMissingValues group's checkbox to a bool. Both accessors require
        /// VariableGroups to be non-null and to contain that group, since the FirstOrDefault result
        /// is dereferenced directly.
        /// </summary>
        public bool IsExcludeMissingChecked
        {
            get
            {
                return VariableGroups.FirstOrDefault(x => x.VariableGroupName == VariableGroupNameEnum.ExcludingMissingValues).IsVariableGroupCheckBoxChecked;
            }
            set
            {
                VariableGroups.FirstOrDefault(x => x.VariableGroupName == VariableGroupNameEnum.ExcludingMissingValues).IsVariableGroupCheckBoxChecked = value;
            }
        }

        /// <summary>
        /// Same pattern for the OnlyTwoGroups group, with the same requirement that the group
        /// exists.
        /// </summary>
        public bool IsOnlyTwoGroupsChecked
        {
            get
            {
                return VariableGroups.FirstOrDefault(x => x.VariableGroupName == VariableGroupNameEnum.OnlyTwoGroups).IsVariableGroupCheckBoxChecked;
            }
            set
            {
                VariableGroups.FirstOrDefault(x => x.VariableGroupName == VariableGroupNameEnum.OnlyTwoGroups).IsVariableGroupCheckBoxChecked = value;
            }
        }

        /// <summary>
        /// Same pattern for the ReportCasesWithMissings group, with the same requirement that the
        /// group exists.
        /// </summary>
        public bool IsReportCasesWithMissingsChecked
        {
            get
            {
                return VariableGroups.FirstOrDefault(x => x.VariableGroupName == VariableGroupNameEnum.ReportCasesWithMissings).IsVariableGroupCheckBoxChecked;
            }
            set
            {
                VariableGroups.FirstOrDefault(x => x.VariableGroupName == VariableGroupNameEnum.ReportCasesWithMissings).IsVariableGroupCheckBoxChecked = value;
            }
        }

        /// <summary>
        /// Step 1 indicator: red while AnalysisFile is null or empty, gray once any path string is
        /// set. Count() here counts the string's characters.
        /// </summary>
        public EnImageIndex Image1
        {
            get
            {
                if (this.AnalysisFile == null || this.AnalysisFile.Count() == 0)
                {
                    return EnImageIndex.Image1Red;
                }
                return EnImageIndex.Image1Gray;
            }
        }

        /// <summary>
        /// Step 2 is gray once an analysis type and a known statistic type are chosen. Otherwise it
        /// is red only when step 1 is done, so red marks the first unfinished step. For example, a
        /// file is chosen but no analysis type is set: Image1 is gray, so Image2 is red.
        /// </summary>
        public EnImageIndex Image2
        {
            get
            {
                OnPropertyChanged("Image2");
                if (this.SelectedAnalysisType != null && this.SelectedStatisticType != StatisticTypeEnum.UNKNOWN)
                {
                    return EnImageIndex.Image2Gray;
                }
                else
                {
                    if (this.Image1 == EnImageIndex.Image1Gray)
                        return EnImageIndex.Image2Red;
                    else
                        return EnImageIndex.Image2Gray;
                }
            }
        }

        /// <summary>
        /// Step 3 follows AreVariablesSelected, so each read also queries the analysis service. It
        /// turns red only when steps 1 and 2 are both gray.
        /// </summary>
        public EnImageIndex Image3
        {
            get
            {
                OnPropertyChanged("Image3");
                if (this.AreVariablesSelected)
                {
                    return EnImageIndex.Image3Gray;
                }
                else
                {
                    if (this.Image1 == EnImageIndex.Image1Gray && this.Image2 == EnImageIndex.Image2Gray)
                        return EnImageIndex.Image3Red;
                    else
                        return EnImageIndex.Image3Gray;
                }
            }
        }

        /// <summary>
        /// Step 4 is gray once SyntaxFilename is non-empty. Otherwise it is red only when the three
        /// earlier indicators are all gray.
        /// </summary>
        public EnImageIndex Image4
        {
            get
            {
                OnPropertyChanged("Image4");
                if (this.SyntaxFilename != null && SyntaxFilename.Count() != 0)
                {
                    return EnImageIndex.Image4Gray;
                }
                else
                {
                    if (this.Image1 == EnImageIndex.Image1Gray && this.Image2 == EnImageIndex.Image2Gray && this.Image3 == EnImageIndex.Image3Gray)
                        return EnImageIndex.Image4Red;
                    else
                        return EnImageIndex.Image4Gray;
                }
            }
        }

        /// <summary>
        /// Step 5 has no condition of its own: gray only when all four earlier indicators are gray,
        /// red otherwise. With no file chosen, Image1 is red, so Image5 is red too.
        /// </summary>
        public EnImageIndex Image5
        {
            get
            {
                OnPropertyChanged("Image5");
                if (this.Image1 == EnImageIndex.Image1Gray && this.Image2 == EnImageIndex.Image2Gray && this.Image3 == EnImageIndex.Image3Gray && this.Image4 == EnImageIndex.Image4Gray)
                    return EnImageIndex.Image5Gray;
                else
                    return EnImageIndex.Image5Red;
            }
        }

        /// <summary>
        /// True when the survey code starts with any of seven resource prefixes.
        /// LastAnalyzeFilesSurvey must be non-null, because StartsWith is called on it directly.
        /// </summary>
        public bool IsMELSARELStudy
        {
            get
            {
                if (LastAnalyzeFilesSurvey.StartsWith(Resource.Logo_RIE_CodeStartsWith) || LastAnalyzeFilesSurvey.StartsWith(Resource.Logo_RIE_CodeStartsWithSP) ||
                    LastAnalyzeFilesSurvey.StartsWith(Resource.Logo_MELSAREL_CodeStartsWith) || LastAnalyzeFilesSurvey.StartsWith(Resource.Logo_RIE_CodeStartsWithName) 
                    || LastAnalyzeFilesSurvey.StartsWith(Resource.Logo_RIE_CodeStartsWithName2) || LastAnalyzeFilesSurvey.StartsWith(Resource.Logo_RIE_CodeStartsWithName3) ||
                    LastAnalyzeFilesSurvey.StartsWith(Resource.Logo_CIVED_CodeStartsWith))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Tests the same condition as StudyLogo_Visibility with the results swapped, so exactly
        /// one of the two logos is visible.
        /// </summary>
        public Visibility MELSARELLogo_Visibility
        {
            get
            {
                if (IsMELSARELStudy || LastAnalyzeFilesSurvey.StartsWith(Resource.Logo_PISATIMSSBenchmarking_CodeStartsWith))
                {
                    return System.Windows.Visibility.Collapsed;
                }
                else
                {
                    return System.Windows.Visibility.Visible;
                }
            }
        }

        public Visibility StudyLogo_Visibility
        {
            get
            {
                if (IsMELSARELStudy || LastAnalyzeFilesSurvey.StartsWith(Resource.Logo_PISATIMSSBenchmarking_CodeStartsWith))
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Shown only for the PISATIMSSBenchmarking prefix. Such studies also show the study logo,
        /// because StudyLogo_Visibility accepts the same prefix.
        /// </summary>
        public Visibility TIPILogo_Visibility
        {
            get
            {
                if (LastAnalyzeFilesSurvey.StartsWith(Resource.Logo_PISATIMSSBenchmarking_CodeStartsWith))
                {
                    return System.Windows.Visibility.Visible;
                }
                else
                {
                    return System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Picks the image by the survey code's first character alone, case-sensitively. For
        /// example, a code starting with "B" or "R" loads Logo_PIRLS_Image from the main window's
        /// resources. Unmapped letters give null, and so does a resource that is not a BitmapImage,
        /// through the as cast.
        /// </summary>
        public BitmapImage StudyLogo
        {
            get
            {
                if (string.IsNullOrEmpty(LastAnalyzeFilesSurvey))
                {
                    return null;
                }
                // The empty check above guarantees at least one character for Substring.
                var logoCode = LastAnalyzeFilesSurvey.Substring(0, 1);
                BitmapImage logo;
                switch (logoCode)
                {
                    case "A":
                    case "M":
                        logo = Application.Current.MainWindow.FindResource(Resource.Logo_PIAAC_Image) as BitmapImage;
                        break;
                    case "B":
                    case "R":
                        logo = Application.Current.MainWindow.FindResource(Resource.Logo_PIRLS_Image) as BitmapImage;
                        break;
                    case "E":
                        logo = Application.Current.MainWindow.FindResource(Resource.Logo_EGRA_Image) as BitmapImage;
                        break;
                    case "I":
                        logo = Application.Current.MainWindow.FindResource(Resource.Logo_ICILS_Image) as BitmapImage;
                        break;
                    case "V":
                        logo = Application.Current.MainWindow.FindResource(Resource.Logo_VNAES_Image) as BitmapImage;
                        break;
                    case "L":
                        logo = Application.Current.MainWindow.FindResource(Resource.Logo_ILSA_Image) as BitmapImage;
                        break;
                    default:
                        logo = null;
                        break;
                }

                return logo;
            }
        }

        #region Initialization
        
        public void Initialize(IApplicationContext context)
        {
            // All setup runs inside a using scope on OtherCursor.Wait, which is disposed when the
            // block ends, including on an exception.
            using (OtherCursor.Wait)
            {
                _applicationContext = context;
                IModuleService moduleService = _applicationContext.ServicePool.GetService<IModuleService>();
                _analysisModuleService = ServiceFactory.CreateService<IAnalysisModuleService>();
                // Handler names do not follow the command names: BackCommand runs the CreateSyntax
                // pair and ExitCommand the NewProject pair. SelectVariableCommand and
                // DeselectVariableCommand share CanOpenInputFile as their guard.
                this.BackCommand = new DelegateCommand(this.CreateSyntax_CanExecute, this.CreateSyntax_Executed);
                this.SelectAnalysisFileCommand = new DelegateCommand(this.CanOpenInputFile, this.OnOpenInputFile);
                this.DefineSyntaxFileCommand = new DelegateCommand(this.CanChangeOuputDir, this.OnChangeOuputDir);
                this.HelpCommand = new DelegateCommand(this.CanOpenHelpFile, this.OnOpenHelpFile);
                this.SelectVariableCommand = new DelegateCommand(this.CanOpenInputFile, this.ShowVariable_Executed);
                this.DeselectVariableCommand = new DelegateCommand(this.CanOpenInputFile, o => this.DoubleClickDeselectedVariable());
                // These commands take their handlers in execute, can-execute order, the reverse of
                // the DelegateCommand calls above, and are typed to an IList parameter.
                this.AddInteractionCommand = new DelegateCommandEx<IList>(this.AddInteraction_Executed, this.AddInteraction_CanExecute);
                this.RemoveInteractionCommand = new DelegateCommandEx<IList>(this.DeleteSelectedInteractions_Executed, this.DeleteSelectedInteractions_CanExecute);
                this.AddInteractionPVCommand = new DelegateCommandEx<IList>(this.OnAddNewInteractionPV, this.CanAddNewInteractionPV);
                this.RemoveInteractionPVCommand = new DelegateCommandEx<IList>(this.OnDeleteInteractionPV, this.CanDeleteInteractionPV);
                this.StartAnalysisCommand = new DelegateCommand(this.StartAnalysis_CanExecute, this.StartAnalysis_Executed);
                this.ExitCommand = new DelegateCommand(this.NewProject_CanExecute, this.NewProject_Executed);
                string ext = string.Empty;
                // The expected file extension follows the selected data provider: SPSS gives .SAV,
                // SAS gives .SAS7BDAT, and any other provider falls back to .RDA.
                if(ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SPSS)
                {
                    ext = ".SAV";
                }else if(ProjectManager.Instance.SelectedDataProvider.DataProviderName == Contracts.Properties.Resource.DataProvider_SAS)
                {
                    ext = ".SAS7BDAT";
                }
                else
                {
                    ext = ".RDA";
                }

                // The comparison ignores case, so with the SPSS provider a stored "survey.sav"
                // matches ".SAV" and is restored. A file from another provider, or an empty stored
                // path, clears the file and survey instead.
                if (!string.Equals(ext, Path.GetExtension(UserReferenceContext.GetInstance().LastAnalyzeFile), StringComparison.OrdinalIgnoreCase))
                {
                    // Besides clearing the file and survey, the cached analysis types are dropped
                    // and AnalysisTypes is re-announced so its binding reads again.
                    LastAnalyzeFilesSurvey = string.Empty;
                    this.AnalysisFile = string.Empty;
                    _analysisTypes = null;
                    this.OnPropertyChanged("AnalysisTypes");
                }
                else
                {
                    LastAnalyzeFilesSurvey = UserReferenceContext.GetInstance().LastAnalyzeFilesSurvey;
                    this.AnalysisFile = UserReferenceContext.GetInstance().LastAnalyzeFile;
                }

                // A fresh initialization starts with no analysis marked as started.
                _analysisStarted = false;

                //Refresh all widgets
                OnPropertyChanged(nameof(StatisticTypes));
                // These notifications make the bindings reread the restored or cleared state.
                // Selected variables and interactions are cleared last.
                OnPropertyChanged(nameof(IsExcludeMissingChecked));
                OnPropertyChanged("IsOnlyTwoGroupsChecked");
                OnPropertyChanged("IsReportCasesWithMissingsChecked");
                OnPropertyChanged("AnalysisFile");
                OnPropertyChanged("SyntaxFilename");
                OnPropertyChanged("OutputFieldData");
                OnPropertyChanged("SelectedAnalysisType");
                ClearSelectedVariables();
                ClearInteractions();
            }
        }

        #endregion Initialization

        /// <summary>
        /// Gets the user control that represents the functionality of the module.
        /// </summary>
        /// <returns>
        /// The view that is the user interaction part of the module.
        /// </returns>
        public UserControl GetView()
        {
            // The view is created once and cached in _view. Its DataContext is this instance, so
            // its bindings resolve against the properties in this class.
            if (this._view == null)
            {
                this._view = ViewFactory.CreateView<AnalysisModuleService>() as UserControl;
                this._view.DataContext = this;
            }
            return this._view;
        }

        public bool Terminate()
        {
            // The user configuration is saved before the reset. The stored last file and survey
            // code are not touched here.
            UserReferenceContext.GetInstance().SaveUserConfiguration();
            //Dereference all widgets
            StatisticsType = AnalyzeTypeEnum.UNKNOWN;
            SelectedStatisticType = StatisticTypeEnum.UNKNOWN;
            SelectedPlausibleValueOption = PlausibleValueOptionsEnum.UNKNOWN;
            SelectedMissingDataOption = MissingDataOptionsEnum.UNKNOWN;
            SelectedBenchmarkOption = BenchmarkOptionsEnum.UNKNOWN;
            PreviousSelectedAnalysisFile = string.Empty;
            // Clearing the cancel flag lets the next AnalysisFileChanged call proceed past its
            // first check.
            AnalyisFileChangeCancelled = false;
            ResetVariableGroups();
            _selectedAnalysisType = null;
            _availableVariables = null;
            Benchmarks_Percentiles_CutPoints = string.Empty;
            LogRegCutPoint = string.Empty;
            LogRegEvent = string.Empty;
            SelectedLinkValueOption = LinkOptionsEnum.UNKNOWN;
            SelectedEventValueOption = EventOptionsEnum.UNKNOWN;
            BenchmarkSets = null;
            SyntaxFilename = string.Empty;

            if (_applicationContext != null)
            {
                var notification = new NotificationScope(_applicationContext.MessageBroker, String.Empty);
            }
            // Terminate returns true on every path.
            return true;
        }

        public void AnalysisFileChanged()
        {
            // Returns at once for a null or empty path, or while AnalyisFileChangeCancelled is
            // set. That flag stays set until Terminate clears it.
            if (this.AnalysisFile == null || this.AnalysisFile.Length == 0 || this.AnalyisFileChangeCancelled == true)
            {
                return;
            }
            try
            {
                // CheckFilename sees only the bare name, without directory or extension. On
                // rejection, the file and survey code are blanked and saved to the user context.
                // The next Initialize then finds an empty stored path whose extension cannot
                // match, so nothing is restored.
                if (FileUtility.CheckFilename(Path.GetFileNameWithoutExtension(this.AnalysisFile))==false)
                {
                    this.AnalysisFile = string.Empty;
                    LastAnalyzeFilesSurvey = string.Empty;
                    UserReferenceContext.GetInstance().LastAnalyzeFile = this.AnalysisFile;
                    UserReferenceContext.GetInstance().LastAnalyzeFilesSurvey = LastAnalyzeFilesSurvey;
                    UserReferenceContext.GetInstance().SaveUserConfiguration();
                    SelectedAnalysisType = null;
                    SelectedStatisticType = StatisticTypeEnum.UNKNOWN;
                    StatisticsType = AnalyzeTypeEnum.UNKNOWN;
                    _availableVariables = null;
                    this.OnPropertyChanged("SelectedVariables");
                    this.OnPropertyChanged(nameof(StatisticTypes));
                    ClearSelectedVariables();
                    return;
                }

                // A missing file gets the same reset, preceded by a message box that names the
                // path.
                if (File.Exists(AnalysisFile) == false)
                {
                    MessageBox.Show(Resource.Error_FileDoesNotExist + ":\n" + AnalysisFile);
                    this.AnalysisFile = string.Empty;
                    LastAnalyzeFilesSurvey = string.Empty;
                    UserReferenceContext.GetInstance().LastAnalyzeFile = this.AnalysisFile;
                    UserReferenceContext.GetInstance().LastAnalyzeFilesSurvey = LastAnalyzeFilesSurvey;
                    UserReferenceContext.GetInstance().SaveUserConfiguration();
                    SelectedAnalysisType = null;
                    SelectedStatisticType = StatisticTypeEnum.UNKNOWN;
                    StatisticsType = AnalyzeTypeEnum.UNKNOWN;
                    _availableVariables = null;
                    this.OnPropertyChanged("SelectedVariables");
                    this.OnPropertyChanged(nameof(StatisticTypes));
                    ClearSelectedVariables();
                    return;
                }

                // The survey-context dialog is shown only for a non-merged data source with no
                // survey code already known. Every other case asks the service for the file's ID.
                if (_analysisModuleService.IsMergedDataSource(AnalysisFile) == false &&
                    this.LastAnalyzeFilesSurvey == string.Empty)
                {
                    var dialog = new QuerySurveyContextDialog
                    {
                        Owner = Application.Current.MainWindow
                    };

                    QuerySurveyContextDialogViewModel viewModel = new QuerySurveyContextDialogViewModel();

                    dialog.DataContext = viewModel;

                    dialog.ShowDialog();

                    // DialogResult is a nullable bool, so closing the dialog without confirming
                    // (null) counts as cancel, just as false does.
                    if (dialog.DialogResult != true)
                    {
                        // The flag is set before AnalysisFile is restored, and it makes any later
                        // call to this method return at its first check.
                        AnalyisFileChangeCancelled = true;
                        this.AnalysisFile = PreviousSelectedAnalysisFile;
                        // The survey code of the restored file comes from the service. An empty ID
                        // falls back to the code stored in the user context.
                        var idcID = _analysisModuleService.GetIDBID(this.AnalysisFile);
                        if (idcID == string.Empty)
                        {
                            this.LastAnalyzeFilesSurvey = UserReferenceContext.GetInstance().LastAnalyzeFilesSurvey;
                        }
                        else
                        {
                            this.LastAnalyzeFilesSurvey = idcID;
                        }
                        return;
                    }

                    // On confirmation, the survey code is the IDBID chosen in the dialog.
                    LastAnalyzeFilesSurvey = viewModel.IDBID;

                }
                else
                {
                    // Same resolution as the cancel path: the service's ID, or the stored code
                    // when the service returns an empty string.
                    var idcID = _analysisModuleService.GetIDBID(this.AnalysisFile);
                    if (idcID == string.Empty)
                    {
                        this.LastAnalyzeFilesSurvey = UserReferenceContext.GetInstance().LastAnalyzeFilesSurvey;
                    }
                    else
                    {
                        this.LastAnalyzeFilesSurvey = idcID;
                    }
                }

                // Only the survey code is persisted here. The last file path is not written to the
                // user context on this path.
                UserReferenceContext.GetInstance().LastAnalyzeFilesSurvey = LastAnalyzeFilesSurvey;
                // The cached statistic types are cleared before StatisticTypes is re-announced, so
                // the list is read again for the new survey.
                _statisticTypes = null;
                OnPropertyChanged(nameof(StatisticTypes));
                OnPropertyChanged("VariableGroups");
                this.SelectVariableCommand.CanExecute(null);
                this.DeselectVariableCommand.CanExecute(null);
            }
            catch (Exception ex)
            {
                // On any exception, the error is shown and the path reverts to the previous file.
                // The survey code and the cancel flag keep whatever values they had reached.
                MessageBox.Show(ex.Message, Resource.Error_Title);
                this.AnalysisFile = PreviousSelectedAnalysisFile;
            }
        }
    }
}
