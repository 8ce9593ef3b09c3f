using System;
using LANTENOR.IDBAnalyzer.Contracts.Configuration;
using System.Collections.ObjectModel;

namespace LANTENOR.IDBAnalyzer.Contracts.Model.StudyContext
{
    public class Study : ModelBase, IComparable
    {
        #region fields
        private string _ID = string.Empty;
        private string _name = string.Empty;
        private string _filePattern = string.Empty;
        private bool _levels = false;
        private bool _selected = false;
        private string[,] _variableTypePattern = null;
        private string[,] _cutPoints = null;
        private ObservableCollection<Survey> _surveys = new ObservableCollection<Survey>();
        #endregion

        #region constructor
        public Study()
        {
        }

        /// <summary>
        /// Reference study, read from the study configuration with its surveys, populations and file types.
        /// </summary>
        public Study(string id, string code, string name, bool levels, StudiesConfiguration configuration)
        {
            _ID = id;
            _filePattern = code;
            _name = name;
            _levels = levels;
            _variableTypePattern = configuration.GetVariableTypes(id);
            _cutPoints = configuration.GetCutPointSets(id);

            string[,] surveys = configuration.GetSurveys(id);
            for (int i = 0; i < surveys.GetLength(0); i++)
            {
                _surveys.Add(new Survey(this, surveys[i, 0], surveys[i, 2], surveys[i, 3], configuration));
            }
        }

        /// <summary>
        /// Study of an IDB: a copy of the reference study of the file type that holds the file's survey only.
        /// </summary>
        public Study(FileType ft, string filename)
        {
            Study reference = ft.Population.Survey.Study;
            _ID = reference.ID;
            _filePattern = reference.FilePattern;
            _name = reference.Name;
            _levels = reference.Levels;
            _variableTypePattern = reference.VariableTypePattern;
            _cutPoints = reference.CutPoints;
            _surveys.Add(new Survey(this, ft, filename));
        }
        #endregion

        #region public properties
        public string ID
        {
            get { return _ID; }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string FilePattern
        {
            get { return _filePattern; }
        }

        public bool Levels
        {
            get { return _levels; }
        }

        /// <summary>
        /// The first letter of the study's survey IDs, which the analysis files carry in front of their survey.
        /// </summary>
        public string AnalysisTypesAbbreviation
        {
            get { return _surveys.Count > 0 && _surveys[0].ID.Length > 0 ? _surveys[0].ID.Substring(0, 1) : string.Empty; }
        }

        public string[,] VariableTypePattern
        {
            get { return _variableTypePattern; }
        }

        public string[,] CutPoints
        {
            get { return _cutPoints; }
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

        public ObservableCollection<Survey> Surveys
        {
            get { return _surveys; }
        }
        #endregion

        /// <summary>
        /// Studies sort by name (the survey-context dialog lists them so).
        /// </summary>
        public int CompareTo(object obj)
        {
            return string.Compare(Name, (obj as Study)?.Name, StringComparison.CurrentCulture);
        }
    }
}
