/*
 * Drives a step-by-step merge screen. The user picks a data directory, then a study, survey and
 * population, then the countries to include, then file types and their variables, then an output
 * name, and finally starts the merge. Most collections load lazily: a null backing field means
 * "stale", and the getter rebuilds it from IMergeModuleService on the next read. Selection setters
 * null the caches below them and raise change notifications so bindings read them again, which
 * continues the cascade. Selection flags for countries, file types and variables are kept by the
 * service; after each select or deselect command the view model drops its copies and rebuilds them
 * from the service. Initialize must run before the loading getters or commands are used, because
 * it creates _Service, stores _Context and wires every command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media.Imaging;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using LANTENOR.IDBAnalyzer.Contracts;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Services;
using LANTENOR.IDBAnalyzer.MergeModule.Views;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Shared.Views;
using LANTENOR.IDBAnalyzer.Shared.ViewModels;
using LANTENOR.IDBAnalyzer.MergeModule.Services;
using LANTENOR.TEMAS.Common.Guards;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using System.Globalization;
using System.IO;
using LANTENOR.IDBAnalyzer.MergeModule.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Configuration;


namespace LANTENOR.IDBAnalyzer.MergeModule.ViewModels
{
    /// <summary>
    /// ViewModel for the MergeModule module.
    /// </summary>
    [ModuleExport("MergeModuleViewModel", "Merge Module", "")]
    public partial class MergeModuleViewModel : ModelBase, IModule
    {
        /// <summary>
        /// Cached view returned by GetView; it is created once and given this instance as its
        /// DataContext.
        /// </summary>
        private UserControl _mergemoduleview;
        /// <summary>
        /// Merge service created in Initialize. The lazy getters and the command handlers call into
        /// it, so they rely on Initialize having run first.
        /// </summary>
        private IMergeModuleService _Service = null;
        /// <summary>
        /// Application context whose MessageBroker receives the status texts; it is set in
        /// Initialize, and Terminate checks it for null before use.
        /// </summary>
        private IApplicationContext _Context = null;

        // true: OnBack does not ask for a user confirmation
        private bool _MergeModuleStartCalledFromInit = false;
        /// <summary>
        /// Backing field for CalledFromInitialize; Initialize sets it true just before forcing the
        /// main tab to 0 and false right after.
        /// </summary>
        private bool _CalledFromInitialize = true;
        /// <summary>
        /// Tells the Countries getter which source to use. SelectedPopulation and
        /// SelectDataDirectoryToMerge set it true; the getter then asks the service to select the
        /// population, fetches the weights filter strategy and clears the flag again.
        /// </summary>
        private bool _CountriesReloadNeeded = false;
        /// <summary>
        /// Country list for the selected population. Null means it must be rebuilt, and every
        /// country select or deselect command sets it to null so the next read reflects the
        /// service's updated Selected flags.
        /// </summary>
        private ObservableCollection<Country> _countries = null;
        /// <summary>
        /// Countries whose Selected flag is true in the service. It is rebuilt only while
        /// _countries is non-null, and OnNextCommand reads it to enable the Next step.
        /// </summary>
        private ObservableCollection<Country> _SelectedCountries = null;
        /// <summary>
        /// Cached study list loaded from DataDirectory. Setting it to null makes the Studies getter
        /// call SelectDataSource again.
        /// </summary>
        private ObservableCollection<Study> _studies = null;
        /// <summary>
        /// Surveys of _SelectedStudy; the SelectedStudy setter nulls this so the next read reloads
        /// and auto-selects the first survey.
        /// </summary>
        private ObservableCollection<Survey> _Surveys = null;
        /// <summary>
        /// Populations of _SelectedSurvey; the SelectedSurvey setter nulls this so the next read
        /// reloads and auto-selects the first population.
        /// </summary>
        private ObservableCollection<Population> _Populations = null;
        /// <summary>
        /// File types from the service. SelectedIndexMainTab, OnNext and OnBack null this so the
        /// getter fetches it again and reattaches the radio option handlers.
        /// </summary>
        private ObservableCollection<FileType> _FileTypes = null;
        /// <summary>
        /// Backing field for SelectedFileType. Exactly one file type in FileTypes has
        /// IsSelectedToShowVariables set, and it is this one.
        /// </summary>
        private FileType _SelectedFileType = null;
        /// <summary>
        /// Copy of the list box's SelectedItems, kept in step by FileTypesSelectionChanged. It is
        /// compared by count with the list box to tell whether an item was added or removed.
        /// </summary>
        private List<FileType> _SelectedFileTypes = null;
        /// <summary>
        /// Background and score variables of SelectedFileType whose Selected flag is true; null
        /// means reload from the service.
        /// </summary>
        private ObservableCollection<IDBFileVariable> _SelectedBKScoreVariables = null;
        /// <summary>
        /// Background and score variables of SelectedFileType whose Selected flag is false;
        /// together with _SelectedBKScoreVariables they split the service's list for the current
        /// file type.
        /// </summary>
        private ObservableCollection<IDBFileVariable> _AvailableBKScoreVariables = null;
        /// <summary>
        /// ID and sampling variables of SelectedFileType marked Selected; null means reload.
        /// </summary>
        private ObservableCollection<IDBFileVariable> _SelectedIdSamplingVariables = null;
        /// <summary>
        /// ID and sampling variables of SelectedFileType not marked Selected; null means reload.
        /// </summary>
        private ObservableCollection<IDBFileVariable> _AvailableIdSamplingVariables = null;
        /// <summary>
        /// Rows highlighted in whichever participants grid the user worked in last.
        /// AvailableParticipantsGridSelected tells the commands whether these rows came from the
        /// available grid or from the selected grid.
        /// </summary>
        private ObservableCollection<Country> _SelectedParticipantsInGrid = null;
        /// <summary>
        /// Rows highlighted in a variables grid. AvailableVariablesGridSelected tells whether they
        /// came from the available or the selected side.
        /// </summary>
        private ObservableCollection<IDBFileVariable> _SelectedVariablesInGrid = null;
        // Study
        private Study _SelectedStudy = null;
        /// <summary>
        /// Holds the last label computed by GradeSubjectLabel; the getter overwrites it on every
        /// read.
        /// </summary>
        private string _GradeLabel = String.Empty;
        /// <summary>
        /// Holds the last value computed by IsGradeVisible; the getter recomputes it on every read.
        /// </summary>
        private bool _IsGradeVisible = true;

        // Survey
        private Survey _SelectedSurvey = null;

        // Population
        private Population _SelectedPopulation = null;

        /// <summary>
        /// Index of the available variables tab; both tab index setters write this and
        /// _SelectedIndexSelectedVariablesTab together, so the two stay equal.
        /// </summary>
        private int _SelectedIndexAvailableVariablesTab = 0;
        /// <summary>
        /// Index of the selected variables tab, kept equal to _SelectedIndexAvailableVariablesTab.
        /// </summary>
        private int _SelectedIndexSelectedVariablesTab = 0;
        /// <summary>
        /// Main tab index: 0 is the directory, study and country step, and 1 is the file type and
        /// variable step, as used by SelectedIndexMainTab and NextButtonClickScreenUpdateHandling.
        /// </summary>
        private int _MainTabSelectedIndex = 0;
        /// <summary>
        /// When true, switching to main tab 1 resets the file type selection and the syntax file
        /// name.
        /// </summary>
        private bool _triggeredByUser = true;
        /// <summary>
        /// Set when loading studies fails. While it is true the DataDirectory getter does not
        /// refill an empty path from the saved last path, so the failing directory is not read
        /// again at once.
        /// </summary>
        private bool _ExceptionThrown = false;
        /// <summary>
        /// True when the highlighted variable rows belong to the available grid; select commands
        /// need true and deselect commands need false.
        /// </summary>
        private bool _AvailableVariableGridSelected = false;
        /// <summary>
        /// True when the highlighted participant rows belong to the available grid; OnSelectCountry
        /// needs true and OnDeselectCountry needs false.
        /// </summary>
        private bool _AvailableParticipantGridSelected = false;
        /// <summary>
        /// Empty means no directory is set yet; the DataDirectory getter then fills it from the
        /// user configuration.
        /// </summary>
        private string _datadirectory = String.Empty;
        /// <summary>
        /// Output base name as built by OnDefineSyntaxFile: a directory path that ends in a
        /// separator. OnStartMerge drops that last character before appending extensions.
        /// </summary>
        private string _Definename = null;

        /// <summary>
        /// Variable grids whose sorting and filter are cleared whenever the file type changes; the
        /// list starts empty.
        /// </summary>
        private List<GridControl> _VariableGrids = new List<GridControl>();
        /// <summary>
        /// Participant grids whose sorting and filter are cleared whenever the directory, study,
        /// survey or population changes; the list starts empty.
        /// </summary>
        private List<GridControl> _ParticipantsGrids = new List<GridControl>();
        /// <summary>
        /// Weights filter strategy fetched from the service after a population load; the
        /// SelectedFileType setter applies it to each newly current file type when it is not null.
        /// </summary>
        private IFilterWeightsStrategy _FilterWeightsStrategy;
        /// <summary>
        /// False while Initialize runs. During that time a failed study load is reported only
        /// through the message broker and not in a message box.
        /// </summary>
        private bool _InitializeProcessingDone = false;

        /// <summary>
        /// Does no setup; all services, commands and state resets happen in Initialize.
        /// </summary>
        public MergeModuleViewModel()
        {
        }

        /// <summary>
        /// True if the countries have to be reloaded from the service.
        /// </summary>
        public bool ReloadCountries
        {
            // Reading this has no side effect; the flag is cleared inside the Countries getter
            // after a service reload.
            get { return _CountriesReloadNeeded; }
            // Setting it does not clear _countries, so it only takes effect the next time the
            // country list is rebuilt.
            set { _CountriesReloadNeeded = value; }
        }

        /// <summary>
        /// Countries available for the selected population. (collection of Country).
        /// </summary>
        public ObservableCollection<Country> Countries
        {
            // Rebuilds the list only when the cache is null and a population with a non-empty ID
            // is selected; otherwise it returns whatever is cached, which may be null.
            get
            {
                if (_countries == null)
                {
                    if (SelectedPopulation != null && SelectedPopulation.ID != String.Empty)
                    {
                        // Select all countries for the current population; performed only when a study ID is available
                        if (ReloadCountries == true)
                        {

                            // On the reload path the service selects the population and returns
                            // its countries. This happens after a new population or a new data
                            // directory.
                            _countries = new ObservableCollection<Country>(_Service.SelectPopulation(this.SelectedPopulation.ID));
                            _CountriesReloadNeeded = false;

                            // The filter strategy is refreshed only on the reload path, so it
                            // follows the population whose countries were just loaded.
                            FilterWeightsStrategy = _Service.GetFilterWeightsStrategy();
                        }
                        else
                        {
                            // Without the reload flag the service's current list is reused. This
                            // is the case after select or deselect commands, whose changes are
                            // already in the service's Selected flags.
                            _countries = new ObservableCollection<Country>(_Service.Countries);
                        }

                        // Passing null through the setter makes SelectedCountries rebuild from the
                        // fresh list and refreshes Image2, the participant labels and the
                        // definition status.
                        this.SelectedCountries = null;
                    }
                }

                // Change notification is raised on every read, including reads that return the
                // cached list.
                this.OnPropertyChanged("Countries");
                return _countries;
            }

            set
            {
                // Assigning here does not touch _SelectedCountries, so the selected list may still
                // describe the previous countries until it is nulled.
                _countries = value;
                this.OnPropertyChanged("IsCountryListAvailable");
                this.OnPropertyChanged("Countries");
                this.OnPropertyChanged("SelectedParticipants");
                this.OnPropertyChanged("AvailableParticipants");
            }
        }

        /// <summary>
        /// Calculated list of countries that will be merged. (collection of Country).
        /// </summary>
        ///
        public ObservableCollection<Country> SelectedCountries
        {
            get
            {
                // Rebuilt only when the cache is null and _countries exists. For example, with
                // five countries in the service of which two have Selected true, the result holds
                // those two.
                if (_SelectedCountries == null)
                {
                    if (_countries != null)
                    {
                        _SelectedCountries = new ObservableCollection<Country>(from Country in _Service.Countries where Country.Selected == true select Country);
                    }
                }
                // Like Countries, this getter raises its own change notification on each read.
                this.OnPropertyChanged("SelectedCountries");
                return _SelectedCountries;
            }

            set
            {
                // Null is the usual value here; it invalidates the cache so the next read queries
                // the service again.
                _SelectedCountries = value;
                this.OnPropertyChanged("SelectedCountries");
                this.OnPropertyChanged("IsCountryListAvailable");
                this.OnPropertyChanged("SelectedParticipants");
                this.OnPropertyChanged("IsCountrySelectedListAvailable");
                this.OnPropertyChanged("Image2");
                // Calls CanExecute, which runs OnNextCommand against the new selection.
                this.NextCommand.CanExecute(null);
                this.CheckDefinitionButtonStatus();
            }
        }

        /// <summary> A list of available studies (collection of <see cref="Study"/>) participating in the merge.</summary>
        public ObservableCollection<Study> Studies
        {
            // Loads the studies once per directory. The first study is selected automatically, and
            // any failure resets the whole selection chain.
            get
            {
                if (_studies == null)
                {
                    // Reading DataDirectory can itself fill the path from the saved last directory
                    // on first use.
                    if (DataDirectory != String.Empty)
                    {
                        // retrieve completion code sets
                        try
                        {
                            // The service reads the data source at DataDirectory and returns its
                            // studies; an exception here leads to the reset in the catch block.
                            _studies = new ObservableCollection<Study>(_Service.SelectDataSource(DataDirectory));
                            if (_studies.Count > 0)
                            {
                                // Selecting the first study nulls the survey cache and raises
                                // Surveys. When that is read again it selects its first survey,
                                // then Populations its first population, and so on down the chain.
                                this.SelectedStudy = _studies[0];
                            }
                            ExceptionThrown = false;
                        }
                        catch (Exception ex)
                        {
                            // The message box appears only after Initialize has completed, so a
                            // bad saved path at startup shows no dialog.
                            if (_InitializeProcessingDone)
                            {
                                MessageBox.Show(ex.Message, Resource.Error_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                            }
                            // Set before DataDirectory is emptied so that the next read of
                            // DataDirectory keeps it empty and does not reload the saved path.
                            ExceptionThrown = true;

                            //reset

                            DataDirectory = string.Empty;
                            // Backing fields are cleared directly because the selection setters
                            // ignore null.
                            _SelectedStudy = null;
                            _SelectedSurvey = null;
                            _SelectedPopulation = null;
                            _studies = null;
                            _Surveys = null;
                            _Populations = null;
                            _countries = null;

                            this.OnPropertyChanged("Studies");
                            this.OnPropertyChanged("SelectedStudy");
                            this.OnPropertyChanged("Surveys");
                            this.OnPropertyChanged("Countries");
                            this.OnPropertyChanged("SelectedSurvey");
                            this.OnPropertyChanged("Populations");
                            this.OnPropertyChanged("SelectedPopulation");

                            // Cleared after the notifications above so the participant labels and
                            // flags raised next see no selected countries.
                            _SelectedCountries = null;

                            this.OnPropertyChanged("SelectedCountries");
                            this.OnPropertyChanged("IsGradeVisible");
                            this.OnPropertyChanged("GradeSubjectLabel");
                            this.OnPropertyChanged("IsCountryListAvailable");
                            this.OnPropertyChanged("AvailableParticipants");
                            this.OnPropertyChanged("Image1");

                            // A NotificationScope is built with the broker and the no-data text
                            // for the current provider; the object is not kept.
                            new IDBAnalyzer.Shared.NotificationScope(_Context.MessageBroker, String.Format(Resource.MessageBroker_ErrorNoData, ProjectManager.Instance.SelectedDataProvider.DataProviderName));

                        }

                    }
                }

                // Null when no directory is set or loading failed.
                return _studies;
            }

            set
            {
                _studies = value;
                this.OnPropertyChanged("Studies");
            }
        }

        /// <summary>
        /// Collection of Surveys, to which countries belong to, created in the IDBs. (collection of Survey).
        /// </summary>
        public ObservableCollection<Survey> Surveys
        {
            get
            {
                // Reloaded only when the cache is null and a study with a non-empty ID is
                // selected.
                if (_Surveys == null)
                {
                    if (_SelectedStudy != null && _SelectedStudy.ID != String.Empty)
                    {
                        _Surveys = new ObservableCollection<Survey>();

                        //select all surveys of a given study
                        _Surveys = _Service.SelectStudy(this._SelectedStudy.ID);


                        // For ASStudy_Name and MSStudy_Name, and for DeStudy_Name when a survey
                        // with ID "DE107008" is present, surveys are sorted by Name in descending
                        // order, so the survey auto-selected below is the last one alphabetically.
                        // For example, names "A" and "B" become "B", "A", and "B" is selected.
                        if (_SelectedStudy.ID == ASStudy_Name || _SelectedStudy.ID == MSStudy_Name
                            || (_SelectedStudy.ID == DeStudy_Name && _Surveys.Any(S => S.ID == "DE107008")))
                        {
                            _Surveys = new ObservableCollection<Survey>(_Surveys.OrderByDescending(S => S.Name));
                        }

                        // The service result is checked for null because it replaces the
                        // collection created just above.
                        if (_Surveys != null && _Surveys.Count > 0)
                        {
                            // Auto-selects the first survey, which nulls the population cache and
                            // sends a status update.
                            this.SelectedSurvey = _Surveys[0];
                        }
                    }
                }
                return _Surveys;
            }

            set
            {
                _Surveys = value;
                this.OnPropertyChanged("Surveys");
            }
        }

        /// <summary>
        /// Collection of Populations of the selected survey. (collection of Population).
        /// </summary>
        public ObservableCollection<Population> Populations
        {
            get
            {
                if (_Populations == null)
                {
                    // Reloaded only when the cache is null and a survey with a non-empty ID is
                    // selected.
                    if (_SelectedSurvey != null && _SelectedSurvey.ID != String.Empty)
                    {
                        _Populations = new ObservableCollection<Population>();

                        //select all populations of a given survey
                        _Populations = _Service.SelectSurvey(this._SelectedSurvey.ID);

                        if (_Populations != null && _Populations.Count > 0)
                        {
                            // Auto-selects the first population, which sets the country reload
                            // flag and nulls the country cache.
                            this.SelectedPopulation = _Populations[0];
                        }
                    }
                }
                return _Populations;
            }

            set
            {
                _Populations = value;
                this.OnPropertyChanged("Populations");
            }
        }

        /// <summary>
        /// Radio button handler attached to every file type; it makes the clicked file type current
        /// and does not use the option view model argument.
        /// </summary>
        private void SelectedFileType_RadioOptionSelected(FileType selectedClass, OptionViewModel selectedFileType)
        {
            this.SelectedFileType = selectedClass;
        }

        /// <summary>
        /// Collection of FileTypes, that belong to selected selets. (collection of FileType).
        /// </summary>
        public ObservableCollection<FileType> FileTypes
        {
            get
            {
                // Loads the file types once per reset, hooks each one's radio event and makes the
                // first one current.
                if (_FileTypes == null)
                {
                    _FileTypes = new ObservableCollection<FileType>();
                    _FileTypes = _Service.GetFileTypes();

                    if (_FileTypes != null)
                    {
                        // attach the radio option selection
                        foreach (FileType FT in this.FileTypes)
                        {
                            // Removing before adding leaves exactly one subscription even when the
                            // service returns a file type object that was already hooked.
                            FT.RadioOptionSelected -= this.SelectedFileType_RadioOptionSelected;
                            FT.RadioOptionSelected += this.SelectedFileType_RadioOptionSelected;
                        }
                        // Goes through the full SelectedFileType setter, so all variable caches
                        // and grid filters are reset for the first file type.
                        this.SelectedFileType = _FileTypes.FirstOrDefault();
                        this.OnPropertyChanged("FileTypes");
                    }
                }
                return _FileTypes;
            }
        }

        /// <summary>
        /// The selected file type.
        /// </summary>
        public FileType SelectedFileType
        {
            get { return _SelectedFileType; }

            // Marks the new file type for variable display, applies weight filtering, drops all
            // four variable caches and refreshes the headers, the status text, the grid filters
            // and the step images.
            set
            {
                _SelectedFileType = value;

                //Set the IsSelectedToShowVariables property for the view.
                this.OnPropertyChanged("FileTypes");

                // Iterating FileTypes can trigger a load if the cache is null; every file type is
                // cleared first so only the new one ends up flagged.
                foreach (FileType FT in this.FileTypes)
                {
                    FT.IsSelectedToShowVariables = false;
                }
                _SelectedFileType.IsSelectedToShowVariables = true;

                if (FilterWeightsStrategy != null)
                {
                    // The weights strategy runs against each newly current file type when one has
                    // been loaded.
                    FilterWeightsStrategy.RunWeightsFiltering(_SelectedFileType);
                }

                //reset
                _AvailableBKScoreVariables = null;
                // Raising the change after nulling makes bindings read the getter, which rebuilds
                // the list for the new file type.
                this.OnPropertyChanged("AvailableBackgroundScoreVariables");
                _SelectedBKScoreVariables = null;
                this.OnPropertyChanged("SelectedBackgroundScoreVariables");
                _AvailableIdSamplingVariables = null;
                this.OnPropertyChanged("AvailableIDSamplingVariables");
                _SelectedIdSamplingVariables = null;
                this.OnPropertyChanged("SelectedIDSamplingVariables");

                this.OnPropertyChanged("AvailableBackgroundScoreVariableHeader");
                this.OnPropertyChanged("AvailableIDSamplingVariableHeader");
                this.OnPropertyChanged("SelectedBackgroundScoreVariableHeader");
                this.OnPropertyChanged("SelectedIDSamplingVariableHeader");

                this.OnPropertyChanged("IsAvailableVariableSelected");
                this.OnPropertyChanged("IsSelectedVariableSelected");

                // Updates the status message so it names the new data file when main tab 1 is
                // shown.
                this.NextButtonClickScreenUpdateHandling();
                this.ClearFilterResetColumnSortingVariableGrids();
                this.CheckDefinitionButtonStatus();
            }
        }

        /// <summary>
        /// Collection of FileTypes, that belong to selected selets. (collection of FileType).
        /// </summary>
        public List<FileType> SelectedFileTypes
        {
            get
            {
                // Created on first read, so callers never receive null.
                if (_SelectedFileTypes == null)
                {
                    _SelectedFileTypes = new List<FileType>();
                }

                return _SelectedFileTypes;


            }
        }

        /// <summary>
        /// Collection of available Background and Score Variables. (collection of IDBFileVariable).
        /// </summary>
        public ObservableCollection<IDBFileVariable> AvailableBackgroundScoreVariables
        {
            get
            {
                // Rebuilt from the service for the current file type when null. For example, if
                // the service returns ten variables and three are Selected, this list holds the
                // other seven.
                if (_AvailableBKScoreVariables == null)
                {
                    if (SelectedFileType != null)
                    {
                        _AvailableBKScoreVariables = new ObservableCollection<IDBFileVariable>(_Service.GetBackgroundAndScoreVariables(SelectedFileType).Where(IDBFileGroupVariablesWithSelection => IDBFileGroupVariablesWithSelection.Selected == false));
                    }
                }
                return _AvailableBKScoreVariables;
            }

            set
            {
                _AvailableBKScoreVariables = value;
                this.OnPropertyChanged("AvailableBackgroundScoreVariables");
            }
        }


        public ObservableCollection<IDBFileVariable> SelectedBackgroundScoreVariables
        {
            get
            {
                if (_SelectedBKScoreVariables == null)
                {
                    if (SelectedFileType != null)
                    {
                        // Same service call as the available list, keeping only Selected items; in
                        // the ten-variable example above this holds the three.
                        _SelectedBKScoreVariables = new ObservableCollection<IDBFileVariable>(_Service.GetBackgroundAndScoreVariables(SelectedFileType).Where(IDBFileGroupVariablesWithSelection => IDBFileGroupVariablesWithSelection.Selected == true));
                    }
                }
                return _SelectedBKScoreVariables;
            }

            set
            {
                _SelectedBKScoreVariables = value;
                this.OnPropertyChanged("SelectedBackgroundScoreVariables");
            }
        }

        /// <summary>
        /// Collection of available ID and Sampling Variables. (collection of IDBFileVariable).
        /// </summary>
        public ObservableCollection<IDBFileVariable> AvailableIDSamplingVariables
        {
            get
            {
                if (_AvailableIdSamplingVariables == null)
                {
                    if (SelectedFileType != null)
                    {
                        // Same split as the background and score lists, applied to the ID and
                        // sampling variables of the current file type.
                        _AvailableIdSamplingVariables = new ObservableCollection<IDBFileVariable>(_Service.GetIDAndSamplingVariables(SelectedFileType).Where(IDBFileGroupVariablesWithSelection => IDBFileGroupVariablesWithSelection.Selected == false));
                    }
                }
                return _AvailableIdSamplingVariables;
            }

            set
            {
                _AvailableIdSamplingVariables = value;
                this.OnPropertyChanged("AvailableIDSamplingVariables");
            }
        }

        public ObservableCollection<IDBFileVariable> SelectedIDSamplingVariables
        {
            get
            {
                if (_SelectedIdSamplingVariables == null)
                {
                    if (SelectedFileType != null)
                    {
                        // Keeps the ID and sampling variables the service has marked as Selected.
                        _SelectedIdSamplingVariables = new ObservableCollection<IDBFileVariable>(_Service.GetIDAndSamplingVariables(SelectedFileType).Where(IDBFileGroupVariablesWithSelection => IDBFileGroupVariablesWithSelection.Selected == true));
                    }
                }
                return _SelectedIdSamplingVariables;
            }

            set
            {
                _SelectedIdSamplingVariables = value;
                this.OnPropertyChanged("SelectedIDSamplingVariables");
                // Of the four variable list setters, only this one refreshes the step images and
                // the start button state.
                this.CheckDefinitionButtonStatus();
            }
        }


        /// <summary>
        /// Collection of selected items of SelectedParticipgantsDataGrid.(collection of Country).
        /// </summary>
        public ObservableCollection<Country> SelectedParticipantsInGrid
        {
            get
            {
                // Created on first read so the commands can call Select and Clear without a null
                // check.
                if (_SelectedParticipantsInGrid == null)
                {
                    _SelectedParticipantsInGrid = new ObservableCollection<Country>();
                }
                return _SelectedParticipantsInGrid;
            }

            set
            {
                _SelectedParticipantsInGrid = value;
                this.OnPropertyChanged("SelectedParticipantsInGrid");
                this.OnPropertyChanged("SelectedParticipants");
            }
        }
        /// <summary>
        /// Collection of selected items of SelectedVariablesDataGrid.(collection of IDBFileVariable).
        /// </summary>
        public ObservableCollection<IDBFileVariable> SelectedVariablesInGrid
        {
            get
            {
                // Created on first read, like SelectedParticipantsInGrid.
                if (_SelectedVariablesInGrid == null)
                {
                    _SelectedVariablesInGrid = new ObservableCollection<IDBFileVariable>();
                }
                return _SelectedVariablesInGrid;
            }

            set
            {
                _SelectedVariablesInGrid = value;
                this.OnPropertyChanged("SelectedVariablesInGrid");
            }
        }

        #region properties for selected items

        // =============================================================================================
        // selected items
        // =============================================================================================

        /// <summary>
        /// The selected study. See <see cref="Study"/>.
        /// </summary>
        public Study SelectedStudy
        {
            get { return _SelectedStudy; }

            set
            {
                // A null value is ignored, so the current study and the ProjectManager entry stay
                // as they were.
                if ((value != null))
                {
                    _SelectedStudy = value;
                    //Enter the user defined IDB Version into the ProjectManager.
                    ProjectManager.Instance.SelectedStudy = value.ID;

                    // With an empty ID only the grids are cleared and Image2 refreshed; the survey
                    // cache and the labels stay untouched.
                    if (_SelectedStudy.ID != String.Empty)
                    {
                        this.OnPropertyChanged("SelectedStudy");
                        // Drops the survey cache so the next read of Surveys loads the new study's
                        // surveys.
                        _Surveys = null;
                        this.OnPropertyChanged("Surveys");
                        this.OnPropertyChanged("GradeSubjectLabel");
                        this.OnPropertyChanged("IsGradeVisible");
                        this.OnPropertyChanged("DBVersion");

                        this.OnPropertyChanged("AvailableParticipants");
                        this.OnPropertyChanged("SelectedParticipants");
                        this.OnPropertyChanged("IsCountryListAvailable");
                        this.OnPropertyChanged("IsCountrySelectedListAvailable");
                        this.OnPropertyChanged("Image1");

                        StudyReferenceContext.GetInstance().CountriesReference = StudyReferenceContext.GetInstance().CountriesReference; //Trigger SP call
                    }
                    this.ClearFilterResetColumnSortingParticipantsGrids();
                    this.OnPropertyChanged("Image2");
                }
            }
        }

        /// <summary>
        /// The selected survey(s). See <see cref="Survey"/>.
        /// </summary>
        public Survey SelectedSurvey
        {
            get { return _SelectedSurvey; }

            set
            {
                // Null is ignored; a real survey is pushed to ProjectManager, the population cache
                // is dropped and the status text and grids are refreshed.
                if (value != null)
                {
                    _SelectedSurvey = value;
                    //Enter the user defined Survey into the ProjectManager.
                    ProjectManager.Instance.SelectedSurvey = value.ID;
                    this.OnPropertyChanged("SelectedSurvey");

                    // The next Populations read loads the populations of this survey and selects
                    // the first one.
                    _Populations = null;
                    this.OnPropertyChanged("Populations");
                    this.NextButtonClickScreenUpdateHandling();
                    this.ClearFilterResetColumnSortingParticipantsGrids();
                    this.OnPropertyChanged("DBVersion");
                    this.OnPropertyChanged("Image3");
                }
            }
        }

        /// <summary>
        /// The selected Population(s). See <see cref="Population"/>.
        /// </summary>
        public Population SelectedPopulation
        {
            get { return _SelectedPopulation; }

            set
            {
                // Null is ignored; otherwise the country list is marked for a full service reload.
                if ((value != null))
                {
                    _SelectedPopulation = value;
                    this.OnPropertyChanged("SelectedPopulation");

                    // Flag and null cache together send the next Countries read down the reload
                    // path, which calls SelectPopulation and refreshes the filter strategy.
                    _CountriesReloadNeeded = true;
                    _countries = null;
                    this.OnPropertyChanged("Countries");
                    this.NextButtonClickScreenUpdateHandling();
                    this.ClearFilterResetColumnSortingParticipantsGrids();
                    this.OnPropertyChanged("Image3");
                }

            }
        }

        /// <summary>
        /// The Label of the grade or subject node in the tree depending .
        /// </summary>
        public string GradeSubjectLabel
        {
            // Picks the label from the study ID: CycleStudy_Name uses the subject label,
            // LSStudy_Name the level label, and any other study or no study the population label.
            get
            {
                if (_SelectedStudy == null)
                {
                    _GradeLabel = Resource.Label_SelectPopulation;
                }
                else if (SelectedStudy.ID.Equals(CycleStudy_Name))
                {
                    _GradeLabel = Resource.Label_SelectSubject;
                }
                else if (SelectedStudy.ID.Equals(LSStudy_Name))
                {
                    _GradeLabel = Resource.Label_SelectLevelPopulation;
                }
                else
                {
                    _GradeLabel = Resource.Label_SelectPopulation;
                }

                return _GradeLabel;
            }
        }

        /// <summary>
        /// The Presentation of the Grade node in the Tree.
        /// </summary>
        public bool IsGradeVisible
        {
            get
            {
                // Grade is hidden for LSStudy_Name with the LSSurvyLongitudinal_Name survey, and
                // for CcStudy_Name, PIStudy_Name, PISAStudy_Name and ERCStudy_Name; every other
                // case, including no study, shows it. The LSStudy_Name check reads
                // SelectedSurvey.ID, so it needs a survey to be selected.
                if (_SelectedStudy != null) // For a valid study we can check if Grade is visible
                {
                    if ((_SelectedStudy.ID.Equals(LSStudy_Name) && SelectedSurvey.ID.Equals(LSSurvyLongitudinal_Name))
                        || (_SelectedStudy.ID.Equals(CcStudy_Name) || _SelectedStudy.ID.Equals(PIStudy_Name) 
                        || _SelectedStudy.ID.Equals(PISAStudy_Name)|| _SelectedStudy.ID.Equals(ERCStudy_Name))
                        )
                    {
                        _IsGradeVisible = false;

                    }
                    else
                    {
                        _IsGradeVisible = true;
                    }
                }
                else // No study selected
                {
                    _IsGradeVisible = true;  // Default value: visible
                }
                return _IsGradeVisible;
            }
        }
        /// <summary>
        /// Property for selecting the current available variables tab: Background and score variables
        /// </summary>        
        bool _isBackgroundScoreTabSelected = true;
        /// <summary>
        /// The background and score tab state also drives AllowDrop and the two variable selection
        /// flags, which all return false while the other tab is active.
        /// </summary>
        public Boolean IsBackgroundScoreTabSelected
        {
            get { return _isBackgroundScoreTabSelected; }
            set
            {
                _isBackgroundScoreTabSelected = value;
                this.OnPropertyChanged("IsBackgroundScoreTabSelected");
                this.OnPropertyChanged("IsAvailableVariableSelected");
                this.OnPropertyChanged("IsSelectedVariableSelected");
                this.OnPropertyChanged("AllowDrop");
            }
        }
        /// <summary>
        /// Property for selecting the current available variables tab: Background and score variables
        /// </summary>
        public int SelectedIndexAvailableVariablesTab
        {
            get
            {
                return _SelectedIndexAvailableVariablesTab;
            }

            set
            {
                // Both indices are written so the available and selected variable tabs always show
                // the same category.
                _SelectedIndexAvailableVariablesTab = value;
                _SelectedIndexSelectedVariablesTab = value;

                this.OnPropertyChanged("SelectedIndexAvailableVariablesTab");
                this.OnPropertyChanged("SelectedIndexSelectedVariablesTab");
            }
        }

        /// <summary>
        /// Property for selecting the current selected variables tab: Background and score variables
        /// </summary>
        public int SelectedIndexSelectedVariablesTab
        {
            get
            {
                return _SelectedIndexSelectedVariablesTab;
            }

            set
            {
                // Mirrors the other setter, so switching either tab switches both.
                _SelectedIndexSelectedVariablesTab = value;
                _SelectedIndexAvailableVariablesTab = value;

                this.OnPropertyChanged("SelectedIndexSelectedVariablesTab");
                this.OnPropertyChanged("SelectedIndexAvailableVariablesTab");

            }
        }

        /// <summary>
        /// True if the tab selection change is triggered by a mouse or keyboard operation of the user.
        /// </summary>
        public bool TriggeredByUser
        {
            get
            {
                return _triggeredByUser;
            }

            // Read by SelectedIndexMainTab; while false, moving to tab 1 keeps the current file
            // type selection and syntax file name.
            set
            {
                _triggeredByUser = value;
                this.OnPropertyChanged("TriggeredByUser");
            }
        }

        /// <summary>
        /// Initialize sets this to true while it puts the main tab back to 0.
        /// </summary>
        public bool CalledFromInitialize
        {
            get { return _CalledFromInitialize; }
            set { _CalledFromInitialize = value; this.OnPropertyChanged("CalledFromInitialize"); }
        }

        /// <summary>
        /// Proprerty for defining which main teb will be shown.
        /// </summary>
        public int SelectedIndexMainTab
        {
            get
            {
                return _MainTabSelectedIndex;
            }

            // Moving to tab 1 by user action while file types are loaded clears all file type
            // selections in the service, reloads the list, selects the first entry and clears the
            // syntax file name.
            set
            {
                _MainTabSelectedIndex = value;
                this.OnPropertyChanged("SelectedIndexMainTab");

                if (_MainTabSelectedIndex == 1 && _triggeredByUser == true && _FileTypes != null)
                {
                    //reset
                    if (_FileTypes != null)
                    {
                        // The service clears its file type flags before the cache is dropped, so
                        // the reloaded list comes back with nothing selected.
                        _Service.DeselectAllFileTypes();
                    }
                    _FileTypes = null;
                    this.OnPropertyChanged("FileTypes");
                    // Reading FileTypes reloads the list; making its first entry current resets
                    // the variable caches.
                    this.SelectedFileType = FileTypes.FirstOrDefault();
                    SyntaxFilename = string.Empty;
                    this.OnPropertyChanged("LabelDefineModify");
                    this.OnPropertyChanged("Image4");
                    this.OnPropertyChanged("DefineSyntaxFileTooltip");
                }
                // The status text is refreshed on every tab change, including to tab 0.
                this.NextButtonClickScreenUpdateHandling();
            }
        }

        public bool ExceptionThrown
        {
            get { return _ExceptionThrown; }
            set { _ExceptionThrown = value; this.OnPropertyChanged("ExceptionThrown"); }
        }

        /// <summary>
        /// The selecetd dsta directoy path.
        /// </summary>
        public string DataDirectory
        {
            get
            {
                // Fills an empty path from the saved last directory and copies it to
                // ProjectManager, unless a failed load has set ExceptionThrown.
                if (_datadirectory == string.Empty && !ExceptionThrown)
                {
                    _datadirectory = UserReferenceContext.GetInstance().LastIDBPath;
                    ProjectManager.Instance.DataDirectory = _datadirectory;
                    ExceptionThrown = false;
                }
                return _datadirectory;

            }

            set
            {
                // Any value, including empty, is stored and copied to ProjectManager, and the
                // participant grids, images and status text are refreshed.
                _datadirectory = value;
                this.OnPropertyChanged("DataDirectory");
                ProjectManager.Instance.DataDirectory = value;
                this.ClearFilterResetColumnSortingParticipantsGrids();
                this.CheckDefinitionButtonStatus();
                this.NextButtonClickScreenUpdateHandling();
            }
        }

        /// <summary>
        /// If TRUE a country list is available for creating a data export.
        /// </summary>
        public bool IsCountryListAvailable
        {
            // True only when a country list is loaded and has at least one entry.
            get { return _countries != null && _countries.Count > 0; }
        }

        /// <summary>
        /// Label for the list of countries participated in merge.
        /// </summary>
        public string AvailableParticipants
        {
            get
            {
                // Fills the count into the Tab_Participants format; for example twelve countries
                // pass "12". Without a list the raw resource text is returned.
                if (_countries != null)
                {
                    return string.Format(Resource.Tab_Participants, _countries.Count().ToString());
                }
                else
                {
                    return Resource.Tab_Participants;
                }
            }
        }

        /// <summary>
        /// Label for the list of countries to be merged.
        /// </summary>
        public string SelectedParticipants
        {
            get
            {
                // Needs both the full list and the selected list; otherwise the raw resource text
                // is returned.
                if (_countries != null && _SelectedCountries != null)
                {
                    return string.Format(Resource.Tab_Participants, _SelectedCountries.Count().ToString());
                }
                else
                {
                    return Resource.Tab_Participants;
                }
            }
        }

        /// <summary>
        /// Flag that indicates if a list of counties available for creating a data export is available.
        /// </summary>
        public bool IsCountrySelectedListAvailable
        {
            get
            {
                // Read by the view; true when at least one country is selected.
                return _SelectedCountries != null && _SelectedCountries.Count > 0;
            }
        }

        public bool AvailableVariablesGridSelected
        {
            get { return _AvailableVariableGridSelected; }
            // Also raises SelectedVariablesInGrid so bindings read the highlighted rows again
            // after the active grid changes.
            set { _AvailableVariableGridSelected = value; this.OnPropertyChanged("AvailableVariablesGridSelected"); this.OnPropertyChanged("SelectedVariablesInGrid"); }
        }

        public bool AvailableParticipantsGridSelected
        {
            get { return _AvailableParticipantGridSelected; }
            // Also raises SelectedParticipantsInGrid so bindings read the highlighted rows again
            // after the active grid changes.
            set { _AvailableParticipantGridSelected = value; this.OnPropertyChanged("AvailableParticipantsGridSelected"); this.OnPropertyChanged("SelectedParticipantsInGrid"); }
        }

        /// <summary>
        /// Label for the list of available variables.
        /// </summary>
        public string AvailableBackgroundScoreVariableHeader
        {
            get
            {
                // Joins two resources into one format string and fills in the list count; when the
                // list is not loaded, the default suffix is used with no count.
                return _AvailableBKScoreVariables != null ? string.Format(Resource.Tab_Variable + Resource.Tab_FileCount, _AvailableBKScoreVariables.Count) : string.Format(Resource.Tab_Variable + Resource.Tab_FileCountDefault);
            }
        }

        /// <summary>
        /// Label for the list of available variables.
        /// </summary>
        public string AvailableIDSamplingVariableHeader
        {
            get
            {
                return _AvailableIdSamplingVariables != null ? string.Format(Resource.Tab_IDSample + Resource.Tab_FileCount, _AvailableIdSamplingVariables.Count) : string.Format(Resource.Tab_IDSample + Resource.Tab_FileCountDefault);
            }
        }

        /// <summary>
        /// Label for the list of selected variables.
        /// </summary>
        public string SelectedBackgroundScoreVariableHeader
        {
            get
            {
                return _SelectedBKScoreVariables != null ? string.Format(Resource.Tab_Variable + Resource.Tab_FileCount, _SelectedBKScoreVariables.Count) : string.Format(Resource.Tab_Variable + Resource.Tab_FileCountDefault);
            }
        }

        /// <summary>
        /// Label for the list of selected variables.
        /// </summary>
        public string SelectedIDSamplingVariableHeader
        {
            get
            {
                return _SelectedIdSamplingVariables != null ? string.Format(Resource.Tab_IDSample + Resource.Tab_FileCount, _SelectedIdSamplingVariables.Count) : string.Format(Resource.Tab_IDSample + Resource.Tab_FileCountDefault);
            }
        }

        /// <summary>
        /// Flag that indicates if a list of variables available for selection is available.
        /// </summary>
        public bool IsAvailableVariableSelected
        {
            get
            {
                // True only for a non-empty available background and score list, a current file
                // type whose Selected flag is set, and the background and score tab.
                // SelectedFileType is read only after the list check, and that list is only built
                // when a file type exists.
                if (_AvailableBKScoreVariables != null && _AvailableBKScoreVariables.Count > 0 && SelectedFileType.Selected == true && _isBackgroundScoreTabSelected)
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
        /// Flag that indicates if a list of variables the user has already selected is available.
        /// </summary>
        public bool IsSelectedVariableSelected
        {
            get
            {
                // Same rule as IsAvailableVariableSelected, but for the list of already selected
                // background and score variables.
                if (_SelectedBKScoreVariables != null && _SelectedBKScoreVariables.Count > 0 && SelectedFileType.Selected == true && _isBackgroundScoreTabSelected)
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
        /// return true if a file is selected to set the allow dropping variable in the treeview in the view to true.
        /// </summary>
        public bool AllowDrop
        {
            get
            {
                // Dropping variables is allowed only on the background and score tab and only for
                // a file type marked Selected.
                if (this.SelectedFileType == null || !_isBackgroundScoreTabSelected)
                {
                    return false;
                }
                return this.SelectedFileType.Selected;
            }
        }

        /// <summary>
        /// Change button label on syntax file name.
        /// </summary>
        public string LabelDefineModify
        {
            get
            {
                // Count() on a string counts its characters, so an empty or null name shows the
                // Define label and any other name shows Modify.
                if (this._Definename == null || this._Definename.Count() == 0)
                {
                    return Resource.Button_Define;
                }
                else
                {
                    return Resource.Button_Modify;
                }
            }
        }

        /// <summary>
        /// The name of syntax file to be defined to which the merge output will be written.
        /// </summary>
        public string SyntaxFilename
        {
            get
            {
                return _Definename;
            }
            set
            {
                // The setter refreshes the step images and the start state; OnDefineSyntaxFile
                // sets it with a trailing separator.
                _Definename = value;
                this.OnPropertyChanged("SyntaxFilename");
                CheckDefinitionButtonStatus();
            }
        }

        public bool IsStartSPSSEnabled
        {
            get
            {
                // Needs an output name and at least one file type in SelectedFileTypes whose
                // Selected flag is true; for example, a name plus one checked file type enables
                // starting.
                if (_Definename == null || this._Definename.Count() == 0)
                {
                    return false;
                }

                foreach (FileType FT in this.SelectedFileTypes)
                {
                    if (FT.Selected)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// List that contains all the grids which show variables.
        /// </summary>
        public List<GridControl> VariableGrids
        {
            get
            {
                // The grid lists are plain references; the clearing helpers iterate them directly.
                return _VariableGrids;
            }
            set
            {
                _VariableGrids = value;
                this.OnPropertyChanged("VariableGrids");
            }
        }

        /// <summary>
        /// List that contains all the grids which show participants
        /// </summary>
        public List<GridControl> ParticipantsGrids
        {
            get
            {
                return _ParticipantsGrids;
            }
            set
            {
                _ParticipantsGrids = value;
                this.OnPropertyChanged("ParticipantsGrids");
            }
        }

        /// <summary>
        /// Strategy for filtering the variables related to sampling weights.
        /// </summary>
        public IFilterWeightsStrategy FilterWeightsStrategy
        {
            get
            {
                // Set from the service in the Countries reload and after the country list is
                // edited.
                return _FilterWeightsStrategy;
            }
            set
            {
                _FilterWeightsStrategy = value;
                this.OnPropertyChanged("FilterWeightsStrategy");
            }
        }

        public EnImageIndex Image1
        {
            // Depends only on a non-empty DataDirectory, and reading it may fill the path from the
            // saved value.
            get
            {
                if (DataDirectory != null && DataDirectory.Count() != 0)
                {
                    return EnImageIndex.IDBPathSelectionCorrect;
                }
                else
                {
                    return EnImageIndex.IDBPathTipSelectionError;
                }
            }
        }

        public EnImageIndex Image2
        {
            // Reports correct when step one is not yet correct or at least one country is
            // selected, so the error icon appears only once a directory is set and no country is
            // chosen. The getter raises SelectedCountries and can build that list.
            get
            {
                this.OnPropertyChanged("SelectedCountries");

                if (Image1 != EnImageIndex.IDBPathSelectionCorrect || (SelectedCountries != null && SelectedCountries.Any()))
                {
                    return EnImageIndex.PopulationTipSetCorrect;
                }
                else
                {
                    return EnImageIndex.PopulationTipSetError;
                }
            }
        }       

        public EnImageIndex Image3
        {
            // Same pattern one step later: error only when the earlier steps are correct and no
            // file type is marked Selected. Reading FileTypes can load the list.
            get
            {
                this.OnPropertyChanged("SelectedParticipantsInGrid");

                if (Image1 != EnImageIndex.IDBPathSelectionCorrect || Image2 != EnImageIndex.PopulationTipSetCorrect || FileTypes.Where(FT => FT.Selected).Any())
                {
                    return EnImageIndex.VariableTipSetCorrect;
                }
                else
                {
                    return EnImageIndex.VariableTipSetError;
                }
            }
        }

        public EnImageIndex Image4
        {
            // Correct only when the first three images are correct. Because Image2 and Image3 only
            // count as correct there when a directory is set, this means a directory, at least one
            // country and at least one selected file type.
            get
            {
                this.OnPropertyChanged("SelectedIDSamplingVariables");
                if (Image1 == EnImageIndex.IDBPathSelectionCorrect
                    && Image2 == EnImageIndex.PopulationTipSetCorrect
                    && Image3 == EnImageIndex.VariableTipSetCorrect)
                {
                    return EnImageIndex.DefineSyntaxTipSetCorrect;
                }
                else
                {
                    return EnImageIndex.DefineSyntaxTipSetError;
                }
            }
        }

        public EnImageIndex Image5
        {
            // A syntax file name makes this correct. Without a name it is an error only when the
            // first three steps are correct, so earlier gaps do not also light this icon.
            get
            {
                this.OnPropertyChanged("SyntaxFilename");

                if (SyntaxFilename != null && SyntaxFilename.Count() != 0)
                {
                    return EnImageIndex.StartTipSetCorrect;
                }
                else
                {
                    if (Image1 != EnImageIndex.IDBPathSelectionCorrect
                        || Image2 != EnImageIndex.PopulationTipSetCorrect
                        || Image3 != EnImageIndex.VariableTipSetCorrect)
                    {
                        return EnImageIndex.StartTipSetCorrect;
                    }
                    else
                    {
                        return EnImageIndex.StartTipSetError;
                    }
                }
            }
        }

        public EnImageIndex Image6
        {
            // Done when Image1 to Image3 are correct and Image5 is correct. With the first three
            // correct, Image5 is correct only when a syntax file name is set, so all four steps
            // must be finished.
            get
            {
                this.OnPropertyChanged("Image4");
                if (Image1 == EnImageIndex.IDBPathSelectionCorrect
                        && Image2 == EnImageIndex.PopulationTipSetCorrect
                        && Image3 == EnImageIndex.VariableTipSetCorrect
                        && Image5 == EnImageIndex.StartTipSetCorrect)
                {
                    return EnImageIndex.ChapterDone;
                }
                else
                {
                    return EnImageIndex.ChapterNotDone;
                }
            }
        }

        /// <summary>
        /// The title for Statistical Software.
        /// </summary>
        public string StartStatisticalSoftware
        {
            get
            {
                // Chooses the start button label by provider name: SPSSFolder, then SASFolder, and
                // any other provider falls to the Button_StartR resource.
                if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == SPSSFolder)
                {
                    return Resource.Button_StartSPSS;
                }

                else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == SASFolder)
                {
                    return Resource.Button_StartSAS;
                }
                else
                {
                    return Resource.Button_StartR;
                }
            }
        }
        /// <summary>
        /// The tooltip for Statistical Software.
        /// </summary>
        public string StartStatisticalSoftwareTooltip
        {
            get
            {
                // Tooltip chosen by the same three-way provider test as the button label.
                if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == SPSSFolder)
                {
                    return Resource.ToolTip_StartSPSS;
                }

                else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == SASFolder)
                {
                    return Resource.ToolTip_StartSAS;
                }
                else
                {
                    return Resource.ToolTip_StartR;
                }
            }
        }

        /// <summary>
        /// The tooltip define syntaxfile name for Statistical Software.
        /// </summary>
        public string DefineSyntaxFileTooltip
        {
            get
            {
                // Tooltip for the define button, chosen by the same provider test.
                if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == SPSSFolder)
                {
                    return Resource.ToolTip_SpecifyName;
                }

                else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == SASFolder)
                {
                    return Resource.ToolTip_SpecifyName_SAS;
                }
                else
                {
                    return Resource.ToolTip_SpecifyName_R;
                }
            }
        }

        public bool InitializeProcessingDone
        {
            // Read in the Studies getter to decide whether a load failure is shown in a message
            // box.
            get { return _InitializeProcessingDone; }
            set { _InitializeProcessingDone = value; }
        }

        public bool IsMELSARELStudy
        {
            get
            {
                // True for seven study IDs: DeStudy_Name, MSStudy_Name, PILStudy_Name,
                // CycleStudy_Name, CivEdStudy_Name, ASStudy_Name and ERCStudy_Name.
                if (this.SelectedStudy != null && (this.SelectedStudy.ID.Equals(DeStudy_Name) ||
                    this.SelectedStudy.ID.Equals(MSStudy_Name) || this.SelectedStudy.ID.Equals(PILStudy_Name) || this.SelectedStudy.ID.Equals(CycleStudy_Name)||
                    this.SelectedStudy.ID.Equals(CivEdStudy_Name)|| this.SelectedStudy.ID.Equals(ASStudy_Name) || this.SelectedStudy.ID.Equals(ERCStudy_Name)))
                {
                    return true;
                }

                return false;
            }
        }

        public Visibility MELSARELLogo_Visibility
        {
            get
            {
                // Visible only for a selected study that is neither in the IsMELSARELStudy set nor
                // TIPIDataExplorer_Name, so with a study selected exactly one of this and
                // StudyLogo_Visibility is visible.
                if (IsMELSARELStudy == false && this.SelectedStudy != null && !this.SelectedStudy.ID.Equals(TIPIDataExplorer_Name))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public Visibility StudyLogo_Visibility
        {
            get
            {
                // The && binds before ||, so this reads: a study in the IsMELSARELStudy set, or a
                // selected TIPIDataExplorer_Name study. With no study both logo areas are
                // collapsed.
                if (IsMELSARELStudy == true || this.SelectedStudy != null && this.SelectedStudy.ID.Equals(TIPIDataExplorer_Name))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public Visibility TIPILogo_Visibility
        {
            get
            {
                // Visible only when the selected study is TIPIDataExplorer_Name.
                if (this.SelectedStudy != null && this.SelectedStudy.ID.Equals(TIPIDataExplorer_Name))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public BitmapImage StudyLogo
        {
            get
            {
                // Returns null with no study; the code below needs a non-empty ID because it reads
                // the first character.
                if (this.SelectedStudy == null)
                {
                    return null;
                }

                // The first character of the study ID picks the logo resource key; any character
                // not listed gives null.
                string studyName = SelectedStudy.ID.Substring(0, 1);

                switch (studyName)
                {
                    // ICILS
                    case "A":
                    case "M":
                        return Application.Current.MainWindow.FindResource("Logo_ICILS") as BitmapImage;
                    case "B":
                    case "R":
                        return Application.Current.MainWindow.FindResource("Logo_B") as BitmapImage;
                    case "E":
                        return Application.Current.MainWindow.FindResource("Logo_E") as BitmapImage;
                    case "I":
                        return Application.Current.MainWindow.FindResource("Logo_I") as BitmapImage;
                    case "V":
                        return Application.Current.MainWindow.FindResource("Logo_V") as BitmapImage;
                    case "L":
                        return Application.Current.MainWindow.FindResource("Logo_L") as BitmapImage;
                    default:
                        return null;
                }
            }
        }
        #endregion // properties for selected items

        #region <Commands>
        /// <summary>
        /// Command backing fields; Initialize builds each one from a CanExecute method and an
        /// execute method defined below.
        /// </summary>
        private DelegateCommand _backCommand;
        private DelegateCommand _helpCommand;
        private DelegateCommand _selectFileCommand;
        private DelegateCommand _selectCountryCommand;
        private DelegateCommand _deselectCountryCommand;
        private DelegateCommand _selectAllCountriesCommand;
        private DelegateCommand _deselectAllCountriesCommand;
        private DelegateCommand _selectVariableCommand;
        private DelegateCommand _deselectVariableCommand;
        private DelegateCommand _selectAllVariablesCommand;
        private DelegateCommand _deselectAllVariablesCommand;
        private DelegateCommand _DefineSyntaxfileCommand;
        private DelegateCommand _EditCountryListCommand;
        private DelegateCommand _startMergeCommand;
        private DelegateCommand _NextCommand;
        private DelegateCommand _BacktoFirstTabCommand;
        private DelegateCommand _exitCommand;

        /// <summary>
        /// Each command property raises a change when reassigned so bindings pick up the instance
        /// created in Initialize.
        /// </summary>
        public DelegateCommand BackCommand
        {
            get { return _backCommand; }

            set
            {
                _backCommand = value;

                this.OnPropertyChanged("BackCommand");
            }
        }

        public DelegateCommand HelpCommand
        {
            get { return _helpCommand; }

            set
            {
                _helpCommand = value;

                this.OnPropertyChanged("HelpCommand");
            }
        }

        public DelegateCommand SelectDataDirectoryCommand
        {
            get { return _selectFileCommand; }

            set
            {
                _selectFileCommand = value;

                this.OnPropertyChanged("SelectDataDirectoryCommand");
            }
        }

        public DelegateCommand SelectCountryCommand
        {
            get { return _selectCountryCommand; }

            set
            {
                _selectCountryCommand = value;
                this.OnPropertyChanged("SelectCountryCommand");
            }
        }

        public DelegateCommand DeselectCountryCommand
        {
            get { return _deselectCountryCommand; }

            set
            {
                _deselectCountryCommand = value;
                this.OnPropertyChanged("DeselectCountryCommand");
            }
        }

        public DelegateCommand SelectAllCountriesCommand
        {
            get { return _selectAllCountriesCommand; }

            set
            {
                _selectAllCountriesCommand = value;
                this.OnPropertyChanged("SelectAllCountriesCommand");
            }
        }

        public DelegateCommand DeselectAllCountriesCommand
        {
            get { return _deselectAllCountriesCommand; }

            set
            {
                _deselectAllCountriesCommand = value;
                this.OnPropertyChanged("DeselectAllCountriesCommand");
            }
        }

        public DelegateCommand SelectVariableCommand
        {
            get { return _selectVariableCommand; }

            set
            {
                _selectVariableCommand = value;
                this.OnPropertyChanged("SelectVariableCommand");
            }
        }

        public DelegateCommand DeselectVariableCommand
        {
            get { return _deselectVariableCommand; }

            set
            {
                _deselectVariableCommand = value;
                this.OnPropertyChanged("DeselectVariableCommand");
            }
        }

        public DelegateCommand SelectAllVariablesCommand
        {
            get { return _selectAllVariablesCommand; }

            set
            {
                _selectAllVariablesCommand = value;
                this.OnPropertyChanged("SelectAllVariablesCommand");
            }
        }

        public DelegateCommand DeselectAllVariablesCommand
        {
            get { return _deselectAllVariablesCommand; }

            set
            {
                _deselectAllVariablesCommand = value;
                this.OnPropertyChanged("DeselectAllVariablesCommand");
            }
        }

        public DelegateCommand DefineSyntaxFileCommand
        {
            get { return _DefineSyntaxfileCommand; }

            set
            {
                _DefineSyntaxfileCommand = value;
                this.OnPropertyChanged("DefineSyntaxFileCommand");
            }
        }

        public DelegateCommand EditCountryListCommand
        {
            get { return _EditCountryListCommand; }

            set
            {
                _EditCountryListCommand = value;
                this.OnPropertyChanged("EditCountryListCommand");
            }
        }

        public DelegateCommand StartMergeCommand
        {
            get { return _startMergeCommand; }

            set
            {
                _startMergeCommand = value;
                this.OnPropertyChanged("StartMergeCommand");
            }
        }



        public DelegateCommand NextCommand
        {
            get { return _NextCommand; }

            set
            {
                _NextCommand = value;
                this.OnPropertyChanged("NextCommand");
            }
        }

        public DelegateCommand BackToFirstTabCommand
        {
            get { return _BacktoFirstTabCommand; }

            set
            {
                _BacktoFirstTabCommand = value;
                this.OnPropertyChanged("BackToFirstTabCommand");
            }
        }

        public DelegateCommand ExitCommand
        {
            get { return _exitCommand; }

            set
            {
                _exitCommand = value;
                this.OnPropertyChanged("ExitCommand");
            }
        }
        #endregion

        /// <summary>
        /// Apart from OnNextCommand, every CanExecute method here returns true; the execute methods
        /// do their own checks and show messages.
        /// </summary>
        private bool OnExitCommand(object o)
        {
            return true;
        }

        private void OnExit(object o)
        {
            // A NotificationScope is built with the broker and the exit text.
            new IDBAnalyzer.Shared.NotificationScope(_Context.MessageBroker, Resource.DownloadModuleView_Exit);
        }

        private bool OnBackCommand(object o)
        {
            return true;
        }

        private void OnBack(object o)
        {
            // Asks for confirmation unless OnStartMerge has set the flag; the default answer is
            // No, and choosing No leaves all state untouched.
            if (_MergeModuleStartCalledFromInit == false)
            {
                if (MessageBox.Show(Resource.Confirmation_CreateSyntax, Resource.Confirmation_Header, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                {
                    return;
                }
            }

            // reset
            SelectedPopulation = null;
            SelectedSurvey = null;
            SelectedStudy = null;
            // The service clears its file type flags before the local cache is dropped, so a later
            // reload starts with no file type selected.
            if (_FileTypes != null)
            {
                _Service.DeselectAllFileTypes();
            }
            // All data caches are dropped so returning to this module loads everything from the
            // service again.
            _countries = null;
            _SelectedCountries = null;
            _FileTypes = null;
            _studies = null;
            _SelectedBKScoreVariables = null;
            _SelectedIdSamplingVariables = null;
            _AvailableBKScoreVariables = null;
            _AvailableIdSamplingVariables = null;

            // Leaving the module is done by setting ProjectManager's selected module to "Start".
            ProjectManager.Instance.SelectedModule = "Start";

            new IDBAnalyzer.Shared.NotificationScope(_Context.MessageBroker, Resource.SP_Instructions);
        }

        private bool OnHelpCommand(object o)
        {
            return true;
        }

        private void OnHelp(object o)
        {
            // GetDirectoryName on a base directory ending in a separator, such as ...\bin\,
            // returns ...\bin, and the help path is then joined with one separator.
            string rootPath = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
            char d = Path.DirectorySeparatorChar;
            // Process.Start opens the help path with the shell's default handler for it.
            Process.Start(rootPath + d + Shared.Properties.Settings.Default.HelpDirectory);
        }

        private bool OnSelectDataDirectoryCommand(object o)
        {
            return true;
        }

        private void SelectDataDirectoryToMerge(object o)
        {
            // The chosen folder goes through the DataDirectory setter before the check, so images
            // and status are refreshed even when nothing was chosen.
            DataDirectory = CtrlUtility.GetFolder(DataDirectory, Resource.Label_SelectFolderMerge);
            if (DataDirectory == null || DataDirectory.Length == 0)
            {
                return;
            }
            // Marks countries for a service reload and drops the study cache; raising Studies
            // makes the bound getter load from the new directory and select its first study.
            _CountriesReloadNeeded = true;
            _studies = null;
            this.OnPropertyChanged("Studies");
            this.OnPropertyChanged("SelectedParticipants");
            this.OnPropertyChanged("AvailableParticipants");

            // Stored as the last path only after a non-empty folder was chosen, so the next
            // startup's DataDirectory getter returns it.
            UserReferenceContext.GetInstance().LastIDBPath = DataDirectory;
        }

        private bool OnSelectCountryCommand(object o)
        {
            return true;
        }

        /// <summary>
        /// Adds the one selected country to the SelectedCountries list.
        /// </summary>
        /// <param name="o"></param>
        private void OnSelectCountry(object o)
        {
            // Collects the IDs of the highlighted participant rows; these must come from the
            // available grid.
            List<string> list = SelectedParticipantsInGrid.Select(Country => Country.ID).ToList();

            // Shows the item warning when nothing is highlighted or the rows come from the
            // selected grid.
            if (list.Count == 0 || AvailableParticipantsGridSelected == false)
            {
                MessageBox.Show(Resource.MessageBox_Item, Resource.Error_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Add country-set to list of selected countries
            _Service.SelectCountries(list);
            // reset
            _SelectedCountries = null;
            // Both caches are nulled; with the reload flag off, Countries is rebuilt from the
            // service list, whose Selected flags now include the new countries.
            _countries = null;
            this.OnPropertyChanged("Countries");
            this.OnPropertyChanged("SelectedCountries");
            this.OnPropertyChanged("IsCountryListAvailable");
            this.OnPropertyChanged("SelectedParticipants");
            this.OnPropertyChanged("IsCountrySelectedListAvailable");
            this.OnPropertyChanged("AvailableParticipants");
            // Clears the highlight so the moved rows are not sent again by the next command.
            SelectedParticipantsInGrid.Clear();
        }

        private bool OnDeselectCountryCommand(object o)
        {
            return true;
        }

        /// <summary>
        /// Deselects one country from the SelectedCountries list.
        /// </summary>
        /// <param name="o"></param>
        private void OnDeselectCountry(object o)
        {
            // Check whether the user has selected a country
            List<string> list = SelectedParticipantsInGrid.Select(Country => Country.ID).ToList();

            // Mirror of OnSelectCountry: the highlighted rows must come from the selected grid, so
            // the flag must be false.
            if (list.Count == 0 || AvailableParticipantsGridSelected == true)
            {
                MessageBox.Show(Resource.MessageBox_Item, Resource.Error_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Remove it from list of selected countries
            _Service.DeselectCountries(list);
            // reset
            _SelectedCountries = null;
            // Same cache reset as in OnSelectCountry, after the service has cleared the flags of
            // the deselected countries.
            _countries = null;
            this.OnPropertyChanged("Countries");
            this.OnPropertyChanged("SelectedCountries");
            this.OnPropertyChanged("IsCountrySelectedListAvailable");
            this.OnPropertyChanged("AvailableParticipants");
            this.OnPropertyChanged("IsCountryListAvailable");
            this.OnPropertyChanged("SelectedParticipants");
            SelectedParticipantsInGrid.Clear();
        }

        private bool OnSelectAllCountriesCommand(object o)
        {
            return true;
        }

        private void OnSelectAllCountries(object o)
        {
            // The service marks every country as Selected; the caches are then rebuilt from it.
            _Service.SelectAllCountries();
            // reset
            _SelectedCountries = null;
            _countries = null;
            this.OnPropertyChanged("Countries");
            this.OnPropertyChanged("SelectedCountries");
            this.OnPropertyChanged("IsCountrySelectedListAvailable");
            this.OnPropertyChanged("AvailableParticipants");
            this.OnPropertyChanged("IsCountryListAvailable");
            this.OnPropertyChanged("SelectedParticipants");
        }

        private bool OnDeselectAllCountriesCommand(object o)
        {
            return true;
        }

        private void OnDeselectAllCountries(object o)
        {
            // The service clears every country's flag; afterwards SelectedCountries rebuilds empty
            // and OnNextCommand disables Next.
            _Service.DeselectAllCountries();
            // reset
            _SelectedCountries = null;
            _countries = null;
            this.OnPropertyChanged("Countries");
            this.OnPropertyChanged("SelectedCountries");
            this.OnPropertyChanged("IsCountrySelectedListAvailable");
            this.OnPropertyChanged("IsCountryListAvailable");
            this.OnPropertyChanged("AvailableParticipants");
            this.OnPropertyChanged("SelectedParticipants");
        }

        private bool OnSelectVariableCommand(object o)
        {
            return true;
        }

        private void OnSelectVariable(object o)
        {
            // Acts only on the background and score tab (index 0) with a loaded available list; on
            // the ID and sampling tab this command does nothing.
            if (SelectedIndexAvailableVariablesTab == 0 && _AvailableBKScoreVariables != null)
            {
                List<IDBFileVariable> list = SelectedVariablesInGrid.ToList<IDBFileVariable>();

                // The highlighted rows must come from the available grid; otherwise the item
                // warning is shown.
                if (list.Count == 0 || AvailableVariablesGridSelected == false)
                {
                    MessageBox.Show(Resource.MessageBox_Item, Resource.Error_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // Add variable to list of selected variables
                this._Service.SelectBackgroundAndScoreVariables(this.SelectedFileType.ID, list);
                // reset
                _AvailableBKScoreVariables = null;
                // After the service moves the variables, both background and score caches are
                // rebuilt and all four headers refreshed with the new counts.
                this.OnPropertyChanged("AvailableBackgroundScoreVariables");
                _SelectedBKScoreVariables = null;
                this.OnPropertyChanged("SelectedBackgroundScoreVariables");
                this.OnPropertyChanged("IsAvailableVariableSelected");
                this.OnPropertyChanged("IsSelectedVariableSelected");
                this.OnPropertyChanged("AvailableBackgroundScoreVariableHeader");
                this.OnPropertyChanged("SelectedBackgroundScoreVariableHeader");
                this.OnPropertyChanged("AvailableIDSamplingVariableHeader");
                this.OnPropertyChanged("SelectedIDSamplingVariableHeader");

                // Clears the highlight so the same rows are not sent again.
                SelectedVariablesInGrid.Clear();
            }

        }

        private bool OnDeselectVariableCommand(object o)
        {
            return true;
        }

        private void OnDeselectVariable(object o)
        {

            // Mirror of OnSelectVariable: tab 0 only, with rows that must come from the selected
            // grid.
            if (SelectedIndexAvailableVariablesTab == 0 && _SelectedBKScoreVariables != null)
            {
                List<IDBFileVariable> list = SelectedVariablesInGrid.ToList<IDBFileVariable>();

                if (list.Count == 0 || AvailableVariablesGridSelected == true)
                {
                    MessageBox.Show(Resource.MessageBox_Item, Resource.Error_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // Remove it from list of selected variables
                _Service.DeselectBackgroundAndScoreVariables(this.SelectedFileType.ID, list);
                // reset                
                _AvailableBKScoreVariables = null;
                // Same cache reset as in OnSelectVariable, after the service has cleared the
                // variables' Selected flags.
                this.OnPropertyChanged("AvailableBackgroundScoreVariables");
                _SelectedBKScoreVariables = null;
                this.OnPropertyChanged("SelectedBackgroundScoreVariables");
                this.OnPropertyChanged("IsAvailableVariableSelected");
                this.OnPropertyChanged("IsSelectedVariableSelected");
                this.OnPropertyChanged("AvailableBackgroundScoreVariableHeader");
                this.OnPropertyChanged("SelectedBackgroundScoreVariableHeader");
                this.OnPropertyChanged("AvailableIDSamplingVariableHeader");
                this.OnPropertyChanged("SelectedIDSamplingVariableHeader");

                SelectedVariablesInGrid.Clear();
            }

        }

        private bool OnSelectAllVariablesCommand(object o)
        {
            return true;
        }

        private void OnSelectAllVariables(object o)
        {
            // Sends the whole available list for the current file type; afterwards the available
            // list rebuilds from the service, and variables the service kept unselected stay in
            // it.
            if (SelectedIndexAvailableVariablesTab == 0 && _AvailableBKScoreVariables != null)
            {
                _Service.SelectBackgroundAndScoreVariables(this.SelectedFileType.ID, AvailableBackgroundScoreVariables.ToList<IDBFileVariable>());
                // reset                
                _AvailableBKScoreVariables = null;
                this.OnPropertyChanged("AvailableBackgroundScoreVariables");
                _SelectedBKScoreVariables = null;
                this.OnPropertyChanged("SelectedBackgroundScoreVariables");
                this.OnPropertyChanged("IsAvailableVariableSelected");
                this.OnPropertyChanged("IsSelectedVariableSelected");
                this.OnPropertyChanged("AvailableBackgroundScoreVariableHeader");
                this.OnPropertyChanged("SelectedBackgroundScoreVariableHeader");
                this.OnPropertyChanged("AvailableIDSamplingVariableHeader");
                this.OnPropertyChanged("SelectedIDSamplingVariableHeader");
            }
        }

        private bool OnDeselectAllVariablesCommand(object o)
        {
            return true;
        }

        private void OnDeselectAllVariables(object o)
        {
            // Sends the whole selected background and score list to the service for deselection,
            // then rebuilds both lists.
            if (SelectedIndexAvailableVariablesTab == 0 && _SelectedBKScoreVariables != null)
            {
                _Service.DeselectBackgroundAndScoreVariables(this.SelectedFileType.ID, SelectedBackgroundScoreVariables.ToList<IDBFileVariable>());
                // reset                               
                _AvailableBKScoreVariables = null;
                this.OnPropertyChanged("AvailableBackgroundScoreVariables");
                _SelectedBKScoreVariables = null;
                this.OnPropertyChanged("SelectedBackgroundScoreVariables");
                this.OnPropertyChanged("IsAvailableVariableSelected");
                this.OnPropertyChanged("IsSelectedVariableSelected");
                this.OnPropertyChanged("AvailableBackgroundScoreVariableHeader");
                this.OnPropertyChanged("SelectedBackgroundScoreVariableHeader");
                this.OnPropertyChanged("AvailableIDSamplingVariableHeader");
                this.OnPropertyChanged("SelectedIDSamplingVariableHeader");
            }
        }

        private bool OnNextCommand(object o)
        {
            // Next is enabled only when at least one country is selected; an unloaded selected
            // list counts as none.
            if (_SelectedCountries != null && _SelectedCountries.Count > 0)
            {
                return true;
            }

            return false;
        }


        private void OnNext(object o)
        {
            // Shows the wait cursor until the block ends, since tab 1 loads file types from the
            // service.
            using (OtherCursor.Wait)
            {
                // Dropping the file type cache makes the next read fetch a fresh list and select
                // its first entry.
                _FileTypes = null;
                this.OnPropertyChanged("FileTypes");
                this.OnPropertyChanged("Image3");
                this.OnPropertyChanged("Image4");
                this.OnPropertyChanged("Image5");
                this.OnPropertyChanged("Image6");
                this.OnPropertyChanged("StepDone");
                // Switches to the variables tab through the setter, which also refreshes the
                // status message.
                SelectedIndexMainTab = 1;
            }
        }

        private bool OnBackToFirstTabCommand(object o)
        {
            return true;
        }

        private void OnBackToFirstTab(object o)
        {
            // Going back to tab 0 only changes the index and the status text; selections are kept.
            SelectedIndexMainTab = 0;
        }

        private bool OnGoToStartMergeCommand(object o)
        {
            return true;
        }

        private void OnStartMerge(object o)
        {
            try
            {
                // Set first so a later OnBack leaves the module without a confirmation, even if
                // this merge is cancelled below.
                _MergeModuleStartCalledFromInit = true;
                string statslanguageextension = string.Empty;
                string syntaxextension = string.Empty;

                // SPSSFolder and SASFolder use the extended syntax macro extension; any other
                // provider uses MergeSyntaxMacro_FileExtension with the R output extension.
                if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == SPSSFolder)
                {
                    statslanguageextension = SPSS_Definition_Output_Syntax_FileExtension;
                    syntaxextension = ExtendedMergeSyntaxMacro_FileExtension;
                }
                else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == SASFolder)
                {
                    statslanguageextension = SAS_Definition_Output_Syntax_FileExtension;
                    syntaxextension = ExtendedMergeSyntaxMacro_FileExtension;
                }
                else
                {
                    statslanguageextension = R_Definition_Output_Syntax_FileExtension;
                    syntaxextension = MergeSyntaxMacro_FileExtension;
                }

                // Drops the trailing separator added by OnDefineSyntaxFile: a name ending in
                // \merge\ becomes ...\merge, and extensions are appended to that. A null or empty
                // name throws here, and the catch below shows the message.
                string path = SyntaxFilename.Substring(0, (SyntaxFilename.Length - 1));

                // Asks before overwriting if any of the three possible output files already
                // exists; the default answer is No, which cancels.
                if (File.Exists(path + syntaxextension) || File.Exists(path + statslanguageextension) || File.Exists(path + REPORT_FileExtension))
                {
                    // For SPSSFolder and Report the warning includes the full syntax file name;
                    // other providers get the text without the name.
                    if (MessageBox.Show(
                                    (
                                        ProjectManager.Instance.SelectedDataProvider.DataProviderName == SPSSFolder
                                        || ProjectManager.Instance.SelectedDataProvider.DataProviderName == Report
                                    )
                                ?
                                    Resource.Warning_StartMerge + System.Environment.NewLine + SyntaxFilename
                                    + System.Environment.NewLine + Resource.Warning_Continue

                                :
                                    Resource.Warning_StartMerge_SAS + System.Environment.NewLine
                                    + Resource.Warning_Continue
                                    , Resource.Warning_Title,
                                    MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                string outputFilename = path + statslanguageextension;

                // The service receives the output path first, so Merge can write to it.
                _Service.SelectOutputFile(outputFilename);
                // Creates the MergedData folder below MergeOutputDirectory; CreateDirectory leaves
                // an existing folder as it is.
                Directory.CreateDirectory(Path.Combine(ProjectManager.Instance.MergeOutputDirectory, "MergedData"));
                IDBAnalyzer.Contracts.Configuration.StudyReferenceContext.GetInstance().WriteCountryListScriptFile();

                // Same base path as above, with the macro extension chosen for the provider.
                string mergeCommandSyntax = SyntaxFilename.Substring(0, (SyntaxFilename.Length - 1)) + syntaxextension;

                _Service.Merge(mergeCommandSyntax);

                // The service's output file is saved as the last analysed file, and the user
                // configuration is written at once.
                UserReferenceContext.GetInstance().LastAnalyzeFile = _Service.OutputFile;
                UserReferenceContext.GetInstance().SaveUserConfiguration();

                // Opens the generated syntax file with the shell's default handler for its
                // extension.
                System.Diagnostics.Process.Start(mergeCommandSyntax);
            }
            catch (Exception ex)
            {
                // Any failure in the steps above is shown with its message; the start flag set at
                // the top stays set.
                MessageBox.Show(ex.Message, Resource.Error_Title);
            }
        }

        private bool OnDefineSyntaxFileCommand(object o)
        {
            return true;
        }

        private void OnDefineSyntaxFile(object o)
        {

            SaveFileDialog dialog = new SaveFileDialog();
            // File filter chosen by the same three-way provider test used elsewhere.
            dialog.Filter = (ProjectManager.Instance.SelectedDataProvider.DataProviderName == SPSSFolder) ? Resource.Label_SyntaxDataFilesSPSS : (ProjectManager.Instance.SelectedDataProvider.DataProviderName == SASFolder) ? Resource.Label_SyntaxDataFilesSAS : Resource.Label_SyntaxDataFilesR;
            // No overwrite prompt here; OnStartMerge checks for existing output files and asks
            // before merging.
            dialog.OverwritePrompt = false;
            dialog.Title = Resource.Label_SaveAsFile;
            if (SyntaxFilename != null && SyntaxFilename.Count() != 0)
            {
                dialog.FileName = System.IO.Path.GetFileNameWithoutExtension(SyntaxFilename);
            }

            // Cancelling keeps the previous name and shows an information message.
            if (dialog.ShowDialog() == true)
            {
                string directory = Path.GetDirectoryName(dialog.FileName);

                // The output directory must differ from the data directory; the comparison is a
                // plain string equality.
                if (directory == DataDirectory)
                {
                    MessageBox.Show(Resource.Information_ChoseDifferentDir, Resource.Information_OutputFiles, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                string FileName = Path.GetFileNameWithoutExtension(dialog.FileName);
                // Builds a folder-style path from the chosen file. Picking merge.ext in folder D
                // gives D\merge\, MergeOutputDirectory becomes D\merge, and OnStartMerge later
                // writes D\merge plus extensions.
                string Definename = directory + Path.DirectorySeparatorChar + FileName + Path.DirectorySeparatorChar;
                // A name with invalid characters clears both the syntax name and the output
                // directory, which puts the step images back to their error state.
                if (IDBAnalyzer.Contracts.Helper.FileUtility.CheckFilename(FileName)) // Check for invalid characters
                {
                    SyntaxFilename = Definename;
                    ProjectManager.Instance.MergeOutputDirectory = System.IO.Path.GetDirectoryName(SyntaxFilename);
                }
                else
                {
                    SyntaxFilename = string.Empty;
                    ProjectManager.Instance.MergeOutputDirectory = string.Empty;
                }
            }
            else
            {
                MessageBox.Show(Resource.Information_NoOutputFiles, Resource.Information_OutputFiles, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            // Labels, images and the start state are refreshed on every path, including cancel.
            this.OnPropertyChanged("LabelDefineModify");
            this.OnPropertyChanged("SyntaxFilename");
            this.CheckDefinitionButtonStatus();

        }

        private bool OnEditCountryListCommand(object o)
        {
            return true;
        }

        private void OnEditCountryList(object o)
        {
            // Opens the country list editor as a modal dialog owned by the main window.
            EditCountryListDialog countryListEditor = new EditCountryListDialog();
            countryListEditor.Owner = Application.Current.MainWindow;
            EditCountryListDialogViewModel countryEditorViewModel = new EditCountryListDialogViewModel();
            countryListEditor.DataContext = countryEditorViewModel;
            countryListEditor.ShowDialog();

            if (countryListEditor.DialogResult == true)
            {
                // On OK the edited countries become the shared reference list in
                // StudyReferenceContext.
                StudyReferenceContext.GetInstance().CountriesReference = countryEditorViewModel.Countries;

                // Update counties
                if (DataDirectory != null && DataDirectory.Count() > 0)
                {
                    // Replays the selection chain in the service (directory, study, survey,
                    // population) so the country list reflects the edited reference. It needs a
                    // selected study, survey and population whenever a directory is set.
                    this._Service.InitIDB(this.DataDirectory);
                    this._Service.SelectStudy(SelectedStudy.ID);
                    this._Service.SelectSurvey(SelectedSurvey.ID);
                    _countries = _Service.SelectPopulation(SelectedPopulation.ID);
                    FilterWeightsStrategy = _Service.GetFilterWeightsStrategy();
                    // Only the selected list is invalidated; _countries was already replaced
                    // directly above.
                    _SelectedCountries = null;
                    this.OnPropertyChanged("Countries");
                    this.OnPropertyChanged("SelectedCountries");
                    this.OnPropertyChanged("IsCountryListAvailable");
                    this.OnPropertyChanged("SelectedParticipants");
                }
            }
        }
        #region Drag and Drop

        /// <summary>
        /// Double-click version of OnSelectCountry without the grid and empty-selection checks; an
        /// empty highlight passes an empty list to the service.
        /// </summary>
        public void DoubleClickCountry()
        {
            List<string> list = SelectedParticipantsInGrid.Select(Country => Country.ID).ToList();

            _Service.SelectCountries(list);
            // reset
            _SelectedCountries = null;
            _countries = null;
            this.OnPropertyChanged("Countries");
            this.OnPropertyChanged("SelectedParticipants");
            this.OnPropertyChanged("AvailableParticipants");
            this.OnPropertyChanged("SelectedCountries");
            this.OnPropertyChanged("IsCountryListAvailable");
            this.OnPropertyChanged("IsCountrySelectedListAvailable");
            SelectedParticipantsInGrid.Clear();
        }

        public void DoubleClickDeselectedCountry()
        {
            // Double-click version of OnDeselectCountry without the grid checks.
            List<string> list = SelectedParticipantsInGrid.Select(Country => Country.ID).ToList();

            _Service.DeselectCountries(list);

            // reset
            _SelectedCountries = null;
            _countries = null;
            this.OnPropertyChanged("Countries");
            this.OnPropertyChanged("SelectedParticipants");
            this.OnPropertyChanged("AvailableParticipants");
            this.OnPropertyChanged("SelectedCountries");
            this.OnPropertyChanged("IsCountryListAvailable");
            this.OnPropertyChanged("IsCountrySelectedListAvailable");
            SelectedParticipantsInGrid.Clear();
        }

        public void DoubleClickVariable()
        {
            // Double-click select also requires the current file type to be marked Selected,
            // besides tab 0 and a loaded available list.
            if (SelectedIndexAvailableVariablesTab == 0 && _AvailableBKScoreVariables != null && this.SelectedFileType.Selected)
            {
                List<IDBFileVariable> list = SelectedVariablesInGrid.ToList<IDBFileVariable>();

                _Service.SelectBackgroundAndScoreVariables(this.SelectedFileType.ID, list);
                // reset
                _AvailableBKScoreVariables = null;
                this.OnPropertyChanged("AvailableBackgroundScoreVariables");
                _SelectedBKScoreVariables = null;
                this.OnPropertyChanged("SelectedBackgroundScoreVariables");
                this.OnPropertyChanged("IsAvailableVariableSelected");
                this.OnPropertyChanged("IsSelectedVariableSelected");
                this.OnPropertyChanged("AvailableBackgroundScoreVariableHeader");
                this.OnPropertyChanged("SelectedBackgroundScoreVariableHeader");
                this.OnPropertyChanged("AvailableIDSamplingVariableHeader");
                this.OnPropertyChanged("SelectedIDSamplingVariableHeader");
                SelectedVariablesInGrid.Clear();
            }
        }

        public void DoubleClickDeselectedVariable()
        {
            // Same conditions as DoubleClickVariable, for moving variables back out of the
            // selected list.
            if (SelectedIndexAvailableVariablesTab == 0 && _SelectedBKScoreVariables != null && this.SelectedFileType.Selected)
            {
                List<IDBFileVariable> list = SelectedVariablesInGrid.ToList<IDBFileVariable>();

                // If any highlighted item is an ID variable group, the whole double-click is
                // ignored and nothing is deselected.
                if (list.Any(Id => Id.IsIDVariableGroup))
                {
                    return;
                }

                _Service.DeselectBackgroundAndScoreVariables(this.SelectedFileType.ID, list);

                // reset
                _AvailableBKScoreVariables = null;
                this.OnPropertyChanged("AvailableBackgroundScoreVariables");
                _SelectedBKScoreVariables = null;
                this.OnPropertyChanged("SelectedBackgroundScoreVariables");
                this.OnPropertyChanged("IsAvailableVariableSelected");
                this.OnPropertyChanged("IsSelectedVariableSelected");
                this.OnPropertyChanged("AvailableBackgroundScoreVariableHeader");
                this.OnPropertyChanged("SelectedBackgroundScoreVariableHeader");
                this.OnPropertyChanged("AvailableIDSamplingVariableHeader");
                this.OnPropertyChanged("SelectedIDSamplingVariableHeader");
                SelectedVariablesInGrid.Clear();
            }
        }

        public void ShowDetails(out IDBFileVariable selectedvariable, out IVariableInfo gettype)
        {
            // Takes the first highlighted variable and looks up its info in the current file type;
            // it needs at least one highlighted row.
            selectedvariable = SelectedVariablesInGrid.FirstOrDefault();
            gettype = SelectedFileType.GetVariableInfo(selectedvariable.Name);
        }

        #endregion

        /// <summary>
        /// Initializes this module. Use this to set the ApplicationContext for starting point.
        /// 
        /// Method is called by the ModuleService (ModuleService.Initialize()) after the module has been loaded.
        /// </summary>
        /// <param name="context">The IApplicationContext that contains application-level information such as application-needs and feature compatibility.</param>
        public void Initialize(IApplicationContext context)
        {
            // Resource lookups in this module are fixed to en-US.
            LANTENOR.IDBAnalyzer.MergeModule.Properties.Resource.Culture = new System.Globalization.CultureInfo("en-US");
            _Context = context;               
            this.InitializeProcessingDone = false;
            // Retrieve and initialize the IModuleService
            IModuleService moduleService = context.ServicePool.GetService<IModuleService>();

            // The merge service comes from the factory; everything that loads data goes through
            // this instance.
            this._Service = ServiceFactory.CreateService<IMergeModuleService>();                      

            // Each command pairs a CanExecute method with its handler; only NextCommand has a real
            // CanExecute condition.
            this.BackCommand = new DelegateCommand(this.OnBackCommand, this.OnBack);
            this.HelpCommand = new DelegateCommand(this.OnHelpCommand, this.OnHelp);
            this.SelectCountryCommand = new DelegateCommand(this.OnSelectCountryCommand, this.OnSelectCountry);
            this.SelectAllCountriesCommand = new DelegateCommand(this.OnSelectAllCountriesCommand, this.OnSelectAllCountries);
            this.DeselectCountryCommand = new DelegateCommand(this.OnDeselectCountryCommand, this.OnDeselectCountry);
            this.DeselectAllCountriesCommand = new DelegateCommand(this.OnDeselectAllCountriesCommand, this.OnDeselectAllCountries);
            this.SelectDataDirectoryCommand = new DelegateCommand(this.OnSelectDataDirectoryCommand, this.SelectDataDirectoryToMerge);
            this.SelectVariableCommand = new DelegateCommand(this.OnSelectVariableCommand, this.OnSelectVariable);
            this.SelectAllVariablesCommand = new DelegateCommand(this.OnSelectAllVariablesCommand, this.OnSelectAllVariables);
            this.DeselectVariableCommand = new DelegateCommand(this.OnDeselectVariableCommand, this.OnDeselectVariable);
            this.DeselectAllVariablesCommand = new DelegateCommand(this.OnDeselectAllVariablesCommand, this.OnDeselectAllVariables);
            this.EditCountryListCommand = new DelegateCommand(this.OnEditCountryListCommand, this.OnEditCountryList);
            this.ExitCommand = new DelegateCommand(this.OnExitCommand, this.OnExit);
            this.DefineSyntaxFileCommand = new DelegateCommand(this.OnDefineSyntaxFileCommand, this.OnDefineSyntaxFile);
            this.StartMergeCommand = new DelegateCommand(this.OnGoToStartMergeCommand, this.OnStartMerge);
            this.NextCommand = new DelegateCommand(this.OnNextCommand, this.OnNext);
            this.BackToFirstTabCommand = new DelegateCommand(this.OnBackToFirstTabCommand, this.OnBackToFirstTab);

            // Clears sorting and filters on any grids already registered.
            this.ClearFilterResetColumnSortingParticipantsGrids();
            this.ClearFilterResetColumnSortingVariableGrids();
            // Sets the main tab to 0 with CalledFromInitialize raised; since the index is 0 the
            // file type reset branch does not run.
            this.CalledFromInitialize = true;
            this.SelectedIndexMainTab = 0;
            this.CalledFromInitialize = false;
            this.TriggeredByUser = true;
            // Cleared so that leaving the module asks for confirmation until a merge has been
            // started.
            _MergeModuleStartCalledFromInit = false;

            // These notifications let bindings read the lazy properties, which loads the saved
            // directory and its studies while InitializeProcessingDone is still false.
            this.OnPropertyChanged("DataDirectory");
            this.OnPropertyChanged("Studies");
            this.OnPropertyChanged("CountryGridDisplay");
            this.OnPropertyChanged("Image4");
            this.OnPropertyChanged("Image5");
            this.OnPropertyChanged("Image6");
            this.OnPropertyChanged("Image1");
            this.OnPropertyChanged("SelectedVariables");
            // From here on, a failed study load is also shown in a message box.
            this.InitializeProcessingDone = true;
        }

        /// <summary>
        /// Returns this module user interface.
        /// 
        /// Method is called by the RegionManagerService (ModuleService.LoadModuleUI()) to get a reference of this module user interface used for the application presentation.
        /// </summary>
        /// <returns>A reference of the user control that represents the module's user interface.</returns>
        public UserControl GetView()
        {
            // The view is built once through ViewFactory and bound to this instance; later calls
            // return the same control.
            if (this._mergemoduleview == null)
            {
                this._mergemoduleview = ViewFactory.CreateView<MergeModuleService>() as UserControl;
                this._mergemoduleview.DataContext = this;
            }

            return this._mergemoduleview;
        }

        public bool Terminate()
        {
            // Saves the user configuration, then clears the broker message when a context exists;
            // it returns true in every case.
            UserReferenceContext.GetInstance().SaveUserConfiguration();
            if (_Context != null)
            {
                new IDBAnalyzer.Shared.NotificationScope(this._Context.MessageBroker, string.Empty);
            }
            return true;
        }

        /// <summary> Exposed code for KeyboardHandling for entire screen </summary>
        public void FileTypesHyperlinkSelectionChanged(ListBox lb, string selectedHyperlink)
        {
            // Makes current the first file type in the list box whose Name matches the clicked
            // link; with no match the current one stays.
            foreach (FileType Selectedfile in lb.Items)
            {
                if (Selectedfile.Name == selectedHyperlink)
                {
                    this.SelectedFileType = Selectedfile;
                    break;
                }
            }
            this.OnPropertyChanged("Image3");
        }

        /// <summary> Exposed code for KeyboardHandling for entire screen </summary>
        public void FileTypesSelectionChanged(ListBox lb)
        {
            // Compares the mirror with the list box to find the change. With {A, B} before and {A}
            // now, 2 > 1, so B, the removed item, becomes current.
            if (SelectedFileTypes.Count > lb.SelectedItems.Count) //deselecting a Filetype
            {
                foreach (FileType addedFile in this.SelectedFileTypes)
                {
                    if (!lb.SelectedItems.Contains(addedFile))
                    {
                        this.SelectedFileType = addedFile;
                        break;
                    }
                }
            }
            // With {A} before and {A, C} now, 1 < 2, so C, the newly added item, becomes current.
            if (SelectedFileTypes.Count < lb.SelectedItems.Count) // selecting a Filetype
            {
                foreach (FileType selectedFile in lb.SelectedItems)
                {
                    if (!SelectedFileTypes.Contains(selectedFile))
                    {
                        this.SelectedFileType = selectedFile;
                        break;
                    }
                }
            }
            // The mirror is rebuilt from the list box after the comparison, so the next call
            // compares against this state.
            SelectedFileTypes.Clear();
            foreach (FileType addedFile in lb.SelectedItems)
            {
                SelectedFileTypes.Add(addedFile);
            }
            this.OnPropertyChanged("Image3");
            this.OnPropertyChanged("SyntaxFilename");
            this.OnPropertyChanged("IsStartSPSSEnabled");
        }
        public void ShowVariableDetails()
        {
            // For a variable group, details are shown for its first member's name; otherwise for
            // the variable itself. At least one highlighted row is needed.
            IDBFileVariable selectedIDBVariable = SelectedVariablesInGrid.FirstOrDefault();
            IDBFileVariableGroup idBFileVariableGroup = selectedIDBVariable as IDBFileVariableGroup;
            string varname = string.Empty;
            if (idBFileVariableGroup != null) { varname = idBFileVariableGroup.VariableGroup[0].Name; }
            else { varname = selectedIDBVariable.Name; }
            IVariableInfo selectedVariableInfo = SelectedFileType.GetVariableInfo(varname);

            VariableDetailsDialog variableDetailsDialog = new VariableDetailsDialog
            {
                Owner = Application.Current.MainWindow
            };
            // The dialog view model gets both the highlighted item and the variable info looked up
            // from the current file type.
            VariableDetailsDialogViewModel variableDetailsDialogViewModel = new VariableDetailsDialogViewModel(selectedIDBVariable, selectedVariableInfo);
            variableDetailsDialog.DataContext = variableDetailsDialogViewModel;

            variableDetailsDialog.ShowDialog();
        }

        public bool CheckVariableSelection()
        {
            // Asks only when a selected variable list is loaded and not empty; lists that are not
            // loaded count as empty.
            if ((this._SelectedBKScoreVariables != null && _SelectedBKScoreVariables.Count > 0) ||
                (this._SelectedIdSamplingVariables != null && _SelectedIdSamplingVariables.Count > 0))
            {
                // The default answer is Yes, which returns true and lets the caller leave the
                // variable section.
                if (MessageBox.Show(Resource.Confirmation_LeavingVariableSection,
                        Resource.Confirmation_Header,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question,
                        MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            // Selection empty
            return true;
        }

        public bool CheckParticipantSelection()
        {

            // Warns and returns false when no countries are selected or the selected list is not
            // loaded.
            if (_SelectedCountries == null || _SelectedCountries.Count == 0)
            {
                MessageBox.Show(Resource.MessageBox_SelectParticipants, Resource.Error_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            return true;

        }

        #region Private methods
        private void ClearFilterResetColumnSortingParticipantsGrids()
        {

            // Clears sorting and filter text on every registered participants grid.
            foreach (GridControl gridControl in _ParticipantsGrids)
            {
                gridControl.ClearSorting();
                gridControl.FilterString = string.Empty;
            }
        }

        private void ClearFilterResetColumnSortingVariableGrids()
        {

            // Same reset for the variable grids; it is called when the file type changes and
            // during Initialize.
            foreach (GridControl gridControl in this.VariableGrids)
            {
                gridControl.ClearSorting();
                gridControl.FilterString = string.Empty;
            }
        }

        void NextButtonClickScreenUpdateHandling()
        {
            // Builds the broker status text from the survey name, the population name and, on tab
            // 1, the file type name.
            string studyname = string.Empty, gradename = string.Empty, datafilename = string.Empty;
            // Reading Surveys and Populations can trigger their lazy loads, which may select first
            // entries and call back into this method.
            if (this._SelectedSurvey != null && Surveys != null)
            {
                if (Surveys.Where(Survey => Survey.ID == _SelectedSurvey.ID).Any())
                {
                    studyname = Surveys.Where(Survey => Survey.ID == _SelectedSurvey.ID).FirstOrDefault().Name;
                }
            }

            // The population name is looked up only while the grade is visible, so for
            // hidden-grade studies gradename stays empty and the no-grade message is sent.
            if (IsGradeVisible == true && _SelectedPopulation != null && Populations != null)
            {
                if (Populations.Where(Grade => Grade.ID == _SelectedPopulation.ID).Any())
                {
                    gradename = Populations.Where(Grade => Grade.ID == _SelectedPopulation.ID).FirstOrDefault().Name;
                }
            }

            // The data file name is included only on main tab 1.
            if (this._SelectedFileType != null && this.SelectedIndexMainTab == 1)
            {
                datafilename = (this._SelectedFileType.Name);
            }

            // Three outcomes: no directory or no survey name gives the no-data text; no population
            // name gives the no-grade text with the survey; otherwise the full text includes
            // survey, population and file.
            if (DataDirectory == string.Empty || studyname == string.Empty)
            {
                new IDBAnalyzer.Shared.NotificationScope(this._Context.MessageBroker, (string.Format(Resource.MessageBroker_ErrorNoData, ProjectManager.Instance.SelectedDataProvider.DataProviderName)));
            }

            else if (gradename == string.Empty)
            {
                new IDBAnalyzer.Shared.NotificationScope(this._Context.MessageBroker, (string.Format(Resource.MessageBroker_ErrorNoGrade, ProjectManager.Instance.SelectedDataProvider.DataProviderName, studyname, Environment.UserName, datafilename)));
            }
            else
            {
                new IDBAnalyzer.Shared.NotificationScope(this._Context.MessageBroker, (string.Format(Resource.MessageBroker_SelectSyntaxFile, ProjectManager.Instance.SelectedDataProvider.DataProviderName, studyname, gradename, Environment.UserName, datafilename)));
            }
        }

        /// <summary>
        /// Refreshes the step images; images 4 to 6 and the start state are raised only on main tab
        /// 1, where they are shown.
        /// </summary>
        void CheckDefinitionButtonStatus()
        {
            this.OnPropertyChanged("Image2");
            this.OnPropertyChanged("Image3");
            if (SelectedIndexMainTab == 1)
            {
                this.OnPropertyChanged("Image4");
                this.OnPropertyChanged("Image5");
                this.OnPropertyChanged("Image6");
                this.OnPropertyChanged("IsStartSPSSEnabled");
            }
        }
        #endregion
    }
}
