using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using LANTENOR.IDBAnalyzer.Contracts.Model.IDBContext;
using System.Collections.ObjectModel;

namespace LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext
{
    public class Population : ModelBase
    {
        #region fields
        private Survey _survey = null;
        private string _ID = string.Empty;
        private string _name = string.Empty;
        private bool _selected = false;
        private ObservableCollection<FileType> _fileTypes = new ObservableCollection<FileType>();
        private ObservableCollection<Country> _idbCountries = new ObservableCollection<Country>();
        #endregion

        #region constructor
        /// <summary>
        /// Reference population, read from the study configuration with its file types.
        /// </summary>
        public Population(Survey survey, string id, string name, StudiesConfiguration configuration)
        {
            _survey = survey;
            _ID = id;
            _name = name;

            // columns: id, code, name, nameid1, nameid2, nameid3, mname, flex, mapping variables, flag
            string[,] fileTypes = configuration.GetFileTypes(survey.Study.ID, survey.ID, id);
            for (int i = 0; i < fileTypes.GetLength(0); i++)
            {
                _fileTypes.Add(new FileType(this, fileTypes[i, 0], fileTypes[i, 6], fileTypes[i, 3], fileTypes[i, 4],
                    fileTypes[i, 8], fileTypes[i, 7], fileTypes[i, 2], fileTypes[i, 5], int.Parse(fileTypes[i, 1]), i));
            }
        }

        /// <summary>
        /// Population of an IDB: a copy of the reference population that holds the file's type only.
        /// </summary>
        public Population(Survey survey, FileType ft, string filename)
        {
            _survey = survey;
            _ID = ft.Population.ID;
            _name = ft.Population.Name;
            _fileTypes.Add(new FileType(this, ft, filename));
        }
        #endregion

        #region public properties
        public Survey Survey
        {
            get { return _survey; }
        }

        public string ID
        {
            get { return _ID; }
        }

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The population's configuration (e.g. "TEACHER"), as its name stands in the study configuration.
        /// </summary>
        public string Configuration
        {
            get { return _name; }
        }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                OnPropertyChanged("Selected");
            }
        }

        public ObservableCollection<FileType> FileTypes
        {
            get { return _fileTypes; }
        }

        public ObservableCollection<Country> IDBCountries
        {
            get { return _idbCountries; }
        }
        #endregion
    }
}
