/*
 * Holds shared application state: the license, data and merge directories, the chosen study,
 * survey, module and analysis type, and the data provider engines. It also finds configuration
 * files in a Data folder beside the executing assembly. Instance returns one static object, but
 * the constructor is public, so objects built with new keep state of their own apart from
 * Instance. The selection setters raise PropertyChanged; License, DataDirectory and
 * MergeOutputDirectory do not.
 */
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Interfaces;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using System.IO;
using System.Reflection;
using LANTENOR.IDBAnalyzer.Contracts.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Licensing;
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using LANTENOR.IDBAnalyzer.Contracts.Declarations;

namespace LANTENOR.IDBAnalyzer.Contracts.Model
{
    public class ProjectManager :  ModelBase
    {
        #region Private Vars
        /// <summary>
        /// Both file names are resolved inside the folder returned by GetDataFolder.
        /// </summary>
        public const string STUDYCONFIGURATION_FILENAME = "StudyConfiguration.xml";
        public const string ANALYSISCONFIGURATION_FILENAME = "MELSAREL_AnalysisTypeAndParameters.xlsx";
       
        IDBALicense _license;
        string _datadir;
        string _mergeOutputDir;
        string _selectedStudy;
        string _selectedSurvey;
        AnalysisType _selectedAnalysisType;
       
        string _selectedModule;
        IDataProviderEngine _selectedDataProvider;
        IDataProviderEngine _dataProviderSAS;
        IDataProviderEngine _dataProviderSPSS;
        IDataProviderEngine _dataProviderR;
        #endregion

        #region Singleton
        /// <summary>
        /// Created once when the class is first used and never replaced.
        /// </summary>
        private static readonly ProjectManager _instance = new ProjectManager();

        /// <summary>  
        /// Gets the instance of this singleton.  
        /// </summary>  
        public static ProjectManager Instance { get { return _instance; } }

        public ProjectManager()
        {
            
        }
        #endregion

        #region public properties

        /// <summary>
        /// Plain stored value; changing it raises no change event.
        /// </summary>
        public IDBALicense License
        {
            get { return _license; }
            set { _license = value; }
        }

        public string DataDirectory
        {
            get { return _datadir; }
            set { _datadir = value; }
        }

        public string MergeOutputDirectory
        {
            get { return _mergeOutputDir; }
            set { _mergeOutputDir = value; }
        }
       
        public string SelectedStudy
        {
            get { return _selectedStudy; }
            set 
            { 
                _selectedStudy = value;
                OnPropertyChanged("SelectedStudy");
            }
        }
        public string SelectedSurvey
        {
            get { return _selectedSurvey; }
            set 
            { 
                _selectedSurvey = value;
                OnPropertyChanged("SelectedSurvey");   
            }
        }

        public AnalysisType SelectedAnalysisType
        {
            get { return _selectedAnalysisType; }
            set
            {
                _selectedAnalysisType = value;
                OnPropertyChanged("SelectedAnalysisType");
            }
        }
       
        public string SelectedModule
        {
            get { return _selectedModule; }
            set 
            { 
                _selectedModule = value;
                OnPropertyChanged("SelectedModule");
            }
        }

        /// <summary>
        /// A value with a name other than the three below leaves the selection unchanged and raises
        /// nothing, and a null value throws NullReferenceException. IDB.Init compares the same
        /// provider names to choose a file extension.
        /// </summary>
        public IDataProviderEngine SelectedDataProvider
        {
            get { return _selectedDataProvider; }
            set 
            {
                if (value.DataProviderName == "SAS/SAS7bdat.dll")
                {
                    // The value goes into its per-provider slot first and the selection is read
                    // back from that slot. Because a slot keeps only its first engine, selecting a
                    // second SAS engine selects the one stored earlier.
                    DataProviderSAS = value;
                    _selectedDataProvider = DataProviderSAS;
                    OnPropertyChanged("SelectedDataProvider");
                }
                else if(value.DataProviderName == "SPSS.NETFramework")
                {
                    DataProviderSPSS = value;
                    _selectedDataProvider = DataProviderSPSS;
                    OnPropertyChanged("SelectedDataProvider");
                }
                else if (value.DataProviderName == "R/R_DATA")
                {
                    DataProviderR = value;
                    _selectedDataProvider = DataProviderR;
                    OnPropertyChanged("SelectedDataProvider");
                }
            }
        }

        /// <summary>
        /// Write-once: while a SAS engine is stored, further assignments are ignored and raise no
        /// event.
        /// </summary>
        public IDataProviderEngine DataProviderSAS
        {
            get { return _dataProviderSAS; }
            set 
            {
                if(_dataProviderSAS == null)
                {
                    _dataProviderSAS = value;
                    OnPropertyChanged("DataProviderSAS");
                }
            }
        }
        public IDataProviderEngine DataProviderSPSS
        {
            get { return _dataProviderSPSS; }
            set
            {
                if (_dataProviderSPSS == null)
                {
                    _dataProviderSPSS = value;
                    OnPropertyChanged("DataProviderSPSS");
                }
            }
        }

        public IDataProviderEngine DataProviderR
        {
            get { return _dataProviderR; }
            set
            {
                if (_dataProviderR == null)
                {
                    _dataProviderR = value;
                    OnPropertyChanged("DataProviderR");
                }
            }
        }

       

        #endregion

        #region public methods

        /// <summary>
        /// GetExecutingAssembly returns the assembly holding this code, so the path is where this
        /// assembly is located, not necessarily where the program was started.
        /// </summary>
        string GetApplicationStartupLocation()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Get the folder that StudyConfiguration.XML resides in
        /// </summary>
        /// <returns></returns>
        public string GetDataFolder()
        {
            // No check is made here that the folder exists; the callers below check for their own
            // files.
            return Path.Combine(GetApplicationStartupLocation(), "Data");
        }


        /// <exception cref="PublicException">If StudyConfig XML file is not found</exception>
        public string GetStudyConfigurationFilename()
        {
            string configFile = Path.Combine(GetDataFolder(), string.Format("{0}", STUDYCONFIGURATION_FILENAME));

            if (!File.Exists(configFile))
                throw new PublicException(string.Format(Resource.ErrorMessage_StudyConfigurationLocate, configFile));

            return configFile;
        }


        /// <summary>
        /// Does the same check as GetStudyConfigurationFilename for the analysis workbook and
        /// formats its error with the same message resource.
        /// </summary>
        public string GetAnalysisConfigurationFilename()
        {
            string configFile = Path.Combine(GetDataFolder(), string.Format("{0}", ANALYSISCONFIGURATION_FILENAME));

            if (!File.Exists(configFile))
                throw new PublicException(string.Format(Resource.ErrorMessage_StudyConfigurationLocate, configFile));

            return configFile;
        }

        #endregion 

    }
}
