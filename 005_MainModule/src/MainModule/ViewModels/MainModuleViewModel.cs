using LANTENOR.IDBAnalyzer.Contracts;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Shared;
using LANTENOR.IDBAnalyzer.Shared.BaseClasses;
using LANTENOR.IDBAnalyzer.Shared.DPEngine;
using LANTENOR.IDBAnalyzer.MainModule.Views;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using System.Diagnostics;
using System.IO;
using LANTENOR.IDBAnalyzer.MainModule.Conversion;
using LANTENOR.IDBAnalyzer.MainModule.Conversion.Views;
using LANTENOR.IDBAnalyzer.Shared.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Model;
using LANTENOR.IDBAnalyzer.Contracts.Configuration;

namespace LANTENOR.IDBAnalyzer.MainModule.ViewModels
{
    [ModuleExport("MainModuleViewModel", "Main Module", "")]
    public class MainModuleViewModel : ModelBase, IModule
    {
        /// <summary>
        /// The user control
        /// </summary>
        private UserControl _myView;
        /// <summary>
        /// The reference to the application context
        /// </summary>
        private IApplicationContext _context;
        #region storing of the current communication status of the application

        /// <summary>
        /// The enum of the selection status
        /// communication status
        /// </summary>
        private ESelectionStatisticalSoftware _enumStatisticalSoftware;
        /// <summary>
        /// The flag whether the SPSS is selected
        /// </summary>
        private Boolean _spssSelected;
        /// <summary>
        /// The flag whether the SAS is selected
        /// </summary>
        private Boolean _sasSelected;

        /// <summary>
        /// The flag whether the R is selected
        /// </summary>
        private Boolean _rSelected;

        #endregion

        /// <summary>
        /// The command for opening analysis module
        /// </summary>
        private DelegateCommand _openAnalysisModuleCommand;
        /// <summary>
        /// The command for opening merge module
        /// </summary>
        private DelegateCommand _openMergeModuleCommand;
        /// <summary>
        /// The command for converting SPSS to R
        /// </summary>
        private DelegateCommand _convertSPSSToRCommand;
        /// <summary>
        /// The command for opening the online help
        /// </summary>
        private DelegateCommand _helpCommand;
        /// <summary>
        /// The command for opening the sample files
        /// </summary>
        private DelegateCommand _sampleFilesCommand;
        /// <summary>
        /// The command for closing the dialog window
        /// </summary>
        private DelegateCommand _exitCommand;


        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        public MainModuleViewModel()
        {

        }

        #endregion


        #region properties

        /// <summary>
        /// The enum for the selection status statstical software
        /// </summary>
        /// <value>
        /// The Enum
        /// </value>
        public ESelectionStatisticalSoftware EnumStatisticalSoftware
        {
            get { return _enumStatisticalSoftware; }
            // Keeps exactly one of the three flags true for the three known values. Any other
            // value leaves the flags as they were. The change notification is raised even when the
            // value is unchanged.
            set
            {
                _enumStatisticalSoftware = value;

                switch (_enumStatisticalSoftware)
                {
                    // The chosen flag is set first, so its setter can switch the data provider
                    // before the other flags are cleared. Setting a flag to false never touches
                    // the provider.
                    case ESelectionStatisticalSoftware.SPSS:
                        IsSPSS_Selected = true;
                        IsSAS_Selected = false;
                        IsR_Selected = false;

                        break;
                    case ESelectionStatisticalSoftware.SAS:
                        IsSAS_Selected = true;
                        IsSPSS_Selected = false;
                        IsR_Selected = false;

                        break;
                    case ESelectionStatisticalSoftware.R:
                        IsR_Selected = true;
                        IsSAS_Selected = false;
                        IsSPSS_Selected = false;

                        break;
                }


                OnPropertyChanged("EnumStatisticalSoftware");

            }
        }

        /// <summary>
        /// The flag whether the SPSS is selected
        /// </summary>
        /// <value>
        /// The Boolean value
        /// </value>
        public Boolean IsSPSS_Selected
        {
            get { return _spssSelected; }
            set
            {
                _spssSelected = value;
                // Only true has an effect beyond storing the flag. Clearing it keeps the current
                // provider.
                if (_spssSelected)
                {
                    // A new engine is created and started only when no provider is set or a
                    // different one is. Selecting the current provider again keeps its running
                    // engine.
                    if (ProjectManager.Instance.SelectedDataProvider == null
                        || (ProjectManager.Instance.SelectedDataProvider != null
                       && ProjectManager.Instance.SelectedDataProvider.DataProviderName != Resource.DataProvider_SPSS))
                    {
                        //create new instance of the SPSSDataProvider
                        ISPSSDataProcessingEngine spssDataProcessingEngine = new SpssDataProcessingEngine();
                        //start the SPSSDataProcessingEngine
                        spssDataProcessingEngine.Start();

                        //sets the instance of the DataProviderEngine
                        ProjectManager.Instance.SelectedDataProvider =
                            new DataProviderModel(Resource.DataProvider_SPSS, spssDataProcessingEngine);

                        UserReferenceContext.GetInstance().SelectedStatisticalSoftware = Resource.DataProvider_SPSS;

                        // Saved at once, so the choice persists even if Terminate is never
                        // reached.
                        UserReferenceContext.GetInstance().SaveUserConfiguration();
                    }
                }

                OnPropertyChanged("IsSPSS_Selected");
            }
        }

        /// <summary>
        /// The flag whether the SAS is selected
        /// </summary>
        /// <value>
        /// The Boolean value
        /// </value>
        public Boolean IsSAS_Selected
        {
            get { return _sasSelected; }
            set
            {
                _sasSelected = value;
                // Same rule as the SPSS setter: only true switches the provider, and only when the
                // current one differs.
                if (_sasSelected)
                {
                    if (ProjectManager.Instance.SelectedDataProvider == null
                        || (ProjectManager.Instance.SelectedDataProvider != null
                       && ProjectManager.Instance.SelectedDataProvider.DataProviderName != Resource.DataProvider_SAS))
                    {
                        //create new instance of the SASDataProvider
                        ISASDataProcessingEngine sasDataProcessingEngine = new SasDataProcessingEngine();
                        //start the SASDataProcessingEngine
                        sasDataProcessingEngine.Start();

                        //sets the instance of the DataProviderEngine
                        ProjectManager.Instance.SelectedDataProvider =
                            new DataProviderModel(Resource.DataProvider_SAS, sasDataProcessingEngine);

                        UserReferenceContext.GetInstance().SelectedStatisticalSoftware = Resource.DataProvider_SAS;

                        UserReferenceContext.GetInstance().SaveUserConfiguration();
                    }
                }

                OnPropertyChanged("IsSAS_Selected");
            }
        }

        /// <summary>
        /// The flag whether the R is selected
        /// </summary>
        /// <value>
        /// The Boolean value
        /// </value>
        public Boolean IsR_Selected
        {
            get { return _rSelected; }
            set
            {
                _rSelected = value;
                // Same rule as the SPSS setter: only true switches the provider, and only when the
                // current one differs.
                if (_rSelected)
                {
                    if (ProjectManager.Instance.SelectedDataProvider == null
                        || (ProjectManager.Instance.SelectedDataProvider != null
                       && ProjectManager.Instance.SelectedDataProvider.DataProviderName != Resource.DataProvider_R))
                    {
                        //create new instance of the RDataProvider
                        IRDataProcessingEngine rDataProcessingEngine = new RDataProcessingEngine();
                        //start the RDataProcessingEngine
                        rDataProcessingEngine.Start();

                        //sets the instance of the DataProviderEngine
                        ProjectManager.Instance.SelectedDataProvider =
                            new DataProviderModel(Resource.DataProvider_R, rDataProcessingEngine);

                        UserReferenceContext.GetInstance().SelectedStatisticalSoftware = Resource.DataProvider_R;

                        UserReferenceContext.GetInstance().SaveUserConfiguration();
                    }
                }

                OnPropertyChanged("IsR_Selected");
            }
        }

        #region Command properties
        /// <summary>
        ///     The command for opening analysis module
        /// </summary>
        /// <value>The command</value>
        public DelegateCommand OpenAnalysisModuleCommand
        {
            get { return _openAnalysisModuleCommand; }
            set
            {
                _openAnalysisModuleCommand = value;
                OnPropertyChanged("OpenAnalysisModuleCommand");
            }
        }

        /// <summary>
        ///     The command for opening merge module
        /// </summary>
        /// <value>The command</value>
        public DelegateCommand OpenMergeModuleCommand
        {
            get { return _openMergeModuleCommand; }
            set
            {
                _openMergeModuleCommand = value;
                OnPropertyChanged("OpenMergeModuleCommand");
            }
        }

        /// <summary>
        ///     The command for converting SPSS to R
        /// </summary>
        /// <value>The command</value>
        public DelegateCommand ConvertSPSSToRCommand
        {
            get { return _convertSPSSToRCommand; }
            set
            {
                _convertSPSSToRCommand = value;
                OnPropertyChanged("ConvertSPSSToRCommand");
            }
        }

        /// <summary>
        ///     The command for opening the online help
        /// </summary>
        /// <value>The command</value>
        public DelegateCommand HelpCommand
        {
            get { return _helpCommand; }
            set
            {
                _helpCommand = value;
                OnPropertyChanged("HelpCommand");
            }
        }

        /// <summary>
        ///     The command for opening the sample files
        /// </summary>
        /// <value>The command</value>
        public DelegateCommand SampleFilesCommand
        {
            get { return _sampleFilesCommand; }
            set
            {
                _sampleFilesCommand = value;
                OnPropertyChanged("SampleFilesCommand");
            }
        }

        /// <summary>
        ///     The command for closing the dialog window
        /// </summary>
        /// <value>The command</value>
        public DelegateCommand ExitCommand
        {
            get { return _exitCommand; }
            set
            {
                _exitCommand = value;
                OnPropertyChanged("ExitCommand");
            }
        }
        #endregion

        #endregion

        #region methods

        /// <summary>
        /// Initialize the ViewModel
        /// </summary>
        /// <param name="context"></param>
        public void Initialize(IApplicationContext context)
        {

            this._context = context;

            // Every CanExecute here returns true, so these commands are always enabled.
            ConvertSPSSToRCommand = new DelegateCommand(
                 m => OnConvertSPSSInputCanExecute(),
                 m => OnConvertSPSSToR());

            OpenAnalysisModuleCommand = new DelegateCommand(
                m => OpenAnalysisModuleCanExecute(),
                m => OnOpenAnalysisModule());

            OpenMergeModuleCommand = new DelegateCommand(
                 m => OpenMergeModuleCanExecute(),
                 m => OnOpenMergeModule());

            HelpCommand = new DelegateCommand(
                m => Help_CanExecute(),
                m => OnHelp());

            SampleFilesCommand = new DelegateCommand(
                m => SampleFiles_CanExecute(),
                m => OnSampleFiles());

            ExitCommand = new DelegateCommand(
                (o => OnClose_CanExecute()), (o => OnClose()));

            // Restores the stored choice. An empty value defaults to SPSS; a null or any
            // unrecognised value falls through to R.
            string temp = UserReferenceContext.GetInstance().SelectedStatisticalSoftware;

            if (temp == Resource.DataProvider_SAS)
            {
                // Assigning the property runs the flag setters, so Initialize can start a data
                // engine and save the user configuration.
                EnumStatisticalSoftware = ESelectionStatisticalSoftware.SAS;
            }
            else if (temp == String.Empty || temp == Resource.DataProvider_SPSS)
            {
                EnumStatisticalSoftware = ESelectionStatisticalSoftware.SPSS;
            }
            else
            {
                EnumStatisticalSoftware = ESelectionStatisticalSoftware.R;
            }

        }

        /// <summary>
        /// Gets the View
        /// </summary>
        /// <returns></returns>
        public UserControl GetView()
        {
            // Created on the first call and reused afterwards, bound to this instance.
            if (_myView == null)
            {
                _myView = new MainModuleView
                {
                    DataContext = this
                };
            }
            return _myView;
        }

        /// <summary>
        /// Terminates the Module
        /// </summary>
        /// <returns></returns>
        public bool Terminate()
        {
            // Checked in the order SPSS, SAS, R; when no flag is true, R is stored. Always returns
            // true.
            if (IsSPSS_Selected)
            {
                UserReferenceContext.GetInstance().SelectedStatisticalSoftware = Resource.DataProvider_SPSS;
            }
            else if (IsSAS_Selected)
            {
                UserReferenceContext.GetInstance().SelectedStatisticalSoftware = Resource.DataProvider_SAS;
            }
            else
            {
                UserReferenceContext.GetInstance().SelectedStatisticalSoftware = Resource.DataProvider_R;
            }

            UserReferenceContext.GetInstance().SaveUserConfiguration();

            return true;
        }

        /// <summary>
        ///     Determines if the state of the application allows the merge module to be used
        /// </summary>
        /// <returns><c>true</c>, if the given state allows to merge files</returns>
        private bool OpenMergeModuleCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Opens the merge module.
        /// </summary>
        private void OnOpenMergeModule()
        {
            // The created instance is not kept.
            new NotificationScope(_context.MessageBroker, "OpenMergeModuleView");

        }

        /// <summary>
        ///     Determines if the state of the application allows the analysis module to be used
        /// </summary>
        /// <returns><c>true</c>, if the given state allows to analyze file</returns>
        private bool OpenAnalysisModuleCanExecute()
        {
            return true;
        }

        /// <summary>
        /// Opens the analysis module.
        /// </summary>
        private void OnOpenAnalysisModule()
        {
            new NotificationScope(_context.MessageBroker, "OpenAnalysisModuleView");

        }

        /// <summary>
        /// SPSS input output module to convert SPSS to R
        /// </summary>
        private bool OnConvertSPSSInputCanExecute()
        {
            return true;
        }

        /// <summary>
        /// SPSS input output module to convert SPSS to R
        /// </summary>
        private void OnConvertSPSSToR()
        {
            // A fresh view model for every open, so no state carries over between conversions.
            // ShowDialog blocks until the dialog closes.
            var viewModel = new ConversionViewModel();

            var dialog = new RConversionDialog()
            {
                DataContext = viewModel,
                Owner = Application.Current.MainWindow
            };
            dialog.ShowDialog();
        }

        /// <summary>
        ///     Determines if the state of the application allows the help command to be used
        /// </summary>
        /// <returns><c>true</c>, if the given state allows to read the help command</returns>
        private bool Help_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Opens the help
        /// </summary>
        private void OnHelp()
        {
            // BaseDirectory ends with a separator, so GetDirectoryName strips only that, e.g.
            // "C:\App\" gives "C:\App".
            string directory = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory); // Applicationpath
            Char seperator = Path.DirectorySeparatorChar;

            Process.Start(directory + seperator + Shared.Properties.Settings.Default.HelpDirectory);
        }

        /// <summary>
        /// Determines if the state of the application allows the sample files command to be used
        /// </summary>
        /// <returns><c>true</c>, if the given state allows to read the sample files</returns>
        private bool SampleFiles_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Opens windows explorer showing to the sample files
        /// </summary>
        private void OnSampleFiles()
        {

            // Element 0 is the program's own path, so applicationDir is the folder of the
            // executable.
            String commandLineArgs = Environment.GetCommandLineArgs()[0];
            String applicationDir = Path.GetDirectoryName(commandLineArgs);
            String path = System.IO.Path.Combine(applicationDir, "Sample Files");
            if (Directory.Exists(path))
            {
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    Arguments = path,
                    FileName = "explorer.exe"
                };

                Process.Start(psi);
            }
            else
            {
                MessageBox.Show(String.Format("The sample files could not be opened.", path));
            }
        }

        /// <summary>
        ///     Determines if the state of the application allows the close command to be used
        /// </summary>
        /// <returns><c>true</c>, if the given state allows to close the dialog</returns>
        private bool OnClose_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// closes the Window
        /// </summary>
        private void OnClose()
        {
            new NotificationScope(_context.MessageBroker, "CloseWindowView");
        }
        #endregion
    }
}
