/*
 * Builds the tree of studies, surveys, populations and file types found in a data directory. Init
 * picks a file extension from the data provider selected on ProjectManager.Instance and checks the
 * directory and its file names. It then matches each file name against every non-merged file type
 * of the reference studies held by StudyReferenceContext. The first matching type is passed to
 * CreateStudyHierarcy, which descends through the AddToExisting methods and creates a node at the
 * first level that does not exist yet, or hands the file to AddCountry on a file type already
 * present. Each successful Init clears and rebuilds Studies.
 */
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Enums;
using LANTENOR.IDBAnalyzer.Contracts.Exceptions;
using LANTENOR.IDBAnalyzer.Contracts.Helper;
using LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext;
using LANTENOR.IDBAnalyzer.Contracts.Properties;
using LANTENOR.IDBAnalyzer.Contracts.Validators;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;


namespace LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext
{
    public class IDB : ModelBase
    {
        #region private values
        string _dataDirectory = string.Empty;
        ObservableCollection<Study> _studies = new ObservableCollection<Study>();
        ObservableCollection<Survey> _surveys;
        ObservableCollection<Population> _populations;
        ObservableCollection<Country> _country;
        StudyReferenceContext _studyReferenceContext;
        #endregion 

        #region constructor
        public IDB()
        {
            // StudyReferenceContext is taken once as a shared instance; Init reads its
            // StudiesReference each time it runs.
            _studyReferenceContext = StudyReferenceContext.GetInstance();
        }
        #endregion 

        #region Methods

        /// <summary>
        /// ProjectManager.Instance.SelectedDataProvider must be set before Init is called. Any
        /// failed check throws before Studies is cleared, so earlier results survive a rejected
        /// directory.
        /// </summary>
        public void Init(string datasourcedir)
        {
            if (!FileUtility.IsDirectory(datasourcedir))
                throw new ApplicationException(Resource.ErrorMessage_NotDirectoryException);

            string extension = string.Empty;

            // Only the two exact provider names below are recognized; every other provider,
            // including "R/R_DATA", searches for .RData files.
            if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == "SAS/SAS7bdat.dll")
            {
                extension = ".sas7bdat";
            }
            else if (ProjectManager.Instance.SelectedDataProvider.DataProviderName == "SPSS.NETFramework")
            {
                extension = ".sav";
            }
            else
            {
                extension = ".RData";
            }

            // Check if the directory contains the file extensions.
            if (!FileUtility.DirContainsFileExtension(datasourcedir, extension.ToUpper()))
                throw new FileExtensionNotAvailableException(extension.Substring(1));

            // The directory is listed twice: once as file names without extension, used for
            // matching, and once in the Filename8digitsWithoutExtensions form, used only for the
            // duplicate check below.
            StringCollection validfiles = FileUtility.SearchDirectory(datasourcedir, extension, false, SearchResult.FilenameWithoutExtensions);

            StringCollection filename8digits = FileUtility.SearchDirectory(datasourcedir, extension, false, SearchResult.Filename8digitsWithoutExtensions);

            List<string> distinctitems = new List<string>();
            // Example: if the second listing holds A, B, A, its count is 3 but the distinct count
            // is 2, so DuplicateFileException is thrown with the extension minus its dot.
            distinctitems = (filename8digits.Cast<string>()).ToList();
            distinctitems = distinctitems.Distinct().ToList();

            // Duplicate file error checking, if count is not the same than exception.
            if (filename8digits.Count != distinctitems.Count)
                throw new DuplicateFileException(extension.Substring(1));

            // Check if the directory contains valid database files.
            if (validfiles.Count == 0)
                throw new InvalidIDBException();

            // The field is written directly rather than through DataSourceDirectory, so no
            // DataSourceDirectory change event is raised here.
            _dataDirectory = datasourcedir;
            if (_studies != null)
                _studies.Clear();

            // Merged file types are left out, so files are matched only against plain types. The
            // loop order is study, survey, population, file type, and that order decides which
            // type wins when a file name fits several.
            ObservableCollection<FileType> AllFileTypes = new ObservableCollection<FileType>();
            foreach (Study study in _studyReferenceContext.StudiesReference)
            {
                foreach (Survey survey in study.Surveys)
                {
                    foreach (Population population in survey.Populations)
                    {
                        foreach (FileType ftype in population.FileTypes)
                        {
                            if (!ftype.IsMergedFileType)
                                AllFileTypes.Add(ftype);
                        }
                    }
                }
            }

            // Each file is placed under the first file type whose IsValidFile accepts it; a file
            // that no type accepts is skipped without error.
            foreach (string filename in validfiles)
            {
                foreach (FileType ftype in AllFileTypes)
                {
                    if (ftype.IsValidFile(filename))
                    {
                        CreateStudyHierarcy(ftype, filename);
                        break;
                    }
                }
            }

            // When the directory held matching extensions but no file fit any file type, this
            // throws after Studies was cleared and the directory recorded.
            if (_studies.Count == 0)
                throw new InvalidIDBException();
            
                   
        }

        /// <summary>
        /// Finds the built study whose ID equals the study of the reference file type. If there is
        /// none, a new Study is made from the file type and file; otherwise the file goes down one
        /// level.
        /// </summary>
        void CreateStudyHierarcy(FileType ft, string filename)
        {
            Study tmpstudy = null;

            foreach (Study study in _studies)
            {
                if (study.ID == ft.Population.Survey.Study.ID)
                {
                    tmpstudy = study;
                    break;
                }
            }

            if (tmpstudy == null)
            {
                this._studies.Add(new Study(ft, filename));
            }
            else
            {
                AddToExistingStudy(tmpstudy, ft, filename);
            }
        }


        /// <summary>
        /// Same pattern as CreateStudyHierarcy one level down: the survey is matched by the ID of
        /// the reference file type's survey.
        /// </summary>
        private void AddToExistingStudy(Study study, FileType ft, string filename)
        {
            Survey tmpsurvey = null;

            foreach (Survey survey in study.Surveys)
            {
                if (survey.ID == ft.Population.Survey.ID)
                {
                    tmpsurvey = survey;
                    break;
                }
            }
            if (tmpsurvey == null)
                study.Surveys.Add(new Survey(study, ft, filename));
            else
                AddToExistingSurvey(tmpsurvey, ft, filename);
        }

        /// <summary>
        /// Matches the population by the ID of the reference file type's population, adding a new
        /// Population when none is found.
        /// </summary>
        void AddToExistingSurvey(Survey survey, FileType ft, string filename)
        {
            Population tmppopulation = null;

            foreach (Population population in survey.Populations)
            {
                if (population.ID == ft.Population.ID)
                {
                    tmppopulation = population;
                    break;
                }
            }

            if (tmppopulation == null)
                survey.Populations.Add(new Population(survey, ft, filename));
            else
                AddToExistingPopulation(tmppopulation, ft, filename);
        }

        /// <summary>
        /// At the last level a file type already present is not duplicated; the further file name
        /// is passed to its AddCountry instead.
        /// </summary>
        void AddToExistingPopulation(Population population, FileType ft, string filename)
        {
            FileType tmpfiletype = null;

            foreach (FileType ftype in population.FileTypes)
            {
                if (ftype.ID == ft.ID)
                {
                    tmpfiletype = ftype;
                    break;
                }
            }
            if (tmpfiletype == null)
                population.FileTypes.Add(new FileType(population, ft, filename));
            else
                tmpfiletype.AddCountry(filename);
        }

        #endregion

        #region Public properties

        public ObservableCollection<Study> Studies
        {
            get { return _studies; }
        }

        /// <summary>
        /// Surveys, Populations and IDBCountries are created empty on first read; Init does not
        /// fill them.
        /// </summary>
        public ObservableCollection<Survey> Surveys
        {
            get
            {
                if (_surveys == null)
                    _surveys = new ObservableCollection<Survey>();
                return _surveys;
            }
        }

        public ObservableCollection<Population> Populations
        {
            get
            {
                if (_populations == null)
                    _populations = new ObservableCollection<Population>();
                return _populations;
            }
        }

        public ObservableCollection<Country> IDBCountries
        {
            get
            {
                if (_country == null)
                    _country = new ObservableCollection<Country>();
                return _country;
            }
        }
       
        /// <summary>
        /// Unlike Init, this setter raises DataSourceDirectory change events.
        /// </summary>
        public string DataSourceDirectory
        {
            get { return _dataDirectory; }
            set 
            { 
                _dataDirectory = value;
                OnPropertyChanged("DataSourceDirectory");
            }
        }

        #endregion
    }
}
